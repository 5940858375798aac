/*
 * Re-enables the invite button whenever this panel is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInvite : MonoBehaviour {

    public Button btnExit,btnInvite;

    private void OnDisable()
    {
        btnInvite.interactable = true;
    }
}
