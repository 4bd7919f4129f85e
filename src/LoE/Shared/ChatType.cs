using System;

namespace LoE.Shared
{
	/// <summary>
	/// Chat channels, each with a bit of its own so that filters can combine them. The channels a
	/// client sends (cast to a byte in the chat RPC) hold the low eight bits; System, Zone and Admin
	/// only arrive from the server or are shown locally. No chat tab lists Admin, SupportWhisper or
	/// SupportAnnounce, so each also holds a bit that every tab shows (Whisper within the low eight
	/// bits, System for Admin), and the chat window shows them as System lines.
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
		SupportWhisper = 32 | Whisper,
		SupportAnnounce = 64 | Whisper,
		Yell = 128,
		System = 256,
		Zone = 512,
		Admin = 1024 | System,
	}
}
