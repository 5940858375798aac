/*
 * Implements a 2D collider button that grows slightly while pressed. On release over itself, it
 * marks the upgrade flow busy, hides itself and sends the message named in Msg to Target.
 */
using UnityEngine;

public class ButtonUpgrade : MonoBehaviour
{

    public bool isClick;
    public GameObject Target;
    public string Msg;
    public bool isEnable = true;
    void OnMouseDown()
    {
        if (!isEnable) return;
        isClick = false;
        transform.localScale = Vector3.one * 1.05f;
    }
    void OnMouseDrag()
    {
        if (!isEnable) return;
        var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        var hit = Physics2D.OverlapPoint(pos);
        // Checks on each drag frame whether the pointer is still over this collider, so releasing
        // elsewhere cancels the press.
        isClick = hit && hit.gameObject == gameObject;
        transform.localScale = Vector3.one * (isClick ? 1.05f : 1f);
    }
    void OnMouseUp()
    {
        if (!isEnable) return;
        transform.localScale = Vector3.one;
        if (isClick)
        {
            UpgradeManager.isBusy = true;
            gameObject.SetActive(false);
            Target.SendMessage(Msg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
