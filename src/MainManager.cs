/*
 * Runs the main menu scene. Awake sets the static Instance and the shared audio source, starts
 * looping background and gem tweens, and wires the buttons in InitPanel. Popup buttons open a
 * panel and disable their own button until exit. Scene buttons play a click and load the scene
 * once the clip has had time to finish. When docPoki's root has no child elements, the team slots
 * are cleared and saved, tutorial state is reset, the start panel is shown, and starting map,
 * stage and level prefs are written.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainManager : MonoBehaviour {

    public GameObject  background, kimcuong,goTips;
    public PanelInvite panelInvite;
    public PanelMail panelMail;
    public PanelPokidex panelPokidex;
    public PanelStartGame panelStartGame;

    public Button btnShop, btnMyTeam, btnAdventure, btnStorage;
    private static AudioSource audioSource;
    internal static MainManager Instance;

	// Use this for initialization
	void Awake () {
		Instance = this;
        audioSource = GetComponent<AudioSource>();
        // Moves the background to local y -1280 over 17 seconds and repeats.
        LeanTween.moveLocalY(background, -1280, 17).setLoopType(LeanTweenType.linear);
        LeanTween.scale(kimcuong, Vector3.one * 1.1f, 2).setLoopPingPong();
        InitPanel();
    }

    void InitPanel()
    {
        // Adventure is enabled only when at least one MyTeam slot has a non-empty id.
        bool hasPoki = false;
        foreach (var item in DataManager.docPlayerInfo.Root.Element("MyTeam").Elements())
        {
            if (item.Attribute("id").Value != string.Empty)
            {
                hasPoki = true;
                break;
            }
        }

        btnShop.onClick.AddListener(() => { 
            PlaySoundButton(); 
            if (!PlayerManager.Instance.panelShop.gameObject.activeSelf)
            {
                PlayerManager.Instance.panelShop.gameObject.SetActive(true);
            }
        });
        btnAdventure.interactable = hasPoki;
        panelInvite.btnExit.onClick.AddListener(() => { PlaySoundButton(); panelInvite.gameObject.SetActive(false); panelInvite.btnInvite.interactable = true; });
        panelInvite.btnInvite.onClick.AddListener(() => { PlaySoundButton(); panelInvite.btnInvite.interactable = false; panelInvite.gameObject.SetActive(true); });

        panelMail.btnExit.onClick.AddListener(() => { PlaySoundButton(); panelMail.gameObject.SetActive(false); panelMail.btnMail.interactable = true; });
        panelMail.btnMail.onClick.AddListener(() => { PlaySoundButton(); panelMail.btnMail.interactable = false; panelMail.gameObject.SetActive(true); });

        panelPokidex.btnExit.onClick.AddListener(() => { PlaySoundButton(); panelPokidex.gameObject.SetActive(false); panelPokidex.btnPokidex.interactable = true; });
        // Opening the index also calls InitGrid, so the cells are refilled from current data on
        // every open.
        panelPokidex.btnPokidex.onClick.AddListener(() => { PlaySoundButton(); panelPokidex.btnPokidex.interactable = false; panelPokidex.gameObject.SetActive(true);panelPokidex.grid.InitGrid(); });

        // Each scene button bobs 0.1 units above its start position, and a random delay of up to
        // one second keeps them out of step.
        var posMyTeam = btnMyTeam.transform.position + new Vector3(0, 0.1f, 0);
        var posAdventure = btnAdventure.transform.position + new Vector3(0, 0.1f, 0);
        var posStorage = btnStorage.transform.position + new Vector3(0, 0.1f, 0);
        btnMyTeam.onClick.AddListener(()=> { PlayerManager.PlaySoundButton(); StartCoroutine(LoadAfterClick("MyTeam")); });
        LeanTween.move(btnMyTeam.gameObject, posMyTeam, 2).setDelay(Random.Range(0,1f)).setLoopPingPong();
        btnAdventure.onClick.AddListener(()=> { PlayerManager.PlaySoundButton(); StartCoroutine(LoadAfterClick("SelectStage")); });
        LeanTween.move(btnAdventure.gameObject, posAdventure, 2.5f).setDelay(Random.Range(0, 1f)).setLoopPingPong();
        btnStorage.onClick.AddListener(()=> { PlayerManager.PlaySoundButton(); StartCoroutine(LoadAfterClick("Stograge")); });
        LeanTween.move(btnStorage.gameObject, posStorage, 1.8f).setDelay(Random.Range(0, 1f)).setLoopPingPong();
        if (!DataManager.docPoki.Root.HasElements)
        {
            foreach (var item in DataManager.docPlayerInfo.Root.Element("MyTeam").Elements())
            {
                // Empties every team slot id and saves to pathPlayerInfo, so the cleared team
                // persists.
                item.Attribute("id").SetValue(string.Empty);
            }
            DataManager.docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MAIN, 0);
            panelStartGame.gameObject.SetActive(true);
            PlayerPrefs.SetString("map", "Sprout");
            PlayerPrefs.SetString("stage", "Normal");
            PlayerPrefs.SetString("level", "Level1");
        }
    }

    internal IEnumerator LoadAfterClick(string strSceneName)
    {
        // Waits the length of PlayerManager's click clip so the sound can finish before the scene
        // is replaced.
        yield return new WaitForSeconds(PlayerManager.audioSource.clip.length);
        SceneManager.LoadScene(strSceneName);
    }

    internal static void PlaySoundButton()
    {
        // A missing SoundFX pref reads as 0, so sound stays off until it is set to 1.
        if (PlayerPrefs.GetInt("SoundFX") == 1)
        {
            audioSource.Play();
        }
    }
}
