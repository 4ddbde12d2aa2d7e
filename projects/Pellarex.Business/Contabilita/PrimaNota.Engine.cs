/*
 * Validates and prepares a journal entry (`Entity`) before it is saved, and resets or drops its
 * linked analytic cost-centre movements when the entry is duplicated. `CheckUpdatePrimaNota`
 * drives validation in two phases. The first phase runs checks that can raise a shared
 * `checkError` flag. The second phase runs only when that flag is still false, and most of its
 * checks depend on which licensed modules are enabled. Every check writes into the same
 * `MessageList`. `CheckRigheRateiRisconti` also fills the `mContiRateiRiscontiDaCancellare` field
 * with the account codes whose accrual/deferral definition rows are marked for deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Scadenziario;
using Pellarex.Agenti;


namespace Pellarex.Contabilita
{
    public partial class PrimaNotaEngine : CardEngineBase
    {
        /// <summary>
        /// Handles cost-centre analytic data when an entry is duplicated, and only when the
        /// CentriDiCosto module is licensed. If the document properties ask for the movements to be
        /// duplicated, the copies are re-pointed to the current entry and their identifiers are
        /// reset. Otherwise the movements are removed and the per-row analytic totals are zeroed.
        /// `Entity.DettagliCdc` picks which of the two storage shapes holds the movements.
        /// </summary>
        private void NuovoModelloDuplica_AnaliticaCDC(ProprietaDocumentoContabile proprietaEDI)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
            {
                if (proprietaEDI.DuplicaMovimentiAnaliticiCdc)
                {
                    if (Entity.DettagliCdc)
                    {
                        // The detailed shape is a single movement, with one header (`Testa`) and
                        // its rows (`Righe`).
                        if (Entity.GetMovimentoAnaliticoCdc() != null)
                        {
                            var testa = Entity.GetMovimentoAnaliticoCdc().Testa;

                            // Links the copied header to this entry's id, and clears its movement
                            // id and registration number so that it no longer carries the source
                            // movement's identifiers.
                            testa.IdDoc = Entity.IdPrimaNota;
                            testa.IdMovCDC = -1;
                            testa.NrRegistrazione = 0;
                            foreach (var riga in Entity.GetMovimentoAnaliticoCdc().Righe)
                            {
                                riga.IdMovCDC = -1;
                            }
                        }
                    }
                    else
                    {
                        // The non-detailed shape is a master/slave collection that may hold
                        // several headers.
                        if (Entity.GetMovimentiAnaliticiCDC() != null)
                        {
                            foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in Entity.GetMovimentiAnaliticiCDC().Master)
                            {
                                testa.IdDoc = Entity.IdPrimaNota;
                                testa.IdMovCDC = -1;
                                testa.NrRegistrazione = 0;
                            }

                            // Goes through `UnfilteredSlave` as one list rather than header by
                            // header, so every slave row gets its id reset.
                            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave)
                            {
                                riga.IdMovCDC = -1;
                            }
                        }
                    }
                }
                else
                {
                    // `ToList` materialises the matching rows before `ForEach` assigns to them.
                    // Rows that are already zero are left alone.
                    Entity.GetRigheContabili().Where(a => a.TotaleAnaliticaRigaCom != 0).ToList().ForEach(a => a.TotaleAnaliticaRigaCom = 0);
                    Entity.GetRigheContabili().Where(a => a.TotaleAnaliticaRigaCdc != 0).ToList().ForEach(a => a.TotaleAnaliticaRigaCdc = 0);

                    if (Entity.DettagliCdc)
                    {
                        // Dropping the movement here keeps the rows, zeroed just above, consistent
                        // with the entry having no analytic data.
                        Entity.SetMovimentoAnaliticoCdcDettagli(null);
                    }
                    else
                    {
                        Entity.SetMovimentiAnaliticiCDC(null);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the numbering data that matches the entry's document type, date, family, register,
        /// VAT sectional, number and protocol. The last argument is the negation of
        /// `NumerazioneDaAssegnare`. The result is applied to the entity, and `forzaRefresh` is
        /// passed through unchanged.
        /// </summary>
        private void RefreshNumerazioni(Boolean forzaRefresh)
        {
            NumerazioneDocumento informazioneNumerazione = Common.AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.TipoRegistro, Entity.SezionaleIva, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);

            Entity.AssegnaInformazioniNumerazione(informazioneNumerazione, forzaRefresh);
        }

        /// <summary>
        /// Delegates to the numbering data layer, which receives the caller's `DataDB` and the
        /// current entity.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            return CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").SetProssimoNumero(db, Entity);
        }

        /// <summary>
        /// Overridable hook; it adds no messages in this class.
        /// </summary>
        protected virtual void CheckUpdatePrimaNota_FiscalitaAgevolata(MessageList messageList)
        {

        }

        protected virtual void CheckUpdatePrimaNota(MessageList messageList)
        {
            // Set by the first-phase checks, either by reference or by return value. Once it is
            // true, the second group of checks is skipped.
            Boolean checkError = false;

            CheckParametriIva(messageList, ref checkError);
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                // Applies to a document entry in suspension whose causal has a positive VAT sign
                // and which closes at least one installment. For such an entry, closing any RiBa
                // installment with a non-zero `RataApertura` is a blocking error.
                if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento && ((PrimaNotaDocumentoEntity)Entity).InSospensione && Entity.CausaleEDI.SegnoIVA == Segno.Positivo && Entity.ScadenzeChiusura.Count > 0)
                {
                    if (Entity.ScadenzeChiusura.Where(a => a.TipoRata == TipoRata.RataRiba && a.RataApertura != 0).Count() > 0)
                    {
                        messageList.Add(new MessageItem("Attenzione! E' impossibile eseguire la chiusura di una scadenza in un documento in sospensione. Per poter proseguire sarà necessario eliminare l'opzione Sospensione/IVA per cassa", -1, MessageType.Error));
                        checkError = true;
                    }
                }
                else
                {
                    // This branch runs whenever the condition above fails for any reason,
                    // including an entry that closes no installments.
                    CheckIncassiInSospensione(messageList, ref checkError);
                }
            }

            CheckBollatiStampati(messageList, ref checkError);
            // Unlike its neighbours, this check returns the flag instead of taking it by
            // reference. The base version returns its input unchanged. An override that returned
            // false would clear errors set by the earlier checks.
            checkError = CheckUpdatePrimaNotaDocumento(messageList, checkError);
            CheckQuadraturaScadenze(messageList, ref checkError);
            // Messages from the installment data layer are added to the list but never set
            // `checkError`, so they do not block the second phase.
            CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").CheckUpdate(messageList, Entity.ScadenzeApertura, Entity.ScadenzeChiusura, Entity.WarningOff);
            CheckPresenzaNumerazioni(messageList, ref checkError);
            CheckEsercizioContabile(messageList, ref checkError);
            CheckImportoNegativoIvaPerCassa(messageList, ref checkError);
            CheckRigheVerificate(messageList, ref checkError);

            // Messages added in the first phase stay in the list even when this block is skipped.
            if (!checkError)
            {
                CheckSezioneContropartite(messageList);
                if (LicenseHelper.IsEnabled(ModuliGestionali.Servizi))
                {
                    CheckCompilazioneParcella(messageList);
                    CheckImportoIrpef(messageList);
                }
                if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
                {
                    CheckPresenzaBancaRateEffetti(messageList);
                }
                CheckDuplicatiNumerazioni(messageList);
                CheckPresenzaRighe(messageList);
                if (LicenseHelper.IsEnabled(ModuliGestionali.Provvigioni))
                {
                    CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer").CheckUpdate(messageList, Entity.ScadenzaProvvigioniEDI, true);
                }
                // Informational only: it is raised when at least one closed installment comes from
                // a customer order.
                if (Entity.ScadenzeChiusura.Where(r => r.TipoDocumentoOriginale == TipologiaDocumento.OrdineCneCliente).Count() > 0)
                {
                    messageList.Add(new MessageItem("Attenzione, sono state chiuse scadenze derivanti da Ordini Clienti", -1, MessageType.Info));
                }

                CheckUpdatePrimaNota_Infragruppo(messageList);
                CheckUpdatePrimaNota_RateiRisconti(messageList);
                if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
                {
                    VerificaEsistenzaAnalitica(messageList);
                }
                CheckUpdatePrimaNota_AnaliticaCDC(messageList);
                CheckUpdatePrimaNota_AnaliticaCom(messageList);

                CheckUpdatePrimaNota_DivisaSuRighe(messageList);

                // Linked engines warn only when they carry a linked document id (non-zero
                // `IdDocumentoCollegato`). Engines that are not linked always qualify for the
                // warning.
                Boolean controlloAnno = (LinkedEngine && Entity.IdDocumentoCollegato != 0);
                if (!DBHelper.IsNullDate(Entity.DataRegistrazione))
                {
                    // Only new entries are checked, and only while `IgnoraWarningAnno` is false.
                    // Setting that flag below means a repeated check on the same entity does not
                    // raise the warning again.
                    if (Entity.DataRegistrazione.Year != UserContext.Current.DataApplicazione.Year && Entity.EntityState == CardEntityState.Added && !Entity.IgnoraWarningAnno)
                    {
                        if (controlloAnno || !LinkedEngine)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'anno della Data Registrazione è diverso da quello della Data Applicazione", -1, MessageType.Warning));
                            Entity.IgnoraWarningAnno = true;
                        }
                    }
                }

                if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico))
                {
                    if (Entity.CanCheckBudgetEconomici())
                    {
                        // The parameters decide whether a budget overrun found in the adjustments
                        // is reported as blocking for journal entries.
                        ParametriBDGEconomico parametriBDG = Common.AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);

                        CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer").CheckRettificheBDGEconomico(Entity.RettificheBDGEconomico, messageList, parametriBDG.ControlloBDGEconomicoBloccantePrimeNote);
                    }
                }

                CheckUpdate_BloccoCodConto(messageList);
            }
        }

        private void CheckUpdate_BloccoCodConto(MessageList messageList)
        {

        }

        /// <summary>
        /// Warns about journal rows whose account requires cost-centre analytics but which will not
        /// generate them. The check runs only when the company parameters enable it and the linked
        /// document type is among those listed, which include `Nessuno`. The message is an Error
        /// when `QuadraturaCdcBloccante` is set, and a Warning otherwise.
        /// </summary>
        private void VerificaEsistenzaAnalitica(MessageList messageList)
        {
            ParametriAziendaAnalitica parametriAnalitica = Common.AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            Boolean analiticaObbligatoria = Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaRicevuta
                                         || Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaContrattoAcquisto
                                         || Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaRicevuta
                                         || Entity.TipoDocumentoCollegato == TipologiaDocumento.Nessuno;

            if (parametriAnalitica.VerificaEsistenzaAnalitica && analiticaObbligatoria)
            {
                foreach (PrimaNotaRigaContabileBase primaNotaRiga in Entity.GetRigheContabili())
                {
                    // Looks up the account once per row. A row is reported when either the row
                    // itself or the whole entry has analytic generation switched off.
                    PianoDeiConti pianoDeiConti = Common.AlbeTorCommon.GetPianoDeiConti(AlbeTor, primaNotaRiga.CodiceConto);

                    if (pianoDeiConti.GeneraMovimentoAnaliticoCDC)
                    {
                        if (!primaNotaRiga.GeneraMovimentoAnaliticoCDC || !Entity.GeneraMovimentoCentroDiCosto)
                        {
                            messageList.Add(new MessageItem("La riga contabile {0} non genera Movimentazione Analitica per Centro di Costo sebbene il conto contabile {1} lo preveda", -1, parametriAnalitica.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning, new String[] { primaNotaRiga.NumeroRiga.ToString(), primaNotaRiga.CodiceConto }));
                        }
                    }
                }
            }
        }

        protected virtual void CheckDuplicatiNumerazioni(MessageList result)
        {

        }

        protected virtual void CheckSezioneContropartite(MessageList messageList)
        {

        }

        /// <summary>
        /// Base implementation: it adds nothing and hands the incoming flag back unchanged.
        /// </summary>
        protected virtual Boolean CheckUpdatePrimaNotaDocumento(MessageList messageList, Boolean erroriBloccanti)
        {
            return erroriBloccanti;
        }

        /// <summary>
        /// Skipped entirely when `WarningOff` is set. It uses only the first row linked to a fee
        /// note (`IdParcella`) and that row's installment id. If the fee note's causal has a
        /// positive withholding percentage but the opening installments with that id carry no
        /// withholding amount in total, the installments were built before the fee data was
        /// entered.
        /// </summary>
        private void CheckImportoIrpef(MessageList messageList)
        {
            if (!Entity.WarningOff)
            {
                if (Entity.GetRigheContabili().Where(a => a.IdParcella != 0).FirstOrDefault() != null)
                {
                    Int32 idScadenzaParcella = Entity.GetRigheContabili().Where(a => a.IdParcella != 0).FirstOrDefault().IdScadenza;
                    DatiParcelle datiParcelle = Entity.GetDatiParcelle();
                    if (datiParcelle != null)
                    {
                        if (Common.AlbeTorCommon.GetCausaliPercipienti(AlbeTor, datiParcelle.Causale).PercentualeRitenuta > 0 && idScadenzaParcella != 0)
                        {
                            // The sum is 0 both when the matching installments have no withholding
                            // and when no installment has that id; either case raises the warning.
                            if (Entity.ScadenzeApertura.Where(a => a.IdScadenza == idScadenzaParcella).Sum(b => b.ImportoIrpef) == 0)
                            {
                                messageList.Add(new MessageItem("Attenzione, occorre rigenerare le scadenze perché sono state modificate prima dell’inserimento dei Dati Parcella", -1, MessageType.Warning));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the entry's intercompany flag with its rows. The check is skipped when the
        /// module is not licensed, when the settings do not manage intercompany entries, or when
        /// the causal's movement type is 2 or 3.
        /// </summary>
        private void CheckUpdatePrimaNota_Infragruppo(MessageList messageList)
        {
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo))
            {
                return;
            }

            if (!Entity.Impostazioni.GestisciPrimeNoteInfragruppo)
            {
                return;
            }

            if (Entity.CausaleEDI.TipoMovimento == 3 || Entity.CausaleEDI.TipoMovimento == 2)
            {
                return;
            }

            if (Entity.Infragruppo)
            {
                if (Entity.GetRigheContabili().Where(a => a.ContoInfragruppo).Count() == 0)
                {
                    messageList.Add(new MessageItem("La prima nota NON contiene dei conti infragruppo, ma è indicata come Infragruppo", -1, MessageType.Warning));
                }

                // A row on an intercompany account must name its counterpart company. Empty and
                // null codes both count as missing.
                if (Entity.GetRigheContabili().Where(a => a.ContoInfragruppo && String.IsNullOrEmpty(a.CodAzienda)).Count() > 0)
                {
                    messageList.Add(new MessageItem("La prima nota contiene dei conti infragruppo in cui non è specificata un'azienda", -1, MessageType.Warning));
                }

                // Groups the rows that have a company code and totals Dare and Avere per company.
                // Each company whose totals differ gets one warning. Example: company rows with
                // Dare 100 and Avere 80 produce a warning for that company. Rows without a company
                // code are left out of the grouping.
                foreach (var gruppo in Entity.GetRigheContabili().Where(a => !String.IsNullOrEmpty(a.CodAzienda)).GroupBy(a => a.CodAzienda).Select(b => new
                {
                    CodAzienda = b.First().CodAzienda,
                    ImportoDareVB = b.Sum(c => c.ImportoDareVB),
                    ImportoAvereVB = b.Sum(c => c.ImportoAvereVB)
                }).Where(a => a.ImportoDareVB != a.ImportoAvereVB))
                {
                    messageList.Add(new MessageItem("Il saldo Dare e Avere per l'azienda {0} risulta diverso da zero", -1, MessageType.Warning, new String[] { gruppo.CodAzienda }));
                }
            }
            else
            {
                // Raises the opposite mismatch: the entry is not flagged as intercompany, yet at
                // least one of its rows uses an intercompany account.
                if (Entity.GetRigheContabili().Where(a => a.ContoInfragruppo).Count() > 0)
                {
                    messageList.Add(new MessageItem("La prima nota contiene dei conti infragruppo. Al fine di evitare incongruenze, occorre indicarla come documento infragruppo", -1, MessageType.Warning));
                }
            }

        }

        /// <summary>
        /// Checks the accrual/deferral definition rows against the journal rows, using their
        /// counterpart account codes. Codes that appear on a journal row without the accrual flag,
        /// or on no journal row at all, are collected for deletion. Rows with zero duration or zero
        /// amount are warned about separately.
        /// </summary>
        private void CheckRigheRateiRisconti(MessageList messageList)
        {
            if (Entity.RigheDefinizioneRateiRisconti != null && Entity.RigheDefinizioneRateiRisconti.Count() > 0)
            {
                Boolean errori = false;

                // Intersect and Except both return distinct codes. A code used by both a flagged
                // row and an unflagged row still ends up in the first list.
                var elencoRateiRisconti = Entity.RigheDefinizioneRateiRisconti.Select(r => r.CodContoContropartita).ToList();
                {
                    // Check Conti per cui non è definito il flag rateo/risconto
                    var elencoRateiErrati = elencoRateiRisconti.Intersect(Entity.GetRigheContabili().Where(r => r.GeneraRateiRisconti == false).Select(r => r.CodiceConto)).ToList();

                    // Check rateo/risconto non più presente
                    var elencoRateiEliminati = elencoRateiRisconti.Except(Entity.GetRigheContabili().Select(r => r.CodiceConto)).ToList();

                    if (elencoRateiErrati.Count() > 0)
                    {
                        errori = true;
                        messageList.Add(new MessageItem("Alcune righe di definizione periodo competenza sono associate a conti contabili che non gestiscono ratei e risconti e verranno cancellate", -1, MessageType.Warning));
                    }

                    if (elencoRateiEliminati.Count() > 0)
                    {
                        errori = true;
                        messageList.Add(new MessageItem("Alcune righe di definizione periodo competenza sono associate righe contabili inesistenti e verranno cancellate", -1, MessageType.Warning));
                    }

                    // `mContiRateiRiscontiDaCancellare` is rebuilt only when something was found.
                    // When nothing was found, the field keeps whatever it already held.
                    if (errori)
                    {
                        mContiRateiRiscontiDaCancellare = new HashSet<String>();
                        foreach (var s in elencoRateiErrati.Union(elencoRateiEliminati))
                        {
                            mContiRateiRiscontiDaCancellare.Add(s);
                        }
                    }
                }

                // Check durata o importo a 0
                if (Entity.RigheDefinizioneRateiRisconti.Where(r => r.NrGiorniCompetenza == 0 || r.ImportoVB == 0).Count() > 0)
                {
                    messageList.Add(new MessageItem("Ci sono righe di definizione periodo competenza con Durata o Importo non compilati. Queste righe non verranno salvate", -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// The definition amounts must add up to the journal rows that carry the accrual flag, with
        /// each row contributing Dare plus Avere. Example: flagged rows with Dare 100 and Avere 50
        /// require the definition rows to sum to 150. Otherwise a warning is added.
        /// </summary>
        private void CheckQuadraturaRateiRisconti(MessageList messageList)
        {
            if (Entity.RigheDefinizioneRateiRisconti.Count() > 0)
            {
                if (Entity.RigheDefinizioneRateiRisconti.Sum(r => r.ImportoVB) != Entity.GetRigheContabili().Where(r => r.GeneraRateiRisconti).Sum(r => (r.ImportoAvereVB + r.ImportoDareVB)))
                {
                    messageList.Add(new MessageItem("Il totale delle righe contabili non quadra con il totale delle righe di ratei e risconti", -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// Works out the financial year of the registration date and returns at once when there is
        /// none. For each definition row with a positive number of days, it checks that a
        /// competence end date before that year's start falls in the immediately preceding year.
        /// </summary>
        private void CheckPeriodiCompetenza(MessageList messageList)
        {
            Esercizio esercizioData = Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            Boolean checkData = true;
            Boolean checkCodConto = true;
            FormatInfo formatDataInfo = UserContext.Current.Data();

            if (!esercizioData.IsValid)
            {
                return;
            }

            // After the first date error, `checkData` becomes false, so each call reports at most
            // one date error.
            foreach (RigaDefinizioneRateiRisconti riga in Entity.RigheDefinizioneRateiRisconti.Where(r => r.NrGiorniCompetenza > 0))
            {
                // Se non devo fare controlli sulla coerenza dei dati passo
                if (!checkData && !checkCodConto)
                {
                    return;
                }

                Esercizio esercizioDataFine = null;
                // Rows that end on or after the start of the registration year are not checked.
                // Only postponements that end before it need a preceding year.
                if (checkData && riga.DataFine < esercizioData.DataInizio)
                {
                    esercizioDataFine = Common.AlbeTorCommon.GetEsercizio(AlbeTor, riga.DataFine);
                    if (!esercizioDataFine.IsValid)
                    {
                        messageList.Add(new MessageItem("Attenzione: è stato definito un posticipo con data fine competenza {0} ma non è stato definito un esercizio per tale data", -1, MessageType.Error, new String[] { riga.DataFine.ToString(formatDataInfo) }));
                        checkData = false;
                    }
                    else if (esercizioDataFine.CodiceEsercizio != esercizioData.EsercizioPrecedente.CodiceEsercizio)
                    {
                        messageList.Add(new MessageItem("Attenzione: non è possibile definire posticipi con data fine competenza non compresa nell'esercizio immediatamente precedente a quello della data registrazione", -1, MessageType.Error));
                        checkData = false;
                    }

                }
            }
        }
    }
}
