/*
 * Plays the turn banner. It first enables the action panel background and waits half a second. The
 * banner then snaps to x -6, slides to x -1 in 0.2 seconds, holds for 0.9 seconds and leaves to x
 * 6 in 0.1 seconds. Finally it shows the clock and either hands control to the player or starts
 * the game.
 */
using UnityEngine;
using System.Collections;

public class YourTurn : MonoBehaviour {
    internal static YourTurn Instance;

    Vector3 Pos0 = new Vector3(-6f, 6f), Pos1 = new Vector3(-1f, 6f), Pos2 = new Vector3(6f, 6f);

	void Awake () {
        // Instance is set in Awake, so other objects can call Show from their Start.
        Instance = this;
	}

    internal void Show(GameObject goClock, bool isStart = false)
    {
        // Runs as a coroutine on this object, so the object must be active; overlapping calls
        // start separate banners.
        StartCoroutine(ShowBanner(goClock, isStart));
    }

    private IEnumerator ShowBanner(GameObject goClock, bool isStart)
    {
        GamePlayManager.Instance.bgPanelAction.enabled = true;
        yield return new WaitForSeconds(0.5f);
        transform.localPosition = Pos0;
        LeanTween.moveLocal(gameObject, Pos1, 0.2f).setOnComplete(() =>
        {
            LeanTween.moveLocal(gameObject, Pos2, 0.1f).setDelay(0.9f).setOnComplete(() =>
            {
                goClock.SetActive(true);
                if(!isStart)
                {
                    GamePlayManager.Instance.PlayerAction();
                }
                else
                {
                    GamePlayManager.Instance.StartGame();
                    // The tutorial item is started only when its object is active.
                    if(GamePlayManager.Instance.tutItem.gameObject.activeSelf)
                    {
                        GamePlayManager.Instance.tutItem.StartGame();
                    }
                }
            });
        });
    }
}
