// The desktop client's part: connect, log in, ask the server's date and one Generic round trip.
// Usage: dotnet run --project example -- <host> <port> <user>
namespace KNmBasvaBD.Example
{
    using System;

    public class Program
    {
        public static void Main(string[] args)
        {
            KNmBasva kn = new KNmBasva();
            kn.Set_Appserver(args[0], args[1]);
            object dataOut; string error;
            int rs = kn.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
            // If the server can't be reached, ProgramLogin returns 0 with dataOut set to the int 0
            // rather than an array, so it is wrapped before Join.
            Console.WriteLine("ProgramLogin: " + rs + " error: '" + error + "' data out: " + string.Join(", ", dataOut as object[] ?? new[] { dataOut }));
            Console.WriteLine("BuscarFechaServidor: " + kn.BuscarFechaServidor());
            object generico;
            int n = kn.Generic(new object[] { "hola", 42 }, out generico);
            Console.WriteLine("Generic: " + n + " -> " + string.Join(", ", (object[])generico));
            kn.Dispose();
        }
    }
}
