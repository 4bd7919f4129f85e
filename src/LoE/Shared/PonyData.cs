using Lidgren.Network;
using LoE.Data;
using PNet;
using UnityEngine;

namespace LoE.Shared
{
	/// <summary>
	/// A pony's looks. Colours are kept as Color32 (assignable from and readable as Color).
	/// Wire: String name, Byte race, Byte gender, Int16 Eye, Mane, Tail, Hoof, the five colours as
	/// four bytes RGBA each (body, eye, hair 0, hair 1, hoof), Single HornSize, BodySize, then the
	/// three cutie mark IDs as Int32 (0 for none), looked up in StaticData.CutieMarks when read.
	/// </summary>
	public class PonyData : INetSerializable
	{
		/// <summary>The room bounds positions are packed into until the server sends a room's own.</summary>
		public static readonly Bounds DefaultBounds = new Bounds(Vector3.zero, new Vector3(4096f, 2048f, 4096f));

		public string name = string.Empty;
		public CharacterType race;
		public Gender gender;
		public short Eye, Mane, Tail, Hoof;
		public Color32 bodyColor, eyeColor, hairColor0, hairColor1, hoofColor;
		public float HornSize = 1f;
		public float BodySize = 1f;
		public CutieMark[] CutieMarks = { Mark(0), Mark(0), Mark(0) };

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write(name);
			message.Write((byte)race);
			message.Write((byte)gender);
			message.Write(Eye);
			message.Write(Mane);
			message.Write(Tail);
			message.Write(Hoof);
			foreach (Color32 c in new[] { bodyColor, eyeColor, hairColor0, hairColor1, hoofColor })
			{
				message.Write(c.r);
				message.Write(c.g);
				message.Write(c.b);
				message.Write(c.a);
			}
			message.Write(HornSize);
			message.Write(BodySize);
			for (int i = 0; i < 3; i++)
				message.Write(CutieMarks != null && i < CutieMarks.Length && CutieMarks[i] != null ? CutieMarks[i].ID : 0);
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			name = message.ReadString();
			race = (CharacterType)message.ReadByte();
			gender = (Gender)message.ReadByte();
			Eye = message.ReadInt16();
			Mane = message.ReadInt16();
			Tail = message.ReadInt16();
			Hoof = message.ReadInt16();
			bodyColor = ReadColor(message);
			eyeColor = ReadColor(message);
			hairColor0 = ReadColor(message);
			hairColor1 = ReadColor(message);
			hoofColor = ReadColor(message);
			HornSize = message.ReadFloat();
			BodySize = message.ReadFloat();
			CutieMarks = new CutieMark[3];
			for (int i = 0; i < 3; i++)
				CutieMarks[i] = Mark(message.ReadInt32());
		}

		/// <summary>The mark of this ID in StaticData; a mark this client doesn't know keeps its ID, with no image.</summary>
		static CutieMark Mark(int id)
		{
			CutieMark mark;
			if (StaticData.CutieMarks == null || !StaticData.CutieMarks.TryGetValue(id, out mark))
				mark = new CutieMark(id, string.Empty, string.Empty, string.Empty);
			return mark;
		}

		static Color32 ReadColor(NetIncomingMessage message)
		{
			return new Color32(message.ReadByte(), message.ReadByte(), message.ReadByte(), message.ReadByte());
		}
	}
}
