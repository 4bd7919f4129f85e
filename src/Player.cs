/*
 * Bundles the components of one character's GameObject so other code can reach its camera, combat,
 * movement, network controller, skills and flight through one object, and exposes the pony data's
 * name and race as properties. The constructor looks up each component once and registers the
 * instance in the static Players or NPCs list according to the flag. Position reads and writes the
 * cached Transform, and flightMode falls back to Grounded when no PegasusFlying was fetched.
 */
using System.Collections.Generic;
using PNet;
using PNetC;

using LoE.Shared;
using Athena;
using UEx;
using UnityEngine;
using CGS.Unity;
public class Player
{
    public GameObject gameObject;
    public Transform trans;
    public MainCamera cam;
    public Combat combat;
    public CharacterController controller;
    public PositionRotationSynchronization positionRotationSynchronization;
    public NetworkCharacterController ncc;
    public Movement movement;
    public PonyData ponyData;
    public SkillBehaviour skill;
    public PegasusFlying pegasusFlying;
    public readonly bool isNPC;

    public Player(GameObject gameObject, bool isNPC = false)
    {
        if(gameObject == null)
        {
            // A null GameObject yields an empty instance with every field unset and no list
            // registration.
            return;
        }

        this.gameObject = gameObject;
        trans = gameObject.GetComponent<Transform>();
        cam = gameObject.GetComponent<MainCamera>();
        combat = gameObject.GetComponent<Combat>();
        controller = gameObject.GetComponent<CharacterController>();
        positionRotationSynchronization = gameObject.GetComponent<PositionRotationSynchronization>();
        ncc = gameObject.GetComponent<NetworkCharacterController>();
        movement = gameObject.GetComponent<Movement>();
        // race reads ponyData, so this assignment must come before the Pegasus check below.
        ponyData = ncc.ponyData;
        skill = gameObject.GetComponent<SkillBehaviour>();

        // Only Pegasus characters keep a PegasusFlying reference; for other races it stays null,
        // so flightMode reports Grounded and ignores writes.
        pegasusFlying = race == CharacterType.Pegasus ? gameObject.GetComponent<PegasusFlying>() : null;

        this.isNPC = isNPC;

        if (isNPC)
        {
            NPCs.Add(this);
        }
        else
        {
            Players.Add(this);
        }
    }

    public Vector3 position
    {
        get
        {
            return trans.position;
        }
        set
        {
            trans.position = value;
        }
    }

    public CharacterType race
    {
        get { return ponyData.race; }
        set { ponyData.race = value; }
    }

    public FlightMode flightMode
    {
        get
        {
            if (pegasusFlying != null)
            {
                return pegasusFlying.flightMode;
            }
            return FlightMode.Grounded;
        }

        set
        {
            if (pegasusFlying)
            {
                pegasusFlying.flightMode = value;
            }
        }
    }

    public string name
    {
        get
        {
            return ponyData.name;
        }
        set
        {
            ponyData.name = value;
        }
    }

    public ushort netId
    {
        get { return ncc.netview.viewID.guid; }
    }

    /// <summary>
    /// Built from a null GameObject, so all of its component fields start null.
    /// </summary>
    public static Player local = new Player(null, false);

    public static Dictionary<string, Player> ByName = new Dictionary<string, Player>();
    public static List<Player> Players = new List<Player>();
    public static List<Player> NPCs = new List<Player>();

    public T GetComponent<T>() where T:Component
    {
        return gameObject.GetComponent<T>();
    }

    public override string ToString()
    {
        return name;
    }
}
