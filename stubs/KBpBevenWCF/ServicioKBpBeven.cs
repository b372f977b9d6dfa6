// Stand-in for the Kactus application server: the service behind IKBpBevenWCF, one instance
// per session, working on the started server's SQLite database.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.ServiceModel;
using Mono.Data.Sqlite;
using KBpBevenBD.ServiceReference;

namespace KBpBevenWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioKBpBeven : IKBpBevenWCF
    {
        private String usuario, empresa;

        private Servidor Host
        {
            get { return (Servidor)OperationContext.Current.Host; }
        }

        #region Base de datos
        private SqliteCommand Comando(String pStSql, IEnumerable<Object> pValores)
        {
            SqliteCommand cmd = new SqliteCommand(pStSql, Host.Base);
            foreach (Object valor in pValores)
                cmd.Parameters.Add(new SqliteParameter { Value = valor });
            return cmd;
        }

        private DataTable Consultar(String pStSql, IEnumerable<Object> pValores)
        {
            lock (Host.Base)
            {
                using (SqliteCommand cmd = Comando(pStSql, pValores))
                using (IDataReader lector = cmd.ExecuteReader())
                {
                    DataTable tabla = new DataTable("Datos");
                    tabla.Load(lector);
                    return tabla;
                }
            }
        }

        private int Ejecutar(String pStSql, IEnumerable<Object> pValores)
        {
            lock (Host.Base)
            {
                using (SqliteCommand cmd = Comando(pStSql, pValores))
                    return cmd.ExecuteNonQuery();
            }
        }

        private static String Paquete(DataTable pTabla)
        {
            StringWriter texto = new StringWriter();
            pTabla.WriteXml(texto, XmlWriteMode.WriteSchema);
            return texto.ToString();
        }

        private static IEnumerable<Object> NoVacios(IEnumerable<Object> pValores)
        {
            return (pValores ?? new Object[0]).Where(v => v != null && !"".Equals(v));
        }

        private static int Intentar(Action pAccion, out String pStError)
        {
            try
            {
                pAccion();
                pStError = "";
                return 0;
            }
            catch (Exception e)
            {
                pStError = e.Message;
                return 1;
            }
        }
        #endregion

        #region Operaciones generales
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            String usuarioIn = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = new Object[] { usuarioIn };
            if (usuarioIn == "")
            {
                pStError = "Usuario no informado";
                return 1;
            }
            usuario = usuarioIn;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new Object[] { usuario, empresa }.Concat(pDataIN ?? new Object[0]).ToArray();
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Ejecutar("CREATE TABLE IF NOT EXISTS SALIDAS(USUARIO TEXT, PROGRAMA TEXT, FECHA TEXT)", new Object[0]);
            Ejecutar("INSERT INTO SALIDAS VALUES (?, ?, ?)", new Object[] { usuario, pStCodProg, DateTime.Now.ToString("s") });
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(p => (Object)(p + ".exe " + pStParams + " " + pStTipUsua + " " + pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return NoVacios(pDataIN).Count();
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            empresa = Convert.ToString(pDataIN[0]);
        }
        #endregion

        #region Operaciones sobre BD
        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Object[] filas = new Object[pDataIN.Length];
            lock (Host.Base)
            {
                using (SqliteTransaction transaccion = Host.Base.BeginTransaction())
                {
                    int result = Intentar(() =>
                    {
                        for (int i = 0; i < pDataIN.Length; i++)
                            filas[i] = Ejecutar(Convert.ToString(pDataIN[i]), new Object[0]);
                        transaccion.Commit();
                    }, out pStError);
                    pDataOUT = filas;
                    return result;
                }
            }
        }

        public int LocalQuery(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Object[] salida = null;
            int result = Intentar(() => salida = new Object[] { Paquete(Consultar(Convert.ToString(pDataIn[0]), pDataIn.Skip(1))) }, out pStError);
            pDataOut = salida;
            return result;
        }

        public int ManageTransaction(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Object[] salida = null;
            String sql = Convert.ToString(pDataIn[0]);
            int result = Intentar(() => salida = sql.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase)
                ? new Object[] { Paquete(Consultar(sql, pDataIn.Skip(1))) }
                : new Object[] { Ejecutar(sql, pDataIn.Skip(1)) }, out pStError);
            pDataOut = salida;
            return result;
        }

        public int EnviarCorreo(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pDataOut = new Object[0];
            return Intentar(() =>
            {
                SmtpClient smtp = new SmtpClient("localhost");
                smtp.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                smtp.PickupDirectoryLocation = Host.Buzon;
                smtp.Send(new MailMessage("kactus@localhost", Convert.ToString(pDataIn[0]),
                    Convert.ToString(pDataIn[1]), Convert.ToString(pDataIn[2])));
            }, out pStError);
        }
        #endregion

        #region Proveedores MIDAS
        public object AS_GetProviderNames()
        {
            return String.Join(",", Consultar("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name", new Object[0])
                .Rows.Cast<DataRow>().Select(r => r[0]));
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            DataTable tabla = Consultar(CommandText != "" ? CommandText : "SELECT * FROM " + ProviderName, NoVacios(Params));
            while (Count >= 0 && tabla.Rows.Count > Count)
                tabla.Rows.RemoveAt(tabla.Rows.Count - 1);
            RecsOut = tabla.Rows.Count;
            return Paquete(tabla);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            DataTable delta = new DataTable();
            delta.ReadXml(new StringReader((String)Delta));
            String columnas = String.Join(", ", delta.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            String sql = "INSERT OR REPLACE INTO " + ProviderName + " (" + columnas + ") VALUES ("
                + String.Join(", ", delta.Columns.Cast<DataColumn>().Select(c => "?")) + ")";
            List<String> errores = new List<String>();
            foreach (DataRow fila in delta.Rows)
            {
                if (MaxErrors >= 0 && errores.Count > MaxErrors)
                    break;
                String error;
                if (Intentar(() => Ejecutar(sql, fila.ItemArray), out error) == 1)
                    errores.Add(error);
            }
            ErrorCount = errores.Count;
            return errores.Count == 0 ? null : String.Join("\n", errores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return String.Join(",", Consultar("SELECT * FROM " + ProviderName + " LIMIT 0", new Object[0])
                .Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return String.Join(",", new Object[] { ProviderName }.Concat(Data));
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            DataTable tabla = Consultar("SELECT * FROM " + ProviderName, new Object[0]);
            foreach (DataRow fila in tabla.Select().Where(f => Convert.ToString(f[0]) != Convert.ToString(Row)))
                tabla.Rows.Remove(fila);
            return Paquete(tabla);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Ejecutar(CommandText, NoVacios(Params as Object[] ?? new Object[] { Params }));
        }
        #endregion
    }
}
