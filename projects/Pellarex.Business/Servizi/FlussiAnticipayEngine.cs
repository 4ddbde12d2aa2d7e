using Pellarex.Anagrafiche;
using Pellarex.Anticipay;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;


namespace Pellarex.Servizi
{  
    public class FlussiAnticipayEngine : ActionViewEngineBase
    {
        private const string SEPARATORE = ",";

        protected bool mGeneratoFileLog;
        
        /// <summary>
        /// The constructor is protected, so only derived engines can create an instance.
        /// </summary>
        protected FlussiAnticipayEngine(string itemName) : base(itemName) { }

        protected FlussiAnticipayEntity Entity
        {
            // This returns null when mEntity is not a FlussiAnticipayEntity.
            get { return mEntity as FlussiAnticipayEntity; }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            ParametriAnticipay parametriAnticipay = AlbeTorCommon.GetParametriAnticipay(AlbeTor);
            Entity.DataUltimaEsportazione = parametriAnticipay.DataUltimaEsportazione;
            Entity.UltimoNrFile = parametriAnticipay.UltimoNrFile;
            
            ParametriAzienda parAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.CodiceFiscale = parAzienda.CodiceFiscale;
            Entity.PartitaIva = parAzienda.PartitaIva;            

            //Eseguo questa operazione dopo aver popolato Entity.DataUltimaEsportazione
            InizializzaDate();

            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            // An unknown action name returns an empty result with no messages.
            switch (actionName)
            {
                case "CheckPreImportazione":
                    CheckPreImportazione(result);
                    break;
                case "Execute":
                    EseguiElaborazione(result);
                    break;
                case "InvioFileScadenze":
                    // The update runs before the send, so the stored last-export data already
                    // holds DataFine and the next file number whatever InviaFileScadenze returns.
                    AggiornaDatiUltimaExp();//Per maggiori dettagli v. AggiornaDatiUltimaExp
                    result = InviaFileScadenze(result);
                    break;
            }

            return result;
        }       

        private void EseguiElaborazione(ResultEntity result)
        {
            //Carico le righe del file di esportazione
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("DataInizio", DataType.Date, Entity.DataInizio));
            param.Add(new DataParameter("DataFine", DataType.Date, Entity.DataFine));

            DataDB db = DataDBFactory.DBCreate();
            //Creo la tabella temporanea con i dati 
            TempTable scadenzeTab = CreateTempTableSP<RigaScadenzaExpAnticipay>("Scadenze", GetSPName(), param, null);
            //Carico la lista da inviare al client dei dati da esportare
            List<RigaScadenzaExpAnticipay> listaScadenzeEsportazione = db.ExecuteRead<List<RigaScadenzaExpAnticipay>>("SELECT * FROM " + scadenzeTab.TableName + " ");

            //Formatto il dato da inviare al client riempiendo la lista RigheFileEsportazione che contiene
            //l'intestazione del file, le righe delle scadenze e il footer
            Entity.RigheFileEsportazione = RiempiListaRigheFile(listaScadenzeEsportazione);
            result.Data.Add("RigheFileEsportazione", Entity.RigheFileEsportazione);
        }        

        /// <summary>
        /// Verifica se per l'esportazione dobbiamo generare il file di log con gli errori
        /// </summary>
        private void CheckPreImportazione(ResultEntity result)
        {
            // These are reset on every check, so lines from an earlier run do not pile up.
            Entity.GeneraFileLog = false;
            Entity.RigheFileLog = new List<string>();

            DataDB db = DataDBFactory.DBCreate();

            //Check Modalità Pagamento su Tipologie Pagamento
            CheckTipologiaPagamento(db);
            //Check Partita Iva Anagrafiche
            CheckAnagrafiche(db);
            
            // GeneraFileLog is always returned. The log lines are added only when some check
            // failed.
            result.Data.Add("GeneraFileLog", Entity.GeneraFileLog);
            if (Entity.GeneraFileLog)
            {
                result.Data.Add("RigheFileLog", Entity.RigheFileLog);
            }
        }        

        /// <summary>
        /// Verifica se sono presenti anagrafiche per le quali non è stata valorizzata la Partita Iva
        /// </summary>
        /// <param name="dbCheck"></param>
        private void CheckAnagrafiche(DataDB dbCheck)
        {
            DataTable dt = new DataTable();
            dbCheck.ExecuteRead(dt, "SELECT IdAnagrafica, RagioneSociale FROM STDanagrafiche WHERE PartitaIva = '' AND Cliente = 1");
            if (dt.Rows.Count > 0)
            {
                // The dashed line separates this block from the payment type lines, which are
                // added first. It only appears when both checks found records.
                if (Entity.RigheFileLog.Count > 0)
                {
                    Entity.RigheFileLog.Add("------------------------");
                }
                Entity.RigheFileLog.Add("Sono presenti Anagrafiche per le quali non è stata valorizzata la Partita IVA. Per procedere con l'importazione è necessario modificare i seguenti record:");
                foreach (DataRow dr in dt.Rows)
                {
                    string rigaLogIntestazione = "Id: " + DataTableHelper.GetField<int>(dr, "IdAnagrafica").ToString() + " - Ragione Sociale: " + DataTableHelper.GetField<string>(dr, "RagioneSociale");
                    Entity.RigheFileLog.Add(rigaLogIntestazione);
                }
                Entity.GeneraFileLog = true;
            }
        }

