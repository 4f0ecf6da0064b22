/*
 * Exposes a WCF service to COM clients. Each public method converts COM-style variant arguments to
 * the object[] shapes of IKSlCmselWCF, forwards the call on the channel held in com, and wraps
 * exceptions from the forwarded call in COMException. Set_Appserver must run first to create the
 * channel, and ProgramLogin should follow, because both record the server, service and login data
 * in fields that InicializaServer replays. When a call fails with a CommunicationException,
 * several methods call InicializaServer to build a new channel and log in again, then repeat the
 * call once. Dispose closes or aborts the channel held at that moment.
 */
using System;
using System.Runtime.InteropServices;

namespace KSlCmselBD
{
    /// <summary>
    /// The dual class interface, fixed CLSID and ProgID let COM clients create the object by name
    /// and call its members either late-bound or through the vtable.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("616FDE75-6440-4EAB-9DDE-FF0F4D019898")]
    [ProgId("KSlCmselBD.KSlCmsel")]
    public class KSlCmsel : IKSlCmsel, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Appended after the exception type name when a timeout or lost connection is reported, so
        /// the COM caller sees a fixed ask-to-log-in-again notice instead of the transport's own
        /// message.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Null until Set_Appserver runs. A forwarded call made earlier throws
        /// NullReferenceException inside the try, and the last catch clause turns it into a
        /// COMException.
        /// </summary>
        ServiceReference.IKSlCmselWCF com;
        /// <summary>
        /// Login input kept by ProgramLogin so that InicializaServer can log in again with the same
        /// data after a reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the output and error text of the replayed login; g_Txterror becomes the message
        /// of the COMException that InicializaServer throws when that login fails.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and service names saved by Set_Appserver so that InicializaServer can rebuild the
        /// channel.
        /// </summary>
        private string g_servidor;
        private string g_servicio;

        public KSlCmsel()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the saved names and logs in again with the saved data. The
        /// service contract requires a session, so a new channel starts without the earlier login.
        /// A ProgramLogin result of 1 means failure, including the connection and timeout cases
        /// that ProgramLogin itself converts to 1, and becomes a COMException carrying the error
        /// text.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string servidor, string servicio)
        {
            g_servidor = servidor;
            g_servicio = servicio;
            // Saves the names before creating the channel so that a later reconnect can repeat
            // this step; the wrapper's Channel becomes the proxy for every forwarded call.
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKSlCmselWCF>(servidor, servicio).Channel;
        }

