/*
 * Forwards calls to service objects that are looked up by an assembly-qualified type name at run
 * time, so member binding happens through the C# dynamic runtime rather than at compile time. Each
 * public method asks TypeHelper.Create for an object, calls the member with the same name, passes
 * its own arguments through, and converts the result to its declared return type. Almost every
 * method targets the CoreServices RestService type. GetSyncDataPremiseParameters instead targets
 * an OnlineEngine type and calls a member with a different name. The class has no fields, so no
 * state is carried between calls, and each call requests its service object anew.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Net.Http;


namespace Pellarex.EstroAF
{
    /// <summary>
    /// A misspelled member name, a changed argument count or order, or an incompatible return type
    /// in the target is not caught when building; each one surfaces as a runtime binder exception
    /// only when that method is called.
    /// </summary>
    public class RestServiceProxy
    {
        public UserContext Login(int idTenant, string claimUserValue, string claimPasswordValue, string dbSource, Dictionary<string, string> requestHeaders = null)
        {
            // The string has the form "Namespace.Type, Assembly". Both the type and its assembly
            // are resolved inside TypeHelper.Create, so a missing assembly or type fails here at
            // run time.
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The dynamic result is implicitly converted to UserContext on return. requestHeaders
            // defaults to null and is forwarded as null, with no empty dictionary substituted.
            return service.Login(idTenant, claimUserValue, claimPasswordValue, dbSource, requestHeaders);
        }

        public string CardRead(string itemName, string pkValue, UserContext context, ILogHelper log = null)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The literal true is inserted as the fourth argument, between context and log. The
            // target's parameter order must match, because a swap that still type-checks at run
            // time would pass the flag into the wrong parameter.
            return service.CardRead(itemName, pkValue, context, true, log);
        }

        public string CardDelete(string itemName, string pkValue, UserContext context, ILogHelper log = null)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.CardDelete(itemName, pkValue, context, true, log);
        }

        public string CardUpdate(string itemName, string input, bool added, UserContext context, ILogHelper log = null)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The order here is itemName, input, added, context, true, log. The added flag comes
            // before the context, unlike the read and delete calls, where the context directly
            // follows pkValue.
            return service.CardUpdate(itemName, input, added, context, true,log );
        }

        public string CardCheckAllowAction(string itemName, string pkValue, int entityState, UserContext context, ILogHelper log = null)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // entityState is passed as a plain int with no range check here. Any value the target
            // does not recognise is left to the target to handle.
            return service.CardCheckAllowAction(itemName, pkValue, entityState, context, true, log);
        }

         public string CardCalcolaTotali(string itemName, string input, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // Unlike the other Card methods, this one forwards no literal true and no log, so the
            // target member must accept exactly three arguments.
            return service.CardCalcolaTotali(itemName, input, context);
        }

        public string EDIRead(string itemName, Object param, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // param is declared as Object and is passed through unchanged. What shape it must have
            // is decided solely by the target's EDIRead.
            return service.EDIRead(itemName, param, context);
        }

        public string ReportRead(string itemName, string jsonParamEntity, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The Read and Execute methods for reports, wizards, action views, data views and
            // modals all share one shape: item name, a JSON string and the context go in, and a
            // string comes back.
            return service.ReportRead(itemName, jsonParamEntity, context);
        }

        public string ReportExecute(string itemName, string json, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.ReportExecute(itemName, json, context);
        }

        public string WizardRead(string itemName, string jsonParamEntity, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.WizardRead(itemName, jsonParamEntity, context);
        }

        public string WizardExecute(string itemName, string json, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.WizardExecute(itemName, json, context);
        }

        public string ActionViewRead(string itemName, string jsonParamEntity, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.ActionViewRead(itemName, jsonParamEntity, context);
        }

        public string ActionViewExecute(string itemName, string json, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.ActionViewExecute(itemName, json, context);
        }

        public string DataViewRead(string itemName, string jsonParamEntity, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.DataViewRead(itemName, jsonParamEntity, context);
        }

        public string DataViewExecute(string itemName, string json, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.DataViewExecute(itemName, json, context);
        }

    // ModalCard
    public string ModalRead(string itemName, string jsonParamEntity, UserContext context)
    {
        dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
        return service.ModalRead(itemName, jsonParamEntity, context);
    }

    public string ModalExecute(string itemName, string json, UserContext context)
    {
        dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
        return service.ModalExecute(itemName, json, context);
    }

    public string TempTableGetPage(int page, string tempTableName, string rowType, UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // page is forwarded without validation, so the target alone decides what zero,
            // negative or out-of-range page numbers produce.
            return service.TempTableGetPage(page, tempTableName, rowType,context);
        }

        public void TempTableDrop(string itemName,UserContext context)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // Because the method returns void, any value the target's TempTableDrop returns is
            // discarded.
            service.TempTableDrop(itemName,context);
        }

        public string DMSReadAttachmentList(string itemName,string pk, UserContext ctx)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.DMSReadAttachmentList(itemName,pk,ctx);
        }

        public string DMSSearchByMetadata(string searchParameters, UserContext ctx)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.DMSSearchByMetadata(searchParameters, ctx);
        }

        public byte[] DMSGetAttachment(int idAttachment, UserContext ctx)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The target's result must be a byte array at run time, or the implicit conversion to
            // byte[] throws.
            return service.DMSGetAttachment(idAttachment,ctx);
        }

        public string DMSSaveCardAttachment(string itemName,string pk, string fileName, byte[] fileContent, bool isPrimary, int feAttachmentType,bool attachToEmailByDefault, UserContext ctx)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // All eight arguments are passed positionally in the same order as this signature, so
            // reordering parameters on either side silently changes meaning whenever the types
            // still match.
            return service.DMSSaveCardAttachment(itemName, pk, fileName, fileContent, isPrimary, feAttachmentType, attachToEmailByDefault,ctx);
        }

        public string DMSGetMetadata(UserContext ctx)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.DMSGetMetadata(ctx);
        }
     
        public string ResetConservationStateAsync(string itemName, int IdDoc)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // Despite the name, nothing is awaited here. The dynamic result is converted straight
            // to string, so a target returning any other type, such as a task, throws at
            // conversion. Unlike most methods here, it takes no UserContext.
            return service.ResetConservationStateAsync(itemName, IdDoc);

        }

        public WSResult RPCCall(string serviceName, DataParameters parameters, int timeOut)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // timeOut is passed through unchanged. Its unit and the handling of zero or negative
            // values are defined only by the target.
            return service.RPCCall(serviceName, parameters, timeOut);
        }

        public UserContext LoginConfigurator(int idTenant, string claimUserValue, string claimPasswordValue)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // This takes no dbSource or headers, unlike Login, and the result must convert to
            // UserContext.
            return service.LoginConfigurator(idTenant, claimUserValue, claimPasswordValue);
        }

        public void SaveServerError(string serviceName,string operationName, Exception ex)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The exception object is handed over as is, and nothing is returned or rethrown from
            // here.
            service.SaveServerError(serviceName,operationName,ex);
        }

        public DatabaseInfo GetDBSource(string dBSource,int idTenant)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.GetDBSource(dBSource,idTenant);
        }

        public List<DTOodataConfig> GetAllODataFeedConfig()
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // res stays dynamic, so the following JsonHelper.Deserialize call is also bound at run
            // time against the actual type of res. The target must therefore return a value
            // Deserialize accepts.
            dynamic res = service.GetAllODataFeedConfig();

            // This is the only method that post-processes the target's result: it deserializes it
            // into a list of DTOodataConfig before returning.
            return JsonHelper.Deserialize<List<DTOodataConfig>>(res);
        }

        public string GetSqlView(string prefix,string viewName, string sql)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // prefix, viewName and sql are forwarded untouched, with no quoting or validation in
            // this layer.
            return service.GetSqlView(prefix, viewName, sql);
        }

        public string ImportXml(string itemName, int timeout, string fileName, string xmlFileContent, UserContext ctx)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.ImportXml(itemName,timeout,fileName,xmlFileContent,ctx);
        }

        public string ImportExcel(string itemName, int timeout, string fileName, byte[] excelFileContent, UserContext ctx)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The Excel import takes raw bytes, while ImportXml above takes the file content as a
            // string. Both forward timeout and fileName unchanged.
            return service.ImportExcel(itemName, timeout, fileName, excelFileContent, ctx);
        }

        public byte[] ExportXml(string itemName, string pkvalue, int timeout, UserContext ctx)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.ExportXml(itemName, pkvalue, timeout, ctx);
        }

        public byte[] ExportExcel(string itemName, string pkvalue, int timeout, UserContext ctx)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The export result must be a byte array at run time, as with ExportXml.
            return service.ExportExcel(itemName, pkvalue, timeout, ctx);
        }

        public Core.IAuthenticationEngine CreateAuthenticationEngine(string scheme)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The object the target returns must implement Core.IAuthenticationEngine, or the
            // conversion fails at run time. Handling of an unknown scheme is left to the target.
            return service.CreateAuthenticationEngine(scheme);
        }

        public string GetConnectionString()
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.GetConnectionString();
        }

        public DataTable FillSchema(string sql)
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // sql goes straight to the target, and the returned DataTable comes back exactly as
            // the target produced it.
            return service.FillSchema(sql);
        }

        public Core.IProductImageDAL CreateProductImageDAL()
        {
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            // The returned object must implement Core.IProductImageDAL for the implicit conversion
            // to succeed.
            return service.CreateProductImageDAL();
        }

        public string GetSyncDataPremiseParameters(int idAttivazione)
        {
            // This is the only method that resolves a different type and assembly (OnlineEngine).
            // It also calls GetPremiseParameters rather than a member matching this method's own
            // name.
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Online.RestSyncDataService, OnlineEngine");
            return service.GetPremiseParameters(idAttivazione);
        }

        public Core.ISysNoteDAL CreateSysNoteDAL()
        {
            // The returned object must implement Core.ISysNoteDAL. As with the other factory
            // methods here, it is created through the same RestService type.
            dynamic service = Pellarex.EstroAF.Core.TypeHelper.Create("Pellarex.EstroAF.Services.RestService, CoreServices");
            return service.CreateSysNoteDAL();
        }
    }
}
