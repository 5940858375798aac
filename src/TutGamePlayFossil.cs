/*
 * Shows the fossil tutorial panel. SetValue loads the sprite "Images/Texture/item_fos" plus
 * typeFossil, pulses it and shows the count; a count of 3 gives "x3". Next reactivates the
 * PlayerManager's parent object and loads the Stograge scene, while Skip only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutGamePlayFossil : MonoBehaviour {
    public Text txtTut;
    public Text txtCount;
    public Image imgFossil;
    public Button btnNext;
    public Button btnSkip;
    public SpriteRenderer hand;

    void Awake()
    {
        txtTut.text = DataManager.docTut.Root.Element("GamePlay").Element("Fossil").Value;
    }

    internal void SetValue(string typeFossil, int count)
    {
        Sprite sprite = Resources.Load<Sprite>("Images/Texture/item_fos" + typeFossil);
        hand.transform.position = imgFossil.transform.position;
        imgFossil.sprite = sprite;
        LeanTween.scale(imgFossil.gameObject, Vector3.one * 2.1f, 0.3f).setLoopPingPong();
        imgFossil.SetNativeSize();
        txtCount.text = "x" + count;
        // After a 1 s delay, the hand travels to the Next button in 0.5 s and then bobs 0.5 units
        // below it.
        LeanTween.move(hand.gameObject, btnNext.transform.position, 0.5f).setDelay(1f).setOnComplete(delegate
        {
            LeanTween.move(hand.gameObject, btnNext.transform.position - new Vector3(0, 0.5f), 0.5f).setLoopPingPong();
        });
        btnNext.onClick.AddListener(delegate
        {
            PlayerManager.Instance.transform.parent.gameObject.SetActive(true);
            SceneManager.LoadScene("Stograge");
        });
        btnSkip.onClick.AddListener(delegate
        {
            this.gameObject.SetActive(false);
        });
    }
}
