using System.Collections.Generic;
using LoE.Data;
using UnityEngine;
using PNetU;
using LoE.Data.Main;
using PNet;
using Lidgren.Network;
using LoE.UI             ;

/// <summary>
/// Represents a spell effect.
/// </summary>
public class SkillBehaviour : MonoBehaviour
{
	#region Inspector fields
	[SerializeField]
	private Transform _caster;
	#endregion Inspector fields

	#region Backing fields
	private PNetU.NetworkView _netView;
	#endregion Backing fields

	static Dictionary<int,int> _skills;

	#region Properties

	public Transform Caster
	{
		get
		{
			return _caster;
		}
	}
	#endregion Properties

	private readonly PNetU.Vector3Serializer _vecSerializer = new PNetU.Vector3Serializer( Vector3.zero );
	// PInt.Instance is one shared instance, so the level, a second int of the same message, has its own.
	private readonly PInt _levelSerializer = new PInt();

	void Awake()
	{
		this.enabled = false;
		_netView = GetComponent<PNetU.NetworkView>();
		if ( _caster == null )
			_caster = this.transform;
	}
	
	/// <summary>
	/// Determines if this behaviour is linked to a local PNetU View.
	/// </summary>
	/// <returns>True if this spell is performed by the local player.</returns>
	public bool IsMine()
	{
		return _netView.IsMine;
	}

	internal void Perform( int skillID, Vector3 target )
	{
		this.Send( skillID, target, null );
	}
    
    public void Perform(int skillID, PNetU.NetworkView target)
	{
		if ( target == null )
			return;

		// The target's position, then its view id; a receiver finds the view id in the 16 bits
		// left after the fixed fields.
		this.Send( skillID, target.transform.position, target.viewID );
	}

	/// <summary>The payload's order must match what RpcPerformMagic reads: skill id, position, skill
	/// level, send time, then the target's view id if there is one.</summary>
	void Send( int skillID, Vector3 position, PNetU.NetworkViewId targetView )
	{
		this._vecSerializer.vector3 = position;
		_netView.RPC( PRpc.PerformMagic, PNetU.RPCMode.Others, PInt.Instance.Update( skillID ), _vecSerializer,
			_levelSerializer.Update( GetSkillLevel( skillID ).Level ), PTime.Instance.Update( Net.Time ), targetView );
	}

    void PerformSkill( int spell, int upgrade, GameObject target )
	{
		PNetU.NetworkView targetNetView = target.GetComponent<PNetU.NetworkView>();
        if ( targetNetView == null )
		{
			// Objects without a network view are aimed at by position.
			this.PerformSkill( spell, upgrade, target.transform.position );
			return;
		}

		Skill skill;
		if ( StaticData.Skills.TryGetValue( spell, out skill ) )
		{
			SkillUpgrade upgradeInstance = skill.GetLevelOrDefault( upgrade );
			SkillProcessor.Perform( this, skill, upgradeInstance, target );
		}
	}

	void PerformSkill( int spell, int level, Vector3 target )
	{
		Skill skill;
		if ( !StaticData.Skills.TryGetValue( spell, out skill ) )
			return;

        // Unlike the GameObject overload, this uses GetLevel rather than GetLevelOrDefault.
        SkillUpgrade upgradeInstance = skill.GetLevel(level);
		SkillProcessor.Perform( this, skill, upgradeInstance, target );
	}

	internal bool ComputeTarget( int skillID, out Vector3 target, ref GameObject hitObject )
	{
		return SkillProcessor.ComputeTarget( this, skillID, GetSkillLevel(skillID), out target, ref hitObject );
	}

	[PNet.RpcAttribute(PRpc.PerformMagic)]
	void RpcPerformMagic(NetIncomingMessage msg)
	{
		int skillId = msg.ReadInt32();
		this._vecSerializer.OnDeserialize( msg );
		Vector3 target = this._vecSerializer.vector3;
		int skillLevel = msg.ReadInt32();
		double time = msg.ReadTime(false);

		PNetU.NetworkView targetNetView = null;
		// A 16-bit remainder is read as a target view id; otherwise, or when no view is found, the
		// deserialized position is used.
		if ( msg.RemainingBits == 16 && PNetU.NetworkView.Find(ref msg, ref targetNetView) )
		{
			this.PerformSkill( skillId, skillLevel, targetNetView.gameObject );
		}
		else
		{
			this.PerformSkill( skillId, skillLevel, target );
		}
	}

	public static SkillUpgrade GetSkillLevel(int skillID)
	{
		// Throws if the skill has not been received through RpcGetSkills yet or is missing from
		// StaticData.
		return StaticData.Skills[skillID].GetLevelOrDefault(_skills[skillID]);
	}

	[PNet.RpcAttribute(195)]
	void RpcGetSkills (NetIncomingMessage msg)
	{
        // Type 0 replaces the whole skill table and fills the hotbar; any other value updates one
        // skill level and does not touch the hotbar.
        if(msg.ReadByte() == 0)
		{
            var serializer = new DictionarySerializer<int, int>();
            serializer.OnDeserialize(msg);
			_skills = serializer.dictionary;
			foreach(var kvp in _skills)
			{
				var skill=StaticData.Skills[kvp.Key];
				var upgrade=skill.GetLevelOrDefault(kvp.Value);
				DfHotBar.Instance.AddSlot(new SkillTile(kvp.Key, upgrade));
			}
		}
		else
		{
			var key = msg.ReadInt32();
			var value = msg.ReadInt32();
			// Fails if no full table has been received yet, because _skills is still null.
			_skills[key] = value;
		}
		
	}
}
