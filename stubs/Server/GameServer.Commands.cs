// Part of the server stand-in: the console's lines, which send any static or view RPC with typed
// arguments to players or make server objects for them, so that server-driven jobs can be run by hand.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Lidgren.Network;
using PNet;

namespace Server
{
    sealed partial class GameServer
    {
        public const string Help =
            "players                                    list the connected players\n" +
            "rpc <player> <rpc id> [args]               send a static RPC\n" +
            "view <player> <view id> <rpc id> [args]    send an RPC of a network view\n" +
            "remove <player> <view id> <reason>         remove a network view (reason 1: death)\n" +
            "spawn <player> <prefab> <view id> <x,y,z>  instantiate a prefab as a network view of the server\n" +
            "  <player>: player id, user or character name, or * for all\n" +
            "  args: b:byte u:uint16 h:int16 i:int32 f:float d:double o:bool s:string v:x,y,z (Vector3);\n" +
            "        quote a string with spaces: s:\"hello there\"\n" +
            "quit";

        void Command(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0) return;
            switch (words[0])
            {
                case "help":
                    server.Log(Help);
                    break;
                case "players":
                    foreach (Client c in clients)
                        server.Log(c.Id + ": " + c.Who + " in " + c.Room + (c.ViewId != 0 ? ", view " + c.ViewId : string.Empty));
                    if (clients.Count == 0) server.Log("no players");
                    break;
                case "rpc":
                case "view":
                    bool view = words[0] == "view";
                    int first = view ? 4 : 3;
                    if (words.Count < first) throw new FormatException("too few words; see help");
                    List<Client> to = Players(words[1]);
                    Raw args = Args(words, first);
                    NetOutgoingMessage message = view
                        ? Protocol.ViewRpc(ushort.Parse(words[2]), byte.Parse(words[3]), Protocol.Mode.Server, args)
                        : Protocol.StaticRpc(byte.Parse(words[2]), args);
                    foreach (Client c in to) c.Connection.Send(message);
                    server.Log("sent to " + to.Count + " player(s)");
                    break;
                case "remove":
                    if (words.Count < 4) throw new FormatException("too few words; see help");
                    List<Client> gone = Players(words[1]);
                    foreach (Client c in gone) c.Connection.Send(Protocol.RemoveView(ushort.Parse(words[2]), byte.Parse(words[3])));
                    server.Log("sent to " + gone.Count + " player(s)");
                    break;
                case "spawn":
                    if (words.Count < 5) throw new FormatException("too few words; see help");
                    List<Client> near = Players(words[1]);
                    string[] at = words[4].Split(',');
                    Protocol.InstantiateHeader header = new Protocol.InstantiateHeader { PrefabPath = words[2], ViewId = ushort.Parse(words[3]) };
                    for (int i = 0; i < 3; i++) header.Position[i] = float.Parse(at[i], CultureInfo.InvariantCulture);
                    foreach (Client c in near) c.Connection.Send(Protocol.Instantiate(header));
                    server.Log("sent to " + near.Count + " player(s)");
                    break;
                default:
                    server.Log("unknown command '" + words[0] + "'; see help");
                    break;
            }
        }

        List<Client> Players(string who)
        {
            List<Client> found = clients.FindAll(c => c.Id != 0 && (who == "*" || c.Id.ToString() == who
                || string.Equals(c.UserName, who, StringComparison.OrdinalIgnoreCase)
                || (c.Character != null && string.Equals(c.Character.Pony.name, who, StringComparison.OrdinalIgnoreCase))));
            if (found.Count == 0) throw new FormatException("no player " + who);
            return found;
        }

        static Raw Args(List<string> words, int first)
        {
            List<Action<NetOutgoingMessage>> writes = new List<Action<NetOutgoingMessage>>();
            CultureInfo inv = CultureInfo.InvariantCulture;
            for (int i = first; i < words.Count; i++)
            {
                string word = words[i];
                int colon = word.IndexOf(':');
                if (colon < 0) throw new FormatException("argument '" + word + "' has no type");
                string v = word.Substring(colon + 1);
                switch (word.Substring(0, colon))
                {
                    case "b": { byte x = byte.Parse(v); writes.Add(m => m.Write(x)); break; }
                    case "u": { ushort x = ushort.Parse(v); writes.Add(m => m.Write(x)); break; }
                    case "h": { short x = short.Parse(v); writes.Add(m => m.Write(x)); break; }
                    case "i": { int x = int.Parse(v); writes.Add(m => m.Write(x)); break; }
                    case "f": { float x = float.Parse(v, inv); writes.Add(m => m.Write(x)); break; }
                    case "d": { double x = double.Parse(v, inv); writes.Add(m => m.Write(x)); break; }
                    case "o": { bool x = bool.Parse(v); writes.Add(m => m.Write(x)); break; }
                    case "s": writes.Add(m => m.Write(v)); break;
                    case "v":
                    {
                        string[] p = v.Split(',');
                        float x = float.Parse(p[0], inv), y = float.Parse(p[1], inv), z = float.Parse(p[2], inv);
                        writes.Add(m => { m.Write(x); m.Write(y); m.Write(z); });
                        break;
                    }
                    default: throw new FormatException("unknown argument type in '" + word + "'");
                }
            }
            return new Raw(m => { foreach (Action<NetOutgoingMessage> w in writes) w(m); });
        }

        /// <summary>Words split at spaces; double quotes keep spaces inside a word and are dropped.</summary>
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line)
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (ch == ' ' && !quoted)
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
                else { word.Append(ch); any = true; }
            }
            if (any) words.Add(word.ToString());
            return words;
        }
    }
}
