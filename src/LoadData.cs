/*
 * Loads the skill and Pokidex XML data at scene start and publishes it through DataManager before
 * enabling the play button. Each document is read from its saved copy at a GlobalGame path, or
 * copied there from the bundled Resources asset on first run. Skills load first, then
 * LoadPokidexFile, then LoadPokidex turns each Pokidex element into a PokiInfo. The server
 * coroutines download the same data with WWW, rewrite it into the local attribute format and save
 * it over the local copies.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class LoadData : MonoBehaviour {
	/// <summary>
	/// Appended to by LoadPokidex and then handed to DataManager as the same list object.
	/// </summary>
	private List<PokiInfo> listPokidex = new List<PokiInfo>();
	public Text txtInfo;
	public Image imgLoading;
	public string urlPokidex;
	public string urlSkill;
	private XDocument docPokidex;
	private XDocument docSkill;
	public GameObject btnPlay;
	public GameObject bg;
	public GameObject goGa;
	void Awake(){
		// Sound effects and music default to on (1) the first time; SetttingManager and
		// StartManager read these keys.
		if (!PlayerPrefs.HasKey ("BGM")) {
			PlayerPrefs.SetInt ("BGM",1);
		}
		if (!PlayerPrefs.HasKey ("SoundFX")) {
			PlayerPrefs.SetInt ("SoundFX",1);
		}
		if (imgLoading) {
			imgLoading.gameObject.SetActive (false);
		}
		
		if (btnPlay) {
			btnPlay.gameObject.SetActive (false);
		}

		// Skills must load before the Pokidex. LoadPokidexFile goes on to load it, and
		// SaveDataPokidexFromServer looks up each skill description in docSkill.
		if (!File.Exists (GlobalGame.pathSkill)) {
			// On first run the bundled skill table is parsed and saved, so later launches read the
			// file instead.
			docSkill = XDocument.Parse(Resources.Load<TextAsset>("Data/Skill").text); 
			docSkill.Save(GlobalGame.pathSkill);
			LoadPokidexFile ();
		}
		else {
			docSkill = XDocument.Parse(System.IO.File.ReadAllText (GlobalGame.pathSkill));
			LoadPokidexFile ();
		}
	}

	IEnumerator LoadSkillFromServer(string url){
		imgLoading.gameObject.SetActive (true);
		WWW www = new WWW (url);
		txtInfo.text = "Loading...";
		yield return www;
		while(www.progress < 1){
			txtInfo.text = "Loading..."+www.progress*100+"%";
		}
		// On error the message replaces the loading text and nothing is saved.
		if (www.error == null) {
			SaveDataSkillFromServer(XDocument.Parse(www.text));
		} else {
			txtInfo.text = www.error;
		}
	}

	IEnumerator LoadPokidexFromServer(string url){
		imgLoading.gameObject.SetActive (true);
		WWW www = new WWW (url);
		txtInfo.text = "Loading...";
		yield return www;
		while(www.progress < 1){
			txtInfo.text = "Loading..."+www.progress*100+"%";
		}
		if (www.error == null) {
			SaveDataPokidexFromServer(XDocument.Parse(www.text));
			// LoadPokidex runs after saving, so DataManager receives the downloaded data.
			LoadPokidex();
		} else {
			txtInfo.text = www.error;
		}
	}

	private void SaveDataSkillFromServer(XDocument prDoc){
		XDocument docNew = new XDocument ();
		docNew.Add (new XElement ("Root"));
		// Each server row becomes a Skill element whose id and des come from id_skill and
		// description; a row missing either child throws.
		foreach (var item in prDoc.Root.Elements()) {
			XElement xeSkill = new XElement ("Skill",
				new XAttribute ("id", item.Element ("id_skill").Value),
				new XAttribute ("des", item.Element ("description").Value)
			);
			docNew.Root.Add (xeSkill);
		}
		// docSkill is replaced before LoadPokidexFile, so later Pokidex conversion sees the new
		// descriptions.
		docSkill = docNew;
		docNew.Save (GlobalGame.pathSkill);
		LoadPokidexFile ();
	}

	private void SaveDataPokidexFromServer(XDocument prDoc){
		XDocument docNew = new XDocument ();
		docNew.Add (new XElement ("Root"));
		foreach (var item in prDoc.Root.Elements()) {
			// type_id 1 and 2 choose the first two folder prefixes and any other value the third,
			// joined to the folder by a backslash; for example type_id 2 with folder x gives
			// lua\x.
			string path = (item.Element("type_id").Value=="1"?"la":item.Element("type_id").Value=="2"?"lua":"nuoc")+"\\"+item.Element("folder").Value;
			// Single throws unless exactly one skill has this skill_id, so a missing or duplicated
			// skill stops the import.
			string des = docSkill.Root.Elements ().Where (x => x.Attribute ("id").Value == item.Element ("skill_id").Value).Select (x => x.Attribute ("des").Value).Single ();
			// Downloaded entries start at state 0 and exp 0, an empty effect becomes z1, and the
			// skill id is stored as typeskill.
			XElement xePoki = new XElement ("Poki",
				new XAttribute ("state", 0),
				new XAttribute ("id", item.Element("pokemon_id").Value),
				new XAttribute ("des", des),
				new XAttribute ("star", item.Element("star").Value),
				new XAttribute ("next", item.Element("pokemon_next").Value),
				new XAttribute ("path", path),
				new XAttribute ("type", item.Element("type_id").Value),
				new XAttribute ("hp", item.Element("hp").Value),
				new XAttribute ("atk", item.Element("atk").Value),
				new XAttribute ("dame", item.Element("dame").Value),
				new XAttribute ("turn", item.Element("turn").Value),
				new XAttribute ("atkNormal", item.Element("effect").Value==string.Empty?"z1":item.Element("effect").Value),
				new XAttribute ("exp", 0),
				new XAttribute ("level", item.Element("level").Value),
				new XAttribute ("buffHp", item.Element("buff_hp").Value),
				new XAttribute ("buffAtk", item.Element("buff_atk").Value),
				new XAttribute ("typeskill", item.Element("skill_id").Value)

			);
			docNew.Root.Add (xePoki);
		}
		docPokidex = docNew;
		// The rebuilt document replaces both the in-memory copy and the saved file.
		docNew.Save (GlobalGame.pathPokidex);
	}

	private void LoadPokidexFile(){
		if (!File.Exists (GlobalGame.pathPokidex)) {
			docPokidex = XDocument.Parse(Resources.Load<TextAsset>("Data/Pokidex").text); 
			docPokidex.Save(GlobalGame.pathPokidex);
			LoadPokidex ();
		}
		else {
			docPokidex = XDocument.Parse(System.IO.File.ReadAllText (GlobalGame.pathPokidex));
			LoadPokidex ();
		}
	}

	private void LoadPokidex(){
		foreach (var item in docPokidex.Root.Elements()) {
			listPokidex.Add (DataManager.ConvertXMLPokidexToPoki (item));
		}
		if (imgLoading) {
			imgLoading.gameObject.SetActive (false);
		}
		if (txtInfo) {
			txtInfo.gameObject.SetActive (false);
		}
		//global file pokidex
		DataManager.docPokidex = docPokidex;
		DataManager.docSkill = docSkill;
		DataManager.listPokidex = listPokidex;
		// btnPlay and goGa are not null-checked like imgLoading and txtInfo, so both must be
		// assigned.
		btnPlay.SetActive (true);
		goGa.SetActive (true);
	}
}
