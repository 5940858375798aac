// The Main scene: the menu (MainManager), the starter pick, the Pokidex with its cell prefab,
// the invite and mail panels, the main tutorial, the monster info panel and the header.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The Pokidex cell GridPokidex instantiates into its content, one a species.</summary>
	static void RegisterMainPrefabs()
	{
		Host.AddPrefab("Prefabs/ItemPokidex", () =>
		{
			var item = Build.Button("ItemPokidex", null).gameObject.AddComponent<ItemPokidex>();
			item.imgPoki = Build.Image("imgPoki", item.transform);
			item.imgType = Build.Image("imgType", item.transform);
			item.txtNumber = Build.Text("txtNumber", item.transform);
			return item.gameObject;
		});
	}

	static void BuildMain()
	{
		Build.Add<Camera>("Main Camera", null);
		var canvas = Build.Canvas().transform;
		var main = Build.Add<MainManager>("MainManager", canvas);
		main.gameObject.AddComponent<AudioSource>();
		main.background = Build.Image("background", canvas).gameObject;
		main.kimcuong = Build.Image("kimcuong", canvas).gameObject;
		main.goTips = Build.Go("goTips", canvas);
		main.btnShop = Build.Button("btnShop", canvas);
		main.btnMyTeam = Build.Button("btnMyTeam", canvas);
		main.btnAdventure = Build.Button("btnAdventure", canvas);
		main.btnStorage = Build.Button("btnStorage", canvas);

		var invite = Build.Add<PanelInvite>("PanelInvite", canvas, false);
		invite.btnExit = Build.Button("btnExit", invite.transform);
		invite.btnInvite = Build.Button("btnInvite", canvas);
		main.panelInvite = invite;
		var mail = Build.Add<PanelMail>("PanelMail", canvas, false);
		mail.btnExit = Build.Button("btnExit", mail.transform);
		mail.btnMail = Build.Button("btnMail", canvas);
		main.panelMail = mail;
		main.panelPokidex = MainPokidex(canvas);
		main.panelStartGame = MainStartGame(canvas);

		var tut = Build.Add<TutBegin>("TutBegin", canvas);
		tut.txtTut = Build.Text("txtTut", tut.transform);
		tut.btnNext = Build.Button("btnNext", tut.transform);
		tut.btnSkip = Build.Button("btnSkip", tut.transform);
		tut.imgLand = Build.Image("imgLand", tut.transform);
		tut.imgLand.gameObject.AddComponent<Button>();
		tut.goHand = Build.Image("goHand", tut.transform).gameObject;

		Header(canvas);
	}

	/// <summary>
	/// The Pokidex panel (closed) and its open button. The grid holds the filter buttons, the cell
	/// content and Info2: the selected species' texts and its evolution line in three slot cells.
	/// </summary>
	static PanelPokidex MainPokidex(Transform canvas)
	{
		var panel = Build.Add<PanelPokidex>("PanelPokidex", canvas, false);
		panel.gameObject.AddComponent<AudioSource>();
		panel.btnExit = Build.Button("btnExit", panel.transform);
		panel.btnPokidex = Build.Button("btnPokidex", canvas);
		var grid = Build.Add<GridPokidex>("grid", panel.transform);
		panel.grid = grid;
		grid.spriteType = new[] { MainSprite("item_leaf"), MainSprite("item_fire"), MainSprite("item_water"), MainSprite("item_unknow") };
		grid.spritesButton = new[] { MainSprite("btn_type"), MainSprite("btn_type_select") };
		grid.btnAll = Build.Button("btnAll", grid.transform);
		grid.btnLeaf = Build.Button("btnLeaf", grid.transform);
		grid.btnFire = Build.Button("btnFire", grid.transform);
		grid.btnWater = Build.Button("btnWater", grid.transform);
		grid.content = Build.Go("content", grid.transform).transform;
		grid.goItem = Build.Prefab("Prefabs/ItemPokidex");
		grid.imgSelect = Build.Image("imgSelect", grid.transform);
		grid.txtFind = Build.Text("txtFind", grid.transform);

		grid.Info2 = Build.Go("Info2", grid.transform);
		var info = grid.Info2.transform;
		grid.txtNumber = Build.Text("txtNumber", info);
		grid.txtName = Build.Text("txtName", info);
		grid.txtHp = Build.Text("txtHp", info);
		grid.txtAtk = Build.Text("txtAtk", info);
		grid.txtMota = Build.Text("txtMota", info);
		grid.btnPos1 = MainPokidexSlot("btnPos1", info, -150, grid, 1);
		grid.btnPos2 = MainPokidexSlot("btnPos2", info, 0, grid, 2);
		grid.btnPos3 = MainPokidexSlot("btnPos3", info, 150, grid, 3);
		grid.goSelect = Build.Image("goSelect", info).gameObject;
		return panel;
	}

	/// <summary>A slot of the evolution line: held, it asks the grid for the info (DownButton(id), UpButton).</summary>
	static Button MainPokidexSlot(string name, Transform parent, float x, GridPokidex grid, int id)
	{
		var button = Build.Button(name, parent);
		button.transform.localPosition = new Vector3(x, -300);
		MainTrigger(button, EventTriggerType.PointerDown, grid, "DownButton", id);
		MainTrigger(button, EventTriggerType.PointerUp, grid, "UpButton");
		var item = button.gameObject.AddComponent<ItemPokidex>();
		item.imgPoki = Build.Image("imgPoki", button.transform);
		item.imgType = Build.Image("imgType", button.transform);
		item.txtNumber = Build.Text("txtNumber", button.transform);
		return button;
	}

	/// <summary>
	/// The starter pick (closed; InitPanel opens it on a new game): three slots, each a parent of its
	/// button (monster image and type icon its first two children; held, it asks the panel for the
	/// info) with five stars and the texts, the marker, the light (one child), and the confirm button
	/// with its collider.
	/// </summary>
	static PanelStartGame MainStartGame(Transform canvas)
	{
		var panel = Build.Add<PanelStartGame>("PanelStartGame", canvas, false);
		panel.txtNamePoki = new Text[3];
		panel.txtHp = new Text[3];
		panel.txtAtk = new Text[3];
		panel.txtDes = new Text[3];
		var buttons = new Button[3];
		var images = new GameObject[3];
		var types = new Image[3];
		var stars = new Image[3][];
		for (int i = 0; i < 3; i++)
		{
			var slot = Build.Go("Pos" + (i + 1), panel.transform, -200 + 200 * i, 0).transform;
			buttons[i] = Build.Button("btnPos" + (i + 1), slot);
			MainTrigger(buttons[i], EventTriggerType.PointerDown, panel, "DownButton", i);
			MainTrigger(buttons[i], EventTriggerType.PointerUp, panel, "UpButton");
			images[i] = Build.Image("pos" + (i + 1), buttons[i].transform).gameObject;
			types[i] = Build.Image("imgTypePos" + (i + 1), buttons[i].transform);
			stars[i] = new Image[5];
			for (int j = 0; j < 5; j++) stars[i][j] = Build.Image("star", slot);
			panel.txtNamePoki[i] = Build.Text("txtNamePoki", slot);
			panel.txtHp[i] = Build.Text("txtHp", slot);
			panel.txtAtk[i] = Build.Text("txtAtk", slot);
			panel.txtDes[i] = Build.Text("txtDes", slot);
		}
		panel.btnPos1 = buttons[0];
		panel.btnPos2 = buttons[1];
		panel.btnPos3 = buttons[2];
		panel.pos1 = images[0];
		panel.pos2 = images[1];
		panel.pos3 = images[2];
		panel.imgTypePos1 = types[0];
		panel.imgTypePos2 = types[1];
		panel.imgTypePos3 = types[2];
		panel.starPos1 = stars[0];
		panel.starPos2 = stars[1];
		panel.starPos3 = stars[2];
		panel.goSelect = Build.Image("goSelect", panel.transform).gameObject;
		panel.goLight = Build.Image("goLight", panel.transform).gameObject;
		Build.Image("light", panel.goLight.transform);

		var confirm = Build.Go("ButtonStartGame", panel.transform, 0, -400).AddComponent<ButtonStartGame>();
		Build.Collider(confirm.gameObject, 300, 100);
		confirm.panelStartGame = panel;
		return panel;
	}

	/// <summary>An EventTrigger entry wired in the editor on a button: the event calls target's method by name.</summary>
	static void MainTrigger(Component on, EventTriggerType id, Component target, string method, object arg = null)
	{
		var trigger = on.GetComponent<EventTrigger>() ?? on.gameObject.AddComponent<EventTrigger>();
		var entry = new EventTrigger.Entry { eventID = id };
		entry.callback.AddPersistentListener(target, method, arg);
		trigger.triggers.Add(entry);
	}

	static Sprite MainSprite(string name)
	{
		return Resources.Load<Sprite>("Images/Texture/" + name);
	}
}
