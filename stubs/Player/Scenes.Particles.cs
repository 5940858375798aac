// The effect prefabs under Resources/Prefabs/Particles: every normal attack (EffectManager.EffectValue,
// TutSkill.AtkEff) and skill (SkillValue, SkillEff) name, the buff icon TangDameCaTeam loads, and
// the win's level-up text (EffTangLevel). Each effect is an EffectCtrl with its sound on the root,
// the animated sprite as child "anim" (_animator) and its value text as child "txtValue".
using UnityEngine;

public static partial class Scenes
{
	static void RegisterParticlePrefabs()
	{
		// Melee: the attacker hops onto the target and the effect plays there.
		foreach (var name in new[] { "c_bite_1", "c_bite_2", "c_cut_1", "c_cut_2", "c_pierce_3", "c_scratch_1" })
			Particle(name, true, 0.3f);
		// Projectiles and area hits fly from the attacker to the target.
		foreach (var name in new[] { "c_f_launch", "c_magma_2", "c_n_launch", "c_n_quake_2", "c_w_launch", "tarang_attack",
			"c_n_bladeprojectile_1", "c_n_snake_1", "c_w_ball", "h_f_explosion_3", "c_w_quake_2", "c_debuff_1", "c_heal_1",
			"c_buff_1", "c_revival" })
			Particle(name, false, 0.3f);
		// Icons that sit over a unit while their turns last.
		foreach (var name in new[] { "k_reflect", "k_stun", "k_poison", "k_burn", "k_frost", "k_silence_1", "k_thorn_1",
			"k_confusion", "c_bufficon_attack" })
			Particle(name, false, 0.8f);

		Host.AddPrefab("Prefabs/Particles/EffTangLevel", () =>
		{
			var eff = new GameObject("EffTangLevel").AddComponent<EffUpgradeLevel>();
			eff.txtUpLevel = new GameObject("txtUpLevel").AddComponent<TextMesh>();
			eff.txtUpLevel.transform.SetParent(eff.transform, false);
			return eff.gameObject;
		});
	}

	static void Particle(string name, bool pokiMove, float height)
	{
		Host.AddPrefab("Prefabs/Particles/" + name, () =>
		{
			var eff = new GameObject(name).AddComponent<EffectCtrl>();
			eff.gameObject.AddComponent<AudioSource>();
			eff.pokiMove = pokiMove;
			eff.effMove = !pokiMove;
			eff.posDelta = eff.posDeltaEff = new Vector3(0, height, 0);
			var anim = new GameObject("anim");
			anim.transform.SetParent(eff.transform, false);
			anim.AddComponent<SpriteRenderer>();
			eff._animator = anim.AddComponent<Animator>();
			eff.txtValue = Build.Text("txtValue", eff.transform);
			return eff.gameObject;
		});
	}
}
