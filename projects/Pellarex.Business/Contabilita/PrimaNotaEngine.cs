/*
 * Loads, prepares and deletes accounting journal entries (prima nota) for the card engine, filling
 * a PrimaNotaEntity with company parameters, exchange rates, financial years, due dates and, when
 * the matching licences are enabled, analytic, budget and other module data. A new document goes
 * through Read(), a stored one through Read(pkValue, onlyBrowsing), and templates or copies
 * through ReadFromTemplate and ReadFromEntity. Each path ends by setting GestioneAutomaticaDate
 * from the company accounting parameters. The analytic data layers are created lazily and cached
 * in fields, so later calls reuse the same instance. Subclasses add behaviour through the empty
 * virtual hooks at the end.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Analitica;
using Pellarex.Tabelle;

using System.Collections.Generic;
using Pellarex.Agenti;
using Pellarex.Scadenziario;
using Pellarex.Magazzino;
using Pellarex.Anagrafiche;


namespace Pellarex.Contabilita
{
    public partial class PrimaNotaEngine : CardEngineBase
    {
        private HashSet<string> mContiRateiRiscontiDaCancellare;
        /// <summary>
        /// Backing fields for the lazily created analytic data layers below; they stay null until
        /// their property is first read.
        /// </summary>
        private MovimentiAnaliticiCDCDataLayer mMovimentiAnaliticiCDCDAL;
        private Pellarex.Common.MovimentiAnaliticiComDataLayer mMovimentoAnaliticiComDAL;
        private Pellarex.Common.MovimentiAnaliticiCDCDettagliDataLayer mMovimentoAnaliticoCdcDettagliDAL;
        private List<MovimentiCentriDiCostoCollegatiEntity> mMovimentiAnaliticiCdcCollegatiEntity;
        private MovimentoCommessaCollegatoEntity mMovimentoAnaliticoComCollegatoEntity;
        private MovimentiCentriDiCostoCollegatiEntity mMovimentoAnaliticoCdcDettagliCollegatoEntity;

        /// <summary>
        /// Creates the cost-centre movement data layer on first access and returns the cached
        /// instance afterwards.
        /// </summary>
        private Pellarex.Common.MovimentiAnaliticiCDCDataLayer MovimentiAnaliticiCDCDAL
        {
            get
            {
                if (mMovimentiAnaliticiCDCDAL == null)
                    mMovimentiAnaliticiCDCDAL = CreateDataLayer<Pellarex.Common.MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");
                return mMovimentiAnaliticiCDCDAL;
            }
        }

        /// <summary>
        /// Lazily creates and caches the job (commessa) movement data layer, in the same way as the
        /// cost-centre one.
        /// </summary>
        private Pellarex.Common.MovimentiAnaliticiComDataLayer MovimentiAnaliticiComDAL
        {
            get
            {
                if (mMovimentoAnaliticiComDAL == null)
                    mMovimentoAnaliticiComDAL = base.CreateDataLayer<Pellarex.Common.MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");

                return mMovimentoAnaliticiComDAL;
            }
        }

        /// <summary>
        /// Lazily creates and caches the detailed cost-centre movement data layer, which Read uses
        /// when the entity has DettagliCdc set.
        /// </summary>
        private Pellarex.Common.MovimentiAnaliticiCDCDettagliDataLayer MovimentoAnaliticoCdcDettagliDAL
        {
            get
            {
                if (mMovimentoAnaliticoCdcDettagliDAL == null)
                    mMovimentoAnaliticoCdcDettagliDAL = base.CreateDataLayer<Pellarex.Common.MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");

                return mMovimentoAnaliticoCdcDettagliDAL;
            }
        }

        /// <summary>
        /// Read() later switches on mItemName to choose the kind of note, so the item names that
        /// switch lists decide the defaults.
        /// </summary>
        protected PrimaNotaEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Casts the base business entity; if the base holds any other type this throws
        /// InvalidCastException.
        /// </summary>
        protected PrimaNotaEntity Entity
        {
            get
            {
                return (PrimaNotaEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// Adds header fields and per-row values to the data bag. Each per-row value is a single
        /// string with one ';'-terminated item per accounting row, in row order.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            dataBag.Add("NumeroDocumento", Entity.NumeroDocumento);
            dataBag.Add("Protocollo", Entity.Protocollo);
            dataBag.Add("Riferimento", Entity.Riferimento);
            dataBag.Add("Partita", Entity.Partita);

            String id_piano, partita, codiceCespite, idParcella, idFiscalità, tipoScadCollAnaRif;

            id_piano = String.Empty;
            partita = String.Empty;
            codiceCespite = String.Empty;
            idParcella = String.Empty;
            idFiscalità = String.Empty;
            tipoScadCollAnaRif = string.Empty;

            // Example: two rows with IdScadenza 5 and 0 give "5;0;". A null Partita or
            // CodiceCespite adds only the ';', because C# concatenation treats null as empty. With
            // no rows every value stays an empty string.
            foreach (PrimaNotaRigaContabileBase rCon in Entity.GetRigheContabili())
            {
                id_piano = id_piano + rCon.IdScadenza.ToString() + ";";
                partita = partita + rCon.Partita + ";";
                codiceCespite = codiceCespite + rCon.CodiceCespite + ";";
                idParcella = idParcella + rCon.IdParcella.ToString() + ";";
                idFiscalità = idFiscalità + rCon.IdFiscalitaAgevolata.ToString() + ";";
                // The enum is cast to int, so the bag holds its numeric value rather than its
                // name.
                tipoScadCollAnaRif = tipoScadCollAnaRif + ((int)rCon.TipoScadenzaCollegata).ToString() + ";";
            }

            dataBag.Add("IdScadenzaRighe", id_piano);
            dataBag.Add("PartitaRighe", partita);
            dataBag.Add("CespitiRighe", codiceCespite);
            dataBag.Add("IdParcellaRighe", idParcella);
            dataBag.Add("IdFiscalitaRighe", idFiscalità);
            dataBag.Add("TipoScadenzaCollegataRighe", tipoScadCollAnaRif);

            // When a single cost-centre movement exists the flag is true; otherwise it reflects
            // whether the list of cost-centre movements is non-null.
            if (Entity.GetMovimentoAnaliticoCdc() != null)
                dataBag.Add("MovimentiCDCGenerati", Entity.GetMovimentoAnaliticoCdc() != null);
            else
                dataBag.Add("MovimentiCDCGenerati", Entity.GetMovimentiAnaliticiCDC() != null);

            dataBag.Add("MovimentiComGenerati", Entity.GetMovimentoAnaliticoCom() != null);

            // True when at least one closing due date was originally a private accounting note and
            // had a definitive note as its old document type.
            dataBag.Add("EsistonoScadenzeDaOrdine", Entity.ScadenzeChiusura.Where(r => r.TipoDocumentoOriginale == TipologiaDocumento.PrimaNotaContabilePrivata &&
                                                                                       r.OldTipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva).Count() != 0);
        }

        /// <summary>
        /// A non-linked engine always deletes through the base. A linked provisional note is
        /// deleted only when the condition below holds, and any other linked note is deleted
        /// normally.
        /// </summary>
        protected override void Delete(DataDB db)
        {
            if (!LinkedEngine)
            {
                base.Delete(db);
            }
            else
            {
                // When OldTipoDocumento is PrimaNotaDefinitiva, none of the five clauses holds, so
                // the base delete is skipped for this provisional note.
                if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.ProvvisorioPerContabilizzazione)
                {
                    //DA MANTENERE
                    if ((Entity.TipoDocumentoCollegato != TipologiaDocumento.NotaCreditoFiscale && Entity.OldTipoDocumento != TipologiaDocumento.PrimaNotaDefinitiva)
                     || (Entity.TipoDocumentoCollegato != TipologiaDocumento.XInvoice && Entity.OldTipoDocumento != TipologiaDocumento.PrimaNotaDefinitiva)
                     || (Entity.TipoDocumentoCollegato != TipologiaDocumento.FatturaElettronicaPA && Entity.OldTipoDocumento != TipologiaDocumento.PrimaNotaDefinitiva)
                     || (Entity.TipoDocumentoCollegato != TipologiaDocumento.XCreditNote && Entity.OldTipoDocumento != TipologiaDocumento.PrimaNotaDefinitiva)
                     || (Entity.TipoDocumentoCollegato != TipologiaDocumento.NotaAccreditoElettronicaPA && Entity.OldTipoDocumento != TipologiaDocumento.PrimaNotaDefinitiva))
                    {
                        base.Delete(db);
                    }
                }
                else
                    base.Delete(db);
            }

            // Runs whether or not the base delete ran, and uses the same db so the budget
            // adjustment rows go in the same unit of work.
            if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico))
            {
                var budgetEconomicoDAL = CreateDataLayer<Pellarex.Common.BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");
                budgetEconomicoDAL.DeleteMovimentiRettifica(Entity, db);
            }
        }

        /// <summary>
        /// After the base copies the source entity, NuovoModelloDuplica prepares it as a new
        /// duplicate, and then the automatic-dates flag is refreshed from the company parameters.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            NuovoModelloDuplica();
            Entity.GestioneAutomaticaDate = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).DateCompetenzaAutomatiche;
            return Entity;
        }

        /// <summary>
        /// Builds a new, empty document. The item name sets its provisional or definitive type and
        /// whether it is a document note, then dates, parameters, financial years and module
        /// settings are filled in.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            // Names not listed leave the defaults from base.Read(). The "Rett" variant is
            // provisional and also marks the note as an adjustment.
            switch (mItemName)
            {
                case "PrimeNoteContabili":
                    ImpostaDatiNuovoDocumento(TipoPrimaNota.Attivo, false);
                    break;
                case "PrimeNoteDocumenti":
                    ImpostaDatiNuovoDocumento(TipoPrimaNota.Attivo, true);
                    break;
                case "PrimeNoteContabiliProvv":
                    ImpostaDatiNuovoDocumento(TipoPrimaNota.ProvvisorioPerContabilizzazione, false);
                    break;
                case "PrimeNoteDocumentiProvv":
                    ImpostaDatiNuovoDocumento(TipoPrimaNota.ProvvisorioPerContabilizzazione, true);
                    break;
                case "PrimeNoteContabiliRett":
                    ImpostaDatiNuovoDocumento(TipoPrimaNota.ProvvisorioPerContabilizzazione, false);
                    Entity.Rettifica = true;
                    break;
            }
            Entity.SetContiPercipientiDaScadenza(AlbeTorCommon.GetContiPercipienti(AlbeTor, Entity.IdPrimaNota, TipoAnagraficaClienteFornitoreLeads.Fornitore, TipoRata.RataIva));

            // Both dates are set before the financial-year lookups below, which read them.
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            if (Entity.TipoDocumento == TipologiaDocumento.RegistriCompetenza)
            {
                Entity.DataCompetenzaContabile = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);//ultima giornata del mese
            }
            else
            {
                Entity.DataCompetenzaContabile = UserContext.Current.DataApplicazione;//data sistema
            }
			Entity.ChiusureCollegate = false;

            Entity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
            Entity.Impostazioni.SetParametriAziendaVendite(AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor));

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                ImpostaParametriAziendaAnalitica();
            }
            // The second argument is true here and false when an existing document is read.
            Entity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, Entity.Proprieta), true);
            Entity.SetDatiDefaultAnalitica();

            // A new document takes its analytic causal through SetCausaleAnalitica, while an
            // existing one copies the causal flags in ImpostaCausaleAnalitica.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                Pellarex.Analitica.CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CodCausaleCommessa);
                Entity.SetCausaleAnalitica(causaleAnalitica);
            }

            // GetCambio is called without currency or date here, whereas the existing-document
            // read passes Entity.Divisa and GetDataCambio().
            Entity.SetCambio(AlbeTorCommon.GetCambio(AlbeTor));
            Entity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione));
            Entity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaContabile));
            Entity.SetEsercizioDataApplicazione(AlbeTorCommon.GetEsercizio(AlbeTor));

            Entity.Impostazioni.SetParametriPercipienti(AlbeTorCommon.GetParametriAziendaPercipienti(this.AlbeTor));

            SetParametriAutorizzazioni();

            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.BudgetEconomico))
            {
                Pellarex.Common.ParametriBDGEconomico parametriBDG = AlbeTorCommon.GetParametriBDGEconomico(this.AlbeTor);
                Entity.DisabilitaControlloBDGEconomico = parametriBDG.DisabilitaControlliAlSalvataggio;
            }

            Entity.GestioneAutomaticaDate = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).DateCompetenzaAutomatiche;
            return Entity;
        }
        /// <summary>
        /// Shared by both Read paths and does nothing unless the due-date authorisation licence is
        /// enabled.
        /// </summary>
        protected void SetParametriAutorizzazioni()
        {
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.AutorizzazioneScadenze))
            {
                // metto a true se ci sono scadenze PREGRESSE non autorizzate
                Entity.IsScadenzePregresseAutorizzazioni = Entity.ScadenzeApertura != null
                    && Entity.ScadenzeApertura.FirstOrDefault(x => x.StatoAutorizzScad == StatoAutorizzazioneScadenze.DaAutorizzare) != null;
                // Without an authorisation class, a fixed threshold of 999999999 is used for a
                // single instalment.
                if (!string.IsNullOrEmpty(Entity.Impostazioni.ClasseAutorizzazione))
                {
                    Entity.SogliaAutorizzazioneSingolaRata = AlbeTorTabelle.GetClasseAutorizzazione(AlbeTor, Entity.Impostazioni.ClasseAutorizzazione).SogliaSingolaScadenza;
                }
                else
                    Entity.SogliaAutorizzazioneSingolaRata = 999999999;
            }
        }


        /// <summary>
        /// Loads the company analytic parameters, then, only when the default cost centre or job
        /// code is non-blank and its lookup is valid, copies that item's split type into the
        /// settings. Otherwise the split type is left as SetParametriAnalitica set it.
        /// </summary>
        private void ImpostaParametriAziendaAnalitica()
        {
            Entity.Impostazioni.SetParametriAnalitica(AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor));
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.CentroDiCosto))
            {
                CentroDiCosto cdc = AlbeTorAnalitica.GetCentroDiCosto(AlbeTor, Entity.Impostazioni.CentroDiCosto);
                if (cdc.IsValid)
                {
                    Entity.Impostazioni.TipoRipartoCDC = cdc.TipoRiparto;
                }
            }
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.Commessa))
            {
                Commessa commessa = AlbeTorAnalitica.GetCommessa(this.AlbeTor, Entity.Impostazioni.Commessa);

                if (commessa.IsValid)
                {
                    Entity.Impostazioni.TipoRipartoCommessa = commessa.TipoRiparto;
                }
            }
        }

        /// <summary>
        /// Copies the generate-cost-centre, generate-job and split-type settings from the analytic
        /// causal named by CodCausaleCommessa. It runs only on the existing-document read path.
        /// </summary>
        private void ImpostaCausaleAnalitica()
        {
            Pellarex.Analitica.CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CodCausaleCommessa);
            Entity.GeneraMovimentoCentroDiCosto = causaleAnalitica.GeneraMovimentoCentroDiCosto;
            Entity.GeneraMovimentoCommessa = causaleAnalitica.GeneraMovimentoCommessa;
            Entity.TipoRipartoCausaleAnalitica = causaleAnalitica.TipoRipartizione;
        }
        /// <summary>
        /// Refreshes every row of a template with account results for the current context, then
        /// loads analytic parameters and prepares the copy as a new document.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.GestioneAutomaticaDate = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).DateCompetenzaAutomatiche;
            DateTime giornataSuccessiva = UserContext.Current.DataApplicazione;
            // For RegistriCompetenza the end-of-month date is used, otherwise the application
            // date. The application date itself is always passed as the second date.
            DateTime dataUltmimoGSOrRegistriCompetenza = Entity.TipoDocumento == TipologiaDocumento.RegistriCompetenza
                    ? DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione) : UserContext.Current.DataApplicazione;
            foreach (PrimaNotaRigaContabileBase rCont in Entity.GetRigheContabili())
            {
                rCont.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, rCont.CodiceConto, rCont.TipoAnagrafica, rCont.IdAnagrafica, dataUltmimoGSOrRegistriCompetenza, giornataSuccessiva));
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                ImpostaParametriAziendaAnalitica();
            }

            NuovoModelloDuplica();
            return Entity;
        }

        /// <summary>
        /// Loads a stored note. The full branch (onlyBrowsing false) also loads numbering,
        /// parameters, due dates and module data, while the steps after it run in both modes. Each
        /// Logger.StartTime handle is closed by the matching StopTime.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            long startTime = Logger.StartTime(null, mItemName);
            long readTime = Logger.StartTime("framework", mItemName);
            base.Read(pkValue, onlyBrowsing);
            Logger.StopTime(readTime);
            // Captured right after the base read, before anything changes TipoDocumento. Delete
            // and the data bag compare against it.
            Entity.OldTipoDocumento = Entity.TipoDocumento;
            long dbCount = Logger.StartTime("Only Browsing", mItemName);
            Entity.SetContiPercipientiDaScadenza(AlbeTorCommon.GetContiPercipienti(AlbeTor, Entity.IdPrimaNota, TipoAnagraficaClienteFornitoreLeads.Fornitore, TipoRata.RataIva));

            if (!onlyBrowsing)
            {
                RefreshNumerazioni(false);

                Entity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
                Entity.Impostazioni.SetParametriAziendaVendite(AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor));
                Entity.Impostazioni.SetParametriPercipienti(AlbeTorCommon.GetParametriAziendaPercipienti(this.AlbeTor));

                ScadenzeDataLayer scadenzeDAL = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

                // pkValue goes through Convert.ToInt32, so it must be convertible to an int.
                Entity.SetScadenze(scadenzeDAL.Read(Entity.TipoDocumento, Convert.ToInt32(pkValue)));

                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    ImpostaParametriAziendaAnalitica();
                }

                Entity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, Entity.Proprieta), false);

                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    ImpostaCausaleAnalitica();
                }

                ModuloIntrastat();

                if (LicenseHelper.IsEnabled(ModuliGestionali.FiscalitaAgevolata))
                {
                    DatiFiscalitaAgevolataDataLayer fiscalitaDAL = CreateDataLayer<DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");
                    Entity.SetFiscalitaAgevolata(fiscalitaDAL.Read(Entity.TipoDocumento, Entity.IdDocumento));
                }
                if (LicenseHelper.IsEnabled(ModuliGestionali.Provvigioni))
                {
                    ScadenzaProvvigioneDataLayer spDAL = CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");
                    Entity.SetScadenzeProvvigioni(spDAL.Read(Entity.TipoDocumento, Entity.IdDocumento));
                }
                // Virtual hook, empty here, called only when the full document is loaded.
                SetRegistroVentilato();
            }
            Logger.StopTime(dbCount);

            Entity.SetCausale(AlbeTorCommon.GetCausaliContabili(this.AlbeTor, Entity.CausaleContabile), false);

            // Unlike the other hooks, this one is called in both browsing and full mode and
            // receives the flag.
            SetImportiDaStornare(onlyBrowsing);

            // The stored fixing is saved before SetCambio replaces the exchange data, then put
            // back into the exchange data and read again into the entity.
            decimal fixingEnt = Entity.Fixing;
            Entity.SetCambio(AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, GetDataCambio()));
            Entity.CambioEDI.SetFixing(fixingEnt);
            Entity.Fixing = Entity.CambioEDI.Fixing;
            Entity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaContabile));
            Entity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione));
            Entity.SetEsercizioDataApplicazione(AlbeTorCommon.GetEsercizio(AlbeTor));
            // Called after the exchange rate and financial years are set, so the values it records
            // include them.
            Entity.SetValoriOriginari();
           
            long percipienti = Logger.StartTime("Percipienti", mItemName);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Servizi))
            {
                DatiParcelleDataLayer parcelleDAL = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                Entity.SetDatiParcelle(parcelleDAL.Read(Entity.TipoDocumento, Entity.IdDocumento, false));
                Entity.ParcellaFromProforma = parcelleDAL.IsParcellaFromProforma(Entity.TipoDocumento, Entity.IdPrimaNota);
            }
            Logger.StopTime(percipienti);

            // Totals are computed after the parcel data is loaded and before accruals and analytic
            // totals are read.
            Entity.CalcolaTotali(false);

            long rateiRisconti = Logger.StartTime("Ratei e Risconti", mItemName);

            // Accrual and deferral rules load only with the licence, for causals whose
            // TipoMovimento is not 5 and for notes that are Attivo. A null result leaves the
            // entity unchanged.
            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti) && Entity.CausaleEDI.TipoMovimento != 5 && Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Attivo)
            {
                DefinizioneRateiRiscontiDataLayer plrDal = CreateDataLayer<DefinizioneRateiRiscontiDataLayer>("DefinizioneRateiRiscontiDataLayer");
                List<RigaDefinizioneRateiRisconti> regole = plrDal.Read(Entity.IdPrimaNota);
                if (regole != null)
                    Entity.SetRateiRisconti(regole);
            }
            Logger.StopTime(rateiRisconti);

            long analitica = Logger.StartTime("Centri di Costo", mItemName);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // The detailed and plain cost-centre movements are mutually exclusive here and
                // chosen by DettagliCdc.
                if (Entity.DettagliCdc)
                {
                    Entity.SetMovimentoAnaliticoCdcDettagli(MovimentoAnaliticoCdcDettagliDAL.Read_PrimaNota(Entity.IdPrimaNota));
                    // Reads the field directly. This works only because the property call on the
                    // previous line has just created it.
                    Entity.MovimentiCDCGenerati = mMovimentoAnaliticoCdcDettagliDAL.CheckMovimentiGenerati(Entity.IdPrimaNota, Entity.TipoDocumento, TipoMovimentazioneAnalitica.Contabilita);
               }
                else
                {
                    Entity.SetMovimentiAnaliticiCDC(MovimentiAnaliticiCDCDAL.Read_PrimaNota(Entity.IdPrimaNota));
                    Entity.RiferimentoLinkMovSpeseCdcEntity = MovimentiAnaliticiCDCDAL.Read_RiferimentiLinkMovSpeseCdc(Entity.IdPrimaNota);
                    // Same reliance as above: the property on the line before sets
                    // mMovimentiAnaliticiCDCDAL before this field access.
                    Entity.MovimentiCDCGenerati = mMovimentiAnaliticiCDCDAL.CheckMovimentiGenerati(Entity.IdPrimaNota, Entity.TipoDocumento, TipoMovimentazioneAnalitica.Contabilita);
                }

                Logger.StopTime(analitica);

                long commesse = Logger.StartTime("Commesse", mItemName);
                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    Entity.SetMovimentoAnaliticoCom(MovimentiAnaliticiComDAL.Read_PrimaNota(Entity.IdPrimaNota));
                    // mMovimentoAnaliticiComDAL is set by the property call on the previous line.
                    Entity.MovimentiComGenerati = mMovimentoAnaliticiComDAL.CheckMovimentiGenerati(Entity.IdPrimaNota, Entity.TipoDocumento, TipoMovimentazioneAnalitica.Commessa);
                }

                Logger.StopTime(commesse);

                // ToList takes a snapshot of the rows before the loop. Without a job movement the
                // job total stays as it was, and without a detailed cost-centre movement the
                // cost-centre total does. A row with no linked lines gets 0.
                foreach (var rCont in Entity.GetRigheContabili().ToList())
                {
                    if (Entity.GetMovimentoAnaliticoCom() != null)
                    {
                        // Example: two job lines linked to this row, with RicavoVB 100 and CostoVB
                        // 0, and RicavoVB 0 and CostoVB 40, give a row total of 140.
                        rCont.TotaleAnaliticaRigaCom = Entity.GetMovimentoAnaliticoCom().Righe.
                            Where(a => a.LinkIdRigaPrimaNota == rCont.IdRiga).
                            Sum(b => b.RicavoVB + b.CostoVB);
                    }
                    if (Entity.GetMovimentoAnaliticoCdc() != null)
                    {
                        rCont.TotaleAnaliticaRigaCdc = Entity.GetMovimentoAnaliticoCdc().Righe.
                            Where(a => a.LinkIdRigaPrimaNota == rCont.IdRiga).
                            Sum(b => b.RicavoVB + b.CostoVB);
                    }
                }
            }

            // Evaluated after due dates are loaded, so the pending-authorisation flag sees
            // ScadenzeApertura. In browsing mode those due dates are not loaded here.
            SetParametriAutorizzazioni();
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.BudgetEconomico))
            {
                Pellarex.Common.ParametriBDGEconomico parametriBDG = AlbeTorCommon.GetParametriBDGEconomico(this.AlbeTor);
                Entity.DisabilitaControlloBDGEconomico = parametriBDG.DisabilitaControlliAlSalvataggio;
            }

            Logger.StopTime(startTime);
            Entity.GestioneAutomaticaDate = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).DateCompetenzaAutomatiche;

            return Entity;
        }
        #region virtual methods

        /// <summary>
        /// Empty here; subclasses override it to set amounts to reverse. It is called in both read
        /// modes.
        /// </summary>
        protected virtual void SetImportiDaStornare(bool onlyBrowsing)
        {

        }

        /// <summary>
        /// Empty here; a subclass can override it to set up the ventilated VAT register during a
        /// full read.
        /// </summary>
        protected virtual void SetRegistroVentilato()
        {

        }

        /// <summary>
        /// Empty here; a subclass can override it to load Intrastat data during a full read.
        /// </summary>
        protected virtual void ModuloIntrastat()
        {
        }

        #endregion

    }
}