        /// <summary>
        /// Verifica se sono presenti tipologie pagamento per le quali non è stata inserita la Modalità di Pagamento 
        /// </summary>
        /// <param name="dbCheck"></param>
        private void CheckTipologiaPagamento(DataDB dbCheck)
        {
            DataTable dt = new DataTable();
            dbCheck.ExecuteRead(dt, "SELECT IdTipologiaPagamento, Descrizione FROM STDTipologiePagamento WHERE ModalitaPagamento = ''");
            if (dt.Rows.Count > 0)
            {
                Entity.RigheFileLog.Add("Prima di procedere con l'esportazione, è obbligatorio valorizzare la Modalità Pagamento per ogni Tipologia Pagamento presente sulla Ditta. Valorizzare la Modalita Pagamento per i seguenti record:");
                foreach (DataRow dr in dt.Rows)
                {
                    string rigaLogIntestazioneTP = "Id: " + DataTableHelper.GetField<Int16>(dr, "IdTipologiaPagamento").ToString() + " - Descrizione: " + DataTableHelper.GetField<string>(dr, "Descrizione");
                    Entity.RigheFileLog.Add(rigaLogIntestazioneTP);
                }
                Entity.GeneraFileLog = true;
            }
        }

        private ResultEntity InviaFileScadenze(ResultEntity result)
        {
            AnticipayDataLayer dl = CreateDataLayer<AnticipayDataLayer>("AnticipayDataLayer");         
            
            //Check Esistenza Codice di Autorizzazione
            string checkCodiceAutorizzazione = dl.CheckEsistenzaCodiceAutorizzazione();
            // A non-empty string is the message to show. The send stops here, before parameters
            // are loaded or the file is sent.
            if(!string.IsNullOrEmpty(checkCodiceAutorizzazione))
            {
                result.MessageList.Add(new MessageItem(checkCodiceAutorizzazione, -1));
                return result;
            }
            //Caricamento parametri azienda integrazioni
            ParametriAziendaIntegrazioni parametri = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);
           
            var param = new InvioFileAnticipayParamEntity()
            {
                PartitaIva = parametri.PartitaIva,                
                CodiceAutorizzazione = parametri.TokenDH,
                FileScadenze = Entity.FileScadenzeBase64
            };

