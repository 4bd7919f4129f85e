// Part of the PNet replacement: the names of the RPC modes the game scripts use with PNetU's views.
//
// A view RPC's mode is the engine's own enum, UnityEngine.RPCMode (NetworkView.RPC takes it). The scripts
// spell it three ways: UnityEngine.RPCMode.X, PNetU.RPCMode.X, and plain RPCMode.X in files that import
// both UnityEngine and PNetU. Two types named RPCMode imported by two using directives would make the
// plain name ambiguous, so the two other spellings are classes of constants of the engine's enum: one in
// PNetU, and one in the global namespace, which C# looks in before the imported namespaces.
namespace PNetU
{
    public static class RPCMode
    {
        public const UnityEngine.RPCMode Server = UnityEngine.RPCMode.Server;
        public const UnityEngine.RPCMode Others = UnityEngine.RPCMode.Others;
        public const UnityEngine.RPCMode OthersBuffered = UnityEngine.RPCMode.OthersBuffered;
        public const UnityEngine.RPCMode All = UnityEngine.RPCMode.All;
        public const UnityEngine.RPCMode AllBuffered = UnityEngine.RPCMode.AllBuffered;
    }
}

public static class RPCMode
{
    public const UnityEngine.RPCMode Server = UnityEngine.RPCMode.Server;
    public const UnityEngine.RPCMode Others = UnityEngine.RPCMode.Others;
    public const UnityEngine.RPCMode OthersBuffered = UnityEngine.RPCMode.OthersBuffered;
    public const UnityEngine.RPCMode All = UnityEngine.RPCMode.All;
    public const UnityEngine.RPCMode AllBuffered = UnityEngine.RPCMode.AllBuffered;
}
