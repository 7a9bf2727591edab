namespace KNmBasvaBD.ServiceReference
{
    using System;
    using System.ServiceModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Security.Cryptography;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmBasvaWCF", SessionMode = System.ServiceModel.SessionMode.Required)]
    public interface IKNmBasvaWCF
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmBasvaWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        System.Object AS_ApplyUpdates(string ProviderName, System.Object Delta, int MaxErrors, out int ErrorCount, ref System.Object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmBasvaWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        System.Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref System.Object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmBasvaWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        System.Object AS_DataRequest(string ProviderName, System.Object[] Data);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmBasvaWCF/AS_GetProviderNamesResponse")]
        System.Object AS_GetProviderNames();

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmBasvaWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        System.Object AS_GetParams(string ProviderName, ref System.Object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmBasvaWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        System.Object AS_RowRequest(string ProviderName, System.Object Row, int RequestType, ref System.Object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/AS_Execute", ReplyAction = "http://kactus/IKNmBasvaWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref System.Object Params, ref System.Object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmBasvaWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        int ProgramLogin(Object[] pDataIN, out Object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/Generic", ReplyAction = "http://kactus/IKNmBasvaWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        int Generic(Object[] pDataIN, out Object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmBasvaWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmBasvaWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmBasvaWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmBasvaWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        int GenerarRMT(Object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmBasvaWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        void AsignaEmpresa(Object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmBasvaWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmBasvaWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(Object[]))]
        int EjecutarSQL(Object[] pDataIN, out Object[] pDataOUT, out string pStError);
    }


}
