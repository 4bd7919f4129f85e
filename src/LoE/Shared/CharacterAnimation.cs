namespace LoE.Shared
{
	/// <summary>
	/// Animation ids, sent as an int (view RPC 202) and written to the animator's "CAnim".
	/// walking, flying and swimming are the locomotion states; the rest are idle and emotes.
	/// Values after the named ones are custom emotes that only emotes.xml describes.
	/// </summary>
	public enum CharacterAnimation
	{
		walking = 0,
		flying = 1,
		swimming = 2,
		idle = 3,
		/// <summary>The same animation as idle; both spellings are in use.</summary>
		Idle = idle,
		StandingStill = 4,
		Flap = 5,
		Wave = 6,
		Bow = 7,
		Nod = 8,
		Laugh = 9,
		Shrug = 10,
		groundpound = 11,
		callhorse = 12,
		stand = 13,
		CuteDance = 14,
		Layon = 15,
	}
}
