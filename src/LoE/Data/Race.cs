namespace LoE.Data
{
	/// <summary>Which races an emote or other entry is for.</summary>
	public enum Race
	{
		All,
		Earth,
		Unicorn,
		Pegasus,
	}
}
