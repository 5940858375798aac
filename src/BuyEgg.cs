/*
 * Runs the hatch sequence each time the object is enabled: an effect flies along a Bezier path and
 * the light images spin. One second later a unit is drawn from the catalogue and grows into view.
 * Tapping the info button adds the drawn unit through DataManager.AddPoki, shows its details,
 * restores the egg sprite and scale, and disables the object, so the next enable replays the
 * sequence. Catalogue entries fall into three pools: those with a next id whose id starts with
 * '1', those with a next id whose id starts with '2', and those with an empty next id.
 */
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Plays the egg-hatch animation and draws a unit using odds set by the egg tier in eggId.
/// </summary>
public class BuyEgg : MonoBehaviour {
	public Button btnInfo;
	public Image imgEgg, imgLight1, imgLight2;
	public ParticleSystem eff;

	private PokiInfo pokiInfo;
	/// <summary>
	/// Keeps the sprite the egg image has at Awake so it can be put back after a unit sprite
	/// replaced it.
	/// </summary>
	private Sprite egg;

	/// <summary>
	/// Static, so a tier set before enabling applies to the next draw; only values 0 to 4 pick a
	/// unit.
	/// </summary>
	internal static int eggId = 0;

	void Awake () {
		egg = imgEgg.sprite;
		// Added once in Awake, so repeated enables don't stack listeners; pokiInfo is the unit
		// ShowPoki last drew, and the button appears only after a draw.
		btnInfo.onClick.AddListener(delegate {
			DataManager.AddPoki(pokiInfo);
            TutPokiInfo.Instance.SetValue(pokiInfo, false);
            imgEgg.transform.localScale = Vector3.one * 4;
			imgEgg.sprite = egg;
			imgEgg.SetNativeSize();
			gameObject.SetActive(false);
		});
	}
	void OnEnable()
	{
		// Everything is hidden first so only the flying effect shows until its path ends.
		imgLight2.enabled = imgLight1.enabled = imgEgg.enabled = false;
        btnInfo.gameObject.SetActive(false);
		ShowEgg();
	}

	internal void ShowEgg()
	{
        eff.transform.localPosition = new Vector3(-350,-1000,0);
		// The path starts where the effect was just placed and ends at (20,40).
		LTBezierPath path = new LTBezierPath(new Vector3[] { new Vector3(-350,-1000,0), new Vector3(0,300,0), new Vector3(200,-460,0), new Vector3(20,40,0) });
		imgEgg.enabled = true;
		// setOrientToPath(false) keeps the effect's rotation fixed while it moves along the path.
		LeanTween.moveLocal(eff.gameObject, path.pts, 1f).setOrientToPath(false).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() =>
		{
			imgLight1.enabled = imgLight2.enabled = true;
			LeanTween.rotate(imgLight1.gameObject, new Vector3(0,0,-180), 4f).setLoopType(LeanTweenType.linear);
            LeanTween.rotate(imgLight2.gameObject, new Vector3(0, 0, 180), 2.7f).setLoopType(LeanTweenType.linear);
            eff.Play();
            imgEgg.enabled = false;
			// ShowPoki is invoked by name one second later; in between, the effect plays and the
			// egg stays hidden.
			Invoke("ShowPoki", 1);
		});
	}

	void ShowPoki()
	{
        print(eggId);
		
		// The pools are rebuilt on every draw; any pool that the current tier can pick must be
		// non-empty, since an element is indexed from it.
		List<PokiInfo> listYellow = DataManager.listPokidex.Where(x => x.IdNext != string.Empty && x.Id.Substring(0, 1) == "1").Select(x => x).ToList();
		List<PokiInfo> listBlue = DataManager.listPokidex.Where(x => x.IdNext != string.Empty && x.Id.Substring(0, 1) == "2").Select(x => x).ToList();
        List<PokiInfo> listLegend = DataManager.listPokidex.Where(x => x.IdNext == string.Empty).Select(x => x).ToList();
        // number is uniform over 0 to 99, so the thresholds read as percentages: tier 0 gives 70%
        // first pool (0-69), 25% second (70-94) and 5% third (95-99).
        int number = Random.Range(0, 100);
        switch (eggId)
        {
            case 0:
                if(number < 70)
                {
                    pokiInfo = listYellow[Random.Range(0, listYellow.Count)];
                }
                else if(number < 95)
                {
                    pokiInfo = listBlue[Random.Range(0, listBlue.Count)];
                }
                else
                {
                    pokiInfo = listLegend[Random.Range(0, listLegend.Count)];
                }
                break;
            // Tier 1 splits 50/35/15, tier 2 30/50/20, tier 3 15/25/60 and tier 4 5/15/80 across
            // the same three pools, moving the odds toward the empty-next pool as the tier rises.
            case 1:
                if (number < 50)
                {
                    pokiInfo = listYellow[Random.Range(0, listYellow.Count)];
                }
                else if (number < 85)
                {
                    pokiInfo = listBlue[Random.Range(0, listBlue.Count)];
                }
                else
                {
                    pokiInfo = listLegend[Random.Range(0, listLegend.Count)];
                }
                break;
            case 2:
                if (number < 30)
                {
                    pokiInfo = listYellow[Random.Range(0, listYellow.Count)];
                }
                else if (number < 80)
                {
                    pokiInfo = listBlue[Random.Range(0, listBlue.Count)];
                }
                else
                {
                    pokiInfo = listLegend[Random.Range(0, listLegend.Count)];
                }
                break;
            case 3:
                if (number < 15)
                {
                    pokiInfo = listYellow[Random.Range(0, listYellow.Count)];
                }
                else if (number < 40)
                {
                    pokiInfo = listBlue[Random.Range(0, listBlue.Count)];
                }
                else
                {
                    pokiInfo = listLegend[Random.Range(0, listLegend.Count)];
                }
                break;
            case 4:
                if (number < 5)
                {
                    pokiInfo = listYellow[Random.Range(0, listYellow.Count)];
                }
                else if (number < 20)
                {
                    pokiInfo = listBlue[Random.Range(0, listBlue.Count)];
                }
                else
                {
                    pokiInfo = listLegend[Random.Range(0, listLegend.Count)];
                }
                break;
            // Any other eggId keeps the previous pokiInfo, which is null before the first draw.
            default:
                break;
        }
		// The sprite path matches the one TeamPos builds: pathItemPoki, then Path, a slash and Id.
		Sprite imgPoki = Resources.Load<Sprite>(GlobalGame.pathItemPoki + pokiInfo.Path + "/" + pokiInfo.Id);
		imgEgg.enabled = true;
		imgEgg.sprite = imgPoki;
		// From zero scale the unit grows to 4 in one second, then settles to 2 while the info
		// button appears and the lights switch off.
		imgEgg.transform.localScale = Vector3.zero;
		LeanTween.scale(imgEgg.gameObject, Vector3.one * 4, 1f).setOnComplete(() =>
        {
            LeanTween.scale(imgEgg.gameObject, Vector3.one * 2f, 1f);
            btnInfo.gameObject.SetActive(true);
            imgLight1.enabled = imgLight2.enabled = false;
        });
		imgEgg.SetNativeSize();
	}
}
