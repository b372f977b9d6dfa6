/*
 * Runs KBpBeven end to end against the substitute server in the same process. The constructor
 * picks a free loopback port, creates a temporary outbox folder, starts a Servidor and logs in as
 * "ana", so every test begins with an open session and an empty in-memory database. xUnit builds a
 * new instance for each test, so no state carries between tests. Results come back through the
 * salida and error fields, which are filled by out parameters, and Salida casts salida to
 * Object[]. Reiniciar replaces the server, which drops both the session and the database; the last
 * tests use this to check how the client recovers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using KBpBevenBD;
using KBpBevenWCF;
using Xunit;

namespace KBpBevenBD.Tests
{
    // Cada prueba inicia el servidor de aplicaciones sustituto en un puerto libre de localhost
    // y usa KBpBeven como el cliente COM: Set_Appserver, ProgramLogin y luego el trabajo.
    public class KBpBevenTests : IDisposable
    {
        private readonly int puerto;
        private readonly String buzon = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private Servidor servidor;
        private readonly KBpBeven kactus = new KBpBeven();
        private Object salida;
        private String error;

        public KBpBevenTests()
        {
            // Port 0 makes the system choose a free port. The listener is stopped right away so
            // that Servidor can bind that port itself.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            Directory.CreateDirectory(buzon);
            Reiniciar();
            kactus.Set_Appserver("localhost", puerto.ToString());
            // ProgramLogin leaves the user name in salida, which ProgramLoginDevuelveElUsuario
            // checks without making another call.
            Assert.Equal(0, kactus.ProgramLogin(new Object[] { "ana", "clave" }, out salida, out error));
        }

        public void Dispose()
        {
            kactus.Dispose();
            // Abort shuts the host down at once, without a graceful close.
            servidor.Abort();
            Directory.Delete(buzon, true);
        }

        // Detiene el servidor (la sesión se pierde) e inicia uno nuevo en el mismo puerto
        private void Reiniciar()
        {
            // The field is null only on the first call, which comes from the constructor.
            if (servidor != null)
                servidor.Abort();
            servidor = new Servidor(puerto, buzon);
            servidor.Open();
        }

        private Object[] Salida
        {
            get { return (Object[])salida; }
        }

        [Fact]
        public void ProgramLoginDevuelveElUsuario()
        {
            Assert.Equal(new Object[] { "ana" }, Salida);
        }

        [Fact]
        public void AsignaEmpresaSeVeEnGeneric()
        {
            kactus.AsignaEmpresa(new Object[] { "EMP01" });
            Assert.Equal(0, kactus.Generic(new Object[] { "x", 5 }, out salida));
            // Generic puts the user and the company ahead of the input, so ["ana","EMP01"] joined
            // with ["x",5] gives this array.
            Assert.Equal(new Object[] { "ana", "EMP01", "x", 5 }, Salida);
        }

        [Fact]
        public void BuscarFechaServidorDevuelveLaHoraDelServidor()
        {
            // The window is a minute on each side because server and test share the same clock.
            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasSeVeEnLocalQuery()
        {
            kactus.ActualizarSalidas("NOM01");
            Assert.Equal(0, kactus.LocalQuery(new Object[] { "SELECT USUARIO FROM SALIDAS WHERE PROGRAMA = ?", "NOM01" }, out salida, out error));
            // LocalQuery returns the table serialized as XML with its schema, so the test looks
            // for the element text.
            Assert.Contains("<USUARIO>ana</USUARIO>", (String)Salida[0]);
        }

        [Fact]
        public void BuscarPathProgramaArregloArmaLaLineaDeCadaPrograma()
        {
            kactus.BuscarPathProgramaArreglo(new Object[] { "NOM01", "CON02" }, "-p", "A", "ana", out salida);
            // Each program becomes name + ".exe " + params + " " + user type + " " + user.
            Assert.Equal(new Object[] { "NOM01.exe -p A ana", "CON02.exe -p A ana" }, Salida);
        }

        [Fact]
        public void GenerarRMTCuentaLosDatosRecibidos()
        {
            // The empty string is not counted, so "a", "" and "b" give 2.
            Assert.Equal(2, kactus.GenerarRMT(new Object[] { "a", "", "b" }));
        }

        [Fact]
        public void EjecutarSQLYManageTransaction()
        {
            Assert.Equal(0, kactus.EjecutarSQL(new Object[] { "CREATE TABLE T(A INTEGER, B TEXT)", "INSERT INTO T VALUES (1, 'uno')" }, out salida, out error));
            // Index 1 holds the row count of the INSERT, which is 1.
            Assert.Equal(1, Salida[1]);
            Assert.Equal(0, kactus.ManageTransaction(new Object[] { "INSERT INTO T VALUES (?, ?)", 2, "dos" }, out salida, out error));
            // A statement that does not start with SELECT returns its affected-row count. The
            // SELECT below returns an XML package instead.
            Assert.Equal(new Object[] { 1 }, Salida);
            Assert.Equal(0, kactus.ManageTransaction(new Object[] { "SELECT B FROM T WHERE A = ?", 2 }, out salida, out error));
            Assert.Contains("<B>dos</B>", (String)Salida[0]);
        }

        [Fact]
        public void EnviarCorreoDejaElCorreoEnElBuzon()
        {
            Assert.Equal(0, kactus.EnviarCorreo(new Object[] { "luis@localhost", "Nomina", "Lista" }, out salida, out error));
            // Pickup-directory delivery writes each message as a file in the outbox, so exactly
            // one file is expected, with the subject among its headers.
            Assert.Contains("Subject: Nomina", File.ReadAllText(Assert.Single(Directory.GetFiles(buzon))));
        }

        [Fact]
        public void ProveedoresMidas()
        {
            Object vacio = null, param = 7;
            kactus.AS_Execute("T", "CREATE TABLE T(ID INTEGER PRIMARY KEY, NOMBRE TEXT)", ref vacio, ref vacio);
            kactus.AS_Execute("T", "INSERT INTO T VALUES (?, 'siete')", ref param, ref vacio);
            // The fresh database holds only table T, so the provider list is just "T".
            Assert.Equal("T", kactus.AS_GetProviderNames());
            Assert.Equal("ID,NOMBRE", kactus.AS_GetParams("T", ref vacio));
            // Row 7 keeps only the records whose first column equals 7.
            Assert.Contains("<NOMBRE>siete</NOMBRE>", (String)kactus.AS_RowRequest("T", 7, 0, ref vacio));
            Assert.Equal("T,a,1", kactus.AS_DataRequest("T", new Object[] { "a", 1 }));
        }

        [Fact]
        public void GetRecordsApplyUpdatesGetRecords()
        {
            kactus.EjecutarSQL(new Object[] { "CREATE TABLE T(ID INTEGER PRIMARY KEY, NOMBRE TEXT)", "INSERT INTO T VALUES (1, 'Ana')", "INSERT INTO T VALUES (2, 'Luis')" }, out salida, out error);
            int filas, errores;
            Object vacio = null, param = null;
            // Count 1 trims the two-row result to its first row (ID 1, Ana), so filas is 1.
            String paquete = (String)kactus.AS_GetRecords("T", 1, out filas, 0, null, ref param, ref vacio);
            Assert.Equal(1, filas);
            // The edited package is applied with INSERT OR REPLACE, which overwrites row 1 by its
            // primary key. MaxErrors -1 sets no error limit. When no row fails, the test expects
            // DBNull.Value.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("T", paquete.Replace("Ana", "Eva"), -1, out errores, ref vacio));
            Assert.Equal(0, errores);
            param = new Object[] { 1 };
            // Count -1 keeps every row, and the parameter 1 narrows the result to ID 1, which now
            // reads Eva.
            Assert.Contains("Eva", (String)kactus.AS_GetRecords("T", -1, out filas, 0, "SELECT * FROM T WHERE ID = ?", ref param, ref vacio));
            Assert.Equal(1, filas);
        }

        [Fact]
        public void EntradasDBNull()
        {
            Object vacio = null, param = DBNull.Value;
            Assert.Equal(0, kactus.Generic(DBNull.Value, out salida));
            // The company was never assigned, so it stays null, and a DBNull input is expected to
            // arrive as one empty string.
            Assert.Equal(new Object[] { "ana", null, "" }, Salida);
            Assert.Equal("T,", kactus.AS_DataRequest("T", DBNull.Value));
            int filas;
            kactus.AS_GetRecords("SQLITE_MASTER", -1, out filas, 0, null, ref param, ref vacio);
            // After the call, the test expects the DBNull given in param to come back as an empty
            // string.
            Assert.Equal("", param);
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMException()
        {
            int filas;
            Object vacio = null, param = null;
            // An SQLite error on the server is expected to surface as a COMException that carries
            // its message.
            COMException e = Assert.Throws<COMException>(() => kactus.AS_GetRecords("NOEXISTE", -1, out filas, 0, null, ref param, ref vacio));
            Assert.Contains("no such table", e.Message);
        }

        [Fact]
        public void SesionPerdidaReconectaEIngresaDeNuevoOFallaConCOMException()
        {
            // After the first restart, the test expects the call to succeed and Generic to still
            // report "ana", which means the client logged in again.
            Reiniciar();
            Assert.Equal(0, kactus.EjecutarSQL(new Object[] { "CREATE TABLE T(A)" }, out salida, out error));
            kactus.Generic(new Object[0], out salida);
            Assert.Equal("ana", Salida[0]);
            // A second restart is expected to fail with the inactivity-timeout message instead of
            // reconnecting.
            Reiniciar();
            COMException e = Assert.Throws<COMException>(() => kactus.Generic(new Object[0], out salida));
            Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
        }

        [Fact]
        public void IngresoRechazadoDaSuRazonTambienAlReconectar()
        {
            // The rejected login's reason is expected again as the COMException message when the
            // client reconnects after the restart.
            Assert.Equal(1, kactus.ProgramLogin(new Object[] { "", "clave" }, out salida, out error));
            Assert.Equal("Usuario no informado", error);
            Reiniciar();
            COMException e = Assert.Throws<COMException>(() => kactus.EjecutarSQL(new Object[] { "CREATE TABLE T(A)" }, out salida, out error));
            Assert.Equal("Usuario no informado", e.Message);
        }

        [Fact]
        public void DisposeCierraLaConexion()
        {
            kactus.Dispose();
            // Once the client is disposed, any later call is expected to throw COMException.
            Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
        }
    }
}
