/*
 * Re-enables the mail button whenever this panel is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMail : MonoBehaviour {
    public Button btnExit, btnMail;

    private void OnDisable()
    {
        btnMail.interactable = true;
    }
}
