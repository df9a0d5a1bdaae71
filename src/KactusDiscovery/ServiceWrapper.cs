using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal WCF hacia el servicio valueB del servidor de aplicaciones valueA (net.tcp://host:puerto).
    /// NetTcpBinding lleva la sesion que pide el contrato (SessionMode.Required).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
