// Does what a Kactus client program does through COM: KSlCmsel, Set_Appserver, ProgramLogin, a few calls.
using System;

namespace KSlCmselClient
{
    class Program
    {
        static void Main(string[] args)
        {
            KSlCmselBD.KSlCmsel kactus = new KSlCmselBD.KSlCmsel();
            // Needs four arguments: two for Set_Appserver (the tests pass host:port, then the
            // service name) and two for the login array.
            kactus.Set_Appserver(args[0], args[1]);
            object dataOut;
            string txtError;
            int result = kactus.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError);
            Console.WriteLine(result);
            // Zero means the login succeeded; any other result prints only txtError.
            if (result == 0)
            {
                // A non-array dataOut, null included, is wrapped in a one-element array so Join
                // still prints it.
                Console.WriteLine(string.Join(",", dataOut as object[] ?? new[] { dataOut }));
                Console.WriteLine(kactus.BuscarFechaServidor());
                Console.WriteLine(kactus.AS_GetProviderNames());
            }
            else
                Console.WriteLine(txtError);
            kactus.Dispose();
        }
    }
}
