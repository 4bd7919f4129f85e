using System.Collections.Generic;
using Lidgren.Network;
using PNet;

namespace LoE.Shared
{
	/// <summary>
	/// A request to trade from one player to another. Two requests are equal when their players and
	/// names are, so a failure the server sends back matches the request it is about.
	/// Wire: UInt16 FromPlayerId, UInt16 ToPlayerId, String FromName, String ToName.
	/// </summary>
	public class TradingRequest : INetSerializable
	{
		public ushort FromPlayerId;
		public ushort ToPlayerId;
		public string FromName = string.Empty;
		public string ToName = string.Empty;

		public TradingRequest() { }

		public TradingRequest(NetIncomingMessage message)
		{
			OnDeserialize(message);
		}

		/// <summary>The same request the other way round: accepting a request sends this back.</summary>
		public TradingRequest Reversed
		{
			get { return new TradingRequest { FromPlayerId = ToPlayerId, ToPlayerId = FromPlayerId, FromName = ToName, ToName = FromName }; }
		}

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write(FromPlayerId);
			message.Write(ToPlayerId);
			message.Write(FromName);
			message.Write(ToName);
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			FromPlayerId = message.ReadUInt16();
			ToPlayerId = message.ReadUInt16();
			FromName = message.ReadString();
			ToName = message.ReadString();
		}

		public override string ToString()
		{
			return FromName + " (" + FromPlayerId + ") to " + ToName + " (" + ToPlayerId + ")";
		}

		public override bool Equals(object obj)
		{
			var other = obj as TradingRequest;
			return (object)other != null && other.FromPlayerId == FromPlayerId && other.ToPlayerId == ToPlayerId
				&& other.FromName == FromName && other.ToName == ToName;
		}

		public override int GetHashCode()
		{
			return (FromPlayerId << 16 | ToPlayerId) ^ (FromName ?? string.Empty).GetHashCode() ^ (ToName ?? string.Empty).GetHashCode();
		}

		public static bool operator ==(TradingRequest a, TradingRequest b)
		{
			return (object)a == null ? (object)b == null : a.Equals(b);
		}

		public static bool operator !=(TradingRequest a, TradingRequest b)
		{
			return !(a == b);
		}
	}

	/// <summary>Items put into (or, with a negative amount, taken out of) a trade. Wire: the InventoryItem.</summary>
	public class TradingOffer : INetSerializable
	{
		public InventoryItem InvItem;

		public TradingOffer() { InvItem = new InventoryItem(); }

		public TradingOffer(InventoryItem item) { InvItem = item; }

		public void OnSerialize(NetOutgoingMessage message) { InvItem.OnSerialize(message); }

		public void OnDeserialize(NetIncomingMessage message)
		{
			InvItem = new InventoryItem();
			InvItem.OnDeserialize(message);
		}
	}

	/// <summary>
	/// The state of a running trade as the server sends it.
	/// Wire: UInt16 FirstPlayerId, UInt16 SecondPlayerId, five bools (FirstPlayerReady,
	/// SecondPlayerReady, FirstPlayerReadyFinal, SecondPlayerReadyFinal, Finished), then each
	/// player's offered items as Int32 count and the InventoryItems.
	/// </summary>
	public class TradeInProgress : INetSerializable
	{
		public ushort FirstPlayerId, SecondPlayerId;
		public bool FirstPlayerReady, SecondPlayerReady, FirstPlayerReadyFinal, SecondPlayerReadyFinal, Finished;
		public List<InventoryItem> FirstPlayerItems = new List<InventoryItem>();
		public List<InventoryItem> SecondPlayerItems = new List<InventoryItem>();

		public TradeInProgress() { }

		public TradeInProgress(NetIncomingMessage message)
		{
			OnDeserialize(message);
		}

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write(FirstPlayerId);
			message.Write(SecondPlayerId);
			message.Write(FirstPlayerReady);
			message.Write(SecondPlayerReady);
			message.Write(FirstPlayerReadyFinal);
			message.Write(SecondPlayerReadyFinal);
			message.Write(Finished);
			WriteItems(message, FirstPlayerItems);
			WriteItems(message, SecondPlayerItems);
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			FirstPlayerId = message.ReadUInt16();
			SecondPlayerId = message.ReadUInt16();
			FirstPlayerReady = message.ReadBoolean();
			SecondPlayerReady = message.ReadBoolean();
			FirstPlayerReadyFinal = message.ReadBoolean();
			SecondPlayerReadyFinal = message.ReadBoolean();
			Finished = message.ReadBoolean();
			FirstPlayerItems = ReadItems(message);
			SecondPlayerItems = ReadItems(message);
		}

		static void WriteItems(NetOutgoingMessage message, List<InventoryItem> items)
		{
			message.Write(items.Count);
			foreach (InventoryItem item in items)
				item.OnSerialize(message);
		}

		static List<InventoryItem> ReadItems(NetIncomingMessage message)
		{
			int count = message.ReadInt32();
			var items = new List<InventoryItem>();
			for (int i = 0; i < count && message.RemainingBits >= 64; i++)
			{
				var item = new InventoryItem();
				item.OnDeserialize(message);
				items.Add(item);
			}
			return items;
		}
	}
}
