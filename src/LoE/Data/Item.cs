using System;

namespace LoE.Data
{
	/// <summary>
	/// Where an item can be worn, one bit per worn slot: the slot number is the bit's index + 1, and
	/// slots 31 and up stack as hats. A worn item sits at WornItems[bit], which the equipment window
	/// draws for bits 8, 10, 7, 4 down its left column and 12, 31, 30, 5 down its right.
	/// </summary>
	[Flags]
	public enum WearablePosition : uint
	{
		None = 0,
		Body = 1u << 8,
		Neck = 1u << 5,
		Eyes = 1u << 4,
		Back = 1u << 7,
		Tail = 1u << 10,
		Head = 1u << 30,
	}

	/// <summary>An item definition from Items.xml. Icon is the item's 64x64 cell in the item atlas.</summary>
	public class Item
	{
		public int ID;
		public string Name = string.Empty;
		public string Description = string.Empty;
		public int Icon;
		public int Price;
		/// <summary>Resources path of the model a worn item shows.</summary>
		public string ResourcePath = string.Empty;
		public WearablePosition WearableSlots;

		/// <summary>The worn slot (1..32) of the lowest position in positions; 0 when it can't be worn.</summary>
		public static byte ConvertWearablePositionToSlot(WearablePosition positions)
		{
			for (int bit = 0; bit < 32; bit++)
			{
				if (((uint)positions & (1u << bit)) != 0)
					return (byte)(bit + 1);
			}
			return 0;
		}
	}
}
