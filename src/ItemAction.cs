/*
 * Slot for one collected action. Start caches the SpriteRenderer and the first child's Text and
 * blanks the sprite, so ListItemAction must not fill the slot before Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemAction : MonoBehaviour
{
    internal SpriteRenderer spriteRender;
    public ItemAction nextAction;
    public int type;
    public int count;
    internal Text txtValue;
    internal bool isEnable;
    
    void Start()
    {
        spriteRender = GetComponent<SpriteRenderer>();
        txtValue = transform.GetChild(0).GetComponent<Text>();
        spriteRender.sprite = null;
    }
}
