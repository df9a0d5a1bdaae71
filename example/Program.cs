// Does what a COM caller does: Set_Appserver, ProgramLogin, then each public member once, and Dispose.
// Usage: Example.exe [net.tcp://host:port] [service] [user]
using System;
using KactusClient;

class Program
{
    /// <summary>
    /// Text prints nested object arrays as bracketed, comma-joined lists, so new object[] { 1, new
    /// object[] { "a" } } prints as "[1, [a]]". A null prints as "null", and any other value uses
    /// its ToString.
    /// </summary>
    static string Text(object value) =>
        value is object[] list ? "[" + string.Join(", ", Array.ConvertAll(list, Text)) + "]" : value?.ToString() ?? "null";

    static void Main(string[] args)
    {
        string serverAddress = args.Length > 0 ? args[0] : "net.tcp://localhost:8523";
        string serviceName = args.Length > 1 ? args[1] : "KFdHforoWCF";
        string user = args.Length > 2 ? args[2] : "demo";
        using (var proxy = new AppServerProxy())
        {
            // Set_Appserver comes first because it names the server and the service. The tests
            // open the server on address + "/" + service for the same pair.
            proxy.Set_Appserver(serverAddress, serviceName);
            // ProgramLogin gives 0 when the user is accepted. The tests show the proxy repeats
            // this login by itself after it reconnects, so the login must come before the data
            // calls.
            int code = proxy.ProgramLogin(new object[] { user, "clave" }, out object dataOut, out string error);
            Console.WriteLine($"ProgramLogin: {code} {Text(dataOut)} '{error}'");

            // owner goes by ref into every provider call, and the server may replace it. Each
            // later line therefore prints the value returned by the call before it.
            object owner = "dueno", parameters = new object[] { user, 10 };
            object result = proxy.AS_GetRecords("dsEmpleados", -1, out int recsOut, 0, "select * from empleados where usuario = :usuario", ref parameters, ref owner);
            Console.WriteLine($"AS_GetRecords: {Text(result)}, RecsOut {recsOut}, Params '{parameters}'");
            // The tests show this write is not sent again if its answer is lost after the server
            // ran it.
            result = proxy.AS_ApplyUpdates("dsEmpleados", "cambio de " + user, 5, out int errorCount, ref owner);
            Console.WriteLine($"AS_ApplyUpdates: {Text(result)}, ErrorCount {errorCount}, OwnerData {owner}");
            Console.WriteLine($"AS_DataRequest: {Text(proxy.AS_DataRequest("dsEmpleados", new object[] { user }))}");
            Console.WriteLine($"AS_GetProviderNames: {Text(proxy.AS_GetProviderNames())}");
            Console.WriteLine($"AS_GetParams: {Text(proxy.AS_GetParams("dsNomina", ref owner))}, OwnerData {owner}");
            Console.WriteLine($"AS_RowRequest: {Text(proxy.AS_RowRequest("dsNomina", user, 1, ref owner))}, OwnerData {owner}");
            object execParams = user;
            proxy.AS_Execute("dsNomina", "recalcular", ref execParams, ref owner);
            Console.WriteLine($"AS_Execute: Params {execParams}, OwnerData {owner}");

            // Generic takes its input as an object array or as DBNull.Value.
            code = proxy.Generic(new object[] { "uno", user }, out dataOut);
            Console.WriteLine($"Generic: {code} {Text(dataOut)}");
            Console.WriteLine($"BuscarFechaServidor: {proxy.BuscarFechaServidor()}");
            proxy.ActualizarSalidas("NOM001");
            Console.WriteLine("ActualizarSalidas: hecho");
            proxy.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "/p", "A", user, out dataOut);
            Console.WriteLine($"BuscarPathProgramaArreglo: {Text(dataOut)}");
            Console.WriteLine($"GenerarRMT: {proxy.GenerarRMT(new object[] { user, "2026" })}");
            proxy.AsignaEmpresa(new object[] { "EMP01" });
            Console.WriteLine("AsignaEmpresa: hecho");
            // EjecutarSQL, like ProgramLogin, returns a code with error text. The tests show it is
            // not resent when its answer is lost.
            code = proxy.EjecutarSQL(new object[] { "update empleados set activo = :activo", 1 }, out dataOut, out error);
            Console.WriteLine($"EjecutarSQL: {code} {Text(dataOut)} '{error}'");
        }
    }
}
