using UnityEngine;

/// <summary>
/// What a skill's visual effects receive through the PerformSkill message: where the skill lands.
/// </summary>
public class SkillMessage
{
	public Vector3 Target;
}
