// Stand-in of UnityEngine.RPCMode (engine stand-in, see README): who receives a network view's RPC. PNetU's
// NetworkView.RPC takes it (see stubs/PNet/PNetU/RPCMode.cs).
namespace UnityEngine
{
    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
}
