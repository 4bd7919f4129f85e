using System;

namespace LoE.Shared
{
	/// <summary>
	/// Chat channels, one bit each so that filters can combine them. The channels a client sends
	/// (cast to a byte in the chat RPC) hold the low eight bits; System, Zone and Admin only arrive
	/// from the server or are shown locally.
	/// </summary>
	[Flags]
	public enum ChatType : ushort
	{
		None = 0,
		Global = 1,
		Local = 2,
		Herd = 4,
		Whisper = 8,
		Party = 16,
		SupportWhisper = 32,
		SupportAnnounce = 64,
		Yell = 128,
		System = 256,
		Zone = 512,
		Admin = 1024,
	}
}
