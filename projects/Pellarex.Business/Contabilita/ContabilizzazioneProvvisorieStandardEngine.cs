using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine per wizard di contabilizzazione provvisorie modalità standard
    /// </summary>
    public class ContabilizzazioneProvvisorieStandardEngine : ContabilizzazioneProvvisorieEngine
    {
        /// <summary>
        /// Entità gestita dall'engine 
        /// </summary>
        protected ContabilizzazioneProvvisorieStandardEntity Entity
        {
            get { return mEntity as ContabilizzazioneProvvisorieStandardEntity; }
        }

        /// <summary>
        ///  Costruttore
        /// </summary>
        /// <param name="itemName">Nome routine</param>
        protected ContabilizzazioneProvvisorieStandardEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Carica l'entità gestita dall'engine 
        /// </summary>
        /// <returns>Restituisce l'entità caricata</returns>
        protected override AbstractWizardEntity Read()
        {
            // The base read loads the entity first. These defaults then overwrite whatever it set.
            mEntity = base.Read();

            Entity.WarningBloccanti = true;
            Entity.CheckRateChiuse = true;
            Entity.CambiaDataReg = true;
            Entity.TipoPrimaNota = TipoPrimaNotaContabileDoc.SoloMovimento;
            Entity.CausaleContabile = string.Empty;
            // The posting date defaults to the application's working date.
            Entity.DataContabilizzazione = UserContext.Current.DataApplicazione;

            return mEntity;
        }

        /// <summary>
        /// Aggiorna i dati caricati nell'entita in seguito alla selezione della paginazione 
        /// </summary>      
        /// <param name="result">ResultEntity</param>
        protected override void Refresh(ResultEntity result)
        {
            base.Refresh(result);

            // Each refresh builds a new temp table, so the one from the previous search is dropped
            // first.
            if (Entity.Provvisorie != null)
                DropTempTable(Entity.Provvisorie);

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@DataDal", DataType.Date, Entity.DataRegistrazioneDal));
            param.Add(new DataParameter("@DataAl", DataType.Date, Entity.DataRegistrazioneAl));
            param.Add(new DataParameter("@CausaleContabile", DataType.String, Entity.CausaleContabile));
            param.Add(new DataParameter("@TipiMovimenti", DataType.Int, Entity.TipiMovimenti));
            param.Add(new DataParameter("@TipoControparte", DataType.Int, (short)Entity.TipoControparte));
            param.Add(new DataParameter("@Controparte", DataType.Int, Entity.Controparte));
            param.Add(new DataParameter("@TipoPrimaNota", DataType.Int, (short)Entity.TipoPrimaNota));
            param.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));
            TempTable tempTable = CreateTempTableSP<RigaTemporaneoProvvisorieDaContabilizzare>("Provvisorie", "COGContabilizzazioneProvvisorie_Find", param, "DataRegistrazione");
            result.Data.Add(tempTable);
            Entity.Provvisorie = tempTable;

            if (tempTable.IsEmpty)
                result.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
        }


        /// <summary>
        /// Metodo di selezione dei documenti provvisori
        /// </summary>
        protected override void SelezionaProvviosorie()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder updSql = new StringBuilder();
            // There is no WHERE clause, so this also selects again any rows the user had cleared.
            updSql.AppendFormat("UPDATE {0} ", Entity.Provvisorie.TableName);
            updSql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.Provvisorie.TableName);
            db.ExecuteCommand(updSql.ToString());
        }

        /// <summary>
        /// Controlla che esista almeno un movimento selezionato 
        /// </summary>
        /// <param name="messages">Lista messaggi</param>
        protected override void ControllaSelezionati(MessageList messages)
        {
            DataDB db = DataDBFactory.DBCreate();
            string countSql = string.Format("SELECT COUNT(*) FROM {0} WHERE IsSelected <> {1}", Entity.Provvisorie.TableName, (short)0);//0 Indeterminate
            int counter = (int)db.ExecuteScalar(countSql, (DataParameters)null);
            // A count of zero only adds a warning message here.
            if (counter == 0)
                messages.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Warning));
        }

        /// <summary>
        ///  Corregge le righe relative alle prime note provvisorie
        /// </summary>
        /// <param name="primaNota">Entità di riferimento</param>
        protected override void CorreggiAnnotazione(PrimaNotaEntity primaNota)
        {
            base.CorreggiAnnotazione(primaNota);
            DataDB db = DataDBFactory.DBCreate();
            if (Entity.Provvisorie != null)
            {
                // The original cause, date and number come from the search table, not from the
                // entity being posted. They let the open instalments be adjusted to the new
                // registration date.
                RigaTemporaneoProvvisorieDaContabilizzare riga = db.ExecuteRead<RigaTemporaneoProvvisorieDaContabilizzare>(string.Format(@"SELECT CodCausale, DataRegistrazione, NumeroDocumento, DataDocumento, IdPrimaNota, SezionaleIva FROM {0} WHERE IdPrimaNota = {1}", Entity.Provvisorie.TableName, primaNota.IdPrimaNota));
                UtilityScadenze.CorreggiAnnotazioneProvvisoria(riga.CausaleContabile, riga.DataDocumento, riga.NumeroDocumento, primaNota.ScadenzeApertura, primaNota.DataRegistrazione);
            }
        }

        /// <summary>
        /// Preparazione oggetti che verranno contabilizzati
        /// </summary>
        /// <param name="result">ResultEntity</param>
        /// <param name="aggiornaEntita">True se devo aggiornare l'entità</param>
        protected override void PreparaCont(ResultEntity result, bool aggiornaEntita)
        {
            base.PreparaCont(result, aggiornaEntita);
            DataDB db = DataDBFactory.DBCreate();

            // Query che genera la temp
            // i documenti su cui è stata impostata la proprietà "Nessuna contabilizzazione IVA" (col sezionale sospeso) hanno i vecchi dati della provvisoria 
            // E' necessario pertanto aggiornare i dati presi da cog_primenoteteste al momento del SALVATAGGIO della provvisoria 
            // Inolte per poter dar modo di Contabilizzare i documenti anche quelli di "Primanota diretta" non ci si basa sul dati di COGpRIMEnoteteste
            // Ma sui dati del documento della provvisoria da contabilizzare .... l'unica variabile che da cog_primenoteteste viene utilizzata è il RegoloCalcolo di Iva
            // ed il calcolo del totale documento

            StringBuilder sbCmd = new StringBuilder();
            sbCmd.Append("SELECT S.CodCausale, S.DataRegistrazione , S.RagioneSociale, S.NumeroDocumento , S.DataDocumento, S.DataCompetenza, S.DataIva, S.DataPlafond, S.Riferimento, S.Partita,");
            // The financial year is worked out per row from its own registration date, so one run
            // can span more than one year.
            sbCmd.Append("S.TotDocumentoVB, S.TipoRegIva, S.InSospensione, S.IdPrimaNota, S.Protocollo, Esercizio = dbo.FUNCodiceEsercizio(S.DataRegistrazione), ");
            if (((ContabilizzazioneProvvisorieEntity)Entity).SezDefDaProprieta)
            {
                // Sezionale IVA da prima nota proprietà
                sbCmd.Append(" SezionaleIva = CASE S.TipoRegIva WHEN 0 THEN "); // NoIva
                sbCmd.Append("CASE IsNull(P.SezContDef,'') WHEN '' THEN S.SezionaleIva ELSE P.SezContDef END ");
                sbCmd.Append("WHEN 1 THEN CASE IsNull(P.SezIvaAcqDef,'') WHEN '' THEN S.SezionaleIva ELSE P.SezIvaAcqDef END "); // Iva di Acquisto
                sbCmd.Append("WHEN 2 THEN CASE IsNull(P.SezIvaVenDef,'') WHEN '' THEN S.SezionaleIva ELSE P.SezIvaVenDef END "); // Iva di Vendita
                sbCmd.Append("WHEN 3 THEN CASE IsNull(P.SezIvaCorrDef, '') WHEN '' THEN S.SezionaleIva ELSE P.SezIvaCorrDef END "); // Iva di Corrispettivi
                sbCmd.Append("ELSE S.SezionaleIva END ");
            }
            else
            {
                // Sezionale IVA da anagrafica fornitori/clienti
                sbCmd.Append("SezionaleIva = CASE S.TipoRegIva WHEN 1 THEN "); // Iva di Acquisto
                sbCmd.Append("CASE IsNull(F.SezionaleIva, '') WHEN '' THEN S.SezionaleIva ELSE F.SezionaleIva END ");
                sbCmd.Append("WHEN 2 THEN CASE IsNull(C.SezionaleIva, '') WHEN '' THEN S.SezionaleIva ELSE C.SezionaleIva END "); // Iva di Vendita
                sbCmd.Append("ELSE S.SezionaleIva END ");
            }
            sbCmd.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbCmd.AppendFormat("FROM {0} S ", Entity.Provvisorie.TableName);
            // A LEFT JOIN keeps provisional rows that have no matching header. For those rows
            // every override column is null, so the fallback to S.SezionaleIva applies.
            sbCmd.Append("LEFT JOIN COGPrimeNoteTeste T on S.IdPrimaNota = T.IdPrimaNota ");
            if (((ContabilizzazioneProvvisorieEntity)Entity).SezDefDaProprieta)
            {
                sbCmd.Append("LEFT JOIN COGPrimeNoteProprieta P on T.CodProprieta = P.CodProprieta ");
            }
            else
            {
                // Both registries are joined on the same IdAnagrafica. The CASE above picks which
                // one counts, based on TipoRegIva.
                sbCmd.Append("LEFT JOIN STDAnagraficaFornitori F ON t.IdAnagrafica = F.IdAnagrafica ");
                sbCmd.Append("LEFT JOIN STDAnagraficaClienti C ON t.IdAnagrafica = C.IdAnagrafica ");
            }
            // This filter must stay the same as the count in ControllaSelezionati, so that the
            // rows checked there are exactly the rows posted here.
            sbCmd.AppendFormat("WHERE IsSelected <> {0}", (short)0); // IsSelected = 1Chiused o 0 Indeterminate
            TempTable tempTable = CreateTempTable<RigaTemporaneoProvvisorieDaContabilizzare>("DaContabilizzare", sbCmd.ToString());
            List<RigaTemporaneoProvvisorieDaContabilizzare> listRighe = db.ExecuteRead<List<RigaTemporaneoProvvisorieDaContabilizzare>>(
                "SELECT * FROM " + tempTable.TableName);
            if (listRighe.Count > 0)
            {
                foreach (RigaTemporaneoProvvisorieDaContabilizzare riga in listRighe)
                {
                    ModificaDati(riga, riga.DataRegistrazione);
                }
            }

            // ModificaDati only changes the rows in memory. They have to be written back to the
            // temp table before Refresh reloads it.
            db.ExecuteUpdate(listRighe, "SELECT * FROM " + tempTable.TableName);
            Refresh(tempTable);

            // When aggiornaEntita is true, the table is kept on the entity for the posting step.
            // Otherwise it is only returned to the caller for display.
            if (aggiornaEntita)
                ((ContabilizzazioneProvvisorieEntity)Entity).DaContabilizzare = tempTable;
            else
                result.Data.Add(tempTable);
        }

        /// <summary>
        /// Metodo di copia tipo "interno" dei campi di una riga di provvisoria in una riga di tipo documento
        /// </summary>
        /// <param name="primaNota">Entità di riferimento</param>
        protected override void ModificaEntita(PrimaNotaEntity primaNota)
        {
            base.ModificaEntita(primaNota);
            // Credit notes and travel documents keep their type. Every other linked type is posted
            // as an accounting document.
            if ((primaNota.TipoDocumentoCollegato != TipologiaDocumento.NotaDiCredito) &&
                (primaNota.TipoDocumentoCollegato != TipologiaDocumento.Documento_di_viaggio))
            {
                // Nota Credito e Doc Viaggo restano tali 
                // Tutti gli altri tipi diventano DocumentoContabile ...!
                primaNota.TipoDocumentoCollegato = TipologiaDocumento.DocumentoContabile; 
            }
        }

        /// <summary>
        /// Salvataggio Prima Nota  
        /// </summary>
        /// <param name="pnEngine">Engine da salvare</param>
        /// <param name="pnEntity">Entità da salvare</param>
        /// <param name="db">Connessione al Database</param>
        protected override void SalvaPrimaNota(PrimaNotaEngine pnEngine, PrimaNotaEntity pnEntity, DataDB db)
        {
            base.SalvaPrimaNota(pnEngine, pnEntity, db);
            // The base save runs first, then the update is written on the same connection that the
            // numbering below uses.
            pnEngine.ExecuteUpdate(db);
            if (pnEntity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
            {
                AddFeedback(string.Format("Prima Nota {0} Numero: {1} contabilizzata", pnEntity.TipoPrimaNotaContDoc, pnEntity.NumeroDocumento));
            }
            else
            {
                AddFeedback(string.Format("Prima Nota {0}  {1} contabilizzata", pnEntity.TipoPrimaNotaContDoc, pnEntity.Commento));
            }
            NumerazioneDocumentoDataLayer ndDataLayer = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            // Numbering moves forward to this entry's own number, keyed by registration date, VAT
            // register type and register. It only runs after the entry has been written.
            ndDataLayer.SetProssimoNumero(db, TipologiaDocumento.DocumentoContabile, TipoFamigliaDocumento.Contabile, pnEntity.DataRegistrazione, pnEntity.TipoRegistroIva, pnEntity.SezionaleIva, pnEntity.NumeroDocumento);
        }

    }
}
