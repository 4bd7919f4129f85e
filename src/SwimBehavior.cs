using LoE.Shared;
using UnityEngine;

/// <summary>
/// Puts the character into swimming when it enters a LiquidVolume and back to walking when it
/// leaves: a flying pegasus lands, Movement stops applying gravity, and the swimming animation is
/// shown to everyone.
/// </summary>
public class SwimBehavior : MonoBehaviour
{
	public bool swimming;

	public void OnLiquidVolumeEnter(LiquidVolume volume)
	{
		if (swimming)
			return;
		swimming = true;
		var flying = GetComponent<PegasusFlying>();
		if (flying != null && flying.flightMode != FlightMode.Grounded)
			flying.DoLand(false);
		SendAnimation(CharacterAnimation.swimming);
	}

	public void OnLiquidVolumeExit()
	{
		if (!swimming)
			return;
		swimming = false;
		SendAnimation(CharacterAnimation.walking);
	}

	void SendAnimation(CharacterAnimation animation)
	{
		var synchronizer = GetComponent<AnimationSynchronizer>();
		if (synchronizer != null)
			synchronizer.UpdateAnimation(animation);
	}
}
