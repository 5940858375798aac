// The MyTeam scene as the editor held it: the team panel (MyTeamManager with the three slots, the
// selected monster's info and the hit markers), the grid of owned monsters with its filter and
// sort buttons and the drag image, the team tutorial, the monster info panel and the header; and
// the grid's item prefab. Items and slots carry the EventTrigger entries wired in the editor.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildMyTeam()
	{
		Build.Add<Camera>("Main Camera", null);
		var canvas = Build.Canvas().transform;

		// The team panel. The slots sit at y 3, 1.5 apart (drops count within 0.6; below y 2 empties).
		var manager = Build.Add<MyTeamManager>("MyTeamManager", canvas);
		manager.Pos1 = MyTeamPos("Pos1", manager.transform, -1.5f, 1);
		manager.Pos2 = MyTeamPos("Pos2", manager.transform, 0f, 2);
		manager.Pos3 = MyTeamPos("Pos3", manager.transform, 1.5f, 3);
		manager.hits = new GameObject[3];
		for (int i = 0; i < 3; i++)
			manager.hits[i] = Build.Image("hit" + (i + 1), manager.transform).gameObject;
		manager.Info = Build.Go("Info", manager.transform, 0f, 1f);
		var info = manager.Info.transform;
		manager.imgPoki = Build.Image("imgPoki", info);
		manager.imgType = Build.Image("imgType", info);
		manager.imgStars = new Image[6];
		for (int i = 0; i < 6; i++)
			manager.imgStars[i] = Build.Image("star", info);
		manager.txtName = Build.Text("txtName", info);
		manager.txtLevel = Build.Text("txtLevel", info);
		manager.txtHp = Build.Text("txtHp", info);
		manager.txtAtk = Build.Text("txtAtk", info);
		manager.txtMota = Build.Text("txtMota", info);

		// The grid starts inactive: MyTeamManager's OnEnable turns it on.
		var goParent = Build.Go("goParent", canvas, 0f, -2f);
		var grid = Build.Add<GridMyTeam>("GridMyTeam", goParent.transform, false);
		grid.goParent = goParent;
		grid.content = (RectTransform)Build.Go("content", grid.transform).transform;
		grid.btnAll = Build.Button("btnAll", grid.transform);
		grid.btnLeaf = Build.Button("btnLeaf", grid.transform);
		grid.btnFire = Build.Button("btnFire", grid.transform);
		grid.btnWater = Build.Button("btnWater", grid.transform);
		grid.btnHp = Build.Button("btnHp", grid.transform);
		grid.btnAtk = Build.Button("btnAtk", grid.transform);
		grid.spritebtnSelect = Resources.Load<Sprite>("Images/Texture/btn_select");
		grid.spritebtnNormal = Resources.Load<Sprite>("Images/Texture/btn_normal");
		grid.imgDrag = Build.Image("imgDrag", grid.transform);
		manager.Grid = grid;

		// btnSkip's parent (goTut) is put last over the grid and team panel while the tutorial runs.
		var tut = Build.Add<TutMyTeam>("TutMyTeam", canvas);
		var goTut = Build.Go("goTut", tut.transform);
		tut.txtTut = Build.Text("txtTut", goTut.transform);
		tut.btnSkip = Build.Button("btnSkip", goTut.transform);
		tut.btnNext = Build.Button("btnNext", goTut.transform);
		tut.imgArrowNext = Build.Image("imgArrowNext", goTut.transform);
		tut.spriteHand = Build.Add<SpriteRenderer>("spriteHand", tut.transform);
		manager.tutMyTeam = tut;

		Header(canvas);
	}

	/// <summary>A team slot: its button, picture, type, level and name, six stars, and its drag entries.</summary>
	static PosMyTeam MyTeamPos(string name, Transform parent, float x, int idPos)
	{
		var button = Build.Button(name, parent);
		button.transform.localPosition = new Vector3(x, 3f, 0f);
		var pos = button.gameObject.AddComponent<PosMyTeam>();
		pos.idPos = idPos;
		pos.img = Build.Image("img", button.transform);
		pos.imgType = Build.Image("imgType", button.transform);
		pos.txtLevel = Build.Text("txtLevel", button.transform);
		pos.txtName = Build.Text("txtName", button.transform);
		pos.stars = new Image[6];
		for (int i = 0; i < 6; i++)
			pos.stars[i] = Build.Image("star", button.transform);
		MyTeamTrigger(pos, EventTriggerType.BeginDrag, "BeginDrag");
		MyTeamTrigger(pos, EventTriggerType.Drag, "Drag");
		MyTeamTrigger(pos, EventTriggerType.EndDrag, "EndDrag");
		return pos;
	}

	/// <summary>An EventTrigger entry wired in the editor: the event calls target's method by name.</summary>
	static void MyTeamTrigger(Component target, EventTriggerType id, string method)
	{
		var trigger = target.GetComponent<EventTrigger>() ?? target.gameObject.AddComponent<EventTrigger>();
		var entry = new EventTrigger.Entry { eventID = id };
		entry.callback.AddPersistentListener(target, method);
		trigger.triggers.Add(entry);
	}

	static void RegisterMyTeamPrefabs()
	{
		Host.AddPrefab("Prefabs/ItemMyTeam", () =>
		{
			var button = Build.Button("ItemMyTeam", null);
			var item = button.gameObject.AddComponent<ItemMyTeam>();
			item.img = Build.Image("img", button.transform);
			item.imgType = Build.Image("imgType", button.transform);
			item.imgSelect = Build.Image("imgSelect", button.transform);
			item.imgPos = Build.Image("imgPos", button.transform);
			item.imgSelect.enabled = false;
			item.imgPos.enabled = false;
			MyTeamTrigger(item, EventTriggerType.PointerDown, "DownButton");
			MyTeamTrigger(item, EventTriggerType.PointerUp, "UpButton");
			MyTeamTrigger(item, EventTriggerType.BeginDrag, "BeginDrag");
			MyTeamTrigger(item, EventTriggerType.Drag, "Drag");
			MyTeamTrigger(item, EventTriggerType.EndDrag, "EndDrag");
			return button.gameObject;
		});
	}
}
