/*
 * Holds a networked character's combat stats and handles its network removal. Stat values arrive
 * through two RPCs, and a configured death animation delays destruction so it can play.
 */
using System;
using System.Collections.Generic;

using CGS;
using UnityEngine;

using PNet;
using PNetU;
using Lidgren.Network;

using LoE.Data;
using LoE.Shared;

public class Combat : MonoBehaviour
{
	PNetU.NetworkView _netview;

	public Stat Health = new Stat(Stats.HealthCurrent, 100, 100, 0);
	public Stat Energy = new Stat(Stats.EnergyCurrent, 100, 100, 0);

	public Stat Attack = new Stat(Stats.Attack, 1);
	public Stat Armor = new Stat(Stats.Armor, 1);
	public Stat EnergyRegen = new Stat(Stats.EnergyRegen, 10);

	readonly Dictionary<Stats, Stat> _stats = new Dictionary<Stats, Stat>();
	[SerializeField]
	private string _animationOnDeath = string.Empty;
	[SerializeField]
	private float _deathWaitTime = .5f;

	private void Awake()
	{
		_netview = GetComponent<PNetU.NetworkView>();
		// One Stat per Stats value is created, and the public fields are rebound to these entries,
		// replacing their initial values, so RPC updates reach them.
		foreach(Stats stat in Enum.GetValues(typeof(Stats)))
		{
			_stats.Add(stat, new Stat(stat, 100, 100, 0));
		}

		Health = _stats[Stats.HealthCurrent];
		Energy = _stats[Stats.EnergyCurrent];
		Attack = _stats[Stats.Attack];
		Armor = _stats[Stats.Armor];
		EnergyRegen = _stats[Stats.EnergyRegen];

		// Only whether the name is empty matters here; the state played on death is Death.
		if (!String.IsNullOrEmpty(_animationOnDeath))
		{
			_netview.DestroyGameObjectOnNetworkDestroy = false;
			_netview.OnRemove += NetviewOnOnRemove;
		}
	}

	private void NetviewOnOnRemove(byte reasonCode)
	{
		_netview.OnRemove -= NetviewOnOnRemove;
		// Reason code 1 plays the death animation and destroys the object after _deathWaitTime;
		// any other reason destroys it at once.
		if (reasonCode == 1)
		{
			Destroy(gameObject, _deathWaitTime);
			var msp = GetComponent<MecanimPlayString>();
			if (msp != null)
			{
				msp.PlayAnimation("Death");
			}
			else
			{
				var syncer = GetComponent<AnimationSynchronizer>();
				if (syncer) syncer.Death();
			}
		}
		else
		{
			Destroy(gameObject);
		}

	}

	[Rpc(50)]
	private void RpcGetCurrent(NetIncomingMessage msg)
	{
		// The payload is a run of byte stat id and float value pairs, read while a full pair's
		// bits remain.
		while (msg.RemainingBits >= Stat.Bits)
		{
			_stats[(Stats) msg.ReadByte()].Current = msg.ReadFloat();
		}
	}

	[Rpc(51)]
	private void RpcGetMax(NetIncomingMessage msg)
	{
		while (msg.RemainingBits >= Stat.Bits)
		{
			_stats[(Stats) msg.ReadByte()].Max = msg.ReadFloat();
		}
	}
}
