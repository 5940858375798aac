/*
 * Represents one fossil stock entry bound to an XML element. It shows that entry's name, text,
 * count, level and sprite, forwards button clicks to FossilElement.ClickItem, and writes count
 * changes back to the fossil file. A copy with isTut set follows its root item's position every
 * frame.
 */
using System;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ItemFossil : MonoBehaviour
{
    internal XElement element;
    public Image imgFossil;
    public Image imgSelect;
    public Text txtName;
    public Text txtMota;
    public Text txtCount;
    public Text txtLevel;
    internal int count;
    internal int type;
    internal int level;

    public bool isTut;
    public GameObject root;

    public event ActionClickItemFossil ClickItem;
    void Start()
    {
        ClickItem += FossilElement.Instance.ClickItem;
        if (GetComponent<Button>())
            GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickItem(this);
            });
    }
    void SetSelect(Image img)
    {
        imgSelect = img;
    }
    internal void SetValue(int value)
    {
        // SetValue(0) serves to save a count that PosFossil already changed in memory. Each call
        // writes the whole document to GlobalGame.pathFossil.
        count += value;
        txtCount.text = "x" + count;
        element.Attribute("count").SetValue(count);
        DataManager.docFossil = element.Document;
        element.Document.Save(GlobalGame.pathFossil);
    }
    internal void SetInit(XElement prElement)
    {
        element = prElement;
        txtName.text = element.Attribute("name").Value;
        txtMota.text = element.Value;
        count = int.Parse(element.Attribute("count").Value);

        txtCount.text = "x" + count;
        level = int.Parse(element.Attribute("level").Value);
        type = int.Parse(element.Attribute("type").Value);
        txtLevel.text = level + string.Empty;
        imgFossil.sprite = Resources.Load<Sprite>("Images/Texture/" + element.Attribute("id").Value);

        // Items with no stock are hidden, and level 6 items cannot be clicked.
        gameObject.SetActive(count != 0);
        if (GetComponent<Button>())
            GetComponent<Button>().interactable = level != 6;
    }
    void Update()
    {
        if (!isTut) return;
        if (root)
        {
            transform.position = root.transform.position;
        }
    }
}

public delegate void ActionClickItemFossil(ItemFossil prElement);
