using System.Collections.Generic;
using Lidgren.Network;
using LoE;
using LoE.Shared;
using PNet;
using PNetU;
using UnityEngine;
using NetworkView = PNetU.NetworkView;

/// <summary>
/// Class required to send animation IDs over the network
/// </summary>
public class AnimationSynchronizer : MonoBehaviour
{
    private const byte DoAnimationRpcId = 202;
    private const byte HeadLookRpcId = 203;

    /// <summary>
    /// The behaviour that powers the movement animation
    /// </summary>
    public AnimationBehaviour AnimationBehaviour;

    public HeadLookController headLook;

    /// <summary>
    /// The nice and pretty PNetU wrapper that allows us to easily send and function protocols
    /// </summary>
    private NetworkView netView;

    public Vector3 HeadAim;

    private CharacterAnimation last;
    /// <summary>
    /// This is static, so the most recent registration replaces the table for every instance.
    /// </summary>
    public static Dictionary<string, EmoteData> emoteLookup;

    /// <summary>
    /// Serializes the vector position of the head to allow the target of the look to be updated
    /// </summary>
    private Vector3Serializer headSerializer;

    private void Awake()
    {
        last = CharacterAnimation.StandingStill;
        headSerializer = new Vector3Serializer(HeadAim);
        netView = GetComponent<NetworkView>();
        if (TwilightSparkle.IsSinglePlayer)
        {
            RegisterCommands();
        }
        else
        {
            // Once we've created the thing over the network, initialize it properly
            netView.OnFinishedCreation += RegisterCommands;
        }
    }

    private void RegisterCommands()
    {
        // Only the locally owned character registers commands, so the chat commands act on this
        // player alone.
        if (netView.IsMine || TwilightSparkle.IsSinglePlayer)
        {
            // Register the emote commands
            emoteLookup = EmoteData.GetAllDataViaEID();
            CommandHandler.Register("/e", true, cmd => SendEmote(cmd.args[0]));
            foreach (KeyValuePair<string, EmoteData> p in emoteLookup)
            {
                foreach (string alias in p.Value.AlternateCommands)
                    CommandHandler.RegisterAlias(alias, true, "/e " + p.Value.ECommandId);
            }
        }
    }

    public string SendEmote(string name)
    {
        EmoteData data;
        // Unknown emote names are ignored. The empty return gives nothing back to the caller.
        if (emoteLookup.TryGetValue(name, out data))
        {
            PlayAnimation(data.animation);
            // Unlike UpdateAnimation, this sends even when the animation matches the last one, so
            // the same emote can be repeated.
            netView.RPC(DoAnimationRpcId, RPCMode.Others, new IntSerializer((int) data.animation));
        }
        return string.Empty;
    }

    /// <summary>
    /// Sends the head aimer on the network
    /// </summary>
    internal void SendHeadAim()
    {
        headSerializer.vector3 = HeadAim;
        netView.RPC(HeadLookRpcId, RPCMode.Others, headSerializer);
    }

    /// <summary>
    /// Plays the animation if it changed and sends it to the other players
    /// </summary>
    /// <param name="animation">The animation to play</param>
    internal void UpdateAnimation(CharacterAnimation animation)
    {
        if (last == animation)
        {
            return;
        }
        PlayAnimation(animation);
        if (!TwilightSparkle.IsSinglePlayer)
        {
            // By this point PlayAnimation has already set last to the new animation, so this sends
            // the animation just played, not the previous one.
            netView.RPC(DoAnimationRpcId, RPCMode.Others, ASerializable<IntSerializer, int>.Instance.Update((int)last));
        }
    }

    internal void Death()
    {
        AnimationBehaviour.Death();
    }

    /// <summary>
    /// Gets called on client to do the looking at the vector
    /// </summary>
    [Rpc(HeadLookRpcId)]
    private void HeadLook(NetIncomingMessage msg)
    {
        // The owner already holds its own aim, so only remote copies apply the received vector.
        if (!netView.IsMine)
        {
            headSerializer.OnDeserialize(msg);
            headLook.headLookVector = headSerializer.vector3;
        }
    }

    [Rpc(DoAnimationRpcId)]
    private void DoAnimation(NetIncomingMessage msg)
    {
        PlayAnimation((CharacterAnimation)msg.ReadInt32());
    }

    /// <summary>
    /// Plays the animation on the sprite that is currently being used
    /// </summary>
    public void PlayAnimation(CharacterAnimation anim)
    {
        // Storing the animation here is what lets UpdateAnimation skip repeated requests,
        // including ones that arrive from the network.
        last = anim;
        this.AnimationBehaviour.PlayAnimation(last);
    }
}
