using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.Data;
using Pellarex.Acquisti;
using Pellarex.Analitica;
using Pellarex.Magazzino;
using Pellarex.Operativi;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : CardEngineBase
    {
        #region funzioni helper

        /// <summary>
        /// Restituisce il nome della tabella delle teste in base al tipo di documento e al tipo di famiglia
        /// </summary>
        /// <param name="tipoDocumento"></param>
        /// <param name="tipoFamiglia"></param>
        /// <returns></returns>
        protected string GetTabellaTeste(TipologiaDocumento tipoDocumento, TipoFamigliaDocumento tipoFamiglia)
        {
            // Families not listed, OFFERTE included, return an empty table name.
            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    return "ATTDocTeste";
                case TipoFamigliaDocumento.CicloPassivo:
                    return "PASDocTeste";
                case TipoFamigliaDocumento.Magazzino:
                    return "MAGMovTeste"; ;
                case TipoFamigliaDocumento.Produzione:
                    // Only PDPMPS uses the MPS table; every other production type shares
                    // PRDDocTeste.
                    if (tipoDocumento == TipologiaDocumento.PDPMPS)
                        return "PRDMPSTeste";
                    else
                        return "PRDDocTeste";
                default:
                    return "";
            };
        }

        /// <summary>
        /// Restituisce il nome del campo che riporta il numero documento in base al tipo di documento e al tipo di famiglia
        /// </summary>
        /// <param name="tipoDocumento"></param>
        /// <param name="tipoFamiglia"></param>
        /// <returns></returns>
        protected string GetCampoNumeroDocumento(TipologiaDocumento tipoDocumento, TipoFamigliaDocumento tipoFamiglia)
        {
            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.CicloPassivo:
                    return "NumeroDocumento";
                case TipoFamigliaDocumento.Magazzino:
                    return "NumDoc"; ;
                case TipoFamigliaDocumento.Produzione:
                    // The MPS table keeps its number in NumeroMPS; other production documents use
                    // NumeroDocumento.
                    if (tipoDocumento == TipologiaDocumento.PDPMPS)
                        return "NumeroMPS";
                    else
                        return "NumeroDocumento";
                default:
                    return "";
            };
        }

        /// <summary>
        /// Restituisce il nome del campo che riporta la data documento in base al tipo di famiglia
        /// </summary>
        /// <param name="tipoFamiglia"></param>
        /// <returns></returns>
        protected string GetCampoDataDocumento(TipoFamigliaDocumento tipoFamiglia)
        {
            // Unlike the other two helpers, production has no PDPMPS case here: every production
            // type uses DataRegistrazione.
            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.CicloPassivo:
                    return "DataDocumento";
                case TipoFamigliaDocumento.Magazzino:
                    return "DataReg"; ;
                case TipoFamigliaDocumento.Produzione:
                    return "DataRegistrazione";
                default:
                    return "";
            };
        }

        ///<summary>
        /// Se previsto dalle impostazioni verifica l'esistenza del fattore di conversione per le unità di misura delle righe del documento,
        /// aggiungendo un warning per ogni riga in cui non è definito
        ///</summary>
        private void CheckRigheDocumento(List<RigaDocumentoBase> righeDocumento, MessageList messageList)
        {
            // The whole check is skipped when the setting is off or the engine runs as a linked
            // engine.
            if (Entity.Impostazioni.ControlliEsistenzaFattoreConversione && !LinkedEngine)
            {
                // The rows checked are articles, services and the two comment types whose unit
                // differs from the base unit. A variable factor already set to a value other than
                // 0 or 1 is taken as valid and not checked.
                var dlArticoloMagazzino = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");                
                //righe articolo o servizio
                foreach (var riga in righeDocumento.Where(a => ((a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.CommentoAggiornato || a.TipoRiga == TipoRigaDocumento.Nota || a.TipoRiga == TipoRigaDocumento.Servizio) && a.UnitaMisura != a.UnitaMisuraBase && (!a.FattoreConversioneVariabile || a.FattoreConversioneVariabile && (a.FattoreConversione == 0 || a.FattoreConversione == 1)))))
                {
                    bool fattconvExist = false;
                    dlArticoloMagazzino.FattConvUnMis(riga.Articolo, riga.UnitaMisura, false, ref fattconvExist);

                    if (!fattconvExist)
                    {
                        // This is only a warning, so the document is not blocked.
                        messageList.Add(new MessageItem("Non è stato definito il fattore di conversione per l'unità di misura {0} alla riga {1}. Si assumerà il fattore di conversione 1.", -1, MessageType.Warning, new string[] { riga.UnitaMisura, riga.NumeroRiga.ToString() }));
                    }
                }
            }
        }

        /// <summary>
        /// Verifica che sulle righe con matricola esterna obbligatoria sia impostata la matricola esterna, aggiungendo un messaggio di errore per ogni riga in cui manca
        /// </summary>
        /// <param name="righeDettagliate"></param>
        private void CheckMatricolaEsternaObbligatoria(List<RigaDocumentoDettagliata> righeDettagliate, MessageList messageList)
        {            
            // Only rows that already carry a serial but no external serial are flagged, and only
            // for a positive availability sign, a non-zero detail number and rows not marked
            // DaFatturare. Rows with no serial at all are not reported here.
            var righeObbligatorie = righeDettagliate.Where(a => a.GestitoMatricole &&
                                                        a.NrDettaglioMovimentazione != 0 &&
                                                        !a.DaFatturare &&
                                                        a.MatricolaEsternaObbligatoria &&
                                                        !string.IsNullOrWhiteSpace(a.Matricola) &&
                                                        string.IsNullOrWhiteSpace(a.MatricolaEsterna) && a.Causale1_FlagQtaDisponibile == Segno.Positivo
                                                        ).ToList();

            foreach (var riga in righeObbligatorie)
            {
                // A detail number of 0 or 1 reports Deposito1; any other value reports Deposito2.
                messageList.Add(new MessageItem("Impostare sulla riga {0} la matricola esterna dell'articolo {1} relativo al dettaglio {2} nel deposito {3}", -1, MessageType.Error, new string[] { riga.NumeroRiga.ToString(), riga.Articolo, (riga.NrDettaglioMovimentazione == 0 ? 1 : riga.NrDettaglioMovimentazione).ToString(), (riga.NrDettaglio == 1 || riga.NrDettaglio == 0 ? riga.Deposito1 : riga.Deposito2) }));
            }
        }

        private void CheckEsistenzaRapportoCollaudo(MessageList messageList)
        {
        }

        /// <summary>
        /// Per le righe con dettaglio esterno (quelle sul cui DettaglioMovimentazione sono presenti solo chiave, articolo, lotto e matricola) verifica l'effettiva esistenza del lotto e della matricola, altrimenti emette un errore
        /// </summary>
        private void CheckEsistenzaDettagliEsterni(MessageList messageList)
        {            
            // External detail rows are those whose IdLotto and IdMatricola are both -1; a row with
            // only one of the two at -1 is not picked up here. Lookups are made for the year of
            // the document date.
            var righeEsterne = Entity.GetRigheDettagliate().Where(a => a.IdLotto == -1 && a.IdMatricola == -1);
            var annoSolare = this.Entity.DataDocumento.Year;

            foreach (var dettaglio in righeEsterne)
            {
                // Lots and serials are checked independently, so a row managing both can get two
                // lookups and two errors. Rows whose value is the literal "<Da Assegnare>" are
                // skipped and keep their -1 key.
                if (dettaglio.GestitoLotti && dettaglio.Lotto != "<Da Assegnare>") //se gestito il lotto verifico che ci sia 
                {                    
                    var anaLotto = AlbeTorCommon.GetAnagraficaLotto(AlbeTor, dettaglio.Articolo, dettaglio.Lotto, annoSolare);
                    if (anaLotto.IsValid)
                        Entity.DettagliMovimentazione.Where(a => a.IdRiga == dettaglio.IdRiga && a.NrDettaglioMovimentazione == dettaglio.NrDettaglioMovimentazione).First().IdLotto = anaLotto.IdLotto;
                    else
                        messageList.Add(new MessageItem("Il lotto {0} specificato alla riga {1} non è presente in Anagrafica Lotti", -1, MessageType.Error, new string[] { dettaglio.Lotto, dettaglio.NumeroRiga.ToString() }));
                }
                if (dettaglio.GestitoMatricole && dettaglio.Matricola != "<Da Assegnare>")//se gestita la matricola verifico che ci sia 
                {                    
                    var anaMatricola = AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, dettaglio.Articolo, dettaglio.Matricola, annoSolare);
                    if (anaMatricola.IsValid)
                        Entity.DettagliMovimentazione.Where(a => a.IdRiga == dettaglio.IdRiga && a.NrDettaglioMovimentazione == dettaglio.NrDettaglioMovimentazione).First().IdMatricola = anaMatricola.IdMatricola;
                    else
                        messageList.Add(new MessageItem("La matricola {0} specificata alla riga {1} non è presente in Anagrafica Matricole", -1, MessageType.Error, new string[] { dettaglio.Matricola, dettaglio.NumeroRiga.ToString() }));

                }
            }
        }

        /// <summary>
        /// Riporta eventuali notifice di lotti e/o di matricole associati alle righe del documento che sono scadute rispetto alla data del documento
        /// </summary>
        /// <param name="righeDettagliate"></param>
        /// <param name="messageList"></param>
        private void CkeckDettagliScaduti(List<RigaDocumentoDettagliata> righeDettagliate, MessageList messageList)
        {
            // A null or empty list produces no messages.
            if (righeDettagliate == null || righeDettagliate.Count() == 0) return;

            // The sign is read from the first row only and applied to the whole list; the warning
            // is built only when that sign is Negativo, warnings are enabled, the engine is not
            // linked and movement details are mandatory.
            if (!LinkedEngine && !Entity.WarningOff && righeDettagliate[0].Causale1_FlagQtaDisponibile == Segno.Negativo && Entity.Impostazioni.DettagliMovimentazioneObbligatori)
            {                
                string warningLottiScaduti = GetWarningLottiScaduti(righeDettagliate);
                string warningMatricoleScadute = GetWarningMatricoleScadute(righeDettagliate);
                string warning = "";
                if (!string.IsNullOrWhiteSpace(warningLottiScaduti))
                    warning += warningLottiScaduti;
                // Lot and serial texts are joined with a newline only when both are present, so
                // the message never starts with a blank line.
                if (!string.IsNullOrWhiteSpace(warningMatricoleScadute))
                    if (string.IsNullOrWhiteSpace(warning))
                        warning += warningMatricoleScadute;
                    else
                        warning = warning + Environment.NewLine + warningMatricoleScadute;
                if (!string.IsNullOrWhiteSpace(warning))
                    messageList.Add(new MessageItem(warning, -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Restituisce una stringa contenente i warning da visualizzare per tutti i lotti usati all'interno delle righe dettaglio scaduti alla data del documento
        /// </summary>
        /// <param name="righeDettagliate"></param>
        /// <returns></returns>
        private string GetWarningLottiScaduti(List<RigaDocumentoDettagliata> righeDettagliate)
        {
            var retVal = new StringBuilder();
            var dt = new DataTable();
            var db = DataDBFactory.DBCreate();
            string lotti = "";
            // Only positive ids are queried, so external (-1) and unset (0) details are excluded.
            // Where never returns null; the Count check keeps an empty IN () out of the query.
            var lottiUsati = righeDettagliate.Where(a => a.IdLotto > 0);
            if (lottiUsati == null || lottiUsati.Count() == 0) return ""; //se non ci sono lotti non faccio la select

            foreach (var riga in lottiUsati)
                lotti += riga.IdLotto + ",";

            // Ids 12 and 15 give "12,15,", trimmed to "12,15". At least one id is guaranteed here,
            // so the trim never runs on an empty string.
            lotti = lotti.Substring(0, lotti.Length - 1);

            var sb = new StringBuilder();
            sb.AppendFormat("SELECT IdLotto, DataScadenza FROM MAGAnagraficaLotti WHERE IdLotto IN ({0})", lotti);

            db.ExecuteRead(dt, sb.ToString());

            // A null document date falls back to the registration date. The comparison is strict,
            // so a lot expiring on that same day is not reported.
            DateTime dataCompare = this.Entity.DataDocumento;
            if (dataCompare.IsNullDate())
                dataCompare = this.Entity.DataRegistrazione;
            foreach (DataRow dr in dt.Rows)
            {
                // A null expiry date means the lot never expires.
                if (!dr.GetField<DateTime>("DataScadenza").IsNullDate() && dr.GetField<DateTime>("DataScadenza") < dataCompare)
                {                    
                    // When a lot is used on several rows, only the first matching row is named, so
                    // each expired lot gives one sentence.
                    var riga = righeDettagliate.Where(a => a.IdLotto == dr.GetField<int>("IdLotto")).FirstOrDefault();
                    if (riga != null)
                        retVal.AppendFormat("Il lotto {0} dell'articolo {1} alla riga {2} è scaduto.", riga.Lotto, riga.Articolo, riga.NumeroRiga.ToString());
                }
            }

            return retVal.ToString();
        }

        /// <summary>
        /// Restituisce una stringa contenente i warning da visualizzare per tutte le matricole usate all'interno delle righe dettaglio scadute alla data del documento
        /// </summary>
        /// <param name="righeDettagliate"></param>
        /// <returns></returns>
        private string GetWarningMatricoleScadute(List<RigaDocumentoDettagliata> righeDettagliate)
        {
            var retVal = new StringBuilder();
            var dt = new DataTable();
            var db = DataDBFactory.DBCreate();
            string matricole = "";
            // Same rules as for lots: positive ids only, no query when none are used, and the
            // document date falls back to the registration date.
            var matricoleUsate = righeDettagliate.Where(a => a.IdMatricola > 0);
            if (matricoleUsate == null || matricoleUsate.Count() == 0) return ""; //se non ci sono matricole non faccio la select

            foreach (var riga in matricoleUsate)
                matricole += riga.IdMatricola + ",";

            matricole = matricole.Substring(0, matricole.Length - 1);

            var sb = new StringBuilder();
            sb.AppendFormat("SELECT IdMatricola, DataScadenza FROM MAGAnagraficaMatricole WHERE IdMatricola IN ({0})", matricole);

            db.ExecuteRead(dt, sb.ToString());

            DateTime dataCompare = this.Entity.DataDocumento;
            if (dataCompare.IsNullDate())
                dataCompare = this.Entity.DataRegistrazione;

            foreach (DataRow dr in dt.Rows)
            {
                if (!dr.GetField<DateTime>("DataScadenza").IsNullDate() && dr.GetField<DateTime>("DataScadenza") < dataCompare)
                {
                    // Only the first row using an expired serial is named.
                    var riga = righeDettagliate.Where(a => a.IdMatricola == dr.GetField<int>("IdMatricola")).FirstOrDefault();
                    if (riga != null)
                    {
                        retVal.AppendFormat("La matricola {0} dell'articolo {1} alla riga {2} è scaduta.", riga.Matricola, riga.Articolo, riga.NumeroRiga.ToString());
                    }
                }
            }

            return retVal.ToString();
        }

        /// <summary>
        /// Carica la lista delle righe dettaglio evasione
        /// </summary>
        /// <returns></returns>
        private List<RigaDettaglioEvasioneCommon> ReadDettaglioEvasione(int idDocumento)
        {
            var sb = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var param = new DataParameters();
            param.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));

            // OFFERTE reads the same table as VENDITE. Families not listed leave the command text
            // empty.
            switch (Entity.TipoFamiglia)
            {                
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.Offerta:
                    sb.Append("SELECT * FROM ATTDocDettaglioEvasione WHERE IdDoc = @IdDocumento ");
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    sb.Append("SELECT * FROM PASDocDettaglioEvasione WHERE IdDoc = @IdDocumento ");
                    break;
                case TipoFamigliaDocumento.Magazzino:
                    // Within the warehouse family, receipts and packing read their own tables;
                    // every other warehouse type reads MAGMovDettaglioEvasione.
                    if (Entity.TipoDocumento == TipologiaDocumento.MovimentoScontrino)
                        sb.Append("SELECT * FROM MAGScontriniDettaglioEvasione WHERE IdDoc = @IdDocumento ");
                    else
                        if (Entity.TipoDocumento == TipologiaDocumento.GestionePacking)
                        sb.Append("SELECT * FROM ATTPackingDettaglioEvasione WHERE IdDoc = @IdDocumento ");
                    else
                        sb.Append("SELECT * FROM MAGMovDettaglioEvasione WHERE IdDoc = @IdDocumento ");
                    break;
                case TipoFamigliaDocumento.Produzione:
                    if (Entity.TipoDocumento == TipologiaDocumento.PDPMPS)
                        sb.Append("SELECT * FROM PRDMPSDettaglioEvasione WHERE IdDoc = @IdDocumento ");
                    else
                        sb.Append("SELECT * FROM PRDDocDettaglioEvasione WHERE IdDoc = @IdDocumento ");
                    break;
            }

            return db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(sb.ToString(), param);
        }

        /// <summary>
        /// Recupera un dizionario con chiave il nome del campo e valore il tipo di colonna relativo a tutti i campi <c>NCP</c> presenti nella tabella di anagrafica lotti o matricole, 
        /// restituendoli come tipi <see cref="DataType"/>
        /// </summary>
        /// <param name="lotti">Se true utilizza la tabella di anagrafica lotti, se false la tabella di anagrafica matricole</param>
        /// <returns></returns>
        private Dictionary<string, DataType> GetListaCampiNCPAnagraficaLottiMatricole(bool lotti)
        {
            var sb = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            string tabella = lotti ? "MAGAnagraficaLotti" : "MAGAnagraficaMatricole";
            DataTable dt = new DataTable();
            Dictionary<string, DataType> retVal = new Dictionary<string, DataType>();

            // Lists the columns whose names start with NCP from the SQL Server catalog, matching
            // the table by name only.
            sb.AppendFormat(@"SELECT c.name AS ColName, c.system_type_id As ColType
                              FROM sys.columns c
                                 JOIN sys.tables t ON c.object_id = t.object_id
                              WHERE t.name = '{0}' AND c.name LIKE 'NCP%'", tabella);

            db.ExecuteRead(dt, sb.ToString());
            foreach (DataRow dr in dt.Rows)
            {
                DataType type = DataType.Complex;
                // system_type_id is a tinyint, hence the byte read. Type ids not listed stay
                // OBJECT.
                switch (dr.GetField<byte>("ColType"))
                {                    
                    case 35: case 99: case 167: case 231: //text, ntext, varchar e nvarchar
                        type = DataType.String;
                        break;
                    case 61: //datetime
                        type = DataType.Date;
                        break;
                    case 104: //bit
                        type = DataType.Boolean;
                        break;
                    case 52: //smallint
                    case 56: //int
                        type = DataType.Int;
                        break;
                    case 62: //float
                        type = DataType.Double;
                        break;                   
                    case 60: case 106: //money , decimal
                        type = DataType.Decimal;
                        break;
                    case 173: //binary
                        type = DataType.Binary;
                        break;
                }
                retVal.Add(dr.GetField<String>("ColName"), type);
            }
            return retVal;
        }


        /// <summary>
        /// Recupera i parametri di tutti i campi <c>NCP</c> presenti nella tabella di anagrafica lotti o matricole, 
        /// per il lotto o la matricola selezionata
        /// </summary>
        /// <param name="lotti">Se true utilizza la tabella di anagrafica lotti</param>
        /// <param name="idDettaglio">Identificativo lotto o matricola da caricare</param>
        /// <returns></returns>
        private DataParameters GetParametersCampiNCPAnagraficaLottiMatricole(bool lotti, int idDettaglio)
        {
            var sb = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            string tabella = lotti ? "MAGAnagraficaLotti" : "MAGAnagraficaMatricole";
            string campoPK = lotti ? "IdLotto" : "IdMatricola";
            string query = "";

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Pk", DataType.Int, idDettaglio));

            DataTable dt = new DataTable();
            DataParameters ncpParameters = new DataParameters();
            Dictionary<string, DataType> tableDict = GetListaCampiNCPAnagraficaLottiMatricole(lotti);
            // With no NCP columns no query is run and an empty parameter list is returned.
            if (tableDict.Count > 0)
            {
                sb.Append("SELECT ");
                foreach (KeyValuePair<string, DataType> entry in tableDict)
                {
                    sb.Append(entry.Key);
                    sb.Append(", ");
                }
                // With columns NCPA and NCPB the text becomes "SELECT NCPA, NCPB FROM
                // MAGAnagraficaLotti WHERE IdLotto = @Pk"; the trailing ", " (two characters) is
                // removed.
                query = sb.ToString().Substring(0, sb.ToString().Length - 2) + " FROM " + tabella + " WHERE " + campoPK + " = @Pk";
                

                db.ExecuteRead(dt, query, parameters);
                // An id with no matching row also yields an empty parameter list.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataColumn col in dt.Columns)
                    {
                        object value = dt.Rows[0].GetField<object>(col.ColumnName);
                        // A null date is replaced with DBHelper.NullDateValue; nulls of any other
                        // type are passed on as null.
                        if (value == null)
                        {
                            var vals=tableDict.Where(a => a.Key == col.ColumnName).FirstOrDefault();
                            if(vals.Key!=null && vals.Value== DataType.Date)
                                value = DBHelper.NullDateValue;
                        }
                        // The indexer cannot miss, because the selected columns are exactly the
                        // dictionary keys. Parameter names are the bare column names, without "@".
                        ncpParameters.Add(new DataParameter(col.ColumnName, tableDict[col.ColumnName], value));
                    }
                }
            }
            return ncpParameters;
        }

        #endregion
        #region validazioni reso cliente

        
        private void CheckDettagliResoCliente(List<RigaDocumentoDettagliata> righeDettagliate, MessageList messageList)
        {  
            // Only applies when movement details are mandatory.
            if (Entity.Impostazioni.DettagliMovimentazioneObbligatori)
            {
                // The serial condition requires NrDettaglio 1, but the lot condition applies to
                // any detail number because && binds tighter than ||.
                var righe = righeDettagliate.Where(a => (a.NrDettaglio == 1 && a.IdMatricola == 0 && a.GestitoMatricole) || (a.IdLotto == 0 && a.GestitoLotti)); //dettaglio sul deposito di partenza ma senza chiave
                foreach (var riga in righe)
                {
                    // The warehouse reason is looked up once per selected row.
                    bool resoCliente = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, riga.Causale1).ResoCliente;                    
                    if (resoCliente)
                    {
                        string msg = "Reso da cliente: specificare una matricola per l'articolo {0} alla riga {1}.";
                        // For a lot-managed article the lot message is used, even when the row was
                        // selected for a missing serial.
                        if (riga.GestitoLotti)
                            msg = "Reso da cliente: specificare un lotto per l'articolo {0} alla riga {1}.";
                        messageList.Add(new MessageItem(msg, -1, MessageType.Error, new string[] { riga.Articolo, riga.NumeroRiga.ToString() }));
                    }
                }
            }
        }
        #endregion
    }
}
