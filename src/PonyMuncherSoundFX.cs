/*
 * Five distinct named integer constants, numbered 0 through 4.
 */
using UnityEngine;

public static class PonyMuncherSoundFX {

	public const int eatFruit = 0;
	public const int eatParasprite = 1;
	public const int eatDot = 2;
	public const int eatBigDot = 3;
	public const int death = 4;

}
