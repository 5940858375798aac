using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.IO;

/// <summary>
/// Sits in the Start scene beside LoadData. Its Awake loads the saves into the static documents,
/// first copying any missing save from its bundled TextAsset, so every later scene finds them.
/// LoadData publishes docPokidex, docSkill and listPokidex.
/// </summary>
public class DataManager : MonoBehaviour {
	public static XDocument docPlayerInfo;
	public static XDocument docPoki;
	public static XDocument docPokidex;
	public static XDocument docSkill;
	public static XDocument docFossil;
	public static XDocument docTut;
	public static List<PokiInfo> listPokidex;
	static AudioSource audioSource;

	void Awake(){
		audioSource = GetComponent<AudioSource>();
		docPlayerInfo = LoadSave(GlobalGame.pathPlayerInfo, "Data/PlayerInfo");
		docPoki = LoadSave(GlobalGame.pathPoki, "Data/Poki");
		docFossil = LoadSave(GlobalGame.pathFossil, "Data/Fossil");
		// DataGamePlay reads this save straight from its file.
		LoadSave(GlobalGame.pathSelectLevel, "Data/SelectLevel");
		LoadSave(GlobalGame.pathShop, "Data/Shop");
		// The tutorial texts are never saved.
		docTut = XDocument.Parse(Resources.Load<TextAsset>("Data/Tut").text);
	}

	void Start(){
		// After every Awake in the scene, so LoadData has written the default BGM.
		PlayAudioSound();
	}

	/// <summary>
	/// An existing save is kept as it is; a missing one is copied from the bundled TextAsset.
	/// </summary>
	static XDocument LoadSave(string prPath, string prResource){
		if (!File.Exists(prPath)) {
			XDocument doc = XDocument.Parse(Resources.Load<TextAsset>(prResource).text);
			doc.Save(prPath);
			return doc;
		}
		return XDocument.Parse(File.ReadAllText(prPath));
	}

	/// <summary>
	/// Plays the background music when BGM is 1 and stops it otherwise. Without a DataManager in
	/// the scene (its AudioSource gone with the Start scene) it does nothing.
	/// </summary>
	public static void PlayAudioSound(){
		if (!audioSource)
			return;
		if (PlayerPrefs.GetInt("BGM") == 1) {
			audioSource.loop = true;
			audioSource.Play();
		} else {
			audioSource.Stop();
		}
	}

	/// <summary>
	/// The three starters offered on a new game: the first stage of the leaf, fire and water
	/// lines.
	/// </summary>
	public static string[] GetIdPokiDefault(){
		return new string[] { "1leafy", "1flamy", "1bubby" };
	}

	/// <summary>
	/// Reads a Pokidex element. Its "level" is the species' max level; the name is the id without
	/// its stage digit, capitalized ("1leafy" gives "Leafy").
	/// </summary>
	public static PokiInfo ConvertXMLPokidexToPoki(XElement prElement){
		PokiInfo info = new PokiInfo();
		info.Id = prElement.Attribute("id").Value;
		info.Name = info.Id.Substring(1, 1).ToUpper() + info.Id.Substring(2);
		info.state = int.Parse(prElement.Attribute("state").Value);
		info.Des = prElement.Attribute("des").Value;
		info.Star = int.Parse(prElement.Attribute("star").Value);
		info.IdNext = prElement.Attribute("next").Value;
		info.Path = prElement.Attribute("path").Value;
		info.Type = int.Parse(prElement.Attribute("type").Value);
		info.Hp = int.Parse(prElement.Attribute("hp").Value);
		info.Atk = int.Parse(prElement.Attribute("atk").Value);
		info.Dame = int.Parse(prElement.Attribute("dame").Value);
		info.Turn = int.Parse(prElement.Attribute("turn").Value);
		info.atkNormal = prElement.Attribute("atkNormal").Value;
		info.Exp = int.Parse(prElement.Attribute("exp").Value);
		info.MaxLevel = int.Parse(prElement.Attribute("level").Value);
		info.BuffHp = int.Parse(prElement.Attribute("buffHp").Value);
		info.BuffAtk = int.Parse(prElement.Attribute("buffAtk").Value);
		info.TypeSkill = int.Parse(prElement.Attribute("typeskill").Value);
		return info;
	}

