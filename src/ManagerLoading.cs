/*
 * Drives the loading screen, where a fill bar and a particle effect advance together. Meanwhile a
 * coroutine cycles the LOADING text through zero to three dots. When the bar's progress reaches 1,
 * the effect is hidden, the text loop is told to stop, and the GamePlay scene loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ManagerLoading : MonoBehaviour {
    public Text txtLoading;
    private int countDot;

    private bool load;

    private float progress, distance;
    public Image imgLoading;
    public Transform trStart, trEnd;
    public ParticleSystem eff;
    void Start()
    {
        // Only x is measured, so the effect moves horizontally from trStart; at progress 0.5 it
        // sits halfway to trEnd's x.
        distance = trEnd.position[0] - trStart.position[0];
        StartCoroutine(ShowText());
        InvokeRepeating("Loading", 0,0.005f);
    }
    void Loading()
    {
        // Each call adds a fifth of the frame's deltaTime; progress isn't clamped, so the last
        // step can pass 1 slightly.
        progress += Time.deltaTime / 5;
        imgLoading.fillAmount = progress;
        eff.transform.position = trStart.position + new Vector3(distance * progress, 0);

        if (progress >= 1)
        {
            eff.gameObject.SetActive(false);
            load = false;
            CancelInvoke("Loading");
            SceneManager.LoadScene("GamePlay");
        }
    }
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.A))
        {
            // Pressing A only stops the text animation; progress keeps running.
            load = false;
        }
    }
    IEnumerator ShowText()
    {
        load = true;
        while(load)
        {
            yield return new WaitForSeconds(0.3f);
            string strDots = string.Empty;
            string strEmpty = string.Empty;
            // Spaces are padded to match the dots; countDot 2 gives "  LOADING..".
            for (int i = 0; i < countDot;i++ )
            {
                strDots += ".";
                strEmpty += " ";
            }
            txtLoading.text = strEmpty + "LOADING" + strDots;
            countDot ++;
            if(countDot > 3)
            {
                countDot = 0;
            }
        }
        // Shown once the loop exits because load became false.
        txtLoading.text = "Waiting...";
    }
}
