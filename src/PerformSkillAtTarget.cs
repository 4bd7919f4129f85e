/*
 * Moves this object to the target position carried by a SkillMessage.
 */
using UnityEngine;

public class PerformSkillAtTarget : MonoBehaviour
{

	public void PerformSkill(SkillMessage message)
	{
        transform.position = message.Target;
    }
}
