// Replacement of PNet's DictionarySerializer<TKey, TValue>: a dictionary as an Int32 count followed by
// key, value pairs. Keys and values are plain values (numbers, bool, string) or INetSerializable objects.
using System;
using System.Collections.Generic;
using Lidgren.Network;

namespace PNet
{
    public class DictionarySerializer<TKey, TValue> : INetSerializable
    {
        public Dictionary<TKey, TValue> dictionary;

        public DictionarySerializer() { dictionary = new Dictionary<TKey, TValue>(); }
        public DictionarySerializer(Dictionary<TKey, TValue> dictionary) { this.dictionary = dictionary; }

        public void OnSerialize(NetOutgoingMessage message)
        {
            Dictionary<TKey, TValue> d = dictionary ?? new Dictionary<TKey, TValue>();
            message.Write(d.Count);
            foreach (KeyValuePair<TKey, TValue> pair in d)
            {
                PlainValues.Write(message, pair.Key, typeof(TKey));
                PlainValues.Write(message, pair.Value, typeof(TValue));
            }
        }

        public void OnDeserialize(NetIncomingMessage message)
        {
            int count = message.ReadInt32();
            if (count < 0 || count > message.RemainingBits)
                throw new InvalidOperationException("Bad dictionary length " + count);
            dictionary = new Dictionary<TKey, TValue>(count);
            for (int i = 0; i < count; i++)
            {
                TKey key = (TKey)PlainValues.Read(message, typeof(TKey));
                TValue value = (TValue)PlainValues.Read(message, typeof(TValue));
                dictionary[key] = value;
            }
        }
    }

    /// <summary>Reads and writes a value of a plain type with the matching NetBuffer call.</summary>
    static class PlainValues
    {
        public static void Write(NetOutgoingMessage m, object value, Type type)
        {
            if (type == typeof(int)) m.Write((int)value);
            else if (type == typeof(byte)) m.Write((byte)value);
            else if (type == typeof(short)) m.Write((short)value);
            else if (type == typeof(ushort)) m.Write((ushort)value);
            else if (type == typeof(uint)) m.Write((uint)value);
            else if (type == typeof(long)) m.Write((long)value);
            else if (type == typeof(float)) m.Write((float)value);
            else if (type == typeof(double)) m.Write((double)value);
            else if (type == typeof(bool)) m.Write((bool)value);
            else if (type == typeof(string)) m.Write((string)value);
            else if (type.IsEnum) Write(m, Convert.ChangeType(value, Enum.GetUnderlyingType(type)), Enum.GetUnderlyingType(type));
            else if (typeof(INetSerializable).IsAssignableFrom(type)) ((INetSerializable)value).OnSerialize(m);
            else throw new NotSupportedException("Cannot serialize " + type);
        }

        public static object Read(NetIncomingMessage m, Type type)
        {
            if (type == typeof(int)) return m.ReadInt32();
            if (type == typeof(byte)) return m.ReadByte();
            if (type == typeof(short)) return m.ReadInt16();
            if (type == typeof(ushort)) return m.ReadUInt16();
            if (type == typeof(uint)) return m.ReadUInt32();
            if (type == typeof(long)) return m.ReadInt64();
            if (type == typeof(float)) return m.ReadFloat();
            if (type == typeof(double)) return m.ReadDouble();
            if (type == typeof(bool)) return m.ReadBoolean();
            if (type == typeof(string)) return m.ReadString();
            if (type.IsEnum) return Enum.ToObject(type, Read(m, Enum.GetUnderlyingType(type)));
            if (typeof(INetSerializable).IsAssignableFrom(type))
            {
                INetSerializable value = (INetSerializable)Activator.CreateInstance(type);
                value.OnDeserialize(m);
                return value;
            }
            throw new NotSupportedException("Cannot deserialize " + type);
        }
    }
}
