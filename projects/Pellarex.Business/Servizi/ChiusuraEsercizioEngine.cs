/*
 * Closes the accounts of one financial year and opens them in the next, by building journal
 * entries (PrimaNotaEngine and PrimaNotaContabileEntity pairs) from balances read with SQL.
 * ToNextState and ToLastState call EffettuaChiusureContabili. It runs CreaPrimeNoteChiusura once
 * for the intragroup scope, when the MultiAzienda module is licensed and the company setting asks
 * for it, and then once for the ordinary scope. Each pass reads balances into DataTables and
 * temporary tables and hands them to GeneraPrimaNota, which appends entries to two lists kept in
 * step by index. GestisciEsito then either only validates those entries for the check list, or
 * saves them together with the year flags in one transaction when every entry validates. The two
 * protocol counters are instance state: they are reset at the start of each run and advanced by
 * CreaTestaPNota for every entry header it builds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Wizard engine whose states are "Filtri" and "ListaControllo"; the wizard entity is read
    /// through the Entity property as ChiusureContabiliEntity.
    /// </summary>
    public class ChiusuraEsercizioEngine : WizardEngineBase
    {
        /// <summary>
        /// Chooses between opening and closing. It selects the dates, sezionale, causale and
        /// protocol counter of an entry, and on which side (dare or avere) each balance is written.
        /// </summary>
        private enum TipoRegistrazione
        {
            Apertura = 0,
            Chiusura = 1,
        }

        private enum TipoConto
        {
            Economico = 0,
            Patrimoniale = 1,
        }

        /// <summary>
        /// After the base read, the defaults are filled so the first wizard page shows causali,
        /// comments and property already set. The cache entry keyed "Esercizi" is then dropped
        /// before the entity is returned.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            this.ImpostaDefault();

            this.ClearEDICache("Esercizi");
            return this.Entity;
        }

        /// <summary>
        /// Provisional protocol counters for closing and opening entries. EffettuaChiusureContabili
        /// resets them, CreaPrimeNoteChiusura raises them to the numbering's last number, and
        /// CreaTestaPNota reads them and advances them once per header.
        /// </summary>
        private int mProtocolloProvvisiorioChiusura = 0;
        private int mProtocolloProvvisiorioApertura = 0;
        
        protected ChiusuraEsercizioEngine(string itemName) 
            : base(itemName)
        {
        }

        
        /// <summary>
        /// Casts the base mEntity, so it throws InvalidCastException if the base holds any other
        /// entity type.
        /// </summary>
        protected ChiusureContabiliEntity Entity
        {
            get{ return (ChiusureContabiliEntity)this.mEntity; }
        }
        /// <summary>
        /// From "Filtri" this builds the entries and only validates them (listaControllo true).
        /// From "ListaControllo" it builds them again and posts them.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            switch (this.Entity.CurrentState)
            {
                case "Filtri":
                    // The SaldiInDivisa choice is handed back to the caller in the result data
                    // alongside the esito tables.
                    result.Data.Add("SaldiInDivisa", this.Entity.SaldiInDivisa);

                    // Defaults are re-applied here, so a causale or comment the user cleared on
                    // the filter page is refilled before any header is built from it.
                    this.ImpostaDefault();
                    this.EffettuaChiusureContabili(true, result);
                    break;
                case "ListaControllo":
                    // Posting pass: the entries are rebuilt from the current balances rather than
                    // reused from the check pass, and are saved only if every one validates.
                    this.EffettuaChiusureContabili(false, result);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Moving back needs no work: nothing is written until the posting pass.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Unlike ToNextState, from "Filtri" this skips the check list and goes straight to posting
        /// (listaControllo false).
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();
            switch (this.Entity.CurrentState)
            {
                case "Filtri":
                    result.Data.Add("SaldiInDivisa", this.Entity.SaldiInDivisa);

                    this.ImpostaDefault();
                    this.EffettuaChiusureContabili(false, result);
                    break;
                case "ListaControllo":
                    this.EffettuaChiusureContabili(false, result);
                    break;
            }

            return result;
        }


        /// <summary>
        /// Validation runs only on the "Filtri" page; the other states add no messages.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (this.mEntity.CurrentState == "Filtri")
            {
                // The year-order check is made only when moving forward or jumping to the end.
                if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                {
                    Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.EsercizioChiusura);
                    Esercizio esercizioApertura = AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.EsercizioApertura);

                    // When the closing year has a following year defined, the opening year must
                    // start on that year's start date. If no following year is defined, this check
                    // is skipped.
                    if (esercizioCorrente.EsercizioSuccessivoDefinito && esercizioApertura.DataInizio != esercizioCorrente.EsercizioSuccessivo.DataInizio)
                    {
                        messageList.Add(new MessageItem("L'esercizio di Apertura deve essere successivo all'esercizio selezionato per la Chiusura", -1, MessageType.Error));
                    }
                }
                // The parameter checks run for every operation from "Filtri", not only forward
                // moves.
                this.EseguiControlliParametri(messageList);
            }
        }


        /// <summary>
        /// Builds every entry of a run into the two parallel lists, then passes them to
        /// GestisciEsito. The flag decides whether they are only checked or also saved.
        /// </summary>
        private void EffettuaChiusureContabili(bool listaControllo, ResultEntity result)
        {
            ParametriAziendaContabili parContabili = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            bool infragruppo = parContabili.GestisciPrimeNoteInfragruppo;

            List<PrimaNotaEngine> engineList = new List<PrimaNotaEngine>();
            List<PrimaNotaContabileEntity> entityList = new List<PrimaNotaContabileEntity>();

            // This connection carries the reads and the zeroing updates for both passes. Saving in
            // GestisciEsito uses a separate connection with its own transaction.
            DataDB db = DataDBFactory.DBCreate();
            db.Open();

            // Resetting to zero lets the Math.Max calls in CreaPrimeNoteChiusura pick up the
            // numbering's last number. A second pass in the same run then continues from where the
            // first one stopped.
            this.mProtocolloProvvisiorioChiusura = 0;
            this.mProtocolloProvvisiorioApertura = 0;

            // The intragroup pass runs first, so its entries take the lower protocol numbers and
            // come first in the lists.
            if (LicenseHelper.IsEnabled(ModuliGestionali.MultiAzienda) && infragruppo)
            {
                this.CreaPrimeNoteChiusura(engineList, entityList, db, true);
            }

            // The ordinary pass always runs. Its queries subtract the intragroup amounts, so
            // together the two passes cover each balance once.
            this.CreaPrimeNoteChiusura(engineList, entityList, db, false);

            this.GestisciEsito(engineList, entityList, result, listaControllo);
        }

        /// <summary>
        /// Runs one scope of the closing in a fixed order. The economic accounts are closed first,
        /// and their totals give the result. The result entry follows, then the patrimonial
        /// closings and openings that carry the result line, and finally the transfer of the result
        /// in the new year.
        /// </summary>
        private void CreaPrimeNoteChiusura(List<PrimaNotaEngine> engineList, List<PrimaNotaContabileEntity> entityList, DataDB db, bool infragruppo)
        {
            DataTable dtContiEco = new DataTable();
            DataTable dtContiEcoInvertiti = new DataTable();
            DataTable dtContiPrift = new DataTable();
            DataTable dtContiPriftInvertiti = new DataTable();

            List<RigaSaldiCliFor> lstSaldiPatrimonialiDivisa = new List<RigaSaldiCliFor>();
            List<RigaSaldiCliFor> lstSaldiPatrimonialiDivisaInvertiti = new List<RigaSaldiCliFor>();

            string tmpTableNameCliFor = string.Empty;
            string tmpTableNameCliForDivisa = string.Empty;

            decimal totRisultato = 0.0M;   // Risultato esercizio Chiusura Movimento Rettifiche Economiche
            decimal totPatrimDare = 0.0M;
            decimal totPatrimAvere = 0.0M;

            // The Attivo set holds economic accounts with a net debit balance; the Passivo set
            // holds those with a net credit balance, expressed as a positive Saldo.
            dtContiEco = this.RecordsetProfittiPerdite(db, SezioneBilancio.Attivo, infragruppo);
            dtContiEcoInvertiti = this.RecordsetProfittiPerdite(db, SezioneBilancio.Passivo, infragruppo);

            // The Apertura-type balances of the opening year are zeroed before any entry is built.
            // This runs in the check pass too, on the shared connection and outside the posting
            // transaction.
            this.AzzeraSaldiApertura(db, infragruppo);
            this.AddFeedback("Azzeramento Saldi temporanei ");
            if (this.Entity.SaldiInDivisa)
            {
                this.AzzeraSaldiAperturaDivisa(db, infragruppo);
                this.AddFeedback("Azzeramento Saldi temporanei in divisa ");
            }

            this.AddFeedback("Preparazione Saldi ");
            // The temporary table name comes back through ref and is later used by
            // RecordsetPatrimoniali to split account balances by customer and supplier.
            this.SaldiCliFor(db, ref tmpTableNameCliFor, infragruppo);
            if (this.Entity.SaldiInDivisa)
            {
                this.SaldiCliForDivisa(db, ref tmpTableNameCliForDivisa, infragruppo);
            }

            this.AddFeedback("Recupero dati numerazione Chiusura ");
            // The closing numbering is looked up for the closing registration date and sezionale,
            // as a provisional journal type.
            NumerazioneDocumento numeraioneChiusura = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, Enum.TipologiaDocumento.PrimaNotaProvvisoria, this.Entity.DataRegistrazioneChiusura, TipoFamigliaDocumento.Contabile, Enum.TipoRegistro.IVA, this.Entity.SezionaleContabileChiusura);
            // Both counters are reloaded from the numbering at every call of this method, unless an
            // earlier pass of the same run has already gone past it.
            this.mProtocolloProvvisiorioChiusura = Math.Max(this.mProtocolloProvvisiorioChiusura, numeraioneChiusura.UltimoNumero);
            this.AddFeedback("Recupero dati numerazione Apertura ");
            NumerazioneDocumento numeraioneApertura = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, Enum.TipologiaDocumento.PrimaNotaProvvisoria, this.Entity.DataRegistrazioneApertura, TipoFamigliaDocumento.Contabile, Enum.TipoRegistro.IVA, this.Entity.SezionaleContabileApertura);
            // The opening counter is raised the same way, from the numbering for the opening date
            // and opening sezionale.
            this.mProtocolloProvvisiorioApertura = Math.Max(this.mProtocolloProvvisiorioApertura, numeraioneApertura.UltimoNumero);

            // Rows.Count is an int compared with Decimal.Zero, so this only asks whether any row
            // was read; with no rows no entry is built.
            if (dtContiEco.Rows.Count > Decimal.Zero)
            {
                // The Attivo pass puts the balances in avere and adds their total to totPatrimDare
                // through ref. For example, costs of 3000 and 2000 give 5000.
                this.GeneraPrimaNota(engineList, entityList, dtContiEco, null, TipoRegistrazione.Chiusura, TipoConto.Economico, SezioneBilancio.Attivo, false, ref totPatrimDare, Decimal.Zero, infragruppo);
                this.AddFeedback("Generazione Prime Note Chiusura Perdite/Profitti");
            }
            if (dtContiEcoInvertiti.Rows.Count > Decimal.Zero)
            {
                // Revenues go in dare and their total is added to totPatrimAvere. For example,
                // 6200 of revenue makes totPatrimAvere 6200.
                this.GeneraPrimaNota(engineList, entityList, dtContiEcoInvertiti, null, TipoRegistrazione.Chiusura, TipoConto.Economico, SezioneBilancio.Passivo, false, ref totPatrimAvere, Decimal.Zero, infragruppo);
                this.AddFeedback("Generazione Prime Note Chiusura Perdite/Profitti");
            }
                
            // Costs minus revenues: 5000 − 6200 = −1200. A negative value means a profit and a
            // positive value means a loss; this decides the Utile or Perdita accounts in every
            // later entry.
            totRisultato = totPatrimDare - totPatrimAvere;

            AddFeedback("Rilevazione risultato esercizio (Utile/Perdita)");
            // With −1200, the result entry puts ProfittiPerdite in dare 1200 and Utile in avere
            // 1200. That balances ProfittiPerdite after the 5000 debit and 6200 credit from the
            // economic closing.
            this.GeneraPrimaNota(engineList, entityList, TipoRegistrazione.Chiusura, totRisultato, infragruppo);   // Movimento Rettifiche Economiche

            // Both patrimonial sets are read after the result entry. totRisultato is already
            // fixed, so the further additions to the ref totals below do not change it.
            dtContiPrift = this.RecordsetPatrimoniali(db, SezioneBilancio.Attivo, tmpTableNameCliFor, infragruppo);
            dtContiPriftInvertiti = this.RecordsetPatrimoniali(db, SezioneBilancio.Passivo, tmpTableNameCliFor, infragruppo);

            // Without SaldiInDivisa the currency lists stay empty. GeneraPrimaNota then skips its
            // currency lookup and writes base-currency amounts only.
            if (this.Entity.SaldiInDivisa)
            {
                lstSaldiPatrimonialiDivisa = this.RecordsetPatrimonialiDivisa(db, SezioneBilancio.Attivo, tmpTableNameCliForDivisa, infragruppo);
                lstSaldiPatrimonialiDivisaInvertiti = this.RecordsetPatrimonialiDivisa(db, SezioneBilancio.Passivo, tmpTableNameCliForDivisa, infragruppo);
            }

            // Closing against BilancioChiusura. Only the section whose sign matches the result
            // gets the result line: Attivo for a loss, Passivo for a profit.
            if (dtContiPrift.Rows.Count > Decimal.Zero)
            {
                this.GeneraPrimaNota(engineList, entityList, dtContiPrift, lstSaldiPatrimonialiDivisa, TipoRegistrazione.Chiusura, TipoConto.Patrimoniale, SezioneBilancio.Attivo, true, ref totPatrimDare, totRisultato, infragruppo);
                this.AddFeedback("Generazione Prime Note Chiusura Patrimoniali ");
            }
            if (dtContiPriftInvertiti.Rows.Count > Decimal.Zero)
            {
                this.GeneraPrimaNota(engineList, entityList, dtContiPriftInvertiti, lstSaldiPatrimonialiDivisaInvertiti, TipoRegistrazione.Chiusura, TipoConto.Patrimoniale, SezioneBilancio.Passivo, true, ref totPatrimAvere, totRisultato, infragruppo);
                this.AddFeedback("Generazione Prime Note Chiusura Patrimoniali ");
            }

            // The same rows are used again for the opening entries. CalcolaSaldo flips the sides,
            // and BilancioApertura becomes the counter-account.
            if (dtContiPrift.Rows.Count > Decimal.Zero)
            {
                this.GeneraPrimaNota(engineList, entityList, dtContiPrift, lstSaldiPatrimonialiDivisa, TipoRegistrazione.Apertura, TipoConto.Patrimoniale, SezioneBilancio.Attivo, true, ref totPatrimDare, totRisultato, infragruppo);
                this.AddFeedback("Generazione Prime Note Apertura Patrimoniali ");
            }
            if (dtContiPriftInvertiti.Rows.Count > Decimal.Zero)
            {
                this.GeneraPrimaNota(engineList, entityList, dtContiPriftInvertiti, lstSaldiPatrimonialiDivisaInvertiti, TipoRegistrazione.Apertura, TipoConto.Patrimoniale, SezioneBilancio.Passivo, true, ref totPatrimAvere, totRisultato, infragruppo);
                this.AddFeedback("Generazione Prime Note Apertura Patrimoniali ");
            }

            // With a loss of 1000, the opening result entry gives PerditaPrecedente dare 1000 and
            // Perdita avere 1000. This moves the reopened loss to the previous-year account.
            this.GeneraPrimaNota(engineList, entityList, TipoRegistrazione.Apertura, totRisultato, infragruppo);   // Giroconto Risultato Economico
            this.AddFeedback("Giroconto Risultato Economico Esercizio Precedente ");
        }

        /// <summary>
        /// Builds the two esito tables returned to the wizard. In check mode each entry is only
        /// validated. In posting mode every entry is validated first, and nothing is saved unless
        /// all of them pass.
        /// </summary>
        private void GestisciEsito(List<PrimaNotaEngine> engineList, List<PrimaNotaContabileEntity> entityList, ResultEntity result, bool listaControllo)
        {

            // WHERE 0 = 1 makes SELECT INTO create an empty table with the columns and types of
            // COGPrimeNoteTeste.
            StringBuilder sb1 = new StringBuilder();
            sb1.Append("SELECT CodCausale, DataRegistrazione, DataCompetenza, Commento, Protocollo, IdPrimaNota ");
            sb1.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sb1.Append("FROM COGPrimeNoteTeste ");
            sb1.Append("WHERE 0 = 1 ");

            StringBuilder sb2 = new StringBuilder();
            // The detail shape holds Protocollo plus a Messaggio column, one row per validation
            // message.
            sb2.Append("SELECT Protocollo,  REPLICATE(100, '') AS Messaggio ");
            sb2.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sb2.Append("FROM COGPrimeNoteTeste ");
            sb2.Append("WHERE 0 = 1 ");

            // Links master and detail of the negative esito on Protocollo.
            // AggiornaEsitoNegativoSlave writes the same protocol value as the master row.
            PropertyRelation pr = new PropertyRelation("Protocollo", "Protocollo", DataType.Int);

            #region Definizione Tabelle Temporanee Esito
            TempTable tblEsito = this.CreateTempTable<EsitoChiusuraEsercizio>("Esito", sb1.ToString());
            TempTable1N tblEsitoNegativo = this.CreateTempTable1N<EsitoChiusuraEsercizio, EsitoNegativoChiusuraEsercizio>("EsitoNegativo", sb1.ToString(), sb2.ToString(), pr);
            #endregion

            if (listaControllo == true)
            {
                // engineList[i] and entityList[i] must be the same entry. GeneraPrimaNota always
                // adds both together, so the indexes stay aligned.
                for (int i = 0; i <= engineList.Count - 1; i++)
                {
                    PrimaNotaEngine pnDareEngineControlli = engineList.ElementAt(i);
                    PrimaNotaContabileEntity pnDareEntityControlli = entityList.ElementAt(i);

                    // IsValidated is read right after this check, so the check must run before the
                    // branch.
                    MessageList messaggiListaControlli = pnDareEngineControlli.ExecuteCheckEntity();

                    if (pnDareEntityControlli.IsValidated == true)
                    {
                        this.AggiornaEsito(tblEsito.TableName, pnDareEntityControlli);
                    }
                    else
                    {
                        this.AggiornaEsito(tblEsitoNegativo.Master.TableName, pnDareEntityControlli);
                        for (int k = 0; k < messaggiListaControlli.Count; k++)
                        {
                            this.AggiornaEsitoNegativoSlave(tblEsitoNegativo.Slave.TableName, pnDareEntityControlli.Protocollo, messaggiListaControlli[k].Text);
                        }
                    }
                }
            }
            else
            {
                // Starts true and is ANDed with each entry's result, so a single failing entry
                // blocks saving for the whole run.
                bool testEntityValid = true;

                for (int i = 0; i <= engineList.Count - 1; i++)
                {
                    PrimaNotaEngine pnDareEngineControlli = engineList.ElementAt(i);
                    PrimaNotaContabileEntity pnDareEntityControlli = entityList.ElementAt(i);

                    MessageList messaggiListaControlli = new MessageList();
                    pnDareEngineControlli.ExecuteCheckEntity(messaggiListaControlli);

                    testEntityValid = testEntityValid && pnDareEntityControlli.IsValidated;
                    if (pnDareEntityControlli.IsValidated == false)
                    {
                        this.AggiornaEsito(tblEsitoNegativo.Master.TableName, pnDareEntityControlli);
                        for (int k = 0; k < messaggiListaControlli.Count; k++)
                        {
                            this.AggiornaEsitoNegativoSlave(tblEsitoNegativo.Slave.TableName, pnDareEntityControlli.Protocollo, messaggiListaControlli[k].Text);
                        }
                    }
                }

                // Created in both cases but opened only when every entry validated.
                DataDB dbPN = DataDBFactory.DBCreate();
                if (testEntityValid == true)
                {
                    try
                    {
                        dbPN.Open();
                        dbPN.BeginTransaction();

                        for (int i = 0; i <= engineList.Count - 1; i++)
                        {
                            PrimaNotaEngine pnDareEngine = engineList.ElementAt(i);
                            PrimaNotaContabileEntity pnDareEntity = entityList.ElementAt(i);

                            // Entries are saved in list order, so intragroup entries are written
                            // before ordinary ones and closings before openings.
                            pnDareEngine.ExecuteUpdate(dbPN);

                            this.AggiornaEsito(tblEsito.TableName, pnDareEntity);
                        }

                        // The year flags are updated in the same transaction. An exception from
                        // AggiornaFlagEsercizi therefore rolls back the saved entries as well.
                        this.AggiornaFlagEsercizi(dbPN);
                        dbPN.CommitTransaction();
                    }
                    catch
                    {
                        // After rollback the exception is rethrown, so the wizard step fails and
                        // the code below that fills the result does not run.
                        dbPN.RollbackTransaction();
                        throw;
                    }
                    finally
                    {
                        dbPN.Close();
                    }
                }
            }

            // Both tables are refreshed and returned in every branch. In a failed posting only the
            // negative table has rows.
            this.Refresh(tblEsito);
            this.Refresh(tblEsitoNegativo);

            result.Data.Add(tblEsito);
            result.Data.Add(tblEsitoNegativo);
        }

        /// <summary>
        /// Inserts one header row of an entry into the named esito table. It is used for both the
        /// positive table and the negative master.
        /// </summary>
        private void AggiornaEsito(string tabellaEsito, PrimaNotaContabileEntity entityControllo)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("INSERT INTO {0} ", tabellaEsito);
            sb.Append("(Codcausale, DataRegistrazione, DataCompetenza, Commento, Protocollo, IdPrimaNota) ");
            sb.Append("VALUES (@codCausale, @dataRegistrazione, @dataCompetenza, @commento, @protocollo, @idPrimaNota)");

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@codCausale", DataType.String, entityControllo.CausaleContabile));
            par.Add(new DataParameter("@commento", DataType.String, entityControllo.Commento));
            par.Add(new DataParameter("@protocollo", DataType.String, entityControllo.Protocollo));
            par.Add(new DataParameter("@dataRegistrazione", DataType.Date, entityControllo.DataRegistrazione));
            par.Add(new DataParameter("@dataCompetenza", DataType.Date, entityControllo.DataCompetenzaContabile));
            par.Add(new DataParameter("@idPrimaNota", DataType.Int, entityControllo.IdPrimaNota));
            // Executes through a new DataDB from the factory, not through the connection of the
            // posting transaction.
            DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), par);
        }

        /// <summary>
        /// Adds one message row under a protocol in the negative detail table, one call per
        /// message.
        /// </summary>
        private void AggiornaEsitoNegativoSlave(string tabellaEsitoNegativoSlave, int protocollo, string messaggio)
        {
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.AppendFormat("INSERT INTO {0} (Protocollo, Messaggio) ", tabellaEsitoNegativoSlave);
            sb.Append("VALUES (@protocollo, @messaggio) ");

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@messaggio", DataType.String, messaggio));
            par.Add(new DataParameter("@protocollo", DataType.String, protocollo));

            DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), par);
        }

        /// <summary>
        /// Adds one error for each problem found, so every missing parameter is reported at once
        /// rather than one per attempt.
        /// </summary>
        private void EseguiControlliParametri(MessageList messageList)
        {
            if (AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.EsercizioChiusura).ContabilitaChiusa == true)
            {
                messageList.Add(new MessageItem("Impossibile effettuare la chiusura contabile, la contabilità risulta già chiusa", -1, MessageType.Error));
            }

            // All seven company accounts used as counter-accounts and result accounts must be set.
            // An empty or blank code stops the wizard here.
            ParametriAziendaChiusuraApertura parAzChiusure = AlbeTorCommon.GetParametriAziendaChiusuraApertura(this.AlbeTor);
            if (String.IsNullOrWhiteSpace(parAzChiusure.BilancioApertura))
            {
                messageList.Add(new MessageItem("Il Conto Bilancio di Apertura non è definito nei Parametri Azienda", -1, MessageType.Error));
            }
            if (String.IsNullOrWhiteSpace(parAzChiusure.BilancioChiusura))
            {
                messageList.Add(new MessageItem("Il Conto Bilancio di Chiusura non è definito nei Parametri Azienda", -1, MessageType.Error));
            }
            if (String.IsNullOrWhiteSpace(parAzChiusure.Perdita))
            {
                messageList.Add(new MessageItem("Il Conto Perdita Esercizio non è definito nei Parametri Azienda", -1, MessageType.Error));
            }
            if (String.IsNullOrWhiteSpace(parAzChiusure.PerditaPrecedente))
            {
                messageList.Add(new MessageItem("Il Conto Perdita Esercizio Precedente non è definito nei Parametri Azienda", -1, MessageType.Error));
            }
            if (String.IsNullOrWhiteSpace(parAzChiusure.ProfittiPerdite))
            {
                messageList.Add(new MessageItem("Il Conto Profitti Perdite non è definito nei Parametri Azienda", -1, MessageType.Error));
            }
            if (String.IsNullOrWhiteSpace(parAzChiusure.Utile))
            {
                messageList.Add(new MessageItem("Il Conto Utile Esercizio non è definito nei Parametri Azienda", -1, MessageType.Error));
            }
            if (String.IsNullOrWhiteSpace(parAzChiusure.UtilePrecedente))
            {
                messageList.Add(new MessageItem("Il Conto Utile Esercizio Precedente non è definito nei Parametri Azienda", -1, MessageType.Error));
            }

            ProprietaDocumentoContabile prop = AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, this.Entity.Proprieta);
            // Currency balances need a document property that carries a currency on each row.
            if (this.Entity.SaldiInDivisa == true && prop.DivisaSuRighe == false)
            {
                messageList.Add(new MessageItem("Indicare una proprietà con divisa sulle righe", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Fills only blank fields, so values typed by the user are kept. Opening fields take the
        /// first causale of the opening type, and closing fields the first causale of the closing
        /// type.
        /// </summary>
        private void ImpostaDefault()
        {
            ParametriAziendaChiusuraApertura parSetParAzck = AlbeTorCommon.GetParametriAziendaChiusuraApertura(this.AlbeTor);

            List<CausaliContabili> lstCausali = AlbeTorCommon.GetCausaliContabili(this.AlbeTor, TipoMovimentoContabile.Aperture);

            if (string.IsNullOrWhiteSpace(this.Entity.CausaleAperturaContiPatrimoniali))
            {
                // lstCausali[0] throws ArgumentOutOfRangeException when no causale of this type
                // exists, but only if some opening field is blank.
                this.Entity.CausaleAperturaContiPatrimoniali = lstCausali[0].CodiceCausale;
            }
            if (string.IsNullOrWhiteSpace(this.Entity.CausaleRisultatoEsercizioPrec))
            {
                this.Entity.CausaleRisultatoEsercizioPrec = lstCausali[0].CodiceCausale;
            }
            if (string.IsNullOrWhiteSpace(this.Entity.CommentoAperturaContiPatrimoniali))
            {
                this.Entity.CommentoAperturaContiPatrimoniali = lstCausali[0].Descrizione;
            }
            if (string.IsNullOrWhiteSpace(this.Entity.CommentoRisultatoEsercizioPrec))
            {
                this.Entity.CommentoRisultatoEsercizioPrec = lstCausali[0].Descrizione;
            }

            // The same list variable is reused for the closing causali; the same rule on an empty
            // list applies.
            lstCausali = AlbeTorCommon.GetCausaliContabili(this.AlbeTor, TipoMovimentoContabile.Chiusure);

            if (string.IsNullOrWhiteSpace(this.Entity.CausaleChiusuraContiEconomici))
            {
                this.Entity.CausaleChiusuraContiEconomici = lstCausali[0].CodiceCausale;
            }
            if (string.IsNullOrWhiteSpace(this.Entity.CausaleChiusuraContiPatrimoniali))
            {
                this.Entity.CausaleChiusuraContiPatrimoniali = lstCausali[0].CodiceCausale;
            }
            if (string.IsNullOrWhiteSpace(this.Entity.CausaleRisultatoEsercizio))
            {
                this.Entity.CausaleRisultatoEsercizio = lstCausali[0].CodiceCausale;
            }
            if (string.IsNullOrWhiteSpace(this.Entity.CommentoChiusuraContiEconomici))
            {
                this.Entity.CommentoChiusuraContiEconomici = lstCausali[0].Descrizione;
            }
            if (string.IsNullOrWhiteSpace(this.Entity.CommentoChiusuraContiPatrimoniali))
            {
                this.Entity.CommentoChiusuraContiPatrimoniali = lstCausali[0].Descrizione;
            }
            if (string.IsNullOrWhiteSpace(this.Entity.CommentoRisultatoEsercizio))
            {
                this.Entity.CommentoRisultatoEsercizio = lstCausali[0].Descrizione;
            }

            if (string.IsNullOrWhiteSpace(this.Entity.Proprieta))
            {
                // A blank property falls back to a fixed property code.
                this.Entity.Proprieta = "DFPN";
            }
        }

        /// <summary>
        /// Lettura dei saldi contabili Profitti Perdite da chiudere.
        /// </summary>
        private DataTable RecordsetProfittiPerdite(DataDB db, SezioneBilancio tpSezBil, bool infragruppo)
        {
            // Returns one row per economic account with its net balance in the closing year. In
            // the ordinary scope, the intragroup share is subtracted first.
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@codEsChiusura", DataType.Int, this.Entity.EsercizioChiusura));
            // The Natura filter here is the literal 2 sent as @economici, not a TipoConto value.
            par.Add(new DataParameter("@economici", DataType.Int, (Int16)2));

            StringBuilder sb = new StringBuilder("SELECT @codEsChiusura, S.CodConto as CodiceConto, ");
            TempTable infragruppoTable = null;
            // The intragroup temporary table is only needed in the ordinary scope. Its query reads
            // @economici from this same par, so that parameter must be added before this call.
            if (!infragruppo)
            {
                infragruppoTable = this.CreateTmpTableInfragruppo(par, false);
            }

            if (infragruppo)
            {
                if (tpSezBil == SezioneBilancio.Attivo)
                {
                    // In the intragroup scope CodAzienda is read from the table, so each company's
                    // balance becomes a separate row.
                    sb.Append("SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) as Saldo, ");
                }
                else
                {
                    sb.Append("SUM(IsNull(S.SaldoAvere,0) - IsNull(S.SaldoDare,0)) as Saldo, ");
                }
                sb.Append("S.CodAzienda ");
                sb.Append("FROM CNSContiSaldiInfragruppo S ");
            }
            else
            { 
                if (tpSezBil == SezioneBilancio.Attivo)
                {
                    // Example Attivo: Dare 500, Avere 200, intragroup Dare 100, Avere 0. The
                    // result is (500 − 200) − (100 − 0) = 200.
                    sb.Append("(SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) - SUM(IsNull(I.Dare,0) - IsNull(I.Avere,0))) as Saldo, ");
                }
                else
                {
                    // For Passivo the sign is reversed, so a credit balance of 400 comes out as
                    // Saldo 400 and CalcolaSaldo can treat it as a positive amount.
                    sb.Append("(SUM(IsNull(S.SaldoAvere,0) - IsNull(S.SaldoDare,0)) - SUM(IsNull(I.Avere,0) - IsNull(I.Dare,0))) as Saldo, ");
                }
                sb.Append("'' as CodAzienda ");
                sb.Append("FROM COGContiSaldi S ");
                // The temporary table is grouped by account and TipoSaldo. The join on those keys
                // therefore matches at most one intragroup row per balance row.
                sb.AppendFormat("LEFT JOIN {0} I ON S.CodConto = I.CodiceConto AND S.CodEsercizio = I.CodEsercizio AND S.TipoSaldo = I.TipoSaldo ", infragruppoTable.TableName);
            }
            sb.Append("INNER JOIN STDPianoDeiConti ON S.CodConto = STDPianoDeiConti.CodConto ");
            sb.Append("WHERE S.CodEsercizio = @codEsChiusura AND STDPianoDeiConti.Natura = @economici ");
            sb.Append("GROUP BY S.CodConto ");

            if (infragruppo)
            {
                // Grouping by CodAzienda keeps the companies apart, matching the CodAzienda column
                // in the select list.
                sb.Append(", CodAzienda ");

                if (tpSezBil == SezioneBilancio.Attivo)
                {
                    // Keeps positive debit balances for Attivo and negative ones for Passivo. Zero
                    // balances are left out of both, so they get no entry line.
                    sb.Append("HAVING SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) > 0 ");
                }
                else
                {
                    sb.Append("HAVING SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) < 0 ");
                }

            }
            else
            {
                if (tpSezBil == SezioneBilancio.Attivo)
                {
                    // The filter uses the same net amount as the Saldo column, so an account whose
                    // whole balance is intragroup is left out here.
                    sb.Append("HAVING (SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) - SUM(IsNull(I.Dare,0) - IsNull(I.Avere,0))) > 0 ");
                }
                else
                {
                    sb.Append("HAVING (SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) - SUM(IsNull(I.Dare,0) - IsNull(I.Avere,0))) < 0 ");
                }
            }

            DataTable dtEconomici = new DataTable();

            db.ExecuteRead(dtEconomici, sb.ToString(), par);

            return dtEconomici;
        }

        /// <summary>
        /// Azzeramento saldi esistenti su esercizio di destinazione.
        /// </summary>
        private void AzzeraSaldiApertura(DataDB db, bool infragruppo)
        {
            // Zeroes the Apertura-type balances of the opening year, per anagrafica and per
            // account, in the table set chosen by the scope.
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@codEsercizio", DataType.Int, this.Entity.EsercizioApertura));
            par.Add(new DataParameter("@tipoSaldo", DataType.Int, (Int16)TipoSaldoContabile.Apertura));

            StringBuilder sb = new StringBuilder();
            if (infragruppo)
            {
                sb.Append("UPDATE CNSAnagSaldiInfragruppo SET ");
            }
            else
            {
                sb.Append("UPDATE COGAnagSaldi SET ");
            }
            sb.Append("SaldoDare = 0, ");
            sb.Append("SaldoAvere = 0 ");
            sb.Append("WHERE CodEsercizio = @codEsercizio AND TipoSaldo = @tipoSaldo");

            db.ExecuteCommand(sb.ToString(), par);

            // The builder is emptied and reused, and the parameter set serves both updates.
            sb.Remove(0, sb.Length);

            if (infragruppo)
            {
                sb.Append("UPDATE CNSContiSaldiInfragruppo SET ");
            }
            else
            {
                sb.Append("UPDATE COGContiSaldi SET ");
            }
            sb.Append("SaldoDare = 0, ");
            sb.Append("SaldoAvere = 0 ");
            sb.Append("WHERE CodEsercizio = @codEsercizio AND TipoSaldo = @tipoSaldo");

            db.ExecuteCommand(sb.ToString(), par);

        }

        /// <summary>
        /// Azzeramento saldi esistenti su esercizio di destinazione in divisa.
        /// </summary>
        private void AzzeraSaldiAperturaDivisa(DataDB db, bool infragruppo)
        {
            // Currency version of the zeroing, called only when SaldiInDivisa is set.
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@codEsercizio", DataType.Int, this.Entity.EsercizioApertura));
            par.Add(new DataParameter("@tipoSaldo", DataType.Int, (Int16)TipoSaldoContabile.Apertura));

            StringBuilder sb = new StringBuilder();
            if (infragruppo)
            {
                sb.Append("UPDATE CNSAnagSaldiInfragruppoDivisa SET ");
            }
            else
            {
                sb.Append("UPDATE COGAnagSaldiDivisa SET ");
            }
            sb.Append("SaldoDare = 0, ");
            sb.Append("SaldoAvere = 0 ");
            sb.Append("WHERE CodEsercizio = @codEsercizio AND TipoSaldo = @tipoSaldo");

            db.ExecuteCommand(sb.ToString(), par);

            sb.Remove(0, sb.Length);

            if (infragruppo)
            {
                sb.Append("UPDATE CNSContiSaldiInfragruppoDivisa SET ");
            }
            else
            {
                sb.Append("UPDATE COGContiSaldiDivisa SET ");
            }
            sb.Append("SaldoDare = 0, ");
            sb.Append("SaldoAvere = 0 ");
            sb.Append("WHERE CodEsercizio = @codEsercizio AND TipoSaldo = @tipoSaldo");

            db.ExecuteCommand(sb.ToString(), par);

        }

        /// <summary>
        /// Import su tabella temporanea dei saldi contabili Cli Fornitori da chiudere.
        /// </summary>
        private void SaldiCliFor(DataDB db, ref string tmpTableNameCliFor, bool infragruppo)
        {
            // Creates an empty temporary table shaped like _TMPSaldiCliFor and fills it with the
            // per-anagrafica balances of the closing year.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * INTO {0} FROM _TMPSaldiCliFor WHERE 0=1", this.TempTablePlaceHolder);

            TempTable temp = this.CreateTempTable<RigaSaldiCliFor>("ClientiFornitori", sb.ToString());

            // The generated name goes back to the caller; RecordsetPatrimoniali builds its SQL
            // around it.
            tmpTableNameCliFor = temp.TableName;

            // One insert per anagrafica type. Cliente, ClienteFornitore and Fornitore are loaded
            // separately and in that order.
            this.QrySaldiCliFor(db, temp.TableName, TipoAnagraficaOperativa.Cliente, infragruppo);
            this.QrySaldiCliFor(db, temp.TableName, TipoAnagraficaOperativa.ClienteFornitore, infragruppo);
            this.QrySaldiCliFor(db, temp.TableName, TipoAnagraficaOperativa.Fornitore, infragruppo);
        }

        /// <summary>
        /// Query import tabella temporanea. Si diversificano per tipo anagrafica perché i join con la tabella destinazione
        /// possono avere picchi non gestibili.
        /// </summary>
        private void QrySaldiCliFor(DataDB db, string tmpTableName, TipoAnagraficaOperativa tpCliFor, bool infragruppo)
        {
            // Sums the Apertura and Attuale balances of one anagrafica type into a single row per
            // anagrafica and account.
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@aperture", DataType.Int, (Int16)TipoSaldoContabile.Apertura));
            par.Add(new DataParameter("@corrente", DataType.Int, (Int16)TipoSaldoContabile.Attuale));
            par.Add(new DataParameter("@tipoAnagrafica", DataType.Int, (Int16)tpCliFor));
            par.Add(new DataParameter("@codEsercizio", DataType.Int, this.Entity.EsercizioChiusura));

            StringBuilder sb = new StringBuilder();

            sb.Append("INSERT INTO " + tmpTableName + " (TipoAnagrafica, CodiceConto, IdAnagrafica, CodEsercizio, Dare, Avere, Saldo) ");
            sb.Append("SELECT S.TipoAnagrafica as TipoAnagrafica, S.CodConto AS CodiceConto, ");
            sb.Append("S.IdAnagrafica as IdAnagrafica, S.CodEsercizio AS CodEsercizio, ");
            if (infragruppo)
            {
                sb.Append("SUM(IsNull(S.SaldoDare,0)) AS Dare, SUM(IsNull(S.SaldoAvere,0)) AS Avere, SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) AS Saldo ");
                sb.Append("FROM CNSAnagSaldiInfragruppo S ");
            }
            else
            {
                // In the ordinary scope the intragroup amounts for the same account, year, type
                // and anagrafica are subtracted. For example, Dare 800 − 300 and Avere 200 − 0
                // give Saldo 300.
                sb.Append("(SUM(IsNull(S.SaldoDare,0)) - SUM(IsNull(I.SaldoDare,0))) AS Dare, (SUM(IsNull(S.SaldoAvere,0)) - SUM(IsNull(I.SaldoAvere,0))) AS Avere, ");
                sb.Append("((SUM(IsNull(S.SaldoDare,0)) - SUM(IsNull(I.SaldoDare,0))) - (SUM(IsNull(S.SaldoAvere,0)) - SUM(IsNull(I.SaldoAvere,0)))) AS Saldo ");
                sb.Append("FROM COGAnagSaldi S ");
                sb.Append("LEFT JOIN CNSAnagSaldiInfragruppo I ON S.CodConto = I.CodConto AND S.CodEsercizio = I.CodEsercizio AND S.TipoSaldo = I.TipoSaldo AND s.IdAnagrafica = I.IdAnagrafica ");
            }
            // Only the opening and current balance types are summed; other types in the table are
            // left out.
            sb.Append("WHERE S.TipoAnagrafica = @tipoAnagrafica AND (S.TipoSaldo = @aperture OR S.TipoSaldo = @corrente) ");
            sb.Append("AND S.CodEsercizio = @codEsercizio ");
            sb.Append("GROUP BY S.TipoAnagrafica, S.CodEsercizio, S.CodConto, S.IdAnagrafica");

            db.ExecuteCommand(sb.ToString(), par);
        }

        /// <summary>
        /// Import su tabella temporanea dei saldi divisa contabili Cli Fornitori da chiudere.
        /// </summary>
        private void SaldiCliForDivisa(DataDB db, ref string tmpTableNameCliForDivisa, bool infragruppo)
        {
            // Same as SaldiCliFor but with CodDivisa added, loading one temporary table per run
            // from _TMPSaldiCliForDivisa.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * INTO {0} FROM _TMPSaldiCliForDivisa WHERE 0=1",
                            this.TempTablePlaceHolder);

            TempTable temp = this.CreateTempTable<RigaSaldiCliFor>("ClientiFornitoriDivisa", sb.ToString());

            tmpTableNameCliForDivisa = temp.TableName;

            this.QrySaldiCliForDivisa(db, temp.TableName, TipoAnagraficaOperativa.Cliente, infragruppo);
            this.QrySaldiCliForDivisa(db, temp.TableName, TipoAnagraficaOperativa.ClienteFornitore, infragruppo);
            this.QrySaldiCliForDivisa(db, temp.TableName, TipoAnagraficaOperativa.Fornitore, infragruppo);
        }

        /// <summary>
        /// Like QrySaldiCliFor but grouped by currency too. The intragroup join also matches on
        /// CodDivisa, so amounts are only netted within the same currency.
        /// </summary>
        private void QrySaldiCliForDivisa(DataDB db, string tmpTableNameDivisa, TipoAnagraficaOperativa tpCliFor, bool infragruppo)
        {
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@aperture", DataType.Int, (Int16)TipoSaldoContabile.Apertura));
            par.Add(new DataParameter("@corrente", DataType.Int, (Int16)TipoSaldoContabile.Attuale));
            par.Add(new DataParameter("@tipoAnagrafica", DataType.Int, (Int16)tpCliFor));
            par.Add(new DataParameter("@codEsercizio", DataType.Int, this.Entity.EsercizioChiusura));

            StringBuilder sb = new StringBuilder();

            sb.Append("INSERT INTO " + tmpTableNameDivisa + " (TipoAnagrafica, CodiceConto, IdAnagrafica, CodEsercizio, CodDivisa, Dare, Avere, Saldo) ");
            sb.Append("SELECT S.TipoAnagrafica as TipoAnagrafica, S.CodConto AS CodiceConto, ");
            sb.Append("S.IdAnagrafica as IdAnagrafica, S.CodEsercizio AS CodEsercizio, S.CodDivisa, ");
            if (infragruppo)
            {
                sb.Append("SUM(IsNull(S.SaldoDare,0)) AS Dare, SUM(IsNull(S.SaldoAvere,0)) AS Avere, SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) AS Saldo ");
                sb.Append("FROM CNSAnagSaldiInfragruppoDivisa S ");
            }
            else
            {
                sb.Append("(SUM(IsNull(S.SaldoDare,0)) - SUM(IsNull(I.SaldoDare,0))) AS Dare, (SUM(IsNull(S.SaldoAvere,0)) - SUM(IsNull(I.SaldoAvere,0))) AS Avere, ");
                sb.Append("(SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) - SUM(IsNull(I.SaldoDare,0) - IsNull(I.SaldoAvere,0))) AS Saldo ");
                sb.Append("FROM COGAnagSaldiDivisa S ");
                sb.Append("LEFT JOIN CNSAnagSaldiInfragruppoDivisa I ON S.CodConto = I.CodConto AND S.CodEsercizio = I.CodEsercizio AND S.TipoSaldo = I.TipoSaldo AND S.IdAnagrafica = I.IdAnagrafica AND S.CodDivisa = I.CodDivisa ");
            }
            sb.Append("WHERE S.TipoAnagrafica = @tipoAnagrafica AND (S.TipoSaldo = @aperture OR S.TipoSaldo = @corrente) ");
            sb.Append("AND S.CodEsercizio = @codEsercizio ");
            sb.Append("GROUP BY S.TipoAnagrafica, S.CodEsercizio, S.CodConto, S.IdAnagrafica, S.CodDivisa");

            db.ExecuteCommand(sb.ToString(), par);
        }

        /// <summary>
        /// Versione della prima nota per dettaglio indicato in DataTable.
        /// </summary>
        private void GeneraPrimaNota(List<PrimaNotaEngine> engineList, List<PrimaNotaContabileEntity> entityList, DataTable dtDati,
                                List<RigaSaldiCliFor> listPatrCh, TipoRegistrazione tpRegistrazione, TipoConto tpConto, SezioneBilancio tpBil,
                                bool cliFor, ref decimal importo, decimal importoRisultato, Boolean infragruppo)
        {
            // Builds one or more entries for a set of balance rows. Each row becomes a line, and
            // each entry is closed by a counter-account line holding the swapped totals. Row
            // totals are added to importo through ref.
            string strSezionale = string.Empty;
            string strCausale = string.Empty;
            string strCommento = string.Empty;
            DateTime dteDataReg = DBHelper.NullDateValue;
            DateTime dteDataComp = DBHelper.NullDateValue;
            int idAnagrafica = 0;
            TipoAnagraficaOperativa tpAnagrafica = TipoAnagraficaOperativa.Nessuna;
            decimal importoDareRiga = 0.0M;
            decimal importoAvereRiga = 0.0M;
            decimal importoDareDivisaRiga = 0.0M;
            decimal importoAvereDivisaRiga = 0.0M;
            decimal totImpDare = 0.0M;
            decimal totImpAvere = 0.0M;
            string divisaRiga = string.Empty;
            RigaSaldiCliFor rigaConto = new RigaSaldiCliFor();

            ParametriAziendaChiusuraApertura parAz = AlbeTorCommon.GetParametriAziendaChiusuraApertura(this.AlbeTor);

            // ProfittiPerdite for economic accounts; BilancioChiusura or BilancioApertura for
            // patrimonial ones, depending on the registration type.
            string codConto = GetContoContropartita(tpRegistrazione, tpConto, parAz);

            this.GetDatiTestaPNota(tpRegistrazione, tpConto, out strSezionale, out strCausale, out strCommento, out dteDataReg, out dteDataComp);

            // Each entry is a new engine with its own entity. The same setup is repeated after
            // every split below.
            PrimaNotaEngine pnDareEngine = this.CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
            PrimaNotaContabileEntity pnDareEntity = pnDareEngine.ExecuteRead<PrimaNotaContabileEntity>();
            // With WarningBloccanti off, warnings are turned off on the entity; IgnoraWarningAnno
            // is always set.
            pnDareEntity.WarningOff = !this.Entity.WarningBloccanti;
            pnDareEntity.IgnoraWarningAnno = true;

            this.CreaTestaPNota(pnDareEntity, strCausale, dteDataReg, dteDataComp, strSezionale, Decimal.Zero, strCommento, tpRegistrazione, infragruppo);

            // With NrMaxRigheRegChiusure 3 and 7 rows, the entries hold rows 1–3, 4–6 and 7. When
            // the setting is 0, the limit is Rows.Count + 1, which the row counter never reaches,
            // so everything goes into one entry.
            int iMaxRighe = parAz.NrMaxRigheRegChiusure != 0 ? parAz.NrMaxRigheRegChiusure : dtDati.Rows.Count + 1;   // +1 per riga conto contropartita
            int iIndRiga = 0;
            foreach (DataRow dr in dtDati.Rows)
            {
                // Only patrimonial calls pass cliFor true; economic rows get no anagrafica.
                if (cliFor)
                {
                    idAnagrafica = DataTableHelper.GetField<int>(dr, "IdAnagrafica");
                    tpAnagrafica = DataTableHelper.GetField<TipoAnagraficaOperativa>(dr, "TipoAnagrafica");

                    if (LicenseHelper.IsEnabled(ModuliGestionali.MultiAzienda))
                    {
                        PianoDeiContiSemplificato pdcTmp = AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, DataTableHelper.GetField<string>(dr, "CodiceConto"));
                        // With MultiAzienda, a row whose TipoAnagrafica reads as Nessuna is
                        // skipped if its account is a customer or supplier account. A skipped row
                        // does not count towards the line limit.
                        if ((pdcTmp.TipoAnagrafica == TipoAnagraficaOperativa.Cliente || pdcTmp.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore) &&
                            tpAnagrafica == TipoAnagraficaOperativa.Nessuna)
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    idAnagrafica = 0;
                    tpAnagrafica = TipoAnagraficaOperativa.Nessuna;
                }

                // The second call fills the currency amounts with the base amounts. They stay that
                // way unless a currency row replaces them below.
                CalcolaSaldo(tpRegistrazione, tpBil, ref importoDareRiga, ref importoAvereRiga, dr);
                CalcolaSaldo(tpRegistrazione, tpBil, ref importoDareDivisaRiga, ref importoAvereDivisaRiga, dr);

                // The currency list is null for economic calls and empty without SaldiInDivisa. In
                // both cases the currency amounts and divisaRiga are not touched here.
                if (listPatrCh != null)
                {
                    if (listPatrCh.Count() > 0)
                    {
                        // Takes the first currency row with the same account code, whatever its
                        // anagrafica or currency.
                        rigaConto = listPatrCh.Where(a => a.CodiceConto == DataTableHelper.GetField<string>(dr, "CodiceConto")).FirstOrDefault();
                        if (rigaConto != null)
                        {
                            CalcolaSaldoDivisa(tpRegistrazione, tpBil, ref importoDareDivisaRiga, ref importoAvereDivisaRiga, rigaConto);

                            divisaRiga = rigaConto.Divisa;
                        }
                        else
                        {
                            // With no currency row for the account, the currency amounts become 0.
                            // AggiungiRigaContabile then falls back to the base amounts and the
                            // base currency.
                            importoAvereDivisaRiga = 0;
                            importoDareDivisaRiga = 0;

                            divisaRiga = CurrentUserContext.DivisaBase(UserContext.Current);
                        }
                    }
                }

                this.AggiungiRigaContabile(pnDareEntity, DataTableHelper.GetField<string>(dr, "CodiceConto"), importoDareRiga, importoAvereRiga, importoDareDivisaRiga, importoAvereDivisaRiga, divisaRiga, tpAnagrafica, idAnagrafica, DataTableHelper.GetField<string>(dr, "CodAzienda"));

                totImpDare = totImpDare + importoDareRiga;
                totImpAvere = totImpAvere + importoAvereRiga;

                iIndRiga++;

                // When the limit is reached the entry is closed and stored, and a new entry with
                // the same header data is started. Its header takes a new protocol number.
                if (iIndRiga == iMaxRighe)
                {
                    // dare and avere are passed swapped, so the counter-account line balances the
                    // entry. For example, rows with 700 in avere give a counter-account line of
                    // 700 in dare.
                    this.AggiungiRigaContabile(pnDareEntity, codConto, totImpAvere, totImpDare, TipoAnagraficaOperativa.Nessuna, 0, string.Empty);
                    this.AggiornaTestaPrimaNota(pnDareEntity, tpBil, totImpDare, totImpAvere);
                
                    // Attivo adds avere totals and Passivo adds dare totals to the caller's
                    // running total.
                    if (tpBil == SezioneBilancio.Attivo)
                    {
                        importo = importo + totImpAvere;
                    }
                    else
                    {
                        importo = importo + totImpDare;
                    }

                    engineList.Add(pnDareEngine);
                    entityList.Add(pnDareEntity);

                    totImpDare = 0.0M;
                    totImpAvere = 0.0M;

                    pnDareEngine = this.CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
                    pnDareEntity = pnDareEngine.ExecuteRead<PrimaNotaContabileEntity>();
                    pnDareEntity.WarningOff = !this.Entity.WarningBloccanti;
                    pnDareEntity.IgnoraWarningAnno = true;

                    iIndRiga = 0;
                    this.CreaTestaPNota(pnDareEntity, strCausale, dteDataReg, dteDataComp, strSezionale, Decimal.Zero, strCommento, tpRegistrazione, infragruppo);
                }
            }

            // The result line is added only in the section matching its sign: a positive result
            // (loss) in Attivo, a negative one (profit) in Passivo.
            if (importoRisultato != Decimal.Zero)
            {
                if ((tpBil == SezioneBilancio.Attivo && importoRisultato > Decimal.Zero) ||
                    (tpBil == SezioneBilancio.Passivo && importoRisultato < Decimal.Zero))
                {
                    string codContoRisult = string.Empty;
                    decimal importoDareRisult, importoAvereRigRisultatoa;

                    // Loss of 1000: at closing, Perdita gets avere 1000; at opening, Perdita gets
                    // dare 1000. Profit of −1200: at closing, Utile gets dare 1200; at opening,
                    // Utile gets avere 1200.
                    if (importoRisultato > Decimal.Zero)
                    {
                        codContoRisult = parAz.Perdita;

                        if (tpRegistrazione == TipoRegistrazione.Chiusura)
                        {
                            importoDareRisult = 0;
                            importoAvereRigRisultatoa = importoRisultato;
                        }
                        else
                        {
                            importoDareRisult = importoRisultato;
                            importoAvereRigRisultatoa = 0;
                        }
                    }
                    else
                    {
                        codContoRisult = parAz.Utile;

                        if (tpRegistrazione == TipoRegistrazione.Chiusura)
                        {
                            importoDareRisult = importoRisultato * -1;
                            importoAvereRigRisultatoa = 0;
                        }
                        else
                        {
                            importoDareRisult = 0;
                            importoAvereRigRisultatoa = importoRisultato * -1;
                        }
                    }
                    // The result amounts join the running totals, so the final counter-account
                    // line also balances the result line.
                    totImpDare = totImpDare + importoDareRisult;
                    totImpAvere = totImpAvere + importoAvereRigRisultatoa;


                    this.AggiungiRigaContabile(pnDareEntity, codContoRisult, importoDareRisult, importoAvereRigRisultatoa, TipoAnagraficaOperativa.Nessuna, 0, string.Empty);

                    // The result line counts as a row, so an entry is still stored when the row
                    // set is empty but a result line was added.
                    iIndRiga++;
                }
            }

            // With no pending lines the current entity is dropped and not added to the lists,
            // although its header has already taken a protocol number.
            if (iIndRiga != 0)
            {
                this.AggiungiRigaContabile(pnDareEntity, codConto, totImpAvere, totImpDare, TipoAnagraficaOperativa.Nessuna, 0, string.Empty);
                this.AggiornaTestaPrimaNota(pnDareEntity, tpBil, totImpDare, totImpAvere);

                if (tpBil == SezioneBilancio.Attivo)
                {
                    importo = importo + totImpAvere;
                }
                else
                {
                    importo = importo + totImpDare;
                }

                engineList.Add(pnDareEngine);
                entityList.Add(pnDareEntity);
            }
        }
        
        /// <summary>
        /// Sets both document totals to dare plus avere. For example, 700 and 0 give 700.
        /// </summary>
        private void AggiornaTestaPrimaNota(PrimaNotaContabileEntity pnEntity, SezioneBilancio tpBil, decimal importoDareTesta, decimal importoAvereTesta)
        {
            pnEntity.TotaleDocumento = importoDareTesta + importoAvereTesta;
            pnEntity.TotaleDocumentoVB = importoDareTesta + importoAvereTesta;
        }

        /// <summary>
        /// Opening always uses the patrimonial-opening causale and comment. Closing chooses between
        /// the economic and patrimonial causale by tpConto.
        /// </summary>
        private void GetDatiTestaPNota(TipoRegistrazione tpRegistrazione, TipoConto tpConto,
                                        out string sezionale, out string codCausale, out string commento,
                                        out DateTime dteDataReg, out DateTime dteDataComp)
        {
            if (tpRegistrazione == TipoRegistrazione.Apertura)
            {
                sezionale = this.Entity.SezionaleContabileApertura;
                dteDataReg = this.Entity.DataRegistrazioneApertura;
                dteDataComp = this.Entity.DataCompetenzaApertura;
                codCausale = this.Entity.CausaleAperturaContiPatrimoniali;
                commento = this.Entity.CommentoAperturaContiPatrimoniali;
            }
            else
            {
                sezionale = this.Entity.SezionaleContabileChiusura;
                dteDataReg = this.Entity.DataRegistrazioneChiusura;
                dteDataComp = this.Entity.DataCompetenzaChiusura;

                if (tpConto == TipoConto.Economico)
                {
                    codCausale = this.Entity.CausaleChiusuraContiEconomici;
                    commento = this.Entity.CommentoChiusuraContiEconomici;
                }
                else
                {
                    codCausale = this.Entity.CausaleChiusuraContiPatrimoniali;
                    commento = this.Entity.CommentoChiusuraContiPatrimoniali;
                }
            }
        }

        /// <summary>
        /// The counter-account of each generated entry comes from the company's closing and opening
        /// parameters.
        /// </summary>
        private string GetContoContropartita(TipoRegistrazione tpRegistrazione, TipoConto tpConto, ParametriAziendaChiusuraApertura parAz)
        {
            if (tpConto == TipoConto.Economico)
            {
                return parAz.ProfittiPerdite;
            }
            else
            {
                if (tpRegistrazione == TipoRegistrazione.Apertura)
                {
                    return parAz.BilancioApertura;
                }
                else
                {
                    return parAz.BilancioChiusura;
                }
            }
        }

        /// <summary>
        /// Rows already carry a positive Saldo in both sections, so only the section and the
        /// registration type decide the side. Attivo closes in avere and opens in dare; Passivo
        /// closes in dare and opens in avere.
        /// </summary>
        private static void CalcolaSaldo(TipoRegistrazione tpRegistrazione, SezioneBilancio tpBil, ref decimal importoDareRiga, ref decimal importoAvereRiga, DataRow dr)
        {
            switch (tpBil)
            {
                case SezioneBilancio.Attivo:
                    if (tpRegistrazione == TipoRegistrazione.Chiusura)
                    {
                        importoDareRiga = 0;
                        importoAvereRiga = DataTableHelper.GetField<decimal>(dr, "Saldo");
                    }
                    else
                    {
                        importoDareRiga = DataTableHelper.GetField<decimal>(dr, "Saldo");
                        importoAvereRiga = 0;
                    }
                    break;
                case SezioneBilancio.Passivo:
                    if (tpRegistrazione == TipoRegistrazione.Chiusura)
                    {
                        importoDareRiga = DataTableHelper.GetField<decimal>(dr, "Saldo");
                        importoAvereRiga = 0;
                    }
                    else
                    {
                        importoDareRiga = 0;
                        importoAvereRiga = DataTableHelper.GetField<decimal>(dr, "Saldo");
                    }
                    break;
            }
        }
        /// <summary>
        /// Same side mapping as CalcolaSaldo, taking Saldo from a currency row.
        /// </summary>
        private static void CalcolaSaldoDivisa(TipoRegistrazione tpRegistrazione, SezioneBilancio tpBil, ref decimal importoDareRiga, ref decimal importoAvereRiga, RigaSaldiCliFor rigaConto)
        {
            switch (tpBil)
            {
                case SezioneBilancio.Attivo:
                    if (tpRegistrazione == TipoRegistrazione.Chiusura)
                    {
                        importoDareRiga = 0;
                        importoAvereRiga = rigaConto.Saldo;
                    }
                    else
                    {
                        importoDareRiga = rigaConto.Saldo;
                        importoAvereRiga = 0;
                    }
                    break;
                case SezioneBilancio.Passivo:
                    if (tpRegistrazione == TipoRegistrazione.Chiusura)
                    {
                        importoDareRiga = rigaConto.Saldo;
                        importoAvereRiga = 0;
                    }
                    else
                    {
                        importoDareRiga = 0;
                        importoAvereRiga = rigaConto.Saldo;
                    }
                    break;
            }
        }

        /// <summary>
        /// Inizializzazione testata prima nota.
        /// </summary>
        private void CreaTestaPNota(PrimaNotaContabileEntity pnEntity,
                                string codCausale, DateTime dteDataReg, DateTime dteDataComp, string sezionale, decimal totDocumento, string commento,
                                TipoRegistrazione tpRegistrazione, bool infragruppo)
        {
            // Fills an entry header from the wizard choices. The property is applied first, and
            // the years are derived from the dates.
            pnEntity.Proprieta = this.Entity.Proprieta;
            pnEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, pnEntity.Proprieta), true);

            // With the Analitica module, the commessa causale comes from the property settings
            // before the analytic defaults are applied.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                pnEntity.CodCausaleCommessa = pnEntity.Impostazioni.CodCausaleCommessa;
                pnEntity.SetDatiDefaultAnalitica();
            }

            // Headers are always in base currency with fixing 1; the exchange rate is set last,
            // from that currency and the registration date.
            pnEntity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            pnEntity.Fixing = 1;
            pnEntity.DataRegistrazione = dteDataReg;
            pnEntity.DataDocumento = dteDataReg;
            pnEntity.DataCompetenzaContabile = dteDataComp;

            pnEntity.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Definitiva;
            
            // The accounting and registration years are looked up from the competence and
            // registration dates, so both dates must fall inside a defined year.
            pnEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(this.AlbeTor, pnEntity.DataCompetenzaContabile));
            pnEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(this.AlbeTor, pnEntity.DataRegistrazione));
            
            pnEntity.CausaleContabile = codCausale;
            pnEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(this.AlbeTor, codCausale), true);
            pnEntity.ChiusuraContabileAutomatica = true;

            pnEntity.SezionaleIva = sezionale;
            
            pnEntity.TotaleDocumento = totDocumento;
            pnEntity.TotaleDocumentoVB = totDocumento;

            // The intragroup suffix " - Infragruppo" is 14 characters. A 40-character comment
            // would give 54, so it is cut to 50.
            if (infragruppo == true)
            {
                if ((commento + " - Infragruppo").Length > 50)
                {
                    pnEntity.Commento = (commento + " - Infragruppo").Substring(0, 50);
                }
                else
                {
                    pnEntity.Commento = commento + " - Infragruppo";
                }
            }
            else
            {
                pnEntity.Commento = commento;
            }

            // Post-increment: the entry takes the current counter value and the counter moves on
            // by one. For example, 10 is assigned and the counter becomes 11.
            if (tpRegistrazione == TipoRegistrazione.Chiusura)
            {
                pnEntity.Protocollo = this.mProtocolloProvvisiorioChiusura++;
            }
            else
            {
                pnEntity.Protocollo = this.mProtocolloProvvisiorioApertura++;
            }

            pnEntity.Infragruppo = infragruppo;
            
            pnEntity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor));
            pnEntity.SetCambio(AlbeTorCommon.GetCambio(this.AlbeTor, pnEntity.Divisa, pnEntity.DataRegistrazione, pnEntity.Fixing));
        }

        /// <summary>
        /// Aggiunta riga contabile in prima nota.
        /// </summary>
        private void AggiungiRigaContabile(PrimaNotaContabileEntity pnEntity,
                                    string codConto, decimal dareVB, decimal avereVB, TipoAnagraficaOperativa tpAna, int idAna, string codAzienda)
        {
            // Base-currency line: the currency amounts are zero and the currency is null, so the
            // full overload copies the base amounts and uses the base currency.
            this.AggiungiRigaContabile(pnEntity, codConto, dareVB, avereVB, Decimal.Zero, Decimal.Zero, null, tpAna, idAna, codAzienda);
        }

        /// <summary>
        /// Aggiunta riga contabile in prima nota.
        /// </summary>
        private void AggiungiRigaContabile(PrimaNotaContabileEntity pnEntity,
                                    string codConto, decimal dareVB, decimal avereVB, decimal dare, decimal avere, string divisa,
                                    TipoAnagraficaOperativa tpAna, int idAna, string codAzienda)
        {
            // The row is added to the entry's collection before its fields are set, and it is
            // always typed as a counterpart row.
            PrimaNotaRigaContabile rcNuovaRigaAvere = (PrimaNotaRigaContabile)pnEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            pnEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rcNuovaRigaAvere);
            rcNuovaRigaAvere.IdPrimaNota = pnEntity.IdPrimaNota;
            rcNuovaRigaAvere.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rcNuovaRigaAvere.CodiceConto = codConto;
            rcNuovaRigaAvere.TipoAnagrafica = tpAna;
            rcNuovaRigaAvere.IdAnagrafica = idAna;
            rcNuovaRigaAvere.Fixing = 1;
            rcNuovaRigaAvere.ImportoDareVB = dareVB;
            rcNuovaRigaAvere.ImportoAvereVB = avereVB;
            // A zero currency amount means "same as base", so the line's currency amounts fall
            // back to the base amounts.
            if (dare != Decimal.Zero)
            {
                rcNuovaRigaAvere.ImportoDare = dare;
            }
            else
            {
                rcNuovaRigaAvere.ImportoDare = dareVB;
            }
            if (avere != Decimal.Zero)
            {
                rcNuovaRigaAvere.ImportoAvere = avere;
            }
            else
            {
                rcNuovaRigaAvere.ImportoAvere = avereVB;
            }

            // A null, empty or base currency code all give the base currency; any other code is
            // stored as is.
            if (divisa != CurrentUserContext.DivisaBase(UserContext.Current) && divisa != "" && divisa != null)
            {
                rcNuovaRigaAvere.CodiceDivisa = divisa;
            }
            else
            {
                rcNuovaRigaAvere.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            }

            rcNuovaRigaAvere.CodAzienda = codAzienda;
        }

        /// <summary>
        /// Builds the single two-line entry that records the result. At closing it moves the result
        /// between ProfittiPerdite and Perdita or Utile; at opening it moves it from Perdita or
        /// Utile to the previous-year accounts.
        /// </summary>
        private void GeneraPrimaNota(List<PrimaNotaEngine> engineList, List<PrimaNotaContabileEntity> entityList, TipoRegistrazione tpReg, decimal risultato, bool infragruppo)
        {
            string sezionale = string.Empty;
            string codiceCausale = string.Empty;
            string commento = string.Empty;
            DateTime dteDataReg = DBHelper.NullDateValue;
            DateTime dteDataComp = DBHelper.NullDateValue;

            string codContoAvere = string.Empty;
            string codContoDare = string.Empty;

            decimal dareVB = 0.0M;
            decimal avereVB = 0.0M;

            PrimaNotaEngine pnDareEngine = this.CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
            PrimaNotaContabileEntity pnDareEntity = pnDareEngine.ExecuteRead<PrimaNotaContabileEntity>();
            pnDareEntity.WarningOff = !this.Entity.WarningBloccanti;
            pnDareEntity.IgnoraWarningAnno = true;

            if (tpReg == TipoRegistrazione.Apertura)
            {
                sezionale = this.Entity.SezionaleContabileApertura;
                dteDataReg = this.Entity.DataRegistrazioneApertura;
                dteDataComp = this.Entity.DataCompetenzaApertura;
                codiceCausale = this.Entity.CausaleRisultatoEsercizioPrec;
                commento = this.Entity.CommentoRisultatoEsercizioPrec;
            }
            else
            {
                sezionale = this.Entity.SezionaleContabileChiusura;
                dteDataReg = this.Entity.DataRegistrazioneChiusura;
                dteDataComp = this.Entity.DataCompetenzaChiusura;
                codiceCausale = this.Entity.CausaleRisultatoEsercizio;
                commento = this.Entity.CommentoRisultatoEsercizio;
            }

            ParametriAziendaChiusuraApertura parAz = AlbeTorCommon.GetParametriAziendaChiusuraApertura(this.AlbeTor);

            // Loss of 1000 at closing: the first line (Perdita) gets dare 1000 and the second line
            // (ProfittiPerdite) avere 1000. A result of 0 goes to the else branch and gives Utile
            // lines with zero amounts.
            if (risultato > 0.0M)
            {
                dareVB = Math.Abs(risultato);
                avereVB = 0.0M;

                if (tpReg == TipoRegistrazione.Apertura)
                {
                    codContoAvere = parAz.PerditaPrecedente;
                    codContoDare = parAz.Perdita;
                }
                else
                {
                    codContoAvere = parAz.Perdita;
                    codContoDare = parAz.ProfittiPerdite;
                }
            }
            else
            {
                dareVB = 0.0M;
                avereVB = Math.Abs(risultato);
                if (tpReg == TipoRegistrazione.Apertura)
                {
                    codContoAvere = parAz.UtilePrecedente;
                    codContoDare = parAz.Utile;
                }
                else
                {
                    codContoAvere = parAz.Utile;
                    codContoDare = parAz.ProfittiPerdite;
                }
            }

            // The opening header total is the absolute value. The closing header keeps the sign,
            // so a profit of 1200 gives a total of −1200.
            if (tpReg == TipoRegistrazione.Apertura)
            {
                this.CreaTestaPNota(pnDareEntity, codiceCausale, dteDataReg, dteDataComp, sezionale, Math.Abs(risultato), commento, tpReg, infragruppo);
            }
            else
            {
                this.CreaTestaPNota(pnDareEntity, codiceCausale, dteDataReg, dteDataComp, sezionale, risultato, commento, tpReg, infragruppo);
            }

            // The second line gets the amounts swapped, so the entry always balances.
            this.AggiungiRigaContabile(pnDareEntity, codContoAvere, dareVB, avereVB, TipoAnagraficaOperativa.Nessuna, 0, string.Empty);
            this.AggiungiRigaContabile(pnDareEntity, codContoDare, avereVB, dareVB, TipoAnagraficaOperativa.Nessuna, 0, string.Empty);

            engineList.Add(pnDareEngine);
            entityList.Add(pnDareEntity);
        }

        /// <summary>
        /// Lettura dei saldi contabili Patrimoniali da chiudere.
        /// </summary>
        private DataTable RecordsetPatrimoniali(DataDB db, SezioneBilancio tpSezBil, string tmpTableNameCliFor, bool infragruppo)
        {
            // Returns patrimonial rows of two kinds. One kind is a customer or supplier balance
            // from the temporary table. The other is the part of each account balance not carried
            // by those rows, with anagrafica 0.
            StringBuilder sb;

            string sezBilancio = string.Empty;

            if (tpSezBil == SezioneBilancio.Attivo)
            {
                sezBilancio = " > 0";
            }
            else
            {
                sezBilancio = " < 0";
            }

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@codEsChiusura", DataType.Int, this.Entity.EsercizioChiusura));
            par.Add(new DataParameter("@patrimoniali", DataType.Int, (Int16)TipoConto.Patrimoniale));

            // Correlated subquery: the sum of the per-anagrafica balances in the temporary table
            // for the outer account. It is subtracted so those amounts are not counted twice.
            sb = new StringBuilder("SELECT ");
            sb.Append(" SUM(IsNull(saldo,0)) FROM " + tmpTableNameCliFor);
            sb.Append(" WHERE " + tmpTableNameCliFor + ".CodiceConto = S.CodConto ");
            sb.Append("AND " + tmpTableNameCliFor + ".CodEsercizio = @codEsChiusura");

            // Per-anagrafica rows with the right sign. Passivo negates Saldo so the amount is
            // positive, and its WHERE filter keeps only credit balances.
            StringBuilder sbA = new StringBuilder("SELECT TipoAnagrafica, CodiceConto, IdAnagrafica, @codEsChiusura  as CodEsercizio, Dare, Avere, ");
            if (tpSezBil == SezioneBilancio.Attivo)
            {
                sbA.Append("Saldo, '' as CodAzienda ");
            }
            else
            {
                sbA.Append("-1 * Saldo as Saldo, '' as CodAzienda ");
            }
            sbA.Append(" FROM " + tmpTableNameCliFor);
            sbA.Append(" WHERE Saldo " + sezBilancio);

            TempTable infragruppoTable = null;
            if (!infragruppo)
            {
                infragruppoTable = this.CreateTmpTableInfragruppo(par, true);
            }

            // Example Attivo: account net 800, anagrafica sum 500, residual row Saldo 300. Only
            // Saldo, CodiceConto, the anagrafica fields and CodAzienda are read by
            // GeneraPrimaNota.
            StringBuilder sbB = new StringBuilder("SELECT 0 as TipoAnagrafica, S.CodConto as CodiceConto, ");
            sbB.Append("0 as IdAnagrafica, @codEsChiusura as CodEsercizio, ");
            if (infragruppo)
            {
                sbB.Append("(SUM(IsNull(SaldoDare,0)) - SUM(IsNull(SaldoAvere,0))) AS Dare, ");
                sbB.Append("IsNull((" + sb.ToString() + "),0) AS Avere, ");

                if (tpSezBil == SezioneBilancio.Attivo)
                {

                    sbB.Append("(SUM(IsNull(SaldoDare,0)) - SUM(IsNull(SaldoAvere,0))) - ");
                    sbB.Append("IsNull((" + sb.ToString() + "),0) AS Saldo, ");
                }
                else
                {

                    sbB.Append("(SUM(IsNull(SaldoAvere,0)) - SUM(IsNull(SaldoDare,0))) + ");
                    sbB.Append("IsNull((" + sb.ToString() + "),0) AS Saldo, ");
                }

                sbB.Append(" CodAzienda ");
                sbB.Append("FROM CNSContiSaldiInfragruppo S ");
            }
            else
            {
                sbB.Append("(SUM(IsNull(S.SaldoDare,0)) - SUM(IsNull(S.SaldoAvere,0))) AS Dare, ");
                sbB.Append("IsNull((" + sb.ToString() + "),0) AS Avere, ");

                if (tpSezBil == SezioneBilancio.Attivo)
                {

                    sbB.Append("(SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) - SUM(IsNull(I.Dare,0) - IsNull(I.Avere,0))) - ");
                    sbB.Append("IsNull((" + sb.ToString() + "),0) AS Saldo, ");
                }
                else
                {
                    sbB.Append("(SUM(IsNull(S.SaldoAvere,0) - IsNull(S.SaldoDare,0)) - SUM(IsNull(I.Avere,0) - IsNull(I.Dare,0))) + ");
                    sbB.Append("IsNull((" + sb.ToString() + "),0) AS Saldo, ");
                }
                sbB.Append("'' as CodAzienda ");
                sbB.Append("FROM COGContiSaldi S ");
                sbB.AppendFormat("LEFT JOIN {0} I ON S.CodConto = I.CodiceConto AND S.CodEsercizio = I.CodEsercizio AND S.TipoSaldo = I.TipoSaldo ", infragruppoTable.TableName);
            }
            
            sbB.Append("INNER JOIN STDPianoDeiConti ON S.CodConto = STDPianoDeiConti.CodConto ");
            sbB.Append("WHERE S.CodEsercizio = @codEsChiusura AND Natura = @patrimoniali ");
            sbB.Append("GROUP BY S.CodConto ");

            // The filter is on the residual debit amount, so a residual of 0 is left out. Passivo
            // keeps negative residuals, which the select list turns into positive Saldo.
            if (infragruppo)
            {

                sbB.Append(", S.CodAzienda ");
                sbB.Append("HAVING ( ");
                sbB.Append("(SUM(IsNull(SaldoDare,0)) - SUM(IsNull(SaldoAvere,0))) - ");
                sbB.Append("IsNull((" + sb.ToString() + "),0)");
                sbB.Append(" ) " + sezBilancio);

            }
            else
            {
                
                sbB.Append("HAVING ( ");
                sbB.Append("(SUM(IsNull(S.SaldoDare,0) - IsNull(S.SaldoAvere,0)) - SUM(IsNull(I.Dare,0) - IsNull(I.Avere,0))) - ");
                sbB.Append("IsNull((" + sb.ToString() + "),0)");
                sbB.Append(" ) " + sezBilancio);
            }

            DataTable dtPatrimoniali = new DataTable();

            // UNION removes rows that are identical across both parts.
            db.ExecuteRead(dtPatrimoniali, sbA.ToString() + " UNION " + sbB.ToString(), par);

            return dtPatrimoniali;
        }

        /// <summary>
        /// Puts the intragroup totals of the closing year, per account and balance type, into a
        /// temporary table. The Natura parameter named in its WHERE must already be in par.
        /// </summary>
        private TempTable CreateTmpTableInfragruppo(DataParameters par, bool patrimoniali)
        {
            StringBuilder sb = new StringBuilder("SELECT 0 as TipoAnagrafica, S.CodConto as CodiceConto, ");
            sb.Append("0 as IdAnagrafica, @codEsChiusura as CodEsercizio, TipoSaldo, ");
            sb.Append("SUM(IsNull(SaldoDare,0)) AS Dare, ");
            sb.Append("SUM(IsNull(SaldoAvere,0)) AS Avere ");
            sb.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sb.Append("FROM CNSContiSaldiInfragruppo S ");
            sb.Append("INNER JOIN STDPianoDeiConti ON S.CodConto = STDPianoDeiConti.CodConto ");

            if (patrimoniali)
            {
                sb.Append("WHERE S.CodEsercizio = @codEsChiusura AND Natura = @patrimoniali ");
            }
            else
            {
                sb.Append("WHERE S.CodEsercizio = @codEsChiusura AND Natura = @economici ");
            }
            // Grouping by TipoSaldo lets the callers join on account, year and balance type.
            sb.Append("GROUP BY S.CodConto, TipoSaldo ");

            return this.CreateTempTable<RigaSaldiCliFor>("tblInfragruppo", sb.ToString(), par);
        }

        /// <summary>
        /// Currency version of RecordsetPatrimoniali, grouped by account and currency and returned
        /// as a list. The scope only picks the source table; no intragroup amount is subtracted
        /// here.
        /// </summary>
        private List<RigaSaldiCliFor> RecordsetPatrimonialiDivisa(DataDB db, SezioneBilancio tpSezBil, string tmpTableNameCliForDivisa, bool infragruppo)
        {
            StringBuilder sb;

            string sezBilancio = string.Empty;
            if (tpSezBil == SezioneBilancio.Attivo)
            {
                sezBilancio = " > 0";
            }
            else
            {
                sezBilancio = " < 0"; 
            }

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@codEsChiusura", DataType.Int, this.Entity.EsercizioChiusura));
            par.Add(new DataParameter("@patrimoniali", DataType.Int, (Int16)TipoConto.Patrimoniale));

            // The subquery also matches the currency, so anagrafica balances are only taken out of
            // the account balance in the same currency.
            sb = new StringBuilder("SELECT ");
            sb.Append(" SUM(IsNull(saldo,0)) FROM " + tmpTableNameCliForDivisa);
            sb.Append(" WHERE " + tmpTableNameCliForDivisa + ".CodiceConto = S.CodConto ");
            sb.Append("AND " + tmpTableNameCliForDivisa + ".CodEsercizio = @codEsChiusura");
            sb.Append(" AND " + tmpTableNameCliForDivisa + ".CodDivisa = S.CodDivisa");

            StringBuilder sbA = new StringBuilder("SELECT TipoAnagrafica, CodiceConto, CodDivisa, IdAnagrafica, @codEsChiusura  as CodEsercizio, Dare, Avere, ");
            if (tpSezBil == SezioneBilancio.Attivo)
            {
                sbA.Append("Saldo");
            }
            else
            {
                sbA.Append("-1 * Saldo as Saldo");
            }
            sbA.Append(" FROM " + tmpTableNameCliForDivisa);
            sbA.Append(" WHERE Saldo " + sezBilancio);

            StringBuilder sbB = new StringBuilder("SELECT  0 as TipoAnagrafica, S.CodConto as CodiceConto, S.CodDivisa,");
            sbB.Append("0 as IdAnagrafica, @codEsChiusura as CodEsercizio, ");
            sbB.Append("(SUM(IsNull(SaldoDare,0)) - SUM(IsNull(SaldoAvere,0))) AS Dare, ");
            sbB.Append("IsNull((" + sb.ToString() + "),0) AS Avere, ");

            if (tpSezBil == SezioneBilancio.Attivo)
            {
                sbB.Append("(SUM(IsNull(SaldoDare,0)) - SUM(IsNull(SaldoAvere,0))) - ");
                sbB.Append("IsNull((" + sb.ToString() + "),0) AS Saldo ");
            }
            else
            {
                sbB.Append("(SUM(IsNull(SaldoAvere,0)) - SUM(IsNull(SaldoDare,0))) + ");
                sbB.Append("IsNull((" + sb.ToString() + "),0) AS Saldo ");
            }

            if (infragruppo)
            {
                sbB.Append("FROM CNSContiSaldiInfragruppoDivisa S ");
            }
            else
            {
                sbB.Append("FROM COGContiSaldiDivisa S ");
            }

            sbB.Append("INNER JOIN STDPianoDeiConti ON S.CodConto = STDPianoDeiConti.CodConto ");
            sbB.Append("WHERE S.CodEsercizio = @codEsChiusura AND Natura = @patrimoniali ");
            sbB.Append("GROUP BY S.CodConto, S.CodDivisa ");

            sbB.Append("HAVING ( ");
            sbB.Append("(SUM(IsNull(SaldoDare,0)) - SUM(IsNull(SaldoAvere,0))) - ");
            sbB.Append("IsNull((" + sb.ToString() + "),0)");
            sbB.Append(" ) " + sezBilancio);

            List<RigaSaldiCliFor> lstPatrimonialiDivisa;

            // The rows are loaded straight into RigaSaldiCliFor objects. GeneraPrimaNota reads
            // their CodiceConto, Saldo and Divisa.
            lstPatrimonialiDivisa = db.ExecuteRead<List<RigaSaldiCliFor>>(sbA.ToString() + " UNION " + sbB.ToString(), par);

            return lstPatrimonialiDivisa;
        }

        /// <summary>
        /// Runs inside the posting transaction on the given connection. It marks the closing year's
        /// accounts as closed, possibly closes the whole year, and then marks the opening year as
        /// not temporary.
        /// </summary>
        private void AggiornaFlagEsercizi(DataDB db)
        {
            // This value is read before the update and is used only for the warehouse test below.
            Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.EsercizioChiusura);

            Boolean bIsClosed = false;

            EserciziEngine eserciziEngine = this.CreateEngine<EserciziEngine>("Esercizi");
            EserciziEntity eserciziEntity = eserciziEngine.ExecuteRead<EserciziEntity>(this.Entity.EsercizioChiusura, false);
            eserciziEntity.EntityState = CardEntityState.Modified;
            eserciziEntity.State = EntityState.Modified;

            eserciziEntity.ContabilitaChiusa = true;

            // The whole year is closed when the warehouse is already closed, or when the Magazzino
            // module is not licensed at all.
            if (esercizioCorrente.MagazzinoChiuso == true || !LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                eserciziEntity.EsercizioChiuso = true;
                bIsClosed = true;
            }

            MessageList messageList = eserciziEngine.ExecuteCheckEntity();

            // The update goes ahead when the entity validates or when its messages hold no errors.
            // When there are errors an exception is thrown, so the entries in the same
            // transaction are rolled back as well.
            if (eserciziEntity.IsValidated || (eserciziEntity.IsValidated == false && messageList.HasErrors == false))
            {
                eserciziEngine.ExecuteUpdate(db);
            }
            else
            {
                throw new InvalidOperationException("Impossibile aggiornare i flag sulla maschera Esercizi");
            }

            // The opening year is updated only when the closing year was fully closed here;
            // otherwise it stays temporary.
            if (bIsClosed == true)
            {
                eserciziEngine = this.CreateEngine<EserciziEngine>("Esercizi");
                eserciziEntity = eserciziEngine.ExecuteRead<EserciziEntity>(this.Entity.EsercizioApertura, false);
                eserciziEntity.EntityState = CardEntityState.Modified;
                eserciziEntity.State = EntityState.Modified;
                eserciziEntity.EsercizioTemporaneo = false;

                messageList = eserciziEngine.ExecuteCheckEntity();

                if (eserciziEntity.IsValidated || (eserciziEntity.IsValidated == false && messageList.HasErrors == false))
                {
                    eserciziEngine.ExecuteUpdate(db);
                }
                else
                {
                    throw new InvalidOperationException("Impossibile aggiornare i flag sulla maschera Esercizi");
                }
            }

            this.AddFeedback("Aggiornamento flag su maschera Esercizi ");
        }

    }
}
