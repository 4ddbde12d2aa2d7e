/*
 * Drives a wizard that reads a bank outcome text file, matches each effect number in it to
 * presented bills, groups the matched instalments by bank and distinta, and posts them as unpaid
 * bills with one journal entry per group. ToNextState and ToLastState dispatch on
 * Entity.CurrentState. The Filtri step runs LeggiFile to fill DocumentiDaContabilizzare, Selezione
 * runs PreparaCont to build PrimeNoteDaContabilizzare from it, and Simulazione and ListaControllo
 * run EseguiCont, first as an outcome-only pass and then as the real posting. Each step reads the
 * temp table that the step before left on the entity, so the steps must run in that order.
 * CreaPrimaNotaContabile fills shared amount and count fields that EseguiContabilizzazioneInsoluto
 * then applies to the distinta totals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Wizard engine for the unpaid-bill posting. It overrides the base step hooks
    /// (ControllaSelezionati, ControllaDati, PreparaCont, EseguiCont, Read, ToNextState,
    /// ToLastState) and keeps its working data in temp tables held on the entity. The m-prefixed
    /// counters and flags it uses are base members: this class resets them, fills them per journal
    /// entry and reads them back.
    /// </summary>
    public class ContabilizzazioneInsolutiDaFileEngine : ContabilizzazioneDistinteEffettiBaseEngine
    {
        /// <summary>
        /// The constructor is protected, so the engine cannot be built with new from outside its
        /// own class hierarchy. itemName is passed unchanged to the base engine.
        /// </summary>
        protected ContabilizzazioneInsolutiDaFileEngine(string itemName) : base(itemName){}
        /// <summary>
        /// Typed view of the base mEntity. The C# cast throws InvalidCastException if mEntity holds
        /// any other entity type, so the engine only works with a
        /// ContabilizzazioneInsolutiDaFileEntity.
        /// </summary>
        protected ContabilizzazioneInsolutiDaFileEntity Entity => (ContabilizzazioneInsolutiDaFileEntity)mEntity;

        /// <summary>
        /// Checks the file-driven selection for merged distinte that contain repeated customer
        /// instalments. It runs one read on DocumentiDaContabilizzare and adds at most one warning,
        /// which never blocks the wizard. Only instalments whose bank portfolio account has
        /// GeneraScadenze set are considered.
        /// </summary>
        protected override void ControllaSelezionati(MessageList messageList)
        {
            var db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            // Groups the selected instalments of merged distinte by customer, due date, partita
            // and distinta. The descending sort with TOP 1 keeps only the largest group, so at
            // most one warning is raised even if several groups repeat.
            sb.Append("SELECT TOP 1 COUNT(*) AS C, A.RagioneSociale, T.DataScadenza, S.Partita, T.NumeroDistinta ");
            // DocumentiDaContabilizzare is the temp table filled by LeggiFile, so this check only
            // sees instalments matched from the file.
            sb.AppendFormat("FROM {0} AS T ", Entity.DocumentiDaContabilizzare.TableName);
            // The inner joins drop instalments with no company bank, no portfolio account in the
            // chart of accounts or no matching COGScadenze rata. The left join on STDAnagrafiche
            // keeps instalments without a registry entry, and for them RagioneSociale is NULL.
            sb.Append("INNER JOIN STDBancheDitta BD on T.IdBancaDitta = BD.IdBanca ");
            sb.Append("INNER JOIN STDPianoDeiConti PDC on BD.CodContoPortafoglio = pdc.CodConto ");
            sb.Append("INNER JOIN COGScadenze S ON S.IdScadenza = T.IdScadenza AND  S.NrRata =  T.NrRata ");
            sb.Append("LEFT JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
            sb.Append("WHERE PDC.GeneraScadenze = 1 ");
            sb.Append("AND T.DistintaAccorpata = 1 ");
            sb.Append("GROUP BY A.RagioneSociale, T.DataScadenza, S.Partita, T.NumeroDistinta ");
            sb.Append("ORDER BY C DESC ");

            DataTable table = new DataTable();
            db.ExecuteRead(table, sb.ToString());

            // No row comes back when no merged distinta with a generating portfolio account is
            // selected. In that case no warning is raised.
            if (table.Rows.Count > 0)
            {
                // A count of 1 means every group is unique. Only a count of 2 or more shows that
                // the same customer, due date, partita and distinta appear more than once.
                if (DataTableHelper.GetField<int>(table.Rows[0], "C") > 1)
                {
                    // The placeholder order differs from the argument order: {3} is the formatted
                    // due date and {2} is the partita.
                    messageList.Add(new MessageItem("Per la distinta {0} sono state selezionate più scadenze del cliente {1} con stessa data scadenza {3} e stessa partita {2}",
                                                    -1, MessageType.Warning, table.Rows[0].Field<string>("NumeroDistinta").ToString(), table.Rows[0].Field<string>("RagioneSociale"), table.Rows[0].Field<string>("Partita"),
                        table.Rows[0].Field<DateTime>("DataScadenza").ToString(Common.CurrentUserContext.Data(UserContext.Current))));
                }
            }
        }
        /// <summary>
        /// Builds and checks one journal entry per row of PrimeNoteDaContabilizzare, updates the
        /// matching distinta totals and either records the outcome (listaControllo true) or writes
        /// everything to the database. Successful rows go to tblContabilizzate. Rows rejected by
        /// the entry check or by the distinta check go to tblEsitoNegativo as a master row plus one
        /// slave row per message.
        /// </summary>
        private void EseguiContabilizzazioneInsoluto(TempTable tblContabilizzate, TempTable1N tblEsitoNegativo, bool listaControllo)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tablePrimeNoteDaTrattare = new DataTable();
            // PrimeNoteDaContabilizzare is the grouped table built by PreparaCont. Each of its
            // rows stands for one bank, distinta, bill state, presentation type and Infragruppo
            // group.
            db.ExecuteRead(tablePrimeNoteDaTrattare, "SELECT * FROM " + Entity.PrimeNoteDaContabilizzare.TableName);
            // With no grouped rows the method returns at once, and both outcome tables stay empty.
            if (tablePrimeNoteDaTrattare.Rows.Count == 0)
                return;

            // Holds the IdPrimaNota of the journal entry last written in this loop. It starts at 0
            // and is only changed after a successful write in posting mode.
            int primaNotaContabileTrattata = 0;
            foreach (DataRow row in tablePrimeNoteDaTrattare.Rows)
            {
                DataTable scadenzeSelezionate = new DataTable();
                // The five values identify the group of this row. sqlScadenzeSelezionate uses them
                // to read the instalments behind it, and the same parameters are used again for
                // the temp-table copy further down.
                DataParameters parDistinta = new DataParameters {
                    new DataParameter("@idBanca", DataType.Int, DataTableHelper.GetField<int>(row, "IdBanca")),
                    new DataParameter("@tipoPresentazione", DataType.Int, DataTableHelper.GetField<short>(row, "TipoPresentazione")),
                    new DataParameter("@statoDistinta", DataType.Int, DataTableHelper.GetField<short>(row, "StatoDistinta")),
                    new DataParameter("@idDistinta", DataType.Int, DataTableHelper.GetField<int>(row, "IdDistinta")),
                    new DataParameter("@statoEffetto", DataType.Int, DataTableHelper.GetField<short>(row, "StatoEffetto")) };
                // The plain (non-temporary) form of the selection is read into a DataTable and
                // passed to CreaPrimaNotaContabile, which walks it instalment by instalment.
                db.ExecuteRead(scadenzeSelezionate, sqlScadenzeSelezionate(row, false),
                                      parDistinta);

                // CreateEngine is called again for every grouped row, and the entry is obtained
                // from that engine. ExecuteCheckEntity and ExecuteUpdate later work on the same
                // engine.
                PrimaNotaEngine engine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
                PrimaNotaContabileEntity primaNotaContabile = engine.ExecuteRead<PrimaNotaContabileEntity>();
                DistinteEffettiEngine distintaEngine = CreateEngine<DistinteEffettiEngine>("DistintaEffetti");
                // The distinta is loaded by the IdDistinta of the grouped row. Its totals are
                // changed below, and it is saved only in posting mode.
                DistinteEffettiEntity distinta = distintaEngine.ExecuteRead<DistinteEffettiEntity>(DataTableHelper.GetField<int>(row, "IdDistinta"), false);
                // In the control list, warnings are never switched off and nothing is written:
                // only the outcome table is filled. When posting, warnings are switched off unless
                // the user made them blocking.
                if (listaControllo)
                {
                    primaNotaContabile.WarningOff = false;
                    distinta.WarningOff = false;
                }
                else
                {
                    primaNotaContabile.WarningOff = !Entity.WarningBloccanti;
                    distinta.WarningOff = !Entity.WarningBloccanti;
                }
                // This list is replaced by the result of ExecuteCheckEntity two lines below. From
                // then on the closed-VAT and unpaid checks append to it.
                MessageList messageList = new MessageList();
                // Fills the entry's header and rows. It also sets the m-counters that the distinta
                // update reads, so it has to run before those lines.
                CreaPrimaNotaContabile(primaNotaContabile, scadenzeSelezionate, row, distinta);
                // The check runs on the fully built entry. Its messages, together with the checks
                // that follow, decide whether this row is rejected.
                messageList = engine.ExecuteCheckEntity();
                // This is the same selection as scadenzeSelezionate, but materialised as a temp
                // table. The checks and the UPDATE in AggiornaStatoEffetto join against it.
                TempTable tableScadenzeSelezionate = CreateTempTable<RigaTemporaneoDistinteEffettiDaContabilizzare>("Selezionati", sqlScadenzeSelezionate(row, true), parDistinta);
                // The closed-VAT check is added only when the user made warnings blocking. The
                // unpaid check on the next line always runs.
                if (Entity.WarningBloccanti)
                    VerificaScadenzeIvaChiusa(tableScadenzeSelezionate.TableName, messageList);
                VerificaScadenzeInsoluti(tableScadenzeSelezionate.TableName, messageList);
                // Both conditions are needed: the entry must pass its own validation and no check
                // may have added an error. Otherwise the row goes to the negative outcome with all
                // collected messages.
                if (primaNotaContabile.IsValidated && messageList.HasErrors == false)
                {
                    // The counters are filled by CreaPrimaNotaContabile. For example, an Emesso
                    // bill of 100.00 and an Insoluto bill of 50.00 add 150.00 to
                    // ImportoEffettiInsolutiVB, remove 100.00 from ImportoEffettiAttesaEsitoVB and
                    // remove 50.00 from ImportoEffettiPagatiVB.
                    distinta.ImportoEffettiInsolutiVB += mImportoEffettiInsolutiVB;
                    distinta.NrEffettiInsoluti += mNrEffettiRichiamatiEsitati;
                    distinta.ImportoEffettiAttesaEsitoVB -= mImportoEffettiAttesaEsitoDaStornareVB;
                    distinta.NrEffettiAttesaEsito -= mNrEffettiAttesaEsitoDaStornare;
                    distinta.ImportoEffettiPagatiVB -= mImportoEffettiIncassatiDaStornareVB;
                    distinta.NrEffettiPagati -= mNrEffettiIncassatiDaStornare;

                    // The distinta becomes Confermata only when no amount is left awaiting an
                    // outcome.
                    if (distinta.ImportoEffettiAttesaEsitoVB == 0)
                        distinta.StatoDistinta = TipologieDistinte.Accettata;

                    // The distinta is marked as modified before it is checked and before any later
                    // ExecuteUpdate.
                    distinta.EntityState = CardEntityState.Modified;    
                    // These messages are used only when the distinta fails its validation. Each
                    // one then becomes a slave row of the negative outcome.
                    MessageList messageConferma = distintaEngine.ExecuteCheckEntity();

                    if (distinta.IsValidated)
                    {
                        // In control-list mode the successful outcome row is recorded with the
                        // built entry, and nothing is written to the database.
                        if (listaControllo)
                            AggiornaEsito(tblContabilizzate, primaNotaContabile, DataTableHelper.GetField<int>(row, "IdDistinta"), distinta.NumeroDistinta, distinta.DataPresentazione, db);
                        else
                        {
                            // The instalment state, the distinta, the journal entry and the
                            // suspended receipt are written in one transaction. Any failure rolls
                            // back this row and rethrows, which stops the loop. Rows already
                            // committed in earlier iterations stay posted.
                            try
                            {
                                db.Open();
                                db.BeginTransaction();

                                // The rows written to the outcome table come from the temp table
                                // built for this grouped row. The state update therefore touches
                                // only those instalments, inside the open transaction.
                                AggiornaStatoEffetto(distinta.TipoPresentazione, tableScadenzeSelezionate.TableName, db);
                                distintaEngine.ExecuteUpdate(db);
                                // When the entry id equals the one recorded after the previous
                                // write, the entry update and its success row are skipped for this
                                // row. The instalments, the distinta and the suspended receipt are
                                // still written.
                                if (primaNotaContabileTrattata != primaNotaContabile.IdPrimaNota) // evito di fare più volte update
                                {
                                    engine.ExecuteUpdate(db);
                                    AggiornaEsito(tblContabilizzate, primaNotaContabile, distinta.IdDistinta, distinta.NumeroDistinta, distinta.DataPresentazione, db);
                                    // Recorded only after the entry has been written, so the
                                    // comparison above refers to the last entry actually saved in
                                    // this loop.
                                    primaNotaContabileTrattata = primaNotaContabile.IdPrimaNota;
                                }
                                // The suspended receipt is generated from the same selection temp
                                // table and with the Insoluto operation type. It is written on the
                                // same db, so it commits or rolls back together with the other
                                // writes.
                                GeneraIncassoInSospensione(tableScadenzeSelezionate.TableName, TipoOperazione.Insoluto, db);

                                db.CommitTransaction();
                            }
                            catch
                            {
                                db.RollbackTransaction();
                                // The bare throw keeps the original exception and stack trace, and
                                // the finally block still closes the connection.
                                throw;
                            }
                            finally
                            {
                                db.Close();
                            }
                        }
                    }
                    else
                    {
                        // A rejected distinta adds one master row keyed by IdDistinta and one
                        // slave row per message. The slave rows link back through the IdDistinta
                        // relation created in EseguiCont.
                        AggiornaEsito(tblEsitoNegativo.Master, primaNotaContabile, DataTableHelper.GetField<int>(row, "IdDistinta"), distinta.NumeroDistinta, distinta.DataPresentazione, db);
                        // Messages keep their text and type, and each is keyed to the same
                        // IdDistinta as the master row.
                        for (int i = 0; i < messageConferma.Count; i++)
                        {
                            AggiornaEsitoNegativoSlave(tblEsitoNegativo.Slave, DataTableHelper.GetField<int>(row, "IdDistinta"), messageConferma[i].Text, messageConferma[i].Type);
                        }
                    }
                }
                else
                {
                    // Reached when the entry is invalid or any check added an error. Every
                    // collected message is listed, warnings included, not only the errors.
                    AggiornaEsito(tblEsitoNegativo.Master, primaNotaContabile, DataTableHelper.GetField<int>(row, "IdDistinta"), distinta.NumeroDistinta, distinta.DataPresentazione, db);
                    for (int i = 0; i < messageList.Count; i++)
                    {
                        AggiornaEsitoNegativoSlave(tblEsitoNegativo.Slave, DataTableHelper.GetField<int>(row, "IdDistinta"), messageList[i].Text, messageList[i].Type);
                    }
                }
            }
        }
        /// <summary>
        /// Fixes the operation type to Insoluto and the last option to false, so this engine always
        /// reads the selection the same way and only chooses between the plain query and the
        /// temp-table form.
        /// </summary>
        private string sqlScadenzeSelezionate(DataRow row, bool temporaneo)
        {
            return sqlScadenzeSelezionate(row, temporaneo, TipoOperazione.Insoluto, false);
        }
        /// <summary>
        /// Sets every instalment listed in the selection temp table to Richiamato in one UPDATE
        /// joined on IdScadenza and NrRata.
        /// </summary>
        private void AggiornaStatoEffetto(TipoAccreditoEffetti tipoPresentazione, string tabellaScadenzeSelezionate, DataDB db)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE COGScadenze ");
            sb.Append("SET StatoEffetto = @StatoEffetto, AnnotazioneModificata = CAST(1 AS BIT) ");
            sb.Append("FROM COGScadenze ");
            // Every instalment in the selection is set to Richiamato and flagged
            // AnnotazioneModificata. It runs on the caller's db, so it is part of the same
            // transaction.
            sb.AppendFormat("INNER JOIN {0} SS ON CogScadenze.IdScadenza = SS.IdScadenza AND CogScadenze.NrRata = SS.NrRata ", tabellaScadenzeSelezionate);
            // The target state is fixed, so it does not depend on the state each instalment had
            // before.
            DataParameters parUpdate = new DataParameters {
                new DataParameter("@StatoEffetto", DataType.Int, StatoEffetto.Richiamato) };

             
            db.ExecuteCommand(sb.ToString(), parUpdate);

        }
        /// <summary>
        /// Fills primaNota for one grouped row. It writes the header first and then, for each
        /// instalment, an optional bank row, withholding rows, portfolio closings when the account
        /// generates instalments, and a customer opening row. Fee rows are added at the end. The
        /// amount and count fields it resets and accumulates are read by the caller right after it
        /// returns.
        /// </summary>
        private void CreaPrimaNotaContabile(PrimaNotaContabileEntity primaNota, DataTable dtScadenzeSelected, DataRow rowTestaPrimaNota, DistinteEffettiEntity distinta)
        {
            // The account variables start from empty values. When the distinta comes from
            // DocFinance, GetDatiBanca is never called, and the effect, receipt and fee accounts
            // keep these defaults.
            DataDB db = DataDBFactory.DBCreate();
            string contoPortafoglio = string.Empty;
            bool contoPortafoglioGeneraScadenze = false;
            bool contoPortafoglioGeneraCdc = false;
            bool contoPortafoglioGeneraCom = false;
            SezioneBilancio contoPortafoglioSezioneBilancio = SezioneBilancio.Nessuno;
            string contoPortafoglioModelloRiparto = string.Empty;
            DateTime contoPortafoglioDataBlocco = DBHelper.NullDateValue;

            string contoEffetti = string.Empty;
            bool contoEffettiGeneraCdc = false;
            bool contoEffettiGeneraCom = false;
            SezioneBilancio contoEffettiSezioneBilancio = SezioneBilancio.Nessuno;
            string contoEffettiModelloRiparto = string.Empty;
            DateTime contoEffettiDataBlocco = DBHelper.NullDateValue;

            string contoIncasso = string.Empty;
            bool contoIncassoGeneraCdc = false;
            bool contoIncassoGeneraCom = false;
            SezioneBilancio contoIncassoSezioneBilancio = SezioneBilancio.Nessuno;
            string contoIncassoModelloRiparto = string.Empty;
            DateTime contoIncassoDataBlocco = DBHelper.NullDateValue;

            string contoBancaPerSpese = string.Empty;
            bool contoBancaPerSpeseGeneraCdc = false;
            bool contoBancaPerSpeseGeneraCom = false;
            SezioneBilancio contoBancaPerSpeseSezioneBilancio = SezioneBilancio.Nessuno;
            string contoBancaPerSpeseModelloRiparto = string.Empty;          
            DateTime contoBancaPerSpeseDataBlocco = DBHelper.NullDateValue;

            // While true, the account lookup and bank-row block runs for the next instalment. It
            // becomes false after the first instalment unless DividiRigheEsitazioneEffetti is set.
            bool totaleDocRicalcola = true;
            int bancaDitta = 0;
            // These three values and codContoClienteCorrente remember the last counted instalment
            // of a merged distinta. Their zero and empty starting values make the first instalment
            // always count.
            int idAnagraficaCorrente = 0;
            int idBancaClienteCorrente = 0;
            string codContoClienteCorrente = string.Empty;
            DateTime dataScadenzaEffettoCorrente = DBHelper.NullDateValue;
            string numeroDistinta = string.Empty;
            // All shared counters are cleared at the start, so each call holds only the totals of
            // its own group. mConsentiSpese also starts false, so fees are written only if a bank
            // lookup enables them.
            mConsentiSpese = false;
            mImportoEffettiInsolutiVB = 0;
            mImportoEffettiAttesaEsitoDaStornareVB = 0;
            mImportoEffettiIncassatiDaStornareVB = 0;
            mNrEffettiAttesaEsitoDaStornare = 0;
            mNrEffettiRichiamatiEsitati = 0;
            mNrEffettiIncassatiDaStornare = 0;
            // ImportoVB of the grouped row is the sum of its instalments' open balances, and it is
            // used for the single bank row when rows are not split.
            decimal importoTotale = DataTableHelper.GetField<decimal>(rowTestaPrimaNota, "ImportoVB");
            CreaTestaPrimaNota(importoTotale, primaNota, rowTestaPrimaNota, "DFPN");

            // Replaced on every pass of the loop by the open instalment matching the current
            // IdScadenza and NrRata.
            RigaScadenza scadenza = new RigaScadenza();
            foreach (DataRow rowScadenza in dtScadenzeSelected.Rows)
            {
                // ReadAperture loads the openings for this instalment, and Find keeps the one
                // whose IdScadenza and rata match the current row. Its StatoEffetto, customer,
                // bank and due date drive the rest of the pass.
                scadenza = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").ReadAperture(DataTableHelper.GetField<int>(rowScadenza, "IdScadenza"), DataTableHelper.GetField<short>(rowScadenza, "NrRata")).Aperture.Find((a) => { return a.IdScadenza == DataTableHelper.GetField<int>(rowScadenza, "IdScadenza") && a.NumeroRata == DataTableHelper.GetField<short>(rowScadenza, "NrRata"); });

                // Without DividiRigheEsitazioneEffetti, this block runs only for the first bill:
                // one bank row for the full importoTotale. With it, the accounts are re-read for
                // every bill, so each bill's StatoEffetto chooses its own account and gets a bank
                // row of its own ImportoDareVB.
                if (totaleDocRicalcola)
                {
                    // In this mode the block runs only for the first instalment, when the counters
                    // are still zero from the reset at the start of the method.
                    if (!Entity.ParametriAziendaEDI.DividiRigheEsitazioneEffetti)
                    {
                        mImportoEffettiInsolutiVB = 0;
                        mImportoEffettiAttesaEsitoDaStornareVB = 0;
                        mImportoEffettiIncassatiDaStornareVB = 0;
                        mNrEffettiAttesaEsitoDaStornare = 0;
                        mNrEffettiRichiamatiEsitati = 0;
                        mNrEffettiIncassatiDaStornare = 0;
                    }
                    numeroDistinta = distinta.NumeroDistinta;
                    bancaDitta = distinta.BancaDitta;

                    // GetDatiContoTransitorio fills only the portfolio account. The fee account
                    // keeps its empty initial value, and mConsentiSpese is not assigned in this
                    // branch.
                    if (distinta.DaDocFinance)
                    {
                        // For DocFinance distinte only the transit account is read, and
                        // mConsentiSpese keeps its last value.
                        GetDatiContoTransitorio(
                            out contoPortafoglio,
                            out contoPortafoglioGeneraScadenze,
                            out contoPortafoglioGeneraCdc,
                            out contoPortafoglioGeneraCom,
                            out contoPortafoglioSezioneBilancio,
                            out contoPortafoglioModelloRiparto);
                    }
                    else
                    {
                        // The current instalment's StatoEffetto decides which account becomes the
                        // portfolio account here, so with split rows two instalments of the same
                        // group can post to different accounts.
                        GetDatiBanca(
                            distinta.BancaDitta, 
                            distinta.TipoPresentazione,
                            distinta.StatoDistinta, 
                            scadenza.StatoEffetto,
                            out contoPortafoglio, 
                            out contoPortafoglioGeneraScadenze, 
                            out contoPortafoglioGeneraCdc, 
                            out contoPortafoglioGeneraCom,
                            out contoPortafoglioSezioneBilancio, 
                            out contoPortafoglioModelloRiparto, 
                            out contoPortafoglioDataBlocco,
                            out contoEffetti, 
                            out contoEffettiGeneraCdc, 
                            out contoEffettiGeneraCom, 
                            out contoEffettiSezioneBilancio,
                            out contoEffettiModelloRiparto, 
                            out contoEffettiDataBlocco, 
                            out contoIncasso, 
                            out contoIncassoGeneraCdc, 
                            out contoIncassoGeneraCom,
                            out contoIncassoSezioneBilancio, 
                            out contoIncassoModelloRiparto, 
                            out contoIncassoDataBlocco,
                            out contoBancaPerSpese, 
                            out contoBancaPerSpeseGeneraCdc, 
                            out contoBancaPerSpeseGeneraCom, 
                            out contoBancaPerSpeseSezioneBilancio, 
                            out contoBancaPerSpeseModelloRiparto, 
                            out contoBancaPerSpeseDataBlocco);
                    }

                    // When the portfolio account generates instalments, no bank row is written
                    // here. Instead, each instalment gets closing rows through
                    // CreaRigheChiusuraPortafoglioClienti further down.
                    if (!contoPortafoglioGeneraScadenze)
                    {
                        if (Entity.ParametriAziendaEDI.DividiRigheEsitazioneEffetti)
                        {
                            // For example, instalments of 60.00 and 40.00 in one group give two
                            // bank rows, of 60.00 and 40.00, when rows are split, and one row of
                            // 100.00 otherwise.
                            CreaRigaBanca(primaNota, rowTestaPrimaNota, contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
                                contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, contoPortafoglioDataBlocco, 0, scadenza.ImportoDareVB);
                        }
                        else
                        {
                            CreaRigaBanca(primaNota, rowTestaPrimaNota, contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom,
                                contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto, contoPortafoglioDataBlocco, 0, importoTotale);
                        }

                    }

                    if (!Entity.ParametriAziendaEDI.DividiRigheEsitazioneEffetti)
                        totaleDocRicalcola = false;
                }
                // This runs for every instalment in both modes, so after the loop it equals the
                // sum of ImportoVB over the whole selection.
                mImportoEffettiInsolutiVB += DataTableHelper.GetField<decimal>(rowScadenza, "ImportoVB");
                // Withholding rows are added for each instalment from its own IRPEF amounts.
                ImpostaRigheRitenutaAccontoAttiva(primaNota, DataTableHelper.GetField<decimal>(rowScadenza, "ImportoIrpef"), DataTableHelper.GetField<decimal>(rowScadenza, "ImportoIrpefVB"), true);

                // Amounts of Presentato bills are taken off the distinta's awaiting-outcome total,
                // and amounts of Insoluto bills off its paid total (see
                // EseguiContabilizzazioneInsoluto).
                if (DataTableHelper.GetField<StatoEffetto>(rowScadenza, "StatoEffetto") == StatoEffetto.Emesso)
                {
                    // Only Emesso and Insoluto states feed the two storno totals. Instalments in
                    // any other state change neither of them.
                    mImportoEffettiAttesaEsitoDaStornareVB += DataTableHelper.GetField<decimal>(rowScadenza, "ImportoVB");  
                }
                else if(DataTableHelper.GetField<StatoEffetto>(rowScadenza, "StatoEffetto") == StatoEffetto.Insoluto)
                {
                    mImportoEffettiIncassatiDaStornareVB += DataTableHelper.GetField<decimal>(rowScadenza, "ImportoVB");
                }
                // For a distinta that is not merged, every instalment is counted once.
                if (distinta.DistintaAccorpata)
                {
                    // For a merged distinta, a bill is counted only when customer, customer bank,
                    // due date or account differs from the previous row. Only consecutive rows are
                    // compared: rows A, A, B count 2, while A, B, A count 3.
                    if (scadenza.IdAnagrafica != idAnagraficaCorrente || scadenza.BancaCliente != idBancaClienteCorrente || scadenza.DataScadenza != dataScadenzaEffettoCorrente || DataTableHelper.GetField<string>(rowScadenza, "CodConto") != codContoClienteCorrente)
                    {
                        // AggiornaNrEffettiRichiamoInsoluto updates the effect counters according
                        // to the instalment's state. The current-key values are then moved forward
                        // so the next row is compared with this one.
                        AggiornaNrEffettiRichiamoInsoluto(DataTableHelper.GetField<StatoEffetto>(rowScadenza, "StatoEffetto"));
                        idAnagraficaCorrente = scadenza.IdAnagrafica;
                        idBancaClienteCorrente = scadenza.BancaCliente;
                        dataScadenzaEffettoCorrente = scadenza.DataScadenza;
                        codContoClienteCorrente = DataTableHelper.GetField<string>(rowScadenza, "CodConto");
                    }
                }
                else
                {
                    AggiornaNrEffettiRichiamoInsoluto(DataTableHelper.GetField<StatoEffetto>(rowScadenza, "StatoEffetto"));
                }
                
                // Closing rows are added for each instalment in this case, using the account
                // chosen by the last lookup.
                if (contoPortafoglioGeneraScadenze)
                {
                    CreaRigheChiusuraPortafoglioClienti(primaNota, scadenza.IdDistinta, scadenza.IdAnagrafica, scadenza.Partita,
                        contoPortafoglio, contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom, contoPortafoglioSezioneBilancio, contoPortafoglioModelloRiparto);
                }
               

                // The customer opening row is written for every instalment whatever the account
                // setup, using the CodConto of the selection row and the company bank of the
                // distinta.
                CreaRigaClienteApertura(primaNota, scadenza, bancaDitta, numeroDistinta, (string)rowScadenza["CodConto"], TipoOperazione.Insoluto, TipoAccreditoEffetti.Nessuno);
            }
            // Fee rows are written only when the last GetDatiBanca call found a valid bank and the
            // grouped Spese is not zero. They use the fee account from that call.
            if (mConsentiSpese && DataTableHelper.GetField<decimal>(rowTestaPrimaNota, "Spese") != 0)
            {
                // The fee expense row and the matching bank row are written as a pair, from the
                // Spese and CodContoSpese of the grouped row.
                CreaRigaSpeseBancarieSpese(primaNota, rowTestaPrimaNota);
                CreaRigaSpeseBancarieBanca(primaNota, rowTestaPrimaNota, contoBancaPerSpese, contoBancaPerSpeseGeneraCdc, contoBancaPerSpeseGeneraCom, contoBancaPerSpeseSezioneBilancio, contoBancaPerSpeseModelloRiparto, contoBancaPerSpeseDataBlocco);
            }
            // This runs after every row has been added, so it sees the complete entry.
            primaNota.VerificaPresenzaRigheInfragruppo();
        }
        /// <summary>
        /// Closes the customer portfolio for one instalment. It reads at most one COGScadenze rata
        /// with TipoRata 0 for the given distinta, customer and partita, adds a journal row for its
        /// ImportoDare, and links that row to a new or an existing instalment.
        /// </summary>
        private void CreaRigheChiusuraPortafoglioClienti(PrimaNotaContabileEntity primaNota, int idDistinta, int idAnagrafica, string partita, string contoPortafoglio,
                                                                bool contoPortafoglioGeneraCdc, bool contoPortafoglioGeneraCom, SezioneBilancio contoPortafoglioSezioneBilancio, string contoPortafoglioModelloRiparto)
        {
            DataDB db = DataDBFactory.DBCreate();
            // idDistinta and idAnagrafica are integers formatted into the text, while the partita
            // is passed as a parameter. The filter on D.IdDistinta in the WHERE also drops
            // instalments that have no matching distinta.
            var query = string.Format(@"SELECT TOP 1 S.*
                            FROM COGscadenze S
                            LEFT JOIN COGDistinte D ON D.idPrimanota = S.Iddoc 
                            WHERE S.tiporata = 0  AND D.IdDistinta = {0} 
                            AND IdAnagrafica = {1} AND Partita = @Partita ", idDistinta, idAnagrafica);
            // TOP 1 limits the loop to zero or one pass. When no rata matches, no closing row is
            // added.
            foreach (var scad in db.ExecuteRead<List<RigaScadenza>>(query, new DataParameter("@Partita", DataType.String, partita)))
            {
                // The row is created through the entry's row collection, so it belongs to
                // primaNota before it is filled.
                var riga = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
                // The closing row takes ImportoDare of the found rata and the customer from that
                // rata, not from the caller.
                CreaRigaChiusuraPortafoglioCliente(riga, primaNota, scad.ImportoDare, scad.IdAnagrafica, contoPortafoglio,
                    contoPortafoglioGeneraCdc, contoPortafoglioGeneraCom, contoPortafoglioSezioneBilancio,  contoPortafoglioModelloRiparto);
                // If the instalment has no open counterpart, a new opening instalment is created.
                // Otherwise the row closes the existing one for ImportoDare.
                if(scad.IdScadenza > 0)
                {
                    // Only the first opening returned by ReadAperture is used.
                    var scadAperture = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").ReadAperture(scad.IdScadenza, scad.NumeroRata).Aperture.FirstOrDefault();
                    if (scadAperture == null)
                        CreaScadenzaApertura(primaNota, riga, scad.BancaDitta, scad.NumeroRata);
                    else
                        CreaScadenzaChiusura(scad.ImportoDare, scadAperture, primaNota, riga);
                }
            }
        }
        /// <summary>
        /// Adds an Added opening instalment to primaNota.ScadenzeApertura for a journal row that
        /// has no open counterpart. The row's amounts must already be set, because they are copied
        /// into the instalment.
        /// </summary>
        private void CreaScadenzaApertura(PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile, int bancaDitta, short nrRata)
        {
            rigaContabile.TipoScadenzaCollegata = TipoRata.Apertura;
            RigaScadenza scadenzaApertura = new RigaScadenza();
            scadenzaApertura.State = EntityState.Added;
            scadenzaApertura.TipoRata = TipoRata.Apertura;
            // The numeric TipologiaPagamento is set as it stands, and IdDistinta 0 leaves the new
            // instalment outside any distinta.
            scadenzaApertura.TipologiaPagamento = 5;
            scadenzaApertura.BancaDitta = bancaDitta;
            // The instalment and the row are paired through a negative id built from the row id.
            // For example, IdRiga 7 gives IdScadenza -7 on both the instalment and the row.
            scadenzaApertura.IdScadenza = -rigaContabile.IdRiga;
            scadenzaApertura.IdRiga = rigaContabile.IdRiga;
            scadenzaApertura.NumeroRata = nrRata;
            scadenzaApertura.TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva;
            scadenzaApertura.IdDocumento = rigaContabile.IdPrimaNota;
            scadenzaApertura.DataDocumento = primaNota.DataDocumento;
            // The new instalment falls due on the document date of the journal entry.
            scadenzaApertura.DataScadenza = primaNota.DataDocumento;
            scadenzaApertura.IdDistinta = 0;
            scadenzaApertura.Partita = primaNota.Partita;
            // The currency is the user's base currency, matching the VB amounts copied below.
            scadenzaApertura.Divisa = Common.CurrentUserContext.DivisaBase(UserContext.Current);
            scadenzaApertura.ImportoDare = rigaContabile.ImportoDare;
            scadenzaApertura.ImportoDareVB = rigaContabile.ImportoDareVB;
            primaNota.ScadenzeApertura.Add(scadenzaApertura);
            rigaContabile.IdScadenza = -rigaContabile.IdRiga;
        }

        /// <summary>
        /// Returns the account data for one company bank and bill state through out parameters.
        /// Only the portfolio and fee accounts are ever filled: the effect and receipt accounts are
        /// always returned empty. It also sets the shared mConsentiSpese that decides whether
        /// CreaPrimaNotaContabile writes fee rows.
        /// </summary>
        private void GetDatiBanca(int idBanca, TipoAccreditoEffetti tipoAccreditoDistinta, TipologieDistinte statoDistinta, StatoEffetto statoEffetto, out string contoPortafoglio, out bool contoPortafoglioGeneraScadenze, out bool contoPortafoglioGeneraCdc, out bool contoPortafoglioGeneraCom, out SezioneBilancio contoPortafoglioSezioneBilancio, 
            out string contoPortafoglioModelloRiparto, out DateTime contoPortafoglioDataBlocco, 
            out string contoEffetti, out bool contoEffettiGeneraCdc, out bool contoEffettiGeneraCom, out SezioneBilancio contoEffettiSezioneBilancio, out string contoEffettiModelloRiparto, out DateTime contoEffettiDataBlocco, 
            out string contoIncasso, out bool contoIncassoGeneraCdc, out bool contoIncassoGeneraCom, out SezioneBilancio contoIncassoSezioneBilancio, out string contoIncassoModelloRiparto, out DateTime contoIncassoDataBlocco, 
            out string contoBancaPerSpese, out bool contoBancaPerSpeseGeneraCdc, out bool contoBancaPerSpeseGeneraCom, out SezioneBilancio contoBancaPerSpeseSezioneBilancio, out string contoBancaPerSpeseModelloRiparto, out DateTime contoBancaPerSpeseDataBlocco)
        {
            // The bank is looked up by id through AlbeTorCommon with AlbeTor, and everything below
            // depends on IsValid.
            var banchaDitta = AlbeTorCommon.GetBancheDitta(AlbeTor, idBanca);
            if (banchaDitta.IsValid)
            {

                // A Presentato bill is posted on the bank's portfolio account. Any other state
                // uses the bank's ledger account with GeneraScadenze forced to false, so those
                // bills always get a bank row rather than portfolio closings.
                if (statoEffetto == StatoEffetto.Emesso)
                {
                    // All portfolio attributes come from the bank's portfolio account, including
                    // its own GeneraScadenze flag.
                    contoPortafoglio = banchaDitta.CodiceContoPortafoglio;
                    contoPortafoglioGeneraScadenze = banchaDitta.ContoPortafoglioGeneraScadenze;
                    contoPortafoglioGeneraCdc = banchaDitta.ContoPortafoglioGeneraCdc;
                    contoPortafoglioGeneraCom = banchaDitta.ContoPortafoglioGeneraCom;
                    contoPortafoglioSezioneBilancio = banchaDitta.ContoPortafoglioSezioneBilancio;
                    contoPortafoglioModelloRiparto = banchaDitta.ContoPortafoglioModelloRiparto;
                    contoPortafoglioDataBlocco = banchaDitta.ContoportafoglioDataBlocco;

                }

                else
                {
                    contoPortafoglio = banchaDitta.CodiceContoContabile;
                    contoPortafoglioGeneraScadenze = false;
                    contoPortafoglioGeneraCdc = banchaDitta.ContoContabileGeneraCdc;
                    contoPortafoglioGeneraCom = banchaDitta.ContoContabileGeneraCom;
                    contoPortafoglioSezioneBilancio = banchaDitta.ContoContabileSezioneBilancio;
                    contoPortafoglioModelloRiparto = banchaDitta.ContoContabileModelloRiparto;
                    contoPortafoglioDataBlocco = banchaDitta.ContoContabileDataBlocco;
                }


                //Conto Effetti
                contoEffetti = string.Empty;
                contoEffettiGeneraCdc = false;
                contoEffettiGeneraCom = false;
                contoEffettiSezioneBilancio = SezioneBilancio.Nessuno;
                contoEffettiModelloRiparto = string.Empty;
                contoEffettiDataBlocco = DBHelper.NullDateValue;


                //Conto Incasso
                contoIncasso = string.Empty;
                contoIncassoGeneraCdc = false;
                contoIncassoGeneraCom = false;
                contoIncassoSezioneBilancio = SezioneBilancio.Nessuno;
                contoIncassoModelloRiparto = string.Empty;
                contoIncassoDataBlocco = DBHelper.NullDateValue;

                //verifica per il conto spese

                mConsentiSpese = true;
                contoBancaPerSpese = banchaDitta.CodiceContoContabile;
                contoBancaPerSpeseGeneraCdc = banchaDitta.ContoContabileGeneraCdc;
                contoBancaPerSpeseGeneraCom = banchaDitta.ContoContabileGeneraCom;
                contoBancaPerSpeseSezioneBilancio = banchaDitta.ContoContabileSezioneBilancio;
                contoBancaPerSpeseModelloRiparto = banchaDitta.ContoContabileModelloRiparto;
                contoBancaPerSpeseDataBlocco = banchaDitta.ContoContabileDataBlocco;


            }

            else
            {
                // With an unknown bank every output is empty and fees are disabled. The caller
                // then goes on with an empty portfolio account and GeneraScadenze false, which
                // leads to its bank-row branch.
                contoPortafoglio = string.Empty;
                contoPortafoglioGeneraScadenze = false;
                contoPortafoglioGeneraCdc = false;
                contoPortafoglioGeneraCom = false;
                contoPortafoglioSezioneBilancio = SezioneBilancio.Nessuno;
                contoPortafoglioModelloRiparto = string.Empty;
                contoPortafoglioDataBlocco = DBHelper.NullDateValue;

                mConsentiSpese = false;
                contoEffetti = string.Empty;
                contoEffettiGeneraCdc = false;
                contoEffettiGeneraCom = false;
                contoEffettiSezioneBilancio = SezioneBilancio.Nessuno;
                contoEffettiModelloRiparto = string.Empty;
                contoEffettiDataBlocco = DBHelper.NullDateValue;


                contoIncasso = string.Empty;
                contoIncassoGeneraCdc = false;
                contoIncassoGeneraCom = false;
                contoIncassoSezioneBilancio = SezioneBilancio.Nessuno;
                contoIncassoModelloRiparto = string.Empty;
                contoIncassoDataBlocco = DBHelper.NullDateValue;

                contoBancaPerSpese = string.Empty;
                contoBancaPerSpeseGeneraCdc = false;
                contoBancaPerSpeseGeneraCom = false;
                contoBancaPerSpeseSezioneBilancio = SezioneBilancio.Nessuno;
                contoBancaPerSpeseModelloRiparto = string.Empty;
                contoBancaPerSpeseDataBlocco = DBHelper.NullDateValue;

            }
        }

        /// <summary>
        /// Runs the posting or the control list. It recreates both outcome tables, fills them
        /// through EseguiContabilizzazioneInsoluto, refreshes them and returns them in the result.
        /// </summary>
        protected override void EseguiCont(ResultEntity result, bool listaControllo)
        {
            // Result tables from a previous run are dropped, so repeating this step rebuilds them
            // from scratch.
            if (Entity.Contabilizzate != null)
                DropTempTable(Entity.Contabilizzate);
            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

            // Links master and slave rows of the negative outcome by their IdDistinta columns.
            PropertyRelation relazione = new PropertyRelation("IdDistinta", "IdDistinta", DataType.Int);
            // GetSqlPrimeNoteContabilizzate and GetSqlErrori define the table shapes. The tables
            // are then filled row by row by AggiornaEsito and AggiornaEsitoNegativoSlave.
            TempTable tableContabilizzate = CreateTempTable<RigaEsitoPositivoContabilizzazioneEffetti>("Contabilizzate", GetSqlPrimeNoteContabilizzate());
            // Master and errors share the IdDistinta key through this relation. The master uses
            // the same SQL as the successes table, so both lists have the same columns.
            TempTable1N tableEsitoNegativo = CreateTempTable1N<RigaEsitoPositivoContabilizzazioneEffetti, RigaErrori>("EsitoNegativo", GetSqlPrimeNoteContabilizzate(), GetSqlErrori(), relazione);

            // Must run before the two Refresh calls, which load the rows just added into the table
            // objects.
            EseguiContabilizzazioneInsoluto(tableContabilizzate, tableEsitoNegativo, listaControllo);
            Refresh(tableContabilizzate);
            Refresh(tableEsitoNegativo);
            // The successes table is added first and the negative outcome second, and callers
            // receive them in that order.
            result.Data.Add(tableContabilizzate);
            result.Data.Add(tableEsitoNegativo);
        }
        /// <summary>
        /// Adds warnings for each grouped row of PrimeNoteDaContabilizzare: fees without a fee
        /// account, an unknown bank or a bank with no ledger account, and missing registration or
        /// accrual dates.
        /// </summary>
        protected override void ControllaDati(MessageList message)
        {
            DataDB db = DataDBFactory.DBCreate();
            // Reads the grouped table into typed rows. If PreparaCont produced nothing, there is
            // nothing to check.
            var tableSelezionatiList = db.ExecuteRead<List<RigaTemporaneoPNdaContabilizzare>>("SELECT * FROM " + Entity.PrimeNoteDaContabilizzare.TableName);
            if (tableSelezionatiList.Count == 0)
                return;
            foreach (RigaTemporaneoPNdaContabilizzare tableRow in tableSelezionatiList)
            {
                // These checks only add warnings. None of them stops the posting.
                if (tableRow.Spese != 0 && string.IsNullOrWhiteSpace(tableRow.CodContoSpese))
                {
                    message.Add(new MessageItem("La banca {0} ha delle spese ma non ha il codice conto spese",
            -1, MessageType.Warning, tableRow.Banca));
                }
                // The bank lookup is the same one that GetDatiBanca uses later, so a missing
                // ledger account here means the fee row would get an empty account.
                BancaDitta banchaDitta = AlbeTorCommon.GetBancheDitta(AlbeTor, tableRow.IdBanca);
                if (banchaDitta.IsValid)
                {
                   
                    if (string.IsNullOrWhiteSpace(banchaDitta.CodiceContoContabile))
                    {
                        message.Add(new MessageItem("La banca " + tableRow.Banca + " non ha il codice conto contabile",
                            -1, MessageType.Warning));
                    }
                }
                else
                {
                    message.Add(new MessageItem("La banca con ID {0} non è presente nella tabella Banche Ditta",
                        -1, MessageType.Warning, tableRow.IdBanca.ToString()));
                }
                // Both dates come from wizard parameters that are the same on every grouped row,
                // so a missing date repeats the warning once per distinta.
                if (DBHelper.IsNullDate(tableRow.DataRegistrazione))
                    message.Add(new MessageItem("Impostare la data registrazione nella distinta numero {0}", -1, MessageType.Warning, tableRow.NumeroDistinta));

                if (DBHelper.IsNullDate(tableRow.DataCompetenza))
                    message.Add(new MessageItem("Impostare la data competenza nella distinta numero {0}", -1, MessageType.Warning, tableRow.NumeroDistinta));

            }
        }
        /// <summary>
        /// Spese is SUM(SpeseInsoluto) while SpeseInsoluto is also a GROUP BY column, so each
        /// instalment in the group adds the bank fee once. For example, three instalments with a
        /// fee of 5.00 give Spese 15.00. The left joins keep instalments whose bank or fee account
        /// is missing, with NULL in those columns.
        /// </summary>
        private string GetSqlPrimeNoteDaContabilizzare()
        {
            // Builds one row per bank, distinta, bill state, presentation type and Infragruppo
            // flag. Each row becomes one journal entry in EseguiContabilizzazioneInsoluto, and
            // ImportoVB is the total of its instalments. The casts on the parameters and literals
            // fix the column types and widths of the SELECT INTO table.
            return @"SELECT Banca, CAST(@CausaleContabile as VARCHAR(10)) as CodCausale, 
                                CAST(@SezionaleContabile as VARCHAR(10)) as CodSezionale, @DataRegistrazione as DataRegistrazione,
                                @DataDocumento as DataDocumento, @DataCompetenza as DataCompetenza, @DataPresentazione as DataPresentazione, 
                                Cast(@Commento as varchar(50)) as CommentoTesta, Cast('' as varchar(50)) as CommentoRigaBanca, DistintaAccorpata, 
                                STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.SezioneBilancio, 
                                STDPianoDeiConti.CodRipartoAna, STDPianoDeiConti.DataBlocco, Spese = SUM(SpeseInsoluto), CodContoSpese, 
                                Cast(@commentoSpese as varchar(50)) as CommentoSpese, Cast('' as varchar(15)) as NumeroDistinta, 
                                Sum(I.ImportoVB) as ImportoVB, I.StatoEffetto, I.TipoPresentazione, I.StatoDistinta, I.Infragruppo, 
                                STDBancheDitta.Accettazione, STDBancheDitta.IdBanca, I.iddistinta,  I.Presentato  
                                INTO " + TempTablePlaceHolder + @" 
                                FROM " + Entity.DocumentiDaContabilizzare.TableName + @" I
                                LEFT JOIN STDBancheDitta ON I.IdBancaDitta = STDBancheDitta.IdBanca 
                                LEFT JOIN STDPianoDeiConti ON STDBancheDitta.CodContoSpese = STDPianoDeiConti.CodConto 
                                WHERE I.IdScadenza <> 0
                                GROUP BY STDBancheDitta.IdBanca, Banca, STDBancheDitta.Accettazione, STDBancheDitta.SpeseInsoluto, 
                                    STDBancheDitta.CodContoSpese, STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, 
                                    STDPianoDeiConti.SezioneBilancio, STDPianoDeiConti.CodRipartoAna, STDPianoDeiConti.DataBlocco, I.StatoEffetto, I.TipoPresentazione, 
                                    I.StatoDistinta, DistintaAccorpata, I.IdDistinta, I.Infragruppo,  I.Presentato";
        }
        /// <summary>
        /// Rebuilds PrimeNoteDaContabilizzare from DocumentiDaContabilizzare with the wizard's
        /// dates, causale, sezionale and comments as constant columns. When aggiornaEntita is true
        /// it stores the table on the entity, otherwise it only returns it.
        /// </summary>
        protected override void PreparaCont(ResultEntity result, bool aggiornaEntita)
        {
            // The grouping is rebuilt from DocumentiDaContabilizzare each time, so changes to the
            // selection are picked up.
            if (Entity.PrimeNoteDaContabilizzare != null)
                DropTempTable(Entity.PrimeNoteDaContabilizzare);

            // DataPresentazione is always passed as the null date. The comments are passed as text
            // and cut to 50 characters by the casts in the query.
            DataParameters param = new DataParameters {
                new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione),
                new DataParameter("@DataDocumento", DataType.Date, Entity.DataDocumento),
                new DataParameter("@DataCompetenza", DataType.Date, Entity.DataCompetenza),
                new DataParameter("@DataPresentazione", DataType.Date, DBHelper.NullDateValue),
                new DataParameter("@CausaleContabile", DataType.String, Entity.CausaleContabile),
                new DataParameter("@SezionaleContabile", DataType.String, Entity.SezionaleContabile),
                new DataParameter("@WarningBloccanti", DataType.Boolean, Entity.WarningBloccanti),
                new DataParameter("@Commento", DataType.String, new TextItem("Insoluto effetti ", -1).ToString()),
                new DataParameter("@CommentoSpese", DataType.String, new TextItem("Addebito spese insoluto effetti ", -1).ToString())
                };
            // The parameters fill the constant columns of every grouped row, so changing a wizard
            // value needs this step to run again.
            TempTable scadenzeDaEmettere = CreateTempTable<RigaTemporaneoPNdaContabilizzare>("PrimeNoteDaContabilizzare", GetSqlPrimeNoteDaContabilizzare(), param);
            Refresh(scadenzeDaEmettere);
            // When aggiornaEntita is true, the table replaces the one on the entity for the
            // following steps. Otherwise it is only returned for display.
            if (aggiornaEntita)
                Entity.PrimeNoteDaContabilizzare = scadenzeDaEmettere;
            else
                result.Data.Add(scadenzeDaEmettere);
        }
        /// <summary>
        /// WHERE 0 = 1 makes the SELECT INTO create an empty table with the right columns and
        /// types. The rows are added later, one effect at a time, by InserisciScadenzeInTemporaneo
        /// and InserisciScadenzaErrata. The zero casts fix the money and bit column types.
        /// </summary>
        private string GetSqlDocumentiDaContabilizzare()
        {
            return @"SELECT COGScadenzeAperture.IdDistinta, COGScadenzeAperture.DataScadenza, COGScadenzeAperture.IdScadenza, COGScadenzeAperture.NrRata, COGScadenzeAperture.StatoEffetto, 
                                COGScadenzeAperture.IdAnagrafica, COGScadenzeAperture.IdBancaCliente, STDBancheClienti.Descrizione as BancaCliente, Cast(0 as money) AS ImportoVB, 
                                STDBancheDitta.IDBanca AS IDBancaDitta, STDBancheDitta.Descrizione as Banca, STDBancheDitta.Accettazione AS Accettazione, COGDistinte.StatoDistinta, 
                                Cast(0 as money) as CastellettoBanca, Cast(0 as money) as CastellettoLinea, Cast(0 as money) as DisponibileBancaPrinc, Cast(0 as money) as DisponibileLineaCredito, 
                                COGScadenzeAperture.NumeroDocumento AS NumDocEme, COGScadenzeAperture.DataDoc AS DataDocEme, STDAnagrafiche.RagioneSociale as Cliente, COGDistinte.NumeroDistinta, 
                                COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, COGDistinte.DistintaAccorpata, CogPrimeNoteRCont.Codconto, cast(0 as BIT) as Presentato, 0 as Infragruppo, 0 as NrEffetto  
                                INTO " + TempTablePlaceHolder + @" 
                                FROM COGScadenze AS COGScadenzeAperture 
                                INNER JOIN COGPrimeNoteRCont On COGScadenzeAperture.IdScadenza = COGPrimeNoteRCont.IdScadenza       
                                LEFT OUTER JOIN STDAnagrafiche ON COGScadenzeAperture.IdAnagrafica = STDAnagrafiche.IdAnagrafica 
                                LEFT OUTER JOIN COGDistinte ON COGScadenzeAperture.IdDistinta = COGDistinte.IdDistinta 
                                LEFT OUTER JOIN STDBancheDitta ON COGDistinte.IdBancaDitta = STDBancheDitta.IdBanca 
                                LEFT OUTER JOIN STDBancheClienti 
                                    ON COGScadenzeAperture.IdBancaCliente = STDBancheClienti.IdBanca And COGScadenzeAperture.IdAnagrafica = STDBancheClienti.IdAnagrafica           
                                WHERE 0 = 1";
        }
        /// <summary>
        /// Reads the outcome file line by line, collects amount, name and due date from the 14, 30
        /// and 50 records, and resolves each effect on its 51 record. It rebuilds
        /// DocumentiDaContabilizzare and returns it together with the EffettiErrati flag.
        /// </summary>
        private void LeggiFile(ResultEntity result)
        {
            // The flag is cumulative for the whole file. It is only ever set to true and is
            // returned to the caller as "EffettiErrati".
            bool effettiErrati = false;
            // These values carry over from record to record until a new 14 record clears them,
            // which is how a 51 record sees the data of the records before it.
            string tipoRecord = string.Empty;
            string ragSoc = string.Empty;
            decimal importo = 0;
            DateTime dataScadenza = DateTime.MinValue;

            // Any table from an earlier read is dropped before a new empty one is created, so a
            // repeated Filtri step starts from scratch.
            if (Entity.DocumentiDaContabilizzare != null)
                DropTempTable(Entity.DocumentiDaContabilizzare);
            TempTable ScadenzeDaEsitare = CreaTemporaneo();
            // The content is cached on the entity, so the file is read from disk only once across
            // repeated steps.
            if (Entity.ContenutoFile == null)
                Entity.ContenutoFile = File.ReadAllLines(Entity.PercorsoNomeFile);
            foreach (string linea in Entity.ContenutoFile)
            {
                // The record type is taken from characters 1–2 (zero-based), so the first
                // character is skipped. A line shorter than 3 characters makes Substring throw and
                // stops the read. Unrecognised types are ignored.
                tipoRecord = linea.Substring(1, 2);
                switch (tipoRecord)
                {
                    case "14":
                        // The amount field holds 12 digits in hundredths. For example,
                        // "000000012345" becomes 123.45. Starting a new 14 record clears the name
                        // and due date carried from the previous effect.
                        importo = Convert.ToDecimal(linea.Substring(34, 12)) / 100;
                        ragSoc = string.Empty;
                        dataScadenza = DateTime.MinValue;
                        break;
                    case "30":
                        // The name is 60 characters starting at offset 10, trimmed. A line shorter
                        // than 70 characters makes Substring throw.
                        ragSoc = linea.Substring(10, 60).Trim();
                        break;
                    case "50":
                        int anno;
                        int mm;
                        int gg;
                        // The date is stored as day at 56, month at 59 and year at 62. If any part
                        // is not numeric, the record is skipped and dataScadenza keeps its last
                        // value. Numeric but out-of-range parts, such as month 13, make the
                        // DateTime constructor throw.
                        if (!int.TryParse(linea.Substring(62, 4), out anno) ||
                            !int.TryParse(linea.Substring(59, 2), out mm) ||
                            !int.TryParse(linea.Substring(56, 2), out gg))
                            break;
                        dataScadenza = new DateTime(anno, mm, gg);
                        break;
                    case "51":
                        // A 51 record closes an effect. It uses the amount, name and due date
                        // collected from the preceding 14, 30 and 50 records, so record order in
                        // the file matters. A non-numeric number only adds a warning, and the scan
                        // continues.
                        if (Int32.TryParse(linea.Substring(10, 10), out int nrEffetto))
                        {
                            // The flag is passed by reference, so each effect can set it for the
                            // whole file.
                            RecuperaScadenzedaEsitare(nrEffetto, ScadenzeDaEsitare.TableName, result, ragSoc, importo, dataScadenza, ref effettiErrati);
                        }
                        else
                        {
                            result.MessageList.Add(new MessageItem("File in formato non corretto", -1, MessageType.Warning));
                        }
                        break;
                }
            }
            // Refresh loads the rows inserted during the scan into the table object before IsEmpty
            // is tested.
            Refresh(ScadenzeDaEsitare);
            // Error rows live in the same table, so this warning appears only when the file
            // produced neither a matched instalment nor an error row.
            if (ScadenzeDaEsitare.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono documenti idonei all'importazione", -1, MessageType.Warning));
            }
            result.Data.Add(ScadenzeDaEsitare);
            result.Data.Add("EffettiErrati", effettiErrati);
            // The new table becomes the input of PreparaCont and of ControllaSelezionati.
            Entity.DocumentiDaContabilizzare = ScadenzeDaEsitare;
        }
        /// <summary>
        /// Creates the empty DocumentiDaContabilizzare table with the typed row layout and the
        /// column set from GetSqlDocumentiDaContabilizzare.
        /// </summary>
        private TempTable CreaTemporaneo()
        {
            TempTable ScadenzeDaEsitare = CreateTempTable<RigaTemporaneoDistinteEffettiDaContabilizzare>("DocumentiDaContabilizzare", GetSqlDocumentiDaContabilizzare());
            return ScadenzeDaEsitare;
        }
        /// <summary>
        /// Resolves one effect number from the file against COGEffettiPresentati and adds the
        /// matching instalments, or an error row, to the temp table nomeTabella.
        /// </summary>
        private void RecuperaScadenzedaEsitare(int nrEffetto, string nomeTabella, ResultEntity result, string ragSoc, decimal importo, DateTime dataScadenza, ref bool effettiErrati)
        {
            DataDB db = DataDBFactory.DBCreate();
            // Each presented rata recorded under this NrEffetto is one candidate instalment.
            var scadenzeEffetti = db.ExecuteRead<List<RigaEffettiPresentati>>(@"SELECT IdScadenza, NrRata, IdBancaDitta, IdBancaCliente, IdDistinta,DataPresentazione, NrEffetto, Presentato 
                            FROM COGEffettiPresentati WHERE NrEffetto = @NrEffetto", new DataParameter("@NrEffetto", DataType.Int, nrEffetto));
            // Zero matches writes an error row. One match inserts it directly. Several matches are
            // accepted only as a group, through the amount check in
            // CheckEffettiPresentatiDuplicati.
            if (scadenzeEffetti.Count != 0)
            {
                if (scadenzeEffetti.Count > 1)
                {
                    // The check inserts every candidate when the amounts agree, and sets the flag
                    // otherwise.
                    CheckEffettiPresentatiDuplicati(nrEffetto, nomeTabella, importo, scadenzeEffetti, ref effettiErrati);
                    if (effettiErrati)
                    {
                        InserisciScadenzaErrata(nomeTabella, ragSoc, importo, dataScadenza, nrEffetto);
                    }
                }
                else
                {
                    // A single candidate is inserted without comparing its amount to the file
                    // amount.
                    InserisciScadenzeInTemporaneo(scadenzeEffetti[0], nomeTabella);
                }
            }
            else
            {
                // The error row keeps the name, amount and due date from the file, so the user can
                // see which effect was not found.
                InserisciScadenzaErrata(nomeTabella, ragSoc, importo, dataScadenza, nrEffetto);
                effettiErrati = true;
            }
        }
        /// <summary>
        /// Accepts several presented instalments under one NrEffetto only when their total matches
        /// the file amount.
        /// </summary>
        private void CheckEffettiPresentatiDuplicati(int nrEffetto, string nomeTabella, decimal importo, List<RigaEffettiPresentati> scadenzeEffetti, ref bool effettiErrati)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tableChiusureEffetti = new DataTable();
            string sqlChiusure = @"SELECT Sum(CogScadenze.ImportoDareVB) as Importo
                            FROM COGEffettiPresentati 
                            Inner join COGScadenze on COGEffettiPresentati.IdScadenza = COGScadenze.IdScadenza AND COGEffettiPresentati.NrRata = COGScadenze.NrRata
                            WHERE NrEffetto = @NrEffetto";
            // The sum uses ImportoDareVB of each rata, while the row inserted later carries the
            // open balance, debit minus credit.
            db.ExecuteRead(tableChiusureEffetti, sqlChiusure, new DataParameter("@NrEffetto", DataType.Int, nrEffetto));
            // The file amount must equal the exact sum of ImportoDareVB over every instalment
            // sharing this NrEffetto. For example, instalments of 60.00 and 40.00 match a file
            // amount of 100.00, and then both are inserted. Any difference marks the whole effect
            // as wrong and inserts none of them.
            if (tableChiusureEffetti.Rows.Count != 0 && DataTableHelper.GetField<decimal>(tableChiusureEffetti.Rows[0], "Importo") == importo)
            {
                foreach (var scadenza in scadenzeEffetti)
                {
                    InserisciScadenzeInTemporaneo(scadenza, nomeTabella);
                }
            }
            else
            {
                effettiErrati = true;
            }
        }
        /// <summary>
        /// Writes a placeholder row for an effect that could not be matched, using the Cliente
        /// column to show the error text and the customer name from the file.
        /// </summary>
        private void InserisciScadenzaErrata(string nomeTabella, string ragSoc, decimal importo, DateTime dataScadenza, int nrEffetto)
        {
            DataDB db = DataDBFactory.DBCreate();
            // The fixed prefix is followed by the name from the 30 record, which is empty when
            // that record was missing.
            string denominazione = "***ERRORE - Effetto non presente: " + ragSoc;
            // The message is cut to 80 characters, presumably the width of the Cliente column.
            if (denominazione.Length > 80)
                denominazione = denominazione.Substring(0, 80);
            DataParameters param = new DataParameters {
                new DataParameter("@errore", DataType.String, denominazione),
                new DataParameter("@importo", DataType.Int, importo),
                new DataParameter("@dataScadenza", DataType.Date, dataScadenza),
                new DataParameter("@nrEffetto", DataType.Int, nrEffetto)
                };
            // Only Cliente, ImportoVB, DataScadenza and NrEffetto are filled, so IdScadenza is
            // NULL in this row. NULL <> 0 is not true in SQL, so the WHERE I.IdScadenza <> 0
            // filter in GetSqlPrimeNoteDaContabilizzare drops these rows, and error rows never
            // become journal entries.
            string sql = @"INSERT INTO " + nomeTabella + @" (Cliente, ImportoVB, DataScadenza, NrEffetto) 
                            VALUES (@errore, @importo, @dataScadenza, @nrEffetto)";
            // The insert runs outside any transaction, on a new DataDB.
            db.ExecuteCommand(sql, param);
        }
        /// <summary>
        /// Copies one presented instalment into the temp table with its customer, bank, distinta
        /// and account data, and with ImportoVB set to its open balance. No row is inserted when
        /// the state filter rejects the instalment.
        /// </summary>
        private void InserisciScadenzeInTemporaneo(RigaEffettiPresentati riga, string nomeTabella)
        {
            DataDB db = DataDBFactory.DBCreate();
            // The three parameters pin the insert to one rata of one effect. NrEffetto is also
            // written into the row as a constant.
            DataParameters param = new DataParameters {
            new DataParameter("@NrEffetto", DataType.Int, riga.NrEffetto),
            new DataParameter("@IdScadenza", DataType.Int, riga.IdScadenza),
            new DataParameter("@NrRata", DataType.Int, riga.NrRata)
            };
            StringBuilder sql = new StringBuilder();
            // The column list must stay in the same order as the SELECT below, because INSERT ...
            // SELECT matches columns by position.
            sql.AppendFormat(@"INSERT INTO {0} ", nomeTabella);

            sql.Append(@"(IdDistinta, DataScadenza, IdScadenza, NrRata, StatoEffetto, IdAnagrafica, IdBancaCliente, BancaCliente, ImportoVB, ");
            sql.Append(@"IDBancaDitta, Banca, Accettazione, StatoDistinta, CastellettoBanca, CastellettoLinea, DisponibileBancaPrinc, DisponibileLineaCredito, NumDocEme, DataDocEme, Cliente, ");
            sql.Append(@"NumeroDistinta, DataDistinta, TipoPresentazione, DistintaAccorpata, Codconto, Presentato, NrEffetto, Infragruppo) ");
            sql.Append(@"SELECT COGScadenzeAperture.IdDistinta, COGScadenzeAperture.DataScadenza, COGScadenzeAperture.IdScadenza, COGScadenzeAperture.NrRata, ");
            sql.Append(@"COGScadenzeAperture.StatoEffetto, COGScadenzeAperture.IdAnagrafica, COGScadenzeAperture.IdBancaCliente, STDBancheClienti.Descrizione as BancaCliente,");
            // ImportoVB is the open balance of the instalment. A missing debit or credit counts as
            // 0.
            sql.Append(@"((ISNULL(COGScadenzeAperture.ImportoDareVB, 0) - (ISNULL(COGScadenzeAperture.ImportoAvereVB, 0)))) AS ImportoVB,   ");
            sql.Append(@"STDBancheDitta.IDBanca AS IDBancaDitta, STDBancheDitta.Descrizione as Banca, STDBancheDitta.Accettazione AS Accettazione, COGDistinte.StatoDistinta, ");
            sql.Append(@"Cast(0 as money) as CastellettoBanca, Cast(0 as money) as CastellettoLinea, Cast(0 as money) as DisponibileBancaPrinc, Cast(0 as money) as DisponibileLineaCredito, ");
            sql.Append(@"COGScadenzeAperture.NumeroDocumento AS NumDocEme, ");
            sql.Append(@"COGScadenzeAperture.DataDoc AS DataDocEme, ");
            sql.Append(@"STDAnagrafiche.RagioneSociale as Cliente, COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, COGDistinte.DistintaAccorpata, ");
            // Presentato is read from COGEffettiPresentati, which is the only joined table that
            // has it.
            sql.Append(@"CogPrimeNoteRCont.Codconto, Presentato, @NrEffetto as NrEffetto, ");
            // When TipoAnagrafica is 2, the flag is read from STDAnagraficaFornitori, otherwise
            // from STDAnagraficaClienti.
            if (Entity.GestioneInfragruppo())
                sql.Append(@"CASE COGScadenzeAperture.TipoAnagrafica WHEN 2 THEN STDAnagraficaFornitori.Infragruppo ELSE STDAnagraficaClienti.Infragruppo END as Infragruppo ");
            else
                sql.Append(@"0 as Infragruppo ");
            // Although the join to the opening instalment is an outer join, the WHERE on
            // COGScadenzeAperture.IdScadenza drops rows without an instalment, so in practice it
            // behaves like an inner join.
            sql.Append(@"FROM COGEffettiPresentati ");
            sql.Append(@"LEFT OUTER JOIN  COGScadenze AS COGScadenzeAperture ON COGScadenzeAperture.IdScadenza = COGEffettiPresentati.IdScadenza AND COGScadenzeAperture.NrRata = COGEffettiPresentati.NrRata ");
            // The inner join needs a journal row for the instalment. CodConto is taken from it and
            // kept in the GROUP BY, so journal rows with different CodConto values give separate
            // rows.
            sql.Append(@"INNER JOIN COGPrimeNoteRCont On COGScadenzeAperture.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
            // The LEFT JOIN to COGScadenzeChiusure can return several rows for one opening
            // instalment. The GROUP BY below collapses them back to one row per instalment, so the
            // join never multiplies ImportoVB.
            sql.Append(@"LEFT OUTER JOIN COGScadenze AS COGScadenzeChiusure ON ((COGScadenzeChiusure.TipoRata = 1 AND COGScadenzeChiusure.TipoAnagrafica = 1 ");
            sql.Append(@"AND COGScadenzeAperture.IdScadenza = COGScadenzeChiusure.LinkApertura AND COGScadenzeAperture.NrRata  = COGScadenzeChiusure.RataApertura) ");
            sql.Append(@"AND (COGScadenzeChiusure.IDDistinta IS NULL OR COGScadenzeChiusure.IDDistinta <> COGScadenzeAperture.IDDistinta)) ");
            // These joins only add descriptions and distinta data. Missing matches leave those
            // columns NULL.
            sql.Append(@"LEFT OUTER JOIN STDAnagrafiche ON COGScadenzeAperture.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            sql.Append(@"LEFT OUTER JOIN COGDistinte ON COGScadenzeAperture.IdDistinta = COGDistinte.IdDistinta ");
            sql.Append(@"LEFT OUTER JOIN STDBancheDitta ON COGDistinte.IdBancaDitta = STDBancheDitta.IdBanca ");
            sql.Append(@"LEFT OUTER JOIN STDBancheClienti ON COGScadenzeAperture.IdBancaCliente = STDBancheClienti.IdBanca And COGScadenzeAperture.IdAnagrafica = STDBancheClienti.IdAnagrafica ");
            if (Entity.GestioneInfragruppo())
            {
                // These joins are added only together with the Infragruppo CASE that reads them.
                sql.Append(@"LEFT JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
                sql.Append(@"LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            }
            // Both filters together limit the insert to the one rata passed in and to this effect
            // number.
            sql.Append(@"WHERE COGEffettiPresentati.NrEffetto = @NrEffetto ");
            sql.Append(@"AND COGScadenzeAperture.IdScadenza = @IdScadenza AND COGScadenzeAperture.NrRata = @NrRata ");
            // The filter accepts an instalment either in StatoEffetto 2, or in StatoEffetto 1 when
            // the distinta state matches the bank's Accettazione setting: StatoDistinta 3 when
            // Accettazione is 0, StatoDistinta 4 otherwise. An instalment that passes neither test
            // inserts no row, even though its NrEffetto was found.
            sql.Append(@"AND(COGScadenzeAperture.StatoEffetto = 2 OR(COGScadenzeAperture.StatoEffetto = 1 AND((STDBancheDitta.Accettazione = 0 AND StatoDistinta = 3) OR(STDBancheDitta.Accettazione <> 0 AND StatoDistinta = 4)))) ");
            // The list covers every plain SELECT column and also the ImportoDareVB and
            // ImportoAvereVB used in the computed ImportoVB.
            sql.Append(@"GROUP BY COGScadenzeAperture.NumeroDocumento, COGScadenzeAperture.DataDoc, COGScadenzeAperture.IdDistinta, COGScadenzeAperture.DataScadenza, COGScadenzeAperture.IdScadenza, COGScadenzeAperture.NrRata, ");
            sql.Append(@"COGScadenzeAperture.StatoEffetto, COGScadenzeAperture.IdAnagrafica, COGScadenzeAperture.IdBancaCliente, COGScadenzeAperture.ImportoDareVB, COGScadenzeAperture.ImportoAvereVB, ");
            sql.Append(@"STDBancheDitta.IDBanca, STDBancheDitta.Descrizione, STDBancheDitta.Accettazione,	COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, ");
            sql.Append(@"COGDistinte.DistintaAccorpata, COGDistinte.StatoDistinta, STDAnagrafiche.RagioneSociale, COGDistinte.NumeroDistinta, COGDistinte.DataDistinta, COGDistinte.TipoPresentazione, ");
            sql.Append(@"COGPrimeNoteRCont.CodConto, STDBancheClienti.Descrizione, COGEffettiPresentati.Presentato ");
            // Every non-aggregated column in the SELECT must also be in the GROUP BY. When the
            // Infragruppo CASE is emitted, its three columns have to be added here, otherwise the
            // statement fails.
            if (Entity.GestioneInfragruppo())
                sql.Append(@", COGScadenzeAperture.TipoAnagrafica, STDAnagraficaClienti.Infragruppo, STDAnagraficaFornitori.Infragruppo ");
            sql.Append(@"ORDER BY COGScadenzeAperture.DataScadenza, Cliente, COGDistinte.DataDistinta, COGDistinte.NumeroDistinta");
            // The statement runs on a new DataDB created for this call, outside any transaction.
            db.ExecuteCommand(sql.ToString(), param);
        }
        /// <summary>
        /// The base read runs first, so this assignment overrides whatever causale it loaded.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            // Every read resets CausaleContabile to this code.
            Entity.CausaleContabile = "GC";
            return Entity;
        }
        /// <summary>
        /// Runs every remaining step from the current one. It always ends with EseguiCont(false),
        /// which writes the postings, so jumping to the end posts immediately.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            // One result collects the data and messages of every step that runs in the switch.
            ResultEntity result = new ResultEntity();

            // In the ListaControllo state no case matches and an empty result is returned.
            switch (Entity.CurrentState)
            {
                // The steps run in the same order as the individual steps of the wizard: read the
                // file, group it and post.
                case "Filtri":
                    LeggiFile(result);
                    // The grouped table must be stored on the entity here, because EseguiCont
                    // reads it from there.
                    PreparaCont(result, true);                    
                    EseguiCont(result, false);
                    break;
                case "Selezione":
                    PreparaCont(result, true);
                    EseguiCont(result, false);
                    break;
                case "Simulazione":
                    EseguiCont(result, false);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Runs only the current step and returns its output for display.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    // The file is read and matched, and its table is stored on the entity.
                    LeggiFile(result);
                    break;
                case "Selezione":
                    // With false, the grouped table is returned for display without replacing the
                    // one held on the entity.
                    PreparaCont(result, false);
                    break;
                case "Simulazione":
                    // Simulazione runs with listaControllo true (outcome only, nothing written).
                    // The ListaControllo step is the one that posts.
                    EseguiCont(result, true);
                    break;
                // The last step runs EseguiCont with listaControllo false, so it writes the
                // postings.
                case "ListaControllo":
                    EseguiCont(result, false);
                    break;
            }
            return result;
        }

    }
}
