// The GamePlay scene as the editor held it: the 7 x 8 board (GamePlayManager makes its tiles from
// the Item and BgItem prefabs, named by cell index y * 7 + x), the two action bars (the player's
// first), the two teams of three slots, the battle managers, the countdown and its tutorial, the
// win, lose and pause panels and the header; and the board's prefabs (tile, tile background, the
// drop vatPham, the reward effects of the win panel).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterGamePlayPrefabs()
	{
		// A tile: its collider (GamePlayManager picks tiles with Physics2D.OverlapPoint), its sprite
		// (sorting order -5; the tutorial raises one to 5), the value badge and the burst.
		Host.AddPrefab("Prefabs/Item", () =>
		{
			var item = Build.Add<Item>("Item", null);
			Build.Collider(item.gameObject, 1f, 1f);
			item.spriteItem = Build.Add<SpriteRenderer>("spriteItem", item.transform);
			item.spriteItem.sortingOrder = -5;
			item.spriteValue = Build.Add<SpriteRenderer>("spriteValue", item.transform);
			item.eff = Build.Add<ParticleSystem>("eff", item.transform);
			return item.gameObject;
		});
		Host.AddPrefab("Prefabs/BgItem", () => Build.Add<SpriteRenderer>("BgItem", null).gameObject);
		Host.AddPrefab("Prefabs/vatPham", () =>
		{
			var vatPham = Build.Add<VatPham>("vatPham", null);
			vatPham.img = Build.Image("img", vatPham.transform);
			return vatPham.gameObject;
		});
		foreach (var name in new[] { "EffPoki", "EffEgg", "EffFossil" })
			Host.AddPrefab("Prefabs/" + name, () => Build.Add<ParticleSystem>(name, null).gameObject);
	}

	static void BuildGamePlay()
	{
		// DataGamePlay plays the music from the camera's AudioSource.
		Build.Add<Camera>("Main Camera", null).gameObject.AddComponent<AudioSource>();
		var canvas = Build.Canvas().transform;
		var tileSprites = new Sprite[6];
		for (int i = 0; i < 6; i++)
			tileSprites[i] = Resources.Load<Sprite>("Images/GamePlay/Items/gp_" + i);

		var manager = Build.Add<GamePlayManager>("GamePlayManager", null);
		manager.gameObject.AddComponent<AudioSource>();
		typeof(GamePlayManager).GetField("setting", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(manager, new GamePlayManager.GameSetting { Width = 7, Height = 8 });
		manager.spriteItems = tileSprites;
		manager.spriteNumberValue = new Sprite[5];
		for (int i = 0; i < 5; i++)
			manager.spriteNumberValue[i] = Resources.Load<Sprite>("Images/GamePlay/Items/number" + (i + 1));
		manager.goItem = Build.Prefab("Prefabs/Item");
		manager.bgItem = Build.Prefab("Prefabs/BgItem");
		manager.Grid = Build.Go("Grid", null);
		manager.clipDragItem = new AudioClip { name = "clipDragItem" };
		manager.clipHealth = new AudioClip { name = "clipHealth" };
		manager.clipItemOk = new AudioClip { name = "clipItemOk" };
		manager.clipItemDown = new AudioClip { name = "clipItemDown" };
		manager.bgPanelAction = Build.Image("bgPanelAction", canvas);
		// Slot 0 collects the player's clears, slot 1 the computer's.
		manager.itemAction = new[] { ActionBar("ListItemAction1", canvas, tileSprites, true), ActionBar("ListItemAction2", canvas, tileSprites, false) };

		var action = Build.Add<GamePlayAction>("GamePlayAction", canvas);
		action.goClock = Build.Go("goClock", canvas, false);
		manager.txtCountDown = Build.Text("txtCountDown", action.goClock.transform);
		action.bonusHp = Bonus("bonusHp", action.transform);
		action.bonusNo = Bonus("bonusNo", action.transform);
		action.bonusCoin = Bonus("bonusCoin", action.transform);
		action.bonusCoin.AddComponent<ParticleSystem>();
		action.effAfterCoin = Build.Add<ParticleSystem>("effAfterCoin", action.transform);
		action.effAction = Build.Add<EffectCtrl>("effAction", action.transform);
		action.effTarget = Build.Add<EffectCtrl>("effTarget", action.transform);
		action.imgListVp = new SpriteRenderer[5];
		for (int i = 0; i < 5; i++)
			action.imgListVp[i] = Build.Add<SpriteRenderer>("imgVp" + (i + 1), action.transform);
		action.btnPause = Build.Button("btnPause", canvas);
		action.txtValue = Build.Text("txtValue", action.transform);
		action.txtMap = Build.Text("txtMap", action.transform);
		action.txtCoin = Build.Text("txtCoin", action.transform);

		// The teams: idTeam 0 the player's on the left, 1 the enemies'.
		var data = Build.Add<DataGamePlay>("DataGamePlay", null);
		data.Team1 = Team("Team1", 0);
		data.Team2 = Team("Team2", 1);
		action.TeamPos1 = new List<TeamPos>(data.Team1);
		action.TeamPos2 = new List<TeamPos>(data.Team2);

		Build.Add<EffectManager>("EffectManager", null);
		var skill = Build.Add<EffSkill>("EffSkill", canvas);
		skill.content = Build.Go("content", skill.transform);
		skill.imgPoki = Build.Image("imgPoki", skill.content.transform);
		Build.Add<SpriteRenderer>("YourTurn", null).gameObject.AddComponent<YourTurn>();
		var textValue = Build.Add<TextValue>("TextValue", canvas);
		textValue.txtValue = Build.Text("txtValue", textValue.transform);

		// The one TutGamePlay that StartGame shows after the countdown and GamePlayManager hides on the first swap.
		var tut = Build.Add<TutGamePlay>("TutGamePlay", canvas);
		tut.Grid = manager.Grid;
		tut.goHand = Build.Add<SpriteRenderer>("goHand", tut.transform).gameObject;
		tut.goArrow = Build.Add<SpriteRenderer>("goArrow", tut.transform).gameObject;
		tut.txtTut = Build.Text("txtTut", tut.transform);
		tut.btnNext = Build.Button("btnNext", tut.transform);
		tut.btnSkip = Build.Button("btnSkip", tut.transform);
		manager.tutItem = tut;
		var start = Build.Add<StartGame>("StartGame", null);
		start.spriteRender = Build.Add<SpriteRenderer>("spriteRender", start.transform);
		start.sprites = new Sprite[4];
		for (int i = 0; i < 4; i++)
			start.sprites[i] = Resources.Load<Sprite>("Images/GamePlay/start" + i);
		start.tut = tut;
		manager.starGame = start;

		var fossil = Build.Add<TutGamePlayFossil>("TutGamePlayFossil", canvas);
		fossil.txtTut = Build.Text("txtTut", fossil.transform);
		fossil.txtCount = Build.Text("txtCount", fossil.transform);
		fossil.imgFossil = Build.Image("imgFossil", fossil.transform);
		fossil.btnNext = Build.Button("btnNext", fossil.transform);
		fossil.btnSkip = Build.Button("btnSkip", fossil.transform);
		fossil.hand = Build.Add<SpriteRenderer>("hand", fossil.transform);
		manager.tutFossil = fossil;

		action.panelComplete = Complete(canvas);
		action.panelGameOver = GameOver(canvas);
		var pause = Build.Add<PanelPause>("PanelPause", canvas, false);
		pause.btnPlay = Build.Button("btnPlay", pause.transform);
		pause.btnLeave = Build.Button("btnLeave", pause.transform);
		action.panelPause = pause;

		Header(canvas);
	}

	/// <summary>An action bar of six slots: each a sprite with its burst and its count text as child 0.</summary>
	static ListItemAction ActionBar(string name, Transform parent, Sprite[] sprites, bool isPlayer)
	{
		var bar = Build.Add<ListItemAction>(name, parent);
		bar.isActionPlayer = isPlayer;
		bar.spritesItem = sprites;
		bar.arrItemAction = new ItemAction[6];
		for (int i = 0; i < 6; i++)
		{
			var slot = Build.Add<ItemAction>("ItemAction" + (i + 1), bar.transform);
			slot.gameObject.AddComponent<SpriteRenderer>();
			slot.gameObject.AddComponent<ParticleSystem>();
			Build.Text("txtValue", slot.transform);
			bar.arrItemAction[i] = slot;
		}
		return bar;
	}

	/// <summary>A bonus label: its sound and its value text (hidden by GamePlayAction until used).</summary>
	static GameObject Bonus(string name, Transform parent)
	{
		var bonus = Build.Go(name, parent);
		bonus.AddComponent<AudioSource>();
		Build.Text("txtValue", bonus.transform);
		return bonus;
	}

	/// <summary>A team of three slots under its own object; the monster image is a world-space UI at scale 0.01.</summary>
	static TeamPos[] Team(string name, int idTeam)
	{
		var team = Build.Go(name, null);
		var slots = new TeamPos[3];
		for (int i = 0; i < 3; i++)
		{
			var pos = Build.Add<TeamPos>("Pos" + (i + 1), team.transform);
			pos.idTeam = idTeam;
			pos.idPos = i;
			pos.shadow = Build.Add<SpriteRenderer>("shadow", pos.transform);
			pos.goPoki = Build.Go("goPoki", pos.transform);
			pos.imgPoki = Build.Image("imgPoki", pos.goPoki.transform);
			pos.imgPoki.transform.localScale = Vector3.one * 0.01f;
			pos.progress = Build.Image("progress", pos.transform);
			pos.bgSkill = Build.Image("bgSkill", pos.transform);
			pos.progressSkill = Build.Image("progressSkill", pos.bgSkill.transform);
			pos.txtLevel = Build.Text("txtLevel", pos.transform);
			slots[i] = pos;
		}
		return slots;
	}

	/// <summary>The win panel: content (child 0, scaled in by Awake) holds the counts, stars, six reward
	/// images (each with its own Canvas for the egg tutorial) and the buttons the code wires.</summary>
	static PanelComplete Complete(Transform canvas)
	{
		var panel = Build.Add<PanelComplete>("PanelComplete", canvas, false);
		var content = Build.Go("content", panel.transform).transform;
		content.localScale = Vector3.zero;
		panel.light1 = Build.Image("light1", content);
		panel.light2 = Build.Image("light2", content);
		panel.stars = Stars(content);
		panel.txtTime = Build.Text("txtTime", content);
		panel.txtCoin = Build.Text("txtCoin", content);
		panel.txtExp = Build.Text("txtExp", content);
		panel.txtCoinBonus = Build.Text("txtCoinBonus", content);
		panel.imgVP = new Image[6];
		for (int i = 0; i < 6; i++)
		{
			panel.imgVP[i] = Build.Image("imgVP" + (i + 1), content);
			panel.imgVP[i].enabled = false;
			panel.imgVP[i].gameObject.AddComponent<Canvas>();
		}
		panel.btnNextLevel = Build.Button("btnNextLevel", content);
		panel.btnAgain = Build.Button("btnAgain", content);
		panel.btnLeave = Build.Button("btnLeave", content);
		panel.goEffPoki = Build.Prefab("Prefabs/EffPoki");
		panel.goEffEgg = Build.Prefab("Prefabs/EffEgg");
		panel.goEffFossil = Build.Prefab("Prefabs/EffFossil");

		// Shown by the panel's Start when an egg was won and the tutorial is not done.
		var tut = Build.Add<TutGamePlayPoki>("TutGamePlayPoki", canvas, false);
		tut.txtTut = Build.Text("txtTut", tut.transform);
		tut.btnNext = Build.Button("btnNext", tut.transform);
		tut.btnSkip = Build.Button("btnSkip", tut.transform);
		tut.hand = Build.Add<SpriteRenderer>("hand", tut.transform);
		panel.tutPoki = tut;
		return panel;
	}

	static PanelGameOver GameOver(Transform canvas)
	{
		var panel = Build.Add<PanelGameOver>("PanelGameOver", canvas, false);
		panel.stars = Stars(panel.transform);
		panel.txtTime = Build.Text("txtTime", panel.transform);
		panel.txtCoin = Build.Text("txtCoin", panel.transform);
		panel.txtDiamond = Build.Text("txtDiamond", panel.transform);
		panel.imgVP = new Image[5];
		for (int i = 0; i < 5; i++)
		{
			panel.imgVP[i] = Build.Image("imgVP" + (i + 1), panel.transform);
			panel.imgVP[i].enabled = false;
		}
		panel.btnGoOn = Build.Button("btnGoOn", panel.transform);
		panel.btnLeave = Build.Button("btnLeave", panel.transform);
		return panel;
	}

	static Animator[] Stars(Transform parent)
	{
		var stars = new Animator[3];
		for (int i = 0; i < 3; i++)
			stars[i] = Build.Add<Animator>("star" + (i + 1), parent);
		return stars;
	}
}
