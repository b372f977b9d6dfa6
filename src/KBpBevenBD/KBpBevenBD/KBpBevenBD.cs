/*
 * Acts as a COM server that relays calls from COM clients, both the Midas.IAppServer members and
 * the IKBpBeven members, to a WCF channel and turns WCF failures into COMException. Set_Appserver
 * builds the channel and saves the server and port. ProgramLogin saves its input so that
 * InicializaServer can later rebuild the channel and log in again. AS_ApplyUpdates, AS_GetRecords
 * and EjecutarSQL repeat the call once after a communication or timeout failure. AS_DataRequest,
 * AS_GetProviderNames, AS_GetParams and AS_RowRequest repeat it only after a communication
 * failure, and the other members report the failure with the inactivity message. Dispose closes or
 * aborts the channel.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;

namespace KBpBevenBD
{
    /// <summary>
    /// AutoDual exposes the class members on a generated dual interface for late- and early-bound
    /// COM callers, and the fixed GUID and ProgId are the names under which COM creates the class,
    /// so changing them breaks registered clients.
    /// </summary>
    [ComVisibleAttribute(true), Guid("D67DF939-57F1-4499-BBBE-6FD55F808E0B"), ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KBpBevenBD.KBpBeven")]
    public class KBpBeven : IKBpBeven, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Stays null until Set_Appserver runs, so any earlier call fails with
        /// NullReferenceException, and the general catch reports it as a COMException whose text
        /// starts with "System.NullReferenceException".
        /// </summary>
        private ServiceReference.IKBpBevenWCF com;
        /// <summary>
        /// g_data_in keeps the input of the last ProgramLogin so InicializaServer can log in again
        /// on a new channel, and g_data_out and g_Txterror receive the results of that repeated
        /// login.
        /// </summary>
        Object g_data_in, g_data_out;
        String g_Txterror;

        /// <summary>
        /// Saved by Set_Appserver so that InicializaServer can rebuild the channel without the
        /// client supplying the address again.
        /// </summary>
        String g_servidor;
        String g_puerto;

        /// <summary>
        /// Appended after the exception type name when a communication or timeout failure is
        /// reported, so the client sees this text instead of the WCF message.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM creates the class through this public parameterless constructor, so no channel
        /// exists yet and Set_Appserver must follow.
        /// </summary>
        public KBpBeven()
        {
        }

        #region IKBpBeven Generated Interface
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its catch has to come first:
            // server faults are reported directly and are not treated as a lost connection to
            // retry. C# rejects the reverse order.
            try
            {
                Object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so the COM caller receives a Null
                // variant rather than an Empty one.
                if (result == null)
                    return DBNull.Value;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Builds a new channel, logs in again with the saved login data and repeats the
                // call once. An exception from the repeated call leaves this method without being
                // converted to COMException.
                InicializaServer();
                Object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return DBNull.Value;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                Object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return DBNull.Value;
                return result;
            }
            catch (Exception e)
            {
                // The type name is joined to the message with no separator, so a cast failure
                // reads "System.InvalidCastException" followed directly by its text.
                throw new COMException(e.GetType().FullName + e.Message);
            }
            
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The WCF contract takes a string and an object array, so COM Null values are replaced
            // before the call.
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";

            // A single value is wrapped in a one-element array. For example, Params = 5 becomes
            // {5}, Params = DBNull becomes {""}, and an existing array is passed as it is.
            object[] aParams;
            if (Params is object[]) {
                aParams = (object[])Params;
            }
            else {
                aParams = new object[1];
                aParams[0] = Params;
            }

            try
            {
                Object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParams, ref OwnerData);
                // The caller's Params is reset to an empty string after each call, so values the
                // server returns in aParams do not reach the caller.
                Params = "";
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParams, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                Object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParams, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] aData;
            // Data must be DBNull or an object array, and DBNull is sent as {""}. The cast runs
            // before the try, so a failed cast is not converted to COMException.
            if (!(Data is DBNull))
            {
                aData = (Object[])Data;
            }
            else
            {
                aData = new object[1];
                aData[0] = "";
            }
            
            try
            {
                return com.AS_DataRequest(ProviderName, aData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Only a communication failure gets a new channel and a repeated call, and a
                // timeout is reported with the inactivity message instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, aData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Unlike the other provider calls, AS_Execute never reconnects: a communication
                // failure is reported with its own message.
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the call so that InicializaServer can repeat this login after the
                // channel is rebuilt.
                g_data_in = p_data_in;
                Object[] d_in = (Object[])p_data_in;
                Object[] d_out;
                int result = com.ProgramLogin(d_in, out d_out, out p_txtError);
                p_data_out = d_out;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // A communication or timeout failure does not throw: the method returns 0, puts a
                // boxed 0 in p_data_out and puts the WCF message in p_txtError. InicializaServer
                // throws only when the result is 1, so a failed re-login there lets the repeated
                // call go ahead.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] d_in;
            // DBNull becomes {""}, and any other value must be an object array. This cast sits
            // outside the try, so a wrong type surfaces as InvalidCastException.
            if (pDataIN is DBNull)
            {
                d_in = new Object[1];
                d_in[0] = "";
            }
            else
            {
                d_in = (Object[])pDataIN;
            }
                
            try
            {
                Object[] d_out;
                int result = com.Generic(d_in, out d_out);
                pDataOUT = d_out;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // From this member onward, two spaces separate the exception type name from the
                // text.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so a non-array argument is reported as a
                // COMException whose text begins with "System.InvalidCastException".
                Object[] aPrograma = (Object[])pArrPrograma;
                Object[] d_out;
                com.BuscarPathProgramaArreglo(aPrograma, pStParams, pStTipUsua, pStCodUsua, out d_out);
                pDataOUT = d_out;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                Object[] d_in = (Object[])pDataIN;
                return com.GenerarRMT(d_in);
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                Object[] d_in = (Object[])pDataIN;
                com.AsignaEmpresa(d_in);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                Object[] d_in = (Object[])pDataIN;
                Object[] d_out;
                int result = com.EjecutarSQL(d_in, out d_out, out pStError);
                pDataOUT = d_out;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The input is cast again because the variables declared in the try block are out
                // of scope in the catch block.
                Object[] d_in = (Object[])pDataIN;
                Object[] d_out;
                int result = com.EjecutarSQL(d_in, out d_out, out pStError);
                pDataOUT = d_out;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                Object[] d_in = (Object[])pDataIN;
                Object[] d_out;
                int result = com.EjecutarSQL(d_in, out d_out, out pStError);
                pDataOUT = d_out;
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// LocalQuery, ManageTransaction and EnviarCorreo do not reconnect: a communication or
        /// timeout failure reaches the client as a COMException carrying the inactivity message.
        /// </summary>
        public int LocalQuery(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                Object[] d_in = (Object[])pDataIn;
                Object[] d_out;
                int result = com.LocalQuery(d_in, out d_out, out pStError);
                pDataOut = d_out;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public int ManageTransaction(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                Object[] d_in = (Object[])pDataIn;
                Object[] d_out;
                int result = com.ManageTransaction(d_in, out d_out, out pStError);
                pDataOut = d_out;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EnviarCorreo(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                Object[] d_in = (Object[])pDataIn;
                Object[] d_out;
                int result = com.EnviarCorreo(d_in, out d_out, out pStError);
                pDataOut = d_out;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        #endregion
        #region Non-Generated Code

        /// <summary>
        /// Called from the catch blocks that retry: it rebuilds the channel with the saved server
        /// and port and repeats the saved login. It depends on Set_Appserver and ProgramLogin
        /// having run earlier.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor,
                g_puerto);
            int pResult = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            // A result of 1 is treated as a failed login and raised with the server's error text,
            // which stops the retry before the original call is repeated.
            if (pResult == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// The address is saved before the channel is built so that later reconnections reuse it.
        /// </summary>
        public void Set_Appserver(string servidor, string puerto)
        {
            g_servidor = servidor;
            g_puerto = puerto;

            // Each call builds a new wrapper and replaces com with its channel, so every later
            // operation uses this server and port.
            KactusDiscovery.ServiceWrapper<ServiceReference.IKBpBevenWCF> wrapper = new KactusDiscovery.ServiceWrapper<ServiceReference.IKBpBevenWCF>(servidor, puerto);
            com = wrapper.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                // A faulted WCF channel cannot be closed gracefully, since Close throws on it, so
                // it is aborted. Any other state is closed normally.
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }
        #endregion
    }
}
