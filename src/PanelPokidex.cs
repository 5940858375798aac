/*
 * Holds the index panel's buttons and grid, and a static click sound used by GridPokidex.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPokidex : MonoBehaviour
{
    public Button btnExit, btnPokidex;

    public GridPokidex grid;
    private static AudioSource audioSound;
    // Use this for initialization
    void Start()
    {
        audioSound = GetComponent<AudioSource>();
    }

    internal static void PlaySoundButton()
    {
        // The static source is shared by all callers and set in Start, and it plays only when the
        // SoundFX pref is 1.
        if (PlayerPrefs.GetInt("SoundFX") == 1)
        {
            audioSound.Play();
        }
    }
}
