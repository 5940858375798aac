// The monster info panel (TutPokiInfo with its TutSkill preview) that the header carries.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The info panel under canvas, kept active and closed by its X scale of zero (Exit collapses it,
	/// SetValue scales it back). Each slot button holds its monster image, type frame, name and a
	/// star holder of six stars; TutSkill holds the attacker, its two teammates and the three targets.
	/// </summary>
	public static TutPokiInfo PokiInfoPanel(Transform canvas)
	{
		var info = Build.Add<TutPokiInfo>("TutPokiInfo", canvas);
		info.transform.localScale = new Vector3(0f, 1f, 1f);
		info.imgType = Build.Image("imgType", info.transform);
		info.imgPoki = Build.Image("imgPoki", info.transform);
		info.txtName = Build.Text("txtName", info.transform);
		info.txtLevel = Build.Text("txtLevel", info.transform);
		info.txtAtk = Build.Text("txtAtk", info.transform);
		info.txtHp = Build.Text("txtHp", info.transform);
		info.txtDes = Build.Text("txtDes", info.transform);
		info.imgTypeOther = new[] { Build.Image("imgTypeOther", info.transform), Build.Image("imgTypeOther", info.transform) };

		info.imgPokis = new Image[3];
		info.imgTypes = new Image[3];
		info.txtNamePokis = new Text[3];
		info.arrStarPos = new Transform[3];
		var slots = new Button[3];
		for (int i = 0; i < 3; i++)
		{
			slots[i] = Build.Button("btnPos" + (i + 1), info.transform);
			info.imgTypes[i] = Build.Image("imgType", slots[i].transform);
			info.imgPokis[i] = Build.Image("imgPoki", slots[i].transform);
			info.txtNamePokis[i] = Build.Text("txtName", slots[i].transform);
			info.arrStarPos[i] = Build.Go("star", slots[i].transform).transform;
			for (int j = 0; j < 6; j++) Build.Image("star", info.arrStarPos[i]);
		}
		info.btnPos1 = slots[0];
		info.btnPos2 = slots[1];
		info.btnPos3 = slots[2];
		info.btnExit = Build.Button("btnExit", info.transform);
		info.btnAtk = Build.Button("btnAtk", info.transform);
		info.btnSkill = Build.Button("btnSkill", info.transform);
		info.btnMyTeam = Build.Button("btnMyTeam", info.transform);

		// The preview: the shown monster on the left, its teammates above and below it, the three
		// targets on the right (InitPos records these places).
		var skill = Build.Add<TutSkill>("tutSkill", info.transform);
		info.tutSkill = skill;
		info.imgPokiStart = skill.imgPokiStart = Build.Add<Image>("imgPokiStart", skill.transform);
		skill.imgPokiStart.transform.localPosition = new Vector3(-150, 0);
		skill.imgPos2 = Build.Add<Image>("imgPos2", skill.transform);
		skill.imgPos2.transform.localPosition = new Vector3(-150, 150);
		skill.imgPos3 = Build.Add<Image>("imgPos3", skill.transform);
		skill.imgPos3.transform.localPosition = new Vector3(-150, -150);
		skill.imgPokiTarget = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			skill.imgPokiTarget[i] = Build.Add<Image>("imgPokiTarget", skill.transform);
			skill.imgPokiTarget[i].transform.localPosition = new Vector3(150, 150 - 150 * i);
		}
		return info;
	}
}
