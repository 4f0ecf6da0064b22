using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using KSlCmselBD;
using Xunit;

public class KSlCmselTests : IDisposable
{
    int g_puerto;
    ServiceHost g_host;
    KSlCmsel g_kactus = new KSlCmsel();

    public KSlCmselTests()
    {
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        g_puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        g_host = KSlCmselWCF.Program.Abrir(g_puerto);
        g_kactus.Set_Appserver("localhost:" + g_puerto, "KSlCmselWCF");
    }

    public void Dispose()
    {
        g_host.Abort();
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
    }
}
