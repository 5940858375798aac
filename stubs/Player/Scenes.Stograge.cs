// The Stograge scene (Storage) as the editor held it: UpgradeManager with its three tab buttons
// and the hints the panels share, the level-up panel and its grid, the fossil panel and its grid,
// the skill-upgrade list, the hand effect, the fossil tutorial and the header; and the three grid
// item prefabs. The slots and the upgrade buttons carry colliders for their OnMouse* handlers.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterStogragePrefabs()
	{
		Host.AddPrefab("Prefabs/ItemUpgradeLevel", () =>
		{
			var item = Build.Button("ItemUpgradeLevel", null).gameObject.AddComponent<ItemUpgradeLevel>();
			item.imgPoki = Build.Image("imgPoki", item.transform);
			item.imgType = Build.Image("imgType", item.transform);
			item.txtName = Build.Text("txtName", item.transform);
			item.txtLevel = Build.Text("txtLevel", item.transform);
			item.txtHP = Build.Text("txtHP", item.transform);
			item.txtAtk = Build.Text("txtAtk", item.transform);
			item.stars = StorageStars(item.transform);
			MyTeamTrigger(item, EventTriggerType.PointerDown, "ButtonDown");
			MyTeamTrigger(item, EventTriggerType.PointerUp, "ButtonUp");
			return item.gameObject;
		});
		Host.AddPrefab("Prefabs/ItemFossil", () => StorageFossilItem("ItemFossil", null).gameObject);
		Host.AddPrefab("Prefabs/ItemUpgradeSkill", () =>
		{
			var item = Build.Image("ItemUpgradeSkill", null).gameObject.AddComponent<ItemUpgradeSkill>();
			item.img = Build.Image("img", item.transform);
			item.imgType = Build.Image("imgType", item.transform);
			item.txtName = Build.Text("txtName", item.transform);
			item.txtLevel = Build.Text("txtLevel", item.transform);
			item.txtCount = Build.Text("txtCount", item.transform);
			item.txtHP = Build.Text("txtHP", item.transform);
			item.txtAtk = Build.Text("txtAtk", item.transform);
			return item.gameObject;
		});
	}

	/// <summary>
	/// The scene opens on the fossil tab: its panel and grid are active, the level panel, its grid
	/// and the skill list are not. The tutorial is the manager's last child, over the panels.
	/// </summary>
	static void BuildStograge()
	{
		Build.Add<Camera>("Main Camera", null);
		var canvas = Build.Canvas().transform;
		var manager = Build.Add<UpgradeManager>("UpgradeManager", canvas);
		var root = manager.transform;
		manager.btnUpgradeSkill = Build.Button("btnUpgradeSkill", root);
		manager.btnUpgradeLevel = Build.Button("btnUpgradeLevel", root);
		manager.btnFossilElement = Build.Button("btnFossilElement", root);
		manager.txtTruCoin = Build.Go("txtTruCoin", root, 0, 300).AddComponent<Text>();
		manager.hits = new GameObject[4];
		for (int i = 0; i < 4; i++)
			manager.hits[i] = Build.Image("Hit" + i, root, false).gameObject;
		manager.check = Build.Image("Check", root, false).gameObject;
		manager.imgSelect = Build.Image("SelectFrame", root, false);
		manager.effTarget = Build.Go("EffTarget", root, false);
		manager.upgradeLevel = StorageLevel(root);
		manager.fossilElement = StorageFossil(root);
		manager.gridUpgradeSkill = StorageSkill(root);

		manager.effHand = Build.Add<EffHand>("EffHand", root);
		manager.effHand.goHand = Build.Image("goHand", manager.effHand.transform, false).gameObject;

		var tut = Build.Add<TutStorageFossil>("TutStorageFossil", root);
		tut.txtTut = Build.Text("txtTut", tut.transform);
		tut.imgTut = Build.Image("imgTut", tut.transform);
		tut.btnSkip = Build.Button("btnSkip", tut.transform);
		tut.imgHand = Build.Image("imgHand", tut.transform).gameObject;
		tut.goItem = StorageFossilItem("goItem", tut.transform).gameObject;
		manager.tutFossil = tut;

		Header(canvas);
	}

	/// <summary>The level-up panel (closed) with its target above three feed slots, and its grid (closed).</summary>
	static UpgradeLevel StorageLevel(Transform root)
	{
		var level = Build.Add<UpgradeLevel>("UpgradeLevel", root, false);
		var panel = level.transform;
		level.Target = StorageLevelPos("Target", panel, 0, 250, true);
		level.Pos1 = StorageLevelPos("Pos1", panel, -200, 50, false);
		level.Pos2 = StorageLevelPos("Pos2", panel, 0, 50, false);
		level.Pos3 = StorageLevelPos("Pos3", panel, 200, 50, false);
		level.spriteProgress = new Sprite[3];
		for (int i = 0; i < 3; i++)
			level.spriteProgress[i] = Resources.Load<Sprite>("Images/Texture/progress" + i);
		level.imgProgress = new[] { Build.Image("imgProgress", panel) };
		level.txtBonusExp = Build.Text("txtBonusExp", panel);
		level.txtExp = Build.Text("txtExp", panel);
		level.txtMaxExp = Build.Text("txtMaxExp", panel);
		level.txtLevel = Build.Text("txtLevel", panel);
		level.txtName = Build.Text("txtName", panel);
		level.txtPrice = Build.Text("txtPrice", panel);
		level.txtMsg = Build.Text("txtMsg", panel);
		level.btnUpgrade = StorageUpgradeButton(level);

		var grid = Build.Add<GridUpgradeLevel>("GridUpgradeLevel", root, false);
		grid.content = StorageContent("content", grid.transform);
		grid.btnAll = Build.Button("btnAll", grid.transform);
		grid.btnLeaf = Build.Button("btnLeaf", grid.transform);
		grid.btnFire = Build.Button("btnFire", grid.transform);
		grid.btnWater = Build.Button("btnWater", grid.transform);
		grid.btnAtk = Build.Button("btnAtk", grid.transform);
		grid.btnLevel = Build.Button("btnLevel", grid.transform);
		grid.spritebtnSelect = Resources.Load<Sprite>("Images/Texture/btn_select");
		grid.spritebtnNormal = Resources.Load<Sprite>("Images/Texture/btn_normal");
		level.Grid = grid;
		return level;
	}

	static PosUpgradeLevel StorageLevelPos(string name, Transform panel, float x, float y, bool isTarget)
	{
		var pos = Build.Go(name, panel, x, y).AddComponent<PosUpgradeLevel>();
		Build.Collider(pos.gameObject, 150, 150);
		pos.isTarget = isTarget;
		pos.img = Build.Image("img", pos.transform);
		pos.img.enabled = false;
		pos.stars = StorageStars(pos.transform);
		return pos;
	}

	/// <summary>The fossil panel (open) with three slots under the result, and its grid (open).</summary>
	static FossilElement StorageFossil(Transform root)
	{
		var fossil = Build.Add<FossilElement>("FossilElement", root);
		var panel = fossil.transform;
		fossil.Target = StorageFossilPos("Target", panel, 0, 250);
		fossil.Target.cls = Build.Add<ItemFossil>("Result", fossil.Target.transform, false);
		fossil.Pos1 = StorageFossilPos("Pos1", panel, -200, 50);
		fossil.Pos2 = StorageFossilPos("Pos2", panel, 0, 50);
		fossil.Pos3 = StorageFossilPos("Pos3", panel, 200, 50);
		fossil.txtPercent = Build.Text("txtPercent", panel);
		fossil.txtPrice = Build.Text("txtPrice", panel);
		fossil.txtMsg = Build.Text("txtMsg", panel);
		fossil.btnUpgrade = StorageUpgradeButton(fossil);
		fossil.effSuccess = Build.Go("effSuccess", panel);
		fossil.effFail = Build.Go("effFail", panel);
		fossil.effUpgrade = Build.Go("effUpgrade", panel);

		var grid = Build.Add<GridFossilElement>("GridFossilElement", root);
		grid.content = (RectTransform)Build.Go("content", grid.transform).transform;
		fossil.Grid = grid;
		return fossil;
	}

	static PosFossil StorageFossilPos(string name, Transform panel, float x, float y)
	{
		var pos = Build.Go(name, panel, x, y).AddComponent<PosFossil>();
		Build.Collider(pos.gameObject, 150, 150);
		pos.img = Build.Image("img", pos.transform);
		pos.img.enabled = false;
		pos.txtLevel = Build.Text("txtLevel", pos.transform);
		return pos;
	}

	/// <summary>The skill-upgrade list (closed): fossils and monsters in two grids, with the filters.</summary>
	static GridUpgradeSkill StorageSkill(Transform root)
	{
		var skill = Build.Add<GridUpgradeSkill>("GridUpgradeSkill", root, false);
		skill.contentFossil = StorageContent("contentFossil", skill.transform);
		skill.contentPoki = StorageContent("contentPoki", skill.transform);
		skill.btnAll = Build.Button("btnAll", skill.transform);
		skill.btnLeaf = Build.Button("btnLeaf", skill.transform);
		skill.btnFire = Build.Button("btnFire", skill.transform);
		skill.btnWater = Build.Button("btnWater", skill.transform);
		skill.btnAtk = Build.Button("btnAtk", skill.transform);
		skill.btnLevel = Build.Button("btnLevel", skill.transform);
		skill.spritebtnSelect = Resources.Load<Sprite>("Images/Texture/btn_select");
		skill.spritebtnNormal = Resources.Load<Sprite>("Images/Texture/btn_normal");
		return skill;
	}

	/// <summary>A grid's content: two columns, as the grids size their rows.</summary>
	static RectTransform StorageContent(string name, Transform parent)
	{
		var content = (RectTransform)Build.Go(name, parent).transform;
		var layout = content.gameObject.AddComponent<GridLayoutGroup>();
		layout.constraintCount = 2;
		return content;
	}

	/// <summary>The panel's upgrade button below its slots: pressed and released on it, it sends Upgrade to the panel.</summary>
	static GameObject StorageUpgradeButton(MonoBehaviour panel)
	{
		var button = Build.Image("btnUpgrade", panel.transform).gameObject;
		button.transform.localPosition = new Vector3(0, -150);
		Build.Collider(button, 200, 80);
		var upgrade = button.AddComponent<ButtonUpgrade>();
		upgrade.Target = panel.gameObject;
		upgrade.Msg = "Upgrade";
		return button;
	}

	static Image[] StorageStars(Transform parent)
	{
		var stars = new Image[6];
		for (int i = 0; i < 6; i++)
		{
			stars[i] = Build.Image("star", parent);
			stars[i].enabled = false;
		}
		return stars;
	}

	/// <summary>A fossil cell as the ItemFossil prefab holds it (the tutorial's item is one too).</summary>
	static ItemFossil StorageFossilItem(string name, Transform parent)
	{
		var item = Build.Button(name, parent).gameObject.AddComponent<ItemFossil>();
		item.imgFossil = Build.Image("imgFossil", item.transform);
		item.txtName = Build.Text("txtName", item.transform);
		item.txtMota = Build.Text("txtMota", item.transform);
		item.txtCount = Build.Text("txtCount", item.transform);
		item.txtLevel = Build.Text("txtLevel", item.transform);
		return item;
	}
}
