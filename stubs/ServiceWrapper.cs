// Stand-in for the maker's discovery library, which can't be had: it only opens the channel to the
// application server at net.tcp://host:port/ followed by the contract's name.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            Stubs.KnownTypesBehavior.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
            ((IClientChannel)Channel).Open();
        }
    }
}
