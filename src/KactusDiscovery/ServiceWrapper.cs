using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal WCF hacia el servicio serviceName del servidor de aplicaciones serverAddress (net.tcp://host:puerto).
    /// NetTcpBinding lleva la sesion que pide el contrato (SessionMode.Required).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string serverAddress, string serviceName)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(serverAddress + "/" + serviceName));
            Channel = factory.CreateChannel();
        }
    }
}
