// The server stand-in as a console program (see StandIn.cs):
//   dotnet run --project stubs/Server [-- --http 1031 --game 14000 --level Town --accounts FILE --data DIR]
// Each line on standard input is a console command (help lists them).
using System;
using System.Threading;

namespace Server
{
    static class Program
    {
        static int Main(string[] args)
        {
            StandIn server = new StandIn();
            int http = 1031, game = 14000;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--http": http = int.Parse(value); break;
                    case "--game": game = int.Parse(value); break;
                    case "--level": server.Level = value; break;
                    case "--accounts": server.AccountsFile = value; break;
                    case "--data": server.DataDirectory = value; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i] + "; options: --http PORT --game PORT --level NAME --accounts FILE --data DIR");
                        return 2;
                }
            }
            server.Start(http, game);
            server.Log("type help for the console's commands");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                server.Command(line);
            }
            // With standard input closed the server keeps running until it is stopped (Ctrl+C).
            if (line == null) Thread.Sleep(Timeout.Infinite);
            server.Stop();
            return 0;
        }
    }
}
