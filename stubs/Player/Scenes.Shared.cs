// The header every scene carries (PlayerManager with its settings, shop, egg hatch, monster info,
// messages and shadow), and the shop's item prefab.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Registers the ItemShop prefab and assembles the header every scene carries: a PlayerManager
	/// under the canvas with its counters, buttons and click sound, the shop panel built inside it
	/// with its tabs, item prefab and egg purchase view, and, as siblings under the canvas, the
	/// settings panel with its login, music and sound buttons, the monster info panel and the
	/// message box.
	/// </summary>
	static void RegisterSharedPrefabs()
	{
		Host.AddPrefab("Prefabs/ItemShop", () =>
		{
			var item = Build.Add<ItemShop>("ItemShop", null);
			item.imgVp = Build.Image("imgVp", item.transform);
			item.imgBonus = Build.Image("imgBonus", item.transform);
			item.imgGem = Build.Image("imgGem", item.transform);
			item.txtValue = Build.Text("txtValue", item.transform);
			item.txtPrice = Build.Text("txtPrice", item.transform);
			item.btnBuy = Build.Button("btnBuy", item.transform);
			return item.gameObject;
		});
	}

	/// <summary>The header bar under canvas: PlayerManager (its parent is canvas), then goSetting, the info panel and TutMessage.</summary>
	public static PlayerManager Header(Transform canvas)
	{
		var player = Build.Add<PlayerManager>("PlayerManager", canvas);
		player.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "click" };
		player.maxNangluong = 20;
		player.imgShadow = Build.Image("imgShadow", player.transform);
		player.txtNangLuong = Build.Text("txtNangLuong", player.transform);
		player.txtCoin = Build.Text("txtCoin", player.transform);
		player.txtDiamond = Build.Text("txtDiamond", player.transform);
		player.btnNangLuong = Build.Button("btnNangLuong", player.transform);
		player.btnCoin = Build.Button("btnCoin", player.transform);
		player.btnDiamond = Build.Button("btnDiamond", player.transform);
		player.btnBack = Build.Button("btnBack", player.transform);
		player.btnSetting = Build.Button("btnSetting", player.transform);
		player.panelShop = Shop(player.transform);
		player.goSetting = Setting(canvas);
		PokiInfoPanel(canvas);

		var message = Build.Add<TutMessage>("TutMessage", canvas);
		message.goRoot = Build.Go("goRoot", message.transform);
		Build.Text("txtContent", message.goRoot.transform);
		return player;
	}

	static GameObject Setting(Transform canvas)
	{
		var setting = Build.Add<SetttingManager>("goSetting", canvas);
		var facebook = setting.gameObject.AddComponent<FacebookController>();
		setting.spriteOn = Resources.Load<Sprite>("Images/Texture/spriteOn");
		setting.spriteOff = Resources.Load<Sprite>("Images/Texture/spriteOff");
		setting.spriteLogout1 = Resources.Load<Sprite>("Images/Texture/spriteLogout1");
		setting.spriteLogout2 = Resources.Load<Sprite>("Images/Texture/spriteLogout2");
		setting.panel = Build.Image("panel", setting.transform).transform;
		facebook.imgAvatar = Build.Image("imgAvatar", setting.panel);
		facebook.txtName = Build.Text("txtName", setting.panel);
		setting.btnLoginFB = Build.Button("btnLoginFB", setting.panel);
		setting.btnLogout = Build.Button("btnLogout", setting.panel);
		setting.btnBGM = Build.Button("btnBGM", setting.panel);
		setting.txtStateBGM = Build.Text("txtStateBGM", setting.btnBGM.transform);
		setting.btnSound = Build.Button("btnSound", setting.panel);
		setting.txtStateSound = Build.Text("txtStateSound", setting.btnSound.transform);
		setting.btnExit = Build.Button("btnExit", setting.panel);
		return setting.gameObject;
	}

	static PanelShop Shop(Transform parent)
	{
		var shop = Build.Add<PanelShop>("PanelShop", parent, false);
		shop.gameObject.AddComponent<AudioSource>();
		shop.btnGem = Build.Button("btnGem", shop.transform, string.Empty);
		shop.btnEnergy = Build.Button("btnEnergy", shop.transform, string.Empty);
		shop.btnGold = Build.Button("btnGold", shop.transform, string.Empty);
		shop.btnEgg = Build.Button("btnEgg", shop.transform, string.Empty);
		shop.btnMisc = Build.Button("btnMisc", shop.transform, string.Empty);
		shop.imgBtnGem = shop.btnGem.image;
		shop.imgBtnEnergy = shop.btnEnergy.image;
		shop.imgBtnGold = shop.btnGold.image;
		shop.imgBtnEgg = shop.btnEgg.image;
		shop.imgBtnMisc = shop.btnMisc.image;
		shop.spritesBtn = new[] { Resources.Load<Sprite>("Images/Texture/tab_off"), Resources.Load<Sprite>("Images/Texture/tab_on") };
		shop.btnShowAdsVideo = Build.Button("btnShowAdsVideo", shop.transform);
		shop.btnExit = Build.Button("btnExit", shop.transform);
		shop.content = (RectTransform)Build.Go("content", shop.transform).transform;
		shop.goItemShop = Build.Prefab("Prefabs/ItemShop");

		var egg = Build.Add<BuyEgg>("BuyEgg", shop.transform, false);
		egg.imgLight1 = Build.Image("imgLight1", egg.transform);
		egg.imgLight2 = Build.Image("imgLight2", egg.transform);
		egg.imgEgg = Build.Image("imgEgg", egg.transform);
		egg.eff = Build.Add<ParticleSystem>("eff", egg.transform);
		egg.btnInfo = Build.Button("btnInfo", egg.transform);
		shop.clsBuyEgg = egg;
		return shop;
	}
}
