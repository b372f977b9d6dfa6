// Stand-in for the Kactus application server: hosts KBpBevenBD.ServiceReference.IKBpBevenWCF
// on this machine over net.tcp, with one empty in-memory SQLite database per started server.
// Start: mono KBpBevenWCF.exe <port> <outbox folder>
using System;
using System.ServiceModel;
using System.Threading;
using Mono.Data.Sqlite;
using KBpBevenBD.ServiceReference;

namespace KBpBevenWCF
{
    public class Servidor : ServiceHost
    {
        public SqliteConnection Base { get; private set; }
        public String Buzon { get; private set; }

        public Servidor(int pPuerto, String pBuzon) : base(typeof(ServicioKBpBeven))
        {
            AddServiceEndpoint(typeof(IKBpBevenWCF), new NetTcpBinding(SecurityMode.Transport),
                "net.tcp://localhost:" + pPuerto + "/IKBpBevenWCF");
            Buzon = pBuzon;
            Base = new SqliteConnection("Data Source=:memory:;Enlist=N");
            Base.Open();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            Base.Dispose();
        }

        public static void Main(String[] args)
        {
            using (Servidor servidor = new Servidor(Int32.Parse(args[0]), args[1]))
            {
                servidor.Open();
                Console.WriteLine("Servidor de aplicaciones en el puerto " + args[0] + " (Ctrl+C termina)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
