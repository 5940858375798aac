/*
 * Shows the hand pointer and, while the fossil tutorial is active, hides it again one second later
 * through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffHand : MonoBehaviour {
	public GameObject goHand;
	internal void SetEnableHand ()
	{
		goHand.SetActive (true);
		if (UpgradeManager.Instance.tutFossil.gameObject.activeSelf) {
			StartCoroutine (setDisable());
		}
	}

	private IEnumerator setDisable(){
		yield return new WaitForSeconds (1);
		goHand.SetActive (false);
	}
}
