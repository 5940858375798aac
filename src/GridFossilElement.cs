/*
 * Fills the fossil stock list from the fossil XML document. The first Init makes one item per XML
 * element under content, and later calls re-read each existing item's element instead. While the
 * fossil tutorial state is 1, it also activates the tutorial and hands it a follower copy of a
 * stocked item.
 */
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GridFossilElement : MonoBehaviour
{

    public RectTransform content;

    GameObject itemPrefab;
    void Init()
    {
        itemPrefab = Resources.Load<GameObject>("Prefabs/ItemFossil");

        if (content.childCount == 0)
        {
            foreach (XElement elm in DataManager.docFossil.Root.Elements())
            {
                GameObject item = Instantiate(itemPrefab);
                item.transform.parent = content;
                item.transform.localScale = Vector3.one;
                item.SendMessage("SetInit", elm, SendMessageOptions.DontRequireReceiver);
                // Each element with a count of 3 or more gets its own clone under the tutorial,
                // placed first among its siblings and tracking its stock item through root. The
                // tutorial follows whichever clone SetItem received last.
                if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_FOSSIL) == 1 &&
                    int.Parse(elm.Attribute("count").Value) >= 3)
                {
                    GameObject itemClone = Instantiate(itemPrefab);
                    itemClone.transform.parent = UpgradeManager.Instance.tutFossil.transform;
                    itemClone.transform.SetAsFirstSibling();
                    var clone = itemClone.GetComponent<ItemFossil>();
                    UpgradeManager.Instance.tutFossil.SetItem(itemClone, elm);
                    itemClone.transform.localScale = Vector3.one;
                    itemClone.transform.position = Vector3.zero;
                    clone.root = item;
                    clone.isTut = true;
                    clone.SetInit(elm);
                }
            }
        }
        else
        {
            for (int i = 0; i < content.childCount; i++)
            {
                var item = content.GetChild(i).GetComponent<ItemFossil>();
                item.SendMessage("SetInit", item.element, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_FOSSIL) == 1)
        {
            UpgradeManager.Instance.tutFossil.gameObject.SetActive(true);
        }
    }
}
