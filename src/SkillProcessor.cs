using LoE.Data;
using UnityEngine;

/// <summary>
/// Plays skills and aims them. A skill's effect is the prefab "Skills/&lt;Icon&gt;", spawned at the
/// caster and told where the skill lands through the PerformSkill message (a SkillMessage); the
/// effect's own scripts move it and remove it.
/// </summary>
public static class SkillProcessor
{
	const string EFFECT_PATH = "Skills/";

	public static void Perform(SkillBehaviour caster, Skill skill, SkillUpgrade upgrade, GameObject target)
	{
		Perform(caster, skill, upgrade, target.transform.position);
	}

	/// <summary>
	/// Nothing is played for a level the skill data lacks.
	/// </summary>
	public static void Perform(SkillBehaviour caster, Skill skill, SkillUpgrade upgrade, Vector3 target)
	{
		if (skill == null || upgrade == null)
			return;
		var prefab = Resources.Load(EFFECT_PATH + skill.Icon, typeof(GameObject));
		if (prefab == null)
			return;
		var effect = (GameObject)Object.Instantiate(prefab, caster.Caster.position, caster.Caster.rotation);
		effect.BroadcastMessage("PerformSkill", new SkillMessage { Target = target }, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Aims at hitObject when one is given, else at what is under the mouse (then hitObject is what
	/// was hit). True only when the target lies within the level's TargetDistance of the caster.
	/// </summary>
	public static bool ComputeTarget(SkillBehaviour caster, int skillID, SkillUpgrade level, out Vector3 target, ref GameObject hitObject)
	{
		target = Vector3.zero;
		if (hitObject != null)
			target = hitObject.transform.position;
		else
		{
			RaycastHit hit;
			if (Camera.main == null || !Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
				return false;
			target = hit.point;
			hitObject = hit.collider.gameObject;
		}
		return level != null && (target - caster.Caster.position).sqrMagnitude <= level.TargetDistance * level.TargetDistance;
	}
}
