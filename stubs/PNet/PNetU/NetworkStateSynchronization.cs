// Replacement of PNetU's NetworkStateSynchronization: whether a view sends its stream.
namespace PNetU
{
    public enum NetworkStateSynchronization
    {
        /// <summary>The view sends no stream.</summary>
        Off,
        /// <summary>An owned view with a serialization method sends its stream several times a second.</summary>
        Unreliable,
    }
}
