// Plain stand-in for Kactus's application server, which can't be had here: it serves the
// IKSlCmselWCF contract over net.tcp on this machine and answers from the request and the
// state it keeps in memory, so that KSlCmsel, its example and its tests have a server to reach.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KSlCmselBD.ServiceReference;

namespace KSlCmselWCF
{
    public class Program
    {
        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KSlCmselWCF));
            var endpoint = host.AddServiceEndpoint(typeof(IKSlCmselWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/KSlCmselWCF");
            KactusDiscovery.TiposConocidosBehavior.Aplicar(endpoint.Contract);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("KSlCmselWCF en net.tcp://localhost:" + args[0] + "/KSlCmselWCF");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KSlCmselWCF : IKSlCmselWCF
    {
        // Los proveedores viven mientras viva el proceso, como en una base de datos.
        static Dictionary<string, List<object>> g_proveedores = new Dictionary<string, List<object>>();
        static Dictionary<string, object> g_params = new Dictionary<string, object>();
        static List<string> g_salidas = new List<string>();
        private string g_usuario;
        private object g_empresa;

        void ValidarSesion()
        {
            if (g_usuario == null)
                throw new FaultException("La sesion no ha iniciado: llame primero ProgramLogin");
        }

        List<object> Proveedor(string ProviderName)
        {
            ValidarSesion();
            if (!g_proveedores.ContainsKey(ProviderName))
                throw new FaultException("El proveedor " + ProviderName + " no existe");
            return g_proveedores[ProviderName];
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            lock (g_proveedores)
            {
                if (!g_proveedores.ContainsKey(ProviderName))
                    g_proveedores[ProviderName] = new List<object>();
                g_proveedores[ProviderName].Add(Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (g_proveedores)
            {
                List<object> filas = Proveedor(ProviderName);
                g_params[ProviderName] = Params;
                object[] result = filas.GetRange(0, Count < 0 ? filas.Count : Math.Min(Count, filas.Count)).ToArray();
                RecsOut = result.Length;
                return result;
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            lock (g_proveedores)
                Proveedor(ProviderName);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            lock (g_proveedores)
                return string.Join(",", g_proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (g_proveedores)
            {
                Proveedor(ProviderName);
                return g_params.ContainsKey(ProviderName) ? g_params[ProviderName] : null;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            lock (g_proveedores)
                return Proveedor(ProviderName)[Convert.ToInt32(Row)];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (g_proveedores)
            {
                Proveedor(ProviderName);
                g_params[ProviderName] = Params;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario no valido";
                return 1;
            }
            g_usuario = (string)pDataIN[0];
            pDataOUT = new object[] { g_usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidarSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            lock (g_salidas)
                g_salidas.Add(g_usuario + " " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
                pDataOUT[i] = pArrPrograma[i] + ".exe " + pStParams;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            g_empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            pDataOUT = null;
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "La sentencia SQL esta vacia";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0], g_empresa };
            pStError = "";
            return 0;
        }
    }
}
