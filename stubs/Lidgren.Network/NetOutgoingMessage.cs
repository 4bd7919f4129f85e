// Replacement of Lidgren.Network's NetOutgoingMessage: a message being written bit by bit.
namespace Lidgren.Network
{
    public sealed class NetOutgoingMessage : NetBuffer
    {
        public NetOutgoingMessage() : base(new byte[16], 0) { }

        /// <summary>A message with room for initialCapacity bytes before it grows.</summary>
        public NetOutgoingMessage(int initialCapacity) : base(new byte[initialCapacity > 0 ? initialCapacity : 16], 0) { }
    }
}
