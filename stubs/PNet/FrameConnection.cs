// Part of the PNet replacement: one TCP connection carrying Protocol frames, used by the client (PNetU.Net)
// and by the server stand-in. A background thread reads frames into a queue; Send writes a frame at once.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Lidgren.Network;

namespace PNet
{
    public sealed class FrameConnection
    {
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly object sendLock = new object();
        readonly BlockingCollection<NetIncomingMessage> received = new BlockingCollection<NetIncomingMessage>();
        Thread reader;
        volatile bool closed;
        volatile string closeReason;

        public FrameConnection(TcpClient connectedClient)
        {
            client = connectedClient;
            client.NoDelay = true;
            stream = client.GetStream();
        }

        public bool IsClosed { get { return closed; } }

        /// <summary>Why the connection closed (null while open).</summary>
        public string CloseReason { get { return closeReason; } }

        /// <summary>Starts reading frames in the background.</summary>
        public void Start()
        {
            reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            reader.Name = "PNet frame reader";
            reader.Start();
        }

        void ReadLoop()
        {
            try
            {
                while (!closed)
                {
                    NetIncomingMessage m = Protocol.ReadFrame(stream);
                    if (m == null)
                    {
                        MarkClosed("connection closed");
                        break;
                    }
                    received.Add(m);
                }
            }
            catch (Exception e)
            {
                MarkClosed(closed ? closeReason : "connection lost: " + e.Message);
            }
        }

        void MarkClosed(string reason)
        {
            if (closeReason == null) closeReason = reason;
            closed = true;
        }

        /// <summary>Sends one frame; a failure closes the connection.</summary>
        public void Send(NetOutgoingMessage message)
        {
            if (closed) return;
            try
            {
                lock (sendLock)
                    Protocol.WriteFrame(stream, message);
            }
            catch (Exception e)
            {
                Close("connection lost: " + e.Message);
            }
        }

        /// <summary>Takes the next received message, if any.</summary>
        public bool TryReceive(out NetIncomingMessage message)
        {
            if (received.TryTake(out message))
                return true;
            return false;
        }

        /// <summary>Waits up to timeoutMilliseconds for the next received message; null if none came.</summary>
        /// <summary>True when closed and every received message has been taken.</summary>
        public bool IsFinished { get { return closed && received.Count == 0; } }

        public void Close(string reason)
        {
            MarkClosed(reason);
            try { client.Close(); } catch (Exception) { }
        }
    }
}
