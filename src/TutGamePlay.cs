/*
 * Walks the player through the gameplay items, keeping progress in STATE_TUT_ITEMGAMEPLAY. Init
 * starts at 0 and highlights item 0. Each NextStep lowers the current item, raises GetItem(n) for
 * states 1 to 5 and shows the matching text. State 6 shrinks the panel and shows the turn clock.
 * StartGame brings the panel back to demonstrate a swap, and state 7 ends through Skip. Skip
 * writes -1 and lowers any raised items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutGamePlay : MonoBehaviour {
    public GameObject Grid;
    public GameObject goHand;
    public GameObject goArrow;
    public Text txtTut;
    public Button btnNext;
    public Button btnSkip;
    List<Item> ListItemShow = new List<Item>();
    Item itemSelect;
    internal void Init()
    {
        goArrow.SetActive(false);
        goHand.SetActive(false);

        if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY) == -1)
        {
            Skip();
            return;
        }

        // Any unfinished state is reset to 0, so an interrupted run restarts from the first item
        // rather than resuming.
        PlayerPrefs.SetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY, 0);

        itemSelect = GamePlayManager.Instance.GetItem(0);
        goArrow.SetActive(true);
        goArrow.transform.position = itemSelect.transform.position + new Vector3(0, 0.5f);
        // Sorting order 5 lifts the item above the tutorial shade, and NextStep and Skip drop it
        // back to -5.
        itemSelect.spriteItem.sortingOrder = 5;
        txtTut.text = DataManager.docTut.Root.Element("GamePlay").Element("Leaf").Value;
        btnNext.onClick.AddListener(delegate
        {
            NextStep();
        });

        btnSkip.onClick.AddListener(delegate
        {
            Skip();
        });
    }

    /// <summary>
    /// Loops without end: each time the hand reaches pos2 after 1.5 s, it jumps back to pos1 and
    /// the tween is started again, redrawing the swap gesture.
    /// </summary>
    void MoveHand(Vector3 pos1, Vector3 pos2)
    {
        goArrow.SetActive(false);
        goHand.SetActive(true);
        LeanTween.move(goHand, pos2, 1.5f).setOnComplete(delegate
        {
            goHand.transform.position = pos1;
            MoveHand(pos1, pos2);
        });
    }

    void NextStep()
    {
        // Example: at state 2 the water item is lowered to -5, the state becomes 3, and item 3 is
        // raised with the Atk text and the arrow 0.5 above it.
        itemSelect.spriteItem.sortingOrder = -5;
        PlayerPrefs.SetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY, PlayerPrefs.GetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY) + 1);
        switch (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY))
        {
            case 1:
                itemSelect = GamePlayManager.Instance.GetItem(1);
                txtTut.text = DataManager.docTut.Root.Element("GamePlay").Element("Fire").Value;
                goArrow.transform.position = itemSelect.transform.position + new Vector3(0, 0.5f);
                itemSelect.spriteItem.sortingOrder = 5;

                break;
            case 2:
                itemSelect = GamePlayManager.Instance.GetItem(2);
                txtTut.text = DataManager.docTut.Root.Element("GamePlay").Element("Water").Value;
                goArrow.transform.position = itemSelect.transform.position + new Vector3(0, 0.5f);
                itemSelect.spriteItem.sortingOrder = 5;
                break;
            case 3:
                itemSelect = GamePlayManager.Instance.GetItem(3);
                txtTut.text = DataManager.docTut.Root.Element("GamePlay").Element("Atk").Value;
                goArrow.transform.position = itemSelect.transform.position + new Vector3(0, 0.5f);
                itemSelect.spriteItem.sortingOrder = 5;
                break;
            case 4:
                itemSelect = GamePlayManager.Instance.GetItem(4);
                txtTut.text = DataManager.docTut.Root.Element("GamePlay").Element("Hp").Value;
                goArrow.transform.position = itemSelect.transform.position + new Vector3(0, 0.5f);
                itemSelect.spriteItem.sortingOrder = 5;
                break;
            case 5:
                itemSelect = GamePlayManager.Instance.GetItem(5);
                txtTut.text = DataManager.docTut.Root.Element("GamePlay").Element("Gold").Value;
                goArrow.transform.position = itemSelect.transform.position + new Vector3(0, 0.5f);
                itemSelect.spriteItem.sortingOrder = 5;
                break;
            case 6:
                // Scaling to zero hides the panel while keeping it active, so StartGame can
                // restore it with Vector3.one.
                this.transform.localScale = Vector3.zero;
                YourTurn.Instance.Show(GamePlayAction.Instance.goClock, true);
                break;

            case 7:
                Skip();
                break;

            default:
                break;
        }
    }

    internal void Skip()
    {
        PlayerPrefs.SetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY, -1);
        // itemSelect is still null when Init jumped straight here, and ListItemShow stays empty
        // unless StartGame ran.
        if (itemSelect)
        {
            itemSelect.spriteItem.sortingOrder = -5;
        }
        if (ListItemShow.Count > 0)
        {
            for (int i = 0; i < ListItemShow.Count; i++)
            {
                ListItemShow[i].spriteItem.sortingOrder = -5;
            }
        }
        this.gameObject.SetActive(false);
        YourTurn.Instance.Show(GamePlayAction.Instance.goClock, true);
    }

    internal void StartGame()
    {
        this.transform.localScale = Vector3.one;
        GamePlayManager.isTut = true;
        ListItemShow = GamePlayManager.Instance.GetItemSwap();
        for (int i = 0; i < ListItemShow.Count; i++)
        {
            ListItemShow[i].spriteItem.sortingOrder = 5;
        }
        // StartGame needs at least two swappable items, because indexes 0 and 1 give the hand's
        // start and end.
        goHand.transform.position = ListItemShow[0].transform.position;
        MoveHand(ListItemShow[0].transform.position, ListItemShow[1].transform.position);
    }
}
