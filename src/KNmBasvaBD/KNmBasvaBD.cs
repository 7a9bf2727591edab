/*
 * Exposes a COM class that forwards every IKNmBasva and Midas.IAppServer call to a WCF service
 * channel held in one field. Set_Appserver must run first because it builds that channel, and
 * ProgramLogin saves its input so InicializaServer can later rebuild the channel and log in again
 * with the same data. On a CommunicationException, several of the Midas calls and EjecutarSQL
 * reconnect this way and retry once. The other methods, and every other failure, are turned into
 * COMException for the COM caller. Dispose ends the channel by closing it, or aborting it when it
 * is faulted.
 */
namespace KNmBasvaBD
{
    using System;
    using System.ServiceModel;
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;
    using System.Security.Cryptography;
    using KNmBasvaBD.ServiceReference;

    /// <summary>
    /// AutoDual generates a class interface usable by both early-bound and late-bound COM clients,
    /// and the ProgId lets scripts create the object by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("B72113EF-333F-4B52-A679-B4DF0EDAC99E")]
    [ProgId("KNmBasvaBD.KNmBasva")]

    public class KNmBasva : IKNmBasva, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Stays null until Set_Appserver runs, so any call before it fails inside the try and
        /// reaches the caller as a COMException.
        /// </summary>
        private IKNmBasvaWCF com = null;

        /// <summary>
        /// User-facing inactivity text, appended to the exception type name when a timeout or
        /// broken connection is reported instead of the service's own message.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Connection and login state captured by Set_Appserver and ProgramLogin, kept only so
        /// InicializaServer can replay both calls after the channel drops.
        /// </summary>
        private object g_data_in; private object g_data_out; private string g_Txterror; private string g_servidor; private string g_puerto;
        /// <summary>
        /// Reconnects with the saved server and port, then repeats the last login with the saved
        /// input. Only a result of 1 is treated as failure and raised with the server's error text.
        /// A result of 0 from ProgramLogin's own connection handling does not throw here, so the
        /// caller still retries.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto); int rs = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (rs == 1) { throw new System.Runtime.InteropServices.COMException(g_Txterror); }
        }
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // A null result becomes DBNull.Value so the COM caller receives a Null variant rather
            // than an empty one. The catch for FaultException must come before the one for
            // CommunicationException because it derives from it. The retried call in the catch
            // block has no try of its own, so its exceptions reach the caller unconverted.
            try { object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); if (data == null) { return DBNull.Value; } return data; }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { InicializaServer(); object dataT = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); if (dataT == null) { return DBNull.Value; } return dataT; }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref object Params, ref object OwnerData)
        {
            // A null command is sent as an empty string.
            if (CommandText == null) { CommandText = ""; }
            // A DBNull parameter value is replaced by an empty string before it is wrapped below.
            if (Params is DBNull) { Params = ""; }
            // The service contract takes object[], so an array is passed as is and any single
            // value is wrapped. For example, Params = 5 gives {5}, and DBNull gives {""}.
            Object[] Parametros;
            if (Params is object[] && !(Params is DBNull)) { Parametros = (Object[])Params; }
            else { Parametros = new Object[1]; Parametros[0] = Params; }
            // Params is reset to an empty string after the call, so values the service writes back
            // into Parametros are not returned to the COM caller. Unlike the other calls, this one
            // also reconnects and retries after a TimeoutException.
            try { object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData); Params = ""; return data; }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { InicializaServer(); object dataT = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData); Params = ""; return dataT; }
            catch (TimeoutException ex) { InicializaServer(); object dataT = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData); Params = ""; return dataT; }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        public object AS_DataRequest(String ProviderName, object Data)
        {
            Object[] Parametros;
            // Any non-DBNull value must already be an object array. The cast runs outside the try,
            // so an InvalidCastException reaches the caller as is. DBNull becomes {""}.
            if (!(Data is DBNull)) { Parametros = (Object[])Data; }
            else { Parametros = new Object[1]; Parametros[0] = ""; }
            try { return com.AS_DataRequest(ProviderName, Parametros); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { InicializaServer(); return com.AS_DataRequest(ProviderName, Parametros); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_GetProviderNames()
        {
            try { return com.AS_GetProviderNames(); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { InicializaServer(); return com.AS_GetProviderNames(); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        public object AS_GetParams(String ProviderName, ref object OwnerData)
        {
            try { return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { InicializaServer(); return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        public object AS_RowRequest(String ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try { return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { InicializaServer(); return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        /// <summary>
        /// Unlike the other Midas calls, a dropped connection here is reported rather than retried.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref object Params, ref object OwnerData)
        {
            try { com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Saves the server and port for InicializaServer, then replaces the channel with one
        /// created through ServiceWrapper. Every other method depends on this having run.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor; g_puerto = pStPuerto;
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmBasvaWCF>(pStServidor, pStPuerto).Channel;
        }
        private void OnChannelFaulted(object sender, EventArgs e) { }
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            // The input is stored before the call, so even a failed login leaves it available for
            // replay. A broken connection or timeout does not throw: the method returns 0, sets
            // p_data_out to 0 and puts the message in p_txtError.
            try { g_data_in = p_data_in; Object[] Par_data_out; int Result_return = com.ProgramLogin((Object[])p_data_in, out Par_data_out, out p_txtError); p_data_out = Par_data_out; return Result_return; }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { p_data_out = 0; p_txtError = ex.Message; return 0; }
            catch (TimeoutException ex) { p_data_out = 0; p_txtError = ex.Message; return 0; }
            catch (Exception ex) { throw new COMException(ex.Message); }
        }
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            object[] tmppDataIN;
            // DBNull becomes a one-element array holding an empty string. Any other value must be
            // an object array or the cast throws. There is no reconnect, and a dropped connection
            // is reported with the inactivity message.
            if (pDataIN is DBNull) { tmppDataIN = new object[1]; tmppDataIN[0] = ""; }
            else { tmppDataIN = (Object[])pDataIN; }
            try { Object[] Par_data_out; int Result_return = com.Generic(tmppDataIN, out Par_data_out); pDataOUT = Par_data_out; return Result_return; }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + this.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public DateTime BuscarFechaServidor()
        {
            // From this method through AsignaEmpresa, a broken connection or timeout is reported
            // with the inactivity text and is not retried. The type name is separated from the
            // text by two spaces.
            try { return com.BuscarFechaServidor(); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try { com.ActualizarSalidas(pStCodProg); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT)
        {
            // The program array and the output are cast between object and object[] to match the
            // service contract.
            try { Object[] Par_data_out; com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out Par_data_out); pDataOUT = Par_data_out; }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        public int GenerarRMT(Object pDataIN)
        {
            try { return com.GenerarRMT((Object[])pDataIN); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        public void AsignaEmpresa(Object pDataIN)
        {
            try { com.AsignaEmpresa((Object[])pDataIN); }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            Object[] TmpDataOut; int rt;
            // EjecutarSQL reconnects and retries once on a CommunicationException, as the Midas
            // data calls do, while a timeout is only reported.
            try { rt = com.EjecutarSQL((Object[])pDataIN, out TmpDataOut, out pStError); pDataOUT = TmpDataOut; return rt; }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { InicializaServer(); rt = com.EjecutarSQL((Object[])pDataIN, out TmpDataOut, out pStError); pDataOUT = TmpDataOut; return rt; }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + this.Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }


        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel cannot be closed gracefully, because Close would throw, so
                // it is aborted. Any other state gets a normal Close.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((ICommunicationObject)com).Close();
                }
            }
        }

    }
}
