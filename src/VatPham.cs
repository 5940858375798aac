/*
 * Animates a dropped item. It starts at 0.009 scale and, after a random delay of up to 0.3
 * seconds, pulses to 0.01 in five ping-pong loops. It then shrinks to 0.004 and is passed to
 * GamePlayAction.AddVatPham.
 */
using UnityEngine;
using System.Xml.Linq;
using UnityEngine.UI;

public class VatPham : MonoBehaviour
{
    public XElement element;
    public Sprite sprite;
    public Image img, posVp;

    void Start()
    {
        transform.localScale = Vector3.one * 0.009f;
        LeanTween.scale(gameObject, Vector3.one * 0.01f, 0.4f).setDelay(Random.Range(0,0.3f)).setLoopPingPong().setLoopCount(5).setOnComplete(() =>
        {
            LeanTween.scale(gameObject, Vector3.one * 0.004f, 0.3f);
            GamePlayAction.Instance.AddVatPham(this);
        });
    }
}
