/*
 * Shows floating "+count" labels at item positions, reusing Text objects from a static pool. An
 * entry with a negative type is free. SetValue fills the first free entry, or clones the template
 * when none is free and adds the clone to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TextValue : MonoBehaviour {
    public Text txtValue;
    internal static List<TypeValue> listText;
    internal static TextValue Instance;

    /// <summary>
    /// Start resets the static pool and registers the scene's template as the first free entry, so
    /// Instance and listText are usable only after it runs.
    /// </summary>
    void Start()
    {
        Instance = this;
        listText = new List<TypeValue>();
        txtValue.text = string.Empty;
        listText.Add(new TypeValue() { txt = txtValue, type = -1, value = -1 });
    }

    internal void SetValue(Item prItem, int count, int type)
    {
        for (int i = 0; i < listText.Count;i++)
        {
            TypeValue tv = listText[i];
            if(tv.type < 0)
            {
                tv.txt.text = "+" + count;
                tv.value = count;
                tv.type = type;
                tv.txt.transform.position = prItem.transform.position;
                listText[i] = tv;
                return;
            }
        }
        // A clone takes the given type, so it counts as taken until its type is set below zero
        // again.
        Text txt = Instantiate(txtValue);
        TypeValue tp = new TypeValue();
        tp.txt = txt;
        tp.type = type;
        tp.value = count;
        // The clone is parented under this object, then placed in world space at the item.
        txt.transform.parent = transform;
        txt.text = "+" + count;
        txt.transform.position = prItem.transform.position;
        listText.Add(tp);
    }
}
