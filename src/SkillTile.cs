/*
 * A hotbar tile that performs a skill, either at once at the player's position or after Targeting
 * reports a target. After that, each OnUpdate call moves the tile from Perform to Cooldown, and
 * then End returns it to Idle. The state field and beginTime carry progress between OnBegin,
 * OnUpdate and OnEnd.
 */
using PNetU;
using LoE.Data;
using LoE.Shared;
using UnityEngine;

internal class SkillTile : StickyHotbarTile
{
	public enum SkillState
	{
		Idle = 0,
		Perform = 1,
		SelectTarget = 2,
		Cooldown = 3,
		EnergyLow = 4,
		StateCount = 5
	}

	private const float tCool = 0.5f;

	public int skillID;

	public SkillUpgrade definition;

	protected float beginTime;

	protected float endTime;

	private Vector3 targetPosition;

	protected SkillState state;

	public SkillTile(int skillID, SkillUpgrade definition)
	{
		this.skillID = skillID;
		this.definition = definition;
		Skill skill = StaticData.Skills[skillID];
		ToolTip = skill.Name;
		SpriteName = skill.Icon;
		Atlas = GetAtlasInstance("Sprites/Icons/Skills");
	}

	public sealed override void OnBegin()
	{
		// A target distance of zero means the skill is cast immediately at the player's own
		// position, with no target selection.
		if (definition.TargetDistance == 0f)
		{
			beginTime = Time.time;
			state = SkillState.Perform;
			targetPosition = Player.local.trans.position;
			Player.local.skill.Perform(skillID, targetPosition);
		}
		else
		{
			state = SkillState.SelectTarget;
		}
	}

	public override void OnUpdate()
	{
		switch (state)
		{
		case SkillState.SelectTarget:
		{
			DisplayStatus = Status.WaitingInput;
			// While Targeting reports no target, the tile keeps waiting in SelectTarget, checking
			// again on every update.
			if (!Targeting.Instance.HasTarget(skillID, out var location, out var target))
			{
				break;
			}
			PNetU.NetworkView targetView = target.GetComponent<PNetU.NetworkView>();
			// Skills that need a character stay waiting if the chosen target has no NetworkView.
			if (definition.TargetShapes.Contains(TargetShape.OnlyRequiresCharacter) && targetView == null)
			{
				break;
			}
			beginTime = Time.time;
			targetPosition = location;
			state = SkillState.Perform;
			// A target with a NetworkView is sent as the target, and anything else is sent as a
			// location. While flying, no perform is sent, but the state still moves to Perform.
			if (targetView)
			{
				if (Player.local.flightMode != FlightMode.Flying)
				{
					Player.local.skill.Perform(skillID, targetView);
				}
			}
			else if (Player.local.flightMode != FlightMode.Flying)
			{
				Player.local.skill.Perform(skillID, location);
			}
			break;
		}
		case SkillState.Perform:
			// Half a second after beginTime the tile enters Cooldown; for example, a skill begun
			// at 10.0 switches on the first update after 10.5.
			if (Time.time - beginTime > 0.5f)
			{
				endTime = Time.time;
				state = SkillState.Cooldown;
				DisplayStatus = Status.Used;
			}
			break;
		case SkillState.Cooldown:
			// This also measures from beginTime. Since that time has already passed 0.5 s, End
			// runs on the next update after Cooldown begins.
			if (Time.time - beginTime > 0.5f)
			{
				End();
			}
			break;
		}
	}

	public sealed override void OnEnd()
	{
		// Resetting to Idle means OnUpdate's switch does nothing until OnBegin runs again.
		state = SkillState.Idle;
		DisplayStatus = Status.Normal;
	}
}
