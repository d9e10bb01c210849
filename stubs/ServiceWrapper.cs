// Stand-in for the maker's discovery library, which can't be had: it only opens the channel to the
// application server at net.tcp://host:port/ followed by the contract's name.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <param name="valueA">The application server's host name.</param>
        /// <param name="valueB">The application server's port.</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Stubs.KnownTypesBehavior.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
            ((IClientChannel)Channel).Open();
        }
    }
}
