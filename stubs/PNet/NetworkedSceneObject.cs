// Replacement of PNet's NetworkedSceneObject: a component placed in a scene (not instantiated by the
// server) that sends RPCs to the server about itself, described by its id, type, name and object data.
using Lidgren.Network;
using UnityEngine;

namespace PNet
{
    public class NetworkedSceneObject : MonoBehaviour
    {
        /// <summary>The object's id within its scene, set by the scene (0 when unset).</summary>
        public ushort NetworkID;

        /// <summary>What the server needs to know about this object (a level name, a shop id, ...).</summary>
        protected virtual string SerializeObjectData()
        {
            return string.Empty;
        }

        /// <summary>Sends RPC rpcId about this scene object to the server.</summary>
        protected void RPC(byte rpcId, params INetSerializable[] args)
        {
            Protocol.SceneObjectHeader header = new Protocol.SceneObjectHeader();
            header.SceneObjectId = NetworkID;
            header.TypeName = GetType().Name;
            header.ObjectName = name;
            header.ObjectData = SerializeObjectData() ?? string.Empty;
            header.RpcId = rpcId;
            NetOutgoingMessage message = Protocol.SceneObjectRpc(header, args);
            PNetU.Net.Send(message);
        }
    }
}
