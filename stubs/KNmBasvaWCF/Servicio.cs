// Stand-in for the Kactus application server's operations: plain answers computed from what
// each one receives. ServidorKNmBasva dispatches to it.
namespace KNmBasvaWCF
{
    using System;
    using KNmBasvaBD.ServiceReference;

    public class Servicio : IKNmBasvaWCF
    {
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) { ErrorCount = 0; return Delta; }
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData) { RecsOut = Count; return Params; }
        public object AS_DataRequest(string ProviderName, object[] Data) { return Data; }
        public object AS_GetProviderNames() { return "KNmBasvaWCF"; }
        public object AS_GetParams(string ProviderName, ref object OwnerData) { return OwnerData; }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) { return Row; }
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) { OwnerData = Params; }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[0]; pStError = "";
            if (pDataIN == null || pDataIN.Length == 0 || pDataIN[0] == null || pDataIN[0].ToString() == "") { pStError = "Login rechazado: falta el usuario"; return 1; }
            pDataOUT = pDataIN; return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT) { pDataOUT = pDataIN; return pDataIN.Length; }
        public DateTime BuscarFechaServidor() { return DateTime.Now; }
        public void ActualizarSalidas(string pStCodProg) { }
        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) { pDataOUT = pArrPrograma; }
        public int GenerarRMT(object[] pDataIN) { return pDataIN.Length; }
        public void AsignaEmpresa(object[] pDataIN) { }
        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) { pDataOUT = pDataIN; pStError = ""; return 0; }
    }
}
