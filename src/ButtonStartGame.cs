/*
 * Handles the start-game button that confirms the player's first unit. A press enlarges the
 * button, and dragging keeps it enlarged only while the pointer stays over its own collider.
 * Releasing there commits the choice: it hides the selection panel and adds a new entry for the
 * chosen unit to the owned-unit XML document. It also sets state 1 on the matching catalogue
 * entry, saves both files, shows the tips object and writes 0 to six tutorial PlayerPrefs keys.
 */
using UnityEngine;
using System.Xml.Linq;

public class ButtonStartGame : MonoBehaviour {
    public PanelStartGame panelStartGame;
    public bool isClick;

    void OnMouseDown()
    {
        // isClick starts false on every press, and only OnMouseDrag sets it, from a hit test of
        // the pointer against this object.
        isClick = false;
        transform.localScale = Vector3.one * 1.05f;
    }

    void OnMouseDrag()
    {
        Vector2 location = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D col = Physics2D.OverlapPoint(location);
        // OverlapPoint returns a single collider at the point; if that collider belongs to another
        // object, the release will not count.
        isClick = col && col.gameObject == gameObject;
        transform.localScale = Vector3.one * (isClick ? 1.05f : 1f);
    }

    void OnMouseUp()
    {
        transform.localScale = Vector3.one;
        if (isClick)
        {
            panelStartGame.isDown = false;
            panelStartGame.gameObject.SetActive(false);
            // idSelect must be a valid index into arrPoki when the button is released.
            PokiInfo info = panelStartGame.arrPoki[panelStartGame.idSelect];
            // Remove(0,1) drops the first character of the id before it is shown, so an id "1abc"
            // reads "abc".
            TutMessage.Instance.ShowTut("You have chosen " + info.Id.Remove(0,1), false);
            int levelMax = info.MaxLevel;
            // The new element copies the catalogue stats but starts with state 0, exp 0 and level
            // 0.
            XElement xePoki = new XElement("Poki", new XAttribute("state", 0), new XAttribute("id", info.Id),
                new XAttribute("des", info.Des), new XAttribute("star", info.Star), new XAttribute("next", info.IdNext),
                new XAttribute("path", info.Path), new XAttribute("type", info.Type), new XAttribute("hp", info.Hp),
                new XAttribute("bonusHp", info.BonusHP), new XAttribute("atk", info.Atk), new XAttribute("bonusAtk", info.BonusAtk),
                new XAttribute("dame", info.Dame), new XAttribute("turn", info.Turn), new XAttribute("atkNormal", info.atkNormal), 
                new XAttribute("exp", 0), new XAttribute("level", 0), new XAttribute("buffHp", info.BuffHp),
                new XAttribute("buffAtk", info.BuffAtk), new XAttribute("maxlevel", levelMax), new XAttribute("typeskill", info.TypeSkill));
            // Only the first catalogue element with a matching id gets state 1, and the catalogue
            // is saved only in that case.
            foreach (XElement xe in DataManager.docPokidex.Root.Elements())
            {
                if (xe.Attribute("id").Value == info.Id)
                {
                    xe.Attribute("state").SetValue(1);
                    DataManager.docPokidex = xe.Document;
                    xe.Document.Save(GlobalGame.pathPokidex);
                    break;
                }
            }
            // The owned-unit document is saved whether or not a catalogue entry matched.
            DataManager.docPoki.Root.Add(xePoki);
            DataManager.docPoki.Save(GlobalGame.pathPoki);

            MainManager.Instance.goTips.SetActive(true);

            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY, 0);
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MAIN, 0);
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_MYTEAM, 0);
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_POKIGAMEPLAY, 0);
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_FOSSIL, 0);
            PlayerPrefs.SetInt(GlobalGame.STATE_TUT_SELECTSTAGE, 0);
        }
    }
}
