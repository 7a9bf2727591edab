// Stand-in for the Kactus application server: it serves the contract IKNmBasvaWCF over
// net.tcp (framing, binary session encoding, SOAP faults) with plain answers computed from
// what it receives, so that KNmBasva can be run and tested without the real server.
namespace KNmBasvaWCF
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml;
    using KNmBasvaBD.ServiceReference;

    public class ServidorKNmBasva
    {
        const string Ns = "http://kactus";
        static readonly Type[] Conocidos = { typeof(object[]) };
        public TextWriter Salida = Console.Out;
        public int Demora;
        private readonly TcpListener listener;
        private readonly List<TcpClient> clientes = new List<TcpClient>();

        public ServidorKNmBasva(int puerto) { listener = new TcpListener(IPAddress.Loopback, puerto); }

        public static void Main(string[] args)
        {
            ServidorKNmBasva servidor = new ServidorKNmBasva(int.Parse(args[0])); servidor.Iniciar();
            Console.WriteLine("KNmBasvaWCF escuchando en el puerto " + args[0]); Thread.Sleep(Timeout.Infinite);
        }

        public void Iniciar()
        {
            listener.Start();
            Task.Run(() =>
            {
                try { while (true) { TcpClient cliente = listener.AcceptTcpClient(); lock (clientes) { clientes.Add(cliente); } Task.Run(() => Sesion(cliente)); } }
                catch (SocketException) { }
            });
        }

        public void Detener()
        {
            listener.Stop();
            lock (clientes) { foreach (TcpClient cliente in clientes) { cliente.Close(); } clientes.Clear(); }
        }

        private void Sesion(TcpClient cliente)
        {
            MessageEncoder codificador = new BinaryMessageEncodingBindingElement().CreateMessageEncoderFactory().CreateSessionEncoder();
            BufferManager buffers = BufferManager.CreateBufferManager(0, int.MaxValue);
            bool logueado = false;
            try
            {
                using (Stream s = cliente.GetStream())
                {
                    for (int tipo = s.ReadByte(); tipo >= 0; tipo = s.ReadByte())
                    {
                        // The records before the preamble end are skipped without checking their
                        // contents, and the via is read but never compared with an address. A WCF
                        // net.tcp listener checks version, mode, encoding and via, and answers a
                        // mismatch with a fault record.
                        if (tipo == 0x00) { Leer(s, 2); }
                        else if (tipo == 0x01 || tipo == 0x03) { Leer(s, 1); }
                        else if (tipo == 0x02) { Leer(s, LeerTamano(s)); }
                        else if (tipo == 0x0C) { s.WriteByte(0x0B); }
                        else if (tipo == 0x06)
                        {
                            Message pedido = codificador.ReadMessage(new ArraySegment<byte>(Leer(s, LeerTamano(s))), buffers);
                            ArraySegment<byte> salida = codificador.WriteMessage(Atender(pedido, ref logueado), int.MaxValue, buffers);
                            Thread.Sleep(Demora);
                            s.WriteByte(0x06);
                            for (uint n = (uint)salida.Count; ; n >>= 7) { if (n < 0x80) { s.WriteByte((byte)n); break; } s.WriteByte((byte)(n | 0x80)); }
                            s.Write(salida.Array, salida.Offset, salida.Count);
                        }
                        else { if (tipo == 0x07) { s.WriteByte(0x07); } break; }
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        static int LeerTamano(Stream s)
        {
            int tamano = 0;
            for (int corrimiento = 0; ; corrimiento += 7) { int b = s.ReadByte(); tamano |= (b & 0x7F) << corrimiento; if (b < 0x80) { return tamano; } }
        }

        static byte[] Leer(Stream s, int cantidad)
        {
            byte[] datos = new byte[cantidad]; s.ReadExactly(datos, 0, cantidad); return datos;
        }

        private Message Atender(Message pedido, ref bool logueado)
        {
            string accion = pedido.Headers.Action;
            string metodo = accion.Substring(accion.LastIndexOf('/') + 1);
            MethodInfo operacion = typeof(IKNmBasvaWCF).GetMethod(metodo);
            ParameterInfo[] parametros = operacion.GetParameters();
            object[] args = new object[parametros.Length];
            XmlDictionaryReader lector = pedido.GetReaderAtBodyContents();
            lector.ReadStartElement(metodo, Ns);
            for (int i = 0; i < parametros.Length; i++)
            {
                if (!parametros[i].IsOut) { args[i] = Serializador(parametros[i].ParameterType, parametros[i].Name).ReadObject(lector); }
            }
            Salida.WriteLine(metodo + "(" + string.Join(", ", args.Where((a, i) => !parametros[i].IsOut).Select(Texto)) + ")");
            Message respuesta;
            try
            {
                if (metodo != "ProgramLogin" && !logueado) { throw new InvalidOperationException("KNmBasvaWCF: " + metodo + " no se atiende sin ProgramLogin en la sesión"); }
                object resultado = operacion.Invoke(new Servicio(), args);
                if (metodo == "ProgramLogin" && (int)resultado == 0) { logueado = true; }
                respuesta = Message.CreateMessage(pedido.Version, accion + "Response", new Cuerpo(w =>
                {
                    w.WriteStartElement(metodo + "Response", Ns);
                    if (operacion.ReturnType != typeof(void)) { Serializador(operacion.ReturnType, metodo + "Result").WriteObject(w, resultado); }
                    for (int i = 0; i < parametros.Length; i++)
                    {
                        if (parametros[i].ParameterType.IsByRef) { Serializador(parametros[i].ParameterType, parametros[i].Name).WriteObject(w, args[i]); }
                    }
                    w.WriteEndElement();
                }));
            }
            catch (Exception ex)
            {
                string mensaje = (ex is TargetInvocationException ? ex.InnerException : ex).Message;
                respuesta = Message.CreateMessage(pedido.Version, new FaultCode("Sender"), mensaje, accion + "Response");
            }
            respuesta.Headers.RelatesTo = pedido.Headers.MessageId;
            return respuesta;
        }

        static DataContractSerializer Serializador(Type tipo, string nombre)
        {
            return new DataContractSerializer(tipo.IsByRef ? tipo.GetElementType() : tipo, nombre, Ns, Conocidos);
        }

        static string Texto(object valor)
        {
            if (valor is object[]) { return "[" + string.Join(", ", ((object[])valor).Select(Texto)) + "]"; }
            return valor == null ? "null" : valor.ToString();
        }

        class Cuerpo : BodyWriter
        {
            private readonly Action<XmlDictionaryWriter> escribir;
            public Cuerpo(Action<XmlDictionaryWriter> escribir) : base(true) { this.escribir = escribir; }
            protected override void OnWriteBodyContents(XmlDictionaryWriter writer) { escribir(writer); }
        }
    }
}
