/*
 * When the local player enters this trigger, it makes itself the player's active farm point,
 * registers a "/farm" chat command and sends the Enter RPC. Leaving sends Leave and removes the
 * command. Farming itself goes out as the Farm RPC, from either the "Use" menu option or the
 * command. SerializeObjectData exports ItemID as an invariant-culture string.
 */
using System;
using System.Collections.Generic;
using PNet;
using PNetU;
using UnityEngine;
using LoE.Shared;
using LoE.Data;
using Athena;
using CommandList = System.Collections.Generic.Dictionary<string, System.Func<LoE.Shared.CommandProcessor, string>>;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("PNet/Farming Trigger")]
public class FarmingPoint : NetworkedSceneObject
{
	[SerializeField]
	int ItemID;

	void Awake()
	{
		var r = GetComponent<RightInteractBehaviour>();
		if (r)
		{
			r.AddMenuOption(new InteractActionReturn { Title = "Use", OnClick = Farm });
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == Player.local.gameObject)
		{
			Debug.Log("entered farm point " + ItemID);
			Player.local.ncc.ActiveFarmPoint = this;
			// The command is registered on every entry and removed on exit, so it exists only
			// while the player stands inside.
			CommandHandler.Register("/farm", true, cmd =>
			{
				Farm();
				return "Farming point";
			});
			RPC((byte)FarmPointRPCs.Enter);
		}
	}

	public void UseTrigger()
	{
		RPC((byte)FarmPointRPCs.Use);
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject == Player.local.gameObject)
		{
			Debug.Log("left farm point " + ItemID);
			RPC((byte)FarmPointRPCs.Leave);
			CommandHandler.RemoveCommand("/farm");
		}
	}

	public void Farm()
	{
		RPC((byte)FarmPointRPCs.Farm);
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position + Vector3.up * 0.5f, "icon_pickaxe.png", true);
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, 1.4142f);
	}

	protected override string SerializeObjectData()
	{
		return ItemID.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Values are implicit after Enter, so Use is 2 and Farm is 3; Leave is pinned to 10.
	/// </summary>
	public enum FarmPointRPCs : byte
	{
		Enter = 1,
		Use,
		Farm,
		Leave = 10,
	}
}
