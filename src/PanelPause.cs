/*
 * Pause panel: Awake calls ManagerAds and wires both buttons. Each button resets Time.timeScale to
 * 1 and hides the panel. Play then resumes with the grid shown, while Leave reactivates the
 * PlayerManager's parent and loads SelectStage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelPause : MonoBehaviour
{
    public Button btnPlay;
    public Button btnLeave;
    private void Awake()
    {
        ManagerAds.ShowAdmobFull();
        btnPlay.onClick.AddListener(() =>
        {
            Time.timeScale = 1;
            gameObject.SetActive(false);
            GamePlayManager.stateGame = StateGame.Play;
            GamePlayManager.Instance.Grid.SetActive(true);
        });
        btnLeave.onClick.AddListener(() =>
        {
            Time.timeScale = 1;
            gameObject.SetActive(false);
            PlayerManager.Instance.transform.parent.gameObject.SetActive(true);
            SceneManager.LoadScene("SelectStage");
        });
    }

}
