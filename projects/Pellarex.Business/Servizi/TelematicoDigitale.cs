/*
 * Serves a client through one entry point, ExecuteAction, which reads a method name and its
 * arguments, calls the matching method on this instance and returns the outcome as a WSResult. The
 * methods behind it handle several jobs. They create, migrate and read the settings table
 * TELParametri. They keep the yearly progressive counters in TELNumerazioni. They record state
 * changes of sent, generated and imported electronic documents through the
 * TELAggiornaInfoDocumento procedures, and they store user-defined extra fields and SQL for the
 * export. Each method opens its own DataDB from DataDBFactory, so no state is carried between
 * calls. When the digital-file module is licensed and a DMS is configured, sent XML and receipts
 * are also filed as attachments through DMSEngine.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;
using System.Collections.Generic;
using Org.BouncyCastle.Math.EC;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Holds no fields, and every method builds its own connection and parameters. The methods
    /// share a few conventions. Id lists travel as comma-separated strings that FUNSplit turns into
    /// rows in SQL. A positive document id means an ATTDocTeste document, while zero or less means
    /// a COGPrimeNoteTeste entry found through IdDocTrasmissione.
    /// </summary>
    public class TelematicoDigitale : IWSCustomEngine
    {
        /// <summary>
        /// Internal, so instances can only be created inside this assembly; there is nothing to
        /// initialise.
        /// </summary>
        internal TelematicoDigitale()
        {
        }
        #region CustomServices

        /// <summary>
        /// parameters[0] carries the name of the method to run. Names starting with
        /// "EseguiStoredProcedure" take the procedure name from the next parameter, and the
        /// remaining DataParameters go through unchanged, keeping their names for the procedure.
        /// Any other name receives the remaining values by position only. The caller must therefore
        /// send them in the exact order of that method's parameter list, since their names are
        /// never looked at.
        /// </summary>
        public WSResult ExecuteAction(DataParameters parameters)
        {
            try
            {
                string nomeStoredProc = parameters[0].Value.ToString();
                WSResult result;
                if (nomeStoredProc.StartsWith("EseguiStoredProcedure"))//Se devo eseguire delle stored procedure specifiche nel back-end
                {
                    // Removing index 0 twice drops first the method name and then the procedure
                    // name, so what is left is only the procedure's own arguments.
                    parameters.Remove(parameters[0]);
                    string procedureName = Convert.ToString(parameters[0].Value);
                    parameters.Remove(parameters[0]);
                    result = (WSResult)TypeHelper.InvokeMethod(this, nomeStoredProc, procedureName, parameters);
                }
                else
                {
                    // Skip(1) drops the method name and the remaining values become the argument
                    // array. For example, a request ["UpdateTD", "12,15", "T1"] ends up as
                    // UpdateTD("12,15", "T1").
                    object wsResult = TypeHelper.InvokeMethod(this, nomeStoredProc, parameters.OfType<DataParameter>().Skip(1).Select(a => a.Value).ToArray());
                    WSResult wsr = wsResult as WSResult;
                    // Methods that already return a WSResult are passed through as they are. Any
                    // other return value, such as the id string from UpdateDataBaseGestionale or
                    // the list from GetIDDocInviatiList, is serialised to JSON first. A null
                    // return also takes the serialising path, because the as-cast yields null.
                    result = wsr != null ? wsr : new WSResult(JsonHelper.Serialize(wsResult));
                }
                return result;
            }
            catch (Exception)
            {
                // The bare throw lets any exception from the dispatch or the called method reach
                // the caller with its stack trace intact.
                throw;
            }

        }

       /// <summary>
       /// Runs a multi-batch SQL script and then stores the given version in the settings. The
       /// script separates its batches with GO lines, which the database server does not accept, so
       /// each batch has to be sent as a separate command.
       /// </summary>
       private WSResult AggiornaStoredProceduresStandard(string allSql, string versione)
        {
            DataDB db = DataDBFactory.DBCreate();
            // With Multiline, ^ matches at the start of every line, and \b stops a word such as
            // GOTO from counting as a separator. IgnoreCase also accepts "go" or "Go". For
            // example, "CREATE PROCEDURE A ...\nGO\nCREATE PROCEDURE B ..." gives two batches.
            var all = Regex.Split(allSql, "^GO\\b", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            foreach(var cur in all)
            {
                var sql = cur.Trim();
                // Empty pieces come from a leading or trailing GO, or from two GO lines in a row,
                // and they are skipped. Batches run in script order. The first failing batch ends
                // the method with an exception, so earlier batches stay applied and the version is
                // not written.
                if(string.IsNullOrEmpty(sql))
                {
                    continue;
                }
                db.ExecuteCommand(sql);
                
            }
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Versione", DataType.String, versione));
            // The UPDATE has no WHERE, so every row of TELParametri gets the version, and only
            // after all batches have run.
            db.ExecuteCommand("UPDATE TELParametri SET VersioneTelematico = @Versione", parameters);
            // Returns the full settings, read again so the client sees the new version together
            // with everything else.
            return LeggiParametri();
        }

        /// <summary>
        /// Runs a procedure and returns only its first row as a JSON object. The table is
        /// serialised to a JSON array and element 0 is taken. A procedure returning no rows makes
        /// that indexing throw, and like any other failure it comes back as an error WSResult
        /// rather than an exception.
        /// </summary>
        private WSResult EseguiStoredProcedure(string procedureName, DataParameters parameters)
        {
            WSResult wsRes = null;
            try
            {
                DataDB db = DataDBFactory.DBCreate();
                DataTable tab = new DataTable();
                db.ExecuteStoredProc(tab, procedureName, parameters);
                wsRes = new WSResult(JArray.Parse(JsonHelper.Serialize(tab))[0].ToString());
            }
            catch (Exception ex)
            {
                return new WSResult(ex);
            }
            return wsRes;
        }
        /// <summary>
        /// For procedures whose output is not wanted: success gives an empty WSResult, and a
        /// failure gives the exception wrapped in a WSResult.
        /// </summary>
        private WSResult EseguiStoredProcedureVoid(string procedureName, DataParameters parameters)
        {
            WSResult wsRes = null;
            try
            {
                DataDB db = DataDBFactory.DBCreate();
                db.ExecuteStoredProc(procedureName, parameters);
                wsRes = new WSResult();
            }
            catch (Exception ex)
            {
                return new WSResult(ex);
            }
            return wsRes;
        }
        /// <summary>
        /// Same flow as EseguiStoredProcedure, but the whole result set is returned as a JSON
        /// array, so an empty result gives an empty array instead of an error.
        /// </summary>
        private WSResult EseguiStoredProcedureList(string procedureName, DataParameters parameters)
        {
            WSResult wsRes = null;
            try
            {
                DataDB db = DataDBFactory.DBCreate();
                DataTable tab = new DataTable();
                db.ExecuteStoredProc(tab, procedureName, parameters);
                wsRes = new WSResult(JsonHelper.Serialize(tab));
            }
            catch (Exception ex)
            {
                return new WSResult(ex);
            }
            return wsRes;
        }
        
        /// <summary>
        /// Builds the settings object in a fixed order. It makes sure the table exists, brings its
        /// seed row and columns up to date, reads it, and then adds licence data and the procedure
        /// names to use. The SELECT lists every column, so running it before the creation and
        /// migration steps would fail on a database where the table or a later column is still
        /// missing.
        /// </summary>
        private WSResult LeggiParametri()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();

            
            // The CREATE runs only when no table with this name exists. An existing table is left
            // alone, and any columns it lacks are added by AggiungiNuoviCampiTelParametri.
            sql.Append(@"IF NOT EXISTS (SELECT * FROM sys.tables WHERE [name] = 'TELParametri')
                         BEGIN
                               CREATE TABLE [dbo].[TELParametri](
                                     [Id] [int] NOT NULL,
                                     [VersioneTelematico] [varchar](10) NULL,
                                     [NrIdDocPage] [smallint] NULL DEFAULT (0),
                                     [UsaSPPersonalizzate] [bit] NOT NULL DEFAULT (0),
                                     [UtenteAruba] varchar (100)  NULL,
                                     [PasswordAruba] varchar (50) NULL,
                                     [IncludiAutofatture] [bit] NOT NULL DEFAULT (0),
                                     [DuplicaDatiAnagrafici] [bit] NOT NULL DEFAULT (0),
                                     [NonCompilareDatiAssenti] [bit] NOT NULL DEFAULT (0),
                                     [FilePerZip] [smallint] NULL DEFAULT (0),
                                     [AllegaInAutomatico] [bit] NULL DEFAULT (0),
                                     [DimensioneMaxAllegato] [int] NOT NULL DEFAULT (100),
                                     [TipoHub] [smallint] NULL DEFAULT (0),
                                     [IncludiAutofattureEsterometro] [bit] NULL DEFAULT (0),
                                     [NonConsiderareDocEsclusiEsterometro] [bit] NULL DEFAULT (0),
                                     [CompilaDataImpegnoFirma] [bit] NULL DEFAULT (0),
                                     [CompilaVP3DataIva] [bit] NOT NULL DEFAULT (0),
                                     [AbilitaFornitore] [bit] NOT NULL DEFAULT (0),
                                     [ConsideraFlagScadenzeInFattura] [bit] NOT NULL DEFAULT (0),
                                     [TipoDocFattureDDT] varchar (10) NULL,
                                     [TipoDato] varchar (10) NULL,
                                     [PosizioneRiferimento] varchar (10) NULL,
                                     [DescrizioneRigaNota] varchar (60) NULL,
                                     [RiferimentoTesto] varchar (100) NULL,
                                     [IdAnagraficaAziendale] int NOT NULL DEFAULT (0)
                                CONSTRAINT [PK_TELParametri] PRIMARY KEY CLUSTERED 
                                (
                                     [Id] ASC
                                ) ON [PRIMARY]
                                ) ON [PRIMARY]
                         END");
            db.ExecuteCommand(sql.ToString());
             
            // The shared builder is cleared inside before each statement, so whatever it holds is
            // discarded. It is cleared again below to build the SELECT.
            AggiungiNuoviCampiTelParametri(db, sql);
            
            sql.Clear();

            sql.Append(@"SELECT VersioneTelematico, NrIdDocPage, UsaSPPersonalizzate, UtenteAruba, PasswordAruba, IncludiAutofatture, DuplicaDatiAnagrafici, AllegaInAutomatico, 
                                DimensioneMaxAllegato, TipoHub, IncludiAutofattureEsterometro, NonConsiderareDocEsclusiEsterometro, CompilaDataImpegnoFirma, CompilaVP3DataIva, 
                                AbilitaFornitore, ConsideraFlagScadenzeInFattura, TipoDocFattureDDT, TipoDato,PosizioneRiferimento,DescrizioneRigaNota,RiferimentoTesto,
                                IdAnagraficaAziendale
                            FROM TELParametri");
            // AggiungiNuoviCampiTelParametri has just seeded a row when the table was empty, so on
            // a fresh database this read still finds one.
            ParametriTelematicoDigitale res = db.ExecuteRead<ParametriTelematicoDigitale>(sql.ToString());
            // Licence details are not stored in the table; they are copied from
            // UserContext.Current on every read.
            res.LicenzaGestionale = new LicenzaGestionaleInfo
            {
                IdAttivazione = UserContext.Current.License.IdAttivazione,
                LicenzaUso = UserContext.Current.License.Usage,
                NomeProdotto = UserContext.Current.License.Product,
                Versione = UserContext.Current.License.Version,
                PartitaIVA = UserContext.Current.License.VATNumber
            };
           
            // The UsaSPPersonalizzate value just read decides which procedure names are returned,
            // so the names always follow the saved setting. The open DataDB is reused for the
            // lookups.
            res.SPInfo = this.GetNomiSP(res.UsaSPPersonalizzate, db); 
            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Migration that can run on every read. Each statement is guarded by an existence check,
        /// so repeating it changes nothing. The order is seed row, then missing columns, then the
        /// DimensioneMaxAllegato normalisation, which must come after the column that it reads is
        /// added.
        /// </summary>
        private void AggiungiNuoviCampiTelParametri(DataDB db, StringBuilder sql)
        {
            sql.Clear();
            // Inserts a row only when the table has no rows at all: Id 1, VersioneTelematico '0',
            // NrIdDocPage 500, TipoHub 1, with the other columns taking their defaults. Columns
            // added further down afterwards receive their defaults on this row as well.
            sql.Append(@"IF NOT EXISTS (SELECT * FROM [dbo].[TELParametri])
                         BEGIN
                            INSERT INTO [dbo].[TELParametri] ([Id], [VersioneTelematico],[NrIdDocPage], [TipoHub])
                                VALUES (1, '0', 500, 1)
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            // Joining sys.objects to sys.columns tells whether TELParametri already has the
            // column. The same guarded ALTER pattern repeats for each column below.
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'UsaSPPersonalizzate')
                        BEGIN
                            ALTER TABLE TELParametri ADD UsaSPPersonalizzate BIT NOT NULL DEFAULT 0
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'UtenteAruba')
                        BEGIN
                            ALTER TABLE TELParametri ADD UtenteAruba varchar (100) NULL
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'PasswordAruba')
                        BEGIN
                            ALTER TABLE TELParametri ADD PasswordAruba varchar (50) NULL
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'IncludiAutofatture')
                        BEGIN
                            ALTER TABLE TELParametri ADD IncludiAutofatture BIT NOT NULL DEFAULT 0
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'IncludiAutofattureEsterometro')
                        BEGIN
                            ALTER TABLE TELParametri ADD IncludiAutofattureEsterometro BIT NOT NULL DEFAULT 0
                        END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'NonConsiderareDocEsclusiEsterometro')
                        BEGIN
                            ALTER TABLE TELParametri ADD NonConsiderareDocEsclusiEsterometro BIT NOT NULL DEFAULT 0
                        END");
            db.ExecuteCommand(sql.ToString());


            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'DuplicaDatiAnagrafici')
                         BEGIN
                             ALTER TABLE TELParametri ADD DuplicaDatiAnagrafici BIT NOT NULL DEFAULT 0
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'NonCompilareDatiAssenti')
                         BEGIN
                             ALTER TABLE TELParametri ADD NonCompilareDatiAssenti BIT NOT NULL DEFAULT 0
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'FilePerZip')
                         BEGIN
                             ALTER TABLE TELParametri ADD FilePerZip INT NOT NULL DEFAULT 2
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'AllegaInAutomatico')
                         BEGIN
                             ALTER TABLE TELParametri ADD AllegaInAutomatico BIT NOT NULL DEFAULT (0)
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'CompilaDataImpegnoFirma')
                         BEGIN
                             ALTER TABLE TELParametri ADD CompilaDataImpegnoFirma BIT NOT NULL DEFAULT (0)
                         END");
            db.ExecuteCommand(sql.ToString());


            sql.Clear();
            // A newly added DimensioneMaxAllegato starts at 50 on existing rows; the UPDATE
            // further down turns that into 100.
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'DimensioneMaxAllegato')
                         BEGIN
                             ALTER TABLE TELParametri ADD DimensioneMaxAllegato INT NOT NULL DEFAULT (50)
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'TipoHub')
                         BEGIN
                             ALTER TABLE TELParametri ADD TipoHub Smallint NOT NULL DEFAULT 0
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'CompilaVP3DataIva')
                         BEGIN
                             ALTER TABLE TELParametri ADD CompilaVP3DataIva BIT NOT NULL DEFAULT (0)
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'AbilitaFornitore')
                         BEGIN
                             ALTER TABLE TELParametri ADD AbilitaFornitore BIT NOT NULL DEFAULT (0)
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'ConsideraFlagScadenzeInFattura')
                         BEGIN
                             ALTER TABLE TELParametri ADD ConsideraFlagScadenzeInFattura BIT NOT NULL DEFAULT (0)
                         END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            // Runs on every call after the column checks. A 0, or the 50 left by the ALTER above,
            // becomes 100, the default in the CREATE TABLE. A 50 saved through
            // AggiornaParametriTelematicoDaSettings is also changed to 100 the next time the
            // settings are read.
            sql.Append(@"UPDATE TELParametri SET DimensioneMaxAllegato = 100 WHERE DimensioneMaxAllegato = 0 OR DimensioneMaxAllegato = 50");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'TipoDocFattureDDT')
                        BEGIN
	                        ALTER TABLE TELParametri ADD TipoDocFattureDDT VARCHAR(10) NULL 
                        END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'TipoDato')
                        BEGIN
	                        ALTER TABLE TELParametri ADD TipoDato VARCHAR(10) NULL 
                        END");
            db.ExecuteCommand(sql.ToString());


            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'RiferimentoTesto')
                        BEGIN
	                        ALTER TABLE TELParametri ADD RiferimentoTesto VARCHAR(60) NULL 
                        END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'PosizioneRiferimento')
                        BEGIN
	                        ALTER TABLE TELParametri ADD PosizioneRiferimento VARCHAR(10) NULL 
                        END");
            db.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'DescrizioneRigaNota')
                        BEGIN
	                        ALTER TABLE TELParametri ADD DescrizioneRigaNota VARCHAR(100) NULL 
                        END");
            db.ExecuteCommand(sql.ToString());


            sql.Clear();
            // NOT NULL with DEFAULT 0 fills every existing row with 0 when the column is added.
            sql.Append(@"IF NOT EXISTS(SELECT * FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.name = 'TELParametri' AND c.name = 'IdAnagraficaAziendale')
                        BEGIN
	                        ALTER TABLE TELParametri ADD IdAnagraficaAziendale INT NOT NULL DEFAULT 0 
                        END");
            db.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Combines the company name and tax code from the stdparametriazienda row with idparametri
        /// = 1, the given company code and cloud id, and the database release from SysRelease.
        /// </summary>
        private AziendaInfo GetAziendaInfo(string azienda, int idCloud)
        {
            DataDB db = DataDBFactory.DBCreate();
            // The CASE returns PartitaIva when it is filled and CodiceFiscale otherwise, with
            // NULLs turned into empty strings, so the result is never NULL. For example, a NULL
            // PartitaIva and a CodiceFiscale of 'X' give 'X'.
            AziendaInfo resAi = db.ExecuteRead<AziendaInfo>(@"select RagioneSociale, CASE IsNull(PartitaIva,'') WHEN '' THEN IsNull(CodiceFiscale,'') ELSE IsNull(PartitaIva,'') END as PartitaIva 
                                                        from stdparametriazienda 
                                                        where idparametri = 1");
            resAi.Azienda = azienda;
            resAi.IDCloud = idCloud;
            string version = db.ExecuteScalar<string>("select ReleaseDataBase from SysRelease");
            resAi.ReleaseDataBase = version;
            return resAi;
        }

        /// <summary>
        /// Returns the procedure names the client must call. When custom procedures are enabled,
        /// each name is checked in the database, so an NSP procedure is used where one exists and
        /// the standard TEL one otherwise. When they are disabled, the standard names are fixed.
        /// </summary>
        private SPInfo GetNomiSP(bool usaSPPersonalizzate, DataDB db)
        {
            SPInfo sppParams = new SPInfo();
            if (usaSPPersonalizzate)
            {
                // When an NSP procedure is missing, GetStoredProcedureName strips three
                // characters, so "NSPTELDatiAzienda" falls back to "TELDatiAzienda", the same name
                // the else branch sets. A new entry must therefore be added to both branches with
                // matching names.
                sppParams.SPDatiAzienda = GetStoredProcedureName("NSPTELDatiAzienda",db);
                sppParams.SPDatiClienti = GetStoredProcedureName("NSPTELGetDatiClientiPA",db); 
                sppParams.SPDatiFattura = GetStoredProcedureName("NSPTELGetDatiFatturaPA",db); 
                sppParams.SPDatiScadenzeIva = GetStoredProcedureName("NSPTELGetDatiIVAScadenzePA", db); 
                sppParams.SPDatiRiferimentiDoc = GetStoredProcedureName("NSPTELGetDatiRifTipoDoc", db);
                sppParams.SPDatiLiquidazioneIva = GetStoredProcedureName("NSPTELDatiLiqIva", db);
                sppParams.SPDatiAziendaFattureCorrispettivi = GetStoredProcedureName("NSPTELDatiAziendaFattureCorrispettivi", db);
                sppParams.SPDatiFattureCorrispettivi = GetStoredProcedureName("NSPTELDatiFattureCorrispettivi", db);
                sppParams.SPDatiFattureCorrispettiviEsterometro = GetStoredProcedureName("NSPTELDatiFattureCorrispettiviEsterometro", db);
                sppParams.SPDatiAziendaCertificazioneUnica = GetStoredProcedureName("NSPTELDatiAziendaCertificazioneUnica", db);
                sppParams.SPDatiPercipientiCertificazioneUnica = GetStoredProcedureName("NSPTELDatiCertificazioneUnica", db);
                sppParams.SPDocumentiEmessi = GetStoredProcedureName("NSPTELGetDocumentiFatturaPA", db);
                sppParams.SPDocumentiEmessiIdDoc = GetStoredProcedureName("NSPTELGetDocumentiFatturaIdDocPA", db);
                sppParams.SPDocumentiImportati = GetStoredProcedureName("NSPTELGetDocumentiImportati", db);
                sppParams.SPAutofattura = GetStoredProcedureName("NSPTELGetAutofattura", db);
                sppParams.SPAutofatturaIdPrimaNota = GetStoredProcedureName("NSPTELGetAutofatturaIdPrimaNota", db);
                sppParams.SPDatiAutofattura = GetStoredProcedureName("NSPTELGetDatiAutofattura", db);
                sppParams.SPDatiClienteAutofattura = GetStoredProcedureName("NSPTELGetDatiClienteAutofattura", db);
                sppParams.SPDatiScadenzeIvaAutofatture = GetStoredProcedureName("NSPTELGetDatiIVAScadenzeAutofattura", db);
                sppParams.SPDatiFornitoriAutofattura = GetStoredProcedureName("NSPTELGetDatiFornitoriAutofattura", db);
                sppParams.SPFRSanMarino = GetStoredProcedureName("NSPTELGetFRSanMarino", db);
                sppParams.SPFRSanMarinoIdPrimaNota = GetStoredProcedureName("NSPTELGetFRSanMarinoIdPrimaNota", db);
                sppParams.SPDatiSanMarino = GetStoredProcedureName("NSPTELGetDatiFRSanMarino", db);
                sppParams.SPDatiClienteSanMarino = GetStoredProcedureName("NSPTELGetDatiClienteFRSanMarino", db);
                sppParams.SPDatiFornitoriSanMarino = GetStoredProcedureName("NSPTELGetDatiFornitoriSanMarino", db);
                sppParams.SPDatiScadenzeIvaSanMarino = GetStoredProcedureName("NSPTELGetDatiIVAScadenzeSanMarino", db);
            }
            else
            {
                sppParams.SPDatiAzienda = "TELDatiAzienda";
                sppParams.SPDatiClienti = "TELGetDatiClientiPA";
                sppParams.SPDatiFattura= "TELGetDatiFatturaPA";
                sppParams.SPDatiScadenzeIva = "TELGetDatiIVAScadenzePA";
                sppParams.SPDatiRiferimentiDoc = "TELGetDatiRifTipoDoc";
                sppParams.SPDatiLiquidazioneIva = "TELDatiLiqIva";
                sppParams.SPDatiAziendaFattureCorrispettivi = "TELDatiAziendaFattureCorrispettivi";
                sppParams.SPDatiFattureCorrispettivi = "TELDatiFattureCorrispettivi";
                sppParams.SPDatiFattureCorrispettiviEsterometro = "TELDatiFattureCorrispettiviEsterometro";
                sppParams.SPDatiAziendaCertificazioneUnica = "TELDatiAziendaCertificazioneUnica";
                sppParams.SPDatiPercipientiCertificazioneUnica = "TELDatiCertificazioneUnica";
                sppParams.SPDocumentiEmessi = "TELGetDocumentiFatturaPA";
                sppParams.SPDocumentiEmessiIdDoc = "TELGetDocumentiFatturaIdDocPA";
                sppParams.SPDocumentiImportati = "TELGetDocumentiImportati";
                sppParams.SPAutofattura = "TELGetAutofattura";
                sppParams.SPAutofatturaIdPrimaNota = "TELGetAutofatturaIdPrimaNota";
                sppParams.SPDatiAutofattura = "TELGetDatiAutofattura";
                sppParams.SPDatiClienteAutofattura = "TELGetDatiClienteAutofattura";
                sppParams.SPDatiScadenzeIvaAutofatture = "TELGetDatiIVAScadenzeAutofattura";
                sppParams.SPDatiFornitoriAutofattura = "TELGetDatiFornitoriAutofattura";
                sppParams.SPFRSanMarino = "TELGetFRSanMarino";
                sppParams.SPFRSanMarinoIdPrimaNota = "TELGetFRSanMarinoIdPrimaNota";
                sppParams.SPDatiSanMarino = "TELGetDatiFRSanMarino";
                sppParams.SPDatiClienteSanMarino = "TELGetDatiClienteFRSanMarino";
                sppParams.SPDatiFornitoriSanMarino = "TELGetDatiFornitoriSanMarino";
                sppParams.SPDatiScadenzeIvaSanMarino = "TELGetDatiIVAScadenzeSanMarino";
            }
            return sppParams;
        }

        /// <summary>
        /// Returns nomeSP when a procedure with exactly that name is listed in sys.procedures, and
        /// otherwise the name without its first three characters. All callers pass names starting
        /// with "NSP", so the fallback is the standard TEL procedure. A name shorter than three
        /// characters would make Substring throw.
        /// </summary>
        private string GetStoredProcedureName(string nomeSP, DataDB db)
        {
            StringBuilder sql = new StringBuilder();

            sql.Clear();
            sql.Append("SELECT count(*) as cnt FROM SYS.procedures WHERE NAME = @NomeSP");
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("NomeSP", DataType.String, nomeSP));
            int cnt = db.ExecuteScalar<int>(sql.ToString(), parameters);

            if(cnt == 0)
            {
                return nomeSP.Substring(3);
            }

            return nomeSP;
        }


        /// <summary>
        /// Stores the last progressive for a counter type and year in TELNumerazioni, updating the
        /// existing row or inserting one. For tipoNumerazione 3 the year plays no part in the
        /// check, so that type keeps one running value whatever year is passed.
        /// </summary>
        private WSResult SetNumerazione(int anno, int tipoNumerazione, string progressivo)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("Progressivo", DataType.String, progressivo));
            parameters.Add(new DataParameter("TipoNumerazione", DataType.Int, tipoNumerazione));

            // The year filter is appended only for types other than 3. The trailing space in each
            // fragment keeps the appended clauses apart.
            sql.Append(@"SELECT COUNT(UltimoProgressivo) As Count FROM TELNumerazioni WHERE TipoNumerazione = @TipoNumerazione ");
            if (tipoNumerazione != 3)
            {
                sql.Append(@"AND Anno = @Anno ");
            }
            // COUNT returns an int, so the direct cast of the scalar holds.
            int cnt = (int)db.ExecuteScalar(sql.ToString(), parameters);

            if (cnt > 0)
            {
                sql.Clear();
                sql.Append(@"UPDATE TELNumerazioni SET UltimoProgressivo = @Progressivo WHERE TipoNumerazione = @TipoNumerazione ");
                if (tipoNumerazione != 3)    
                {
                    sql.Append(@"AND Anno = @Anno");
                }
                else
                {
                    // For type 3 only the row with the highest year is updated; any older rows of
                    // that type keep their value.
                    sql.Append(@"AND Anno = (SELECT Max(Anno) FROM TELNumerazioni WHERE TipoNumerazione = @TipoNumerazione) ");
                }
            }
            else
            {
                
                // In this branch the progressivo argument is not used; the starting value comes
                // from the IDCounter of the SysCounters row for 'SysFatturaPA'.
                if (tipoNumerazione == 1 && anno == 2017)//se č la numerazione fatture elettroniche e il primo anno di invio mi porto dietro il numeratore delle fatture dalla tabella SYSCounters 
                {

                    DataTable tab = new DataTable();
                    int offset;
                    string progOf = "";

                    sql.Clear();
                    sql.Append(@"SELECT IDCounter FROM SysCounters WHERE TableName = 'SysFatturaPA'");
                    db.ExecuteRead(tab, sql.ToString());
                    int idCounter = 0;
                    // With no SysCounters row, idCounter stays 0 and the value below becomes
                    // "00001".
                    if (tab.Rows.Count > 0)  idCounter = (int)tab.Rows[0]["IDCounter"];
                    // Up to 999 the counter fits the numeric form and is advanced once: 42 gives
                    // "00042" and then "00043". Above 999 it continues into the alphabetic series.
                    // For example, 1500 gives an offset of 501; one step from "00999" reaches
                    // "AA000", so 501 steps reach "AA500".
                    if (idCounter > 999)
                    {
                        offset = idCounter - 999;
                        progOf = this.GetOffsetProgressivo("00999", offset);
                    }
                    else
                    {
                        offset = 0;
                        progOf = this.GetProssimoProgressivo(idCounter.ToString().PadLeft(5, '0'));
                    }

                    // NuovoProgressivo is only used by this INSERT. The other parameters stay
                    // bound even though this statement ignores @Progressivo.
                    parameters.Add(new DataParameter("NuovoProgressivo", DataType.String, progOf));
                    sql.Clear();
                    // An INSERT ... SELECT without a column list relies on TELNumerazioni having
                    // its columns in the order year, type, progressive; the other INSERT below
                    // depends on the same order.
                    sql.Append(@"INSERT INTO TELNumerazioni
                             SELECT @Anno, @TipoNumerazione, @NuovoProgressivo");
                }
                else
                {
                    sql.Clear();
                    sql.Append(@"INSERT INTO TELNumerazioni
                             SELECT @Anno, @TipoNumerazione, @Progressivo");
                }
            }
            // A single command covers all three cases: the update, the plain insert and the seeded
            // insert, all sharing the same parameter set.
            db.ExecuteCommand(sql.ToString(), parameters);
            return new WSResult("");
        }

        /// <summary>
        /// Saves the settings form onto every row of TELParametri, since the UPDATE has no WHERE.
        /// ExecuteAction fills these parameters by position, so the client must send the values in
        /// exactly this order. NonCompilareDatiAssenti is always reset to 0, while
        /// VersioneTelematico, NrIdDocPage and FilePerZip are left unchanged.
        /// </summary>
        private WSResult AggiornaParametriTelematicoDaSettings(bool usaSPPersonalizzate,
            string utenteAruba,
            string passwordAruba,
            int tipoHub,
            bool includiAutofatture,
            bool duplicaDatiAnagrafici,
            int dimensioneMaxAllegato,
            bool allegaInAutomatico,
            bool nonConsiderareDocEsclusiEsterometro,
            bool includiAutofattureEsterometro,
            bool compilaDataImpegnoFirma,
            bool compilaVP3DataIva,
            bool abilitaFornitore,
            bool consideraFlagScadenzeInFattura,
            string tipoDocFattureDDT,
            string tipoDato,
            string riferimentoTesto,
            string descrizioneRigaNota,
            string posizioneRiferimento,
            int idAnagraficaAziendale)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("UsaSPPersonalizzate", DataType.Boolean, usaSPPersonalizzate));
            dp.Add(new DataParameter("UtenteAruba", DataType.String, utenteAruba));
            dp.Add(new DataParameter("PasswordAruba", DataType.String, passwordAruba));
            dp.Add(new DataParameter("IncludiAutofatture", DataType.Boolean, includiAutofatture));
            dp.Add(new DataParameter("DuplicaDatiAnagrafici", DataType.Boolean, duplicaDatiAnagrafici));
            dp.Add(new DataParameter("DimensioneMaxAllegato", DataType.Int, dimensioneMaxAllegato));
            dp.Add(new DataParameter("AllegaInAutomatico", DataType.Boolean, allegaInAutomatico));
            // tipoHub is cast to the TipoHub enum before binding. An enum cast in C# does not
            // check the range, so any integer reaches the column as it is.
            dp.Add(new DataParameter("TipoHub", DataType.Int, (TipoHub)tipoHub));
            dp.Add(new DataParameter("NonConsiderareDocEsclusiEsterometro", DataType.Boolean, nonConsiderareDocEsclusiEsterometro));
            dp.Add(new DataParameter("IncludiAutofattureEsterometro", DataType.Boolean, includiAutofattureEsterometro));
            dp.Add(new DataParameter("CompilaDataImpegnoFirma", DataType.Boolean, compilaDataImpegnoFirma));
            dp.Add(new DataParameter("CompilaVP3DataIva", DataType.Boolean, compilaVP3DataIva));
            dp.Add(new DataParameter("AbilitaFornitore", DataType.Boolean, abilitaFornitore));
            dp.Add(new DataParameter("ConsideraFlagScadenzeInFattura", DataType.Boolean, consideraFlagScadenzeInFattura));
            dp.Add(new DataParameter("TipoDocFattureDDT", DataType.String, tipoDocFattureDDT));
            dp.Add(new DataParameter("TipoDato", DataType.String, tipoDato));
            dp.Add(new DataParameter("RiferimentoTesto", DataType.String, riferimentoTesto));
            dp.Add(new DataParameter("DescrizioneRigaNota", DataType.String, descrizioneRigaNota));
            dp.Add(new DataParameter("PosizioneRiferimento", DataType.String, posizioneRiferimento));
            dp.Add(new DataParameter("IdAnagraficaAziendale", DataType.Int, idAnagraficaAziendale));
            
            StringBuilder sql = new StringBuilder();
            sql.Append(@"UPDATE TELParametri 
                        SET UsaSPPersonalizzate = @UsaSPPersonalizzate, UtenteAruba = @UtenteAruba, PasswordAruba = @PasswordAruba, IncludiAutofatture = @IncludiAutofatture, 
                            DuplicaDatiAnagrafici = @DuplicaDatiAnagrafici, NonCompilareDatiAssenti = 0, DimensioneMaxAllegato = @DimensioneMaxAllegato, 
                            AllegaInAutomatico = @AllegaInAutomatico, TipoHub = @TipoHub, IncludiAutofattureEsterometro = @IncludiAutofattureEsterometro, 
                            NonConsiderareDocEsclusiEsterometro = @NonConsiderareDocEsclusiEsterometro, CompilaDataImpegnoFirma = @CompilaDataImpegnoFirma, 
                            CompilaVP3DataIva = @CompilaVP3DataIva, AbilitaFornitore = @AbilitaFornitore, ConsideraFlagScadenzeInFattura = @ConsideraFlagScadenzeInFattura,
                            TipoDocFattureDDT = @TipoDocFattureDDT, TipoDato = @TipoDato, RiferimentoTesto = @RiferimentoTesto, DescrizioneRigaNota = @DescrizioneRigaNota,
                            PosizioneRiferimento = @PosizioneRiferimento, IdAnagraficaAziendale = @IdAnagraficaAziendale ");
            DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), dp);
            return new WSResult("");
        }

        
        #region Aggiorna TD
        /// <summary>
        /// Sets TipoDocumentoPA on the ATTDocPA rows whose IdDoc appears in the comma-separated
        /// list, then moves those still in StatoDocPA 1 to 2. Both statements share dp. Ids with no
        /// ATTDocPA row simply match nothing.
        /// </summary>
        public WSResult UpdateTD(string listDocSelezionati, string newTD)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("listDocSelezionati", DataType.String, listDocSelezionati));
            dp.Add(new DataParameter("newTD", DataType.String, newTD));

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();

            //Fatture
            sql.Append(@"UPDATE ATTDocPA 
                        SET TipoDocumentoPA = @newTD 
                        WHERE IdDoc IN (SELECT Valore FROM FUNSplit(@listDocSelezionati,','))");
            db.ExecuteCommand(sql.ToString(), dp);

            //se il documento č negativo sovrascrivo stato documento
            sql.Clear();
            // Only rows in StatoDocPA 1 change, so documents in any other state keep it.
            sql.Append(@"UPDATE ATTDocPA 
                        SET StatoDocPA = 2 
                        WHERE IdDoc IN (SELECT Valore FROM FUNSplit(@listDocSelezionati,',')) AND StatoDocPA = 1");
            db.ExecuteCommand(sql.ToString(), dp);

            return new WSResult("");
        }

        /// <summary>
        /// Accounting version on COGPrimeNoteTeste, keyed by IdPrimaNota. Unlike UpdateTD, it sets
        /// StatoDocPA to 2 whatever the current state is. Rows linked to a selected entry through
        /// IdLink also get the type and state, written into their Collegato columns.
        /// </summary>
        public WSResult UpdateTDContabilita(string listDocSelezionati, string newTD)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("listDocSelezionati", DataType.String, listDocSelezionati));
            dp.Add(new DataParameter("newTD", DataType.String, newTD));

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();


            //Fatture
            sql.Append(@"UPDATE COGPrimeNoteTeste
                        SET TipoDocumentoPA = @newTD
                        WHERE IdPrimaNota IN (SELECT Valore FROM FUNSplit(@listDocSelezionati,','))");
            db.ExecuteCommand(sql.ToString(), dp);

            //Autofatture
            sql.Clear();
            // Self join: Fattura is any row whose IdLink equals the IdPrimaNota of a selected
            // entry, and only its TipoDocPACollegato changes. For example, selecting 10 updates
            // every row with IdLink 10.
            sql.Append(@"UPDATE Fattura 
                        SET TipoDocPACollegato = @newTD 
                        FROM CogPrimeNoteTeste Fattura
                        Inner join cogPrimeNoteTeste Autofattura ON Fattura.IdLink = Autofattura.idPrimaNota
                        WHERE Autofattura.IdPrimaNota  IN (SELECT Valore FROM FUNSplit(@listDocSelezionati,','))");
            db.ExecuteCommand(sql.ToString(), dp);

            //se il documento č negativo sovrascrivo stato documento
            sql.Clear();
            sql.Append(@"UPDATE COGPrimeNoteTeste 
                        SET StatoDocPA = 2 
                         WHERE IdPrimaNota IN (SELECT Valore FROM FUNSplit(@listDocSelezionati,','))");
            db.ExecuteCommand(sql.ToString(), dp);

            //Autofatture
            sql.Clear();
            sql.Append(@"UPDATE Fattura 
                        SET StatoDocPACollegato = 2
                        FROM CogPrimeNoteTeste Fattura
                        Inner join cogPrimeNoteTeste Autofattura ON Fattura.IdLink = Autofattura.idPrimaNota
                        WHERE Autofattura.IdPrimaNota  IN (SELECT Valore FROM FUNSplit(@listDocSelezionati,','))");
            db.ExecuteCommand(sql.ToString(), dp);

            return new WSResult("");
        }

        #endregion

       
        #region Gestione documenti inviati
        /// <summary>
        /// Marks the document as sent through TELAggiornaInfoDocumento and then, when the module is
        /// licensed and a DMS is configured, files the sent XML. The status is written first, so an
        /// error during filing leaves the new status in place.
        /// </summary>
        private WSResult AggiornaInfoDocumentoInviato(string azienda, int anno, string pathFolderInviati, string iDDoc, string xmlFileName, string xmlContent, bool autofattura)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("stato", DataType.Int, (int)StatoDocumentoPA.Inviato));
            dp.Add(new DataParameter("anno", DataType.Int, anno));
            dp.Add(new DataParameter("idDocList", DataType.String, iDDoc));
            dp.Add(new DataParameter("pathFolderInviati", DataType.String, pathFolderInviati));
            dp.Add(new DataParameter("fileNameList", DataType.String, string.Empty));
            dp.Add(new DataParameter("idFileList", DataType.String, string.Empty));
            dp.Add(new DataParameter("ditta", DataType.String, azienda));
            dp.Add(new DataParameter("descrizione", DataType.String, string.Empty));
            dp.Add(new DataParameter("tipoDocumentoPAList", DataType.String, string.Empty));
            dp.Add(new DataParameter("autofattura", DataType.String, autofattura));
            dp.Add(new DataParameter("idDocNegativiList", DataType.String, string.Empty));

            DataDBFactory.DBCreate().ExecuteStoredProc("TELAggiornaInfoDocumento", dp);

            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneFascicoliDigitali) 
                && UserContext.Current.DatabaseInfo.DMSType != 0)
            {
                DatiAllegatiDocumento datiDoc = null;
                if (autofattura)
                {
                    int idPrimaNota = 0;
                    // For self-invoices the id must parse as an integer. A non-numeric id leaves
                    // datiDoc null, and the method returns after the status update without filing.
                    // An id of zero or less is looked up through IdDocTrasmissione.
                    if (int.TryParse(iDDoc, out idPrimaNota))
                    {
                        datiDoc = GetDatiAllegatiDocumentoPrimaNota(idPrimaNota);
                    }
                }
                else
                {
                    datiDoc = GetDatiAllegatiDocumento(iDDoc);
                }

                if (datiDoc == null)
                {
                    return new WSResult("");
                }
                // xmlContent must be Base64. Invalid text throws here, after the status has
                // already been saved.
                byte[] xmlByte = Convert.FromBase64String(xmlContent);
                DMSEngine dmse = new DMSEngine();
                // The name is the type description, " N.", the number, " del " and the date plus
                // ".xml". Slashes that the culture's short date may contain are turned into dashes
                // so the name stays a valid file name.
                string nomeFile = UtilityGestionale.DescrizioneTipologiaDocumento(datiDoc.TipoDocumento, true) + " N." + datiDoc.NumeroDocumento + " del " + datiDoc.DataDocumento.ToShortDateString().Replace("/", "-") + ".xml";
                if (autofattura)
                {
                    dmse.SaveCardAttachment("PrimeNoteDocumenti", datiDoc.IdDoc.ToString(), nomeFile, xmlByte, false, FeAttachmentType.Xml, false);
                }
                else
                {
                    // FatturaEmessa documents go to "FattureEmesse"; every other type goes to
                    // "NoteAccreditoEmesse".
                    dmse.SaveCardAttachment((datiDoc.TipoDocumento == TipologiaDocumento.FatturaEmessa) ? "FattureEmesse" : "NoteAccreditoEmesse", datiDoc.IdDoc.ToString(), nomeFile, xmlByte, false, FeAttachmentType.Xml, false);

                }
                
            }
            return new WSResult("");
        }

        /// <summary>
        /// Records generated files: stato 1, with the file names, PA types and negative-document
        /// lists forwarded to the procedure. Afterwards ultimoNumero is stored as the last
        /// progressive of counter type 1 for the year. Because the counter is saved second, a
        /// failing procedure leaves it unchanged.
        /// </summary>
        public WSResult AggiornaInfoDocumentoGenerato(int anno, string ultimoNumero, string iDDocList, string xmlFileNameList, string tipoDocumentoPAList, bool autofatture, string idDocNegativiList)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("stato", DataType.Int, 1));
            dp.Add(new DataParameter("anno", DataType.Int, anno));
            dp.Add(new DataParameter("idDocList", DataType.String, iDDocList));
            dp.Add(new DataParameter("pathFolderInviati", DataType.String, string.Empty));
            dp.Add(new DataParameter("fileNameList", DataType.String, xmlFileNameList));
            dp.Add(new DataParameter("idFileList", DataType.String, string.Empty));
            dp.Add(new DataParameter("ditta", DataType.String, string.Empty));
            dp.Add(new DataParameter("descrizione", DataType.String, string.Empty));
            dp.Add(new DataParameter("tipoDocumentoPAList", DataType.String, tipoDocumentoPAList));
            dp.Add(new DataParameter("autofattura", DataType.Boolean, autofatture));
            dp.Add(new DataParameter("idDocNegativiList", DataType.String, idDocNegativiList));

            DataDBFactory.DBCreate().ExecuteStoredProc("TELAggiornaInfoDocumento", dp);
            SetNumerazione(anno, 1, ultimoNumero);
            return new WSResult("");
        }
        #endregion

        #region Gestione Documenti Importati
        /// <summary>
        /// Forwards the state, validated file ids, delete flag, transmission id list and
        /// transmission id of imported documents to TELAggiornaInfoDocumentoImportato.
        /// </summary>
        public WSResult AggiornaInfoDocumentoImportato(int statoDocumento, string listIdFileValidati, bool elimina, string idTrasmissioneList, string xmlRicevuta, string xmlRicevutaPA, int idTrasmissione)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("stato", DataType.Int, statoDocumento));
            dp.Add(new DataParameter("idFileList", DataType.String, listIdFileValidati));
            dp.Add(new DataParameter("elimina", DataType.Boolean, elimina));
            dp.Add(new DataParameter("idTrasmissioneList", DataType.String, idTrasmissioneList));
            dp.Add(new DataParameter("xmlRicevuta", DataType.String, string.Empty));
            dp.Add(new DataParameter("xmlRicevutaPA", DataType.String, string.Empty));
            dp.Add(new DataParameter("esitoRicevuta", DataType.String, string.Empty));
            dp.Add(new DataParameter("esitoRicevutaPA", DataType.String, string.Empty));
            dp.Add(new DataParameter("idTrasmissione", DataType.Int, idTrasmissione));

            DataDBFactory.DBCreate().ExecuteStoredProc("TELAggiornaInfoDocumentoImportato", dp);
            return new WSResult("");
        }
        #endregion

        #region Gestoine Fattura Estesa
        /// <summary>
        /// Row of TELFattElettronicaPersTeste: the custom SQL of one customisation type, mapped
        /// through Column attributes. It is written by SetSQLPersonalizzata through ExecuteUpdate.
        /// </summary>
        public class ExtensionSQL : AbstractUpdatableEntity
        {
            [Column(Name = "TipoPersonalizzazione")]
            public TipoPersonalizzazioneFattElettronica TipoPersonalizzazione { get; set; }
            [Column(Name = "Sql")]
            public string SQL { get; set; }
        }

        /// <summary>
        /// Row of TELFattElettronicaPersRighe describing one extra field. Campo is the column name
        /// expected in the custom SQL result, Tipo is its database type, and MaxLen is its length.
        /// Rows whose Tipo is None are left out when reading data.
        /// </summary>
        public class ExtensionConfig : AbstractUpdatableEntity
        {
            [Column(Name = "Tipo")]
            public DataType Tipo { get; set; }
            [Column(Name = "IdRiga")]
            public int IdRiga { get; set; }
            [Column(Name = "Campo")]
            public string Campo { get; set; }
            [Column(Name = "TipoPersonalizzazione")]
            public TipoPersonalizzazioneFattElettronica TipoPersonalizzazione { get; set; }
            [Column(Name = "Tag")]
            public string XMLTag { get; set; }
            [Column(Name = "MaxLen")]
            public int MaxLen { get; set; }
        }

        /// <summary>
        /// Fixed part of a header row: only IdDoc is declared. The extra fields come from
        /// ExtensionConfig and are passed to ExecuteRead as FieldColumnInfo definitions alongside
        /// it.
        /// </summary>
        private class CustomTesta : AbstractBindableEntity
        {
            [Column(Name = "IdDoc")]
            public int IdDoc { get; set; }
        }

        /// <summary>
        /// Fixed part of a line row, keyed by IdDoc and IdRiga; extra fields are supplied the same
        /// way as for CustomTesta.
        /// </summary>
        private class CustomRiga : AbstractBindableEntity
        {
            [Column(Name = "IdDoc")]
            public int IdDoc { get; set; }
            [Column(Name = "IdRiga")]
            public int IdRiga { get; set; }
        }

        public WSResult GetCustomTeste(string idDoclist, int tipoCliente)
        {
            DataDB db = DataDBFactory.DBCreate();
            List<FieldColumnInfo> definitions = new List<FieldColumnInfo>();
            TipoPersonalizzazioneFattElettronica tip = tipoCliente == 1 ? TipoPersonalizzazioneFattElettronica.TestaPA :
                TipoPersonalizzazioneFattElettronica.TestaB2B;
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDocList", DataType.String, idDoclist));


            // Each config row with a real Tipo becomes a FieldColumnInfo. Its .NET type is derived
            // from the database type name by DBHelper, and MaxLen gives its length.
            this.GetExtensionConfigCore((int)tip).Where(a => a.Tipo != DataType.None)
                .ToList().ForEach(a =>
                {
                    definitions.Add(new FieldColumnInfo(a.Campo, DBHelper.GetTypeFromDBDataType(a.Tipo.ToString()), a.MaxLen));
                });

            string sql = this.GetSQLPersonalizzataCore(tip);
            // Stored SQL that is empty or only whitespace counts as absent and falls back to the
            // default query.
            if (string.IsNullOrWhiteSpace(sql))
            {
                sql = @"SELECT IdDoc FROM ATTDocTeste WHERE IdDoc IN (SELECT Valore FROM FUNSplit(@IdDocList,','))";
            }

            return new WSResult(JsonHelper.Serialize(db.ExecuteRead<ObservableList<CustomTesta>>(sql, parameters, definitions).ToList()));
        }
        /// <summary>
        /// Same flow as GetCustomTeste for document lines: RighePA or RigheB2B, with the default
        /// query returning IdDoc and IdRiga from ATTDocRighe.
        /// </summary>
        public WSResult GetCustomRighe(string idDoclist, int tipoCliente)
        {
            DataDB db = DataDBFactory.DBCreate();
            List<FieldColumnInfo> definitions = new List<FieldColumnInfo>();
            TipoPersonalizzazioneFattElettronica tip = tipoCliente == 1 ? TipoPersonalizzazioneFattElettronica.RighePA :
                TipoPersonalizzazioneFattElettronica.RigheB2B;

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDocList", DataType.String, idDoclist));

            this.GetExtensionConfigCore((int)tip).Where(a => a.Tipo != DataType.None)
                .ToList().ForEach(a =>
                {
                    definitions.Add(new FieldColumnInfo(a.Campo, DBHelper.GetTypeFromDBDataType(a.Tipo.ToString()), a.MaxLen));
                });

            string sql = this.GetSQLPersonalizzataCore(tip);
            if (string.IsNullOrWhiteSpace(sql))
            {
                sql = @"SELECT IdDoc, IdRiga FROM ATTDocRighe WHERE IdDoc IN (SELECT Valore FROM FUNSplit(@IdDocList,','))";
            }

            return new WSResult(JsonHelper.Serialize(db.ExecuteRead<ObservableList<CustomRiga>>(sql, parameters, definitions).ToList()));
        }
        /// <summary>
        /// Returns the Sql column of the first row for the type, or "" when there is none.
        /// SetSQLPersonalizzata deletes before inserting, so it keeps at most one row per type.
        /// </summary>
        private string GetSQLPersonalizzataCore(TipoPersonalizzazioneFattElettronica tipoPersonalizzazione)
        {
            DataDB db = DataDBFactory.DBCreate();
            string sql = "";
            string sqlAttiva = "";
            DataTable t = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoPersonalizzazione", DataType.Int, tipoPersonalizzazione));

            sqlAttiva = @"SELECT * FROM TELFattElettronicaPersTeste WHERE TipoPersonalizzazione = @TipoPersonalizzazione";
            db.ExecuteRead(t, sqlAttiva, parameters);
            if (t.Rows.Count > 0)
            {
                sql = DataTableHelper.GetField<string>(t.Rows[0], "Sql");
            }

            return sql;
        }
        /// <summary>
        /// The int is cast to the enum, and the SQL text is returned serialised as a JSON string.
        /// </summary>
        public WSResult GetSQLPersonalizzata(int tipoPersonalizzazione)
        {
            return new WSResult(JsonHelper.Serialize(GetSQLPersonalizzataCore((TipoPersonalizzazioneFattElettronica)tipoPersonalizzazione)));
        }
        /// <summary>
        /// Replaces the custom SQL of one type by deleting the existing row and inserting the
        /// deserialised entity marked Added. The TipoPersonalizzazione inside the JSON decides
        /// which row is replaced.
        /// </summary>
        public WSResult SetSQLPersonalizzata(string sqlString)
        {
            ExtensionSQL sql = JsonHelper.Deserialize<ExtensionSQL>(sqlString);
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@TipoPersonalizzazione", DataType.Int, (int)sql.TipoPersonalizzazione));
            db.ExecuteCommand("DELETE FROM TELFattElettronicaPersTeste WHERE TipoPersonalizzazione = @TipoPersonalizzazione", parameters);
            sql.State = EntityState.Added;
            db.ExecuteUpdate(sql, "SELECT * FROM TELFattElettronicaPersTeste");
            return new WSResult("");
        }

        /// <summary>
        /// Returns every definition of the type without filtering; GetCustomTeste and
        /// GetCustomRighe drop the Tipo None rows themselves.
        /// </summary>
        private List<ExtensionConfig> GetExtensionConfigCore(int tipoPersonalizzazione)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoPersonalizzazione", DataType.Int, tipoPersonalizzazione));

            return db.ExecuteRead<List<ExtensionConfig>>("SELECT * FROM TELFattElettronicaPersRighe WHERE TipoPersonalizzazione = @TipoPersonalizzazione", parameters);
        }
        public WSResult GetExtensionConfig(int tipoPersonalizzazione)
        {
            return new WSResult(JsonHelper.Serialize(GetExtensionConfigCore(tipoPersonalizzazione)));
        }
        /// <summary>
        /// Replaces the whole definition set of a type. Every item is marked Added and given the
        /// type from the argument, overriding whatever the JSON carried. Existing rows are deleted
        /// first and the list is then inserted, so an empty list clears the type.
        /// </summary>
        public WSResult SetExtensionConfig(int tipoPersonalizzazione, string listString)
        {
            DataDB db = DataDBFactory.DBCreate();
            List<ExtensionConfig> list = JsonHelper.Deserialize<List<ExtensionConfig>>(listString);
            list.ForEach(a => a.State = EntityState.Added);
            list.ForEach(a => a.TipoPersonalizzazione = (TipoPersonalizzazioneFattElettronica)tipoPersonalizzazione);
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TipoPersonalizzazione", DataType.Int, tipoPersonalizzazione));
            db.ExecuteCommand("DELETE FROM TELFattElettronicaPersRighe WHERE TipoPersonalizzazione = @TipoPersonalizzazione", parameters);
            db.ExecuteUpdate(list, "SELECT * FROM TELFattElettronicaPersRighe");
            return new WSResult("");
        }

        /// <summary>
        /// Checks a statement by actually running it as a read. Success returns an empty result,
        /// and a failure returns the error message serialised as JSON instead of throwing.
        /// </summary>
        private WSResult CheckSintassiSQL(string sql)
        {
            DataTable t = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                db.ExecuteRead(t, sql);
                return new WSResult("");
            }
            catch (Exception ex)
            {
                return new WSResult(JsonHelper.Serialize(ex.Message));
            }
        }
        #endregion

        
        #region LetturaEsterometro
        /// <summary>
        /// Applies GetProssimoProgressivo offset times; an offset of 0 or less returns the input
        /// unchanged. For example, "00998" with offset 3 passes through "00999" and "AA000" to
        /// reach "AA001".
        /// </summary>
        public string GetOffsetProgressivo (string progressivo, int offset)
        {
            for(int i = 0; i < offset; i++ )
            {
                progressivo = GetProssimoProgressivo(progressivo);
            }
            return progressivo;
        }

        /// <summary>
        /// A progressive is a two-character prefix followed by three digits, with prefix "00" used
        /// before the letters start. Examples: "00041" becomes "00042", "00999" becomes "AA000",
        /// and "AB999" becomes "AC000". The input needs at least five characters with digits at
        /// positions 2 to 4; otherwise Substring or Convert.ToInt16 throws. Anything after the
        /// fifth character is dropped.
        /// </summary>
        public string GetProssimoProgressivo(string progressivo)
        {
            int progressivoIntero = Convert.ToInt16(progressivo.Substring(2, 3));
            string progressivoAlfa = progressivo.Substring(0, 2);

            if (progressivoIntero == 999)
            {
                if (progressivoAlfa == "00")
                {
                    progressivoAlfa = "AA";
                }
                else
                {
                    progressivoAlfa = GetProssimoCodiceAlfabetico(progressivoAlfa);
                }
                progressivoIntero = 0;
            }
            else
            {
                progressivoIntero++;
            }

            // PadLeft keeps three digits, so 7 is written as "007".
            return progressivoAlfa + progressivoIntero.ToString().PadLeft(3, '0');
        }

        /// <summary>
        /// Advances a two-letter code. The second letter moves up until Z, after which the first
        /// letter moves up and the second resets to A: "AY" becomes "AZ", and "AZ" becomes "BA".
        /// The arithmetic is on character codes, so after "ZZ" the first character becomes the code
        /// point following 'Z'.
        /// </summary>
        private static string GetProssimoCodiceAlfabetico(string alpha)
        {
            char[] a = alpha.ToCharArray();

            if (a[1] != 'Z')
            {
                a[1] = Convert.ToChar(Convert.ToUInt16(a[1] + 1));
            }
            else
            {
                a[0] = Convert.ToChar(Convert.ToUInt16(a[0] + 1));
                a[1] = 'A';
            }

            return a[0].ToString() + a[1].ToString();
        }

        /// <summary>
        /// Writes the bytes into ATTDocTeste.AllegatoXML of one document. allegatoXML is a JSON
        /// value deserialised to a byte array, and it is bound as DataType.Complex.
        /// </summary>
        private void AllegaXMLDocumento(string allegatoXML, int idDocumento)
        {
            byte[] xmlDecode = JsonHelper.Deserialize<byte[]>(allegatoXML);
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("AllegatoXML", DataType.Complex, xmlDecode));
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDocumento));

            DataDB db = DataDBFactory.DBCreate();

            db.ExecuteCommand("UPDATE ATTDocTeste SET AllegatoXML = @AllegatoXML WHERE IdDoc =  @IdDoc", parameters);
        }

        /// <summary>
        /// Returns the highest IdFile of the named table. The name is formatted into the SQL text
        /// because a table name cannot be bound as a parameter; the class uses it with
        /// TELFattElettronicaPAS and TELFattElettronicaIMP.
        /// </summary>
        private int GetMaxIdFile(string tableName)
        {
            string sql = string.Format(@"SELECT Max(IdFile) as MaxId FROM {0}", tableName);
            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteScalar<int>(sql);
        }

        /// <summary>
        /// Reads what is needed to name attachments and check the state of an ATTDocTeste document.
        /// The LEFT JOIN still returns a document that has no ATTDocPA row, leaving its StatoDocPA
        /// null.
        /// </summary>
        private DatiAllegatiDocumento GetDatiAllegatiDocumento(string idDoc)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(@"SELECT ATTDocTeste.IdDoc, NumeroDocumento, DataDocumento, TipoDocumento, ATTDocPA.StatoDocPA ");
            sql.Append(@"FROM ATTDocTeste ");
            sql.Append(@"LEFT JOIN ATTDocPA ON ATTDocTeste.IdDoc = ATTDocPA.IdDoc ");
            sql.Append(@"WHERE ATTDocTeste.IdDoc = @idDoc");

            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("idDoc", DataType.String, idDoc));

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<DatiAllegatiDocumento>(sql.ToString(), dp);
        }
        /// <summary>
        /// Prima nota counterpart: an id of zero or less searches IdDocTrasmissione, and a positive
        /// id searches IdPrimaNota. IdPrimaNota is aliased as IdDoc so both lookups fill
        /// DatiAllegatiDocumento the same way.
        /// </summary>
        private DatiAllegatiDocumento GetDatiAllegatiDocumentoPrimaNota(int idDoc)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(@"SELECT IdPrimaNota as IdDoc, NumeroDocumento, DataDocumento, TipoDocumento, StatoDocPA ");
            sql.Append(@"FROM CogPrimenoteTeste ");
            if (idDoc <= 0)
            {
                sql.Append(@"WHERE IdDocTrasmissione = @idDoc");
            }
            else
            {
                sql.Append(@"WHERE IdPrimaNota = @idDoc");
            }

            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("idDoc", DataType.Int, idDoc));

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<DatiAllegatiDocumento>(sql.ToString(), dp);
        }

        /// <summary>
        /// Inserts passive documents into TELFattElettronicaPAS with IdFile values computed here,
        /// starting one above the current maximum. It returns those ids for
        /// RollBackDataBaseGestionale. For example, with a maximum of 40 and three items, they get
        /// 41, 42 and 43 and the result is "41,42,43".
        /// </summary>
        public string UpdateDataBaseGestionale(string documentoEstrattoPassivoList)
        {
            List<DocumentoEstrattoPassivo> list = JsonHelper.Deserialize<List<DocumentoEstrattoPassivo>>(documentoEstrattoPassivoList);
            int maxId = GetMaxIdFile("TELFattElettronicaPAS");
            list.ForEach(a => { a.State = EntityState.Added; a.IdFile = ++maxId; });
            string idFileList = String.Join(",", list.Select(a => a.IdFile).ToArray()); ;
            DataDBFactory.DBCreate().ExecuteUpdate(list, "SELECT * FROM TELFattElettronicaPAS");
            return idFileList;
        }

        /// <summary>
        /// Undoes UpdateDataBaseGestionale by deleting the rows whose IdFile appears in the
        /// comma-separated list it returned.
        /// </summary>
        public WSResult RollBackDataBaseGestionale(string listIdFileSalvati)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("IdFileList", DataType.String, listIdFileSalvati));

            StringBuilder sql = new StringBuilder();
            sql.Clear();
            sql.Append(@"DELETE TELFattElettronicaPAS WHERE IdFile IN (SELECT Valore FROM FUNSplit(@IdFileList,','))");
            DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), dp);

            return new WSResult("");
        }
        /// <summary>
        /// Appends every deserialised item to TELResults as a new row; nothing is updated or
        /// deleted.
        /// </summary>
        public WSResult UpdateResultTable(string listResult)
        {
            List<CommandLineResult> list = JsonHelper.Deserialize<List<CommandLineResult>>(listResult);
            list.ForEach(a => a.State = EntityState.Added);
            DataDBFactory.DBCreate().ExecuteUpdate(list, "SELECT * FROM TELResults");
            return new WSResult("");
        }
        /// <summary>
        /// Same append-only insert as UpdateResultTable, into TELResultsSendFiles.
        /// </summary>
        public WSResult UpdateResultSendFilesTable(string listResult)
        {
            List<CommandLineResult> list = JsonHelper.Deserialize<List<CommandLineResult>>(listResult);
            list.ForEach(a => a.State = EntityState.Added);
            DataDBFactory.DBCreate().ExecuteUpdate(list, "SELECT * FROM TELResultsSendFiles");
            return new WSResult("");
        }

        /// <summary>
        /// Append-only insert of notification results into TELResultsReadNotifications.
        /// </summary>
        public WSResult UpdateResultNotificationTable(string listResult)
        {
            List<CommandLineNotificationResult> list = JsonHelper.Deserialize<List<CommandLineNotificationResult>>(listResult);
            list.ForEach(a => a.State = EntityState.Added);
            DataDBFactory.DBCreate().ExecuteUpdate(list, "SELECT * FROM TELResultsReadNotifications");
            return new WSResult("");
        }

        /// <summary>
        /// Append-only insert of received-invoice results into TELResultsFattureRicevute.
        /// </summary>
        public WSResult UpdateResultFattureRicevuteTable(string listResult)
        {
            List<CommandLineFattureRicevuteResult> list = JsonHelper.Deserialize<List<CommandLineFattureRicevuteResult>>(listResult);
            list.ForEach(a => a.State = EntityState.Added);
            DataDBFactory.DBCreate().ExecuteUpdate(list, "SELECT * FROM TELResultsFattureRicevute");
            return new WSResult("");
        }
        #endregion


        /// <summary>
        /// Inserts imported documents with IdFile numbered from the current maximum, as
        /// UpdateDataBaseGestionale does, then stores ultimoNumero as the last progressive of
        /// counter type 1 for the year.
        /// </summary>
        public WSResult UpdateDataBaseGestionaleImportato(string documentoImportatoList, int anno, string ultimoNumero)
        {
            List<DocumentoEstrattoImportato> list = JsonHelper.Deserialize<List<DocumentoEstrattoImportato>>(documentoImportatoList);
            int maxId = GetMaxIdFile("TELFattElettronicaIMP");
            list.ForEach(a => { a.State = EntityState.Added; a.IdFile = ++maxId; });
            DataDBFactory.DBCreate().ExecuteUpdate(list, "SELECT * FROM TELFattElettronicaIMP");
            SetNumerazione(anno, 1, ultimoNumero);
            return new WSResult("");
        }

        /// <summary>
        /// Inserts imported documents one at a time. Each new row takes the IdDoc of the first
        /// existing TELFattElettronicaIMP row with the same number and date; without a match it
        /// keeps the deserialised IdDoc. Because inserts are done one by one, a later item can
        /// match a row inserted earlier in the same call.
        /// </summary>
        public WSResult UpdateDataBaseGestionaleImportatoIdDoc(string documentoImportatoList, int anno, string ultimoNumero)
        {
            List<DocumentoEstrattoImportato> list = JsonHelper.Deserialize<List<DocumentoEstrattoImportato>>(documentoImportatoList);
            int maxId = GetMaxIdFile("TELFattElettronicaIMP");
            string sql = string.Empty;
            DataTable tab = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            foreach(DocumentoEstrattoImportato cur in list)
            {
                sql = @"SELECT IdDoc, NumeroDocumento, DataDocumento 
                                FROM TELFattElettronicaIMP 
                                WHERE NumeroDocumento = @numeroDocumento AND DataDocumento = @dataDocumento";
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@numeroDocumento", DataType.String, cur.NumeroDocumento));
                parameters.Add(new DataParameter("@dataDocumento", DataType.Date, cur.DataDocumento));
                // A new table for each document, so rows found for the previous document are not
                // counted again.
                tab = new DataTable();
                db.ExecuteRead(tab, sql, parameters);
                if(tab.Rows.Count != 0 )
                {
                    cur.IdDoc = DataTableHelper.GetField<int>(tab.Rows[0], "IdDoc");
                }
                cur.State = EntityState.Added;
                cur.IdFile = ++maxId;
                db.ExecuteUpdate(cur, "SELECT * FROM TELFattElettronicaIMP");
            }
           
            SetNumerazione(anno, 1, ultimoNumero);
            return new WSResult("");
        }

        /// <summary>
        /// Returns the ids of documents in StatoDocPA 3. tipoInvio 2 selects customers with
        /// EntePubblico = 1 and tipoInvio 3 those with EntePubblico = 0; any other value returns an
        /// empty list. IdDoc is cast to varchar(10), so the ids come back as text.
        /// </summary>
        public List<DocumentiInviati> GetIDDocInviatiList(int tipoInvio)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(@"SELECT Cast(ATTDocTeste.IdDoc as varchar(10)) as IdDoc FROM ATTDocTeste ");
            sql.Append(@"INNER JOIN STDAnagraficaClienti ON ATTDocTeste.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            sql.Append(@"INNER JOIN ATTDocPA ON ATTDocTeste.IdDoc = ATTDocPA.IdDoc ");
            sql.Append(@"WHERE ATTDocPA.StatoDocPA = 3 ");
            sql.Append(@"AND ((@tipoInvio = 2 AND STDAnagraficaClienti.EntePubblico = 1) OR ((@tipoInvio = 3 AND STDAnagraficaClienti.EntePubblico = 0)))");

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("tipoInvio", DataType.Int, tipoInvio));

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<List<DocumentiInviati>>(sql.ToString(), parameters);
        }

        /// <summary>
        /// Applies a transmission receipt. An esitoRicevuta of "ZKO" goes to
        /// AggiornaStatoKoInterno. Otherwise only a document currently in the Inviato state is
        /// changed. Its new state comes from GetStatoDocumento, and when licensed the HTML receipts
        /// are filed as attachments.
        /// </summary>
        public WSResult UpdateRicevuta(string azienda, string idDoc, int tipoInvio, string nomeFileInviato, string esitoRicevuta, string xmlRicevuta, int anno, string htmlRicevuta, string idTrasmissione, string esitoRicevutaPA, string xmlRicevutaPA, string htmlRicevutaPA, bool autofattura)
        {
            if (esitoRicevuta != "ZKO")
            {
                DatiAllegatiDocumento datiDoc = null;
                int nid = 0;
                // A positive id is read from ATTDocTeste, and zero or a negative id from
                // COGPrimeNoteTeste through IdDocTrasmissione. A non-numeric id leaves datiDoc
                // null and ends in the early return below.
                if (int.TryParse(idDoc, out nid))
                {
                    if (nid > 0)
                    {
                        datiDoc = GetDatiAllegatiDocumento(idDoc.ToString());
                    }
                    else
                    {
                        datiDoc = GetDatiAllegatiDocumentoPrimaNota(nid);
                    }
                }

                // A document that is missing, or already past the Inviato state, leaves the
                // receipt without effect, so a later receipt cannot overwrite a state that has
                // already been reached.
                if (datiDoc == null || datiDoc.StatoDocumento != StatoDocumentoPA.Inviato)
                {
                    return new WSResult("");
                }
                int stato = this.GetStatoDocumento(esitoRicevuta, esitoRicevutaPA, tipoInvio);
                DataParameters dp = new DataParameters();

                dp.Add(new DataParameter("stato", DataType.Int, stato));
                dp.Add(new DataParameter("anno", DataType.Int, anno));
                dp.Add(new DataParameter("idDocList", DataType.String, idDoc));
                dp.Add(new DataParameter("pathFolderInviati", DataType.String, string.Empty));
                dp.Add(new DataParameter("fileNameList", DataType.String, string.Empty));
                dp.Add(new DataParameter("idFileList", DataType.String, string.Empty));
                dp.Add(new DataParameter("ditta", DataType.String, azienda));
                dp.Add(new DataParameter("descrizione", DataType.String, "Ricevuta trasmissione"));
                dp.Add(new DataParameter("tipoDocumentoPAList", DataType.String, string.Empty));
                dp.Add(new DataParameter("autofattura", DataType.Boolean, autofattura));
                dp.Add(new DataParameter("idDocNegativiList", DataType.String, string.Empty));

                DataDBFactory.DBCreate().ExecuteStoredProc("TELAggiornaInfoDocumento", dp);

                if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneFascicoliDigitali) 
                    && UserContext.Current.DatabaseInfo.DMSType != 0)
                {
                    DMSEngine dmse = new DMSEngine();
                    // The HTML receipt is stored as UTF-8 bytes. The name is "Ric. Nr." plus
                    // number, " del " and date with dashes, then shortened by CutFileName.
                    byte[] content = System.Text.Encoding.UTF8.GetBytes(htmlRicevuta);
                    string nomeFileRicevuta = "Ric. Nr." + datiDoc.NumeroDocumento + " del " + datiDoc.DataDocumento.ToShortDateString().Replace("/", "-");
                    this.CutFileName(ref nomeFileRicevuta);

                    if (nid > 0)
                    {
                        dmse.SaveCardAttachment((datiDoc.TipoDocumento == TipologiaDocumento.FatturaEmessa) ? "FattureEmesse" : "NoteAccreditoEmesse", datiDoc.IdDoc.ToString(), nomeFileRicevuta, content, false, FeAttachmentType.Xml, false);
                    }
                    else
                    {
                        dmse.SaveCardAttachment("PrimeNoteDocumenti", datiDoc.IdDoc.ToString(), nomeFileRicevuta, content, false, FeAttachmentType.Xml, false);
                    }
                    // The second receipt is filed only when its HTML is present, named with "Esito
                    // Nr." and sent to the same archive as the first.
                    if (string.IsNullOrWhiteSpace(htmlRicevutaPA) == false)
                    {
                        byte[] contentPA = System.Text.Encoding.UTF8.GetBytes(htmlRicevutaPA);
                        string nomeFileRicevutaPA = "Esito Nr." + datiDoc.NumeroDocumento + " del " + datiDoc.DataDocumento.ToShortDateString().Replace("/", "-");
                        this.CutFileName(ref nomeFileRicevutaPA);
                        if (nid > 0)
                        {
                            dmse.SaveCardAttachment((datiDoc.TipoDocumento == TipologiaDocumento.FatturaEmessa) ? "FattureEmesse" : "NoteAccreditoEmesse", datiDoc.IdDoc.ToString(), nomeFileRicevutaPA, contentPA, false, FeAttachmentType.Xml, false);
                        }
                        else
                        {
                            dmse.SaveCardAttachment("PrimeNoteDocumenti", datiDoc.IdDoc.ToString(), nomeFileRicevutaPA, contentPA, false, FeAttachmentType.Xml, false);
                        }
                    }
                }
                
            }
            else
            {
                int nid = 0;
                if (int.TryParse(idDoc, out nid))
                {
                    this.AggiornaStatoKoInterno(nid);
                }

            }
            return new WSResult("");
        }

        /// <summary>
        /// Sets StatoDocPA to 2 after a "ZKO" receipt, using the same sign rule for ids. For prima
        /// nota entries, the rows linked through IdLink also get StatoDocPACollegato 2.
        /// </summary>
        private void AggiornaStatoKoInterno(int idDoc)
        {
            string sql;
            if (idDoc > 0)
            {
                sql = string.Format(@"UPDATE ATTDocPA 
                                SET StatoDocPA = 2 
                                WHERE IdDoc = {0}", idDoc);
                DataDBFactory.DBCreate().ExecuteCommand(sql);
            }
            else
            {
                sql = string.Format(@"UPDATE COGPrimeNoteTeste 
                                    SET StatoDocPA = 2 
                                    WHERE IdDoctrasmissione = {0}", idDoc);
                DataDB db = DataDBFactory.DBCreate();
                db.ExecuteCommand(sql);

                //Autofatture
                sql = string.Format(@"UPDATE Fattura 
                            SET StatoDocPACollegato = 2 
                            FROM CogPrimeNoteTeste Fattura
                            Inner join cogPrimeNoteTeste Autofattura ON Fattura.IdLink = Autofattura.idPrimaNota
                            WHERE Autofattura.IdDocTrasmissione = {0}", idDoc);
                db.ExecuteCommand(sql);
            }
        }

        /// <summary>
        /// Routes a receipt by its transmission id. If the id belongs to an imported document in
        /// TELFattElettronicaIMP, that document gets the given stato. Otherwise UpdateRicevuta runs
        /// with autofattura true, which ignores stato and works out the state from the codes
        /// itself.
        /// </summary>
        public WSResult UpdateRicevutaBase(string azienda, string idDoc, int tipoInvio, string nomeFileInviato, 
            string esitoRicevuta, string xmlRicevuta, int anno, string htmlRicevuta, string idTrasmissione, 
            string esitoRicevutaPA, string xmlRicevutaPA, string htmlRicevutaPA, int stato)
        {
            if (CheckIdTrasmissioneFattEsterna(idTrasmissione))
            {
                UpdateRicevutaEsterna(stato, xmlRicevuta, xmlRicevutaPA, esitoRicevuta, esitoRicevutaPA, idTrasmissione);
            }
            else
            {
                UpdateRicevuta(azienda, idDoc, tipoInvio, nomeFileInviato, esitoRicevuta, xmlRicevuta, anno,
                    htmlRicevuta, idTrasmissione, esitoRicevutaPA, xmlRicevutaPA, htmlRicevutaPA, true);
            }
            
            return new WSResult("");
        }

        /// <summary>
        /// True only when a TELFattElettronicaIMP row has this IdTrasmissione. IsNull turns a NULL
        /// id into '', and no matching row yields null; both count as false.
        /// </summary>
        private bool CheckIdTrasmissioneFattEsterna(string idTrasmissione)
        {

            string sqlCheckFattEst = @"SELECT IsNull(IdTrasmissione, '') as idTrasmissione FROM TELFattElettronicaIMP 
                                    WHERE IdTrasmissione = @idTrasmissione";
            DataParameters dpCheckFattEst = new DataParameters();
            DataTable tCheckFattEst = new DataTable();
            dpCheckFattEst.Add(new DataParameter("@idTrasmissione", DataType.String, idTrasmissione));
            string code = DataDBFactory.DBCreate().ExecuteScalar<string>(sqlCheckFattEst, dpCheckFattEst);

            return (string.IsNullOrEmpty(code)) ? false : true;
        }

        /// <summary>
        /// Forwards the given state, receipt XML and codes for one transmission id to
        /// TELAggiornaInfoDocumentoImportato, with empty id lists and elimina false.
        /// </summary>
        public WSResult UpdateRicevutaEsterna(int stato, string xmlRicevuta, string xmlRicevutaPA, string esitoRicevuta, 
                                                string esitoRicevutaPA, string idTrasmissione)
        {
            //Aggiorna lo stato del documento e del documento collegato
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("stato", DataType.Int, stato));
            dp.Add(new DataParameter("idFileList", DataType.String, string.Empty));
            dp.Add(new DataParameter("elimina", DataType.Boolean, false));
            dp.Add(new DataParameter("idTrasmissioneList", DataType.String, string.Empty));
            dp.Add(new DataParameter("xmlRicevuta", DataType.String, xmlRicevuta));
            dp.Add(new DataParameter("xmlRicevutaPA", DataType.String, xmlRicevutaPA));
            dp.Add(new DataParameter("EsitoRicevuta", DataType.String, esitoRicevuta));
            dp.Add(new DataParameter("EsitoRicevutaPA", DataType.String, esitoRicevutaPA));
            dp.Add(new DataParameter("idTrasmissione", DataType.String, idTrasmissione));

            DataDBFactory.DBCreate().ExecuteStoredProc("TELAggiornaInfoDocumentoImportato", dp);
            return new WSResult("");
        }

        /// <summary>
        /// Keeps at most 46 characters and then appends ".htm", so names never exceed 50
        /// characters; a 60-character name keeps its first 46.
        /// </summary>
        private void CutFileName(ref string fileNameRicevuta)
        {
            if (fileNameRicevuta.Length > 46) fileNameRicevuta = fileNameRicevuta.Substring(0, 46);
            fileNameRicevuta = fileNameRicevuta + ".htm";
        }

        /// <summary>
        /// Returns the first XML attachment of an emitted document. tipoDocumento 4 reads
        /// "FattureEmesse" and any other value reads "NoteAccreditoEmesse". An empty info object
        /// comes back when the module or DMS is unavailable, when there are no attachments, or when
        /// none has type Xml.
        /// </summary>
        public InfoContenutoAllegatoDocumento GetContenutoAllegato(int idDoc, int tipoDocumento)
        {
            InfoContenutoAllegatoDocumento infoAllegato = new InfoContenutoAllegatoDocumento();
            DMSEngine dmse = new DMSEngine();
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneFascicoliDigitali) 
                && UserContext.Current.DatabaseInfo.DMSType != 0)
            {
                string nomeAcc;
                if (tipoDocumento == 4)
                {
                    nomeAcc = "FattureEmesse";
                }
                else
                {
                    nomeAcc = "NoteAccreditoEmesse";
                }

                List<DMSDocInfo> list = dmse.ReadAttachmentList(nomeAcc, idDoc.ToString());
                if (list.Count() == 0)
                {
                    return infoAllegato;
                }
                DMSDocInfo duQuersto = list.FirstOrDefault(a => a.FeAttachmentType == FeAttachmentType.Xml);
                if (duQuersto == null)
                {
                    return infoAllegato;
                }
                byte[] xml = dmse.GetAttachment(duQuersto);

                infoAllegato.NomeAllegato = duQuersto.Name;
                infoAllegato.Estensione = duQuersto.FileExtension;
                // The bytes are sent as Base64 text, and WarningContenuto is set to empty to mark
                // a content with no warning.
                infoAllegato.ContenutoBase64 = Convert.ToBase64String(xml);
                infoAllegato.WarningContenuto = string.Empty;
                return infoAllegato;
            }

            return infoAllegato;
        }

        /// <summary>
        /// Returns the document-type-to-causale mappings together with the causali that can be
        /// chosen. The UNION adds an empty "Nessun codice" entry matching cleared mappings and
        /// removes duplicate rows; only causali with TipoRegIVA = 1 are offered.
        /// </summary>
        public TDCausaliContabili GetTDCausaliContabili()
        {
            DataDB db = DataDBFactory.DBCreate();

            //AZZERO LE CAUSALI NON PRESENTI PIU IN CAUSALI CONTABILI
            string sql = @"UPDATE TELTipoDocumentoCausale
                    SET TELTipoDocumentoCausale.CodCausale = ''
                    FROM TELTipoDocumentoCausale T
                    LEFT JOIN COGCausaliContabili C ON T.CodCausale = C.CodCausale
                    WHERE ISNULL(T.CodCausale,'') <> '' AND ISNULL(c.CodCausale,'') = ''";
            // Runs before the read, so the list never shows a causale code that no longer exists
            // in COGCausaliContabili; such mappings become empty.
            db.ExecuteCommand(sql);

            TDCausaliContabili res = new TDCausaliContabili();
            sql = @"SELECT Codice, Descrizione, CodCausale  FROM TELTipoDocumentoCausale";
            res.RigheTDCausaliContabili = db.ExecuteRead<BindingList<RigaTDCausaliContabili>>(sql);

            sql = @"SELECT '' as CodCausale, 'Nessun codice' as Descrizione
                    UNION
                    SELECT CodCausale, Descrizione FROM COGCausaliContabili WHERE TipoRegIVA = 1";
            res.CausaliContabili = db.ExecuteRead<List<CausaliContabiliSettings>>(sql);

            return res;
        }

        /// <summary>
        /// Same flow as GetTDCausaliContabili for nature-to-VAT-code mappings. TELNaturaAliquota
        /// codes missing from STDIva are cleared first, then the rows are read along with every
        /// STDIva code plus an empty option.
        /// </summary>
        public NatureCodiciIva GetNatureCodiciIva()
        {
            DataDB db = DataDBFactory.DBCreate();

            //AZZERO LE NATURE NON PRESENTI PIU IN CODICI IVA
            string sql = @"UPDATE TELNaturaAliquota
                    SET TELNaturaAliquota.CodIva = ''
                    FROM TELNaturaAliquota 
                    LEFT JOIN STDIva ON TELNaturaAliquota.CodIva = STDIva.Codiva
                    WHERE ISNULL(TELNaturaAliquota.CodIva,'') <> '' AND ISNULL(STDIva.Codiva,'') = ''";
            db.ExecuteCommand(sql);

            NatureCodiciIva res = new NatureCodiciIva();
            sql = @"SELECT CodNatura, Descrizione, CodIva  FROM TELNaturaAliquota";
            res.RigheNatureCodiciIva = db.ExecuteRead<BindingList<RigaNatureCodiciIva>>(sql);

            sql = @"SELECT '' as CodIva, 'Nessun codice' as Descrizione
                    UNION
                    SELECT CodIva, Descrizione FROM STDIva";
            res.CodiciIva = db.ExecuteRead<List<CodiciIvaSettings>>(sql);

            return res;
        }

        /// <summary>
        /// Maps receipt codes to a document state. "NS" gives Scartato, "AT" or "MC" give
        /// MancataConsegna, and any unlisted code keeps Inviato. "RC" gives Consegnato for
        /// tipoInvio 3; for other values it goes on to the PA outcome below.
        /// </summary>
        private int GetStatoDocumento(string esitoRicevuta, string esitoRicevutaPA, int tipoInvio)
        {
            switch (esitoRicevuta)
            {
                case "RC":
                    if (tipoInvio == 3)//Se fatture passiva è processata
                    {
                        return (int)StatoDocumentoPA.Consegnato;
                    }
                    break;
                case "NS":
                    return (int)StatoDocumentoPA.Scartato;
                case "AT":
                case "MC":
                    return (int)StatoDocumentoPA.MancataConsegna;
                default:
                    return (int)StatoDocumentoPA.Inviato;
            }

            // Only "RC" with a tipoInvio other than 3 gets here. No PA outcome keeps Inviato,
            // "EC01" or "DT" give FatturaAccettata, and any other value gives Rifiutato.
            if (string.IsNullOrWhiteSpace(esitoRicevutaPA))
            {
                return (int)StatoDocumentoPA.Inviato;
            }

            if (esitoRicevutaPA == "EC01" || esitoRicevutaPA == "DT")
            {
                return (int)StatoDocumentoPA.FatturaAccettata;
            }

            return (int)StatoDocumentoPA.Rifiutato;
        }

        /// <summary>
        /// Binds the filters to TELGetDocumentiImportati; the parameter names must match the
        /// procedure's.
        /// </summary>
        public BindingList<DocumentoEstrattoImportato> GetDocumentiImportati(string ragioneSociale, string partitaIva, DateTime dataDa, DateTime dataA, int statoDocumento, bool escludiInviati, bool soloContoTerzi)    
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("RagioneSociale", DataType.String, ragioneSociale));
            dp.Add(new DataParameter("PartitaIva", DataType.String, partitaIva));
            dp.Add(new DataParameter("DataDal", DataType.Date, dataDa));
            dp.Add(new DataParameter("DataAl", DataType.Date, dataA));
            dp.Add(new DataParameter("Stato", DataType.Int, statoDocumento));
            dp.Add(new DataParameter("EscludiInviati", DataType.Boolean, escludiInviati));
            dp.Add(new DataParameter("SoloContoTerzi", DataType.Boolean, soloContoTerzi));
            return DataDBFactory.DBCreate().ExecuteStoredProc<BindingList<DocumentoEstrattoImportato>>("TELGetDocumentiImportati", dp);
        }

        /// <summary>
        /// Full search of passive documents: Semplificato false and idFile 0, so the date, name,
        /// VAT and state filters apply.
        /// </summary>
        public BindingList<DocumentoEstrattoPassivo> GetDocumentiPassivi(DateTime dataDocumentoDa, DateTime dataDocumentoA, string ragioneSociale, string partitaIva, int statoDocumento)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("DataDal", DataType.Date, dataDocumentoDa));
            dp.Add(new DataParameter("DataAl", DataType.Date, dataDocumentoA));
            dp.Add(new DataParameter("RagioneSociale", DataType.String, ragioneSociale));
            dp.Add(new DataParameter("PartitaIva", DataType.String, partitaIva));
            dp.Add(new DataParameter("Stato", DataType.Int, statoDocumento));
            dp.Add(new DataParameter("Semplificato", DataType.Boolean, false));
            dp.Add(new DataParameter("idFile", DataType.Int, 0));
            return DataDBFactory.DBCreate().ExecuteStoredProc<BindingList<DocumentoEstrattoPassivo>>("TELGetDocumentiPassivi", dp);
        }


        /// <summary>
        /// Single-file lookup: the dates span DateTime.MinValue to today, the text filters are
        /// empty, Stato is Tutti, and Semplificato true together with idFile narrows the search to
        /// that file.
        /// </summary>
        public BindingList<DocumentoEstrattoPassivo> GetDocumentiPassiviSemplificata(int idFile) 
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("DataDal", DataType.Date, DateTime.MinValue));
            dp.Add(new DataParameter("DataAl", DataType.Date, DateTime.Today));
            dp.Add(new DataParameter("RagioneSociale", DataType.String, string.Empty));
            dp.Add(new DataParameter("PartitaIva", DataType.String, string.Empty));
            dp.Add(new DataParameter("Stato", DataType.Int, StatoDocumento.Tutti));
            dp.Add(new DataParameter("Semplificato", DataType.Boolean, true));
            dp.Add(new DataParameter("idFile", DataType.Int, idFile));
            return DataDBFactory.DBCreate().ExecuteStoredProc<BindingList<DocumentoEstrattoPassivo>>("TELGetDocumentiPassivi", dp);
        }

        public string GetFileToDownload(string fileToCheck)
        {
            List<string> fileToDownload = new List<string>();
            string[] files = fileToCheck.Split(new char[] { ',' });
            // One parameter object is reused, with its value replaced on each pass.
            DataParameter nomeFile = new DataParameter("@nomeFile", DataType.String, "");
            DataDB db = DataDBFactory.DBCreate();
            foreach (string file in files)
            {
                nomeFile.Value = file;
                // The first test compares the name without its extension. SQL SUBSTRING starting
                // at 0 returns one character fewer than the length given, so for 'abc.xml'
                // CHARINDEX gives 4 and the result is 'abc'. For a name without a dot, CHARINDEX
                // is 0 and the substring is empty, so only the second, full-name test can match.
                int cont = db.ExecuteScalar<int>(@"SELECT Count(NomeFile) AS cnt FROM TELFattElettronicaPAS 
                                                            WHERE (SubString(NomeFile, 0, CHARINDEX('.',NomeFile,0)) + '@@' + NumeroDocumento = @nomeFile) 
                                                            OR (NomeFile + '@@' + NumeroDocumento = @nomeFile)", nomeFile);
                if (cont == 0)
                {
                    // The returned entry is the part before "@@" when the entry splits into
                    // exactly two parts; otherwise the whole entry is kept.
                    string[] parts = file.Split(new string[] { "@@" }, StringSplitOptions.None);
                    if (parts.Count() == 2)
                    {
                        fileToDownload.Add(parts[0].ToString());
                    }
                    else
                    {
                        fileToDownload.Add(file);
                    }
                }
            }

            return string.Join(",", fileToDownload);
        }
        #endregion
    }
}
