// The monster info job: the info panel (TutPokiInfo) as Main carries it.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The panel is reached from the starter cards of a save with no new game started.
/// </summary>
public class PokiInfoTests
{
	static string[] Texts(Harness h, params string[] names)
	{
		return names.Select(n => h.Text("TutPokiInfo/" + n)).ToArray();
	}

	/// <summary>
	/// Counts the Images under the slot's star object; GetComponentsInChildren also takes the
	/// object's own Image and skips hidden ones.
	/// </summary>
	static int Stars(Harness h, int slot)
	{
		return h.Find("TutPokiInfo/btnPos" + slot + "/star").GetComponentsInChildren<Image>().Length;
	}

	[Fact]
	public void InfoShowsTheLineAndItsSlotsSwitchTheMonster()
	{
		var h = new Harness();
		h.Do("click btnPlay", "send Pos3/btnPos3 OnPointerDown", "wait 1", "send Pos3/btnPos3 OnPointerUp");
		var info = h.Find("TutPokiInfo").GetComponent<TutPokiInfo>();
		Assert.Equal(Vector3.one, info.transform.localScale);
		Assert.Equal(new[] { "Bubby", "Bubblor", "Bubbleking" }, info.txtNamePokis.Select(t => t.text));
		// Unseen members of the line show the unknown frame instead of their picture.
		Assert.Equal(new[] { "Images/Monster/nuoc/a/1bubby", "Images/Texture/frame_unknow", "Images/Texture/frame_unknow" }, info.imgPokis.Select(i => i.sprite.name));
		Assert.Equal(new[] { 1, 3, 5 }, new[] { 1, 2, 3 }.Select(i => Stars(h, i)));
		Assert.Equal(new[] { "Bubby", "0/20", "28", "340", "Strikes one enemy with a heavy blow." }, Texts(h, "txtName", "txtLevel", "txtAtk", "txtHp", "txtDes"));
		Assert.Equal(Color.white, info.imgPokiStart.color);
		Assert.Equal("Images/Texture/frame_water", info.imgType.sprite.name);
		Assert.True(h.Active("TutPokiInfo/btnMyTeam"));

		// An unseen member shows dark; the last of the line shows its level alone.
		h.Do("click TutPokiInfo/btnPos2");
		// The second member has its own level cap, 30, and higher stats.
		Assert.Equal(new[] { "Bubblor", "0/30", "46", "560" }, Texts(h, "txtName", "txtLevel", "txtAtk", "txtHp"));
		Assert.Equal(Color.black, info.imgPokiStart.color);
		h.Do("click TutPokiInfo/btnPos3");
		Assert.Equal(new[] { "Bubbleking", "0" }, Texts(h, "txtName", "txtLevel"));

		h.Do("click TutPokiInfo/btnExit");
		Assert.Equal(0f, info.transform.localScale.x);
		h.NoErrors();
		// After Exit a new hold reopens the panel, and its My Team button loads that scene.
		h.Do("send Pos1/btnPos1 OnPointerDown", "wait 1", "click TutPokiInfo/btnMyTeam");
		Assert.Equal("MyTeam", h.Scene);
	}
}
