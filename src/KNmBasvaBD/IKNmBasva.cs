/*
 * Declares the COM-visible contract, with a fixed GUID, for the login, generic, date, path and SQL
 * operations. Array arguments are typed as object so COM callers can pass variants, and the
 * implementing class casts them before forwarding.
 */
namespace KNmBasvaBD
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("F58ED396-6F54-46AD-8479-FB60497AE204")]
    public interface IKNmBasva
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);

        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }

}
