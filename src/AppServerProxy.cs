using System;
using System.Runtime.InteropServices;
using Midas;
using KactusClient.ServiceReference;
using KactusDiscovery;
namespace KactusClient
{
    /// <summary>
    /// COM clients reach this class through the dual class interface and ProgId. Changing the GUID,
    /// ProgId or member order breaks callers that are already registered or early-bound.
    /// </summary>
    [GuidAttribute("A89A0224-EE83-4CB2-8136-4874FA55C8BD"), ProgId("KFdHforoBD.KFdHforo")]
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisibleAttribute(true)]
    public class AppServerProxy : IAppServerProxy, IAppServer, IDisposable
    {
        /// <summary>
        /// This fixed text replaces the server's message when a timeout or communication error is
        /// turned into a COMException without retrying.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Stays null until Set_Appserver runs, so every member except Set_Appserver and Dispose
        /// needs Set_Appserver called first.
        /// </summary>
        private IAppServerService com = null;
        /// <summary>
        /// The last login data passed to ProgramLogin. InicializaServer replays it to log in again
        /// after a reconnect.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// g_valueA and g_valueB hold the arguments of the last Set_Appserver call so that
        /// InicializaServer can rebuild the channel with the same values.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// Builds a new channel and logs in again with the saved data. If ProgramLogin returns 1,
        /// the login error text is thrown as a COMException and the caller skips its retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // ProgramLogin overwrites g_data_in with the same value here, so the saved login data
            // does not change.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) throw new COMException(g_Txterror);
        }
        #region IAppServer Members
        /// <summary>
        /// A communication error causes one reconnect and one retry. An exception thrown by the
        /// retry is not caught here. A timeout reconnects but does not send the update again,
        /// because the server may already have applied it.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // COM callers get DBNull instead of a null reference when the service returns
                // nothing.
                if (obj == null) return DBNull.Value;
                else return obj;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Error de comunicaciones
                InicializaServer();
                // The update is sent a second time after reconnecting.
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null) return DBNull.Value;
                else return obj;
            }
            catch (System.TimeoutException Ex)
            {
                InicializaServer();
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Params may arrive as DBNull, a single value or an array. It is always sent as object[]
        /// and comes back as an empty string.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            // DBNull becomes "", and the else branch below then wraps it, so the service receives
            // new object[] { "" }.
            if (Params is System.DBNull) Params = "";
            object[] obj = null;
            if (Params is object[]) obj = ((object[])(Params));
            else
            {
                obj = new object[1];
                obj[0] = Params;
            }

            try
            {
                object obj2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj, ref OwnerData);
                // Params is reset whether or not the service changed obj, so parameter values the
                // service sends back never reach the caller.
                Params = "";
                return obj2;

            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Error de comunicaciones
                InicializaServer();
                object obj1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj, ref OwnerData);
                Params = "";
                return obj1;
            }
            catch (System.TimeoutException)
            {
                // A timeout also reconnects and retries, unlike AS_DataRequest and the other
                // reads.
                InicializaServer(); object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj, ref OwnerData);
                Params = "";
                return res;
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Data that is not DBNull must be an object[]. Any other type fails the cast before the
        /// try block and escapes as InvalidCastException, not COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] myData;
            // DBNull is sent as a one-element array holding "".
            if ((!(Data is System.DBNull)))
            { myData = ((object[])(Data)); }
            else { myData = new object[1]; myData[0] = ""; }

            try
            {

                return this.com.AS_DataRequest(ProviderName, myData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Error de comunicaciones
                InicializaServer(); return com.AS_DataRequest(ProviderName, myData);
            }
            catch (System.TimeoutException Ex)
            {
                // Only communication errors are retried. A timeout is reported with the fixed
                // inactivity message.
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Retried once after a reconnect on a communication error. A timeout is not retried.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Error de comunicaciones
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed through by reference in both the first call and the retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Error de comunicaciones
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Same policy here: one retry after a communication error, and a timeout is reported
        /// without retrying.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Error de comunicaciones
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Nothing is retried here. Communication errors are reported with the server's text and
        /// timeouts with the fixed message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.Message);
            }
            catch (System.TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }
        #endregion
        #region IAppServerProxy Members

        /// <summary>
        /// Returns the service's result code. On a communication error or timeout it returns 1 with
        /// the exception text instead of throwing. A FaultException and other errors, such as a
        /// non-array p_data_in failing the cast, are thrown as COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast, so even a login that fails is what InicializaServer
                // replays later.
                g_data_in = p_data_in;
                object[] pDataIn = (object[])p_data_in;
                object[] pDataOUT;
                int pInt = com.ProgramLogin(pDataIn, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return pInt;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                //Error de comunicaciones
                p_data_out = 0;
                // Returning 1 makes InicializaServer throw this text instead of retrying.
                p_txtError = Ex.Message;
                return 1;
            }
            catch (System.TimeoutException Ex)
            {
                p_data_out = 0;
                p_txtError = Ex.Message;
                return 1;
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.Message);
            }
        }

        /// <summary>
        /// DBNull is sent as new object[] { "" }. Any other non-array input fails the cast before
        /// the try block.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataIN2;
            if ((pDataIN is System.DBNull)) { pDataIN2 = new object[1]; pDataIN2[0] = ""; }
            else pDataIN2 = ((object[])(pDataIN));

            try
            {
                object[] obj;
                int pInt = this.com.Generic(pDataIN2, out obj);
                pDataOUT = obj;
                return pInt;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException Ex)
            {
                // Generic is never retried. Both kinds of connection failure are reported with the
                // fixed inactivity message.
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Communication errors and timeouts are reported with the type name, two spaces and the
        /// fixed message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Not retried. Every failure becomes a COMException.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. Otherwise the cast fails and is reported as a generic
        /// error.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pArrProg = ((object[])(pArrPrograma));
                object[] pDataOutTemp;

                // pDataOUT is set only when this call succeeds. Every failure path throws.
                this.com.BuscarPathProgramaArreglo(pArrProg, pStParams, pStTipUsua, pStCodUsua, out pDataOutTemp);
                pDataOUT = pDataOutTemp;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// pDataIN must be an object[]. Inside the try, a failed cast is reported as a generic
        /// COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataIN2 = ((object[])(pDataIN));
                return com.GenerarRMT(pDataIN2);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Same requirement for pDataIN here: it must be an object[].
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pDataIN2 = ((object[])(pDataIN));
                com.AsignaEmpresa(pDataIN2);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException Ex)
            {
                //Error de comunicaciones
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Retried once after reconnecting on a communication error, like AS_ApplyUpdates and
        /// AS_GetRecords. A timeout reconnects but does not run the statement again, because the
        /// server may already have run it.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataIN2 = ((object[])(pDataIN));
                object[] pDataOUT2;
                int pInt = this.com.EjecutarSQL(pDataIN2, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return pInt;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                //Error al ejecutar el metodo en el servidor
                throw new COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Error de comunicaciones
                InicializaServer();
                // The input is cast again because pDataIN2 from the try block is out of scope
                // inside the catch.
                object[] pDataIN2 = ((object[])(pDataIN));
                object[] pDataOUT2;
                int pInt = this.com.EjecutarSQL(pDataIN2, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return pInt;
            }
            catch (System.TimeoutException Ex)
            {
                InicializaServer();
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                //Error generico
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Aborts the previous channel once the new one is built, and does not log in. ProgramLogin
        /// must follow.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            //Lectura del WebService
            var wrapper = new ServiceWrapper<IAppServerService>(valueA, valueB);
            if (com != null) ((System.ServiceModel.IClientChannel)com).Abort();
            // Only the channel is kept. The wrapper object is not stored.
            com = wrapper.Channel;
        }
        #endregion
        private void OnChannelFaulted(object sender, EventArgs e){}
        /// <summary>
        /// A faulted channel is aborted because calling Close on it would throw. Any other state is
        /// closed normally.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                // This cast requires com to be a WCF client channel. wrapper.Channel supplies
                // one.
                if (((System.ServiceModel.IClientChannel)this.com).State == System.ServiceModel.CommunicationState.Faulted) ((System.ServiceModel.IClientChannel)this.com).Abort(); 
                else ((System.ServiceModel.IClientChannel)this.com).Close();
            }
        }       
    }
}
