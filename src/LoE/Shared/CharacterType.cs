namespace LoE.Shared
{
	/// <summary>
	/// A pony's race. The creator's race grid shows Earth, Unicorn and Pegasus at grid index value - 1,
	/// and a pony code keeps only 2 bits, so these first four values are fixed.
	/// </summary>
	public enum CharacterType : byte
	{
		Unknown = 0,
		Earth = 1,
		Unicorn = 2,
		Pegasus = 3,
		Changeling,
		Moose,
		Alicorn,
	}

	/// <summary>Picks the stallion or the mare model; a pony code keeps 2 bits.</summary>
	public enum Gender : byte
	{
		Mare = 0,
		Stallion = 1,
		LegacyStallion = 2,
	}
}
