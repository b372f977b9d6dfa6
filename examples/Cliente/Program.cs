// Does the COM client's part: connects, logs in, asks the server's date and sends each
// statement through ManageTransaction.
// Arguments: host port user password statement...
using System;
using KBpBevenBD;

namespace Cliente
{
    public class Program
    {
        /// <summary>
        /// Arguments 0 to 3 are host, port, user and password; every later argument is sent as one
        /// statement.
        /// </summary>
        public static int Main(String[] args)
        {
            KBpBeven kactus = new KBpBeven();
            kactus.Set_Appserver(args[0], args[1]);
            Object salida;
            String error;
            // A result of 1 means the login was refused, and error then holds the reason.
            if (kactus.ProgramLogin(new Object[] { args[2], args[3] }, out salida, out error) == 1)
            {
                Console.WriteLine("Ingreso rechazado: " + error);
                return 1;
            }
            Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());
            for (int i = 4; i < args.Length; i++)
            {
                int result = kactus.ManageTransaction(new Object[] { args[i] }, out salida, out error);
                // On 0 the code reads salida as an object array and prints its first item.
                Console.WriteLine(args[i] + " -> " + (result == 0 ? ((Object[])salida)[0] : "error: " + error));
            }
            kactus.Dispose();
            return 0;
        }
    }
}
