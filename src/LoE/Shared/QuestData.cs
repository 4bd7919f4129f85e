/*
 * Carries journal entries both ways, writing the count then each title and text, and rebuilding
 * the dictionary when read.
 */
using System.Collections.Generic;
using Lidgren.Network;
using PNet;

namespace LoE.Shared
{
	/// <summary>Journal entries by title. Wire: Int32 count, then String key and String text for each.</summary>
	public class QuestData : INetSerializable
	{
		public Dictionary<string, string> Journals = new Dictionary<string, string>();

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write(Journals.Count);
			foreach (KeyValuePair<string, string> journal in Journals)
			{
				message.Write(journal.Key);
				message.Write(journal.Value);
			}
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			int count = message.ReadInt32();
			// A fresh dictionary drops earlier entries; a title sent twice keeps its last text.
			Journals = new Dictionary<string, string>();
			// Reading stops once fewer than 64 bits remain, even if count asks for more.
			for (int i = 0; i < count && message.RemainingBits >= 64; i++)
				Journals[message.ReadString()] = message.ReadString();
		}
	}
}
