// Stand-in for the application server that AppServerProxy talks to. The real one, with its providers,
// data and SQL, can't be had here: this one hosts IAppServerService over NetTcpBinding, prints each call
// with its arguments and computes every answer from them. An empty provider name or program code is
// refused with a FaultException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KactusClient.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        // Proveedores pedidos en esta sesion; AS_GetProviderNames los devuelve.
        readonly List<string> providers = new List<string>();

        static void Log(string call, params object[] args) =>
            Console.WriteLine(call + "(" + string.Join(", ", args.Select(Text)) + ")");

        static string Text(object value) =>
            value is object[] list ? "[" + string.Join(", ", list.Select(Text)) + "]" : value == null ? "null" : value.ToString();

        string Provider(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new FaultException("Proveedor vacio");
            if (!providers.Contains(name)) providers.Add(name);
            return name;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Provider(ProviderName);
            // Sin cambios no hay respuesta, y cuenta como un error.
            ErrorCount = Delta == null ? 1 : 0;
            OwnerData = ProviderName + ":" + Text(OwnerData);
            return Delta == null ? null : ProviderName + " aplico " + Text(Delta);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return Provider(ProviderName) + " '" + CommandText + "' " + Text(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            return Provider(ProviderName) + " recibio " + Data.Length + " " + Text(Data);
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            OwnerData = ProviderName + ":" + Text(OwnerData);
            return "Parametros de " + Provider(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            OwnerData = ProviderName + ":" + Text(OwnerData);
            return Provider(ProviderName) + " fila " + Text(Row) + " tipo " + RequestType;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = Provider(ProviderName) + " ejecuto '" + CommandText + "' con " + Text(Params);
            OwnerData = ProviderName + ":" + Text(OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN);
            string user = pDataIN != null && pDataIN.Length > 0 ? Text(pDataIN[0]) : "";
            pDataOUT = user == "" ? new object[0] : new object[] { "Usuario " + user };
            pStError = user == "" ? "Usuario vacio" : "";
            return user == "" ? 1 : 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", pDataIN);
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
            if (string.IsNullOrEmpty(pStCodProg)) throw new FaultException("Programa vacio");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)("/" + pStTipUsua + "/" + pStCodUsua + "/" + Text(p) + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN) => Log("AsignaEmpresa", pDataIN);

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", pDataIN);
            string sql = pDataIN.Length > 0 ? Text(pDataIN[0]) : "";
            pDataOUT = sql == "" ? new object[0] : new object[] { "Ejecutado: " + sql }.Concat(pDataIN.Skip(1)).ToArray();
            pStError = sql == "" ? "Sentencia vacia" : "";
            return sql == "" ? 1 : 0;
        }

        /// <summary>Opens the stand-in on address (net.tcp://host:port/service).</summary>
        public static ServiceHost Open(string address)
        {
            var host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "net.tcp://localhost:8523/KFdHforoWCF";
            using (Open(address))
            {
                Console.WriteLine("Servidor de prueba en " + address + "; Ctrl+C para terminar");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
