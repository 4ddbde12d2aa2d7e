/*
 * Exposes REST entry points for login, cards, entity data info, reports, wizards, action, data and
 * modal views, temp tables, document management, import and export, and authentication. Most
 * methods return strings built by a dedicated Rest*Engine created for each call. Every engine
 * receives the caller's UserContext, so data scope comes from that context and not from state held
 * here; the class itself keeps only a constant key. Integer arguments are cast to enums before
 * reaching engines. The configurator login first encrypts its credentials into a DataParameters
 * set and then passes that set to CoreEngine.LoginConfigurator.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace Pellarex.EstroAF.Services
{
	/// <summary>
	/// Metodi REST per il frame work estro
	/// </summary>
	public class RestService
	{
		#region Key

		/// <summary>
		/// CA VALE SOLO PER IL LOGIN_CONFIGURATOR !!!
		/// </summary>
		private const string mKEY = @"{KEY_PLACEHOLDER}"; 
		#endregion

		#region Login
		/// <summary>
		/// Effettua il login
		/// </summary>
		/// <returns></returns>
		public UserContext Login(int idTenant, string claimUserValue, string claimPasswordValue, string dbSource, Dictionary<string, string> requestHeaders)
		{
			// Tenant id, user and password claims, data source and request headers go to
			// CoreEngine.Login unchanged; the returned UserContext is what the other methods here
			// take as context.
			return new CoreEngine().Login(idTenant, claimUserValue, claimPasswordValue, dbSource, requestHeaders);
		}
		#endregion

		#region Card
		/// <summary>
		/// Legge una card
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="pkValue"></param>
		/// <param name="context"></param>
		/// <param name="checkSecurity"></param>
		/// <param name="log"></param>
		/// <returns></returns>
		public string CardRead(string itemName, string pkValue, UserContext context, bool checkSecurity = true, ILogHelper log = null)
		{
			// checkSecurity defaults to true and log to null; a caller passing false reads without
			// the check that flag controls in the engine.
			return new RestCardEngine(context, checkSecurity, log).Read(itemName, pkValue);
		}

		/// <summary>
		/// Cancella una card
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="pkValue"></param>
		/// <param name="context"></param>
		/// <param name="checkSecurity"></param>
		/// <param name="log"></param>
		/// <returns></returns>
		public string CardDelete(string itemName, string pkValue, UserContext context, bool checkSecurity = true, ILogHelper log = null)
		{
			// Built with the same engine constructor as CardRead, so the same checkSecurity and
			// log defaults apply.
			return new RestCardEngine(context, checkSecurity, log).Delete(itemName, pkValue);
		}

		/// <summary>
		/// Salva una card
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="json"></param>
		/// <param name="added"></param>
		/// <param name="context"></param>
		/// <param name="checkSecurity"></param>
		/// <param name="log"></param>
		/// <returns></returns>
		public string CardUpdate(string itemName, string json, bool added, UserContext context, bool checkSecurity = true, ILogHelper log = null)
		{
			var engine = new RestCardEngine(context, checkSecurity, log);
			// added picks the state handed to Update: true gives CardEntityState.Added and false
			// gives Modified.
			var state = added ? CardEntityState.Added : CardEntityState.Modified;
			return engine.Update(itemName, json, state);
		}

		/// <summary>
		/// Calcola i totali di una card
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="json"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string CardCalcolaTotali(string itemName, string json, UserContext context)
		{
			// Security checking is always on and no logger is given, since this method takes no
			// checkSecurity or log arguments.
			var engine = new RestCardEngine(context, true, null); 
			return engine.CalcolaTotali(itemName, json);
		}

		/// <summary>
		/// Metodo per abilitare/disabilitare i tasti.
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="pkValue"></param>
		/// <param name="entityState"></param>
		/// <param name="context"></param>
		/// <param name="checkSecurity"></param>
		/// <param name="log"></param>
		/// <returns></returns>
		public string CardCheckAllowAction(string itemName, string pkValue, int entityState, UserContext context, bool checkSecurity = true, ILogHelper log = null)
		{
			var engine = new RestCardEngine(context, checkSecurity, log);
			// entityState arrives as an int and is cast to CardEntityState with no range check; an
			// int outside the enum still yields a value, which the engine receives as is.
			return engine.CheckAllowAction(itemName, (CardEntityState)entityState, pkValue);
		}
		#endregion

		#region EDI
		/// <summary>
		/// Esegue il metodo GetEntityDataInfo
		/// </summary>
		/// <param name="entityName"></param>
		/// <param name="param"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string EDIRead(string entityName, object param, UserContext context)
		{
			// param is typed object, so its shape is interpreted entirely by RestEdiEngine.
			var engine = new RestEdiEngine(context);
			return engine.GetEntityDataInfo(entityName,param);
		}
		#endregion
		#region Report
		/// <summary>
		/// Ritorna i dati per la gestione del report
		/// </summary>
		public string ReportRead(string itemName, string paramEntity, UserContext context, ILogHelper log = null)
		{
			// Read returns the report setup as a string; ReportExecute below runs the report from
			// the JSON the client sends back.
			return new RestReportEngine(context, null).Read(itemName, paramEntity);
		}

		/// <summary>
		/// Esegue il report
		/// </summary>
		public string ReportExecute(string itemName, string json, UserContext context)
		{
			// Execution starts from the JSON given by the client and uses the same context as the
			// read.
			return new RestReportEngine(context, null).Execute(itemName, json);
		}

		#endregion 

		#region Wizard
		/// <summary>
		/// Ritorna i dati per la gestione del wizard
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="paramEntity"></param>
		/// <param name="context"></param>
		public string WizardRead(string itemName, string paramEntity, UserContext context)
		{
			// Same Read then Execute pattern as reports: Read supplies the wizard data, and
			// Execute receives the client's JSON.
			return new RestWizardEngine(context, null).Read(itemName, paramEntity);
		}

		/// <summary>
		/// Esegue il wizard
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="json"></param>
		/// <param name="context"></param>
		public string WizardExecute(string itemName, string json, UserContext context)
		{
			// A new engine is built here too, so nothing from WizardRead carries over except what
			// the client sends back in json.
			return new RestWizardEngine(context, null).Execute(itemName, json);
		}
		#endregion 

		#region ActionView
		/// <summary>
		/// Metodo di Read per quando il modal viene caricato per eseguire l'operazione con il motore di run dell'applicazione.
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="paramEntity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string ActionViewRead(string itemName, string paramEntity, UserContext context)
		{
			// Action views, data views and modals each follow this Read and Execute pair; only the
			// engine class that handles the item differs.
			return new RestActionViewEngine(context, null).Read(itemName, paramEntity);
		}
		/// <summary>
		/// Metodo di Execute per quando il modal viene caricato per eseguire l'operazione con il motore di run dell'applicazione.
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="json"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string ActionViewExecute(string itemName, string json, UserContext context)
		{
			// Paired with ActionViewRead; the execute step gets only itemName, json and context.
			return new RestActionViewEngine(context, null).Execute(itemName, json);
		}
		#endregion

		#region DataView
		/// <summary>
		/// Metodo di Read per quando il modal viene caricato per eseguire l'operazione con il motore di run dell'applicazione.
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="paramEntity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string DataViewRead(string itemName, string paramEntity, UserContext context)
		{
			// Same pattern, handled by RestDataViewEngine.
			return new RestDataViewEngine(context, null).Read(itemName, paramEntity);
		}
		/// <summary>
		/// Metodo di Execute per quando il modal viene caricato per eseguire l'operazione con il motore di run dell'applicazione.
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="json"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string DataViewExecute(string itemName, string json, UserContext context)
		{
			// Paired with DataViewRead, through a new engine instance.
			return new RestDataViewEngine(context, null).Execute(itemName, json);
		}
		#endregion

		#region Modal
		/// <summary>
		/// Metodo di Read per quando il modal viene caricato per eseguire l'operazione con il motore di run dell'applicazione.
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="paramEntity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string ModalRead(string itemName, string paramEntity, UserContext context)
		{
			// Same pattern, handled by RestModalEngine.
			return new RestModalEngine(context, null).Read(itemName, paramEntity);
		}
		/// <summary>
		/// Metodo di Execute per quando il modal viene caricato per eseguire l'operazione con il motore di run dell'applicazione.
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="json"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string ModalExecute(string itemName, string json, UserContext context)
		{
			// Paired with ModalRead, through a new engine instance.
			return new RestModalEngine(context, null).Execute(itemName, json);
		}
		#endregion

		#region TempTable
		/// <summary>
		/// Metodo per ritornare la pagina di ttemp table uguale a quella di SPA
		/// </summary>
		/// <param name="page"></param>
		/// <param name="tempTableName"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string TempTableGetPage(int page, string tempTableName, string rowType, UserContext context)
		{
			// page and rowType are forwarded together with the temporary table name, and the page
			// comes back as a string.
			return new RestTempTableEngine(context, null).GetPage(page, tempTableName, rowType);
		}

		/// <summary>
		/// Drop della tabella temporanea
		/// </summary>
		/// <param name="itemName"></param>
		public void TempTableDrop(string itemName, UserContext context)
		{
			// The argument named itemName is what the engine's Drop receives; nothing is returned,
			// so the caller gets no result object.
			new RestTempTableEngine(context, null).Drop(itemName);
		}
		#endregion

		#region DMS
		/// <summary>
		/// Restituisce la lista di allegati per una determinata pk
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="pk"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string DMSReadAttachmentList(string itemName, string pk, UserContext context)
		{
			// The attachment list for one record, identified by item name and key string, is
			// returned as a string.
			return new RestDMSEngine(context).ReadAttachmentList(itemName, pk);
		}
		/// <summary>
		/// Restituisce un singolo allegato
		/// </summary>
		public byte[] DMSGetAttachment(int idAttachment, UserContext context)
		{
			// Returns raw bytes, not JSON, addressed by the attachment id alone.
			return new RestDMSEngine(context).GetAttachment(idAttachment);
		}
		/// <summary>
		/// Salva un allegato nel gestore documenti
		/// </summary>
		public string DMSSaveCardAttachment(string itemName, string pk, string fileName, byte[] fileContent, bool isPrimary, int feAttachmentType, bool attachToEmailByDefault, UserContext context)
		{
			// feAttachmentType arrives as an int and is cast to FeAttachmentType without a range
			// check before it reaches the engine.
			return new RestDMSEngine(context).SaveCardAttachment(itemName, pk, fileName, fileContent, isPrimary, (FeAttachmentType)feAttachmentType, attachToEmailByDefault);
		}
		/// <summary>
		/// Ritorna l'elenco dei metadati configurati per il DMS
		/// </summary>
		public string DMSGetMetadata(UserContext context)
		{
			// The DMS metadata configuration is read through a new RestDMSEngine and returned as a
			// string.
			return new RestDMSEngine(context).GetMetadata();
        }
        /// <summary>
        /// Ricerca degli allegati a partire dai metadati
        /// </summary>
        public string DMSSearchByMetadata(string jsonSearchParameters, UserContext context)
        {
            // The JSON is deserialized here into DMSClassTags, so malformed input fails in this
            // method before any engine is created.
            List<DMSClassTags> searchParameters = JsonHelper.Deserialize<List<DMSClassTags>>(jsonSearchParameters, null);
            return new RestDMSEngine(context).SearchByMetadata(searchParameters);
        }
		#endregion

		#region WSService
		/// <summary>
		/// A new WSService is built on every call; service name, parameters and timeout pass
		/// through to CallService unchanged.
		/// </summary>
		public WSResult RPCCall(string serviceName, DataParameters parameters, int timeOut)
		{
			WSService service = new WSService();
			return service.CallService(serviceName, parameters, timeOut);
		}
		#endregion

		#region LoginConfigurator
		public UserContext LoginConfigurator(int idTenant, string userName, string password)
		{
			// Credentials are encrypted into a parameter set first; CoreEngine.LoginConfigurator
			// receives only that set, never the plain values.
			var parameters = CreateConfiguratorLoginParameters(idTenant, userName, password);
			return new CoreEngine().LoginConfigurator(parameters);
		} 

		/// <summary>
		/// Compone il set di dati di login del configurator
		/// </summary>
		/// <param name="idTenant"></param>
		/// <param name="userName"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		private DataParameters CreateConfiguratorLoginParameters(int idTenant, string userName, string password)
		{
			// Every value added is a string encrypted with EncryptStringAES under the class
			// constant key, including the numeric tenant id, which is first converted with
			// ToString.
			DataParameters parameters = new DataParameters();

			// Tenant
			string encIdTenant = CryptHelper.EncryptStringAES(idTenant.ToString(), mKEY);
			// For example, idTenant 7 becomes the text 7, which is then encrypted and stored under
			// IdTenant with DataType.String.
			parameters.Add(new DataParameter("IdTenant", DataType.String, encIdTenant));

			// UserName
			string encUser = CryptHelper.EncryptStringAES(userName, mKEY);
			// The user name is encrypted under the same key and stored under UserName.
			parameters.Add(new DataParameter("UserName", DataType.String, encUser));

			// Eventuale Password
			if (password != null)
			{
				// The password is optional: when it is null, no Password parameter is added at
				// all, rather than an encrypted empty value.
				string encPassword = CryptHelper.EncryptStringAES(password, mKEY);
				parameters.Add(new DataParameter("Password", DataType.String, encPassword));
			}

			// DbSource -> Configurator!
			parameters.Add(new DataParameter("DBSource", DataType.String, CryptHelper.EncryptStringAES("AppConfig", mKEY)));

			// Data Applicazione
			string appDate = DateTime.Now.ToString("dd/MM/yyyy");
			// Uses the server's local date; the / in the custom format is the current culture's
			// date separator, so the text can differ between server cultures.
			string encAppDate = CryptHelper.EncryptStringAES(appDate, mKEY);
			parameters.Add(new DataParameter("ApplicationDate", DataType.String, encAppDate));

			// Client Name
			string clientName = Dns.GetHostEntry("LocalHost").HostName;
			// The local host name is resolved through DNS; Dns.GetHostEntry throws if resolution
			// fails, and that aborts the whole configurator login.
			if (parameters.FindByName("ClientName") == null)
				parameters.Add(new DataParameter("ClientName", DataType.String, CryptHelper.EncryptStringAES(clientName, mKEY)));

			return parameters;
		}
		#endregion

		/// <summary>
		/// Salva errori ricevuti da client
		/// </summary>
		/// <returns></returns>
		public void SaveServerError(string service, string operationName, Exception ex)
		{
			// Client errors are logged through RestEngine, whereas CoreService.SaveServerError
			// uses CoreEngine.
			new RestEngine().SaveServerError(service, operationName, ex);
		}

		/// <summary>
		/// Legge un DBSource
		/// </summary>
		/// <param name="dbSource"></param>
		/// <returns></returns>
		public DatabaseInfo GetDBSource(string dbSource, int idTenant)
		{
			// Looks up a data source by name within the given tenant and returns it as a
			// DatabaseInfo.
			return new RestEngine().GetDBSource(dbSource, idTenant);
		}

		public string GetAllODataFeedConfig()
		{
			var engine = new RestEngine();
			// The engine returns the OData feed configuration as an object, and this method
			// serializes it to a JSON string.
			return JsonHelper.Serialize(engine.GetAllODataFeedConfig(), null);
		}

		public string GetSqlView(string prefix, string viewName, string sql)
		{
			var engine = new RestEngine();
			// prefix, viewName and sql are forwarded, and the engine's string result is returned
			// as is.
			return engine.GetSqlView(prefix, viewName, sql);
		}

		#region XmlImportExport

		#region Import
		/// <summary>
		/// Importa un file
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="timeout"></param>
		/// <param name="fileName"></param>
		/// <param name="xmlFileContent"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string ImportXml(string itemName, int timeout, string fileName, string xmlFileContent, UserContext context)
		{
			// Both imports share one Import entry point; only the UIImportExportType value and the
			// content type differ, string for XML and byte[] for Excel.
			return new RestImportExportEngine(context, null).Import(itemName, UIImportExportType.Xml, timeout, fileName, xmlFileContent);
		}

		/// <summary>
		/// Importa un file excel
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="timeout"></param>
		/// <param name="fileName"></param>
		/// <param name="excelFileContent"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public string ImportExcel(string itemName, int timeout, string fileName, byte[] excelFileContent, UserContext context)
		{
			// Excel content arrives as raw bytes, while the XML import takes text.
			return new RestImportExportEngine(context, null).Import(itemName, UIImportExportType.Excel, timeout, fileName, excelFileContent);
		}
		#endregion

		#region Export
		/// <summary>
		/// Esporta un datagld
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="pkvalue"></param>
		/// <param name="timeout"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public byte[] ExportXml(string itemName, string pkvalue, int timeout, UserContext context)
		{
			// Exports mirror imports: one Export call with the format set by UIImportExportType
			// and the record chosen by pkvalue; the file comes back as bytes.
			return new RestImportExportEngine(context, null).Export(itemName, pkvalue, UIImportExportType.Xml, timeout);
		}

		/// <summary>
		/// Esporta un excel
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="pkvalue"></param>
		/// <param name="timeout"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public byte[] ExportExcel(string itemName, string pkvalue, int timeout, UserContext context)
		{
			// Same Export call as ExportXml, with the Excel format selected.
			return new RestImportExportEngine(context, null).Export(itemName, pkvalue, UIImportExportType.Excel, timeout);
		}
		#endregion
		#endregion

		#region Authentication
		/// <summary>
		/// Crea un motore di autenticazione dato lo scheme
		/// </summary>
		/// <param name="scheme"></param>
		/// <returns></returns>
		public IAuthenticationEngine CreateAuthenticationEngine(string scheme)
		{
			// The engine is looked up by scheme name; AuthenticationFactory decides what an
			// unknown scheme yields.
			return AuthenticationFactory.Create(scheme);
		}
		#endregion

        /// <summary>
        /// Serve al RestEngine per diventare ITableSchemaDAL
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
		public DataTable FillSchema(string sql)
        {
            // A new RestEngine per call, as in every RestEngine method here; the schema for the
            // SQL is returned as a DataTable.
            return new RestEngine().FillSchema(sql);
        }

        /// <summary>
        /// Serve al RestEngine per diventare IDMSAppConfigDAL
        /// </summary>
        /// <returns></returns>
        public string GetConnectionString()
        {
            // The connection string is read through a new RestEngine on each call.
            return new RestEngine().GetConnectionString();
        }


		/// <summary>
		/// Gestisce l'oggetto ProductImageDAL
		/// </summary>
		/// <returns></returns>
		public IProductImageDAL CreateProductImageDAL()
		{
			// Returns a DAL object built by RestEngine; the caller keeps this interface and uses
			// it directly, instead of getting a one-shot result.
			return new RestEngine().CreateProductImageDAL();
		}

        public ISysNoteDAL CreateSysNoteDAL()
        {
            // Same approach as CreateProductImageDAL, for the ISysNoteDAL interface.
            return new RestEngine().CreateSysNoteDAL();
        }
    }
}
