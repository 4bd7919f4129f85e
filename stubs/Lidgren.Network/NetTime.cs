// Replacement of Lidgren.Network's NetTime: the local network clock.
using System.Diagnostics;

namespace Lidgren.Network
{
    public static class NetTime
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>Seconds since this process started using the network library.</summary>
        public static double Now { get { return clock.Elapsed.TotalSeconds; } }

        /// <summary>
        /// Shared network clock minus Now: times in messages (WriteTime/ReadTime) are on the shared clock.
        /// 0 on the server, whose clock is the shared one; a client sets it when the server welcomes it.
        /// </summary>
        public static double ClockOffset { get; set; }
    }
}
