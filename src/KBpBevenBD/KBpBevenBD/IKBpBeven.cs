/*
 * Declares the COM-visible contract through which COM clients reach the application server:
 * session setup, login, generic calls, server date, program paths and database operations. The
 * implementing class forwards each member to a matching WCF operation. Because that class builds
 * its channel only in Set_Appserver, a client calls Set_Appserver first and ProgramLogin next.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;

namespace KBpBevenBD
{
    /// <summary>
    /// The fixed GUID is the interface identity that COM clients bind to, so changing it breaks
    /// existing registrations and compiled clients.
    /// </summary>
    [Guid("54C5582A-42C6-4CB8-9FF3-06D3A7E6EA0F")]
    [ComVisible(true)]
    public interface IKBpBeven
    {
        //Session methods
        void Set_Appserver(String servidor, String puerto);

        // Operaciones Generales
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        /// <summary>
        /// Passing DBNull as pDataIN is accepted and becomes a one-element array holding an empty
        /// string in the implementing class.
        /// </summary>
        Int32 Generic(Object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, 
                                        String pStParams, 
                                        String pStTipUsua, 
                                        String pStCodUsua, 
                                        out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);


        //Operaciones sobre BD
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
        //Obtiene registros
        Int32 LocalQuery(Object pDataIn, out Object pDataOut, out String pStError);
        //Envía instrucciones individuales de mantenimiento, tales como INSERT, UPDATE, DELETE y SELECT. 
        Int32 ManageTransaction(Object pDataIn, out Object pDataOut, out String pStError);
        //Envía un correo
        Int32 EnviarCorreo(Object pDataIn, out Object pDataOut, out String pStError);

    }
}
