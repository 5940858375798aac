/*
 * Shows short sliding messages from a pool that starts with goRoot. ShowTut takes the first
 * inactive pooled object or clones goRoot. It slides the object from y 50 down to yShown (-100) in
 * 0.5 s, holds 2 s, slides back in 0.7 s, then deactivates it so it can be reused.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TutMessage : MonoBehaviour {
    internal static TutMessage Instance;
    public GameObject goRoot;
    List<GameObject> ListShow;
    float yShown = -100;
    void Awake()
    {
        Instance = this;
        ListShow = new List<GameObject>();
        ListShow.Add(goRoot);
        goRoot.SetActive(false);
    }

    internal void ShowTut(string nameElement, bool isMsg = true)
    {
        GameObject goShow = null;
        // A message still on screen counts as busy, so a second call during it clones a new
        // object. SetAsLastSibling draws the newest message on top at the same position.
        for (int i = 0; i < ListShow.Count; i++)
        {
            if (!ListShow[i].activeSelf)
            {
                goShow = ListShow[i];
                break;
            }
        }
        if (!goShow)
        {
            goShow = Instantiate(goRoot);
            goShow.transform.SetParent(this.transform);
            goShow.transform.localScale = Vector3.one;
            ListShow.Add(goShow);
        }
        goShow.SetActive(true);
        goShow.transform.SetAsLastSibling();
        goShow.transform.localPosition = new Vector3(0, 50);
        // isMsg false shows nameElement itself as the text instead of looking it up under Message.
        goShow.transform.FindChild("txtContent").GetComponent<Text>().text = isMsg ? DataManager.docTut.Root.Element("Message").Element(nameElement).Value.Trim() : nameElement.Trim();
        LeanTween.moveLocalY(goShow, yShown, 0.5f).setOnComplete(delegate
        {
                LeanTween.moveLocalY(goShow, 50, 0.7f).setDelay(2f).setOnComplete(delegate
                    {
                        goShow.SetActive(false);
                    });
        });
    }
}
