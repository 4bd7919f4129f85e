// RPC ids shared with the server, for files that import no LoE namespace.

/// <summary>View RPCs of a pickupable item, to the server.</summary>
public enum ItemRPCs : byte
{
	TakeItem = 2,
}

/// <summary>Static RPC ids of the client's debug tools.</summary>
public enum Rpcs : byte
{
	/// <summary>Behaviour tree editor requests; the first byte is a DebugRpcStatesCS.</summary>
	DebugRpcCS = 209,
}

public enum DebugRpcStatesCS : byte
{
	REQUESTRESOURCEFILES = 0,
	REQUESTPBTTYPES = 1,
	REQUESTPBT = 2,
	SAVEPBT = 3,
}
