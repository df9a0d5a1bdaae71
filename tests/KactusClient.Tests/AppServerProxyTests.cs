/*
 * Each test opens AppServerService on a fixed local address and points a new AppServerProxy at it.
 * It captures the server's printed calls by sending Console.Out into Log, and Calls searches those
 * lines to count and check what reached the server. Restart replaces the host to break the proxy's
 * channel. Log.Drop cuts the connection after the server has run a chosen call. Together they
 * check reconnection, the repeated login, and which calls are retried. Dispose aborts the host so
 * the next test can open the same port.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text.RegularExpressions;
using AppServer;
using KactusClient;
using Xunit;

// Each test hosts the stand-in server on localhost and goes through a real AppServerProxy.
// The stand-in prints every call it gets; the tests read those lines from Console.Out.
public class AppServerProxyTests : IDisposable
{
    /// <summary>
    /// Every test instance uses port 8611, so the host from one test must be released before the
    /// next one opens.
    /// </summary>
    const string Server = "net.tcp://localhost:8611", Service = "KFdHforoWCF";
    /// <summary>
    /// This field initializer runs before the constructor, so the server is listening before
    /// Set_Appserver is called.
    /// </summary>
    ServiceHost host = AppServerService.Open(Server + "/" + Service);
    const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    readonly Log log = new Log();
    readonly AppServerProxy proxy = new AppServerProxy();

    public AppServerProxyTests()
    {
        // Console.Out is redirected before any call so that the server's Console.WriteLine lines,
        // written in this same process, land in log.
        Console.SetOut(log);
        proxy.Set_Appserver(Server, Service);
    }

    /// <summary>
    /// Abort shuts the host down at once, without waiting for the proxy's open session to close.
    /// </summary>
    public void Dispose() => host.Abort();

    int Login(string user) => proxy.ProgramLogin(new object[] { user, "clave" }, out _, out _);

    // The server stops and a new one opens on the same address: the proxy's channel is broken.
    void Restart()
    {
        // The new host has no sessions and an empty providers list. The proxy's channel still
        // points at the closed host.
        host.Close();
        host = AppServerService.Open(Server + "/" + Service);
    }

    // The stand-in's printed lines. When it prints the call named in Drop, its connection is cut:
    // the server runs the call, and its answer never reaches the proxy.
    class Log : StringWriter
    {
        /// <summary>
        /// Drop is one-shot: it is cleared on the first match, so only one call has its answer cut.
        /// </summary>
        public string Drop;
        public override void WriteLine(string value)
        {
            base.WriteLine(value);
            // This runs inside the service operation that printed the line, so
            // OperationContext.Current is that call's server context. The operation body still
            // runs after the abort, but its reply has no channel to go back on.
            if (Drop != null && value.StartsWith(Drop + "(")) { Drop = null; OperationContext.Current.Channel.Abort(); }
        }
    }

    /// <summary>
    /// The pattern is anchored per line and matches lines that start with the name and "(", such as
    /// "ProgramLogin(ana, clave)". TrimEnd strips the \r that $ leaves before \n.
    /// </summary>
    string[] Calls(string name) =>
        Regex.Matches(log.ToString(), "^" + name + @"\(.*$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Value.TrimEnd('\r')).ToArray();

    [Fact]
    public void ConnectsAndSignsIn()
    {
        Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana", "clave" }, out object dataOut, out string error));
        Assert.Equal(new object[] { "Usuario ana" }, dataOut);
        Assert.Equal("", error);
    }

    [Fact]
    public void GetRecordsSendsParamsAsArrayAndResetsThem()
    {
        object owner = "o", parameters = DBNull.Value;
        // The DBNull parameters reach the server as a one-element array holding an empty string.
        // Text prints that as "[]" while Length gives RecsOut 1. The logged CommandText is empty
        // rather than "null", so the proxy sent "" for null.
        Assert.Equal("dsA '' []", proxy.AS_GetRecords("dsA", -1, out int recsOut, 0, null, ref parameters, ref owner));
        Assert.Equal(1, recsOut);
        Assert.Equal("", parameters);
        Assert.Equal("AS_GetRecords(dsA, -1, 0, , [], o)", Calls("AS_GetRecords")[0]);

        // A single value is wrapped in a one-element array: 7 becomes [7], with RecsOut 1.
        parameters = 7;
        Assert.Equal("dsA 'sel' [7]", proxy.AS_GetRecords("dsA", -1, out recsOut, 0, "sel", ref parameters, ref owner));
        Assert.Equal(1, recsOut);

        // An array goes through as it is: two elements give RecsOut 2.
        parameters = new object[] { 1, "b" };
        Assert.Equal("dsA 'sel' [1, b]", proxy.AS_GetRecords("dsA", -1, out recsOut, 0, "sel", ref parameters, ref owner));
        Assert.Equal(2, recsOut);
        Assert.Equal("", parameters);
    }

    [Fact]
    public void ApplyUpdatesReturnsErrorCountOwnerDataAndDBNullForNoAnswer()
    {
        object owner = "o";
        Assert.Equal("dsA aplico d1", proxy.AS_ApplyUpdates("dsA", "d1", 5, out int errorCount, ref owner));
        Assert.Equal(0, errorCount);
        Assert.Equal("dsA:o", owner);

        Assert.Equal(DBNull.Value, proxy.AS_ApplyUpdates("dsA", null, 5, out errorCount, ref owner));
        Assert.Equal(1, errorCount);
    }

    [Fact]
    public void OtherProviderCallsForwardArgumentsAndRefValues()
    {
        Assert.Equal("dsA recibio 2 [x, 2]", proxy.AS_DataRequest("dsA", new object[] { "x", 2 }));
        // DBNull Data arrives as one empty element, hence "recibio 1 []".
        Assert.Equal("dsA recibio 1 []", proxy.AS_DataRequest("dsA", DBNull.Value));
        object owner = "o";
        Assert.Equal("Parametros de dsB", proxy.AS_GetParams("dsB", ref owner));
        Assert.Equal("dsB:o", owner);
        // Names are gathered per server session in the order first requested: dsA from the
        // AS_DataRequest calls, then dsB from AS_GetParams.
        Assert.Equal("dsA,dsB", proxy.AS_GetProviderNames());
        Assert.Equal("dsC fila 4 tipo 2", proxy.AS_RowRequest("dsC", 4, 2, ref owner));
        // Each call puts its provider in front of owner: "o" becomes "dsB:o", then "dsC:dsB:o".
        Assert.Equal("dsC:dsB:o", owner);
        object parameters = "p";
        proxy.AS_Execute("dsD", "cmd", ref parameters, ref owner);
        Assert.Equal("dsD ejecuto 'cmd' con p", parameters);
        Assert.Equal("dsD:dsC:dsB:o", owner);
    }

    [Fact]
    public void GenericSendsArrayOrDBNullAsArray()
    {
        Assert.Equal(2, proxy.Generic(new object[] { "a", 1 }, out object dataOut));
        Assert.Equal(new object[] { 1, "a" }, dataOut);
        Assert.Equal(1, proxy.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
    }

    [Fact]
    public void BuscarFechaServidorReturnsServerDate()
    {
        // The one-minute margin either way allows for time spent between the server's DateTime.Now
        // and the test's.
        Assert.InRange(proxy.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ProgramCallsReachServer()
    {
        proxy.ActualizarSalidas("NOM001");
        proxy.BuscarPathProgramaArreglo(new object[] { "NOM001" }, "-p", "A", "ana", out object dataOut);
        Assert.Equal(new object[] { "/A/ana/NOM001 -p" }, dataOut);
        Assert.Equal(2, proxy.GenerarRMT(new object[] { "ana", 2026 }));
        proxy.AsignaEmpresa(new object[] { "EMP01" });
        // The void calls return nothing, so the printed lines show that each reached the server
        // exactly once.
        Assert.Equal(new[] { "ActualizarSalidas(NOM001)" }, Calls("ActualizarSalidas"));
        Assert.Equal(new[] { "AsignaEmpresa(EMP01)" }, Calls("AsignaEmpresa"));
    }

    [Fact]
    public void EjecutarSQLReturnsOutputAndErrorText()
    {
        Assert.Equal(0, proxy.EjecutarSQL(new object[] { "update t set a = :a", 1 }, out object dataOut, out string error));
        Assert.Equal(new object[] { "Ejecutado: update t set a = :a", 1 }, dataOut);
        Assert.Equal("", error);
        Assert.Equal(1, proxy.EjecutarSQL(new object[] { "" }, out dataOut, out error));
        Assert.Equal("Sentencia vacia", error);
    }

    [Fact]
    public void ServerFaultBecomesComExceptionWithItsReason()
    {
        object owner = "o", parameters = "p";
        // The server's FaultException reason becomes the Message of the COMException.
        Assert.Equal("Proveedor vacio", Assert.Throws<COMException>(() => proxy.AS_GetRecords("", 1, out _, 0, "", ref parameters, ref owner)).Message);
        Assert.Equal("Proveedor vacio", Assert.Throws<COMException>(() => proxy.AS_DataRequest("", DBNull.Value)).Message);
        Assert.Equal("Programa vacio", Assert.Throws<COMException>(() => proxy.ActualizarSalidas("")).Message);
    }

    [Fact]
    public void LostConnectionReconnectsSignsInAgainAndRetriesReads()
    {
        Login("ana");
        object owner = "o", parameters = "p";
        Restart();
        // The broken channel makes this read fail at first. The proxy reconnects, repeats the last
        // ProgramLogin with the same arguments, and sends the read again, which is why two login
        // lines are logged.
        Assert.Equal("dsA 'sel' [p]", proxy.AS_GetRecords("dsA", 1, out _, 0, "sel", ref parameters, ref owner));
        Assert.Equal(new[] { "ProgramLogin(ana, clave)", "ProgramLogin(ana, clave)" }, Calls("ProgramLogin"));

        // A write whose answer is lost after the server ran it is not sent again.
        log.Drop = "AS_ApplyUpdates";
        // The server ran the write before its reply was cut. The proxy still signs in again, but
        // throws a COMException containing Inactivity instead of resending.
        Assert.Contains(Inactivity, Assert.Throws<COMException>(() => proxy.AS_ApplyUpdates("dsA", "d1", 5, out _, ref owner)).Message);
        log.Drop = "EjecutarSQL";
        Assert.Contains(Inactivity, Assert.Throws<COMException>(() => proxy.EjecutarSQL(new object[] { "delete from t" }, out _, out _)).Message);
        // One line each proves that neither write reached the server twice.
        Assert.Single(Calls("AS_ApplyUpdates"));
        Assert.Single(Calls("EjecutarSQL"));
        // Each time the proxy reconnected and signed in again, so the next call works.
        Assert.Equal(4, Calls("ProgramLogin").Length);
        Assert.Equal(0, proxy.EjecutarSQL(new object[] { "delete from t" }, out _, out _));
    }

    [Fact]
    public void RefusedReplayedLoginThrowsItsErrorWithoutRetry()
    {
        Assert.Equal(1, Login(""));
        object owner = "o", parameters = "p";
        Restart();
        // After the restart the repeated login is refused, and its error text is thrown. The read
        // is never sent.
        Assert.Equal("Usuario vacio", Assert.Throws<COMException>(() => proxy.AS_GetRecords("dsA", 1, out _, 0, "", ref parameters, ref owner)).Message);
        Assert.Equal(2, Calls("ProgramLogin").Length);
        Assert.Empty(Calls("AS_GetRecords"));
    }

    [Fact]
    public void ProgramLoginOnLostConnectionReturnsOneWithExceptionText()
    {
        Login("ana");
        Restart();
        // A login over a broken channel is not retried. It returns 1 with dataOut 0 and the
        // exception text, and the new server never logs it.
        Assert.Equal(1, proxy.ProgramLogin(new object[] { "ana" }, out object dataOut, out string error));
        Assert.Equal(0, dataOut);
        Assert.NotEmpty(error);
        Assert.Single(Calls("ProgramLogin"));
    }

    [Fact]
    public void LostConnectionWithoutRetryReportsInactivity()
    {
        Login("ana");
        // Set_Appserver gives each round a new channel, so each call faces a connection that
        // worked once and then lost its server. The call throws the Inactivity text without
        // signing in again, so only the first login is logged across all three rounds.
        foreach (Action call in new Action[] { () => proxy.AS_DataRequest("dsA", DBNull.Value), () => proxy.Generic(DBNull.Value, out _), () => proxy.BuscarFechaServidor() })
        {
            // A fresh channel that has answered once, then loses its server.
            proxy.Set_Appserver(Server, Service);
            proxy.AS_GetProviderNames();
            Restart();
            Assert.Contains(Inactivity, Assert.Throws<COMException>(call).Message);
        }
        Assert.Single(Calls("ProgramLogin"));
    }

    [Fact]
    public void InputThatIsNotAnArray()
    {
        // An input that is not an array gives InvalidCastException from AS_DataRequest and
        // Generic, but COMException from GenerarRMT and ProgramLogin.
        Assert.Throws<InvalidCastException>(() => proxy.AS_DataRequest("dsA", "x"));
        Assert.Throws<InvalidCastException>(() => proxy.Generic("x", out _));
        Assert.Throws<COMException>(() => proxy.GenerarRMT("x"));
        Assert.Throws<COMException>(() => proxy.ProgramLogin("x", out _, out _));
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        proxy.Dispose();
        // After Dispose the proxy does not reconnect, and calls throw COMException.
        Assert.Throws<COMException>(() => proxy.BuscarFechaServidor());
    }
}
