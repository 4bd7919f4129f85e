// Replacement of PNetC's ClientConfiguration: where the client connects (host and TCP port).
namespace PNetC
{
    public class ClientConfiguration
    {
        public ClientConfiguration(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; private set; }

        public int Port { get; private set; }
    }
}
