/*
 * Filters and sorts two scrolling grids of upgrade-skill items, one built from the fossil document
 * and one from the Poki document. Init fills each grid by reusing existing child objects first and
 * instantiating the prefab only for extra entries, then hides leftovers and sizes each content
 * rect. The filter buttons wired in Awake call FuncFilter, which hides items, collects the visible
 * ones and reorders siblings so the grid shows them sorted. Element filters (0 to 3) and sort-key
 * buttons (4 and 5) are highlighted as two separate groups, so one button from each group stays
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;


public class GridUpgradeSkill : MonoBehaviour {
	public RectTransform contentFossil;
	public RectTransform contentPoki;
	/// <summary>
	/// Loaded from Resources in Init and instantiated whenever a grid has fewer children than
	/// entries.
	/// </summary>
	GameObject itemPrefab;
	public Button btnLeaf;
	public Button btnWater;
	public Button btnFire;
	public Button btnAll;
	public Button btnAtk;
	public Button btnLevel;
	public Sprite spritebtnSelect;
	public Sprite spritebtnNormal;
	/// <summary>
	/// Chooses the Poki sort key: true sorts by the "atk" attribute, false by "hp"; it starts true
	/// to match the Atk button highlighted in Awake.
	/// </summary>
	bool filterAtk = true;
	bool isSort;

	/// <summary>
	/// Last element filter applied (0 all, 1 leaf, 2 fire, 3 water); only codes 0 to 3 are stored
	/// here.
	/// </summary>
	internal int filter;
	void Awake(){
		// Codes 1, 2 and 3 match the type values that ItemUpgradeLevel maps to leaf, fire and
		// water icons.
		btnLeaf.onClick.AddListener(() =>{
			FuncFilter(1);
		});
		btnWater.onClick.AddListener(() =>{
			FuncFilter(3);
		});
		btnFire.onClick.AddListener(() =>{
			FuncFilter(2);
		});
		btnAll.onClick.AddListener(() =>{
			FuncFilter(0);
		});
		btnAtk.onClick.AddListener(() =>{
			FuncFilter(5);
		});
		btnLevel.onClick.AddListener(() =>{
			FuncFilter(4);
		});
		// Starting highlight: All and Atk are drawn selected, matching filter 0 and filterAtk
		// true.
		btnAll.GetComponent<Image>().sprite = spritebtnSelect;
		btnAll.GetComponent<RectTransform>().sizeDelta = new Vector2(120f,110);
		btnAtk.GetComponent<Image>().sprite = spritebtnSelect;
		btnAtk.GetComponent<RectTransform>().sizeDelta = new Vector2(120f,110);
	}

	void FuncFilter(int pr_filter){
		if (filter == pr_filter) {
			isSort = !isSort;
		}

		int count = contentFossil.childCount;
		int countPoki = contentPoki.childCount;
		// Only the group that contains the pressed button is reset to the normal sprite and
		// smaller size, so the other group's selection stays.
		if (pr_filter != 4 && pr_filter != 5) {
			filter = pr_filter;
			btnAll.GetComponent<Image> ().sprite = spritebtnNormal;
			btnAll.GetComponent<RectTransform> ().sizeDelta = new Vector2 (110, 89f);
			btnLeaf.GetComponent<Image> ().sprite = spritebtnNormal;
			btnLeaf.GetComponent<RectTransform> ().sizeDelta = new Vector2 (110f, 89f);
			btnFire.GetComponent<Image> ().sprite = spritebtnNormal;
			btnFire.GetComponent<RectTransform> ().sizeDelta = new Vector2 (110f, 89f);
			btnWater.GetComponent<Image> ().sprite = spritebtnNormal;
			btnWater.GetComponent<RectTransform> ().sizeDelta = new Vector2 (110f, 89f);
		} else {
			btnLevel.GetComponent<Image> ().sprite = spritebtnNormal;
			btnLevel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (110f, 89f);
			btnAtk.GetComponent<Image> ().sprite = spritebtnNormal;
			btnAtk.GetComponent<RectTransform> ().sizeDelta = new Vector2 (110f, 89f);
		}
		List<ItemUpgradeSkill> lstFossil = new List<ItemUpgradeSkill> ();
		List<ItemUpgradeSkill> lstPoki = new List<ItemUpgradeSkill> ();


		// Both grid layouts are switched off while items are hidden and reordered, then switched
		// on again at the end so each grid lays out once in the final order.
		contentPoki.GetComponent<GridLayoutGroup>().enabled = contentFossil.GetComponent<GridLayoutGroup>().enabled = false;
		switch(pr_filter){
		case 0:
			btnAll.GetComponent<Image>().sprite = spritebtnSelect;
			btnAll.GetComponent<RectTransform>().sizeDelta = new Vector2(120f,110);
			for(int i = 0;i < count;i++){
				ItemUpgradeSkill itemSkill = contentFossil.GetChild (i).GetComponent<ItemUpgradeSkill> ();
				// Items flagged isDisable are hidden under every element filter; the others are
				// collected and shown again after sorting.
				if (!itemSkill.isDisable)
						lstFossil.Add (itemSkill);
				else
					itemSkill.gameObject.SetActive (false);
			}
			for(int i = 0;i < countPoki;i++){
				ItemUpgradeSkill itemSkill = contentPoki.GetChild (i).GetComponent<ItemUpgradeSkill> ();
				if (!itemSkill.isDisable)
					lstPoki.Add (itemSkill);
				else
					itemSkill.gameObject.SetActive (false);
			}
			break;
		case 1:
			btnLeaf.GetComponent<Image>().sprite = spritebtnSelect;
			btnLeaf.GetComponent<RectTransform>().sizeDelta = new Vector2(120f,110);
			for(int i = 0;i < count;i++){
				ItemUpgradeSkill itemSkill = contentFossil.GetChild (i).GetComponent<ItemUpgradeSkill> ();
				if (!itemSkill.isDisable && itemSkill.type == 1)
					lstFossil.Add (itemSkill);
				else
					itemSkill.gameObject.SetActive (false);
			}
			for(int i = 0;i < countPoki;i++){
				ItemUpgradeSkill itemSkill = contentPoki.GetChild (i).GetComponent<ItemUpgradeSkill> ();
				if (!itemSkill.isDisable && itemSkill.type == 1)
					lstPoki.Add (itemSkill);
				else
					itemSkill.gameObject.SetActive (false);
			}
			break;
		case 2:
			btnFire.GetComponent<Image>().sprite = spritebtnSelect;
			btnFire.GetComponent<RectTransform>().sizeDelta = new Vector2(120f,110);
			for(int i = 0;i < count;i++){
				ItemUpgradeSkill itemSkill = contentFossil.GetChild (i).GetComponent<ItemUpgradeSkill> ();
				if (!itemSkill.isDisable && itemSkill.type == 2)
					lstFossil.Add (itemSkill);
				else
					itemSkill.gameObject.SetActive (false);
			}
			for(int i = 0;i < countPoki;i++){
				ItemUpgradeSkill itemSkill = contentPoki.GetChild (i).GetComponent<ItemUpgradeSkill> ();
				if (!itemSkill.isDisable && itemSkill.type == 2)
					lstPoki.Add (itemSkill);
				else
					itemSkill.gameObject.SetActive (false);
			}
			break;
		case 3:
			btnWater.GetComponent<Image>().sprite = spritebtnSelect;
			btnWater.GetComponent<RectTransform>().sizeDelta = new Vector2(120f,110);
			for(int i = 0;i < count;i++){
				ItemUpgradeSkill itemSkill = contentFossil.GetChild (i).GetComponent<ItemUpgradeSkill> ();
				if (!itemSkill.isDisable && itemSkill.type == 3)
					lstFossil.Add (itemSkill);
				else
					itemSkill.gameObject.SetActive (false);
			}
			for(int i = 0;i < countPoki;i++){
				ItemUpgradeSkill itemSkill = contentPoki.GetChild (i).GetComponent<ItemUpgradeSkill> ();
				if (!itemSkill.isDisable && itemSkill.type == 3)
					lstPoki.Add (itemSkill);
				else
					itemSkill.gameObject.SetActive (false);
			}
			break;
		case 4:
			btnLevel.GetComponent<Image>().sprite = spritebtnSelect;
			btnLevel.GetComponent<RectTransform>().sizeDelta = new Vector2(120f,110);
			// GetComponentsInChildren without includeInactive returns only active items, so the
			// sort-key buttons reorder what the current element filter left visible and keep
			// hidden items hidden.
			lstFossil = contentFossil.GetComponentsInChildren<ItemUpgradeSkill> ().ToList ();
			lstPoki = contentPoki.GetComponentsInChildren<ItemUpgradeSkill> ().ToList ();
			filterAtk = false;
				
			break;
		case 5:
			btnAtk.GetComponent<Image>().sprite = spritebtnSelect;
			btnAtk.GetComponent<RectTransform>().sizeDelta = new Vector2(120f,110);
			lstFossil = contentFossil.GetComponentsInChildren<ItemUpgradeSkill> ().ToList ();
			lstPoki = contentPoki.GetComponentsInChildren<ItemUpgradeSkill> ().ToList ();
			filterAtk = true;
			break;
		default:
			break;
		}

		// Fossils are always ordered by descending "level"; int.Parse throws if the attribute is
		// missing or not numeric.
		var queLevel = lstFossil.OrderByDescending(x => int.Parse(
			x.element.Attribute ("level").Value));
		var quePoki = lstPoki.OrderByDescending(x => filterAtk ? int.Parse(
			x.element.Attribute ("atk").Value) : int.Parse(x.element.Attribute ("hp").Value));
		
		// Each SetAsLastSibling call moves the item to the end, so after the loop the sibling
		// order matches the sorted order and hidden items sit before the shown ones.
		foreach (ItemUpgradeSkill e in queLevel) {
			e.transform.SetAsLastSibling ();
			e.gameObject.SetActive (true);
		}
		foreach (ItemUpgradeSkill e in quePoki) {
			e.transform.SetAsLastSibling ();
			e.gameObject.SetActive (true);
		}

		contentPoki.GetComponent<GridLayoutGroup>().enabled =  contentFossil.GetComponent<GridLayoutGroup>().enabled = true;
		// Both scroll contents return to their origin, so the view starts at the top of the new
		// order.
		contentFossil.transform.localPosition = contentPoki.transform.localPosition = Vector3.zero;
	}
	void Init(){
		//Set content fossil
		int count = 0;
		int countPoki = 0;
		int cntFoss = contentFossil.childCount;
		int cntPoki = contentPoki.childCount;
		itemPrefab = Resources.Load<GameObject> ("Prefabs/ItemUpgradeSkill");

		foreach (XElement element in DataManager.docFossil.Root.Elements()) {
			// Fossils whose "count" attribute is the string "0" get no slot at all.
			if (element.Attribute ("count").Value != "0") {
				GameObject item;
				// Existing children are reused in order before any new prefab instance is created.
				if (count < cntFoss) {
					item = contentFossil.GetChild (count).gameObject;
				} else {
					item = GameObject.Instantiate (itemPrefab);
					item.transform.parent = contentFossil;
					item.transform.localScale = new Vector3 (1, 1, 1);
				}
				// DontRequireReceiver keeps the loop running if the object has no SetInitFossil
				// method.
				item.SendMessage ("SetInitFossil", element,SendMessageOptions.DontRequireReceiver);
				count++;
			}
		}

		// Only child elements named "Poki" are listed here, while every root child of the fossil
		// document is checked.
		foreach (XElement element in DataManager.docPoki.Root.Elements("Poki")) {
			GameObject item;
			if (countPoki < cntPoki) {
				item = contentPoki.GetChild (countPoki).gameObject;
			} else {
				item = GameObject.Instantiate (itemPrefab);
				item.transform.parent = contentPoki;
				item.transform.localScale = new Vector3 (1, 1, 1);
			}
			item.SendMessage ("SetInitPoki", element,SendMessageOptions.DontRequireReceiver);
			countPoki++;
		}

		// Children beyond the number of shown entries are left over from an earlier fill and are
		// hidden.
		if (count < contentFossil.childCount) {
			for (int i = count; i < contentFossil.childCount; i++) {
				contentFossil.GetChild (i).gameObject.SetActive (false);
			}
		}
		// Height comes from integer division: for example, 5 items give (5 / 2 + 1) * 105 = 315.
		contentFossil.sizeDelta = new Vector2 (contentFossil.sizeDelta.x, (count / 2 + 1) * 105);

		if (countPoki < contentPoki.childCount) {
			for (int i = countPoki; i < contentPoki.childCount; i++) {
				contentPoki.GetChild (i).gameObject.SetActive (false);
			}
		}
		contentPoki.sizeDelta = new Vector2 (contentPoki.sizeDelta.x, (countPoki / 2 + 1) * 105);
	}
}
