using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel;

        // servidor: host:puerto del servidor de aplicaciones; servicio: nombre del servicio.
        // El binding va en codigo: una DLL cargada por COM no lee archivo de configuracion propio.
        public ServiceWrapper(string servidor, string servicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            // This must come before CreateChannel, which opens the factory and fixes the
            // serializers from the description.
            TiposConocidosBehavior.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

    // Mono no entrega los ServiceKnownType de la operacion al serializador en las operaciones sincronas;
    // este behavior se los pasa para que los arreglos variantes de Delphi viajen dentro de parametros object.
    public class TiposConocidosBehavior : DataContractSerializerOperationBehavior
    {
        private OperationDescription g_operacion;

        public TiposConocidosBehavior(OperationDescription operacion) : base(operacion)
        {
            g_operacion = operacion;
        }

        /// <summary>
        /// The knownTypes passed in are dropped in favour of the operation's own list.
        /// </summary>
        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, g_operacion.KnownTypes);
        }

        public static void Aplicar(ContractDescription contrato)
        {
            foreach (OperationDescription operacion in contrato.Operations)
            {
                // Removing the default behavior first leaves a single serializer behavior on each
                // operation.
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new TiposConocidosBehavior(operacion));
            }
        }
    }
}
