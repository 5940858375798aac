/*
 * Holds shared static settings for the game. These are file paths for the XML save documents under
 * Application.persistentDataPath, the Resources prefix for unit sprites, the PlayerPrefs key names
 * for tutorial states, and a display time.
 */
using UnityEngine;
using System.Linq;

public class GlobalGame : MonoBehaviour {
	
	public static string pathLocal = Application.persistentDataPath;
	/// <summary>
	/// Each path joins the data folder and a file name with the platform's separator;
	/// ButtonStartGame saves Poki.xml and Pokidex.xml through these.
	/// </summary>
	public static string pathPlayerInfo = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + "PlayerInfo.xml";
	public static string pathFossil = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + "Fossil.xml";
	public static string pathPoki = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + "Poki.xml";
	public static string pathPokidex = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + "Pokidex.xml";
	public static string pathSelectLevel = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + "SelectLevel.xml";
	public static string pathShop = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + "Shop.xml";
    public static string pathSkill = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + "Skill.xml";
    /// <summary>
    /// Relative to a Resources folder and without extension; callers append Path, a slash and Id,
    /// so a unit with Path p and Id i loads "Images/Monster/p/i".
    /// </summary>
    public static string pathItemPoki = "Images/Monster/";

    /// <summary>
    /// These strings are PlayerPrefs keys; ButtonStartGame writes 0 to all of them except
    /// STATE_TUT_SELECTLEVEL.
    /// </summary>
    public static string STATE_TUT_SELECTSTAGE = "StateSelectStage";
    public static string STATE_TUT_SELECTLEVEL = "StateSelectLevel";
    public static string STATE_TUT_MYTEAM = "StateTutMyTeam";
    public static string STATE_TUT_MAIN = "StateTut";
    public static string STATE_TUT_ITEMGAMEPLAY = "StateTutItemGamePlay";
    public static string STATE_TUT_POKIGAMEPLAY = "StateTutPokiGamePlay";
    public static string STATE_TUT_FOSSIL = "StateTutFossil";

    public static string pathUrlPoki = string.Empty;

    public static float timeShowPokiInfo = 1f;

	public static string Encode(string prValue)
    {
        int[] test = prValue.ToCharArray().Select(x => x >> 8).ToArray();
        return string.Empty;
    }
	
	public static string Decode(string prValue)
    {
		return string.Empty;
	}
}
