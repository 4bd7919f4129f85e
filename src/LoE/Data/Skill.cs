using System.Collections.Generic;

namespace LoE.Data
{
	public enum TargetShape
	{
		Self,
		Point,
		Area,
		/// <summary>The skill needs a target that is a character (has a network view).</summary>
		OnlyRequiresCharacter,
	}

	/// <summary>One level of a skill.</summary>
	public class SkillUpgrade
	{
		public int Level { get; set; }
		/// <summary>Range of the cast; 0 casts on oneself at once.</summary>
		public float TargetDistance { get; set; }
		public List<TargetShape> TargetShapes { get; set; } = new List<TargetShape>();
	}

	/// <summary>A skill from Skills.json. Icon is its sprite in the skill icon atlas.</summary>
	public class Skill
	{
		public int ID { get; set; }
		public string Name { get; set; } = string.Empty;
		public string Icon { get; set; } = string.Empty;
		public List<SkillUpgrade> Levels { get; set; } = new List<SkillUpgrade>();

		/// <summary>The given level, null if the skill has no such level.</summary>
		public SkillUpgrade GetLevel(int level)
		{
			return Levels.Find(l => l.Level == level);
		}

		/// <summary>The given level, or else the highest level below it, or else the lowest level.</summary>
		public SkillUpgrade GetLevelOrDefault(int level)
		{
			SkillUpgrade best = null, lowest = null;
			foreach (SkillUpgrade l in Levels)
			{
				if (l.Level <= level && (best == null || l.Level > best.Level)) best = l;
				if (lowest == null || l.Level < lowest.Level) lowest = l;
			}
			return best ?? lowest;
		}
	}
}
