// Replacement of PNetU's network view id (NetworkView.viewID): the view's number, sent as a UInt16.
using Lidgren.Network;
using PNet;

namespace PNetU
{
    public class NetworkViewId : INetSerializable
    {
        public ushort guid;

        public NetworkViewId() { }
        public NetworkViewId(ushort guid) { this.guid = guid; }

        public void OnSerialize(NetOutgoingMessage message) { message.Write(guid); }
        public void OnDeserialize(NetIncomingMessage message) { guid = message.ReadUInt16(); }

        public override string ToString() { return guid.ToString(); }
    }
}
