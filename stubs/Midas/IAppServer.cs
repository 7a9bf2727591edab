// Stand-in for the MIDAS type library's IAppServer interface, the interop interface
// that desktop clients call. That type library is outside code that no registry serves;
// this holds only the seven members that KNmBasva implements for it.
namespace Midas
{
    using System;

    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref object Params, ref object OwnerData);
        object AS_DataRequest(String ProviderName, object Data);
        object AS_GetProviderNames();
        object AS_GetParams(String ProviderName, ref object OwnerData);
        object AS_RowRequest(String ProviderName, object Row, int RequestType, ref object OwnerData);
        void AS_Execute(String ProviderName, String CommandText, ref object Params, ref object OwnerData);
    }
}
