/*
 * Declares the COM-visible operations that AppServerProxy exposes to COM callers; it forwards each
 * one to the service channel and rethrows service errors as COMException.
 */
using System;
using System.Runtime.InteropServices;

namespace KactusClient
{
    [Guid("D6EFCCFD-7011-4D57-90E0-8ED6FE8B6FFC"), ComVisibleAttribute(true)]
    public interface IAppServerProxy
    {
        /// <summary>
        /// Must be called first, because it builds the channel that every other member here calls
        /// through.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