	/// <summary>
	/// Reads an owned Poki element: the Pokidex attributes plus level, maxlevel and the bonuses.
	/// </summary>
	public static PokiInfo ConvertXMLToPoki(XElement prElement){
		PokiInfo info = ConvertXMLPokidexToPoki(prElement);
		info.Level = int.Parse(prElement.Attribute("level").Value);
		info.MaxLevel = int.Parse(prElement.Attribute("maxlevel").Value);
		info.BonusHP = int.Parse(prElement.Attribute("bonusHp").Value);
		info.BonusAtk = int.Parse(prElement.Attribute("bonusAtk").Value);
		return info;
	}

	/// <summary>
	/// Exp needed to go from prLevel to the next level: 100 at level 0, 100 more each level.
	/// </summary>
	public static int ConvertLevelToExp(int prLevel){
		return (prLevel + 1) * 100;
	}

	/// <summary>
	/// Adds prExp to an owned Poki, levels it up while its exp covers the next level, and saves
	/// the Poki file. Returns the new level.
	/// </summary>
	public static int ChangePokiByExp(int prExp, XElement prElement){
		int exp = int.Parse(prElement.Attribute("exp").Value) + prExp;
		int level = int.Parse(prElement.Attribute("level").Value);
		while (exp >= ConvertLevelToExp(level)) {
			exp -= ConvertLevelToExp(level);
			level++;
		}
		prElement.Attribute("exp").SetValue(exp);
		prElement.Attribute("level").SetValue(level);
		docPoki = prElement.Document;
		docPoki.Save(GlobalGame.pathPoki);
		return level;
	}

	/// <summary>
	/// Adds a new owned Poki of this species (state 0, level 0, exp 0), as ButtonStartGame does,
	/// marks the species seen in the Pokidex and saves both files.
	/// </summary>
	public static void AddPoki(PokiInfo prInfo){
		XElement xePoki = new XElement("Poki", new XAttribute("state", 0), new XAttribute("id", prInfo.Id),
			new XAttribute("des", prInfo.Des), new XAttribute("star", prInfo.Star), new XAttribute("next", prInfo.IdNext),
			new XAttribute("path", prInfo.Path), new XAttribute("type", prInfo.Type), new XAttribute("hp", prInfo.Hp),
			new XAttribute("bonusHp", 0), new XAttribute("atk", prInfo.Atk), new XAttribute("bonusAtk", 0),
			new XAttribute("dame", prInfo.Dame), new XAttribute("turn", prInfo.Turn), new XAttribute("atkNormal", prInfo.atkNormal),
			new XAttribute("exp", 0), new XAttribute("level", 0), new XAttribute("buffHp", prInfo.BuffHp),
			new XAttribute("buffAtk", prInfo.BuffAtk), new XAttribute("maxlevel", prInfo.MaxLevel), new XAttribute("typeskill", prInfo.TypeSkill));
		docPoki.Root.Add(xePoki);
		docPoki.Save(GlobalGame.pathPoki);

		XElement xePokidex = docPokidex.Root.Elements().Where(x => x.Attribute("id").Value == prInfo.Id).First();
		xePokidex.Attribute("state").SetValue(1);
		docPokidex.Save(GlobalGame.pathPokidex);
	}

	/// <summary>
	/// Type factor of an attack by type1 on type2 (1 leaf, 2 fire, 3 water): leaf beats water,
	/// water beats fire and fire beats leaf, 1.5 times; the reverse 0.5 times; otherwise 1.
	/// </summary>
	public static float getDType(int type1, int type2){
		if ((type1 == 1 && type2 == 3) || (type1 == 3 && type2 == 2) || (type1 == 2 && type2 == 1))
			return 1.5f;
		if ((type2 == 1 && type1 == 3) || (type2 == 3 && type1 == 2) || (type2 == 2 && type1 == 1))
			return 0.5f;
		return 1f;
	}
}
