// Replacement of PNetU's Vector3Serializer: a Vector3 as three Floats (x, y, z).
using Lidgren.Network;
using PNet;
using UnityEngine;

namespace PNetU
{
    public class Vector3Serializer : INetSerializable
    {
        public Vector3 vector3;

        public Vector3Serializer() { }
        public Vector3Serializer(Vector3 vector3) { this.vector3 = vector3; }

        public void OnSerialize(NetOutgoingMessage message)
        {
            message.Write(vector3.x);
            message.Write(vector3.y);
            message.Write(vector3.z);
        }

        public void OnDeserialize(NetIncomingMessage message)
        {
            vector3 = Deserialize(message);
        }

        public static Vector3 Deserialize(NetIncomingMessage message)
        {
            float x = message.ReadFloat();
            float y = message.ReadFloat();
            float z = message.ReadFloat();
            return new Vector3(x, y, z);
        }
    }
}
