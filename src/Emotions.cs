using UnityEngine;

/// <summary>
/// none, default and neutral all equal 0, so compare by value, not by name. Values are stored as
/// ushort and run contiguously from 1 to 38.
/// </summary>
public enum Emotions  : ushort {

	/// <summary>
	/// This emotion deactivates all others.
	/// </summary>
	none = 0,

	/// <summary>
	/// alias of the 'neutral' emotion, always 0.
	/// It deactivates all others.
	/// </summary>
	@default = 0,

	/// <summary>
	/// alias of the 'default' emotion, always 0.
	/// It deactivates all others.
	/// </summary>
	neutral = 0,

	/// <summary>
	/// When you hear unexpected good news
	/// </summary>
	happy = 1,

	afraid = 2,

	angry = 3,

	sad = 4,

	mischievious = 5,

	surprised = 6,

	serious = 7,

	blank = 8,

	bored = 9,

	excited = 10,

	silly = 11,

	proud = 12,

	relaxed = 13,

	nervous = 14,

	disgusted = 15,

	irritated = 16,

	crazed = 17,

	pouty = 18,

	greedy = 19,

	confused = 20,

	shocked = 21,

	tired = 22,

	hopeful = 23,

	smug = 24,

	confident = 25,

	sorry = 26,

	depressed = 27,

	flirty = 28,

	sarcastic = 29,

	drunk = 30,

	introspective = 31,

	derp = 32,

	incredulous = 33,

	paralyzed = 34,

	sick = 35,

	covetous = 36,

	lovestruck = 37,

	concerned = 38,
}
