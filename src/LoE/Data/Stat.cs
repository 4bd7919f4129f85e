using System;

namespace LoE.Data
{
	/// <summary>Character stats; a byte id in the stat RPCs.</summary>
	public enum Stats : byte
	{
		HealthCurrent = 0,
		EnergyCurrent = 1,
		Attack = 2,
		Armor = 3,
		EnergyRegen = 4,
	}

	/// <summary>One stat's value within Min..Max.</summary>
	[Serializable]
	public class Stat
	{
		/// <summary>Bits of one (Byte id, Single value) record in a stat RPC.</summary>
		public static readonly int Bits = 8 + 32;

		public Stats ID;
		public float Current;
		public float Max;
		public float Min;

		public Stat(Stats id, float current, float max, float min)
		{
			ID = id;
			Current = current;
			Max = max;
			Min = min;
		}

		/// <summary>A fixed value: current and max both value.</summary>
		public Stat(Stats id, float value) : this(id, value, value, 0) { }

		/// <summary>Where Current stands between Min and Max, 0..1.</summary>
		public float Ratio
		{
			get { return Max <= Min ? 0f : Math.Max(0f, Math.Min(1f, (Current - Min) / (Max - Min))); }
		}
	}
}
