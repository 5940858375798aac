/*
 * Sets up one battle and records its outcome in XML save files. Start fills the player team from
 * the MyTeam positions in the player-info document. It then reads map, stage and level names from
 * PlayerPrefs to find the level in the saved SelectLevel document and in the bundled default. The
 * enemy line-up comes from the default copy, and random rewards are scattered over the enemy
 * slots. Static members set during InitPoki (level elements, coin, exp, the use lists) are what
 * SaveComplete and SetStateSelectLevel later read, so a battle must be initialised before either
 * is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

public class DataGamePlay : MonoBehaviour {
    /// <summary>
    /// Player slots; index 0, 1 and 2 match the Pos1, Pos2 and Pos3 children of MyTeam, and a slot
    /// with nothing to load is deactivated.
    /// </summary>
    public TeamPos[] Team1;
    /// <summary>
    /// Enemy slots, indexed like Team1; a slot is deactivated when the default level leaves that
    /// position's id empty.
    /// </summary>
    public TeamPos[] Team2;
    /// <summary>
    /// Enemy entries in the order their Pos elements appear in the level, consumed by
    /// LoadInfoPokiBoss.
    /// </summary>
    private List<InfoTeamBoss> ListBoss;
    /// <summary>
    /// IdPos is the Team2 index, DHp and DAtk are handed to TeamPos.LoadInfo, and IsBoss comes from
    /// the level's isboss attribute.
    /// </summary>
    struct InfoTeamBoss
    {
        public int IdPos;
        public string Id;
        public float DHp;
        public float DAtk;
        public bool IsBoss;
    }
    /// <summary>
    /// Elements of each player member resolved by LoadInfoPoki; Start replaces the list for every
    /// battle.
    /// </summary>
    internal static List<XElement> pokiTeam = null;
    /// <summary>
    /// Reward values from the level's coin and exp attributes; TryParse leaves 0 when the text is
    /// not a number.
    /// </summary>
    internal static int coin;
    internal static int exp;
    internal static XDocument docSelectLevel; 
    internal static XElement elementLevel;
    /// <summary>
    /// Null when the current level is the last of its stage, which is how SetStateSelectLevel
    /// decides to open a new stage instead of a level.
    /// </summary>
    internal static XElement elementNextLevel;
    internal static XElement defaultLevel;
    internal static List<XElement> listFossil;
    internal static List<XElement> listPoki;
    /// <summary>
    /// Emptied on each InitPoki; SaveComplete acts on whatever entries they hold when it runs.
    /// </summary>
    internal static List<XElement> listFossilUse;
    internal static List<XElement> listPokiUse;
    /// <summary>
    /// Ids of the enemies, then of any reward draws; enemy ids are also marked seen in the pokidex.
    /// </summary>
    private List<string> ListIdPokiVP;
    private string stage;

    //Sound
    static AudioSource audioSound;
    // Use this for initialization
    void Start () {
        pokiTeam = new List<XElement>();
        listFossil = new List<XElement>();
        listPoki = new List<XElement>();
        // PlayBackgroundMusic is static but uses this field, so it only works after a Start has
        // run.
        audioSound = Camera.main.GetComponent<AudioSource>();
        ListIdPokiVP = new List<string>();
        InitPoki();
        PlayBackgroundMusic();
	}
    internal static void PlayBackgroundMusic()
    {
        // Music plays only when BGM is 1; a missing key reads as 0 and stays silent.
        if (PlayerPrefs.GetInt("BGM")==1)
        {
            audioSound.Play();
            audioSound.loop = true;
        }
    }
    internal void InitPoki()
    {
        listFossilUse = new List<XElement>();
        listPokiUse = new List<XElement>();
        // Both lists are recreated so a second InitPoki does not stack teams on top of the
        // previous ones.
        GamePlayAction.Instance.TeamPos1 = new List<TeamPos>();
        GamePlayAction.Instance.TeamPos2 = new List<TeamPos>();
        // Children named other than Pos1 to Pos3 are ignored; members join TeamPos1 in document
        // order, and they get 1 and 1 where enemies get their level hp and atk values.
        foreach (XElement item in DataManager.docPlayerInfo.Root.Element("MyTeam").Elements())
        {
            if(item.Name=="Pos1")
            {
                if(item.Attribute("id").Value!=string.Empty)
                {
                    // An id that LoadInfoPoki cannot resolve comes back with an empty Id, so the
                    // slot is hidden as if it had been empty.
                    PokiInfo infoPoki = LoadInfoPoki(item);
                    if(infoPoki.Id!=string.Empty)
                    {
                        Team1[0].LoadInfo(infoPoki,1,1);
                        GamePlayAction.Instance.TeamPos1.Add(Team1[0]);
                    }
                    else
                    {
                        Team1[0].gameObject.SetActive(false);
                    }
                }
                else
                {
                    Team1[0].gameObject.SetActive(false);
                }
            }
            else if(item.Name=="Pos2")
            {
                if (item.Attribute("id").Value != string.Empty)
                {
                    PokiInfo infoPoki = LoadInfoPoki(item);
                    if (infoPoki.Id != string.Empty)
                    {
                        Team1[1].LoadInfo(infoPoki, 1, 1);
                        GamePlayAction.Instance.TeamPos1.Add(Team1[1]);
                    }
                    else
                    {
                        Team1[1].gameObject.SetActive(false);
                    }
                }
                else
                {
                    Team1[1].gameObject.SetActive(false);
                }
            }
            else if(item.Name=="Pos3")
            {
                if (item.Attribute("id").Value != string.Empty)
                {
                    PokiInfo infoPoki = LoadInfoPoki(item);
                    if (infoPoki.Id != string.Empty)
                    {
                        Team1[2].LoadInfo(infoPoki, 1, 1);
                        GamePlayAction.Instance.TeamPos1.Add(Team1[2]);
                    }
                    else
                    {
                        Team1[2].gameObject.SetActive(false);
                    }
                }
                else
                {
                    Team1[2].gameObject.SetActive(false);
                }
            }
        }
        // The saved copy holds unlock state and attributes such as name, coin and exp, while enemy
        // positions are read from the bundled default.
        docSelectLevel = XDocument.Parse(File.ReadAllText(GlobalGame.pathSelectLevel));
        XDocument defSelectLevel= XDocument.Parse(Resources.Load<TextAsset>("Data/SelectLevel").text);
        var level = PlayerPrefs.GetString("level");
        stage = PlayerPrefs.GetString("stage");
        var map = PlayerPrefs.GetString("map");
        ListBoss = new List<InfoTeamBoss>();
        // Map, stage and level are element names; if any is missing from the document, the chained
        // Element calls end in a NullReferenceException.
        elementLevel = docSelectLevel.Root.Element(map).Element(stage).Element(level);
        defaultLevel = defSelectLevel.Root.Element(map).Element(stage).Element(level);
        var isBoss = elementLevel.Attribute("isboss").Value == "1";
        GamePlayAction.Instance.txtMap.text = elementLevel.Attribute("name").Value;
        // Strips the five-character prefix from the element name, e.g. Level3 gives 3; with
        // countLevel 5 the next is Level4, and at Level5 there is none.
        int indexLevel = int.Parse(elementLevel.Name.ToString().Remove(0, 5));
        int indexMaxLevel = int.Parse(elementLevel.Parent.Attribute("countLevel").Value);
        elementNextLevel = null;
        if(indexLevel<indexMaxLevel)
        {
            elementNextLevel = elementLevel.Parent.Element("Level" + (indexLevel + 1));
        }       
        int.TryParse(elementLevel.Attribute("coin").Value, out coin);
        int.TryParse(elementLevel.Attribute("exp").Value, out exp);
        foreach (XElement item in elementLevel.Elements())
        {
            // Each saved Pos child is matched by name to the default one, and the default decides
            // the enemy id, atk and hp.
            XElement defItem = defaultLevel.Element(item.Name);
            if(item.Name=="Pos1")
            {
                if(defItem.Attribute("id").Value != string.Empty)
                {
                    InfoTeamBoss boss = new InfoTeamBoss();
                    boss.IsBoss = isBoss;
                    boss.IdPos = 0;
                    boss.Id = defItem.Attribute("id").Value;
                    // A failed parse leaves the stat at 0.
                    float.TryParse(defItem.Attribute("atk").Value, out boss.DAtk);
                    float.TryParse(defItem.Attribute("hp").Value, out boss.DHp);
                    ListBoss.Add(boss);
                    ListIdPokiVP.Add(defItem.Attribute("id").Value);
                }
                else
                {
                    Team2[0].gameObject.SetActive(false);
                }
            }
            else if(item.Name=="Pos2")
            {
                if (defItem.Attribute("id").Value != string.Empty)
                {
                    InfoTeamBoss boss = new InfoTeamBoss();
                    boss.IsBoss = isBoss;
                    boss.IdPos = 1;
                    boss.Id = defItem.Attribute("id").Value;
                    float.TryParse(defItem.Attribute("atk").Value, out boss.DAtk);
                    float.TryParse(defItem.Attribute("hp").Value, out boss.DHp);
                    ListIdPokiVP.Add(defItem.Attribute("id").Value);
                    ListBoss.Add(boss);
                }
                else
                {
                    Team2[1].gameObject.SetActive(false);
                }
            }
            else if(item.Name=="Pos3")
            {
                if (defItem.Attribute("id").Value != string.Empty)
                {
                    InfoTeamBoss boss = new InfoTeamBoss();
                    boss.IsBoss = isBoss;
                    boss.IdPos = 2;
                    boss.Id = defItem.Attribute("id").Value;
                    float.TryParse(defItem.Attribute("atk").Value, out boss.DAtk);
                    float.TryParse(defItem.Attribute("hp").Value, out boss.DHp);
                    ListIdPokiVP.Add(defItem.Attribute("id").Value);
                    ListBoss.Add(boss);
                }
                else
                {
                    Team2[2].gameObject.SetActive(false);
                }
            }
        }
        //Update PokidList
        for (int i = 0; i < ListIdPokiVP.Count; i++)
        {
            // Single throws unless exactly one pokidex entry has the id; the document is saved
            // after every id.
            var pokidex = DataManager.docPokidex.Root.Elements().Where(x => x.Attribute("id").Value == ListIdPokiVP[i]).Single();
            pokidex.Attribute("state").SetValue(1);
            pokidex.Document.Save(GlobalGame.pathPokidex);
        }
        // Must follow the loop above because it reads ListBoss, and it then places rewards and
        // sets the leaders.
        LoadInfoPokiBoss();
    }

    /// <summary>
    /// Resolves a team slot to a PokiInfo and records its element in pokiTeam; an empty Id in the
    /// result tells the caller to hide the slot.
    /// </summary>
    private PokiInfo LoadInfoPoki(XElement prElementPos)
    {
        PokiInfo infoPoki = new PokiInfo();
        // Prefers the owned entry with this id whose state is 1; SingleOrDefault throws if several
        // match.
        XElement elementPoki = DataManager.docPoki.Root.Elements("Poki").Where(x => x.Attribute("id").Value == prElementPos.Attribute("id").Value && x.Attribute("state").Value == "1").SingleOrDefault();
        if(elementPoki==null)
        {
            // Falls back to any entry with the id and sets its state to 1; docPoki is not saved
            // here.
            elementPoki = DataManager.docPoki.Root.Elements("Poki").Where(x => x.Attribute("id").Value == prElementPos.Attribute("id").Value).SingleOrDefault();
            if (elementPoki == null)
            {
                // No entry at all: the slot's id is cleared in player info and saved, so the same
                // gap is not looked up again.
                infoPoki.Id = string.Empty;
                prElementPos.Attribute("id").SetValue(string.Empty);
                DataManager.docPlayerInfo = prElementPos.Document;
                DataManager.docPlayerInfo.Save(GlobalGame.pathPlayerInfo);
                return infoPoki;
            }
            elementPoki.Attribute("state").SetValue(1);
            DataManager.docPoki = elementPoki.Document;
        }
        infoPoki = DataManager.ConvertXMLToPoki(elementPoki);
        pokiTeam.Add(elementPoki);
        return infoPoki;
    }
    /// <summary>
    /// Adds random reward ids, then hands rewards to random enemy slots; it needs TeamPos2 already
    /// filled.
    /// </summary>
    private void LoadVatPham()
    {
        // Range(0, 100) gives 0 to 99, so this is a 2 in 100 chance of one id from entries with no
        // IdNext.
        if(Random.Range(0, 100)<2)
        {
            List<string> ids = DataManager.listPokidex.Where(x => x.IdNext == string.Empty).Select(x => x.Id).ToList();
            string idPoki = ids[Random.Range(0, ids.Count)];
            ListIdPokiVP.Add(idPoki);
        }

        // A 3 in 50 chance of four draws from entries that have an IdNext; the same id can be
        // drawn more than once.
        if(Random.Range(0,50)<3)
        {
            List<string> ids = DataManager.listPokidex.Where(x => x.IdNext != string.Empty).Select(x => x.Id).ToList();
            for (int i = 0; i < 4; i++)
            {
                string idPoki = ids[Random.Range(0, ids.Count)];
                ListIdPokiVP.Add(idPoki);
            }
        }
        // Also matches the enemy ids added in InitPoki, so this list is not empty whenever there
        // are enemies.
        listPoki = DataManager.docPokidex.Root.Elements().Where(x => ListIdPokiVP.Contains(x.Attribute("id").Value)).ToList();
        LoadFossilVP();
        if(listPoki.Count>0)
        {
            // The int upper bound is exclusive; with three enemies this gives 1 or 2. Slots are
            // picked at random, so one slot can be chosen twice.
            int numberPoki = Random.Range(1, GamePlayAction.Instance.TeamPos2.Count);
            for (int i = 0; i < numberPoki; i++)
            {
                GamePlayAction.Instance.TeamPos2[Random.Range(0, GamePlayAction.Instance.TeamPos2.Count)].SetVatPham(listPoki[Random.Range(0, listPoki.Count)], true);
            }
        }
        if(listFossil.Count>0)
        {
            int numberFossil = Random.Range(1, GamePlayAction.Instance.TeamPos2.Count);
            for (int i = 0; i < numberFossil; i++)
            {
                GamePlayAction.Instance.TeamPos2[Random.Range(0, GamePlayAction.Instance.TeamPos2.Count)].SetVatPham(listFossil[Random.Range(0, listFossil.Count)], false);
            }
        }
    }
    /// <summary>
    /// Appends random fossil elements to listFossil for LoadVatPham to hand out.
    /// </summary>
    private void LoadFossilVP()
    {
        // One tier from 1 to 3, shared by every fossil drawn in this call.
        int idLevel = Random.Range(1, 4);
        int idFossil = 0;
        for (int i = 0; i < Random.Range(1, 4); i++)
        {
            // Roughly 80% pick fossil 0 or 1, 10% pick 2 to 4, 7% pick 5 and 3% pick 6.
            var rd = Random.Range(0f, 1f);
            if(rd<0.8f)
            {
                idFossil = Random.Range(0, 2);
            }
            else if(rd<0.9f)
            {
                idFossil = Random.Range(2, 5);
            }
            else if(rd<0.97)
            {
                idFossil = Random.Range(5, 6);
            }
            else 
            {
                idFossil = 6;
            }
            // Name joins both numbers, e.g. fossil 2 with tier 3 gives Item23.
            var fossil = DataManager.docFossil.Root.Element("Item" + idFossil + "" + idLevel);
            listFossil.Add(fossil);
        }
    }
    /// <summary>
    /// Adds value (negative to spend) to the stored diamond count and saves at once; a non-numeric
    /// stored value makes int.Parse throw.
    /// </summary>
    internal static void ChangeDiamond(int value)
    {
        XElement eBasic = DataManager.docPlayerInfo.Root.Element("Basic");
        int diamond = int.Parse(eBasic.Attribute("diamond").Value);
        diamond += value;
        eBasic.Attribute("diamond").SetValue(diamond);
        DataManager.docPlayerInfo = eBasic.Document;
        eBasic.Document.Save(GlobalGame.pathPlayerInfo);
    }

    /// <summary>
    /// Credits the battle's coins and writes fossil and poki rewards to their save files.
    /// </summary>
    internal static void SaveComplete()
    {
        int totalCoin = int.Parse(DataManager.docPlayerInfo.Root.Element("Basic").Attribute("coin").Value);
        // Saved total takes both coin sources, e.g. 100 stored, 20 from GamePlayAction, 50 from
        // the level gives 170. PlayerManager.coin gains only the level's 50.
        totalCoin += GamePlayAction.coin + coin;
        PlayerManager.Instance.coin += coin;
        PlayerManager.Instance.txtCoin.text = PlayerManager.Instance.coin + string.Empty;
        PlayerManager.elementPlayer = DataManager.docPlayerInfo.Root.Element("Basic");
        DataManager.docPlayerInfo.Root.Element("Basic").Attribute("coin").SetValue(totalCoin);
        DataManager.docPlayerInfo.Save(GlobalGame.pathPlayerInfo);

        if (listFossilUse.Count>0)
        {
            for (int i = 0; i < listFossilUse.Count; i++)
            {
                // An element listed twice is incremented twice, since the list holds references to
                // the same element.
                int count = int.Parse(listFossilUse[i].Attribute("count").Value);
                listFossilUse[i].Attribute("count").SetValue(count + 1);
                // The fossil tutorial opens the first time any count reaches 3; setting the flag
                // stops later entries from opening it again.
                if (PlayerPrefs.GetInt(GlobalGame.STATE_TUT_FOSSIL) == 0)
                {
                    if(count+1 >= 3)
                    {
                        PlayerPrefs.SetInt(GlobalGame.STATE_TUT_FOSSIL, 1);
                        GamePlayManager.Instance.tutFossil.gameObject.SetActive(true);
                        var type = listFossilUse[i].Attribute("type").Value;
                        GamePlayManager.Instance.tutFossil.SetValue(type, count + 1);
                    }
                }
            }
            DataManager.docFossil.Document.Save(GlobalGame.pathFossil);
        }
        if(listPokiUse.Count>0)
        {
            for (int i = 0; i < listPokiUse.Count; i++)
            {
                // Each used pokidex entry is marked seen, and one new owned Poki with state 0 is
                // appended per entry.
                listPokiUse[i].Attribute("state").SetValue(1);
                // Copies base stats; bonusHp, bonusAtk, exp and level start at 0, and the pokidex
                // level attribute becomes maxlevel.
                XElement ePoki = new XElement("Poki",
                    new XAttribute("state", 0),
                    new XAttribute("id", listPokiUse[i].Attribute("id").Value),
                    new XAttribute("des", listPokiUse[i].Attribute("des").Value),
                    new XAttribute("star", listPokiUse[i].Attribute("star").Value),
                    new XAttribute("next", listPokiUse[i].Attribute("next").Value),
                    new XAttribute("path", listPokiUse[i].Attribute("path").Value),
                    new XAttribute("type", listPokiUse[i].Attribute("type").Value),
                    new XAttribute("hp", listPokiUse[i].Attribute("hp").Value),
                    new XAttribute("bonusHp", 0),
                    new XAttribute("atk", listPokiUse[i].Attribute("atk").Value),
                    new XAttribute("bonusAtk", 0),
                    new XAttribute("dame", listPokiUse[i].Attribute("dame").Value),
                    new XAttribute("turn", listPokiUse[i].Attribute("turn").Value),
                    new XAttribute("atkNormal", listPokiUse[i].Attribute("atkNormal").Value),
                    new XAttribute("exp", 0),
                    new XAttribute("level", 0),
                    new XAttribute("buffAtk", listPokiUse[i].Attribute("buffAtk").Value),
                    new XAttribute("buffHp", listPokiUse[i].Attribute("buffHp").Value),
                    new XAttribute("maxlevel", listPokiUse[i].Attribute("level").Value),
                    new XAttribute("typeskill",listPokiUse[i].Attribute("typeskill").Value)
                );
                DataManager.docPoki.Root.Add(ePoki);
            }
            DataManager.docPoki.Save(GlobalGame.pathPoki);
        }
    }

    /// <summary>
    /// Loads each enemy from its pokidex entry into its Team2 slot, in ListBoss order.
    /// </summary>
    void LoadInfoPokiBoss()
    {
        for (int i = 0; i < ListBoss.Count; i++)
        {
            var itemPoki = DataManager.docPokidex.Root.Elements().Where(x => x.Attribute("id").Value == ListBoss[i].Id).Single();
            // Base scale 0.01; on a boss level only the first entry is 1.5 times larger, e.g. with
            // Pos1 empty it is the Pos2 enemy.
            Team2[ListBoss[i].IdPos].imgPoki.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f) * (ListBoss[i].IsBoss ? (i == 0 ? 1.5f : 1f) : 1f);
            Team2[ListBoss[i].IdPos].LoadInfo(DataManager.ConvertXMLPokidexToPoki(itemPoki), ListBoss[i].DHp, ListBoss[i].DAtk);
            GamePlayAction.Instance.TeamPos2.Add(Team2[ListBoss[i].IdPos]);
            //Update PokidList
            itemPoki.Attribute("state").SetValue(1);
            DataManager.docPokidex = itemPoki.Document;
        }
        // Saved once after the loop; LoadVatPham comes after because it picks slots from TeamPos2.
        DataManager.docPokidex.Save(GlobalGame.pathPokidex);
        LoadVatPham();
        GamePlayAction.Instance.SetLeaderTeam();
    }

    static XElement nextStage;
    /// <summary>
    /// On the last level of a stage, this opens the next world (id + 1) and the next difficulty:
    /// Normal to Hard, Hard to Hell, Hell to the next world's Normal. The last world has no next
    /// world, so its Hell opens nothing more.
    /// </summary>
    internal static void SetStateSelectLevel(bool isNextLevel = false)
    {
        if (elementNextLevel == null)
        {
            // The world is the level's grandparent; the next world is looked up by comparing id
            // text, e.g. id 2 looks for "3".
            var idNextWorld = int.Parse(elementLevel.Parent.Parent.Attribute("id").Value) + 1;
            var nextWorld = docSelectLevel.Root.Elements().Where(x => x.Attribute("id").Value == idNextWorld + string.Empty).SingleOrDefault();
            if (nextWorld != null)
            {
                // The world's state is written as the text true, while stages and levels get 1.
                nextWorld.Attribute("state").SetValue("true");
                nextWorld.Element("Normal").Attribute("state").SetValue(1);
                nextWorld.Element("Normal").Element("Level1").Attribute("state").SetValue(1);
            }
            switch (elementLevel.Parent.Name.ToString())
            {
                case "Normal": nextStage = elementLevel.Parent.Parent.Element("Hard"); break;
                case "Hard": nextStage = elementLevel.Parent.Parent.Element("Hell"); break;
                // Covers Hell and any other stage name; it stays null when there is no next world.
                default: nextStage = nextWorld?.Element("Normal"); break;
            }
            if (nextStage != null)
            {
                nextStage.Attribute("state").SetValue(1);
                nextStage.Element("Level1").Attribute("state").SetValue(1);

                TutMessage.Instance.ShowTut("Open " + nextStage.Name, false);
                if (isNextLevel)
                {
                    // With isNextLevel, PlayerPrefs point the next load at Level1 of the opened
                    // stage.
                    PlayerPrefs.SetString("stage", nextStage.Name.ToString());
                    PlayerPrefs.SetString("level", "Level1");
                }
            }
        }
        else
        {
            // The message shows only on a win and only the first time the level opens; the state
            // is set to 1 whatever the result.
            if(GamePlayManager.stateGame == StateGame.Win && elementNextLevel.Attribute("state").Value != "1")
            {
                TutMessage.Instance.ShowTut("Open " + elementNextLevel.Attribute("name").Value, false);
            }
            elementNextLevel.Attribute("state").SetValue("1");
            if (isNextLevel)
            {
                PlayerPrefs.SetString("level", elementNextLevel.Name.ToString());
            }
        }
        // Saves the whole SelectLevel document, including any world or stage changes above.
        elementLevel.Document.Save(GlobalGame.pathSelectLevel);
    }
}
