/*
 * Plays an intro countdown. Init scales sprites[value] in over 0.5 s, then calls itself with value
 * + 1, and after index 3 it hides itself and starts the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartGame : MonoBehaviour
{
    public Sprite[] sprites;
    public SpriteRenderer spriteRender;
    public TutGamePlay tut;
    private void Awake()
    {
        tut.gameObject.SetActive(false);
        Init(0);
    }
    internal void Init(int value)
    {
        spriteRender.transform.localScale = Vector3.zero;
        // sprites needs at least four entries, indices 0 to 3.
        if (value > 3)
        {
            gameObject.SetActive(false);
            tut.gameObject.SetActive(true);
            tut.Init();
            return;
        }
        spriteRender.sprite = sprites[value];
        LeanTween.scale(spriteRender.gameObject, Vector3.one, 0.5f).setDelay(0.05f).setOnComplete(()=>
        {
            Init(value + 1);
        });
    }
}
