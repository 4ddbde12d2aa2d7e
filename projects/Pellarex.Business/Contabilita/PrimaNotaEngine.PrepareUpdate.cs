/*
 * Prepares a prima nota entity and its dependent data before it is saved, and checks instalments
 * that belong to documents under suspended VAT. PrepareUpdatePrimaNota runs the preparation steps
 * in a fixed order: accruals and deferrals, cost-centre and job analytics, due dates, parcels,
 * then currency, agents, tax and budget data. Every step reads and writes the shared Entity, and
 * several steps also hand data to a data layer created for them. Some steps are empty virtual
 * hooks that derived engines can override. The file also holds helpers that clear the Registrato
 * flag on the linked source document and set the type fields of a new document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;

using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    public partial class PrimaNotaEngine : CardEngineBase
    {
        /// <summary>
        /// Raises the suspension flags on Entity when an instalment being closed or reopened
        /// belongs to an entry under suspended VAT, and adds messages for that case. The method
        /// only ever sets erroriBloccanti to true and never resets it, so the caller's value builds
        /// up across checks.
        /// </summary>
        private void CheckIncassiInSospensione(MessageList messageList, ref Boolean erroriBloccanti)
        {
            // Both flags are cleared first, so values from an earlier run do not survive when no
            // instalment turns out to be suspended.
            Entity.ChiusuraRateInSospensione = false;
            Entity.RiaperturaRateInSospensione = false;

            bool inSospensione = false;
            bool inSospInsNoSosp = false;
            bool riaperturaRataChiusa = false;

            // Takes the closing instalments that point back to an opening instalment. Closings
            // with RataApertura 0 have no opening to look up, so they are left out.
            List<RigaScadenza> righeScadenze = new List<RigaScadenza>((from a in Entity.ScadenzeChiusura
                                                                       where a.TipoRata == TipoRata.Chiusura
                                                                       && a.RataApertura != 0
                                                                       select a).ToList());

            // Adds the opening instalments that refer to an original due through
            // LinkScadenzaOriginale. The loop below sends these to a different lookup.
            foreach (RigaScadenza scadenzaInsoluto in (from a in Entity.ScadenzeApertura
                                                       where a.TipoRata == TipoRata.Apertura
                                                       && a.LinkScadenzaOriginale != 0
                                                       select a).ToList())
            {
                righeScadenze.Add(scadenzaInsoluto);
            }

            foreach (RigaScadenza riga in righeScadenze)
            {
                // The loop stops at the first row found in suspension. From then on,
                // inSospInsNoSosp and riaperturaRataChiusa keep the values read for that row.
                if (inSospensione)
                {
                    break;
                }

                StringBuilder sqlQuery = new StringBuilder();
                sqlQuery.Append("SELECT TestaApertura.InSospensione, ");
                sqlQuery.Append("TestaAperturaInsoluto.InSospensione AS InSospensioneInsoluto, LinkAp.StatoEffetto, LinkAp.InsolutoNoSosp  ");
                sqlQuery.Append("FROM COGScadenze AS LinkAp ");
                sqlQuery.Append("INNER JOIN COGPrimeNoteTeste AS TestaApertura ");
                sqlQuery.Append("ON LinkAp.IdDoc = TestaApertura.IdPrimaNota ");
                sqlQuery.Append("LEFT OUTER JOIN COGScadenze AS COGScadenzeInsoluto ");
                sqlQuery.Append("ON LinkAp.LinkScadenzaOriginale = COGScadenzeInsoluto.Idscadenza ");
                sqlQuery.Append("LEFT OUTER JOIN COGPrimeNoteTeste AS TestaAperturaInsoluto ");
                sqlQuery.Append("ON COGScadenzeInsoluto.IdDoc = TestaAperturaInsoluto.IdPrimaNota ");
                // A row with an original link is looked up by the original due and its rate
                // number. Any other row is looked up by its opening instalment. All four
                // parameters are added in every case, but only the pair named in the WHERE clause
                // is used.
                if (riga.LinkScadenzaOriginale != 0)
                {
                    sqlQuery.Append("WHERE LinkAp.IdScadenza = @linkScadenzaOriginale AND LinkAp.NrRata = @linkRataOriginale");
                }
                else
                {
                    sqlQuery.Append("WHERE LinkAp.IdScadenza = @linkApertura AND LinkAp.NrRata = @rataApertura");
                }

                DataTable dt = new DataTable();
                // Each row opens its own DataDB and runs its own query. The number of round trips
                // therefore grows with the number of linked instalments.
                DataDB dataDB = DataDBFactory.DBCreate();
                DataParameters dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@linkApertura", DataType.Int, riga.LinkApertura));
                dataParameters.Add(new DataParameter("@rataApertura", DataType.Int, riga.RataApertura));
                dataParameters.Add(new DataParameter("@linkScadenzaOriginale", DataType.Int, riga.LinkScadenzaOriginale));
                dataParameters.Add(new DataParameter("@linkRataOriginale", DataType.Int, riga.LinkRataOriginale));
                dataDB.ExecuteRead(dt, sqlQuery.ToString(), dataParameters);

                // Only the first returned row is read. When the query returns nothing, the flags
                // keep their earlier values and the loop moves on to the next instalment.
                if (dt.Rows.Count > 0)
                {
                    // InSospensione is stored as a small integer, and any non-zero value counts as
                    // suspended.
                    inSospensione = DataTableHelper.GetField<Int16>(dt.Rows[0], "InSospensione") != 0;
                    inSospInsNoSosp = DataTableHelper.GetField<bool>(dt.Rows[0], "InsolutoNoSosp");

                    // When the entry of the instalment is not suspended, the suspension of the
                    // original unpaid entry is used instead. That value comes from the left joins
                    // and applies only to rows with an original link.
                    if (!inSospensione)
                    {
                        inSospensione = DataTableHelper.GetField<Int16>(dt.Rows[0], "InSospensioneInsoluto") != 0;
                    }
                    else if (riga.LinkScadenzaOriginale != 0 && riga.StatoEffetto != StatoEffetto.Insoluto)
                    {
                        riaperturaRataChiusa = true;
                    }
                }
            }

            // A due marked InsolutoNoSosp turns the whole check off. The flags stay false and no
            // message is added, even when the entry is suspended.
            if (inSospensione && !inSospInsNoSosp)
            {
                Entity.ChiusuraRateInSospensione = inSospensione;
                Entity.RiaperturaRateInSospensione = riaperturaRataChiusa;

                // A document entry whose causale has a negative VAT sign keeps the flags and skips
                // every message and check below. The cast depends on TipoPrimaNotaContDoc being
                // Documento, and the && makes sure of that before the cast runs.
                if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento && Entity.ChiusuraRateInSospensione && ((PrimaNotaDocumentoEntity)Entity).CausaleEDI.SegnoIVA == Segno.Negativo)
                {
                    return;
                }

                // A provisional entry cannot close a suspended instalment. This adds a blocking
                // error, but the checks below still run.
                if (Entity.TipoDocumento == TipologiaDocumento.Provvisorio)
                {
                    messageList.Add(new MessageItem("Impossibile registrare in provvisorio la chiusura di una fattura in sospensione", -1, MessageType.Error));
                    erroriBloccanti = true;
                }

                // The VAT parameters are looked up for the registration date. Their year and
                // period then select the VAT settlement that is checked.
                ParametriIva parametri = AlbeTorCommon.GetParametriIva(AlbeTor, Entity.DataRegistrazione);

                if (parametri.IsValid)
                {
                    // When WarningOff is set, the settlement check is skipped entirely.
                    if (Entity.WarningOff == false)
                    {
                        LiquidazioneIva liq = AlbeTorContabilita.GetLiquidazioneIva(AlbeTor, parametri.Anno, parametri.Periodo, false);

                        // When the settlement of that period already has definitive values, the
                        // method adds an error and returns at once. It does not set
                        // erroriBloccanti here.
                        if (liq.IsValid && liq.ValoriDefinitivi)
                        {
                            messageList.Add(new MessageItem("Si sta chiudendo una scadenza relativa ad un documento in sospensione d'imposta e l'iva del periodo di chiusura è già liquidata", -1, MessageType.Error));
                            return;
                        }
                    }
                }
                else
                {
                    // When the VAT parameters for the registration date are missing, this adds a
                    // blocking error. The year of DataRegistrazione is passed as the format
                    // argument for {0}.
                    messageList.Add(new MessageItem("Si sta chiudendo una scadenza in sospensione. Impostare i Parametri IVA per l'anno {0}", -1, MessageType.Error, Entity.DataRegistrazione.Year.ToString()));
                    erroriBloccanti = true;
                }
            }
        }

        /// <summary>
        /// Marks the linked source document as not registered, and stamps the current user and the
        /// database time on it. The update runs on the DataDB the caller passes in, not on a new
        /// one.
        /// </summary>
        private void AggiornaDocumentoOriginario(DataDB db)
        {
            DataParameters dbParameter = new DataParameters();
            dbParameter.Add(new DataParameter("@tipoDocCollegato", DataType.Int, Entity.TipoDocumentoCollegato));
            dbParameter.Add(new DataParameter("@idDocCollegato", DataType.Int, Entity.IdDocumentoCollegato));
		    dbParameter.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));

            StringBuilder sqlQuery = new StringBuilder();

            sqlQuery.Append("UPDATE ");
            // The document family of TipoDocumentoCollegato selects the header table to update.
            // Any family other than CicloAttivo goes to PASDocTeste.
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoCollegato) == TipoFamigliaDocumento.CicloAttivo)
            {
                sqlQuery.Append("ATTDocTeste ");
            }
            else
            {
                sqlQuery.Append("PASDocTeste ");
            }

            sqlQuery.Append("SET Registrato = 0, Utente = @Utente, UltimaModifica = GETDATE() Where TipoDocumento = @tipoDocCollegato AND IdDoc = @idDocCollegato");
            
            db.ExecuteCommand(sqlQuery.ToString(), dbParameter);
        }

        /// <summary>
        /// Sets the type fields of a new document from two choices. For example, Provvisoria with
        /// documentoInIva false gives OldTipoDocumento Provvisorio, TipoPrimaNotaContDoc Contabile
        /// and the second property code.
        /// </summary>
        private void ImpostaDatiNuovoDocumento(TipoPrimaNota provvisoria, bool documentoInIva)
        {
            Entity.TipoPrimaNotaProvvDefinitiva = provvisoria;
            Entity.OldTipoDocumento = provvisoria == TipoPrimaNota.Provvisoria ? TipologiaDocumento.Provvisorio : TipologiaDocumento.Normale;
            Entity.TipoPrimaNotaContDoc = documentoInIva ? TipoPrimaNotaContabileDoc.Documento : TipoPrimaNotaContabileDoc.Contabile;

            // Only VAT documents receive the VAT rate table. The cast assumes that Entity is a
            // PrimaNotaDocumentoEntity whenever documentoInIva is true.
            if (documentoInIva)
            {
                Entity.Proprieta = "DFPI";
                ((PrimaNotaDocumentoEntity)Entity).SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(AlbeTor));
            }
            else
            {
                Entity.Proprieta = "DFPN";
            }
        }

        /// <summary>
        /// Runs every preparation step on Entity before the update. Later steps read values that
        /// earlier steps may have set on the entity, so the order of the calls matters.
        /// </summary>
        private void PrepareUpdatePrimaNota()
        {
            Int64 st = Logger.StartTime(null, mItemName);

            // The first five steps run for every movement type. These are accruals, both analytic
            // steps, due dates and parcels.
            PrepareUpdatePrimaNota_RateiRisconti();

            PrepareUpdatePrimaNota_AnaliticaCDC();
            PrepareUpdatePrimaNota_AnaliticaCom();

            PrepareUpdatePrimaNota_Scadenze();

            PrepareUpdatePrimaNota_Percipienti();

            // When the causale's TipoMovimento is 2 or 3, the method returns here. Ventilated
            // receipts, agents, Intrastat, tax, currency, e-invoicing, margin and budget steps are
            // then not prepared.
            if ((Entity.CausaleEDI.TipoMovimento == 3) ||
                (Entity.CausaleEDI.TipoMovimento == 2))
            {
                return;
            }

            if (Entity.CausaleEDI.TipoVentilazione == TipoCorrispettivo.Ventilato)
            {
                PrepareUpdatePrimaNota_CorrispettiviVentilati();
            }

            // When no linked document type is given, the entry's own type is used. This way, the
            // steps that follow always see a linked type.
            if (Entity.TipoDocumentoCollegato == TipologiaDocumento.Nessuno)
            {
                Entity.TipoDocumentoCollegato = Entity.TipoDocumento;
            }

            PrepareUpdatePrimaNota_Agenti();

            PrepareUpdatePrimaNota_Intrastat();

            PrepareUpdatePrimaNota_FiscalitaAgevolata();

            PrepareUpdatePrimaNota_DivisaSuRighe();

            PrepareUpdatePrimaNota_FatturazioneElettronica();

            PrepareUpdatePrimaNota_MargineGlobale();

            // Budget adjustments are prepared only when the budget module is licensed and the
            // entity allows budget checks.
            if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico) && Entity.CanCheckBudgetEconomici())
            {
                BudgetEconomicoDataLayer dalBudgetEconomico = CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");

                dalBudgetEconomico.PrepareRettificheBDGEconomico(Entity, Entity.RettificheBDGEconomico);
            }

            Logger.StopTime(st);
        }

        /// <summary>
        /// This is an empty hook. A derived engine can override it to prepare e-invoicing data.
        /// </summary>
        protected virtual void PrepareUpdatePrimaNota_FatturazioneElettronica()
        {
        }

        /// <summary>
        /// This is an empty hook for global-margin data, and it is called as the last step before
        /// the budget check.
        /// </summary>
        protected virtual void PrepareUpdatePrimaNota_MargineGlobale()
        {
        }

        /// <summary>
        /// Fills the currency code of the accounting rows from the header currency Entity.Divisa.
        /// For example, with header currency EUR and DivisaSuRighe on, a row set to USD keeps USD
        /// and a row with no code gets EUR. With DivisaSuRighe off, both rows become EUR.
        /// </summary>
        private void PrepareUpdatePrimaNota_DivisaSuRighe()
        {
            if (Entity.Impostazioni.DivisaSuRighe)
            {
                Entity.GetRigheContabili().Where(r => String.IsNullOrEmpty(r.CodiceDivisa)).ToList().ForEach(r => r.CodiceDivisa = Entity.Divisa);
            }
            else
            {
                Entity.GetRigheContabili().ToList().ForEach(r => r.CodiceDivisa = Entity.Divisa);
            }            
        }

        private void PrepareUpdatePrimaNota_RateiRisconti()
        {
            // Accruals and deferrals are prepared only when the module is licensed, the entry is
            // definitive and TipoMovimento is not 5.
            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti) && Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva && Entity.CausaleEDI.TipoMovimento != 5)
            {                
                var builder = CreateDataLayer<DefinizioneRateiRiscontiDataLayer>("DefinizioneRateiRiscontiDataLayer");

                ParametriDefinizioneRateiRisconti parametriRateiRisconti = Entity.GeneraParametriRateiRisconti();

                // Definition rows are computed from the parameters only when the entity has none,
                // or the list is null. Rows that already exist are passed on as they are.
                if (Entity.RigheDefinizioneRateiRisconti == null || Entity.RigheDefinizioneRateiRisconti.Count == 0)
                {
                    Entity.SetRateiRisconti(parametriRateiRisconti.CalcolaDefinizioneRateiRisconti());
                }

                builder.PrepareUpdate(Entity.RigheDefinizioneRateiRisconti, parametriRateiRisconti);
            }
        }

        /// <summary>
        /// Rebuilds the job-analytic movement. The commessa data on the entity is updated first, so
        /// the parameters generated from it are current.
        /// </summary>
        private void PrepareUpdatePrimaNota_AnaliticaCom()
        {
            Int64 st = Logger.StartTime(null, mItemName);
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                Entity.AggiornaMovimentoCommessa();

                ParametriMovimentiAnaliticiComEntity parametriMovimentiAnalitici = Entity.GeneraParametriMovimentoAnaliticoCom();

                Entity.SetMovimentoAnaliticoCom(MovimentiAnaliticiComDAL.GeneraMovimentoAnalitico(parametriMovimentiAnalitici, true));
            }
            Logger.StopTime(st);
        }

        /// <summary>
        /// Rebuilds the cost-centre analytic movements in one of two modes, chosen by DettagliCdc.
        /// The detail mode uses the detail movement. The per-row mode first deletes movements that
        /// are no longer wanted and then regenerates the movement list.
        /// </summary>
        private void PrepareUpdatePrimaNota_AnaliticaCDC()
        {
            Int64 st = Logger.StartTime(null, mItemName);
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (Entity.DettagliCdc == true)
                {
                    Entity.AggiornaMovimentoCdcDettagli();
                }
                else
                {
                    AggiornaMovimentiCdc();
                }

                // The parameters are generated only after the update above, so they reflect any
                // movements just changed or deleted.
                ParametriMovimentiAnaliticiCDCEntity parametriMovimentiAnalitici = Entity.GeneraParametriMovimentiAnaliticiCDC();

                if (Entity.DettagliCdc == true)
                {
                    Entity.SetMovimentoAnaliticoCdcDettagli(MovimentoAnaliticoCdcDettagliDAL.GeneraMovimentoAnalitico(parametriMovimentiAnalitici, true));
                }
                else
                {
                    Entity.SetMovimentiAnaliticiCDC(MovimentiAnaliticiCDCDAL.GeneraMovimentiAnalitici(parametriMovimentiAnalitici, true));
                }
            }
            Logger.StopTime(st);
        }

        /// <summary>
        /// Deletes the cost-centre movements linked to any accounting row that is not set to
        /// generate cost-centre movements. Rows that do generate them are left alone.
        /// </summary>
        private void AggiornaMovimentiCdc()
        {
            foreach (PrimaNotaRigaContabileBase riga in Entity.GetRigheContabili().Where(r => r.GeneraMovimentoAnaliticoCDC == false))
            {
                // The null check avoids asking a row about linked movements when the entity has no
                // movement list.
                if (Entity.GetMovimentiAnaliticiCDC() != null && riga.HasRigheCdcCollegate(Entity.GetMovimentiAnaliticiCDC()))
                {
                    Entity.DeleteMovimentoAnaliticoCDC(riga.IdRiga, null);
                }
            }
        }

        /// <summary>
        /// Runs only when the parcels module is licensed and the entity has parcel data. The data
        /// layer prepares the parcel first, and then its parcel id and registry id are written onto
        /// the accounting rows.
        /// </summary>
        private void PrepareUpdatePrimaNota_Percipienti()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle) && Entity.GetDatiParcelle() != null)
            {
                DatiParcelleDataLayer dalParcella = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");

                dalParcella.PrepareUpdate(Entity.GetDatiParcelle());

                AggiornaIdParcellaSuRigheContabili(Entity.GetDatiParcelle().IdParcella, Entity.GetDatiParcelle().IdAnagrafica);
            }
        }

        /// <summary>
        /// When the agents module is licensed, the commission due dates on the entity are always
        /// handed to the data layer, whatever their content.
        /// </summary>
        private void PrepareUpdatePrimaNota_Agenti()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Agenti))
            {
                var builder = CreateDataLayer<Agenti.ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");

                builder.PrepareUpdate(Entity.ScadenzaProvvigioniEDI);
            }
        }

        /// <summary>
        /// This is an empty hook for Intrastat data.
        /// </summary>
        protected virtual void PrepareUpdatePrimaNota_Intrastat()
        {
        }

        /// <summary>
        /// This hook has a default body, which runs when the module is licensed and tax data is
        /// present. It prepares the data by registration date and then writes the resulting tax id
        /// onto the accounting rows.
        /// </summary>
        protected virtual void PrepareUpdatePrimaNota_FiscalitaAgevolata()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.FiscalitaAgevolata) && Entity.DatiFiscalitaAgevolata != null)
            {
                DatiFiscalitaAgevolataDataLayer dalFiscalitaAgevolata = CreateDataLayer<DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");

                dalFiscalitaAgevolata.PrepareUpdate(Entity.DataRegistrazione, Entity.DatiFiscalitaAgevolata);

                AggiornaIdFiscalitaSuRigheContabili(Entity.DatiFiscalitaAgevolata.IdFiscalita);
            }
        }

        /// <summary>
        /// This is an empty hook, called only when the causale has ventilated receipts.
        /// </summary>
        protected virtual void PrepareUpdatePrimaNota_CorrispettiviVentilati()
        {
        }

        /// <summary>
        /// Creates, closes or refreshes the due dates of every accounting row that generates them,
        /// and then hands both due lists to the due-date data layer. Entries of type Anticipi
        /// return at once, so they skip the data layer and the linking of dues to rows.
        /// </summary>
        private void PrepareUpdatePrimaNota_Scadenze()
        {
            if (Entity.TipoDocumento == TipologiaDocumento.Anticipi)
            {
                return;
            }

            // A row takes part only when GeneraScadenze is set and the sum of its DARE and AVERE
            // amounts in the value currency is not zero.
            foreach (PrimaNotaRigaContabileBase riga in Entity.GetRigheContabili().Where(r => r.GeneraScadenze && (r.ImportoDareVB + r.ImportoAvereVB) != Decimal.Zero))
            {


                // Manual due dates skip all per-row work, but the data layer below still runs.
                // Inside this branch ScadenzeManuali is false, so the Partita assignments below
                // always take Entity.Partita.
                if (Entity.ScadenzeManuali == false)
                {
                    // Because && binds tighter than ||, a row counts as new when it has no due id.
                    // It also counts as new when its due id is in neither the opening list nor the
                    // closing list.
                    if (riga.IdScadenza == 0 || Entity.ScadenzeApertura.Count(a => a.IdScadenza == riga.IdScadenza) == 0 && Entity.ScadenzeChiusura.Count(a => a.IdScadenza == riga.IdScadenza) == 0)
                    {
                        if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
                        {
                            // With an active withholding tax, a customer row on the entity's own
                            // registry whose amount equals the withholding closes a due instead of
                            // generating one. The amount is AVERE for a positive VAT sign and DARE
                            // for a negative one.
                            if (((PrimaNotaDocumentoEntity)Entity).SoggettoARitenutaAccontoAttiva)
                            {
                                // Ritenuta is compared with the row amount, and RitenutaVB is
                                // passed on to the closing as the cash amount in the value
                                // currency.
                                Decimal nmpRitenutaImponibile = ((PrimaNotaDocumentoEntity)Entity).Ritenuta;
                                Decimal nmpRitenutaCassa = ((PrimaNotaDocumentoEntity)Entity).RitenutaVB;

                                if (Entity.CausaleEDI.SegnoIVA == Segno.Positivo)
                                {
                                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente &&
                                        riga.IdAnagrafica == Entity.IdAnagrafica &&
                                        riga.ImportoAvere == nmpRitenutaImponibile)
                                    {
                                        ChiudiScadenza(riga.IdRiga, nmpRitenutaImponibile, nmpRitenutaCassa);
                                    }
                                    else
                                    {
                                        GeneraScadenze(riga);
                                    }
                                }
                                else
                                {
                                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente &&
                                        riga.IdAnagrafica == Entity.IdAnagrafica &&
                                        riga.ImportoDare == nmpRitenutaImponibile)
                                    {
                                        ChiudiScadenza(riga.IdRiga, nmpRitenutaImponibile, nmpRitenutaCassa);
                                    }
                                    else
                                    {
                                        GeneraScadenze(riga);
                                    }
                                }
                            }
                            else
                            {
                                GeneraScadenze(riga);
                            }
                        }
                        else
                        {
                            GeneraScadenze(riga);
                        }
                    }
                    else
                    {
                        // The supplier rules apply only when the scadenze module is licensed and
                        // the entry is definitive. Otherwise the existing due follows the general
                        // rule further down.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Scadenze) && Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
                        {
                            // When any opening due belongs to a supplier, an extra reason to keep
                            // the existing dues is checked: rates still waiting for authorisation.
                            if (Entity.ScadenzeApertura.Count(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore) != 0)
                            {
                                // The existing dues are kept when any of the following holds: one
                                // of this row's openings was edited by hand or has NumeroRata 0; a
                                // rate waiting for authorisation reaches
                                // SogliaAutorizzazioneSingolaRata; linked closings exist; or the
                                // row has closings. For example, with a threshold of 1000, a
                                // DaAutorizzare rate of 1200 is kept, while one of 800 does not
                                // count.
                                if (Entity.ScadenzeApertura.Count(a => a.IdScadenza == riga.IdScadenza && (a.DataModificata || a.AnnotazioneModificata || a.ImportoModificato ||
                                                                        a.DataDocumentoModificata || a.NumeroDocumentoModificato || a.NumeroRata == 0)) != 0
                                    || Entity.ScadenzeApertura.Count(a => a.IdScadenza == riga.IdScadenza && (a.StatoAutorizzScad == StatoAutorizzazioneScadenze.DaAutorizzare &&
                                                                         ((a.ImportoDareVB != Decimal.Zero && a.ImportoDareVB >= Entity.SogliaAutorizzazioneSingolaRata) ||
                                                                         (a.ImportoAvereVB != Decimal.Zero && a.ImportoAvereVB >= Entity.SogliaAutorizzazioneSingolaRata)))) != 0
                                    || UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura)
                                    || Entity.ScadenzeChiusura.Count(a => a.IdScadenza == riga.IdScadenza) != 0
                                   )
                                {
                                    // A kept due only gets the current document date, unless the
                                    // user changed that date. It also gets the entry id and the
                                    // entry's partita.
                                    Entity.ScadenzeApertura
                                    .Where(a => a.IdScadenza == riga.IdScadenza).ToList()
                                    .ForEach(a =>
                                    {
                                        a.DataDocumento = a.DataDocumentoModificata ? a.DataDocumento : Entity.DataDocumento;
                                        a.IdDocumento = Entity.IdPrimaNota;
                                        a.Partita = Entity.ScadenzeManuali ? a.Partita : Entity.Partita;
                                    });

                                    // Closing dues always take the entry's document date and id,
                                    // even if a date was edited by hand.
                                    Entity.ScadenzeChiusura
                                    .Where(a => a.IdScadenza == riga.IdScadenza).ToList()
                                    .ForEach(a =>
                                    {
                                        a.DataDocumento = Entity.DataDocumento;
                                        a.IdDocumento = Entity.IdPrimaNota;
                                    });
                                }
                                else
                                {
                                    // Regenerates the dues of the row and passes the current
                                    // openings, which GeneraScadenze receives as a second
                                    // argument.
                                    GeneraScadenze(riga, Entity.ScadenzeApertura);
                                }
                            }
                            else
                            {
                                // For non-supplier dues, the kept-or-regenerate test is the same
                                // as the supplier test, without the authorisation condition.
                                if (Entity.ScadenzeApertura.Count(a => a.IdScadenza == riga.IdScadenza && (a.DataModificata || a.AnnotazioneModificata || a.ImportoModificato ||
                                                                        a.DataDocumentoModificata || a.NumeroDocumentoModificato || a.NumeroRata == 0)) == 0
                                    && !UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura)
                                    && Entity.ScadenzeChiusura.Count(a => a.IdScadenza == riga.IdScadenza) == 0
                                   )
                                {
                                    GeneraScadenze(riga, Entity.ScadenzeApertura);
                                }
                                else
                                {
                                    Entity.ScadenzeApertura
                                    .Where(a => a.IdScadenza == riga.IdScadenza).ToList()
                                    .ForEach(a =>
                                    {
                                        a.DataDocumento = a.DataDocumentoModificata ? a.DataDocumento : Entity.DataDocumento;
                                        a.IdDocumento = Entity.IdPrimaNota;
                                        a.Partita = Entity.ScadenzeManuali ? a.Partita : Entity.Partita;
                                    });

                                    Entity.ScadenzeChiusura
                                    .Where(a => a.IdScadenza == riga.IdScadenza).ToList()
                                    .ForEach(a =>
                                    {
                                        a.DataDocumento = Entity.DataDocumento;
                                        a.IdDocumento = Entity.IdPrimaNota;
                                    });
                                }
                            }
                        }
                        else
                        {
                            // The same rule also applies when the scadenze module is not licensed
                            // or the entry is provisional.
                            if (Entity.ScadenzeApertura.Count(a => a.IdScadenza == riga.IdScadenza &&
                                                                    (a.DataModificata || a.AnnotazioneModificata || a.ImportoModificato ||
                                                                        a.DataDocumentoModificata || a.NumeroDocumentoModificato || a.NumeroRata == 0)) == 0
                                && !UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura)
                                && Entity.ScadenzeChiusura.Count(a => a.IdScadenza == riga.IdScadenza) == 0
                               )
                            {
                                GeneraScadenze(riga, Entity.ScadenzeApertura);
                            }
                            else
                            {
                                Entity.ScadenzeApertura
                                .Where(a => a.IdScadenza == riga.IdScadenza).ToList()
                                .ForEach(a =>
                                {
                                    // The date of an opening edited by hand is kept, and otherwise
                                    // the entry's document date is used.
                                    a.DataDocumento = a.DataDocumentoModificata ? a.DataDocumento : Entity.DataDocumento;
                                    a.IdDocumento = Entity.IdPrimaNota;
                                    a.Partita = Entity.ScadenzeManuali ? a.Partita : Entity.Partita;
                                });

                                Entity.ScadenzeChiusura
                                .Where(a => a.IdScadenza == riga.IdScadenza).ToList()
                                .ForEach(a =>
                                {
                                    a.DataDocumento = Entity.DataDocumento;
                                    a.IdDocumento = Entity.IdPrimaNota;
                                });
                            }
                        }
                    }
                }
            }

            // After every row is handled, the data layer receives both due lists together with the
            // causale, the registration date and the exchange rate.
            ScadenzeDataLayer dalScadenze = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

            dalScadenze.PrepareUpdate(Entity.CausaleContabile, Entity.DataRegistrazione, Entity.ScadenzeApertura, Entity.ScadenzeChiusura, Entity.CambioEDI);

            // The dues are linked back to the accounting rows only after the data layer has
            // prepared them.
            Entity.CollegaScadenzeARighe();
        }
    }
}
