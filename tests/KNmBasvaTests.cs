namespace KNmBasvaBD.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using Xunit;

    public class KNmBasvaTests
    {
        static int PuertoLibre()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0); l.Start();
            int puerto = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return puerto;
        }

        [Fact]
        public void ProgramLoginSinServidorDevuelveElErrorDeConexion()
        {
            KNmBasva kn = new KNmBasva();
            kn.Set_Appserver("localhost", PuertoLibre().ToString());
            object dataOut; string error;
            Assert.Equal(0, kn.ProgramLogin(new object[] { "usuario" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.Contains("localhost", error);
        }
    }
}
