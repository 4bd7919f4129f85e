// Stand-in of the game's servers: the login/data web server (LoginWeb) and the game server (GameServer).
// A game's server and its sign-in service are not rebuilt here: this is a plain stand-in, listening on
// localhost only, that lets the project's code run. It speaks the PNet replacement's protocol
// (PNet.Protocol) and sends the game's own shared types (LoE.Shared). Program.cs runs it as a console
// program; tests host it in-process with Start/Stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LoE.Shared;

namespace Server
{
    public sealed class StandIn
    {
        /// <summary>Where the log lines go (the console by default).</summary>
        public Action<string> Log = line => Console.WriteLine("[server] " + line);

        /// <summary>The accounts file (user;hash;access lines); by default accounts.txt beside the program.</summary>
        public string AccountsFile = Path.Combine(AppContext.BaseDirectory, "accounts.txt");

        /// <summary>The folder served as data/ and cutiemarks/; by default the repo's Assets/default.</summary>
        public string DataDirectory = FindDataDirectory();

        /// <summary>The game level a character enters the world in.</summary>
        public string Level = "Town";

        public int HttpPort { get; private set; }
        public int GamePort { get; private set; }

        internal readonly List<Account> Accounts = new List<Account>();
        /// <summary>Session key -> account, given out by the login and checked by the game server's hail.</summary>
        internal readonly Dictionary<string, Account> Sessions = new Dictionary<string, Account>();

        LoginWeb web;
        GameServer game;

        /// <summary>Starts both servers; a port of 0 takes a free one (see HttpPort and GamePort).</summary>
        public void Start(int httpPort, int gamePort)
        {
            LoadAccounts();
            GamePort = gamePort;
            game = new GameServer(this);
            GamePort = game.Start(gamePort);
            HttpPort = httpPort != 0 ? httpPort : FreePort();
            web = new LoginWeb(this);
            web.Start(HttpPort);
            Log("login and data web server on http://localhost:" + HttpPort + "/ (data from " + DataDirectory + ")");
            Log("game server on localhost:" + GamePort + ", game level " + Level);
        }

        public void Stop()
        {
            if (web != null) web.Stop();
            if (game != null) game.Stop();
            web = null;
            game = null;
        }

        /// <summary>Queues a console line for the game server (see GameServer.Command).</summary>
        public void Command(string line)
        {
            if (game != null) game.Enqueue(line);
        }

        void LoadAccounts()
        {
            Accounts.Clear();
            foreach (string raw in File.ReadAllLines(AccountsFile))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split(';');
                int access;
                if (parts.Length != 3 || !int.TryParse(parts[2].Trim(), out access))
                {
                    Log("accounts file: bad line '" + line + "'");
                    continue;
                }
                Accounts.Add(new Account { Name = parts[0].Trim(), PassHash = parts[1].Trim().ToLowerInvariant(), Access = access });
            }
        }

        internal Account FindAccount(string name)
        {
            lock (Accounts)
                return Accounts.Find(a => a.PassHash != null && string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static string FindDataDirectory()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "Assets", "default");
                    if (Directory.Exists(candidate)) return candidate;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "default");
        }
    }

    /// <summary>An account of the accounts file, with the characters saved on it while the server runs.</summary>
    sealed class Account
    {
        public string Name;
        public string PassHash;
        public int Access;
        public readonly List<Character> Characters = new List<Character>();
    }

    sealed class Character
    {
        public int Id;
        public PonyData Pony;
    }
}
