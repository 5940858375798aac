/*
 * Runs the settings panel: sound and music toggles kept in PlayerPrefs, plus Facebook login and
 * logout buttons. Awake reads the saved toggles, applies them to the UI and wires the toggle
 * buttons; Start wires logout and makes sure a player info file exists. FacebookController calls
 * onInit after SDK setup to choose the logged-out or logged-in layout, and SetLogin once the
 * profile has loaded. The panel is shown by scaling to one and hidden by scaling to zero instead
 * of being deactivated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.Unity;
using System.IO;
using System.Xml.Linq;

public class SetttingManager : MonoBehaviour {
	public Button btnLoginFB;
	public Button btnLogout;
	public Button btnExit;
	public Button btnBGM;
	public Button btnSound;
	public Sprite spriteOn;
	public Sprite spriteOff;
	public Sprite spriteLogout1;
	public Sprite spriteLogout2;
	public Transform panel;
	public Text txtStateSound;
	public Text txtStateBGM;
	public IDictionary<string, object> Dict;
	private XDocument docPlayerInfo;
	private bool SoundFX;
	private bool BGM;
	void Awake(){
		btnExit.onClick.AddListener(()=>{
			PlayerManager.PlaySoundButton();
			// Hides both this object and the inner panel by scaling them to zero.
			transform.localScale = panel.transform.localScale = Vector3.zero;
		});

		// A missing key reads as 0, which counts as off; LoadData normally sets both keys to 1
		// first.
		SoundFX = PlayerPrefs.GetInt("SoundFX")==1;
		BGM = PlayerPrefs.GetInt("BGM")==1;

		SetBGM(BGM);
		SetSound(SoundFX);

		btnBGM.onClick.AddListener (()=> {
			PlayerManager.PlaySoundButton();
			SetBGM(!BGM);
		});

		btnSound.onClick.AddListener (()=> {
			PlayerManager.PlaySoundButton();
			SetSound(!SoundFX);
		});
	}
	/// <summary>
	/// Sets the audio.
	/// </summary>
	/// <param name="state">If set to <c>true</c> state.</param>
	private void SetSound(bool state){
		SoundFX = state;
		btnSound.GetComponent<Image>().sprite = SoundFX? spriteOn:spriteOff;
		txtStateSound.text =SoundFX ? "On" : "Off";
		// Moves the label left when on and right when off (x -25 or 25).
		txtStateSound.transform.localPosition = new Vector3(SoundFX? -25 : 25,-5);
		// bool.GetHashCode returns 1 for true and 0 for false, matching the ==1 checks made on
		// load.
		PlayerPrefs.SetInt ("SoundFX",SoundFX.GetHashCode());
	}
	/// <summary>
	/// Sets the music.
	/// </summary>
	/// <param name="state">If set to <c>true</c> state.</param>
	private void SetBGM(bool state){
		BGM = state;
		btnBGM.GetComponent<Image>().sprite = BGM? spriteOn:spriteOff;
		txtStateBGM.text =BGM ? "On" : "Off";
		txtStateBGM.transform.localPosition = new Vector3(BGM? -25 : 25,-5);
		PlayerPrefs.SetInt ("BGM",BGM.GetHashCode());
		// Runs after the new value is saved, so DataManager sees the updated BGM preference.
		DataManager.PlayAudioSound ();
	}

	void Start(){
		// Login starts hidden and logout disabled until onInit learns the login state.
		btnLoginFB.gameObject.SetActive (false);
		btnLogout.interactable = false;
		btnLogout.GetComponent<Image> ().sprite = spriteLogout2;

		btnLogout.onClick.AddListener(()=>{
			PlayerManager.PlaySoundButton();
			FB.LogOut();
			// Logging out overwrites the saved player info with the bundled default, and the header shows it.
			DataManager.docPlayerInfo = docPlayerInfo = XDocument.Parse(Resources.Load<TextAsset>("Data/PlayerInfo").text); 
			docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
			PlayerManager.Instance.ReadBasic();
			btnLoginFB.gameObject.SetActive(true);
			btnLogout.interactable = false;
			btnLogout.GetComponent<Image> ().sprite = spriteLogout2;
		});

		// Creates the player info file on first run from the bundled default.
		if (!File.Exists (GlobalGame.pathPlayerInfo)) {
			docPlayerInfo = XDocument.Parse(Resources.Load<TextAsset>("Data/PlayerInfo").text); 
			docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
		} 
	}

	public void onInit(){
		if (!FB.IsLoggedIn) {
			btnLoginFB.gameObject.SetActive(true);
			btnLogout.GetComponent<Image> ().sprite = spriteLogout2;
			btnLogout.interactable = false;
			ShowSetting ();
			// A successful login goes to ShowUserInfor, which later calls SetLogin; a failed login
			// leaves the login button visible.
			btnLoginFB.onClick.AddListener (() => {
				FacebookController.Instance.LoginFromInit (result => {
					if (FB.IsLoggedIn) {
						FacebookController.Instance.ShowUserInfor ();
					}
				});
			});
		} else {
			btnLoginFB.gameObject.SetActive(false);
			FacebookController.Instance.ShowUserInfor ();
			btnLogout.GetComponent<Image> ().sprite = spriteLogout1;
			btnLogout.interactable = true;
			// Logged-in users skip the settings screen, which stays hidden at zero scale.
			transform.localScale = Vector3.zero;
		}
	}

	private void onHideUnity(bool isUnityShown)
	{
		// Pauses the game while Unity is hidden and resumes at normal speed when it is shown.
		Time.timeScale = isUnityShown ? 1 : 0;
	}

	internal void SetLogin(){
		btnLoginFB.gameObject.SetActive(false);
		btnLogout.GetComponent<Image> ().sprite = spriteLogout1;
		btnLogout.interactable = true;
	}

	internal void ShowSetting(){
		// The panel starts at zero and grows to full size over 0.3 seconds while the outer object
		// appears at once.
		panel.transform.localScale = Vector3.zero;
		this.gameObject.transform.localScale = Vector3.one;
		LeanTween.scale(panel.gameObject,Vector3.one,0.3f).setEase(LeanTweenType.linear);
	}
}
