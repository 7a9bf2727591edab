namespace KactusDiscovery
{
    using System;
    using System.ServiceModel;

    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            // Security off: the server's binding must match. The first call connects, not
            // CreateChannel.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/");
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