        /// <summary>
        /// Forwards a set of updates. A null reply becomes DBNull.Value, so COM callers receive a
        /// null variant rather than an empty reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException is caught before CommunicationException because it derives from it.
            // In the reverse order, a fault reported by the service would trigger a reconnect
            // instead of being passed on with its message.
            try
            {
                var a = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (a == null)
                    return System.DBNull.Value;
                else
                    return a;
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error)
            {
                // On a lost connection, reconnects and logs in, then repeats the call once. This
                // retry runs inside the catch, so an exception from it is not handled by the
                // sibling catch clauses.
                InicializaServer();
                var a = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (a == null)
                    return System.DBNull.Value;
                else
                    return a;
            }
            catch (System.TimeoutException error)
            {
                // A timeout reconnects so the next call has a fresh session, but this call is not
                // repeated; the caller gets the type name followed by the fixed message.
                InicializaServer();
                throw new COMException(error.GetType().FullName + Message);
            }
            catch (Exception error) { throw new COMException(error.GetType().FullName + error.Message); }
        }


        /// <summary>
        /// Normalizes COM inputs before forwarding: a null CommandText becomes an empty string, and
        /// Params always reaches the service as an object[].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            // Example: a DBNull Params becomes "" here, is not an array below, and is sent as a
            // one-element array holding "".
            if (Params is DBNull)
                Params = "";
            object[] _Params;
            // An array argument is passed through as it is; any other value, including null, is
            // wrapped as the only element of a new array.
            if (Params is object[] && !(Params is DBNull))
                _Params = (object[])Params;
            else
            {
                _Params = new object[1];
                _Params[0] = Params;
            }
            try
            {
                object result;
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                // Params is reset to an empty string after the call, so whatever the service
                // writes back into _Params is not returned to the caller.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error)
            {
                InicializaServer();
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException error)
            {
                // Here a timeout is handled like a lost connection: reconnect, log in and repeat
                // the call once.
                InicializaServer();
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception error) { throw new COMException(error.GetType().FullName + error.Message); }
        }


        /// <summary>
        /// The cast happens before the try block, so a value that is neither DBNull nor an object[]
        /// raises InvalidCastException rather than a COMException. DBNull is sent as a one-element
        /// array holding an empty string.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _Data;
            if (!(Data is DBNull))
                _Data = (object[])Data;
            else
            {
                _Data = new object[1];
                _Data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, _Data);
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error)
            {
                // On a lost connection, reconnects and retries once; a timeout below is only
                // reported, without reconnecting.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _Data);

            }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + error.Message); }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error)
            {
                // Same reconnect-and-retry-once pattern; a timeout is reported with the fixed
                // message and no retry.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + error.Message); }
        }

        /// <summary>
        /// OwnerData is passed by reference, so a value the service sets in its reply comes back to
        /// the COM caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + error.Message); }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + error.Message); }
        }

        /// <summary>
        /// A lost connection here is reported with the transport's message, with no reconnect or
        /// retry.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error) { throw new COMException(error.Message); }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + error.Message); }
        }

        /// <summary>
        /// Stores the login data before casting, so it is saved for InicializaServer even if the
        /// cast fails. A value that is not an object[] throws InvalidCastException, which the last
        /// catch wraps.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] _p_data_in = (object[])p_data_in;
                object[] _p_data_out;
                System.Int32 result = com.ProgramLogin(_p_data_in, out _p_data_out, out p_txtError);
                p_data_out = _p_data_out;
                return result;
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error)
            {
                // Connection and timeout failures come back through the result instead of an
                // exception: 1, a boxed 0 as output and the exception message as error text.
                // InicializaServer relies on this to raise its own COMException.
                p_data_out = 0;
                p_txtError = error.Message;
                return 1;
            }
            catch (System.TimeoutException error)
            {
                p_data_out = 0;
                p_txtError = error.Message;
                return 1;
            }
            catch (Exception error) { throw new COMException(error.Message); }
        }

        /// <summary>
        /// DBNull input is sent as a one-element array holding an empty string. Any other non-array
        /// value fails the cast before the try and throws InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _pDataIN;
            if (pDataIN is DBNull)
            {
                _pDataIN = new object[1];
                _pDataIN[0] = "";
            }
            else
                _pDataIN = (object[])pDataIN;
            // No reconnect here: a lost connection or a timeout is reported as the exception type
            // name followed by the fixed message.
            try
            {
                object[] _pDataOUT;
                System.Int32 result = com.Generic(_pDataIN, out _pDataOUT);
                pDataOUT = _pDataOUT;
                return result;
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error) { throw new COMException(error.GetType().FullName + Message); }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + error.Message); }
        }


        /// <summary>
        /// Returns the server's date and time. Like the methods below it, this one reports failures
        /// without reconnecting and puts two spaces between the type name and the message.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + "  " + error.Message); }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + "  " + error.Message); }
        }


        /// <summary>
        /// The program array is cast inside the try, so a wrong type becomes a COMException; the
        /// service's output array is returned through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _pArrPrograma = (object[])pArrPrograma;
                object[] _pDataOUT;
                com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + "  " + error.Message); }
        }


        /// <summary>
        /// Returns the service's integer result unchanged; failures are reported without a
        /// reconnect.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                return com.GenerarRMT(_pDataIN);
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + "  " + error.Message); }
        }


        /// <summary>
        /// Casts and forwards the input, with the same no-reconnect error reporting as GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(_pDataIN);
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException error) { throw new COMException(error.GetType().FullName + "  " + Message); }
            catch (Exception error) { throw new COMException(error.GetType().FullName + "  " + error.Message); }
        }

        /// <summary>
        /// Returns the service's result code, and passes its output array and error text back
        /// through the out parameters.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                System.Int32 result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return result;
            }
            catch (System.ServiceModel.FaultException error) { throw new COMException(error.Message); }
            catch (System.ServiceModel.CommunicationException error)
            {
                // On a lost connection, reconnects, logs in and runs the same input once more.
                // pDataIN is cast again because the try block's locals are out of scope in the
                // catch.
                InicializaServer();
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                System.Int32 result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return result;
            }
            catch (System.TimeoutException error)
            {
                // A timeout reconnects for later calls but does not repeat this one; the caller
                // receives the fixed message.
                InicializaServer();
                throw new COMException(error.GetType().FullName + "  " + Message);
            }
            catch (System.Exception error) { throw new COMException(error.GetType().FullName + "  " + error.Message); }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Releases the current channel and does nothing when com is null. A faulted channel is
        /// aborted, because Close on a faulted WCF channel throws; a channel in any other state is
        /// closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((System.ServiceModel.IClientChannel)com).Abort();
                else
                    ((System.ServiceModel.IClientChannel)com).Close();
            }
        }
    }
}
