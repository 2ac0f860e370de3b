using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a WCF session channel of contract T over net.tcp to net.tcp://{server}/{service}
    /// (server "host:port", service the service name).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string server, string service)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + server + "/" + service));
            Channel = factory.CreateChannel();
        }
    }
}
