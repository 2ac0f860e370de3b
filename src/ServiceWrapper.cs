using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a WCF session channel of contract T over net.tcp to net.tcp://{valueA}/{valueB}
    /// (valueA "host:port", valueB the service name).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
