// Replacement of PNet's RpcAttribute: marks a method void M(NetIncomingMessage) as the handler of RPC id.
using System;

namespace PNet
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class RpcAttribute : Attribute
    {
        public RpcAttribute(byte rpcId) { RpcId = rpcId; }

        public byte RpcId { get; private set; }
    }
}
