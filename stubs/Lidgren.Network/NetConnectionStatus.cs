// Replacement of Lidgren.Network's NetConnectionStatus: the states of a client's connection.
namespace Lidgren.Network
{
    public enum NetConnectionStatus
    {
        None,
        InitiatedConnect,
        Connected,
        Disconnecting,
        Disconnected,
    }
}
