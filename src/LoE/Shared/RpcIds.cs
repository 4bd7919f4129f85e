namespace LoE.Shared
{
	// RPC ids shared with the server. Static RPCs from the server all land in one table
	// (NetworkMenu), so ReceiveRPCs and GlobalRPCs never share a value. Client-to-server ids live in
	// their own space: where a channel goes both ways it keeps one id (character list 1, chat 15,
	// group 20, trade 40, utility 210).

	/// <summary>Static RPCs from the server.</summary>
	public enum ReceiveRPCs : byte
	{
		LetCharacterSelect = 1,
		Error = 2,
		Announcement = 3,
		Rename = 4,
		Teleport = 5,
		TimeFromServer = 6,
		Journal = 7,
		BeginDialog = 10,
		SetDialogMessage = 11,
		SetDialogOptions = 12,
		EndDialog = 13,
		Chat = 15,
		Group = 20,
		Utility = 210,
	}

	/// <summary>Static RPCs from the server outside ReceiveRPCs; the first byte then picks a TradingType.</summary>
	public enum GlobalRPCs : byte
	{
		TradingSystem = 40,
	}

	/// <summary>Static RPCs from the client outside the literal ids; the first byte then picks a TradeMode.</summary>
	public enum NetIDGlobal : byte
	{
		Trade = 40,
	}

	public enum TradingType : byte
	{
		INCOMING_REQUEST = 1,
		FAILED = 2,
		REFRESH_TRADE = 3,
		TRADE_ENDED = 4,
	}

	public enum TradeMode : byte
	{
		Request = 1,
		Cancel = 2,
		Offer = 3,
		FirstReady = 4,
		FirstUnready = 5,
		SecondReady = 6,
		SecondUnready = 7,
	}

	/// <summary>
	/// Group is the channel id both ways; the rest are its first byte. From the client: 21 friend
	/// status, 30 join, 31 leave, 33 invite, 34 decline; from the server also the others.
	/// </summary>
	public enum GroupRPCs : byte
	{
		Group = 20,
		AddFriend = 21,
		CharNameStatus = 22,
		Party_Join = 30,
		Party_Leave = 31,
		Party_Owner = 32,
		Party_Invite = 33,
		Party_Decline = 34,
	}

	/// <summary>
	/// First byte of ReceiveRPCs.Utility; each answers the client's utility request (RPC 210) of the
	/// same number where there is one (55 get nav mesh, 57 find path).
	/// </summary>
	public enum UtilRPCs : byte
	{
		NavNode = 53,
		Nav = 55,
		NavPath = 57,
		Bound = 58,
		PBT = 60,
		PBTTypes = 61,
		ResoucePBT = 62,
	}

	/// <summary>Static RPC ids of client messages.</summary>
	public static class PacketType
	{
		/// <summary>Chat to the server: Byte ChatType, String text (a whisper puts the receiver before the text).</summary>
		public const byte ChatMessage = 15;
	}

	/// <summary>Shop view RPCs from the client (22 opens and 23 closes a shop).</summary>
	public static class NetworkRPC
	{
		public const byte SHOP_BUY = 24;
		public const byte SHOP_SELL = 25;
	}

	/// <summary>View RPCs of an item drop, to the client.</summary>
	public enum ItemDropRPCs : byte
	{
		ProcessInventory = 1,
	}

	/// <summary>View RPCs of an item drop, to the server.</summary>
	public enum ItemDropAcceptorRPCs : byte
	{
		TakeItem = 2,
	}
}
