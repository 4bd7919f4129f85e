// Replacement of Lidgren.Network's NetIncomingMessage: a received message read bit by bit.
namespace Lidgren.Network
{
    public sealed class NetIncomingMessage : NetBuffer
    {
        /// <summary>A message over the first lengthBits bits of data, read from the start.</summary>
        public NetIncomingMessage(byte[] data, int lengthBits) : base(data, lengthBits) { }

        /// <summary>A message holding all the bits written to an outgoing message.</summary>
        public NetIncomingMessage(NetOutgoingMessage written) : base(written.ToArray(), written.LengthBits) { }
    }
}
