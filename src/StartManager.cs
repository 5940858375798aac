/*
 * Start-screen button that grows 10% when selected or pressed, plays its sound if sound effects
 * are on, and loads the Main scene on click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartManager : MonoBehaviour {
	public void OnUnSelect(){
		transform.localScale = Vector3.one;
	}

	public void OnSelect(){
		transform.localScale = Vector3.one * 1.1f;
	}

	public void OnDown(){
		if(PlayerPrefs.GetInt("SoundFX")== 1){
			GetComponent<AudioSource> ().Play ();
		}
		transform.localScale = Vector3.one * 1.1f;
	}

	public void OnClick(){
		transform.localScale = Vector3.one;
		SceneManager.LoadScene ("Main");
	}
}
