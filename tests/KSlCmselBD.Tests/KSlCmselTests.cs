/*
 * Runs xUnit tests of KSlCmsel against the in-memory stub server. xUnit builds a new class
 * instance for each test, so the constructor hosts a fresh server on a free loopback port and
 * points the client at it, and Dispose aborts that host. Most tests log in first, because the stub
 * faults provider and program calls made before ProgramLogin. ReabrirServidor drops the live
 * session on the same address so the reconnect behaviour can be checked.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KSlCmselBD;
using Xunit;

public class KSlCmselTests : IDisposable
{
    int g_puerto;
    ServiceHost g_host;
    KSlCmsel g_kactus = new KSlCmsel();
    object g_owner;
    // El almacen de proveedores es de todo el proceso: cada prueba usa el suyo.
    string g_proveedor = "dsp" + Guid.NewGuid().ToString("N");

    public KSlCmselTests()
    {
        // Port 0 lets the OS pick a free port. The listener is stopped at once so the host can
        // bind that same number.
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        g_puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        g_host = KSlCmselWCF.Program.Abrir(g_puerto);
        g_kactus.Set_Appserver("localhost:" + g_puerto, "KSlCmselWCF");
    }

    public void Dispose()
    {
        // Abort tears the host down at once, without a graceful close of open sessions.
        g_host.Abort();
    }

    void Login()
    {
        object dataOut;
        string txtError;
        Assert.Equal(0, g_kactus.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out txtError));
    }

    void ReabrirServidor()
    {
        // The address stays valid but the session is gone, so the stub's per-session login and the
        // client's channel are both lost.
        g_host.Abort();
        g_host = KSlCmselWCF.Program.Abrir(g_puerto);
    }

    [Fact]
    public void ProgramLogin_RechazaUsuarioVacioYAceptaElValido()
    {
        object dataOut;
        string txtError;
        Assert.Equal(1, g_kactus.ProgramLogin(new object[] { "", "secreto" }, out dataOut, out txtError));
        Assert.Equal("Usuario no valido", txtError);
        Assert.Equal(0, g_kactus.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out txtError));
        Assert.Equal(new object[] { "ana" }, dataOut);
        g_host.Abort();
        // With the host gone, ProgramLogin reports failure through a result of 1, not through an
        // exception.
        Assert.Equal(1, g_kactus.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out txtError));
    }

    [Fact]
    public void Proveedor_AplicaFilasYLasLee()
    {
        Login();
        int errores, recs;
        // The stub answers null, which arrives here as DBNull.Value. The first update on an
        // unknown name also creates the provider.
        Assert.Equal(DBNull.Value, g_kactus.AS_ApplyUpdates(g_proveedor, "fila1", 0, out errores, ref g_owner));
        Assert.Equal(0, errores);
        g_kactus.AS_ApplyUpdates(g_proveedor, new object[] { 2, "fila2" }, 0, out errores, ref g_owner);

        object prms = DBNull.Value;
        // A Count below zero returns every row in the order applied, with the nested array kept
        // intact.
        Assert.Equal(new object[] { "fila1", new object[] { 2, "fila2" } }, g_kactus.AS_GetRecords(g_proveedor, -1, out recs, 0, null, ref prms, ref g_owner));
        Assert.Equal(2, recs);
        // The DBNull Params is stored on the server as a one-element array holding an empty
        // string, as AS_GetParams shows, and comes back through the ref as a plain empty string.
        Assert.Equal("", prms);
        Assert.Equal(new object[] { "" }, g_kactus.AS_GetParams(g_proveedor, ref g_owner));

        object[] anidados = { new object[] { "id", 7 } };
        prms = anidados;
        // Count 1 returns only the first row, and the nested parameter array survives the round
        // trip.
        Assert.Equal(new object[] { "fila1" }, g_kactus.AS_GetRecords(g_proveedor, 1, out recs, 0, "", ref prms, ref g_owner));
        Assert.Equal(anidados, g_kactus.AS_GetParams(g_proveedor, ref g_owner));

        prms = "p1";
        // AS_Execute replaces the parameters the last AS_GetRecords stored.
        g_kactus.AS_Execute(g_proveedor, "", ref prms, ref g_owner);
        Assert.Equal("p1", g_kactus.AS_GetParams(g_proveedor, ref g_owner));
        Assert.Contains(g_proveedor, ((string)g_kactus.AS_GetProviderNames()).Split(','));
        // Row 1 is the second delta applied.
        Assert.Equal(new object[] { 2, "fila2" }, g_kactus.AS_RowRequest(g_proveedor, 1, 0, ref g_owner));
        // The stub answers with the length of Data, and DBNull arrives as a one-element array, so
        // the result is 1.
        Assert.Equal(1, g_kactus.AS_DataRequest(g_proveedor, DBNull.Value));
    }

    [Fact]
    public void Generic_EnviaDBNullComoArregloVacio()
    {
        Login();
        object dataOut;
        // Generic echoes its input, and DBNull is sent as a one-element array holding an empty
        // string.
        Assert.Equal(1, g_kactus.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
    }

    [Fact]
    public void BuscarFechaServidor_DaElRelojDelServidor()
    {
        Login();
        DateTime antes = DateTime.Now;
        // The stub runs on this machine and returns DateTime.Now, so its clock falls between the
        // two local readings.
        Assert.InRange(g_kactus.BuscarFechaServidor(), antes, DateTime.Now);
    }

    [Fact]
    public void LlamadasDePrograma_Responden()
    {
        Login();
        g_kactus.ActualizarSalidas("NOMINA");
        object dataOut;
        g_kactus.BuscarPathProgramaArreglo(new object[] { "NOM", "CON" }, "-e 1", "A", "ana", out dataOut);
        Assert.Equal(new object[] { "NOM.exe -e 1", "CON.exe -e 1" }, dataOut);
        // The stub's GenerarRMT returns the number of elements sent.
        Assert.Equal(3, g_kactus.GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void EjecutarSQL_DevuelveDatosOError()
    {
        Login();
        g_kactus.AsignaEmpresa(new object[] { "EMP01" });
        object dataOut;
        string error;
        Assert.Equal(0, g_kactus.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        // The company set by AsignaEmpresa is kept per session and echoed back after the
        // statement.
        Assert.Equal(new object[] { "SELECT 1", "EMP01" }, dataOut);
        Assert.Equal(1, g_kactus.EjecutarSQL(new object[] { "" }, out dataOut, out error));
        Assert.Equal("La sentencia SQL esta vacia", error);
    }

    // Bajo mono, la primera llamada sobre la sesion caida lanza System.TimeoutException.
    // Tras un tiempo vencido AS_ApplyUpdates y EjecutarSQL reconectan sin reenviar: el servidor pudo haberlos ejecutado.
    [Fact]
    public void SesionCaida_ReconectaYVuelveAIngresarDondeElCodigoReintenta()
    {
        Login();
        int errores, recs;
        ReabrirServidor();
        Assert.Throws<COMException>(() => g_kactus.AS_ApplyUpdates(g_proveedor, "fila1", 0, out errores, ref g_owner));
        // This call succeeds only because the client reconnected and logged in again; on a new
        // session the stub faults any update made before a login.
        Assert.Equal(DBNull.Value, g_kactus.AS_ApplyUpdates(g_proveedor, "fila1", 0, out errores, ref g_owner));
        ReabrirServidor();
        object prms = DBNull.Value;
        // Exactly one fila1 is stored, so the update that threw stored nothing. This read succeeds
        // on its first try.
        Assert.Equal(new object[] { "fila1" }, g_kactus.AS_GetRecords(g_proveedor, -1, out recs, 0, "", ref prms, ref g_owner));
        ReabrirServidor();
        object dataOut;
        string error;
        Assert.Throws<COMException>(() => g_kactus.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        Assert.Equal(0, g_kactus.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        ReabrirServidor();
        // For Generic the dropped session surfaces as a COMException carrying the inactivity
        // message.
        COMException ex = Assert.Throws<COMException>(() => g_kactus.Generic(new object[] { 1 }, out dataOut));
        Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
    }

    [Fact]
    public void FallaDelServidor_LlegaComoCOMException()
    {
        Login();
        COMException ex = Assert.Throws<COMException>(() => g_kactus.AS_GetParams("noexiste", ref g_owner));
        // The text of the server's FaultException reaches the caller unchanged as the COMException
        // message.
        Assert.Equal("El proveedor noexiste no existe", ex.Message);
    }

    [Fact]
    public void Dispose_CierraElCanal()
    {
        Login();
        g_kactus.Dispose();
        // Once disposed, the client answers every call with a COMException.
        Assert.Throws<COMException>(() => g_kactus.BuscarFechaServidor());
    }
}
