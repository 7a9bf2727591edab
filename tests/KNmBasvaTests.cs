/*
 * Runs KNmBasva against an in-process ServidorKNmBasva on a loopback port. xUnit builds a new
 * instance, and so a new server and client, for each test, and calls Dispose afterwards. The
 * server logs every call to Salida, a StringWriter here, and the tests read that log to see what
 * reached the server and how often. Most tests log in first, because the server refuses other
 * operations on a connection that has not passed ProgramLogin.
 */
namespace KNmBasvaBD.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Text.RegularExpressions;
    using KNmBasvaWCF;
    using Xunit;

    public class KNmBasvaTests : IDisposable
    {
        /// <summary>
        /// Chosen once per instance and reused by every Iniciar, so a restarted server comes back
        /// at the address kn was given.
        /// </summary>
        private readonly int puerto = PuertoLibre();
        private readonly KNmBasva kn = new KNmBasva();
        private ServidorKNmBasva servidor;

        public KNmBasvaTests() { Iniciar(); kn.Set_Appserver("localhost", puerto.ToString()); }

        public void Dispose() { servidor.Detener(); }

        /// <summary>
        /// Binding port 0 lets the operating system assign an unused port, which is read back and
        /// released for the server to take.
        /// </summary>
        static int PuertoLibre()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0); l.Start();
            int puerto = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return puerto;
        }

        /// <summary>
        /// Each start gets a new StringWriter, so after a restart Veces sees only calls logged by
        /// the newest server.
        /// </summary>
        private void Iniciar() { servidor = new ServidorKNmBasva(puerto) { Salida = new StringWriter() }; servidor.Iniciar(); }

        private int Login(string usuario, out object dataOut, out string error) { return kn.ProgramLogin(new object[] { usuario }, out dataOut, out error); }

        private void Login() { object dataOut; string error; Assert.Equal(0, Login("ana", out dataOut, out error)); }

        // The server answers after the client's operation timeout: it has already run the call.
        private void AgotarElTiempo()
        {
            // The server sleeps after Atender has logged and run the call. With 1000 ms against
            // the 200 ms timeout set below, the client gives up about 800 ms before the reply. The
            // timeout is set on the private field com through reflection.
            servidor.Demora = 1000;
            ((IContextChannel)typeof(KNmBasva).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kn)).OperationTimeout = TimeSpan.FromMilliseconds(200);
        }

        /// <summary>
        /// Escaping keeps the parentheses and brackets of a logged call literal, so
        /// "EjecutarSQL([insert 1])" is counted as exact text.
        /// </summary>
        private int Veces(string llamada) { return Regex.Matches(servidor.Salida.ToString(), Regex.Escape(llamada)).Count; }

        [Fact]
        public void ProgramLoginSinServidorDevuelveElErrorDeConexion()
        {
            KNmBasva sinServidor = new KNmBasva();
            sinServidor.Set_Appserver("localhost", PuertoLibre().ToString());
            object dataOut; string error;
            // Nothing listens on the fresh port. The test fixes that the failed connection reaches
            // the caller as a return of 0, the integer 0 in dataOut, and an error naming the host,
            // not as an exception.
            Assert.Equal(0, sinServidor.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.Contains("localhost", error);
        }

        [Fact]
        public void ConectaYProgramLogin()
        {
            object dataOut; string error;
            Assert.Equal(0, Login("ana", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void ProgramLoginRechazadoDevuelveUnoYElTextoDelServidor()
        {
            object dataOut; string error;
            Assert.Equal(1, Login("", out dataOut, out error));
            Assert.Equal("Login rechazado: falta el usuario", error);
        }

        [Fact]
        public void FaltaDelServidorLlegaComoCOMException()
        {
            // No ProgramLogin was sent on this connection, so the server replies with a SOAP fault
            // carrying its InvalidOperationException text. The client must raise that as a
            // COMException with the text in its message.
            COMException ex = Assert.Throws<COMException>(() => kn.BuscarFechaServidor());
            Assert.Contains("BuscarFechaServidor no se atiende sin ProgramLogin", ex.Message);
        }

        [Fact]
        public void Generic()
        {
            Login(); object dataOut;
            Assert.Equal(2, kn.Generic(new object[] { "a", 7 }, out dataOut));
            Assert.Equal(new object[] { "a", 7 }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Login();
            Assert.InRange(kn.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresaLleganAlServidor()
        {
            Login();
            kn.ActualizarSalidas("PRG01"); kn.AsignaEmpresa(new object[] { "EMP1" });
            // The log writes each call as its name with its non-out arguments in parentheses and
            // arrays in brackets, so the one-element array shows as [EMP1].
            Assert.Contains("ActualizarSalidas(PRG01)", servidor.Salida.ToString());
            Assert.Contains("AsignaEmpresa([EMP1])", servidor.Salida.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Login(); object dataOut;
            kn.BuscarPathProgramaArreglo(new object[] { "PRG01", 1 }, "p", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "PRG01", 1 }, dataOut);
        }

        [Fact]
        public void GenerarRMT()
        {
            Login();
            Assert.Equal(3, kn.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL()
        {
            Login(); object dataOut; string error;
            Assert.Equal(0, kn.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, dataOut);
            Assert.Equal("", error);
            AgotarElTiempo();
            Assert.Throws<COMException>(() => kn.EjecutarSQL(new object[] { "insert 1" }, out dataOut, out error));
            // The earlier call logged EjecutarSQL([select 1]). A count of one for the insert means
            // the timed-out call was not sent again.
            Assert.Equal(1, Veces("EjecutarSQL([insert 1])"));
        }

        [Fact]
        public void LlamadasMidas()
        {
            Login(); object owner = "dueño"; int n;
            Assert.Equal("KNmBasvaWCF", kn.AS_GetProviderNames());
            Assert.Equal("dueño", kn.AS_GetParams("prov", ref owner));
            Assert.Equal(new object[] { "d" }, kn.AS_DataRequest("prov", new object[] { "d" }));
            Assert.Equal("fila", kn.AS_RowRequest("prov", "fila", 1, ref owner));
            Assert.Equal("delta", kn.AS_ApplyUpdates("prov", "delta", 0, out n, ref owner));
            object parametros = new object[] { "p1", 2 };
            Assert.Equal(new object[] { "p1", 2 }, kn.AS_GetRecords("prov", 5, out n, 0, "select", ref parametros, ref owner));
            Assert.Equal(5, n);
            object p = "x"; kn.AS_Execute("prov", "exec", ref p, ref owner);
            Assert.Equal("x", owner);
            AgotarElTiempo();
            Assert.Throws<COMException>(() => kn.AS_ApplyUpdates("prov", "delta 2", 0, out n, ref owner));
            // Only a prefix is matched, because MaxErrors and OwnerData, now x, follow it in the
            // logged arguments.
            Assert.Equal(1, Veces("AS_ApplyUpdates(prov, delta 2"));
        }

        [Fact]
        public void DBNullYNullSeConviertenAntesDeLlamar()
        {
            Login(); object dataOut; object owner = null; int n;
            // DBNull given to Generic arrives as a one-element array holding an empty string.
            // DBNull passed by reference to AS_GetRecords comes back as an empty string, and a
            // null Delta comes back as DBNull.
            Assert.Equal(1, kn.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            object parametros = DBNull.Value;
            Assert.Equal(new object[] { "" }, kn.AS_GetRecords("prov", 0, out n, 0, null, ref parametros, ref owner));
            Assert.Equal("", parametros);
            Assert.Equal(DBNull.Value, kn.AS_ApplyUpdates("prov", null, 0, out n, ref owner));
        }

        [Fact]
        public void TrasPerderLaSesionVuelveALoguearseYReintenta()
        {
            Login(); object parametros = "p"; object owner = null; int n; object dataOut; string error;
            // The new server starts with no logged-in session and the old sockets are closed. This
            // call succeeds only if the client opens a new connection, logs in there and repeats
            // AS_GetRecords.
            servidor.Detener(); Iniciar();
            Assert.Equal(new object[] { "p" }, kn.AS_GetRecords("prov", 1, out n, 0, "select", ref parametros, ref owner));
            servidor.Detener(); Iniciar();
            // A second restart checks the same recovery for EjecutarSQL.
            Assert.Equal(0, kn.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            Login(); object dataOut;
            kn.Dispose();
            // Any call after Dispose must surface as a COMException.
            Assert.Throws<COMException>(() => kn.Generic(new object[] { "a" }, out dataOut));
        }
    }
}