            InvioFileAnticipayResult invioResult = dl.InviaFileScadenze(param);
            // A null result or an empty message adds nothing to the result.
            if (invioResult != null && !string.IsNullOrEmpty(invioResult.Messaggio))
            {
                result.MessageList.Add(new MessageItem(invioResult.Messaggio, -1));
            }
            return result;
        }

        private List<string> RiempiListaRigheFile(List<RigaScadenzaExpAnticipay> listaScadenzeEsportazione)
        {
            List<string> righeFile = new List<string>();
            StringBuilder sb = new StringBuilder();

            //Intestazione
            sb.Append("H" + SEPARATORE);
            // The header holds record type, format code, fiscal code, creation date and the
            // exported range, each followed by the separator.
            sb.Append("APAYIN1.0" + SEPARATORE);
            sb.Append(Entity.CodiceFiscale + SEPARATORE);
            // The creation date is the application date from the user context, not the system
            // clock.
            sb.Append(FormatDataToString(UserContext.Current.DataApplicazione) + SEPARATORE);
            sb.Append(FormatDataToString(Entity.DataInizio) + SEPARATORE);
            sb.Append(FormatDataToString(Entity.DataFine) + SEPARATORE);
            righeFile.Add(sb.ToString());
            
            foreach (RigaScadenzaExpAnticipay item in listaScadenzeEsportazione)
            {
                sb.Clear();
                
                //Valorizzazione riga scadenza
                sb.Append("S" + SEPARATORE);
                sb.Append(Entity.CodiceFiscale + SEPARATORE);
                sb.Append(Entity.PartitaIva + SEPARATORE);
                sb.Append(item.PartitaIva + SEPARATORE);
                sb.Append(item.CodiceFiscale + SEPARATORE);
                sb.Append(FormatDataToString(item.DataDocumento) + SEPARATORE);
                sb.Append(item.NumeroDocumento + SEPARATORE);
                sb.Append(item.TipoDocumento + SEPARATORE);
                sb.Append(item.Valuta + SEPARATORE);
                // Empty fields still write the separator, so every record keeps the same column
                // positions and ends with a trailing comma.
                sb.Append("" + SEPARATORE); //Campo Totale Documento, non obbligatorio imposto con ","
                sb.Append(item.Segno + SEPARATORE);
                sb.Append(FormatImporto(item.Importo) + SEPARATORE);
                sb.Append(FormatDataToString(item.DataScadenza) + SEPARATORE);
                sb.Append(item.ModalitaPagamento + SEPARATORE);
                if(item.FlagDistinta)
                {
                    sb.Append("Y" + SEPARATORE);
                }
                else
                {
                    sb.Append("" + SEPARATORE);
                }
                if (item.FlagInsoluto)
                {
                    sb.Append("Y" + SEPARATORE);
                }
                else
                {
                    sb.Append("" + SEPARATORE);
                }
                // Paid amount and payment date are written together. When nothing is paid both
                // stay empty, so the column count does not change.
                if (item.ImportoPagato != 0)
                {
                    sb.Append(FormatImporto(item.ImportoPagato) + SEPARATORE);
                    sb.Append(FormatDataToString(item.DataPagamento) + SEPARATORE);
                }
                else
                {
                    sb.Append("" + SEPARATORE);
                    sb.Append("" + SEPARATORE);
                }

                sb.Append("" + SEPARATORE); //Annull_id non obbligatorio imposto con ","
                sb.Append("" + SEPARATORE); //Annullamento non obbligatorio imposto con ","
                sb.Append("" + SEPARATORE);//Data_Annullamento non obbligatorio imposto con ","

                righeFile.Add(sb.ToString());
            }

            //Footer
            sb.Clear();
            // The footer is the record type and a fixed code, with no row count or totals.
            sb.Append("F" + SEPARATORE);
            sb.Append("EDOIQV" + SEPARATORE);
            righeFile.Add(sb.ToString());            

            return righeFile;
        }

        /// <summary>
        /// This is virtual, so a derived engine can point the export at another procedure taking
        /// the same DataInizio and DataFine parameters.
        /// </summary>
        protected virtual string GetSPName()
        {
            return "COGScadenzeExpAnticipay";
        }

        private void InizializzaDate()
        {
            // With no previous export the range starts one year before the application date.
            // Otherwise it starts the day after the last export, so consecutive exports do not
            // overlap.
            if (DBHelper.IsNullDate(Entity.DataUltimaEsportazione))
            {
                Entity.DataInizio = UserContext.Current.DataApplicazione.AddYears(-1);
            }
            else
            {
                Entity.DataInizio = Entity.DataUltimaEsportazione.AddDays(1);
            }
            // The range always ends the day before the application date, so a file never holds the
            // current day.
            Entity.DataFine = UserContext.Current.DataApplicazione.AddDays(-1);
        }

        /// <summary>
        /// Formatta la data specificata da passare come dato per un record del file di esportazione
        /// La formattazione utilizzata è ggMMaa
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string FormatDataToString(DateTime data)
        {
            // Day and month are padded to two digits, so day 5 of month 11 gives "0511" followed
            // by the two-digit year.
            string strGiorno = (data.Day.ToString().Length == 2) ? data.Day.ToString() : "0" + data.Day.ToString();
            string strMese = (data.Month.ToString().Length == 2) ? data.Month.ToString() : "0" + data.Month.ToString();
            return strGiorno + strMese + data.ToString("yy");
        }

        /// <summary>
        /// Metodo per formattare il campo importo passato del file secondo lo standard di Anticipay
        /// La punteggiatura utilizzata è il "."
        /// </summary>
        /// <param name="importo"></param>
        /// <returns></returns>
        private string FormatImporto(decimal importo)
        {
            // The invariant culture keeps "." as the decimal separator whatever the user's
            // culture. The value is rounded to two decimals with no thousands separator, so 1234.5
            // gives "1234.50".
            return string.Format(CultureInfo.InvariantCulture, "{0:0.00}", importo);
        }

        /// <summary>
        /// Il DataLayer di Anticipay per l'invio del file esegue l'azione di aggiornamento delle informazioni dell'ultima
        /// esportazione (DataUltimaEsportazione, UltimoNrFile) sul database remoto. Per evitare problemi in cui l'invio del
        /// file va a buon fine ma il client rimane con i dati 'antichi' creando problemi all'esportazione successiva
        /// si decide di aggiornare i campi DataUltimaExp e UltimoNrFile per STDParametriDH
        /// </summary>
        private void  AggiornaDatiUltimaExp()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@dataExp", DataType.Date, Entity.DataFine));
            // The number is the one loaded in Read plus one, so 41 read there is stored as 42.
            // DataFine becomes the last export date, so the next Read starts the range the day
            // after it.
            param.Add(new DataParameter("@ultimoNumero", DataType.Int, Entity.UltimoNrFile+1));

            sb.Clear();
            sb.Append("UPDATE STDParametriDH SET ");
            sb.Append("DataUltimaExp = @dataExp, UltimoNrFile = @ultimoNumero");
            db.ExecuteCommand(sb.ToString(), param);

            // The parameters were changed with a direct UPDATE, so the cache is cleared to make
            // the next GetParametriAnticipay see the new values.
            ClearEDICache("Anticipay");
        }
    }
}
