using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Makes the session channel to the application server: valueA is its host name, valueB its
    /// TCP port, and the service answers at the name of the contract.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
            this.Channel = factory.CreateChannel();
        }
    }
}
