// Replacement of PNet's value serializers (ByteSerializer, IntSerializer, ...), and of
// ASerializable<TSerializer, TValue>, whose static Instance is a reusable serializer for one value at a time.
using System;
using Lidgren.Network;

namespace PNet
{
    /// <summary>A serializer of one value. Instance.Update(v) sets the shared instance's Value and returns it.</summary>
    public abstract class ASerializable<TSerializer, TValue> : INetSerializable
        where TSerializer : ASerializable<TSerializer, TValue>, new()
    {
        public static readonly TSerializer Instance = new TSerializer();

        public TValue Value;

        public TSerializer Update(TValue value)
        {
            Value = value;
            return (TSerializer)this;
        }

        public abstract void OnSerialize(NetOutgoingMessage message);
        public abstract void OnDeserialize(NetIncomingMessage message);
    }

    public class ByteSerializer : ASerializable<ByteSerializer, byte>
    {
        public ByteSerializer() { }
        public ByteSerializer(byte value) { Value = value; }
        public override void OnSerialize(NetOutgoingMessage message) { message.Write(Value); }
        public override void OnDeserialize(NetIncomingMessage message) { Value = message.ReadByte(); }
    }

    public class IntSerializer : ASerializable<IntSerializer, int>
    {
        public IntSerializer() { }
        public IntSerializer(int value) { Value = value; }
        public override void OnSerialize(NetOutgoingMessage message) { message.Write(Value); }
        public override void OnDeserialize(NetIncomingMessage message) { Value = message.ReadInt32(); }
    }

    public class FloatSerializer : ASerializable<FloatSerializer, float>
    {
        public FloatSerializer() { }
        public FloatSerializer(float value) { Value = value; }
        public override void OnSerialize(NetOutgoingMessage message) { message.Write(Value); }
        public override void OnDeserialize(NetIncomingMessage message) { Value = message.ReadFloat(); }
    }

    public class BoolSerializer : ASerializable<BoolSerializer, bool>
    {
        public BoolSerializer() { }
        public BoolSerializer(bool value) { Value = value; }
        public override void OnSerialize(NetOutgoingMessage message) { message.Write(Value); }
        public override void OnDeserialize(NetIncomingMessage message) { Value = message.ReadBoolean(); }
    }

    /// <summary>A string as NetBuffer writes it (Int32 UTF-8 byte count, then the bytes).</summary>
    public class StringSerializer : ASerializable<StringSerializer, string>
    {
        public StringSerializer() { }
        public StringSerializer(string value) { Value = value; }
        public override void OnSerialize(NetOutgoingMessage message) { message.Write(Value); }
        public override void OnDeserialize(NetIncomingMessage message) { Value = message.ReadString(); }
    }

    /// <summary>Int32 byte count, then the bytes (null is written as empty).</summary>
    public class ByteArraySerializer : ASerializable<ByteArraySerializer, byte[]>
    {
        public ByteArraySerializer() { }
        public ByteArraySerializer(byte[] value) { Value = value; }

        public override void OnSerialize(NetOutgoingMessage message)
        {
            byte[] bytes = Value ?? new byte[0];
            message.Write(bytes.Length);
            message.Write(bytes);
        }

        public override void OnDeserialize(NetIncomingMessage message)
        {
            Value = message.ReadBytes(message.ReadInt32());
        }
    }

    /// <summary>
    /// An array of serializable objects: Int32 count, then for each element a presence bit and,
    /// when present, the element itself.
    /// </summary>
    public class ObjectArraySerializer<T> : INetSerializable where T : INetSerializable, new()
    {
        public T[] items;

        public ObjectArraySerializer() { items = new T[0]; }
        public ObjectArraySerializer(T[] items) { this.items = items; }

        public void OnSerialize(NetOutgoingMessage message)
        {
            T[] array = items ?? new T[0];
            message.Write(array.Length);
            foreach (T item in array)
            {
                message.Write(item != null);
                if (item != null)
                    item.OnSerialize(message);
            }
        }

        public void OnDeserialize(NetIncomingMessage message)
        {
            int count = message.ReadInt32();
            if (count < 0 || count > message.RemainingBits)
                throw new InvalidOperationException("Bad array length " + count);
            items = new T[count];
            for (int i = 0; i < count; i++)
            {
                if (!message.ReadBoolean())
                    continue;
                T item = new T();
                item.OnDeserialize(message);
                items[i] = item;
            }
        }
    }
}
