// Replacement of PNet's INetSerializable: a value that writes itself into and reads itself from a message.
using Lidgren.Network;

namespace PNet
{
    public interface INetSerializable
    {
        void OnSerialize(NetOutgoingMessage message);
        void OnDeserialize(NetIncomingMessage message);
    }
}
