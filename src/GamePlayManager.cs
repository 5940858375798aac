/*
 * Runs a match-three board where a player and a computer-controlled side take timed turns. Awake
 * builds a Width by Height grid of tiles stored row-major in ListItem (index y * Width + x) with
 * no starting lines of three. Update turns a press-and-drag into two adjacent selections, and
 * SwapTwoItem animates the swap, keeping it only if SearchType finds a line. Cleared tiles drop
 * through the SortItem coroutine, SetItem refills them and totals their values per type into the
 * acting side's ListItemAction, and the two repeat while new lines form. CountDown drives the turn
 * timer and hands over the turn through SetDefault, while FilterItem picks the computer's move by
 * simulating swaps on copied type arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayManager : MonoBehaviour {
	public Sprite[] spriteNumberValue;
	public GameObject goItem;
	public GameObject bgItem;
	public TutGamePlay tutItem;
	public TutGamePlayFossil tutFossil;
	public StartGame starGame;
	/// <summary>
	/// Indexed by tile type, so its Length is the number of types; every random roll in this class
	/// draws a type from 0 to Length - 1 and uses the sprite at that index.
	/// </summary>
	public Sprite[] spriteItems;
	[SerializeField]
	internal GameSetting setting;
	/// <summary>
	/// Every board tile in row-major order: the tile at column x, row y sits at y * Width + x, and
	/// after each swap or drop the tile's own x and y are rewritten to match its slot.
	/// </summary>
	public Item[] ListItem;
	/// <summary>
	/// Background cells in the same order as ListItem; a cell turns gray while the tile on it is
	/// selected and white again when the selection ends. Cells never move, only tiles do.
	/// </summary>
	SpriteRenderer[] listBgItem;
	internal static StateGame stateGame;
	public Item selectSwap1;
	public Item selectSwap2;
	public int countTurn;
	/// <summary>
	/// Indexed by (!isPlayer).GetHashCode(), which is 1 for true and 0 for false, so slot 0
	/// collects totals on the player's turn and slot 1 on the other side's.
	/// </summary>
	public ListItemAction[] itemAction;
	/// <summary>
	/// While true, Update ignores input; each CountDown tick sets it back to false.
	/// </summary>
	internal static bool isBusy;
	/// <summary>
	/// True on the player's turn; SetDefault flips it when the timer runs out.
	/// </summary>
	internal static bool isPlayer;
	/// <summary>
	/// Set when a swap starts and cleared when a failed swap has moved back or by SetDefault;
	/// CountDown will not hand over the turn while it is set.
	/// </summary>
	internal static bool isSwap;
	/// <summary>
	/// Only CountDown sets this; Update reads no clicks until it is true.
	/// </summary>
	internal static bool isReady;
	internal static bool isTut;
	public GameObject Grid;
	internal float spaceTwoItem = 0.75f;
	public Image bgPanelAction;
	public Text txtCountDown;
	public AudioClip clipDragItem;
	public AudioClip clipHealth;
	public AudioClip clipItemOk;
	public AudioClip clipItemDown;
	AudioSource audioSource;
	public static ListItemAction clsItemAction;

	/// <summary>
	/// Seconds shown on the timer; CountDown shows it and then decrements it, and CountDown,
	/// PlayerAction and BossAction reset it to 15.
	/// </summary>
	int timeCountDown = 15;
	float swapDuration = 0.2f;
	bool isDrag = false;
	bool isWhite = false;
	/// <summary>
	/// Best computer move found so far by CheckArr: the two tiles to swap and how many cells the
	/// swap would clear. FilterItem reads it and then resets all three fields.
	/// </summary>
	CountSwapTwoItem Swap;

	public struct CountSwapTwoItem {
		public Item Swap1;
		public Item Swap2;
		public int Count;
	};

	private void Awake() {
		Instance = this;
		audioSource = GetComponent<AudioSource>();
		// PlayerPrefs.GetInt returns 0 for a missing key, which mutes the effects until a value is
		// stored.
		audioSource.volume = PlayerPrefs.GetInt("SoundFX");
		tutFossil.gameObject.SetActive(false);
		starGame.gameObject.SetActive(true);
		bgPanelAction.enabled = false;
		isPlayer = true;
		stateGame = StateGame.Play;
		// Input stays blocked until the first CountDown tick clears isBusy.
		isBusy = true;
		isSwap = false;
		// The grid fills row by row, so when a cell is rolled the two cells below it and the two
		// to its left already hold their types.
		ListItem = new Item[setting.Width * setting.Height];
		listBgItem = new SpriteRenderer[ListItem.Length];
		for (int i = 0; i < setting.Height; i++) {
			for (int j = 0; j < setting.Width; j++) {
				GameObject item = Instantiate(goItem);
				GameObject bg = Instantiate(bgItem);
				bg.transform.parent = item.transform.parent = Grid.transform;
				// Tiles are centred horizontally: with Width 7, Width / 2 is 3 in integer
				// division, so columns 0 to 6 sit at local x -3 to 3, and row i sits at local y i.
				// SwapTwoItem rebuilds positions with the same formula.
				bg.transform.localPosition = item.transform.localPosition = new Vector3(j - setting.Width / 2, i);
				Item tile = item.GetComponent<Item>();
				item.name = (i * setting.Width + j) + string.Empty;
				ListItem[i * setting.Width + j] = tile;
				listBgItem[i * setting.Width + j] = bg.GetComponent<SpriteRenderer>();
				int typeItem = UnityEngine.Random.Range(0, spriteItems.Length);
				// If the two cells below share a type and the roll equals it, the roll repeats
				// until it differs, so no vertical line of three is dealt at the start.
				if (i - 2 >= 0) {
					int type1 = ListItem[(i - 1) * setting.Width + j].type;
					int type2 = ListItem[(i - 2) * setting.Width + j].type;
					if (type1 == type2 && typeItem == type1) {
						while (typeItem == type1) {
							typeItem = UnityEngine.Random.Range(0, spriteItems.Length);
						}
					}
				}
				// Same check against the two cells to the left, for horizontal lines.
				if (j - 2 >= 0) {
					int type1 = ListItem[i * setting.Width + j - 1].type;
					int type2 = ListItem[i * setting.Width + j - 2].type;
					if (type1 == type2 && typeItem == type1) {
						while (typeItem == type1) {
							typeItem = UnityEngine.Random.Range(0, spriteItems.Length);
						}
					}
				}
				Sprite spriteItem = spriteItems[typeItem];
				tile.SetInfo(j, i, typeItem, spriteItem);
			}
		}
	}

	void Update() {
		// R is read before the state gates below, so it re-rolls the board at any time; RandomPos
		// then also runs FilterItem.
		if (UnityEngine.Input.GetKeyDown(KeyCode.R)) {
			RandomPos();
		}
		if(UnityEngine.Input.GetKeyDown(KeyCode.Escape)) {
			if (!GamePlayAction.Instance.panelPause.gameObject.activeSelf)
				GamePlayAction.Instance.panelPause.gameObject.SetActive(true);
		}
		// Input is read only during play, on the player's turn, while not busy, and once the timer
		// has ticked.
		if (stateGame != StateGame.Play) {
			return;
		}
		if (!isPlayer || isBusy) {
			return;
		}
		if (!isReady)
			return;
		// A press picks the first tile and grays its cell; pressing on a collider that has no Item
		// clears the first selection instead.
		if (UnityEngine.Input.GetMouseButtonDown(0)) {
			isDrag = true;
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
			Collider2D collider = Physics2D.OverlapPoint(mousePos);
			if (collider) {
				Item item = collider.GetComponent<Item>();
				if (!selectSwap1) {
					if (item) {
						selectSwap1 = item;
						listBgItem[item.y * setting.Width + item.x].color = Color.gray;
					}
				}
				else {
					if (!item) {
						selectSwap1 = null;
					}
				}
			}
		}
		else if (UnityEngine.Input.GetMouseButton(0) && isDrag) {
			// While the button is held, the first other tile the pointer passes over becomes the
			// second selection, and SetSelect decides whether the two swap.
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
			Collider2D collider = Physics2D.OverlapPoint(mousePos);
			if (selectSwap1 && collider) {
				Item item = collider.GetComponent<Item>();
				if (!selectSwap2) {
					if (item && item != selectSwap1) {
						selectSwap2 = item;
						int selectId = item.y * setting.Width + item.x;
						listBgItem[selectId].color = Color.gray;
						SetSelect();
					}
				}
			}
		}
		else if (UnityEngine.Input.GetMouseButtonUp(0)) {
			// Releasing only ends the drag; a first selection made by the press stays selected.
			isDrag = false;
		}
	}

	internal void StartGame() {
		// Stores -1 under GlobalGame.STATE_TUT_ITEMGAMEPLAY and starts CountDown, with the first
		// tick at once and then one every second.
		PlayerPrefs.SetInt(GlobalGame.STATE_TUT_ITEMGAMEPLAY, -1);
		InvokeRepeating(nameof(CountDown), 0, 1);
	}

	void ChangeColor() {
		// Alternates the timer text between red and white; CountDown repeats this every 0.25 s
		// from the 5-second mark.
		txtCountDown.color = isWhite ? Color.red : Color.white;
		isWhite = !isWhite;
	}

	void CountDown() {
		// PadLeft fills to three characters, so 9 shows as 09s while 15 stays 15s.
		txtCountDown.text = (timeCountDown + "s").PadLeft(3, '0');
		// The value passes 5 only once per count, so flashing is started once per turn.
		if (timeCountDown == 5) {
			InvokeRepeating(nameof(ChangeColor), 0, 0.25f);
		}
		// When time runs out the turn passes: flashing stops, SetDefault swaps sides and the timer
		// restarts at 15, which this same tick then decrements to 14.
		if (timeCountDown <= 0) {
			// A swap still moving settles first: it scores, or goes back and a later tick passes.
			if (isSwap)
				return;
			CancelInvoke(nameof(ChangeColor));
			txtCountDown.color = Color.white;
			SetDefault();
			timeCountDown = 15;
		}
		// Every tick unblocks input and marks the game ready, so the first tick after StartGame,
		// PlayerAction or BossAction opens the board.
		bgPanelAction.enabled = isBusy = false;
		isReady = true;
		timeCountDown--;
	}

	void SetSelect() {
		// When the tiles are not adjacent nothing here clears isBusy; the next CountDown tick
		// does.
		isBusy = true;
		// Adjacent means one column apart in the same row or one row apart in the same column;
		// diagonals fail. Otherwise the first cell turns white and the second tile becomes the new
		// first selection, staying gray.
		if (((selectSwap2.x - selectSwap1.x == 1 || selectSwap2.x - selectSwap1.x == -1) && selectSwap2.y == selectSwap1.y) || ((selectSwap2.y - selectSwap1.y == -1 || selectSwap2.y - selectSwap1.y == 1) && selectSwap2.x == selectSwap1.x)) {
			SwapTwoItem();
		}
		else {
			listBgItem[selectSwap1.y * setting.Width + selectSwap1.x].color = Color.white;
			selectSwap1 = selectSwap2;
			selectSwap2 = null;
		}
	}

	/// <summary>
	/// Both the player's drag and FilterItem's delayed call come through here; the swap is kept if
	/// it makes a line and played back otherwise.
	/// </summary>
	void SwapTwoItem() {
		// Covers FilterItem's one-second delayed call too, which does nothing if the selections
		// were cleared or play stopped in the meantime.
		if (!selectSwap1 || !selectSwap2 || stateGame != StateGame.Play) {
			return;
		}
		isSwap = true;
		GamePlayAction.Instance.CancelChangeColor();
		if (isTut) {
			isTut = false;
			tutItem.gameObject.SetActive(false);
		}
		audioSource.PlayOneShot(clipDragItem);
		// Target positions come from grid coordinates, not from the transforms, using the same
		// centring as Awake.
		Vector3 pos1 = new Vector3(selectSwap1.x - setting.Width / 2, selectSwap1.y);
		Vector3 pos2 = new Vector3(selectSwap2.x - setting.Width / 2, selectSwap2.y);
		int id1 = selectSwap1.y * setting.Width + selectSwap1.x;
		int id2 = selectSwap2.y * setting.Width + selectSwap2.x;
		LeanTween.moveLocal(selectSwap1.gameObject, pos2, swapDuration);
		// Both tweens have the same duration, so the rest runs once, when the second one
		// completes.
		LeanTween.moveLocal(selectSwap2.gameObject, pos1, swapDuration).setOnComplete(() => {
			listBgItem[id1].color = Color.white;
			listBgItem[id2].color = Color.white;
			// A tile raised above sorting order 0 is drawn over the board; both tiles go back to
			// -5 and tutItem.Skip is called.
			if (selectSwap1.spriteItem.sortingOrder > 0) {
				selectSwap1.spriteItem.sortingOrder = -5;
				selectSwap2.spriteItem.sortingOrder = -5;
				tutItem.Skip();
			}
			// Coordinates and ListItem slots are exchanged only after the tween ends, so
			// SearchType sees the board as it looks after the swap.
			int x = selectSwap2.x;
			int y = selectSwap2.y;
			selectSwap2.x = selectSwap1.x;
			selectSwap2.y = selectSwap1.y;
			selectSwap1.x = x;
			selectSwap1.y = y;
			ListItem[selectSwap1.x + selectSwap1.y * setting.Width] = selectSwap1;
			ListItem[selectSwap2.x + selectSwap2.y * setting.Width] = selectSwap2;
			// Matches are found on a copy of the types; each cell SearchType marks -1 shows its
			// value through TextValue and is disabled.
			int[] types = ArrType();
			SearchType(ref types);
			int count = 0;
			for (int i = 0; i < types.Length; i++) {
				if (types[i] == -1) {
					count++;
					TextValue.Instance.SetValue(ListItem[i], ListItem[i].value, ListItem[i].type);
					ListItem[i].DisableItem();
				}
			}
			// A line always has at least three cells, so count is either 0 or above 2. On a match
			// countTurn rises, the timer stops and the drop-and-refill cycle begins.
			if (count > 2) {
				countTurn++;
				CancelInvoke(nameof(CountDown));
				txtCountDown.color = Color.white;
				StartCoroutine(SortItem());
			}
			else {
				// No line: coordinates and slots are exchanged back, and the tiles tween to their
				// starting positions before the selections and flags are released.
				x = selectSwap2.x;
				y = selectSwap2.y;
				selectSwap2.x = selectSwap1.x;
				selectSwap2.y = selectSwap1.y;
				selectSwap1.x = x;
				selectSwap1.y = y;
				ListItem[selectSwap1.x + selectSwap1.y * setting.Width] = selectSwap1;
				ListItem[selectSwap2.x + selectSwap2.y * setting.Width] = selectSwap2;
				LeanTween.moveLocal(selectSwap1.gameObject, pos1, swapDuration);
				LeanTween.moveLocal(selectSwap2.gameObject, pos2, swapDuration).setOnComplete(() => {
					selectSwap1 = selectSwap2 = null;
					isBusy = isSwap = false;
				});
			}
		});
	}

	/// <summary>
	/// Counts type-3 tiles across the whole board; SetItem uses the count to limit how many more it
	/// forces in.
	/// </summary>
	int GetItemAttack() {
		int count = 0;
		for (int i = 0; i < ListItem.Length; i++) {
			if (ListItem[i].type == 3) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Drops tiles into cleared cells column by column after a 0.3 s pause, then hands over to
	/// SetItem.
	/// </summary>
	IEnumerator SortItem() {
		yield return new WaitForSeconds(0.3f);
		for (int x = 0; x < setting.Width; x++) {
			for (int y = 0; y < setting.Height; y++) {
				// Rows are walked from y = 0 upward, so each cleared cell is filled by the nearest
				// enabled tile above it and cleared tiles collect at the top. Example: a column
				// enabled, cleared, cleared, enabled from row 0 becomes enabled, enabled, cleared,
				// cleared.
				int j = x + y * setting.Width;
				if (ListItem[j].isEnable) {
					continue;
				}
				if (y + 1 < setting.Height) {
					for (int k = y + 1; k < setting.Height; k++) {
						int id1 = x + k * setting.Width;
						if (ListItem[id1].isEnable) {
							int dy = ListItem[id1].y;
							ListItem[id1].y = ListItem[j].y;
							ListItem[j].y = dy;
							var item1 = ListItem[j];
							var item2 = ListItem[id1];
							var pos1 = item1.transform.position;
							var pos2 = item2.transform.position;
							// The falling tile tweens to the cleared tile's position over 0.2 s
							// while the cleared tile jumps up at once; y values and ListItem slots
							// swap so slot and coordinates keep agreeing.
							LeanTween.move(item2.gameObject, pos1, 0.2f);
							item1.transform.position = pos2;
							ListItem[id1] = item1;
							ListItem[j] = item2;
							break;
						}
					}
				}
			}
		}
		StartCoroutine(SetItem());
	}

	IEnumerator SetItem() {
		// maxValue grows with kept swaps: countTurn 0 gives 2, 25 gives 4, 30 and above gives 5.
		int maxValue = (countTurn / 10) + 2;
		if (maxValue > 5) {
			maxValue = 5;
		}
		// The side that made the swap gets this pass's totals: index 0 on the player's turn, 1
		// otherwise.
		clsItemAction = itemAction[(!isPlayer).GetHashCode()];
		Dictionary<int, int> dicType = new Dictionary<int, int>();
		yield return new WaitForSeconds(0f);
		int countItemAttack = GetItemAttack();
		audioSource.PlayOneShot(clipItemDown);
		for (int i = 0; i < ListItem.Length; i++) {
			if (!ListItem[i].isEnable) {
				// Type and value are read before Refill overwrites them, so the sums per type
				// describe the cleared tiles, not the new ones.
				int clearedType = ListItem[i].type;
				if (!dicType.ContainsKey(clearedType)) {
					dicType.Add(clearedType, 0);
				}
				int value = ListItem[i].value;
				dicType[clearedType] += ListItem[i].value;
				// A new tile gets a uniform random type, but while fewer than 8 type-3 tiles are
				// on the board each refill has a one-in-three chance of being forced to type 3,
				// and each forced one counts toward the 8.
				int newType = UnityEngine.Random.Range(0, spriteItems.Length);
				if (countItemAttack < 8) {
					if (UnityEngine.Random.Range(0, 3) == 0) {
						countItemAttack++;
						newType = 3;
					}
				}
			
				// Value is 1 three times in five; otherwise Random.Range(1, maxValue) has an
				// exclusive upper bound and gives 1 to maxValue - 1, so with maxValue 2 every
				// value is 1 and with 5 it is 1 to 4.
				int valueRoll = UnityEngine.Random.Range(0, 5);
				value = 1;
				if (valueRoll < 2) {
					value = UnityEngine.Random.Range(1, maxValue);
				}

				ListItem[i].Refill(newType, spriteItems[newType], value);
			}
		}

		// Each cleared type's summed value goes once to the acting side's ListItemAction.
		foreach (KeyValuePair<int, int> item in dicType) {
			clsItemAction.AddItemAction(item.Key, item.Value);
		}
		dicType.Clear();
		// After a one-second pause the refilled board is checked again: new lines clear and drop
		// through SortItem, which calls back here, and only a board without lines runs ExeAction
		// and shows bgPanelAction.
		yield return new WaitForSeconds(1);
		int[] types = ArrType();
		SearchType(ref types);
		int count = 0;
		for (int i = 0; i < types.Length; i++) {
			if (types[i] == -1) {
				count++;
				TextValue.Instance.SetValue(ListItem[i], ListItem[i].value, ListItem[i].type);
				ListItem[i].DisableItem();
			}
		}
		if (count > 2) {
			StartCoroutine(SortItem());
		}
		else {
			clsItemAction.ExeAction();
			bgPanelAction.enabled = true;
		}
	}

	/// <summary>
	/// Function: Tìm vị trí các item cần di chuyển
	/// </summary>
	void SearchPro(Item[] itemsAction, Item[] prListItem) {
		// Works on the Items' own types, not a copy: each tile in itemsAction is marked -1, then
		// its column from that tile upward is compacted, every -1 taking the type of the nearest
		// non -1 tile above, which becomes -1 in turn.
		int itemEnd = setting.Width * setting.Height - 1;
		for (int i = 0; i < itemsAction.Length; i++) {
			int id = itemsAction[i].x + itemsAction[i].y * setting.Width;
			Item item = prListItem[id];
			item.type = -1;
			for (int j = id; j <= itemEnd; j += setting.Width) {
				if (prListItem[j].type == -1) {
					if (j + setting.Width <= itemEnd) {
						for (int k = j + setting.Width; k <= itemEnd; k += setting.Width) {
							if (prListItem[k].type != -1) {
								prListItem[j].type = prListItem[k].type;
								prListItem[k].type = -1;
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Chooses the computer side's swap. Tiles are grouped by type 0 to 6; tiles of any other type
	/// are left out.
	/// </summary>
	void FilterItem() {
		bgPanelAction.enabled = false;
		// Each array starts with one empty slot; the first tile of a type goes into it and every
		// later one grows the array by one element.
		Item[] arr1 = new Item[1];
		Item[] arr2 = new Item[1];
		Item[] arr3 = new Item[1];
		Item[] arr4 = new Item[1];
		Item[] arr5 = new Item[1];
		Item[] arr6 = new Item[1];
		Item[] arr7 = new Item[1];

		for (int i = 0; i < ListItem.Length; i++) {
			if (ListItem[i].type == 0) {
				if (!arr1[0] && arr1.Length == 1)
					arr1[0] = ListItem[i];
				else {
					var arrItem = new Item[arr1.Length + 1];
					arr1.CopyTo(arrItem, 0);
					arr1 = arrItem;
					arr1[arr1.Length - 1] = ListItem[i];
				}
			}
			else if (ListItem[i].type == 1) {
				if (!arr2[0] && arr2.Length == 1)
					arr2[0] = ListItem[i];
				else {
					var arrItem = new Item[arr2.Length + 1];
					arr2.CopyTo(arrItem, 0);
					arr2 = arrItem;
					arr2[arr2.Length - 1] = ListItem[i];
				}
			}
			else if (ListItem[i].type == 2) {
				if (!arr3[0] && arr3.Length == 1)
					arr3[0] = ListItem[i];
				else {
					var arrItem = new Item[arr3.Length + 1];
					arr3.CopyTo(arrItem, 0);
					arr3 = arrItem;
					arr3[arr3.Length - 1] = ListItem[i];
				}
			}
			else if (ListItem[i].type == 3) {
				if (!arr4[0] && arr4.Length == 1)
					arr4[0] = ListItem[i];
				else {
					var arrItem = new Item[arr4.Length + 1];
					arr4.CopyTo(arrItem, 0);
					arr4 = arrItem;
					arr4[arr4.Length - 1] = ListItem[i];
				}
			}
			else if (ListItem[i].type == 4) {
				if (!arr5[0] && arr5.Length == 1)
					arr5[0] = ListItem[i];
				else {
					var arrItem = new Item[arr5.Length + 1];
					arr5.CopyTo(arrItem, 0);
					arr5 = arrItem;
					arr5[arr5.Length - 1] = ListItem[i];
				}
			}
			else if (ListItem[i].type == 5) {
				if (!arr6[0] && arr6.Length == 1)
					arr6[0] = ListItem[i];
				else {
					var arrItem = new Item[arr6.Length + 1];
					arr6.CopyTo(arrItem, 0);
					arr6 = arrItem;
					arr6[arr6.Length - 1] = ListItem[i];
				}
			}
			else if (ListItem[i].type == 6) {
				if (!arr7[0] && arr7.Length == 1)
					arr7[0] = ListItem[i];
				else {
					var arrItem = new Item[arr7.Length + 1];
					arr7.CopyTo(arrItem, 0);
					arr7 = arrItem;
					arr7[arr7.Length - 1] = ListItem[i];
				}
			}
		}
		List<int> list = BossTypeOrder();
		for (int i = 0; i < list.Count; i++) {
			// Types are tried in the order BossTypeOrder returns. The search stops once a move
			// clearing more than two cells is found.
			if (Swap.Count > 2) {
				break;
			}
			switch (list[i]) {
				case 0:
					CheckArr(arr1);
					break;
				case 1:
					CheckArr(arr2);
					break;
				case 2:
					CheckArr(arr3);
					break;
				case 3:
					CheckArr(arr4);
					break;
				case 4:
					CheckArr(arr5);
					break;
				case 5:
					CheckArr(arr6);
					break;
				case 6:
					CheckArr(arr7);
					break;
			}
		}
		// A move clearing more than two cells is selected, grayed, and swapped one second later by
		// SwapTwoItem, and Swap is reset for the next search. With no such move the board is
		// re-rolled, and RandomPos calls FilterItem again, so this repeats until a move exists.
		if (Swap.Count > 2) {
			selectSwap1 = Swap.Swap1;
			selectSwap2 = Swap.Swap2;
			listBgItem[selectSwap1.y * setting.Width + selectSwap1.x].color = Color.gray;
			listBgItem[selectSwap2.y * setting.Width + selectSwap2.x].color = Color.gray;
			Invoke(nameof(SwapTwoItem), 1);
			Swap.Count = 0;
			Swap.Swap1 = null;
			Swap.Swap2 = null;
		}
		else {			
			RandomPos();
		}
	}

	/// <summary>
	/// Builds the order in which FilterItem tries types. Under 0.1 on posAction's progress bar,
	/// type 4 leads then 3; from 0.1 to under 0.8, 3 then 4; at 0.8 or more only 3. Then come
	/// posAction's and posTarget's info.Type minus 1, then every type not yet listed. Example: fill
	/// 0.5, action Type 2, target Type 6 and seven types give 3, 4, 1, 5, 0, 2, 6.
	/// </summary>
	List<int> BossTypeOrder() {
		TeamPos posAction = GamePlayAction.posAction;
		TeamPos posTarget = GamePlayAction.posTarget;
		List<int> list = new List<int>();
		if (posAction.progress.fillAmount < 0.1f) {
			list.Add(4);
			list.Add(3);
		}
		else {
			list.Add(3);
			if (posAction.progress.fillAmount < 0.8f) {
				list.Add(4);
			}
		}
		list.Add(posAction.info.Type - 1);
		list.Add(posTarget.info.Type - 1);
		for (int i = 0; i < spriteItems.Length; i++) {
			if (list.Contains(i))
				continue;
			list.Add(i);
		}
		return list;
	}

	/// <summary>
	/// Tests every triple of same-type tiles for a layout where one swap would complete a line of
	/// three, and keeps in Swap the candidate whose simulated swap clears the most cells.
	/// </summary>
	void CheckArr(Item[] prArr) {
		if (prArr.Length < 3) {
			return;
		}
		int value = 0;
		for (int a = 0; a < prArr.Length - 2; a++) {
			for (int b = a + 1; b < prArr.Length - 1; b++) {
				for (int c = b + 1; c < prArr.Length; c++) {
					// The key x * Width + y sorts the triple, giving item1 the smallest key and
					// item3 the largest.
					int indexA = prArr[a].x * setting.Width + prArr[a].y;
					int indexB = prArr[b].x * setting.Width + prArr[b].y;
					int indexC = prArr[c].x * setting.Width + prArr[c].y;
					int min = Mathf.Min(indexA, indexB, indexC);
					int max = Mathf.Max(indexA, indexB, indexC);
					int mid = indexA != min && indexA != max ? indexA : indexB != min && indexB != max ? indexB : indexC;
					int i = min == indexA ? a : min == indexB ? b : c;
					int k = max == indexA ? a : max == indexB ? b : c;
					int j = mid == indexA ? a : mid == indexB ? b : c;
					Item item1 = prArr[i];
					Item item2 = prArr[j];
					Item item3 = prArr[k];
					// Triples spanning more than three columns, or with item3 more than three rows
					// above item1, are skipped.
					if (item3.x - item1.x > 3 || item3.y - item1.y > 3) {
						continue;
					}
					// Each branch recognises one layout and picks swap2, the board tile in the gap
					// that would complete the line. Example: item1 at (0,0), item2 at (1,0) and
					// item3 at (2,1) read swap2 from (2,0); swapping item3 with it lines up three
					// in row 0.
					if (item2.x == item1.x + 1 && item2.y == item1.y) {
						if (item3.x == item2.x + 1) {
							if (item3.y == item2.y - 1 || item3.y == item2.y + 1) {
								Item swap2 = ListItem[item3.x + item2.y * setting.Width];
								// countItem uses only its last two arguments: it swaps those two
								// tiles in a copy of the types and counts every cell SearchType
								// would clear anywhere on the board.
								value = countItem(item1, swap2, item3, swap2);
								// Only a strictly larger count replaces the stored move, so among
								// equal candidates the first one found is kept.
								if (Swap.Count < value) {
									Swap.Swap1 = item3;
									Swap.Swap2 = swap2;
									Swap.Count = value;
								}
							}
						}
						else if (item3.x == item2.x + 2 && item3.y == item2.y) {
							Item swap2 = ListItem[item3.x - 1 + item3.y * setting.Width];
							value = countItem(item1, item2, item3, swap2);
							if (Swap.Count < value) {
								Swap.Swap1 = item3;
								Swap.Swap2 = swap2;
								Swap.Count = value;
							}
						}
					}
					else if (item3.x == item2.x + 1 && item3.y == item2.y) {
						if (item2.x == item1.x + 1) {
							if (item2.y == item1.y - 1 || item2.y == item1.y + 1) {
								Item swap2 = ListItem[item1.x + item2.y * setting.Width];
								value = countItem(swap2, item3, item1, swap2);
								if (Swap.Count < value) {
									Swap.Swap1 = item1;
									Swap.Swap2 = swap2;
									Swap.Count = value;
								}
							}
						}
						else if (item2.x == item1.x + 2 && item2.y == item1.y && item2.y == item3.y) {
							Item swap2 = ListItem[item1.x + 1 + item1.y * setting.Width];
							value = countItem(swap2, item3, item1, swap2);
							if (Swap.Count < value) {
								Swap.Swap1 = item1;
								Swap.Swap2 = swap2;
								Swap.Count = value;
							}
						}
					}
					else if (item2.x == item3.x && item2.y + 1 == item3.y) {
						if (item1.x + 1 == item3.x && item3.y + 1 == item1.y) {
							Item swap2 = ListItem[item1.x + 1 + item1.y * setting.Width];
							value = countItem(item1, item3, item1, swap2);
							if (Swap.Count < value) {
								Swap.Swap1 = item1;
								Swap.Swap2 = swap2;
								Swap.Count = value;
							}
						}
						else if (item1.x + 1 == item2.x && item1.y + 1 == item2.y) {
							Item swap2 = ListItem[item1.x + 1 + item1.y * setting.Width];
							value = countItem(swap2, item3, item1, swap2);
							if (Swap.Count < value) {
								Swap.Swap1 = item1;
								Swap.Swap2 = swap2;
								Swap.Count = value;
							}
						}
						else if (item1.y + 2 == item2.y && item1.x == item2.x) {
							Item swap2 = ListItem[item1.x + (item1.y + 1) * setting.Width];
							value = countItem(swap2, item3, item1, swap2);
							if (Swap.Count < value) {
								Swap.Swap1 = item1;
								Swap.Swap2 = swap2;
								Swap.Count = value;
							}
						}
					}
					else if (item2.x == item1.x && item1.y + 1 == item2.y) {
						if (item3.x - 1 == item1.x && item3.y + 1 == item1.y) {
							Item swap2 = ListItem[item3.x - 1 + item3.y * setting.Width];
							value = countItem(item1, swap2, item3, swap2);
							if (Swap.Count < value) {
								Swap.Swap1 = item3;
								Swap.Swap2 = swap2;
								Swap.Count = value;
							}
						}
						else if (item2.x + 1 == item3.x && item3.y == item2.y + 1) {
							Item swap2 = ListItem[item3.x - 1 + item3.y * setting.Width];
							value = countItem(item1, swap2, item3, swap2);
							if (Swap.Count < value) {
								Swap.Swap1 = item3;
								Swap.Swap2 = swap2;
								Swap.Count = value;
							}
						}
						else if (item2.y + 2 == item3.y && item3.x == item2.x) {
							Item swap2 = ListItem[item3.x + (item3.y - 1) * setting.Width];
							value = countItem(item1, item3, item3, swap2);
							if (Swap.Count < value) {
								Swap.Swap1 = item3;
								Swap.Swap2 = swap2;
								Swap.Count = value;
							}
						}
					}
					else if (item2.x == item3.x && item3.x == item1.x + 1 && item3.y == item2.y + 2 && item1.y == item2.y + 1) {
						Item swap2 = ListItem[item1.x + 1 + item1.y * setting.Width];
						value = countItem(swap2, item3, item1, swap2);
						if (Swap.Count < value) {
							Swap.Swap1 = item1;
							Swap.Swap2 = swap2;
							Swap.Count = value;
						}
					}
					else if (item1.x == item2.x && item1.y + 2 == item2.y && item1.x + 1 == item3.x && item3.y == item1.y + 1) {
						Item swap2 = ListItem[item3.x - 1 + item3.y * setting.Width];
						value = countItem(item1, swap2, item3, swap2);
						if (Swap.Count < value) {
							Swap.Swap1 = item3;
							Swap.Swap2 = swap2;
							Swap.Count = value;
						}
					}
					else if (item1.y == item3.y && item1.x + 2 == item3.x && item1.x + 1 == item2.x) {
						if (item1.y + 1 == item2.y || item1.y - 1 == item2.y) {
							Item swap2 = ListItem[item2.x + item1.y * setting.Width];
							value = countItem(item1, item3, item2, swap2);
							if (Swap.Count < value) {
								Swap.Swap1 = item2;
								Swap.Swap2 = swap2;
								Swap.Count = value;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Re-rolls every tile's type in place with the same no-line-of-three rule as Awake, and
	/// SetInfo also rewrites each tile's x and y from its slot. FilterItem then runs, and it calls
	/// back here whenever no move is found.
	/// </summary>
	void RandomPos() {
		for (int i = 0; i < setting.Height; i++) {
			for (int j = 0; j < setting.Width; j++) {
				int index = j + setting.Width * i;
				Item tile = ListItem[index];
				int typeItem = UnityEngine.Random.Range(0, spriteItems.Length);
				if (i - 2 >= 0) {
					int type1 = ListItem[(i - 1) * setting.Width + j].type;
					int type2 = ListItem[(i - 2) * setting.Width + j].type;
					if (type1 == type2 && typeItem == type1) {
						while (typeItem == type1) {
							typeItem = UnityEngine.Random.Range(0, spriteItems.Length);
						}
					}
				}
				if (j - 2 >= 0) {
					int type1 = ListItem[i * setting.Width + j - 1].type;
					int type2 = ListItem[i * setting.Width + j - 2].type;
					if (type1 == type2 && typeItem == type1) {
						while (typeItem == type1) {
							typeItem = UnityEngine.Random.Range(0, spriteItems.Length);
						}
					}
				}
				Sprite spriteItem = spriteItems[typeItem];
				tile.SetInfo(j, i, typeItem, spriteItem);
			}
		}
		FilterItem();
	}

	int countItem(Item item1, Item item3, Item swap1, Item swap2) {
		int[] types = ArrType();
		int indexSwap1 = swap1.x + swap1.y * setting.Width;
		int indexSwap2 = swap2.x + swap2.y * setting.Width;
		// The two types are exchanged only in the copy from ArrType; the tiles themselves are
		// untouched.
		types[indexSwap1] = swap2.type;
		types[indexSwap2] = swap1.type;
		SearchType(ref types);
		return CountTypesAction(types);
	}

	/// <summary>
	/// Marks with -1, in the given array, every cell in a horizontal or vertical run of three or
	/// more equal types. Marking waits until both scans finish, so a cell shared by a row run and a
	/// column run is found by each.
	/// </summary>
	internal void SearchType(ref int[] prTypes) {
		int rowTotal = setting.Width, columnTotal = setting.Height;
		List<int> listRemoveItem = new List<int>();
		int count = 0;
		for (int j = 0; j < columnTotal; j++) {
			for (int i = 0; i < rowTotal; i++) {
				int index = j * rowTotal + i;
				int index1 = index + 1;
				int index2 = index + 2;
				// Cells already -1 never start a run. After a run the index jumps to its last cell
				// and the loop increment resumes just past it: for a row 2, 2, 2, 2, 5, cells 0 to
				// 3 are added and scanning resumes at 4.
				if (i + 2 < rowTotal) {
					int type1 = prTypes[index];
					int type2 = prTypes[index1];
					int type3 = prTypes[index2];
					if (type1 == type2 && type2 == type3 && type1 != -1) {
						int countSort = 3;
						listRemoveItem.Add(index);
						listRemoveItem.Add(index1);
						listRemoveItem.Add(index2);
						for (int k = i + 3; k < rowTotal; k++) {
							int itemRight = j * rowTotal + k;
							if (prTypes[itemRight] == type1) {
								listRemoveItem.Add(itemRight);
								countSort++;
							}
							else {
								break;
							}
						}
						i += countSort - 1;
					}
				}
			}
		}
		// The same scan up each column, stepping by Width.
		for (int k = 0; k < rowTotal; k++) {
			for (int j = 0; j < columnTotal; j++) {
				int index = j * rowTotal + k;
				int index1 = index + rowTotal;
				int index2 = index + 2 * rowTotal;
				if (j + 2 < columnTotal) {
					int type1 = prTypes[index];
					int type2 = prTypes[index1];
					int type3 = prTypes[index2];
					if (type1 == type2 && type2 == type3 && type1 != -1) {
						int countSort = 3;
						listRemoveItem.Add(index);
						listRemoveItem.Add(index1);
						listRemoveItem.Add(index2);
						for (int i = j + 3; i < columnTotal; i++) {
							int itemAbove = i * rowTotal + k;
							if (prTypes[itemAbove] == type1) {
								listRemoveItem.Add(itemAbove);
								countSort++;
							}
							else {
								break;
							}
						}
						j += countSort - 1;
					}
				}
			}
		}
		// A cell listed by both scans is set to -1 and counted only once.
		for (int i = 0; i < listRemoveItem.Count; i++) {
			int type = prTypes[listRemoveItem[i]];
			if (type != -1) {
				prTypes[listRemoveItem[i]] = -1;
				count++;
			}
		}
	}

	/// <summary>
	/// Simulates gravity on a type array: in each column every -1 cell takes the type of the
	/// nearest non -1 cell above, which becomes -1, and SearchType then marks any lines this
	/// creates.
	/// </summary>
	private void SortItem(int[] prTypes) {
		int index = setting.Width * setting.Height;
		for (int i = 0; i < setting.Width; i++) {
			for (int j = 0; j < setting.Height; j++) {
				int id = j * setting.Width + i;
				if (prTypes[id] == -1) {
					if (id + setting.Width < index) {
						for (int k = id + setting.Width; k < index; k += setting.Width) {
							if (prTypes[k] != -1) {
								prTypes[id] = prTypes[k];
								prTypes[k] = -1;
								break;
							}
							else {
								prTypes[k] = -1;
							}
						}
					}
				}
			}
		}
		SearchType(ref prTypes);
	}

	internal void PlayAudioItem() {
		audioSource.PlayOneShot(clipItemOk);
	}

	/// <summary>
	/// Resets and restarts the turn timer: flashing stops, bgPanelAction is hidden and CountDown
	/// runs at once, which also reopens input.
	/// </summary>
	internal void PlayerAction() {
		timeCountDown = 15;
		if (IsInvoking(nameof(ChangeColor))) {
			CancelInvoke(nameof(ChangeColor));
		}
		bgPanelAction.enabled = false;
		txtCountDown.color = Color.white;
		CancelInvoke(nameof(CountDown));
		InvokeRepeating(nameof(CountDown), 0, 1);
	}

	/// <summary>
	/// Ignored outside play. The timer stops and its text clears; on the computer side's turn
	/// FilterItem runs after one second to pick its move, otherwise the timer restarts as in
	/// PlayerAction.
	/// </summary>
	internal void BossAction() {
		if (stateGame != StateGame.Play) {
			return;
		}
		CancelInvoke(nameof(CountDown));
		txtCountDown.text = string.Empty;
		if (!isPlayer) {
			Invoke(nameof(FilterItem), 1);
		}
		else {
			timeCountDown = 15;
			if (IsInvoking(nameof(ChangeColor))) {
				CancelInvoke(nameof(ChangeColor));
			}
			bgPanelAction.enabled = false;
			txtCountDown.color = Color.white;
			CancelInvoke(nameof(CountDown));
			InvokeRepeating(nameof(CountDown), 0, 1);
		}
	}

	int[] ArrType() {
		// A copy of the tile types, so matches can be searched and swaps simulated without
		// changing any tile.
		int[] types = new int[ListItem.Length];
		for (int i = 0; i < ListItem.Length; i++) {
			types[i] = ListItem[i].type;
		}
		return types;
	}

	int CountTypesAction(int[] prTypes) {
		int count = 0;
		for (int i = 0; i < prTypes.Length; i++) {
			if (prTypes[i] == -1) {
				count++;
			}
		}
		return count;
	}

	internal void SetDefault() {
		// Hands over the turn: flags clear, grayed selection cells turn white and both selections
		// drop before GamePlayAction.GetPosAction and EffectManager.CheckTurnSkill run.
		isPlayer = !isPlayer;
		bgPanelAction.enabled = isBusy = isSwap = isDrag = false;
		if (selectSwap1) {
			listBgItem[selectSwap1.y * setting.Width + selectSwap1.x].color = Color.white;
		}
		if (selectSwap2) {
			listBgItem[selectSwap2.y * setting.Width + selectSwap2.x].color = Color.white;
		}
		selectSwap1 = null;
		selectSwap2 = null;
		GamePlayAction.Instance.GetPosAction();
		EffectManager.Instance.CheckTurnSkill();
	}

	internal Item GetItem(int type) {
		// Searches from the last slot downward, so it returns the tile of that type in the highest
		// row, rightmost in that row, or null if no tile has it.
		for (int i = ListItem.Length - 1; i >= 0; i--) {
			if (ListItem[i].type == type) {
				return ListItem[i];
			}
		}
		return null;
	}

	internal List<Item> GetItemSwap() {
		// FilterItem leaves the chosen pair in the selections; they are copied out and cleared
		// here, so the SwapTwoItem call FilterItem schedules returns at its guard unless new
		// selections exist by then.
		FilterItem();
		List<Item> selectItem = new List<Item>();
		selectItem.Add(selectSwap1);
		selectItem.Add(selectSwap2);
		selectSwap1 = selectSwap2 = null;
		return selectItem;
	}

	/// <summary>
	/// Set in Awake; other classes reach this manager through it.
	/// </summary>
	internal static GamePlayManager Instance = null;

	[Serializable]
	public struct GameSetting {
		/// <summary>
		/// Columns and rows of the board; ListItem holds Width * Height tiles.
		/// </summary>
		public int Width;
		public int Height;
	}
}
