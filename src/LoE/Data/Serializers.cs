using Lidgren.Network;
using PNet;

namespace LoE.Data
{
	/// <summary>View RPC ids that skills use.</summary>
	public static class PRpc
	{
		public const byte PerformMagic = 61;
	}

	/// <summary>An Int32 argument; PInt.Instance.Update(v) reuses one instance.</summary>
	public class PInt : ASerializable<PInt, int>
	{
		public override void OnSerialize(NetOutgoingMessage message) { message.Write(Value); }
		public override void OnDeserialize(NetIncomingMessage message) { Value = message.ReadInt32(); }
	}

	/// <summary>A network time (local NetTime seconds), written with WriteTime in low precision.</summary>
	public class PTime : ASerializable<PTime, double>
	{
		public override void OnSerialize(NetOutgoingMessage message) { message.WriteTime(Value, false); }
		public override void OnDeserialize(NetIncomingMessage message) { Value = message.ReadTime(false); }
	}
}
