/*
 * Extends PrimaNotaEngine for document-type journal entries. The read overrides add data the base
 * class does not load: split-payment flags from the counterparty, the VAT section, plafond
 * amounts, and a set of Old* snapshots of flags and declaration ids. The check overrides add
 * messages to a MessageList, and some of them raise a blocking flag. GenerateLinkedEntity builds
 * engines for linked documents (integration self-invoice, extra-EU entries, fixed assets,
 * split-payment giroconto) and keeps their entities in private fields. UpdateLinkedId and Update
 * later read those fields to write DocumentoCollegato and IdMovCespite back.
 * DeletePreviousDataPrimaNota compares the Old* snapshots with current values to undo what the
 * stored version had written.
 */
using Pellarex.Analitica;
using Pellarex.Cespiti;
using Pellarex.Common;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Intrastat;
using Pellarex.Magazzino;
using Pellarex.Scadenziario;
using Pellarex.Servizi;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine per Prima Nota Documenti
    /// </summary>
    /// <remarks>Classe</remarks>
    /// <history>
    /// Rev. 4.3.0.0
    /// Nuova classe di tipo "Engine" per le Prima Nota Documento
    /// </history>
    public class PrimeNoteDocumentiEngine : PrimaNotaEngine
    {
        /// <summary>
        /// PrimaNotaContabileEntity class
        /// </summary>
        private Contabilita.PrimaNotaContabileEntity mPrimaNotaGirocontoSplitPayment = null;

        /// <summary>
        /// PrimaNotaEngine class
        /// </summary>
        private Contabilita.PrimaNotaEngine mPrimaNotaIntegrazioneEngine = null;

        /// <summary>
        /// PrimaNotaDocumentoEntity class
        /// </summary>
        private Contabilita.PrimaNotaDocumentoEntity mPrimaNotaIntegrazioneEntity = null;

        /// <summary>
        /// PrimaNotaEngine class
        /// </summary>
        private Contabilita.PrimaNotaEngine mPrimaNotaContabileIntegrazioneEngine = null;

        /// <summary>
        /// PrimaNotaContabileEntity class
        /// </summary>
        private Contabilita.PrimaNotaContabileEntity mPrimaNotaContabileIntegrazioneEntity = null;

        /// <summary>
        /// MovimentiCespitiEngine class
        /// </summary>
        private Cespiti.MovimentiCespitiEngine mMovimentoCespiteIntegrazioneEngine = null;

        /// <summary>
        /// MovimentiCespitiEntity class
        /// </summary>
        private Cespiti.MovimentiCespitiEntity mMovimentoCespiteIntegrazioneEntity = null;

        /// <summary>
        /// Holds one fixed-asset entity for each asset row handled by
        /// GenerateLinkedEntity_CespiteInAmmortamento, in the same order as the engines it adds to
        /// the linked list. Each call replaces it with a new list, so it only reflects the latest
        /// generation.
        /// </summary>
        private List<CespitiInAmmortamentoEntity> mCespitiDaCreareEntity = null;

        /// <summary>
        /// Costruttore vuoto
        /// </summary>
        /// <remarks>Costruttore</remarks>
        /// <history>
        /// Rev. 4.3.0.0
        /// </history>
        protected PrimeNoteDocumentiEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// Entity
        /// </summary>
        /// <remarks>Proprietà protetta</remarks>
        /// <history>
        /// Rev. 4.3.0.0
        /// </history>
        new protected PrimaNotaDocumentoEntity Entity
        {
            // Hides the base Entity with a typed view of the same business object. The cast throws
            // InvalidCastException if mBusinessEntity holds any other entity type, so this engine
            // must only be paired with PrimaNotaDocumentoEntity instances.
            get { return (Contabilita.PrimaNotaDocumentoEntity)this.mBusinessEntity; }
        }

        /// <summary>
        /// Builds a copy or new model of a document entry. The counterparty is resolved again from
        /// the anagrafica, but the payment condition and currency of the source document are kept.
        /// Plafond values are reset to the new document's own rows.
        /// </summary>
        protected override void NuovoModelloDuplica_PrimaNotaDocumento()
        {
            // The base call runs first so that the entity fields read below (anagrafica, causale,
            // dates) already hold the duplicated values.
            base.NuovoModelloDuplica_PrimaNotaDocumento();
            // Payment condition and currency are captured before SetControparte, because that call
            // may replace them with the counterparty defaults.
            string CondizionePagamentoOld = Entity.CondizionePagamento;
            string DivisaOld = Entity.Divisa;

            // Without an anagrafica there is no counterparty to resolve, so condition, currency
            // and counterparty are left exactly as the base duplicate produced them.
            if (Entity.IdAnagrafica != 0)
            {
                // Counterparty data are resolved at the document date when one exists, otherwise
                // at the registration date. For example, a duplicate with a null DataDocumento
                // dated 15 March registration is resolved as of 15 March.
                if (Entity.DataDocumento == DBHelper.NullDateValue)
                    Entity.SetControparte(AlbeTorContabilita.GetContropartePrimaNotaResult(this.AlbeTor, Entity.TipoControparte, Entity.IdAnagrafica, Entity.CausaleContabile, Entity.DataRegistrazione, Entity.ContoClienteFornitore), false);
                else
                    Entity.SetControparte(AlbeTorContabilita.GetContropartePrimaNotaResult(this.AlbeTor, Entity.TipoControparte, Entity.IdAnagrafica, Entity.CausaleContabile, Entity.DataDocumento, Entity.ContoClienteFornitore), false);

                // Restores the source document's payment condition whenever the counterparty
                // default differed, so a duplicate keeps the terms it was copied with.
                if (CondizionePagamentoOld != Entity.CondizionePagamento)
                {
                    Entity.CondizionePagamento = CondizionePagamentoOld;
                }
                // Same rule for the currency: a counterparty default currency never overrides the
                // duplicated one.
                if(DivisaOld != Entity.Divisa)
                {
                    Entity.Divisa = DivisaOld;
                }
            }

            // Reloads the full VAT rate array, which later checks such as CheckAliquoteIva and
            // CheckUpdatePrimaNota_IvaPerCassaAliquoteNonImp search by code.
            Entity.SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(this.AlbeTor));


            // Only purchase registers carry plafond. Setting the Precedente pair equal to the
            // current amount and date makes them the baseline that ControlloParametriIva nets out
            // and that DeletePreviousDataPrimaNota_StornaPlafond subtracts.
            if (Entity.TipoRegistro == TipoRegistro.Acquisti)
            {
                Entity.ImportoPlafond = Entity.GetTotalePlafond();
                Entity.ImportoPlafondPrecedente = Entity.ImportoPlafond;
                Entity.DataPlafondPrecedente = Entity.DataPlafond;
            }
            else
            {
                // Other registers get a zero amount and a null date, so StornaPlafond returns
                // immediately and UpdatePlafond writes nothing for them.
                Entity.ImportoPlafond = 0;
                Entity.ImportoPlafondPrecedente = 0;
                Entity.DataPlafondPrecedente = DBHelper.NullDateValue;
            }

            // Runs last, once counterparty, currency and plafond values are final.
            SetParametriAutorizzazioni();
        }

        /// <summary>
        /// After the base update, adds this document's plafond amount to the yearly used plafond. A
        /// zero amount skips the write entirely.
        /// </summary>
        protected override void UpdatePlafond(DataDB db)
        {
            base.UpdatePlafond(db);
            if (Entity.ImportoPlafond != decimal.Zero)
            {
                // AggiornaPlafond increases PlafondUtilizzato for the year of DataPlafond, either
                // per activity or company-wide.
                AggiornaPlafond(db, Entity.ImportoPlafond, Entity.DataPlafond);
                // The amount just added becomes the new baseline, so a later modification or
                // deletion subtracts exactly what was added here.
                Entity.ImportoPlafondPrecedente = Entity.ImportoPlafond;
            }
        }

        /// <summary>
        /// Writes the Intrastat data of the entry, with a sign and the document number and date,
        /// when the Intrastat module is licensed and the entry generates Intrastat data.
        /// </summary>
        protected override void UpdateIntrastat(DataDB db)
        {
            base.UpdateIntrastat(db);
            if (LicenseHelper.IsEnabled(ModuliGestionali.Intrastat) && Entity.GeneraIntrastat)
            {
                string numeroDocumento = Entity.NumeroDocumento;
                DateTime dataDocumento = Entity.DataDocumento;
                // When an integration document exists, the Intrastat record carries its number and
                // date instead of the original's. mPrimaNotaIntegrazioneEntity is set by
                // GenerateLinkedEntity_PrimaNotaIntegrazione under this same flag, so that
                // generation must have run first.
                if (Entity.GeneraPrimaNotaIntegrazione)
                {
                    numeroDocumento = this.mPrimaNotaIntegrazioneEntity.NumeroDocumento;
                    dataDocumento = mPrimaNotaIntegrazioneEntity.DataDocumento;
                }
                IntrastatDataLayer intrastatDataLayer = this.CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
                // The sign is -1 for credit notes (issued, received and non-EU variants). It is
                // also -1 for deferred invoices or AnalogaRicevuta whose causal has a negative VAT
                // sign. Because && binds tighter than ||, the sign test only applies to those last
                // two types. For example, a FatturaDifferita with SegnoIVA Negativo gives -1, and
                // with Positivo stays 1.
                int segno = 1;
                if (Entity.TipoDocumentoCollegato == TipologiaDocumento.NotaDiCreditoRicevuta ||
                    Entity.TipoDocumentoCollegato == TipologiaDocumento.NotaDiCreditoEmessa ||
                    Entity.TipoDocumentoCollegato == TipologiaDocumento.NotaNDIExtraComunitariaEmessa ||
                    Entity.TipoDocumentoCollegato == TipologiaDocumento.NotaNDIExtraComunitariaRicevuta ||
                    (Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaDifferita ||
                    Entity.TipoDocumentoCollegato == TipologiaDocumento.AnalogaRicevuta) && Entity.CausaleEDI.SegnoIVA == Segno.Negativo)
                    segno = -1;

                // Without an Intrastat header there is nothing to write, and the data layer is not
                // called.
                if (Entity.TestaIntrastat != null)
                    intrastatDataLayer.Update(db, Entity.TestaIntrastat, Entity.TipoDocumento, Entity.IdDocumento, numeroDocumento, dataDocumento, segno);
            }
        }

        /// <summary>
        /// Plafond check for purchase documents. It returns early, with no message, for:
        /// non-purchase registers, AnalogaRicevuta when PlafondSuPNProvvisorie is off, receipts,
        /// and documents without VAT rows.
        /// </summary>
        protected override void CheckPlafond(MessageList messageList, ref bool erroriBloccanti)
        {
            base.CheckPlafond(messageList, ref erroriBloccanti);
            if ((Entity.TipoRegistro != TipoRegistro.Acquisti) ||
                ((Entity.TipoDocumento == TipologiaDocumento.AnalogaRicevuta) && ((Contabilita.PrimaNotaEntity)Entity).Impostazioni.PlafondSuPNProvvisorie == false) ||
                ((Entity.TipoDocumento == TipologiaDocumento.Scontrini) || Entity.RigheIva.Count() == 0))
            {
                return;
            }

            // Stores the recomputed plafond total on the entity as a side effect. UpdatePlafond
            // later adds this same value to the yearly total.
            Entity.ImportoPlafond = Entity.GetTotalePlafond();
            // A document with no plafond rows needs neither a plafond date nor VAT parameters.
            if (Entity.ImportoPlafond == decimal.Zero)
            {
                return;
            }

            // A plafond amount without a plafond date is a blocking error, because the year and
            // the parameters to check against both come from that date.
            if (DBHelper.IsNullDate(Entity.DataPlafond))
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stata indicata la data plafond", -1, MessageType.Error));
                erroriBloccanti = true;
                return;
            }

            var factory = base.AlbeTor;
            // The VAT section for the registration year supplies the activity code used when
            // activities are kept separate.
            Common.SezionaliIVA parametri = AlbeTorCommon.GetSezionaleIva(factory, Entity.TipoRegistroIva, (short)((Common.DocumentoEntityBase)Entity).DataRegistrazione.Year, Entity.SezionaleIva);

            Common.ParametriIvaBase parIva = null;
            // A definitive entry in a company with separate activities is checked against that
            // activity's VAT parameters at the plafond date. Every other case uses the
            // company-wide parameters.
            if (((Common.ParametriAzienda)AlbeTorCommon.GetParametriAziendaContabili(factory)).AttivitaSeparate && Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
                parIva = AlbeTorCommon.GetParametriIvaAttivita(factory, Entity.DataPlafond, parametri.CodAttivita);
            else
                parIva = AlbeTorCommon.GetParametriIva(factory, Entity.DataPlafond);

            ControlloParametriIva(messageList, parIva, ref erroriBloccanti);
        }

        /// <summary>
        /// Reloads a stored entry for regeneration as a linked document. It also restores plafond
        /// baselines, split-payment status and Old* snapshots so that the later save can tell what
        /// changed.
        /// </summary>
        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            base.ReadRegenerate(pkValue);
            // Plafond amount and baseline are both taken from the current rows, so the entry
            // starts with no pending plafond difference.
            Entity.ImportoPlafond = Entity.GetTotalePlafond();
            Entity.ImportoPlafondPrecedente = Entity.ImportoPlafond;
            Entity.DataPlafondPrecedente = Entity.DataPlafond;
            // For clients the split-payment flag is copied directly. For suppliers it is the
            // inverse of NoSoggettoSplitPayment. If the anagrafica is missing or invalid, the flag
            // keeps whatever the base read set.
            if (Entity.TipoControparte == TipoAnagraficaOperativa.Cliente)
            {
                AnagraficaCliente anag = AlbeTorCommon.GetAnagraficaCliente(base.AlbeTor, Entity.IdAnagrafica);
                if (anag != null && anag.IsValid)
                {
                    Entity.IsSoggettoSplitPayment = anag.SoggettoSplitPayment;
                }
            }
            if (Entity.TipoControparte == TipoAnagraficaOperativa.Fornitore)
            {
                AnagraficaFornitore anagFornitore = AlbeTorCommon.GetAnagraficaFornitore(base.AlbeTor, Entity.IdAnagrafica);
                if (anagFornitore != null && anagFornitore.IsValid)
                {
                    Entity.IsSoggettoSplitPayment = !anagFornitore.NoSoggettoSplitPayment;
                }
            }

            // Snapshots of the flags as stored. DeletePreviousDataPrimaNota_Intrastat,
            // DeletePreviousPrimaNotaIntegrazione_Autofattura, Update and the checks compare them
            // with the edited values to see what was switched off.
            Entity.OldIntracomunitario = Entity.Intracomunitario;
            Entity.OldReverseCharge = Entity.ReverseCharge;
            Entity.OldGeneraAutoFattura = Entity.GeneraAutofattura;
            Entity.OldMonteacquisti = Entity.MonteAcquisti;

            // The VAT section is fetched once here and used both to configure the entity and to
            // compute the stored split-payment state.
            SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(base.AlbeTor, Entity.TipoRegistroIva, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
            Entity.GestisciSezionaleIva(sezionaleIva);
            // The stored split-payment status comes from the VAT section and the base-currency tax
            // total. Read derives it differently, from the linked document and flags.
            Entity.OldIsSplitPayment = Entity.IsPrimaNotaSplitPayment(sezionaleIva, Entity.TotaleImpostaVB);

            // Declaration snapshots let the declaration-of-intent storno find the link rows
            // written at the previous save.
            Entity.OldIdDichiarazione = Entity.IdDichiarazione;
            Entity.OldIdDichiarazione2 = Entity.IdDichiarazione2;
            return Entity;
        }

        /// <summary>
        /// Full read of a stored entry by key. It adds closure state, counterparty flags, Old*
        /// snapshots, linked closings, non-taxable totals, withholding and margin settings on top
        /// of the base read.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // Timing covers the work up to the Logger.StopTime call further down; the company
            // parameter reads after that point are not included.
            long start = Logger.StartTime((string)null, mItemName);
            base.Read(pkValue, onlyBrowsing);
            ContabilitaDataLayer contabilitaDataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            // Asks the data layer whether the entry was forcibly closed, using its IdPrimaNota.
            Entity.DocumentoChiusoForzatamente = contabilitaDataLayer.DocumentoChiusoForzatamente(Entity.IdPrimaNota);
            if (Entity.TipoControparte == TipoAnagraficaOperativa.Cliente)
            {
                // A client sets both the public-body flag and the split-payment flag. A supplier
                // sets only split payment, and only when the anagrafica is found and valid.
                AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, Entity.IdAnagrafica);
                Entity.IsEntePubblico = anagraficaCliente.EntePubblico;
                Entity.IsSoggettoSplitPayment = anagraficaCliente.SoggettoSplitPayment;
            }
            if (Entity.TipoControparte == TipoAnagraficaOperativa.Fornitore)
            {
                AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, Entity.IdAnagrafica);
                if (anagraficaFornitore != null && anagraficaFornitore.IsValid)
                {
                    Entity.IsSoggettoSplitPayment = !anagraficaFornitore.NoSoggettoSplitPayment;
                }
            }
            Entity.OldGeneraAutoFattura = Entity.GeneraAutofattura;
            Entity.OldIntracomunitario = Entity.Intracomunitario;
            Entity.OldReverseCharge = Entity.ReverseCharge;
            Entity.OldMonteacquisti = Entity.MonteAcquisti;

            // The VAT section for the registration year configures the entity and is reused below
            // for the margin flag.
            SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.TipoRegistroIva, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
            Entity.GestisciSezionaleIva(sezionaleIva);
            // Here the stored split-payment status is inferred: a linked document exists and none
            // of intra, reverse charge or self-invoice apply. In that case the link is taken to be
            // the split-payment giroconto. For example, DocumentoCollegato 57 with all three flags
            // off gives true.
            Entity.OldIsSplitPayment = Entity.DocumentoCollegato != 0 && !Entity.OldIntracomunitario && !Entity.OldReverseCharge && !Entity.GeneraAutofattura;

            // Linked closings are evaluated with the tax totals for split payment or self-invoice,
            // and with the withholding amounts when the entry is subject to active withholding.
            // Otherwise only the opening and closing due dates are used.
            if (Entity.OldIsSplitPayment || Entity.GeneraAutofattura)
            {
                Entity.ChiusureCollegate = UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura, Entity.TotaleImposta, Entity.TotaleImpostaVB);
            }
            else if (Entity.SoggettoARitenutaAccontoAttiva)
            {
                Entity.ChiusureCollegate = UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura, Entity.Ritenuta, Entity.RitenutaVB);
            }
            else
            {
                Entity.ChiusureCollegate = UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura);
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
            {
                this.ImpostaCRM();
            }
            // Refreshes the business line from the job (commessa); see Read_Commesse.
            this.Read_Commesse();

            // For anything but AnalogaRicevuta, the non-taxable totals are recomputed from VAT
            // rows that have a rate code and are flagged TipoNonImponibile. For example, rows of
            // 100 and 50 non-taxable give 150.
            if (Entity.TipoDocumentoCollegato != TipologiaDocumento.AnalogaRicevuta)
            {
                IEnumerable<PrimaNotaRigaIva> righeNonImponibili = Entity.RigheIva.Where(a => !string.IsNullOrWhiteSpace(a.CodiceIva) && a.TipoNonImponibile);
                Entity.TotaleNonImponibile = righeNonImponibili.Sum(a => a.Imponibile);
                Entity.TotaleNonImponibileVB = righeNonImponibili.Sum(a => a.ImponibileVB);
            }

            // TotaleDichiarazioneIntento records how much of this document was charged to a
            // declaration when it was loaded. AggiornaPlafondDichiarazioneIntenti and
            // AggiornaPlafondDichiarazioni subtract it on a storno of a modified entry. Without a
            // declaration it is zero.
            if (Entity.IdDichiarazione != 0)
            {
                Entity.TotaleDichiarazioneIntento = Entity.TotaleNonImponibile;
            }
            else
            {
                Entity.TotaleDichiarazioneIntento = decimal.Zero;
            }
            Logger.StopTime(start);

            ParametriAziendaVendite parametriAzienda = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            Entity.AziendaSoggettoRitenutaAccontoAttiva = parametriAzienda.SoggettoARitenutaAccontoAttiva;
            Entity.PercentualeRitenutaAccontoAttivaAzienda = parametriAzienda.PercentualeRitenutaAccontoAttiva;
            Entity.GestioneAttivitaSeparate = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).AttivitaSeparate;

            // The margin register applies only with the IvaMargine licence and without separate
            // activities. It then follows the section's RegIvaMargineGlobale flag.
            if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && !Entity.GestioneAttivitaSeparate)
            {
                Entity.PrimaNotaAlMargine = sezionaleIva.RegIvaMargineGlobale;
            }
            else
            {
                Entity.PrimaNotaAlMargine = false;
            }

            // Final snapshots of e-invoice states, withholding, anagrafica and declarations, taken
            // after all values above are settled.
            Entity.OldStatoDocPACollegato = Entity.StatoDocPACollegato;
            Entity.OldStatoDocumentoPA = Entity.StatoDocPA;
            Entity.OldRitenuta = Entity.Ritenuta;
            Entity.OldIdAnagrafica = Entity.IdAnagrafica;
            Entity.OldIdDichiarazione = Entity.IdDichiarazione;
            Entity.OldIdDichiarazione2 = Entity.IdDichiarazione2;
            return Entity;
        }

        /// <summary>
        /// After loading from a template, both e-invoice state snapshots are set to Nessuno, so the
        /// new document is not treated as one already sent.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.OldStatoDocPACollegato = StatoDocumentoPA.Nessuno;
            Entity.OldStatoDocumentoPA = StatoDocumentoPA.Nessuno;
            return Entity;
        }

        /// <summary>
        /// Collects the base linked engines plus this class's own. The order matters: both
        /// integration methods assign mPrimaNotaIntegrazioneEngine and its entity, so when both
        /// conditions hold, the fields keep the second one while both engines stay in the list.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            long num = Pellarex.Common.Logger.StartTime((string)null, this.mItemName);
            // The base may return null; an empty list lets the helpers below always append to it.
            List<CardEngineBase> linkedEntities = base.GenerateLinkedEntity() ?? new List<CardEngineBase>();

            this.GenerateLinkedEntity_PrimaNotaIntegrazione(linkedEntities);
            this.GenerateLinkedEntity_PrimaNotaDocIntegrazioneExtraCee(linkedEntities);
            this.GenerateLinkedEntity_PrimaNotaContIntegrazioneExtraCee(linkedEntities);
            this.GenerateLinkedEntity_Cespiti(linkedEntities);
            this.GenerateLinkedEntity_SplitPayment(linkedEntities);

            Pellarex.Common.Logger.StopTime(num);
            return linkedEntities;
        }

        #region CESPITI

        /// <summary>
        /// Fixed-asset links are built only with the Cespiti licence and for definitive entries.
        /// With an asset causal, registry entries are created only when that causal acts on
        /// historic purchase cost; without a causal they are always created. The movement is
        /// generated in both cases, subject to its own row test.
        /// </summary>
        private void GenerateLinkedEntity_Cespiti(List<CardEngineBase> linkedEntities)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Cespiti) && Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
            {
                if (Entity.CausaleDatiCespiti != null)
                {
                    if (AlbeTorCommon.GetCausaleCespite(base.AlbeTor, Entity.CausaleDatiCespiti).AzioneCostoStoricoAcquisto != Segno.Nessuno)
                    {
                        this.GenerateLinkedEntity_CespiteInAmmortamento(linkedEntities);
                    }
                }
                else
                {
                    this.GenerateLinkedEntity_CespiteInAmmortamento(linkedEntities);
                }
                this.GenerateLinkedEntity_MovimentoCespite(linkedEntities);
            }
        }

        /// <summary>
        /// Creates one CespitiInAmmortamento engine per asset row that carries a registry code. New
        /// assets get sequential codes within each registry.
        /// </summary>
        private void GenerateLinkedEntity_CespiteInAmmortamento(List<CardEngineBase> linkedEntities)
        {
            mCespitiDaCreareEntity = new List<CespitiInAmmortamentoEntity>();
            string ultimaAnagraficaCespite = string.Empty;
            int contatoreCespite = 0;

            // Only fixed-asset account rows with a registry code qualify. Sorting by registry code
            // puts rows of the same registry next to each other, which the counter below depends
            // on.
            List<PrimaNotaRigaDocumento> righeConCespiti = ((PrimaNotaEntity)Entity).GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.CaratteristicheConto == CaratteristicheConto.Immobilizzazioni &&
                                                                                                                                             !string.IsNullOrWhiteSpace(a.DatiCespiti.AnagraficaCespite))
                                                                                                                                .OrderBy(a => a.DatiCespiti.AnagraficaCespite).ToList();

            if (righeConCespiti.Count != 0)
            {
                foreach (PrimaNotaRigaDocumento item in righeConCespiti)
                {
                    // A separate engine and data layer are created for every row, so each asset is
                    // saved as its own linked entity.
                    CespitiInAmmortamentoEngine engineCespite = this.CreateEngine<CespitiInAmmortamentoEngine>("CespitiInAmm");
                    engineCespite.LinkedEngineName = "Cespite in Ammortamento";
                    CespitiInAmmortamentoEntity CespitiEntity;
                    Cespiti.CespitiDataLayer mDB = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
                    // A row without an asset code is a new asset. It is read empty, filled from
                    // the row data, and given a code.
                    if (String.IsNullOrWhiteSpace(item.CodiceCespite))
                    {
                        CespitiEntity = engineCespite.ExecuteRead<CespitiInAmmortamentoEntity>();
                        // When the entry is being deleted, the new asset entity is not filled and
                        // gets no code, but it is still added to the lists below.
                        if (Entity.EntityState != CardEntityState.Deleted)
                        {
                            mDB.FillCespiteInAmmortamento(CespitiEntity, item.DatiCespiti, Entity.IdPrimaNota, Entity.IdDocumentoCollegato);
                            // The first row of a registry takes the last five characters of the
                            // code produced by FillCespiteInAmmortamento as the counter. Later
                            // rows of the same registry increment it and rebuild the code with
                            // five zero-padded digits. For example, "R1.00012" gives 12, and the
                            // next row gets "R1.00013". The Substring and Convert calls throw if
                            // the code is shorter than five characters or does not end in digits.
                            if (ultimaAnagraficaCespite == CespitiEntity.AnagraficaCespite)
                            {
                                contatoreCespite++;
                                CespitiEntity.CodiceCespite = CespitiEntity.AnagraficaCespite + "." + contatoreCespite.ToString().PadLeft(5, '0');
                            }
                            else
                            {
                                contatoreCespite = Convert.ToInt32(CespitiEntity.CodiceCespite.Substring(CespitiEntity.CodiceCespite.Length - 5, 5));
                                ultimaAnagraficaCespite = CespitiEntity.AnagraficaCespite;
                            }
                            // The generated code is kept on the row as a temporary code, because
                            // the asset is not saved yet.
                            item.CodiceCespiteTemporaneo = CespitiEntity.CodiceCespite;
                        }
                    }
                    else
                    {
                        // A row that already has an asset code regenerates that existing asset and
                        // refills it with the current row data.
                        CespitiEntity = engineCespite.ExecuteReadRegenerate<CespitiInAmmortamentoEntity>(item.CodiceCespite);
                        mDB.FillCespiteInAmmortamento(CespitiEntity, item.DatiCespiti, Entity.IdPrimaNota, Entity.IdDocumentoCollegato);
                    }
                    mCespitiDaCreareEntity.Add(CespitiEntity);
                    linkedEntities.Add(engineCespite);
                }
            }
        }

        /// <summary>
        /// Creates a single fixed-asset movement when at least one fixed-asset row has an asset
        /// code or a registry code.
        /// </summary>
        private void GenerateLinkedEntity_MovimentoCespite(List<CardEngineBase> linkedEntities)
        {
            if (Entity.GetRigheContabili().Count(a => a.CaratteristicheConto == CaratteristicheConto.Immobilizzazioni &&
                                                      (!String.IsNullOrWhiteSpace(a.CodiceCespite) || !String.IsNullOrWhiteSpace(a.DatiCespiti.AnagraficaCespite))) != 0)
            {
                mMovimentoCespiteIntegrazioneEngine = CreateEngine<MovimentiCespitiEngine>("MovimentiCespiti");
                mMovimentoCespiteIntegrazioneEngine.LinkedEngineName = "Movimento Cespite collegato al Documento Corrente";
                // An existing movement id means the movement is regenerated; otherwise a new one
                // is read. UpdateLinkedId later copies the saved id back into IdMovCespite.
                if (Entity.IdMovCespite > 0)
                {
                    mMovimentoCespiteIntegrazioneEntity = mMovimentoCespiteIntegrazioneEngine.ExecuteReadRegenerate<MovimentiCespitiEntity>(Entity.IdMovCespite);
                }
                else
                {
                    mMovimentoCespiteIntegrazioneEntity = mMovimentoCespiteIntegrazioneEngine.ExecuteRead<MovimentiCespitiEntity>();
                }

                // MovimentoCespitePrepare copies the document's data into the movement before the
                // engine is queued.
                CreateDataLayer<MovimentoCespitePrepare>("MovimentoCespitePrepare").FillMovimentoCespiteEntity(Entity, mMovimentoCespiteIntegrazioneEntity);
                linkedEntities.Add(mMovimentoCespiteIntegrazioneEngine);
            }
        }

        #endregion CESPITI

        /// <summary>
        /// Builds the integration self-invoice document for the current entry, using the engine
        /// item name for this document type and register.
        /// </summary>
        private void GenerateLinkedEntity_PrimaNotaIntegrazione(List<CardEngineBase> linkedEntities)
        {
            if (Entity.GeneraPrimaNotaIntegrazione)
            {
                mPrimaNotaIntegrazioneEngine = CreateEngine<PrimaNotaEngine>(ItemName.GetItemName(Entity.TipoDocumento, Entity.TipoRegistro));
                mPrimaNotaIntegrazioneEngine.LinkedEngineName = "Documento di Integrazione (Autofattura) del Documento Corrente ";
                // A linked document is regenerated, but the AutofatturaDaProvvisoria flag of any
                // entity built by an earlier call is carried over. A brand-new integration
                // document always starts with the flag set to true.
                if (Entity.DocumentoCollegato > 0)
                {
                    bool autofatturaDaProvvisoria = false;
                    if (this.mPrimaNotaIntegrazioneEntity != null)
                    {
                        autofatturaDaProvvisoria = this.mPrimaNotaIntegrazioneEntity.AutofatturaDaProvvisoria;
                    }
                    mPrimaNotaIntegrazioneEntity = mPrimaNotaIntegrazioneEngine.ExecuteReadRegenerate<PrimaNotaDocumentoEntity>(Entity.DocumentoCollegato);
                    mPrimaNotaIntegrazioneEntity.AutofatturaDaProvvisoria = autofatturaDaProvvisoria;
                }
                else
                {
                    mPrimaNotaIntegrazioneEntity = mPrimaNotaIntegrazioneEngine.ExecuteRead<PrimaNotaDocumentoEntity>();
                    mPrimaNotaIntegrazioneEntity.AutofatturaDaProvvisoria = true;
                }
                // During deletion the integration document is not filled from the current entry;
                // it is only queued with the PA type and state below.
                if (Entity.EntityState != CardEntityState.Deleted)
                {
                    CreateDataLayer<PrimaNotaDocumentiIntegrazionePrepare>("PrimaNotaDocumentiIntegrazionePrepare").FillPrimaNotaDocumentoEntity(Entity, mPrimaNotaIntegrazioneEntity);
                }

                // The e-invoice type and state of the integration document always mirror the ones
                // stored on the original entry as "collegato".
                mPrimaNotaIntegrazioneEntity.TipoDocumentoPA = Entity.TipoDocPACollegato;
                mPrimaNotaIntegrazioneEntity.StatoDocPA = Entity.StatoDocPACollegato;
                linkedEntities.Add(mPrimaNotaIntegrazioneEngine);
            }
        }

        /// <summary>
        /// DeletePreviousDataPrimaNota override
        /// </summary>
        /// <param name="db">Parametro di tipo </param>
        /// <remarks>Metodo</remarks>
        /// <history>
        /// Rev. 4.3.0.0
        /// </history>
        protected override void DeletePreviousDataPrimaNota(DataDB db)
        {
            // The helpers run in this order. Intrastat, SplitPayment and Autofattura each zero
            // DocumentoCollegato after deleting the linked entry. A later helper that needs a
            // non-zero link then skips, so at most one of them removes it.
            base.DeletePreviousDataPrimaNota(db);
            this.DeletePreviousDataPrimaNota_StornaPlafond(db);
            this.DeletePreviousDataPrimaNota_InSospensione(db);
            this.DeletePreviousDataPrimaNota_Cespiti(db);
            this.DeletePreviousDataPrimaNota_Intrastat(db);
            this.DeletePreviousDataPrimaNota_SplitPayment(db);
            this.DeletePreviousDataPrimaNota_DichiarazioneIntento(db);
            this.DeletePreviousPrimaNotaIntegrazione_Autofattura(db);
            this.CancellaRecordSospensioneReverseCharge(db, Entity.IdPrimaNota);
            this.DeletePreviousDataPrimaNota_DistintaEnasarco(db);
        }

        /// <summary>
        /// Update override
        /// </summary>
        /// <param name="db">Parametro di tipo </param>
        /// <remarks>Metodo</remarks>
        /// <history>
        /// Rev. 4.3.0.0
        /// </history>
        protected override void Update(DataDB db)
        {
            // Saving dispatches on entity state. Added, duplicated and modified entries run the
            // full write path; deletions clean up related tables; any other state only runs the
            // base update.
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Duplicate:
                case CardEntityState.Modified:
                    // These three steps run before base.Update, so DocumentoCollegato and
                    // TipoDocPACollegato already hold the linked ids and type when the base writes
                    // the header.
                    this.Update_SplitPayment(db);
                    this.Update_GeneraAutofattura(db);
                    this.Update_PrimaNotaIntegrazione(db);

                    base.Update(db);

                    // Suspended-rate closings are saved with the entry id the base update has just
                    // written.
                    if (Entity.ChiusuraRateInSospensione)
                    {
                        this.SaveIncassiInSospensione(db, Entity.IdPrimaNota);
                    }

                    // A reverse-charge document in VAT suspension gets a self-referencing
                    // reference row; see CreaRecordSospensioneReverseCharge.
                    if (Entity.ReverseCharge && Entity.InSospensione)
                    {
                        this.CreaRecordSospensioneReverseCharge(db, Entity.IdPrimaNota);
                    }

                    // Declarations of intent are charged on every save except for AnalogaRicevuta.
                    // The matching storno runs in
                    // DeletePreviousDataPrimaNota_DichiarazioneIntento.
                    if (Entity.IdDichiarazione != 0 && Entity.TipoDocumento != TipologiaDocumento.AnalogaRicevuta)
                    {
                        this.AggiornaDichiarazioneIntento(db);
                    }

                    // Entries imported from an electronic invoice file update the telematic
                    // tables. Their attachments are stored in document management only with that
                    // licence and a configured DMS type.
                    if (Entity.IdFileFattEl != 0)
                    {
                        AggiornaTabelleTelematico(db);
                        if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale) && UserContext.Current.DatabaseInfo.DMSType != DMSType.None)
                        {
                            SalvataggioAllegatoFatturazioneElettronica(db);
                        }
                    }

                    // Only the transition from "monte acquisti" on to off rewrites the VAT rows;
                    // turning it on does nothing here.
                    if (Entity.OldMonteacquisti && !Entity.MonteAcquisti)
                    {
                        AggiornaRigheIva(db);
                    }
                    // Margin registrations are rewritten when the entry is on a global margin
                    // register and not excluded. Otherwise any existing ones are deleted.
                    if (Entity.PrimaNotaAlMargine && !Entity.EscludiRegIvaMargine)
                    {
                        AggiornaRegistrazioniMargineGlobale(db, false);
                    }
                    else
                    {
                        DeleteRegistrazioniEsistenti(db);
                    }

                    // With an automatic split-payment giroconto, the due dates and accounting rows
                    // of the giroconto entry take the partita of each opening due date. This
                    // relies on mPrimaNotaGirocontoSplitPayment having been set by
                    // GenerateLinkedEntity_SplitPayment.
                    if (Entity.IsPrimaNotaSplitPayment() && EffettuaGirocontoSplitPayment())
                    {
                        foreach (RigaScadenza item in Entity.ScadenzeApertura)
                        {
                            AggiornaPartitaScadenzeChiusuraSplitPayment(db, mPrimaNotaGirocontoSplitPayment.IdPrimaNota, item.IdScadenza,
                                                                        item.NumeroRata, item.Partita, mPrimaNotaGirocontoSplitPayment.TipoDocumento);
                        }
                        AggiornaPartitaRigheContabili(db, mPrimaNotaGirocontoSplitPayment.IdPrimaNota);
                    }
                    break;
                case CardEntityState.Deleted:
                    // For deletion, the base runs first. Then the e-invoice file is released, the
                    // margin registrations are removed (delete true writes none back), and linked
                    // receipts are detached when that module is licensed.
                    base.Update(db);
                    AggiornaTabelleTelematicoDelete(db);
                    AggiornaRegistrazioniMargineGlobale(db, true);
                    if (LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale))
                    {
                        UpdateScontriniCollegati(db);
                    }
                    break;
                default:
                    base.Update(db);
                    break;
            }
        }

        /// <summary>
        /// Fills the linked PA document type from the integration causal only when it is blank. An
        /// explicitly set type is never overwritten.
        /// </summary>
        private void Update_PrimaNotaIntegrazione(DataDB db)
        {
            if (Entity.GeneraPrimaNotaIntegrazione && String.IsNullOrWhiteSpace(Entity.TipoDocPACollegato))
            {
                Entity.TipoDocPACollegato = mPrimaNotaIntegrazioneEntity.CausaleEDI.TipoDocumentoIntegrazione;
            }
        }

        /// <summary>
        /// PrepareUpdate override
        /// </summary>
        /// <remarks>Metodo</remarks>
        /// <history>
        /// Rev. 4.3.0.0
        /// </history>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            // Ho fatto delle modifiche: se il documento risultava inviato allora imposto inviato da modifiche
            if (Entity.StatoDocPA == StatoDocumentoPA.Inviato)
            {
                Entity.StatoDocPA = StatoDocumentoPA.Inviato_Modifiche;
            }
        }

        /// <summary>
        /// Detaches every receipt header that points to this entry by setting its IdPrimaNotaIva to
        /// 0. The receipts themselves are kept. The method is virtual, so a subclass can change it.
        /// </summary>
        protected virtual void UpdateScontriniCollegati(DataDB db)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            DataParameter par = new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota);
            sql.Append("UPDATE MAGScontriniTeste SET IdPrimaNotaIva = 0 ");
            sql.Append("WHERE IdPrimaNotaIva = @IdPrimaNota ");
            db.ExecuteCommand(sql.ToString(), par);
        }

        /// <summary>
        /// UpdateLinkedId override
        /// </summary>
        /// <remarks>Metodo</remarks>
        /// <history>
        /// Rev. 4.3.0.0
        /// </history>
        protected override void UpdateLinkedId()
        {
            // After the base, copies ids of saved linked documents back into the entry, so the
            // header references the integration document, the self-invoice entry and the asset
            // movement.
            base.UpdateLinkedId();
            // For deferred invoices with intra, reverse charge or self-invoice, the link points at
            // the integration document's IdDocumento.
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita)
            {
                if (Entity.Intracomunitario || Entity.ReverseCharge || Entity.GeneraAutofattura)
                    if (this.mPrimaNotaIntegrazioneEntity != null)
                        Entity.DocumentoCollegato = mPrimaNotaIntegrazioneEntity.IdDocumento;
            }
            // When the accounting integration entry also exists, it runs second and its id
            // replaces the one set above.
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita && Entity.GeneraAutofattura)
            {
                if (this.mPrimaNotaContabileIntegrazioneEntity != null)
                    Entity.DocumentoCollegato = mPrimaNotaContabileIntegrazioneEntity.IdDocumento;
            }

            // Stores the id of the asset movement saved with this entry, so that a later
            // regeneration reads it instead of creating a new one.
            if (mMovimentoCespiteIntegrazioneEntity != null)
            {
                Entity.IdMovCespite = mMovimentoCespiteIntegrazioneEntity.IdMovCespite;
            }
        }

        /// <summary>
        /// Compares the projected plafond use with the VAT parameters. Missing parameters are a
        /// blocking error. A zero available plafond skips all checks, and WarningOff suppresses the
        /// warnings.
        /// </summary>
        private void ControlloParametriIva(MessageList messageList, Common.ParametriIvaBase parIva, ref bool erroriBloccanti)
        {
            if (!parIva.IsValid)
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("Non sono stati definiti i parametri IVA per la data plafond", -1, MessageType.Error));
                erroriBloccanti = true;
                return;
            }

            if (parIva.PlafondDisponibile == decimal.Zero)
            {
                return;
            }

            if (Entity.WarningOff == false)
            {
                // Projected use equals the stored used amount, minus this document's previous
                // amount, plus its current amount. For example, 90,000 - 5,000 + 8,000 = 93,000.
                decimal totaleUtilizzato = parIva.PlafondUtilizzato - Entity.ImportoPlafondPrecedente + Entity.ImportoPlafond;
                // Thresholds are tested from highest to lowest, and the first one exceeded
                // produces a single warning and returns. With 93,000 projected against 92,000
                // available and 90,000 already used, the message says the limit is being exceeded
                // by this operation.
                if (totaleUtilizzato > parIva.PlafondDisponibile)
                {
                    // If the stored use was already at or above the limit, the warning says the
                    // limit was exceeded earlier instead.
                    if (parIva.PlafondUtilizzato < parIva.PlafondDisponibile)
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Con questa operazione si sta superando il limite di plafond", -1, MessageType.Warning));
                    }
                    else
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Il limite di Plafond è stato superato", -1, MessageType.Warning));
                    }
                    return;
                }

                // The second and first levels are skipped when set to zero. They follow the same
                // rule as the main limit: "being exceeded" versus "already exceeded".
                if (totaleUtilizzato > parIva.PlafondResiduo2 && parIva.PlafondResiduo2 != 0)
                {
                    if (parIva.PlafondUtilizzato < parIva.PlafondResiduo2)
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Con questa operazione si sta superando il secondo livello di plafond", -1, MessageType.Warning));
                    }
                    else
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Il secondo livello di Plafond è stato superato", -1, MessageType.Warning));
                    }
                    return;
                }

                if (totaleUtilizzato > parIva.PlafondResiduo1 && parIva.PlafondResiduo1 != 0)
                {
                    if (parIva.PlafondUtilizzato < parIva.PlafondResiduo1)
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Con questa operazione si sta superando il primo livello di plafond", -1, MessageType.Warning));
                    }
                    else
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Il primo livello di Plafond è stato superato", -1, MessageType.Warning));
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Adds one self-linked reference row for a reverse-charge document in suspension. Its
        /// imported and tax amounts are both the reverse-charge tax in base currency.
        /// </summary>
        private void CreaRecordSospensioneReverseCharge(DataDB db, int idPN)
        {
            DataTable dt = new DataTable();
            // The "WHERE 0 = 1" query returns no rows, so the DataTable gets only the column
            // schema needed to build a new row.
            db.ExecuteRead(dt, "SELECT * FROM COGPrimeNoteRiferimenti WHERE 0 = 1");
            DataRow dr = dt.NewRow();
            dr["IdPrimaNota"] = idPN;
            dr["NumeroRiga"] = 1;
            // The VAT date is the document date or the registration date, depending on
            // CompetenzaIvaDaDataDocumento.
            if (Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                dr["DataIva"] = Entity.DataDocumento;
            else
                dr["DataIva"] = Entity.DataRegistrazione;
            dr["ImportoPagatoVB"] = Entity.TotaleImpostaReverseChargeVB;
            dr["ImpostaVB"] = Entity.TotaleImpostaReverseChargeVB;
            // The self link together with NoCruscotto = 1 is exactly what
            // CancellaRecordSospensioneReverseCharge matches, so the pair can remove this row
            // without touching other reference rows.
            dr["IdLinkPrimaNota"] = idPN;
            dr["RataManuale"] = 0;
            dr["NoCruscotto"] = 1;
            dt.Rows.Add(dr);
            if (dt.Rows.Count != 0)
            {
                // ExecuteUpdate with the same schema query writes the added row to the table.
                db.ExecuteUpdate(dt, "SELECT * FROM COGPrimeNoteRiferimenti WHERE 0 = 1");
            }
        }

        /// <summary>
        /// Deletes only reference rows that link the entry to itself with NoCruscotto = 1, so
        /// ordinary references of the same entry stay.
        /// </summary>
        private void CancellaRecordSospensioneReverseCharge(DataDB db, int idPN)
        {
            StringBuilder sqlDelRif = new StringBuilder();
            sqlDelRif.Clear();
            sqlDelRif.Append("DELETE COGPrimeNoteRiferimenti WHERE IdPrimaNota = @idPrimaNota AND IdLinkPrimaNota = @idPrimaNota AND NoCruscotto = 1");
            db.ExecuteCommand(sqlDelRif.ToString(), new DataParameter("@idPrimaNota", DataType.Int, idPN));
        }

        /// <summary>
        /// Charges the current document to its declaration of intent. With one declaration the
        /// single-declaration routine is used, with two the split routine. Positive VAT sign counts
        /// as an invoice, negative as a credit note, and any other sign changes nothing.
        /// </summary>
        protected virtual void AggiornaDichiarazioneIntento(DataDB db)
        {
            if (Entity.IdDichiarazione != 0)
            {
                Boolean isClienteFornitoreOperazioniAttive = false;
                // Sales, and corrispettivi with a client causal, count as active operations.
                if ((Entity.TipoRegistro == TipoRegistro.Vendite) || (Entity.TipoRegistro == TipoRegistro.Corrispettivi && Entity.CausaleEDI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente))
                {
                    isClienteFornitoreOperazioniAttive = true;
                }
                // For purchases the result depends only on whether the company is exempt, and it
                // overrides the value set above.
                if (Entity.TipoRegistro == TipoRegistro.Acquisti)
                {
                    isClienteFornitoreOperazioniAttive = !AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor).AziendaEsente;
                }

                if (isClienteFornitoreOperazioniAttive)
                {
                    if (Entity.IdDichiarazione2 == 0)
                    {
                        DichiarazioneIntento dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                        if (dichiarazioneIntento.IsValid && dichiarazioneIntento.IsValid)
                        {
                            if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo)
                            {
                                this.AggiornaPlafondDichiarazioneIntenti(db, false, false);
                            }

                            if (Entity.CausaleEDI.SegnoIVA == Segno.Positivo)
                            {
                                this.AggiornaPlafondDichiarazioneIntenti(db, true, false);
                            }
                        }
                    }
                    else
                    {
                        DichiarazioneIntento dichiarazioneIntento1 = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                        DichiarazioneIntento dichiarazioneIntento2 = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione2, Entity.DataDocumento);
                        if (dichiarazioneIntento1.IsValid && dichiarazioneIntento2.IsValid)
                        {
                            if (Entity.CausaleEDI.SegnoIVA == Segno.Positivo)
                            {
                                this.AggiornaPlafondDichiarazioni(db, true, false);
                            }

                            if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo)
                            {
                                this.AggiornaPlafondDichiarazioni(db, false, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies or reverses a document across two declarations of intent, keeping ImportoPlafond
        /// on each declaration and one link row per declaration and entry in
        /// STDDichiarazioniIntentoPN.
        /// </summary>
        protected virtual void AggiornaPlafondDichiarazioni(DataDB db, bool isFattura, bool storna)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            DataParameters pars = new DataParameters();
            System.Data.DataTable dbImporto = new System.Data.DataTable();
            System.Data.DataTable dbImporto2 = new System.Data.DataTable();
            decimal totaleDocumento = decimal.Zero;

            // All parameters go into one shared collection. Later commands see every value added
            // so far, including @Importo and @Importo2 added in the branches.
            pars.Add(new DataParameter("@OldIdDichiarazione", DataType.Int, Entity.OldIdDichiarazione));
            pars.Add(new DataParameter("@OldIdDichiarazione2", DataType.Int, Entity.OldIdDichiarazione2));
            pars.Add(new DataParameter("@IdDichiarazione", DataType.Int, Entity.IdDichiarazione));
            pars.Add(new DataParameter("@IdDichiarazione2", DataType.Int, Entity.IdDichiarazione2));
            pars.Add(new DataParameter("@Segno", DataType.Int, isFattura ? Segno.Positivo : Segno.Negativo));
            pars.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));

            // For a storno of a modified entry, the amount is the one recorded at read time. For
            // new or modified entries being applied, or deleted entries being reversed, it is the
            // current non-taxable base-currency total. Any other combination leaves it zero.
            if ((Entity.EntityState == CardEntityState.Modified) && storna)
            {
                totaleDocumento = Entity.TotaleDichiarazioneIntento;
            }

            if (((Entity.EntityState == CardEntityState.Added) || (Entity.EntityState == CardEntityState.Modified)) && !storna ||
                (Entity.EntityState == CardEntityState.Deleted && storna))
            {
                totaleDocumento = Entity.TotaleNonImponibileVB;
            }

            sql.Clear();
            sql.Append("SELECT Importo, ImportoPlafond FROM STDDichiarazioniIntento ");
            sql.Append("WHERE IdDichiarazione = @IdDichiarazione ");
            // Nothing is done when the first declaration is not found.
            db.ExecuteRead(dbImporto, sql.ToString(), pars);
            if (dbImporto.Rows.Count > 0)
            {
                if (!storna)
                {
                    if (isFattura)
                    {
                        // An invoice fills the first declaration up to its residual (Importo -
                        // ImportoPlafond). When the document fits, the whole amount goes to the
                        // first declaration with one link row.
                        if (DataTableHelper.GetField<decimal>(dbImporto.Rows[0], "Importo") - DataTableHelper.GetField<decimal>(dbImporto.Rows[0], "ImportoPlafond") >= totaleDocumento)
                        {
                            sql.Clear();
                            pars.Add(new DataParameter("@Importo", DataType.Decimal, totaleDocumento));
                            sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                            sql.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                            db.ExecuteCommand(sql.ToString(), pars);

                            sql.Clear();
                            sql.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                            sql.Append("VALUES (@IdDichiarazione, @IdPrimaNota, @Segno, @Importo) ");
                            db.ExecuteCommand(sql.ToString(), pars);
                        }
                        else
                        {
                            // Otherwise the first declaration takes exactly its residual and the
                            // rest goes to the second. For example, Importo 10,000 and
                            // ImportoPlafond 9,000 leave 1,000; a 1,500 document adds 1,000 to the
                            // first and 500 to the second, with two link rows.
                            decimal plafondParziale = DataTableHelper.GetField<decimal>(dbImporto.Rows[0], "Importo") - DataTableHelper.GetField<decimal>(dbImporto.Rows[0], "ImportoPlafond");
                            sql.Clear();
                            pars.Add(new DataParameter("@Importo", DataType.Decimal, plafondParziale));
                            sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                            sql.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                            db.ExecuteCommand(sql.ToString(), pars);

                            sql.Clear();
                            sql.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                            sql.Append("VALUES (@IdDichiarazione, @IdPrimaNota, @Segno, @Importo) ");
                            db.ExecuteCommand(sql.ToString(), pars);

                            decimal plafondRestante = totaleDocumento - plafondParziale;
                            sql.Clear();
                            pars.Add(new DataParameter("@Importo2", DataType.Decimal, plafondRestante));
                            sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo2 ");
                            sql.Append("WHERE IdDichiarazione = @IdDichiarazione2 ");
                            db.ExecuteCommand(sql.ToString(), pars);

                            sql.Clear();
                            sql.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                            sql.Append("VALUES (@IdDichiarazione2, @IdPrimaNota, @Segno, @Importo2) ");
                            db.ExecuteCommand(sql.ToString(), pars);
                        }
                    }
                    else
                    {
                        // A credit note releases plafond from the second declaration first.
                        // Nothing happens if the second declaration row is not found.
                        sql.Clear();
                        sql.Append("SELECT Importo, ImportoPlafond FROM STDDichiarazioniIntento ");
                        sql.Append("WHERE IdDichiarazione = @IdDichiarazione2 ");
                        db.ExecuteRead(dbImporto2, sql.ToString(), pars);
                        if (dbImporto2.Rows.Count > 0)
                        {
                            // When the document fits within the second declaration's used plafond,
                            // the whole amount is subtracted there.
                            if (totaleDocumento <= DataTableHelper.GetField<decimal>(dbImporto2.Rows[0], "ImportoPlafond"))
                            {
                                sql.Clear();
                                pars.Add(new DataParameter("@Importo", DataType.Decimal, totaleDocumento));
                                sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                                sql.Append("WHERE IdDichiarazione = @IdDichiarazione2 ");
                                db.ExecuteCommand(sql.ToString(), pars);

                                sql.Clear();
                                sql.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                                sql.Append("VALUES (@IdDichiarazione2, @IdPrimaNota, @Segno, @Importo) ");
                                db.ExecuteCommand(sql.ToString(), pars);
                            }
                            else
                            {
                                // Otherwise the second declaration is emptied and the remainder is
                                // taken from the first. For example, 300 used on the second and a
                                // 500 note give -300 on the second and -200 on the first.
                                decimal plafondParziale = DataTableHelper.GetField<decimal>(dbImporto2.Rows[0], "ImportoPlafond");
                                sql.Clear();
                                pars.Add(new DataParameter("@Importo", DataType.Decimal, plafondParziale));
                                sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                                sql.Append("WHERE IdDichiarazione = @IdDichiarazione2 ");
                                db.ExecuteCommand(sql.ToString(), pars);

                                sql.Clear();
                                sql.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                                sql.Append("VALUES (@IdDichiarazione2, @IdPrimaNota, @Segno, @Importo) ");
                                db.ExecuteCommand(sql.ToString(), pars);

                                decimal plafondRestante = totaleDocumento - plafondParziale;
                                sql.Clear();
                                pars.Add(new DataParameter("@Importo2", DataType.Decimal, plafondRestante));
                                sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo2 ");
                                sql.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                                db.ExecuteCommand(sql.ToString(), pars);

                                sql.Clear();
                                sql.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                                sql.Append("VALUES (@IdDichiarazione, @IdPrimaNota, @Segno, @Importo2) ");
                                db.ExecuteCommand(sql.ToString(), pars);
                            }
                        }
                    }
                }
                else
                {
                    // A storno reverses what the previous save recorded: it reads each old link
                    // row's Importo, applies the opposite sign, and deletes the link row. The
                    // amounts come from the link rows, not from the document totals.
                    dbImporto.Clear();

                    sql.Clear();
                    sql.Append("SELECT importo FROM STDDichiarazioniIntentoPN ");
                    sql.Append("WHERE IdDichiarazione = @OldIdDichiarazione AND IdPrimaNota = @IdPrimaNota ");
                    db.ExecuteRead(dbImporto, sql.ToString(), pars);
                    if (dbImporto.Rows.Count > 0)
                    {
                        sql.Clear();
                        // An invoice storno subtracts the recorded amount; a credit-note storno
                        // adds it back.
                        pars.Add(new DataParameter("@Importo", DataType.Decimal, DataTableHelper.GetField<decimal>(dbImporto.Rows[0], "Importo")));
                        if (isFattura)
                        {
                            sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                        }
                        else
                        {
                            sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                        }
                        sql.Append("WHERE IdDichiarazione = @OldIdDichiarazione ");
                        db.ExecuteCommand(sql.ToString(), pars);
                    }

                    // The link rows for the old first declaration are deleted whether or not an
                    // amount was found.
                    sql.Clear();
                    sql.Append("DELETE FROM STDDichiarazioniIntentoPN ");
                    sql.Append("WHERE IdDichiarazione = @OldIdDichiarazione AND IdPrimaNota = @IdPrimaNota ");
                    db.ExecuteCommand(sql.ToString(), pars);

                    // Clearing the rows makes Rows.Count reflect only the lookup for the second
                    // old declaration.
                    dbImporto.Clear();
                    sql.Clear();
                    sql.Append("SELECT importo FROM STDDichiarazioniIntentoPN ");
                    sql.Append("WHERE IdDichiarazione = @OldIdDichiarazione2 AND IdPrimaNota = @IdPrimaNota ");
                    db.ExecuteRead(dbImporto, sql.ToString(), pars);
                    if (dbImporto.Rows.Count > 0)
                    {
                        sql.Clear();
                        pars.Add(new DataParameter("@Importo2", DataType.Decimal, DataTableHelper.GetField<decimal>(dbImporto.Rows[0], "Importo")));
                        if (isFattura)
                        {
                            sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo2 ");
                        }
                        else
                        {
                            sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo2 ");
                        }
                        sql.Append("WHERE IdDichiarazione = @OldIdDichiarazione2 ");
                        db.ExecuteCommand(sql.ToString(), pars);
                    }

                    // The second declaration's link rows are removed the same way, leaving this
                    // entry with no link rows on either old declaration.
                    sql.Clear();
                    sql.Append("DELETE FROM STDDichiarazioniIntentoPN ");
                    sql.Append("WHERE IdDichiarazione = @OldIdDichiarazione2 AND IdPrimaNota = @IdPrimaNota ");
                    db.ExecuteCommand(sql.ToString(), pars);
                }
            }
        }

        /// <summary>
        /// Applies or reverses a document on a single declaration of intent and writes or deletes
        /// its link row. Only declarations of type Importo have their ImportoPlafond changed, but
        /// the link row is written or deleted regardless.
        /// </summary>
        protected virtual void AggiornaPlafondDichiarazioneIntenti(DataDB db, bool isFattura, bool storna)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            DataParameters pars = new DataParameters();
            decimal totaleDocumento = decimal.Zero;

            pars.Add(new DataParameter("@OldIdDichiarazione", DataType.Int, Entity.OldIdDichiarazione));
            pars.Add(new DataParameter("@IdDichiarazione", DataType.Int, Entity.IdDichiarazione));
            pars.Add(new DataParameter("@TipoDichiarazione", DataType.Int, TipoDichiarazioneIntento.Importo));

            // Unlike the two-declaration routine, a duplicated entry also reverses
            // TotaleDichiarazioneIntento.
            if ((Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Duplicate) && storna)
            {
                totaleDocumento = Entity.TotaleDichiarazioneIntento;
            }

            // New or modified entries being applied, or deleted entries being reversed, use the
            // current non-taxable base-currency total.
            if (((Entity.EntityState == CardEntityState.Added) || (Entity.EntityState == CardEntityState.Modified)) && !storna ||
                (Entity.EntityState == CardEntityState.Deleted && storna))
            {
                totaleDocumento = Entity.TotaleNonImponibileVB;
            }

            pars.Add(new DataParameter("@Importo", DataType.Decimal, totaleDocumento));
            pars.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));
            pars.Add(new DataParameter("@Segno", DataType.Int, isFattura ? Segno.Positivo : Segno.Negativo));
            sql.Clear();
            // A storno works on the old declaration id: invoices subtract, credit notes add back,
            // and the link row for this entry is removed. For example, a 2,000 invoice recorded
            // earlier is subtracted from ImportoPlafond.
            if (storna)
            {
                if (isFattura)
                {
                    sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                }
                else
                {
                    sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                }
                sql.Append("WHERE IdDichiarazione = @OldIdDichiarazione ");
                sql.Append("AND TipoDichiarazione = @TipoDichiarazione ");
                db.ExecuteCommand(sql.ToString(), pars);

                sql.Clear();
                sql.Append("DELETE FROM STDDichiarazioniIntentoPN ");
                sql.Append("WHERE IdDichiarazione = @OldIdDichiarazione AND IdPrimaNota = @IdPrimaNota ");
                db.ExecuteCommand(sql.ToString(), pars);
            }
            else
            {
                // Applying works on the current declaration: invoices add, credit notes subtract,
                // and a link row with the same amount and sign is inserted.
                if (isFattura)
                {
                    sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                }
                else
                {
                    sql.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                }
                sql.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                sql.Append("AND TipoDichiarazione = @TipoDichiarazione ");
                db.ExecuteCommand(sql.ToString(), pars);

                sql.Clear();
                sql.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                sql.Append("VALUES (@IdDichiarazione, @IdPrimaNota, @Segno, @Importo) ");
                db.ExecuteCommand(sql.ToString(), pars);
            }
        }

        /// <summary>
        /// Read without a key, for a new entry. It sets CRM, withholding and VAT-section options
        /// and the margin flag on the empty entity.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
                this.ImpostaCRM();

            ParametriAziendaVendite parametriAzienda = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);
            this.Entity.AziendaSoggettoRitenutaAccontoAttiva = parametriAzienda.SoggettoARitenutaAccontoAttiva;
            this.Entity.PercentualeRitenutaAccontoAttivaAzienda = parametriAzienda.PercentualeRitenutaAccontoAttiva;

            SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(this.AlbeTor, this.Entity.TipoRegistroIva, (short)this.Entity.DataRegistrazione.Year, this.Entity.SezionaleIva);
            this.Entity.GestisciSezionaleIva(sezionaleIva);
            if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && !this.Entity.GestioneAttivitaSeparate)
                this.Entity.PrimaNotaAlMargine = sezionaleIva.RegIvaMargineGlobale;
            else
                this.Entity.PrimaNotaAlMargine = false;
            this.Entity.GestioneAttivitaSeparate = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).AttivitaSeparate;
            return this.Entity;
        }

        /// <summary>
        /// Builds the entry from another entity. A declaration that is no longer valid at the
        /// document date is dropped, and all Old* snapshots are cleared, so the new document
        /// carries no history to reverse.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            if (Entity.IdDichiarazione > 0)
            {
                DichiarazioneIntento dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                if (!dichiarazioneIntento.IsValid)
                {
                    Entity.IdDichiarazione = 0;
                }
            }
            Entity.OldStatoDocPACollegato = StatoDocumentoPA.Nessuno;
            Entity.OldStatoDocumentoPA = StatoDocumentoPA.Nessuno;
            // Zero old declaration ids mean CheckDichiarazioniIntento never treats the copied
            // document as removing a declaration.
            Entity.OldIdDichiarazione = 0;
            Entity.OldIdDichiarazione2 = 0;
            return Entity;
        }

        /// <summary>
        /// Runs the document checks in sequence, each adding to the same message list. This
        /// override has no blocking flag; blocking is decided in CheckUpdatePrimaNotaDocumento.
        /// </summary>
        protected override void CheckUpdatePrimaNota(MessageList messageList)
        {
            base.CheckUpdatePrimaNota(messageList);
            this.CheckFlagIntraReverseCharge(messageList);
            this.CheckUpdatePrimaNota_AziendaIvaPerCassa(messageList);
            this.CheckUpdatePrimaNota_IvaPerCassaAliquoteNonImp(messageList);
            this.CheckUpdatePrimaNota_NotaCreditoChiudeIvaPerCassa(messageList);
            this.CheckQuadraturaRigheIvaRigheContabili(messageList);
            this.CheckQuadraturaFatturazioneElettronica(messageList);
            this.CheckUpdatePrimaNota_FiscalitaAgevolata(messageList);
            this.CheckUpdatePrimaNota_IntrastatSplitPayment(messageList);
            this.CheckUpdatePrimaNota_IntrastatSospensione(messageList);
            this.CheckUpdatePrimaNota_Cespiti(messageList);
            this.CheckUpdatePrimaNota_ExtraCee(messageList);
            this.CheckAliquoteIva(messageList);
            this.CheckUpdatePrimaNota_MargineGlobale(messageList);
            // Declaration checks are skipped for AnalogaRicevuta, matching Update, which skips the
            // declaration charge for that type.
            if (Entity.TipoDocumento != TipologiaDocumento.AnalogaRicevuta)
            {
                this.CheckDichiarazioniIntento(messageList);
            }
            // A VAT competence date in a different year from the registration only produces a
            // warning.
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaIva))
            {
                if (Entity.DataCompetenzaIva.Year != Entity.DataRegistrazione.Year)
                {
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Gli anni di Data Competenza Iva e Data Registrazione non corrispondono ",
                                                                        -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// A negative-sign document that closes suspended rates is rejected; only positive
        /// documents may close them here.
        /// </summary>
        private void CheckUpdatePrimaNota_NotaCreditoChiudeIvaPerCassa(MessageList messageList)
        {
            if (Entity.ChiusuraRateInSospensione && Entity.CausaleEDI.SegnoIVA == Segno.Negativo)
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("Non è possibile registrare con una Prima Nota Documento l'incasso o il pagamento di un documento in sospensione", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Intra and reverse charge on the same entry are mutually exclusive and always produce an
        /// error.
        /// </summary>
        private void CheckFlagIntraReverseCharge(MessageList messageList)
        {
            if (Entity.ReverseCharge && Entity.Intracomunitario)
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("Non è possibile salvare una Prima Nota Intracomunitaria e Reverse Charge. Per continuare è necessario abilitare soltanto una delle due gestioni.", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Copy or new model for document entries. Intrastat data is cleared unless the properties
        /// ask to duplicate it, and the link to any generated document is removed.
        /// </summary>
        protected override void NuovoModelloDuplica(ProprietaDocumentoContabile proprietaEDI)
        {
            base.NuovoModelloDuplica(proprietaEDI);
            if (!proprietaEDI.DuplicaIntrastat)
            {
                Entity.SetIntrastat(new DatiIntrastat());
            }
            if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
            {
                this.ImpostaCRM();
            }
            // A duplicate must not share the source's linked document, so GenerateLinkedEntity
            // creates new ones.
            Entity.DocumentoCollegato = 0;

            // Svuoto i campi: "Cespito" dalle righe di contabilità
            ((PrimaNotaEntity)Entity).GetRigheContabili<PrimaNotaRigaDocumento>().Where(r => !String.IsNullOrWhiteSpace(r.CodiceCespite)).ToList().ForEach(a => a.CodiceCespite = string.Empty);
        }

        /// <summary>
        /// Passes the linked document id to the data bag only when one exists.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
            if (Entity.DocumentoCollegato != 0)
            {
                dataBag.Add("DocumentoCollegato", Entity.DocumentoCollegato);
            }
        }

        /// <summary>
        /// The job may change during analytic duplication, so the business line is refreshed
        /// afterwards.
        /// </summary>
        protected override void NuovoModelloDuplica_AnaliticaCom(ProprietaDocumentoContabile proprietaEDI)
        {
            base.NuovoModelloDuplica_AnaliticaCom(proprietaEDI);

            this.Read_Commesse();
        }

        /// <summary>
        /// Checks the VAT rows against the rate table, the exemption mode and the selected
        /// declaration of intent. Exemption checks apply only to Italian counterparties that are
        /// not intra.
        /// </summary>
        private void CheckAliquoteIva(MessageList messageList)
        {
            bool checkEsente = AlbeTorCommon.GetAnagrafica(this.AlbeTor, Entity.IdAnagrafica).TipoNazione == TipoNazione.Italia;
            if (Entity.Intracomunitario)
            {
                checkEsente = false;
            }

            if (Entity.RigheIva.Count > 0)
            {
                bool esente = false;
                bool imponibile = false;
                // Rows without a code, and the "VENT" row produced by
                // PrepareUpdatePrimaNota_CorrispettiviVentilati, are excluded.
                IEnumerable<PrimaNotaRigaIva> query_RigheIva = from PrimaNotaRigaIva righeIva in Entity.RigheIva
                                                               where !String.IsNullOrWhiteSpace(righeIva.CodiceIva) && righeIva.CodiceIva != "VENT"
                                                               select righeIva;
                DichiarazioneIntento dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                // A valid declaration whose validity window does not contain the document date
                // gives a single warning.
                if(dichiarazioneIntento.IsValid)
                {
                    if(Entity.DataDocumento < dichiarazioneIntento.DataInizioValidita || Entity.DataDocumento > dichiarazioneIntento.DataFineValidita)
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("La validità della dichiarazione  d'intento selezionata differisce dalla data del documento.", -1, MessageType.Warning));
                    }
                }
                foreach (PrimaNotaRigaIva riga in query_RigheIva)
                {
                    AliquotaIva aliquotaIva = Entity.AliquoteIvaEDI.FirstOrDefault(a => a.Iva == riga.CodiceIva);
                    // A code missing from the entity's rate list is an error for that row, and the
                    // row is not examined further.
                    if (aliquotaIva == null)
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("L'aliquota iva {0} non risulta censita sul gestionale", -1, MessageType.Error, new string[] { riga.CodiceIva }));
                    }
                    else
                    {
                        // The stamp-duty rate comes from sales parameters for sales registers and
                        // from purchase parameters otherwise. Stamp-duty rows are left out of the
                        // exemption checks and the mix test.
                        string codiceIvaSpeseBolli = Entity.TipoRegistro == TipoRegistro.Vendite ? AlbeTorCommon.GetParametriAziendaVendite(AlbeTor).AliquotaIvaSpeseBolli :
                                                                                                   AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor).AliquotaIvaSpeseBolli;
                        if (riga.CodiceIva != codiceIvaSpeseBolli)
                        {
                            if (checkEsente)
                            {
                                // Warns when a taxable rate is used with a declaration, or a
                                // non-taxable rate without one. For example, a non-taxable row on
                                // a document with no declaration warns. The warning is added once
                                // per offending row.
                                if ((aliquotaIva.TipologiaIva != TipoIva.NonImponibile && Entity.IdDichiarazione != 0) || (aliquotaIva.TipologiaIva == TipoIva.NonImponibile && Entity.IdDichiarazione == 0))
                                {
                                    Boolean stampaMessaggio = true;
                                    // Because && binds tighter than ||, the warning is suppressed
                                    // for linked deferred invoices, and for AnalogaRicevuta in
                                    // every case.
                                    if (this.LinkedEngine && Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaDifferita
                                        || Entity.TipoDocumentoCollegato == TipologiaDocumento.AnalogaRicevuta)
                                        stampaMessaggio = false;
                                    if (stampaMessaggio)
                                        messageList.Add(new Pellarex.EstroAF.MessageItem("Alcune aliquote iva sono incompatibili con la modalità di esenzione del documento.", -1, MessageType.Warning));
                                }

                                if (dichiarazioneIntento.IsValid && riga.CodiceIva != dichiarazioneIntento.Iva)
                                {
                                    messageList.Add(new Pellarex.EstroAF.MessageItem("Alcune aliquote iva sono diverse rispetto a quella indicata nella dichiarazione d'intento selezionata.", -1, MessageType.Warning));
                                }
                            }
                            if (aliquotaIva.TipologiaIva == TipoIva.NonImponibile)
                            {
                                esente = true;
                            }
                            else
                            {
                                imponibile = true;
                            }
                        }
                    }
                }

                // Non-taxable rows mixed with taxable, excluded or exempt rows give one warning.
                if (imponibile & esente)
                {
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Nel documento sono presenti righe non imponibili in presenza di righe imponibili, escluse e/o esenti. Questa condizione non è corretta.", -1, MessageType.Warning));
                }

                // A row with zero base but non-zero tax, in base currency, triggers a single
                // warning however many rows match.
                if (Entity.RigheIva.Count(a => a.ImponibileVB == decimal.Zero && a.ImpostaVB != decimal.Zero) > 0)
                {
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Nel documento sono presenti righe con imponibile a zero a fronte di imposta diversa da zero", -1, MessageType.Warning));
                }
            }
        }

        protected override void ModuloIntrastat()
        {
            base.ModuloIntrastat();
            // With the Intrastat licence, loads the Intrastat data stored for this document type
            // and id.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Intrastat))
            {
                IntrastatDataLayer intrastatDataLayer = this.CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
                Entity.SetIntrastat(intrastatDataLayer.Read(Entity.TipoDocumento, Entity.IdDocumento));
            }
        }

        protected override void SetRegistroVentilato()
        {
            base.SetRegistroVentilato();
            // Only definitive entries set the ventilation register, using the section for the
            // registration year.
            if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
            {
                Entity.SetRegistroVentilato(AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.TipoRegistro, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva));
            }
        }

        /// <summary>
        /// Loads the amounts to be reversed on a later save. The counterparty is resolved at the
        /// document date, the rate list is skipped when only browsing, and purchases reload plafond
        /// baselines and asset data.
        /// </summary>
        protected override void SetImportiDaStornare(bool onlyBrowsing)
        {
            base.SetImportiDaStornare(onlyBrowsing);
            Entity.SetControparte(AlbeTorContabilita.GetContropartePrimaNotaResult(this.AlbeTor, Entity.TipoControparte, Entity.IdAnagrafica, Entity.CausaleContabile, Entity.DataDocumento, Entity.ContoClienteFornitore), false);
            if (!onlyBrowsing)
            {
                Entity.SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(this.AlbeTor));
            }

            if (Entity.TipoRegistro == TipoRegistro.Acquisti)
            {
                Entity.ImportoPlafond = Entity.GetTotalePlafond();
                Entity.ImportoPlafondPrecedente = Entity.ImportoPlafond;
                Entity.DataPlafondPrecedente = Entity.DataPlafond;

                ((PrimaNotaEntity)Entity).GetRigheContabili().Where(rc => rc.CaratteristicheConto == CaratteristicheConto.Immobilizzazioni)
                                                            .ToList().ForEach(rc =>
                                                            {
                                                                Decimal ValoreFiscale = AlbeTorCommon.GetMovimentiCespite(this.AlbeTor, Entity.IdPrimaNota, rc.CodiceCespite).ValoreFiscale;
                                                                rc.SetDatiCespite(AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, rc.CodiceCespite), ValoreFiscale);
                                                            });
            }
            else
            {
                // Non-purchase registers carry no plafond baseline, so their storno subtracts
                // nothing.
                Entity.ImportoPlafond = decimal.Zero;
                Entity.ImportoPlafondPrecedente = decimal.Zero;
                Entity.DataPlafondPrecedente = DBHelper.NullDateValue;
            }
        }

        /// <summary>
        /// The base result is not reused. The returned flag starts from the incoming value and is
        /// raised by any of the four checks below, which take it by reference.
        /// </summary>
        protected override bool CheckUpdatePrimaNotaDocumento(MessageList messageList, bool erroriBloccanti)
        {
            base.CheckUpdatePrimaNotaDocumento(messageList, erroriBloccanti);
            this.CheckPlafond(messageList, ref erroriBloccanti);
            this.CheckNumeroDocumento(messageList, ref erroriBloccanti);
            this.CheckCodIva(messageList, ref erroriBloccanti);
            this.CheckCodIvaAutofattura(messageList, ref erroriBloccanti);
            return erroriBloccanti;
        }

        /// <summary>
        /// Warns when the company uses cash-basis VAT but a non-corrispettivi document has no
        /// linked closings and is not marked as in suspension.
        /// </summary>
        private void CheckUpdatePrimaNota_AziendaIvaPerCassa(MessageList messageList)
        {
            if (Entity.CausaleEDI.TipoRegistro != TipoRegistro.Corrispettivi && Entity.ChiusureCollegate == false && AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).AziendaIVAPerCassa && Entity.InSospensione == false)
            {
                messageList.Add(new MessageItem("Azienda soggetta ad IVA per cassa ma documento non indicato come esigibilità IVA differita",
                                                -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// For a suspended document, one warning appears if any VAT row uses a rate whose type is
        /// not Imponibile. Codes missing from the rate list are ignored.
        /// </summary>
        private void CheckUpdatePrimaNota_IvaPerCassaAliquoteNonImp(MessageList messageList)
        {
            if (Entity.InSospensione)
            {
                bool trovato = false;
                foreach (PrimaNotaRigaIva riga in Entity.RigheIva)
                {
                    AliquotaIva aliquotaIva = Entity.AliquoteIvaEDI.FirstOrDefault(a => a.Iva == riga.CodiceIva);
                    if (aliquotaIva != null && aliquotaIva.TipologiaIva != TipoIva.Imponibile)
                    {
                        trovato = true;
                    }
                }
                if (trovato)
                {
                    messageList.Add(new MessageItem("Si sta cercando di salvare un documento in IVA per Cassa in presenza di Aliquote non Imponibili o Esenti.",
                                                    -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// Adds the amount to PlafondUtilizzato for the plafond year, on the activity row when
        /// activities are separate or on the company row otherwise. StornaPlafond subtracts in the
        /// same way.
        /// </summary>
        private void AggiornaPlafond(DataDB db, decimal importoPlafond, DateTime dataPlafond)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("@importoPlafond", DataType.Decimal, importoPlafond));
            dp.Add(new DataParameter("@anno", DataType.Int, dataPlafond.Year));
            if (Entity.GestioneAttivitaSeparate)
            {
                dp.Add(new DataParameter("@codAttivita", DataType.String, Entity.CodAttivita));
                db.ExecuteCommand("UPDATE COGParametriIvaAttivitaRighe SET PlafondUtilizzato = PlafondUtilizzato + @importoPlafond WHERE Anno = @anno AND Codattivita = @codAttivita", dp);
            }
            else
            {
                db.ExecuteCommand("UPDATE COGParametriIva SET PlafondUtilizzato = PlafondUtilizzato + @importoPlafond WHERE Anno = @anno", dp);
            }
        }

        /// <summary>
        /// Deletes the linked entry's accounting rows, VAT rows and header, children before the
        /// header.
        /// </summary>
        private void CancellaPrimaNotaIntra(DataDB db, int idPrimaNotaIntraCollegata)
        {
            db.ExecuteCommand("DELETE COGPrimeNoteRCont WHERE IdPrimaNota = @NumeroPrimaNota ", new DataParameter("@NumeroPrimaNota", DataType.Int, idPrimaNotaIntraCollegata));
            db.ExecuteCommand("DELETE COGPrimeNoteRIva WHERE IdPrimaNota = @NumeroPrimaNota ", new DataParameter("@NumeroPrimaNota", DataType.Int, idPrimaNotaIntraCollegata));
            db.ExecuteCommand("DELETE COGPrimeNoteTeste WHERE IdPrimaNota = @NumeroPrimaNota ", new DataParameter("@NumeroPrimaNota", DataType.Int, idPrimaNotaIntraCollegata));
        }

        /// <summary>
        /// When running as a linked engine, the stored procedure is called with a negative sign to
        /// reverse the quotas of this entry's movement. Then every movement header whose IdDoc is
        /// the entry is deleted, provided the id is not zero.
        /// </summary>
        private void CancellaMovimentoCespite(DataDB db, int idPrimaNota)
        {
            if (base.LinkedEngine)
            {
                DataParameters param = new DataParameters();
                param.Add(new DataParameter("@IdMovCespite", DataType.Int, Entity.IdMovCespite));
                param.Add(new DataParameter("@Segno", DataType.Int, Segno.Negativo));
                param.Add(new DataParameter("@SoloParteAnagrafica", DataType.Boolean, false));
                db.ExecuteStoredProc("CSPAggiornaQuote", param);
            }

            if (idPrimaNota != 0)
            {
                db.ExecuteCommand("DELETE CSPCespitiMovTesta WHERE IdDoc = @NumeroPrimaNota ", new DataParameter("@NumeroPrimaNota", DataType.Int, idPrimaNota));
            }
        }

        /// <summary>
        /// Computes the preferential-tax data only when none exists yet. The parameters come from
        /// the first row of type Documento.
        /// </summary>
        private void CreaDatiFiscalitaAgevolata()
        {
            Pellarex.Common.DatiFiscalitaAgevolataDataLayer datiFiscalitaDL = this.CreateDataLayer<Pellarex.Common.DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");

            if (Entity.DatiFiscalitaAgevolata == null)
            {
                Entity.SetFiscalitaAgevolata(datiFiscalitaDL.CalcolaDatiFiscalitaAgevolata(Entity.GeneraParametriBlackList(Entity.GetRigheContabili<Pellarex.Contabilita.PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.Documento).FirstOrDefault())));
            }
        }

        /// <summary>
        /// Sets whether activities are managed per operator. It is always true without activity
        /// filters; with filters, it is true only when the current user's operator has a non-zero
        /// ScheduleID.
        /// </summary>
        private void ImpostaCRM()
        {
            ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(base.AlbeTor);
            Entity.Impostazioni.SetParametriCRM(parametriCRM);
            if (parametriCRM.GestioneFiltriAttivita)
            {
                if (AlbeTorCRM.GetOperatore(base.AlbeTor, UserContext.Current.User, true, true).ScheduleID != 0)
                {
                    Entity.Impostazioni.GestioneAttivitaOperatore = true;
                }
                else
                {
                    Entity.Impostazioni.GestioneAttivitaOperatore = false;
                }
            }
            else
            {
                Entity.Impostazioni.GestioneAttivitaOperatore = true;
            }
        }

        /// <summary>
        /// For purchases with a job and the job-analytics licence, the business line is taken from
        /// that job.
        /// </summary>
        private void Read_Commesse()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) && Entity.TipoRegistro == TipoRegistro.Acquisti && !String.IsNullOrWhiteSpace(Entity.Commessa))
            {
                Entity.LineaBusiness = AlbeTorAnalitica.GetCommessa(this.AlbeTor, Entity.Commessa).UnitaBusinessDaCliente;
            }
        }

        /// <summary>
        /// When a self-invoice is generated, every VAT row whose rate maps to a self-invoice rate
        /// with a different percentage gets an error, and the save is blocked.
        /// </summary>
        protected virtual void CheckCodIvaAutofattura(MessageList result, ref bool erroriBloccanti)
        {
            List<AliquotaIva> aliquotaIva = AlbeTorCommon.GetAliquotaIvaArray(this.AlbeTor).ToList();

            // Rows whose rate has no self-invoice code, or whose code is not in the list, drop out
            // of the inner joins and are never flagged.
            IEnumerable<Contabilita.PrimaNotaRigaIva> errati = from Contabilita.PrimaNotaRigaIva riga in Entity.RigheIva
                                                               join AliquotaIva b in aliquotaIva on riga.CodiceIva equals b.Iva
                                                               join AliquotaIva c in aliquotaIva on b.CodiceIvaAutofattura equals c.Iva
                                                               where b.Aliquota != c.Aliquota && Entity.GeneraAutofattura
                                                               select riga;

            // The query is enumerated twice, once for Count and once for the loop; both runs give
            // the same rows because nothing changes in between.
            if (errati.Count() > 0)
            {
                foreach (Contabilita.PrimaNotaRigaIva riga in errati)
                {
                    result.Add(new MessageItem("Alla riga {0} è stata inserita un'aliquota Iva non congruente con l'aliquota utilizzata per l'autofattura", -1, MessageType.Error, new string[]{
                        riga.NumeroRiga.ToString()
                    }));
                }
                erroriBloccanti = true;
            }
        }

        /// <summary>
        /// Subtracts a previously added plafond amount from the yearly used plafond. A zero amount
        /// writes nothing.
        /// </summary>
        protected void StornaPlafond(DataDB db, decimal importoPlafond, DateTime dataPlafond)
        {
            if (importoPlafond == decimal.Zero)
            {
                return;
            }

            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("@importoPlafond", DataType.Decimal, importoPlafond));
            dp.Add(new DataParameter("@anno", DataType.Int, dataPlafond.Year));
            if (Entity.GestioneAttivitaSeparate)
            {
                AlbeTorCommon.GetParametriIvaAttivita(this.AlbeTor, dataPlafond, Entity.CodAttivita);
                dp.Add(new DataParameter("@codAttivita", DataType.String, Entity.CodAttivita));
                db.ExecuteCommand("UPDATE COGParametriIvaAttivitaRighe SET PlafondUtilizzato = PlafondUtilizzato - @importoPlafond WHERE Anno = @anno  AND CodAttivita = @codAttivita ", dp);
            }
            else
            {
                AlbeTorCommon.GetParametriIva(this.AlbeTor, dataPlafond);
                db.ExecuteCommand("UPDATE COGParametriIva SET PlafondUtilizzato = PlafondUtilizzato - @importoPlafond WHERE Anno = @anno", dp);
            }
        }

        /// <summary>
        /// Builds the split-payment giroconto entry when the company books it automatically for
        /// this register and the entry qualifies as split payment.
        /// </summary>
        private void GenerateLinkedEntity_SplitPayment(List<CardEngineBase> linkedEntities)
        {
            long start = Logger.StartTime(null, mItemName);

            if (EffettuaGirocontoSplitPayment() && Entity.IsPrimaNotaSplitPayment(Entity.IsSezionaleIvaSplitPayment, Entity.TotaleImpostaVB))
            {
                Contabilita.PrimeNoteContabiliEngine primaNotaSplitPaymentEngine = null;
                primaNotaSplitPaymentEngine = CreateEngine<Contabilita.PrimeNoteContabiliEngine>("PrimeNoteContabili");
                // An existing link is regenerated, otherwise a new accounting entry is read. The
                // entity is stored for Update_SplitPayment and for the partita updates in Update.
                if (Entity.DocumentoCollegato > 0)
                {
                    mPrimaNotaGirocontoSplitPayment = primaNotaSplitPaymentEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(Entity.DocumentoCollegato);
                }
                else
                {
                    mPrimaNotaGirocontoSplitPayment = primaNotaSplitPaymentEngine.ExecuteRead<PrimaNotaContabileEntity>();
                }
                if (Entity.EntityState != CardEntityState.Deleted)
                {
                    // The prepare class fills the giroconto from the current document.
                    CreateDataLayer<PrimaNotaGirocontoSplitPaymentPrepare>("PrimaNotaGirocontoSplitPaymentPrepare").Fill(Entity, mPrimaNotaGirocontoSplitPayment);
                }
                else
                {
                    //Se l'entity viene cancellata non eseguo il prepare, ma prelevo il documento e lo cancello
                    PrimaNotaContabileEntity entityToDelete = primaNotaSplitPaymentEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(Entity.DocumentoCollegato);
                    // The linked entry is reloaded and marked Deleted, so saving the linked engine
                    // removes it together with the document.
                    entityToDelete.SetValoriOriginari();
                    entityToDelete.EntityState = CardEntityState.Deleted;
                }
                linkedEntities.Add(primaNotaSplitPaymentEngine);
            }

            Logger.StopTime(start);
        }

        /// <summary>
        /// True for sales registers when active split payment uses automatic giroconto, or for
        /// purchase registers when passive split payment does. Company parameters are read on every
        /// call.
        /// </summary>
        private bool EffettuaGirocontoSplitPayment()
        {
            Pellarex.Common.ParametriAziendaContabili parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            return (parametriAzienda.GestioneSplitPayment == TipoGestioneSplitPayment.GirocontoAutomatico && Entity.TipoRegistroIva == TipoRegistro.Vendite) ||
                                                    (parametriAzienda.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.GirocontoAutomatico && Entity.TipoRegistroIva == TipoRegistro.Acquisti);
        }

        /// <summary>
        /// For a supplier deferred invoice with self-invoice, builds the integration document on
        /// the sales register. It shares the same engine and entity fields as
        /// GenerateLinkedEntity_PrimaNotaIntegrazione.
        /// </summary>
        private void GenerateLinkedEntity_PrimaNotaDocIntegrazioneExtraCee(List<CardEngineBase> linkedEntities)
        {
            if (Entity.GeneraAutofattura && Entity.TipoControparte == TipoAnagraficaOperativa.Fornitore && Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita)
            {
                mPrimaNotaIntegrazioneEngine = CreateEngine<Contabilita.PrimaNotaEngine>(ItemName.GetItemName(Entity.TipoDocumento, Pellarex.Enum.TipoRegistro.Vendite));
                mPrimaNotaIntegrazioneEngine.LinkedEngineName = "Documento di Integrazione (Autofattura) del Documento Corrente ";
                if (Entity.DocumentoCollegato > 0)
                {
                    bool autofatturaDaProvvisoria = false;
                    if (this.mPrimaNotaIntegrazioneEntity != null)
                    {
                        autofatturaDaProvvisoria = this.mPrimaNotaIntegrazioneEntity.AutofatturaDaProvvisoria;
                    }
                    mPrimaNotaIntegrazioneEntity = mPrimaNotaIntegrazioneEngine.ExecuteReadRegenerate<PrimaNotaDocumentoEntity>(Entity.DocumentoCollegato);
                    mPrimaNotaIntegrazioneEntity.AutofatturaDaProvvisoria = autofatturaDaProvvisoria;
                }
                else
                {
                    mPrimaNotaIntegrazioneEntity = mPrimaNotaIntegrazioneEngine.ExecuteRead<PrimaNotaDocumentoEntity>();
                    mPrimaNotaIntegrazioneEntity.AutofatturaDaProvvisoria = true;
                }
                if (Entity.EntityState != CardEntityState.Deleted)
                {
                    // This variant fills the document through
                    // FillPrimaNotaDocumentoIntegrazioneEntity instead of the generic integration
                    // fill.
                    CreateDataLayer<PrimaNotaDocumentiIntegrazionePrepare>("PrimaNotaDocumentiIntegrazionePrepare").FillPrimaNotaDocumentoIntegrazioneEntity(Entity, mPrimaNotaIntegrazioneEntity);
                }

                mPrimaNotaIntegrazioneEntity.TipoDocumentoPA = Entity.TipoDocPACollegato;
                mPrimaNotaIntegrazioneEntity.StatoDocPA = Entity.StatoDocPACollegato;
                linkedEntities.Add(mPrimaNotaIntegrazioneEngine);
            }
        }

        /// <summary>
        /// For a client deferred invoice with self-invoice, builds an accounting integration entry
        /// (not a document). It is created or updated while the entry has a VAT accounting row, and
        /// removed otherwise.
        /// </summary>
        private void GenerateLinkedEntity_PrimaNotaContIntegrazioneExtraCee(List<CardEngineBase> linkedEntities)
        {
            if (Entity.GeneraAutofattura && Entity.TipoControparte == TipoAnagraficaOperativa.Cliente && Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita)
            {
                if (Entity.EntityState != CardEntityState.Deleted)
                {
                    // When at least one VAT accounting row exists, the integration entry is
                    // regenerated or created and filled. Update_GeneraAutofattura and
                    // UpdateLinkedId read the stored entity.
                    if (Entity.GetRigheContabili().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.Iva) != null)
                    {
                        Contabilita.PrimeNoteContabiliEngine primaNotaContabileInegartionEngine = CreateEngine<Contabilita.PrimeNoteContabiliEngine>("PrimeNoteContabili");
                        if (Entity.DocumentoCollegato > 0)
                        {
                            mPrimaNotaContabileIntegrazioneEntity = primaNotaContabileInegartionEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(Entity.DocumentoCollegato);
                        }
                        else
                        {
                            mPrimaNotaContabileIntegrazioneEntity = primaNotaContabileInegartionEngine.ExecuteRead<PrimaNotaContabileEntity>();
                        }

                        CreateDataLayer<PrimaNotaContabiliIntegrazionePrepare>("PrimaNotaContabiliIntegrazionePrepare").FillPrimaNotaContabileIntegrazioneEntity(Entity, mPrimaNotaContabileIntegrazioneEntity);
                        linkedEntities.Add(primaNotaContabileInegartionEngine);
                    }
                    else if (Entity.DocumentoCollegato != 0)
                    {
                        // With no VAT row left, an existing linked entry is reloaded and marked
                        // Deleted.
                        Contabilita.PrimeNoteContabiliEngine primaNotaContabileInegartionEngine = CreateEngine<Contabilita.PrimeNoteContabiliEngine>("PrimeNoteContabili");
                        Contabilita.PrimaNotaContabileEntity entityIntegrazione = primaNotaContabileInegartionEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(Entity.DocumentoCollegato);
                        entityIntegrazione.SetValoriOriginari();
                        entityIntegrazione.EntityState = CardEntityState.Deleted;
                        linkedEntities.Add(primaNotaContabileInegartionEngine);
                    }
                }
                else
                {
                    // When the document itself is deleted, the linked entry is reloaded and marked
                    // Deleted without preparing it.
                    Contabilita.PrimeNoteContabiliEngine primaNotaContabileInegartionEngine = CreateEngine<Contabilita.PrimeNoteContabiliEngine>("PrimeNoteContabili");
                    //Se l'entity viene cancellata non eseguo il prepare, ma prelevo il documento e lo cancello
                    Contabilita.PrimaNotaContabileEntity entityIntegrazione = primaNotaContabileInegartionEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(Entity.DocumentoCollegato);
                    entityIntegrazione.SetValoriOriginari();
                    entityIntegrazione.EntityState = CardEntityState.Deleted;
                    linkedEntities.Add(primaNotaContabileInegartionEngine);
                }
            }
        }

        /// <summary>
        /// Points DocumentoCollegato at the giroconto entry, using the same conditions Update uses
        /// for the partita updates.
        /// </summary>
        private void Update_SplitPayment(DataDB db)
        {
            if (Entity.IsPrimaNotaSplitPayment() && EffettuaGirocontoSplitPayment())
            {
                Entity.DocumentoCollegato = mPrimaNotaGirocontoSplitPayment.IdPrimaNota;
            }
        }

        /// <summary>
        /// With self-invoice on, the link points at the integration document. If the accounting
        /// integration entry also exists, it runs second and wins.
        /// </summary>
        private void Update_GeneraAutofattura(DataDB db)
        {
            if (Entity.GeneraAutofattura && mPrimaNotaIntegrazioneEntity != null)
            {
                Entity.DocumentoCollegato = mPrimaNotaIntegrazioneEntity.IdPrimaNota;
            }
            if (Entity.GeneraAutofattura && mPrimaNotaContabileIntegrazioneEntity != null)
            {
                Entity.DocumentoCollegato = mPrimaNotaContabileIntegrazioneEntity.IdPrimaNota;
            }
        }

        /// <summary>
        /// For purchases, reverses the plafond stored at load time. On deletion the baseline is
        /// recomputed from the current rows, because no new amount will be added back.
        /// </summary>
        private void DeletePreviousDataPrimaNota_StornaPlafond(DataDB db)
        {
            if ((Entity.TipoRegistro == TipoRegistro.Acquisti))
            {
                if (Entity.EntityState == CardEntityState.Deleted)
                {
                    Entity.ImportoPlafondPrecedente = Entity.GetTotalePlafond();
                }
                this.StornaPlafond(db, Entity.ImportoPlafondPrecedente, Entity.DataPlafondPrecedente);
            }
        }

        /// <summary>
        /// Existing entries (IdPrimaNota &gt; 0) have suspended collections reversed, keyed on
        /// IdDocumento.
        /// </summary>
        private void DeletePreviousDataPrimaNota_InSospensione(DataDB db)
        {
            if (Entity.IdPrimaNota > 0)
            {
                this.StornaIncassiInSospensione(db, Entity.IdDocumento);
            }
        }

        /// <summary>
        /// Asset movements are removed only on deletion and only with the Cespiti licence.
        /// </summary>
        private void DeletePreviousDataPrimaNota_Cespiti(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Cespiti) && Entity.EntityState == CardEntityState.Deleted)
            {
                CancellaMovimentoCespite(db, Entity.IdPrimaNota);
            }
        }

        /// <summary>
        /// If the stored entry was intra or reverse charge and the edited one is neither, has no
        /// self-invoice, has a link and is not split payment, the linked entry is deleted and the
        /// link cleared.
        /// </summary>
        private void DeletePreviousDataPrimaNota_Intrastat(DataDB db)
        {
            SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.TipoRegistroIva, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
            if (Entity.OldIntracomunitario || Entity.OldReverseCharge)
            {
                if (!Entity.IsIntrastatOrReverseCharge && !Entity.GeneraAutofattura && Entity.DocumentoCollegato != 0 && !Entity.IsPrimaNotaSplitPayment(sezionaleIva))
                {
                    this.CancellaPrimaNotaIntra(db, Entity.DocumentoCollegato);
                    Entity.DocumentoCollegato = 0;
                }
            }
        }

        /// <summary>
        /// Deletes the split-payment giroconto when the entry was split payment with a link and
        /// either no longer qualifies or the company now uses integrated or no split management.
        /// Balances are reversed first, then rows, header and due dates are deleted, and the link
        /// is cleared.
        /// </summary>
        private void DeletePreviousDataPrimaNota_SplitPayment(DataDB db)
        {
            if (EffettuaGirocontoSplitPayment() || Entity.OldIsSplitPayment)
            {
                SezionaliIVA sezionaleIvaCorrente = AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.TipoRegistroIva, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
                Pellarex.Common.ParametriAziendaContabili parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
                bool isModuloContabilitaDisattivato = parametriAzienda.GestioneSplitPayment == TipoGestioneSplitPayment.GestioneIntegrata ||
                                                        parametriAzienda.GestioneSplitPayment == TipoGestioneSplitPayment.Nessuna;

                if (Entity.OldIsSplitPayment && Entity.DocumentoCollegato != 0 && (!Entity.IsPrimaNotaSplitPayment(sezionaleIvaCorrente) || isModuloContabilitaDisattivato))
                {
                    this.AggiornaSaldi(db, Entity.DocumentoCollegato, Entity.CausaleEDI.TipoSaldo, Entity.EsercizioContabileEDI.CodiceEsercizio, Entity.Infragruppo, Segno.Negativo);

                    DataParameter par = new DataParameter("@IdPrimaNota", DataType.Int, Entity.DocumentoCollegato);
                    db.ExecuteCommand("DELETE COGPrimeNoteRCont WHERE IdPrimaNota = @IdPrimaNota", par);
                    db.ExecuteCommand("DELETE COGPrimeNoteTeste WHERE IdPrimaNota = @IdPrimaNota", par);
                    CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").EliminaScadenze(db, Entity.TipoDocumento, Entity.DocumentoCollegato);
                    Entity.DocumentoCollegato = 0;
                }
            }
        }

        /// <summary>
        /// When self-invoice was on and is now off, deletes the linked entry and the entry its
        /// header's IdLink points to. For example, link 120 whose IdLink is 121 deletes 120 and
        /// then 121. If the header is missing, the second delete targets id 0.
        /// </summary>
        private void DeletePreviousPrimaNotaIntegrazione_Autofattura(DataDB db)
        {
            if (!Entity.GeneraAutofattura && Entity.DocumentoCollegato != 0 && Entity.OldGeneraAutoFattura)
            {
                int idLink = 0;
                DataTable tbNotaIntegrazionePadre = new DataTable();
                DataParameter parIdPrimaNotaPadre = new DataParameter("@IdPrimaNota", DataType.Int, Entity.DocumentoCollegato);
                System.Text.StringBuilder sqlIdLink = new System.Text.StringBuilder();
                sqlIdLink.Append("SELECT * FROM COGPrimeNoteTeste WHERE IdPrimaNota = @IdPrimaNota");
                db.ExecuteRead(tbNotaIntegrazionePadre, sqlIdLink.ToString(), parIdPrimaNotaPadre);
                if (tbNotaIntegrazionePadre.Rows.Count > 0)
                {
                    idLink = DataTableHelper.GetField<int>(tbNotaIntegrazionePadre.Rows[0], "IdLink");
                }
                this.EliminaPrimaNotaCollegata(db, parIdPrimaNotaPadre);
                // EliminaPrimaNotaCollegata reverses balances and due dates for
                // Entity.DocumentoCollegato, so the link is moved to the second id before deleting
                // it.
                Entity.DocumentoCollegato = idLink;

                DataParameter parIdPrimaNotaFiglia = new DataParameter("@IdPrimaNota", DataType.Int, idLink);
                this.EliminaPrimaNotaCollegata(db, parIdPrimaNotaFiglia);
                Entity.DocumentoCollegato = 0;
            }
        }

        /// <summary>
        /// The balance and due-date calls use Entity.DocumentoCollegato, while the row deletes use
        /// the parameter. Callers must set both to the same id.
        /// </summary>
        private void EliminaPrimaNotaCollegata(DataDB db, DataParameter dataParameter)
        {
            this.AggiornaSaldi(db, Entity.DocumentoCollegato, Entity.CausaleEDI.TipoSaldo, Entity.EsercizioContabileEDI.CodiceEsercizio, Entity.Infragruppo, Segno.Negativo);

            db.ExecuteCommand("DELETE COGPrimeNoteRIva WHERE IdPrimaNota = @IdPrimaNota", dataParameter);
            db.ExecuteCommand("DELETE COGPrimeNoteRCont WHERE IdPrimaNota = @IdPrimaNota", dataParameter);
            db.ExecuteCommand("DELETE COGPrimeNoteTeste WHERE IdPrimaNota = @IdPrimaNota", dataParameter);
            CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").EliminaScadenze(db, Entity.TipoDocumento, Entity.DocumentoCollegato);
        }

        /// <summary>
        /// On delete, modify or duplicate, reverses the previous declaration charge. Register
        /// classification and sign handling match AggiornaDichiarazioneIntento, but with storna
        /// true.
        /// </summary>
        private void DeletePreviousDataPrimaNota_DichiarazioneIntento(DataDB db)
        {
            if (Entity.EntityState == CardEntityState.Deleted || Entity.EntityState == CardEntityState.Modified ||
              Entity.EntityState == CardEntityState.Duplicate)
            {
                Boolean isClienteFornitoreOperazioniAttive = false;
                if ((Entity.TipoRegistro == TipoRegistro.Vendite) || (Entity.TipoRegistro == TipoRegistro.Corrispettivi && Entity.CausaleEDI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente))
                {
                    isClienteFornitoreOperazioniAttive = true;
                }
                if (Entity.TipoRegistro == TipoRegistro.Acquisti)
                {
                    isClienteFornitoreOperazioniAttive = !AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor).AziendaEsente;
                }
                if (Entity.IdDichiarazione != 0)
                {
                    if (isClienteFornitoreOperazioniAttive)
                    {
                        if (Entity.IdDichiarazione2 == 0)
                        {
                            if (AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento).IsValid)
                            {
                                if (Entity.CausaleEDI.SegnoIVA == Segno.Positivo)
                                {
                                    this.AggiornaPlafondDichiarazioneIntenti(db, true, true);
                                }
                                if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo)
                                {
                                    this.AggiornaPlafondDichiarazioneIntenti(db, false, true);
                                }
                            }
                        }
                        else
                        {
                            DichiarazioneIntento dichiarazioneIntento1 = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                            DichiarazioneIntento dichiarazioneIntento2 = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione2, Entity.DataDocumento);
                            if (dichiarazioneIntento1.IsValid && dichiarazioneIntento2.IsValid)
                            {
                                if (Entity.CausaleEDI.SegnoIVA == Segno.Positivo)
                                {
                                    this.AggiornaPlafondDichiarazioni(db, true, true);
                                }
                                if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo)
                                {
                                    this.AggiornaPlafondDichiarazioni(db, false, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deleting a deferred invoice or AnalogaRicevuta releases the Enasarco rows, and the
        /// temporary master rows, flagged as generated by this document. Both updates run in one
        /// command batch.
        /// </summary>
        private void DeletePreviousDataPrimaNota_DistintaEnasarco(DataDB db)
        {
            if (Entity.EntityState == CardEntityState.Deleted)
            {
                if (Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita ||
                    Entity.TipoDocumento == TipologiaDocumento.AnalogaRicevuta)
                {
                    StringBuilder sql = new StringBuilder();
                    DataParameters parametri = new DataParameters();
                    parametri.Add(new DataParameter("TipoDocumento", DataType.Int, Entity.TipoDocumento));
                    parametri.Add(new DataParameter("IdPrimaNota", DataType.Int, Entity.IdDocumento));
                    sql.Append($@"update ATTEnasarcoRighe set DocumentoGenerato = 0, TipoDocumentoGenerato = 0, IdDocumentoGenerato = 0 
                                Where DocumentoGenerato = 1 and TipoDocumentoGenerato = @TipoDocumento and IdDocumentoGenerato = @IdPrimaNota; ");

                    sql.Append($@"update _TMPDistintaEnasarcoMaster set DocumentoGenerato = 0, TipoDocumentoGenerato = 0, IdDocumentoGenerato = 0 
                                Where DocumentoGenerato = 1 and TipoDocumentoGenerato = @TipoDocumento and IdDocumentoGenerato = @IdPrimaNota; ");
                    db.ExecuteCommand(sql.ToString(), parametri);
                }
            }
        }

        private void CheckQuadraturaFatturazioneElettronica(MessageList messageList)
        {
            // For a purchase with e-invoice document type "TD28", the supplier must be resident in
            // San Marino.
            if (Entity.TipoRegistro == TipoRegistro.Acquisti && Entity.TipoDocumentoPA == "TD28")
            {
                ChekFornitoreSM(messageList);
            }

            // Only entries imported from an e-invoice file are reconciled against the file's total
            // and payment details.
            if (Entity.IdFileFattEl != 0)
            {
                CheckQuadraturaTotaleDocumentoXml(messageList);
                CheckQuadraturaScadenzeXml(messageList);
            }
        }

        /// <summary>
        /// Checks the due dates against the payment lines in the XML. Negative-sign documents with
        /// a negative XML total, or with a zero total and any negative payment line, are not
        /// checked.
        /// </summary>
        private void CheckQuadraturaScadenzeXml(MessageList messageList)
        {
            if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo && Entity.TotaleDocumentoXml < decimal.Zero)
            {
                return;
            }

            if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo && Entity.TotaleDocumentoXml == decimal.Zero)
            {
                if(Entity.RighePagamentoXml.FirstOrDefault(a => a.ImportoPagamento < decimal.Zero)!= null)
                {
                    return;
                }
            }

            // Manual due dates, or an empty list on either side, skip the check. Otherwise the
            // counts must match.
            if (!Entity.ScadenzeManuali && Entity.RighePagamentoXml.Count() != 0 && Entity.ScadenzeApertura.Count() != 0)
            {
                if (Entity.RighePagamentoXml.Count != (Entity.ScadenzeApertura.Count()))
                {
                    messageList.Add(new MessageItem("Le scadenze non quadrano con i dettagli pagamento indicati nel file", -1, MessageType.Warning));
                    return;
                }

                foreach (XmlFatturazioneElettronicaRigaPagamento riga in Entity.RighePagamentoXml)
                {
                    // Each payment line needs a due date with the same date, the same amount in
                    // dare or avere, and a payment type whose mode matches. For example, 500 due
                    // on 30 June by transfer needs such a due date. The first line without a match
                    // gives one warning and stops.
                    List<Pellarex.Scadenziario.RigaScadenza> scadenzaPagamento = Entity.ScadenzeApertura.Where(a => a.DataScadenza == riga.DataScadenzaPagamento &&
                                                                                                                        (a.ImportoDare == riga.ImportoPagamento || a.ImportoAvere == riga.ImportoPagamento)).ToList();

                    Boolean trovato = false;
                    foreach (Pellarex.Scadenziario.RigaScadenza scad in scadenzaPagamento)
                    {
                        if (AlbeTorCommon.GetTipologiaPagamento(AlbeTor, scad.TipologiaPagamento).ModalitaPagamento == riga.ModalitaPagamento)
                        {
                            trovato = true;
                        }
                    }
                    if (!trovato)
                    {
                        messageList.Add(new MessageItem("Le scadenze non quadrano con i dettagli pagamento indicati nel file", -1, MessageType.Warning));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A valid supplier whose ISO code is not "SM" is an error. An invalid or unknown supplier
        /// produces no message.
        /// </summary>
        private void ChekFornitoreSM(MessageList messageList)
        {
            AnagraficaFornitore fornitore = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, Entity.IdAnagrafica);
            if (fornitore.IsValid && fornitore.CodISO != "SM")
            {
                messageList.Add(new MessageItem("E' stato impostato un Tipo Documento Fatturazione Elettronica per un fornitore che non risiede a San Marino",
                                                    -1, MessageType.Error));
            }
        }

        private void CheckQuadraturaTotaleDocumentoXml(MessageList messageList)
        {
            // Negative-sign documents with a negative XML total skip the total check.
            if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo && Entity.TotaleDocumentoXml < decimal.Zero)
            {
                return;
            }

            // The total is compared only when no VAT row is reverse charge and the XML total is
            // non-zero.
            if (Entity.RigheIva.Count(a => a.ReverseCharge) == 0 && Entity.TotaleDocumento != Entity.TotaleDocumentoXml && Entity.TotaleDocumentoXml != decimal.Zero)
            {
                messageList.Add(new MessageItem("Il totale della prima nota non quadra con il totale documento indicato nel file", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// For entries that are not intra, reverse charge or ventilated, the VAT rows must
        /// reconcile with the Documento accounting row. Nothing is checked if there is no such row.
        /// </summary>
        private void CheckQuadraturaRigheIvaRigheContabili(MessageList messageList)
        {
            if (!Entity.IsIntrastatOrReverseCharge && !Entity.RegistroVentilato)
            {
                Contabilita.PrimaNotaRigaContabileBase rigaDocumento = Entity.GetRigheContabili<Contabilita.PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.Documento).FirstOrDefault();
                if (rigaDocumento != null)
                {
                    // The sum of |base + tax| equals the sum of |Totale| only when every row's
                    // Totale matches its base plus tax. For example, 100 + 22 with Totale 122
                    // passes.
                    decimal totaleRigheIva = Entity.RigheIva.Sum(r => Math.Abs(r.Imponibile + r.Imposta));
                    decimal totaleRigheIvaTotaleValori = Entity.RigheIva.Sum(r => Math.Abs(r.Totale));
                    // The signed sum of row totals is compared with the document row's dare
                    // amount, or its avere amount when dare is zero.
                    if (Entity.RigheIva.Sum(a => a.Totale) != (rigaDocumento.ImportoDare != 0 ? rigaDocumento.ImportoDare : rigaDocumento.ImportoAvere) || totaleRigheIva != totaleRigheIvaTotaleValori)
                    {
                        messageList.Add(new MessageItem("Errore di squadratura tra le righe iva e le righe contabili.", -1, MessageType.Error));
                    }
                }
            }
        }

        /// <summary>
        /// With the licence and the flag on, compares base-currency taxable and tax totals with the
        /// preferential-tax data. Credit notes use the variation-note amounts; other documents use
        /// the sum of the four non-taxable, exempt and out-of-scope categories.
        /// </summary>
        protected override void CheckUpdatePrimaNota_FiscalitaAgevolata(MessageList messageList)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.FiscalitaAgevolata) && Entity.FiscalitaAgevolata)
            {
                decimal totaleImponibileVB = decimal.Zero;
                decimal totaleImpostaVB = decimal.Zero;

                if (Entity.DatiFiscalitaAgevolata == null)
                {
                    return;
                }

                if (Entity.WarningOff == false)
                {
                    if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo)
                    {
                        totaleImponibileVB = Entity.DatiFiscalitaAgevolata.ImportoNoteVariazione;
                        totaleImpostaVB = Entity.DatiFiscalitaAgevolata.ImpostaNoteVariazione;
                    }
                    else
                    {
                        totaleImponibileVB = Entity.DatiFiscalitaAgevolata.ImportoImpNonImpEsenti + Entity.DatiFiscalitaAgevolata.ImportoServiziNonSoggettiIva +
                                                Entity.DatiFiscalitaAgevolata.ImportoBeniNonSoggettiIva + Entity.DatiFiscalitaAgevolata.ImportoComplessivoNonSoggettiIva;
                        totaleImpostaVB = Entity.DatiFiscalitaAgevolata.ImpostaImpNonImpEsenti;
                    }
                    if (Entity.TotaleImponibileVB != totaleImponibileVB || Entity.TotaleImpostaVB != totaleImpostaVB)
                    {
                        messageList.Add(new MessageItem("Il totale dell'imponibile o dell'imposta in valuta base della Prima Nota non quadra con i Dati della Fiscalità Agevolata.", -1, MessageType.Warning));
                    }
                }
            }
        }

        private void CheckUpdatePrimaNota_IntrastatSospensione(MessageList messageList)
        {
            // Only purchases that are both intra and suspended get this warning.
            if (Entity.TipoRegistroIva == TipoRegistro.Acquisti && Entity.Intracomunitario && Entity.InSospensione)
            {
                messageList.Add(new MessageItem("Il documento è stato indicato come intracomunitario e in sospensione", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Checks split payment against bills, the client, reverse charge and Intrastat flags, and
        /// self-invoice sections. Apart from the bill check, everything runs only when this engine
        /// is not a linked one.
        /// </summary>
        private void CheckUpdatePrimaNota_IntrastatSplitPayment(MessageList messageList)
        {
            Boolean isPrimaNotaSplitPayment = Entity.IsPrimaNotaSplitPayment();
            if (isPrimaNotaSplitPayment)
            {
                // For split-payment sales with at least one bill-type due date, the payment
                // condition must put VAT on the first rate. The message is an error or a warning
                // depending on WarningSplitBloccante.
                if (Entity.ScadenzeApertura.Where(a => a.Effetto).Count() != 0)
                {
                    CondizionePagamento condPaga = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, Entity.CondizionePagamento);
                    Boolean warningSplitBloccante = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).WarningSplitBloccante;
                    if (Entity.TipoRegistro == TipoRegistro.Vendite && condPaga.TipoGestioneIva != TipoGestioneIva.SullaPrima)
                    {
                        messageList.Add(new MessageItem("Il documento in Split Payment ha delle rate di tipo Effetto. Per poterle gestire nelle distinte effetti occorre utilizzare una forma di pagamento con la prima rata di sola iva",
                                                        -1, warningSplitBloccante ? MessageType.Error : MessageType.Warning));
                    }
                }
            }
            if (base.LinkedEngine == false)
            {
                if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
                {
                    SezionaliIVA sezionaleValue = AlbeTorCommon.GetSezionaleIva(this.AlbeTor, Entity.TipoRegistroIva, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
                    // For definitive sales, a split section with a non-split client is an error,
                    // while a split client on a non-split section only warns.
                    if (Entity.TipoRegistro == TipoRegistro.Vendite && !Entity.IsSoggettoSplitPayment && sezionaleValue.SplitPayment)
                    {
                        messageList.Add(new MessageItem("Incongruenza tra il tipo cliente e il sezionale indicato", -1, "SezionaleIva", MessageType.Error));
                    }
                    else if (Entity.TipoRegistro == TipoRegistro.Vendite && Entity.IsSoggettoSplitPayment && !sezionaleValue.SplitPayment)
                    {
                        messageList.Add(new MessageItem("Incongruenza tra il tipo cliente e il sezionale indicato", -1, "SezionaleIva", MessageType.Warning));
                    }
                }
                Pellarex.Common.ParametriAziendaContabili parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
                // Split payment with reverse charge warns about reverse-charge rows under
                // integrated passive management, and is an error under automatic passive
                // giroconto.
                if (isPrimaNotaSplitPayment && Entity.ReverseCharge == true)
                {
                    if (parametriAzienda.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.GestioneIntegrata)
                    {
                        if (Entity.RigheIva.ToList().Exists(r => r.ReverseCharge == true))
                        {
                            messageList.Add(new MessageItem("Attenzione: esistono righe soggette a reverse charge. Per queste righe non verrà automaticamente generato il giroconto split payment alla registrazione del pagamento", -1,
                                MessageType.Warning));
                        }
                    }
                    if (parametriAzienda.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.GirocontoAutomatico)
                    {
                        messageList.Add(new MessageItem("Non è prevista la gestione di un documento Split Payment e Reverse Charge con l'impostazione di giroconto automatico alla registrazione della fattura",
                            -1, MessageType.Error));
                    }
                }
                // Losing split-payment status while a link exists gives a warning and returns, so
                // the Intrastat and section checks below are skipped.
                if (Entity.DocumentoCollegato != 0 && Entity.OldIsSplitPayment && !isPrimaNotaSplitPayment)
                {
                    messageList.Add(new MessageItem("Il documento non ha più i requisiti per lo split payment. Verrà cancellata la prima nota di giroconto collegata ", -1, MessageType.Warning));
                    return;
                }

                // With Intrastat generation the data layer validates the Intrastat data. Without
                // it, an existing link warns for each flag that was switched off, since
                // DeletePreviousDataPrimaNota will remove the self-invoice.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Intrastat))
                {
                    if (Entity.GeneraIntrastat)
                    {
                        this.CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer").CheckUpdate(messageList, Entity.TotaleImponibileVB, Decimal.Zero, Entity.DataRegistrazione.Year, Entity.TestaIntrastat, string.Empty);
                    }
                    else if (Entity.DocumentoCollegato != 0)
                    {
                        if (Entity.OldIntracomunitario && !Entity.Intracomunitario)
                        {
                            messageList.Add(new MessageItem("Disattivando il flag Intracomunitario verrà cancellata la relativa Autofattura", -1, MessageType.Warning));
                        }
                        if (Entity.OldReverseCharge && !Entity.ReverseCharge)
                        {
                            messageList.Add(new MessageItem("Disattivando il flag Reverse Charge verrà cancellata la relativa Autofattura", -1, MessageType.Warning));
                        }
                        if (Entity.OldGeneraAutoFattura && !Entity.GeneraAutofattura)
                        {
                            messageList.Add(new MessageItem("Disattivando il flag Genera Autofattura verrà cancellata la relativa Autofattura", -1, MessageType.Warning));
                        }
                    }
                }

                if (Entity.ReverseCharge || Entity.GeneraIntrastat || Entity.GeneraAutofattura)
                {
                    // For definitive entries with separate activities, the self-invoice section
                    // (specific to the numbering or taken from company parameters) must carry the
                    // same activity code as the document.
                    if (parametriAzienda.AttivitaSeparate && Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
                    {
                        String sezionaleAutofattura;

                        if (Entity.NumerazioneDocumentoEDI.UsaSezionaleAutofatturaSpecifico)
                            sezionaleAutofattura = Entity.NumerazioneDocumentoEDI.SezionaleAutofattura;
                        else
                            sezionaleAutofattura = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).SezionaleIvaVenditePerIntegrazione;

                        Common.SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(AlbeTor, Enum.TipoRegistro.Vendite, (Int16)Entity.DataRegistrazione.Year, sezionaleAutofattura);
                        if (Entity.CodAttivita != sezionaleIva.CodAttivita)
                        {
                            messageList.Add(new MessageItem("Il codice attività dell'Autofattura non è congruente con quello del Documento",
                                                            -1, MessageType.Error));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks fixed-asset rows on definitive positive purchases when not running as a linked
        /// engine. It warns about rows lacking both an asset code and a registry code, and about
        /// coded rows whose base-currency dare differs from the historic cost.
        /// </summary>
        private void CheckUpdatePrimaNota_Cespiti(MessageList messageList)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Cespiti) && !base.LinkedEngine && Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva &&
                Entity.TipoRegistroIva == TipoRegistro.Acquisti &&
                Entity.CausaleEDI.SegnoIVA == Segno.Positivo)
            {
                int numeroCespitiMancanti = Entity.GetRigheContabili<PrimaNotaRigaDocumento>()
                                            .Where(a => a.CaratteristicheConto == CaratteristicheConto.Immobilizzazioni && String.IsNullOrWhiteSpace(a.CodiceCespite) && String.IsNullOrWhiteSpace(a.DatiCespiti.AnagraficaCespite))
                                            .Count();
                if (numeroCespitiMancanti != 0)
                {
                    messageList.Add(new MessageItem("Ci sono righe con conti di tipo immobilizzazione, ma senza l'indicazione dei dati del cespite",
                                                    -1, MessageType.Warning));
                }

                int numeroCespitiDaVerificare = Entity.GetRigheContabili<PrimaNotaRigaDocumento>()
                                                .Where(a => a.CaratteristicheConto == CaratteristicheConto.Immobilizzazioni &&
                                                            !String.IsNullOrWhiteSpace(a.CodiceCespite) && a.ImportoDareVB != a.DatiCespiti.CostoStoricoVB)
                                                .Count();
                if (numeroCespitiDaVerificare != 0)
                {
                    messageList.Add(new MessageItem("Attenzione, il costo storico di alcuni cespiti non quadra con quello della riga di contropartita del cespite",
                                                    -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// For accounting-type deferred invoices not in suspension, checks the VAT period of the
        /// competence date. Only the missing-parameters branch raises erroriBloccanti.
        /// </summary>
        protected override void CheckParametriIva(MessageList result, ref bool erroriBloccanti)
        {
            base.CheckParametriIva(result, ref erroriBloccanti);
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita)
            {
                if (!Entity.InSospensione && Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile)
                {
                    Common.ParametriIva par = AlbeTorCommon.GetParametriIva(this.AlbeTor, Entity.DataCompetenzaIva);
                    if (par.IsValid)
                    {
                        Common.LiquidazioneIva li = AlbeTorContabilita.GetLiquidazioneIva(this.AlbeTor, par.Anno, par.Periodo, false);
                        if (li.IsValid)
                        {
                            // A definitive settlement is an error when the company blocks such
                            // documents, and otherwise a warning unless WarningOff.
                            if (li.ValoriDefinitivi)
                            {
                                if (AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).BloccaDocIvaDefinitiva)
                                {
                                    result.Add(new MessageItem("Attenzione. L'iva del periodo a cui si riferisce il documento è definitiva.", -1, MessageType.Error));
                                }
                                else if (!Entity.WarningOff)
                                {
                                    result.Add(new MessageItem("Attenzione. L'iva del periodo a cui si riferisce il documento è definitiva. Salvando il documento si possono avere delle incongruenze.", -1, MessageType.Warning));
                                }
                            }
                        }
                    }
                    else
                    {
                        result.Add(new MessageItem("Impostare i Parametri IVA per l'anno {0}", -1, MessageType.Error, new string[]{
                                Entity.DataCompetenzaIva.Year.ToString()
                            }));
                        erroriBloccanti = true;
                    }
                }
            }
        }

        /// <summary>
        /// Except for AnalogaRicevuta, receipts and entries with no VAT register, blocks saving
        /// when the VAT registers for the registration month are already printed.
        /// </summary>
        protected override void CheckBollatiStampati(MessageList result, ref bool erroriBloccanti)
        {
            base.CheckBollatiStampati(result, ref erroriBloccanti);

            if (Entity.TipoDocumento != TipologiaDocumento.AnalogaRicevuta && Entity.TipoDocumento != TipologiaDocumento.Scontrini && Entity.TipoRegistroIva != TipoRegistro.Nessuno)
            {
                RegistriBollati rb = AlbeTorContabilita.GetRegistriBollati(this.AlbeTor, (Int16)((DocumentoEntityBase)Entity).DataRegistrazione.Year, (Int16)((DocumentoEntityBase)Entity).DataRegistrazione.Month, Entity.TipoRegistroIva, Entity.SezionaleIva, Entity.TipoPrimaNotaContDoc);
                if (rb.RegistriIvaPeriodoStampati)
                {
                    result.Add(new MessageItem("Registri Iva già stampati", -1, MessageType.Error));
                    erroriBloccanti = true;
                }

                // Eseguo il controllo su data plafond
                if (Entity.TipoRegistro == TipoRegistro.Acquisti && DBHelper.IsNullDate(Entity.DataPlafond) == false)
                {
                    // The plafond month is checked only when a plafond date is set and some VAT
                    // row counts towards purchase plafond. The registration-month result is reused
                    // when both months coincide.
                    if (Entity.RigheIva.Count(a => a.PlafondSuAcquisti == true) != 0)
                    {
                        RegistriBollati plafond = new RegistriBollati();
                        if (Entity.DataPlafond.Year != Entity.DataRegistrazione.Year || Entity.DataPlafond.Month != Entity.DataRegistrazione.Month)
                        {
                            plafond = AlbeTorContabilita.GetRegistriBollati(this.AlbeTor, (Int16)Entity.DataPlafond.Year, (Int16)Entity.DataPlafond.Month, Entity.TipoRegistroIva, Entity.SezionaleIva, Entity.TipoPrimaNotaContDoc);
                        }
                        else
                        {
                            plafond = rb;
                        }
                        if (plafond.RegistriIvaPeriodoStampati)
                        {
                            result.Add(new MessageItem("Registri Iva in data plafond già stampati", -1, MessageType.Error));
                            erroriBloccanti = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Verifica la coerenza delle righe del Registro Iva al Margine - Metodo Globale con il documento
        /// </summary>
        /// <param name="messageList">Messaggi di controllo aggiornamento</param>
        private void CheckUpdatePrimaNota_MargineGlobale(MessageList messageList)
        {
            // Applies to entries on a global margin register that are not excluded from it. A
            // suspended document is rejected at once; otherwise each rule below adds its own
            // message.
            if (Entity.PrimaNotaAlMargine && !Entity.EscludiRegIvaMargine)
            {
                if (Entity.InSospensione)
                {
                    messageList.Add(new MessageItem("Non è possibile registrare un documento in sospensione su un registro iva al margine globale ", -1, MessageType.Error));
                    return;
                }

                // Only sales need the VAT code for scorporo on each margin row.
                if (Entity.TipoRegistroIva == TipoRegistro.Vendite)
                {
                    if (Entity.RegistrazioniModificate.Where(a => a.CodIvaScorporo is null || a.CodIvaScorporo == "").Count() > 0)
                    {
                        messageList.Add(new MessageItem("Attenzione, alcune righe nel Registro Iva al Margine - Metodo Globale non hanno indicato il codice iva per lo scorporo.",
                                                        -1, MessageType.Error));
                    }
                }
                if (Entity.RegistrazioniModificate.Where(a => a.Quantita == 0).Count() > 0)
                {
                    messageList.Add(new MessageItem("Attenzione, alcune righe nel Registro Iva al Margine - Metodo Globale non hanno indicata la quantità", -1, MessageType.Error));
                }
                if (Entity.RegistrazioniModificate.Where(a => a.Descrizione is null || a.Descrizione == "").Count() > 0)
                {
                    messageList.Add(new MessageItem("Attenzione, alcune righe nel Registro Iva al Margine - Metodo Globale non hanno indicata la descrizione", -1, MessageType.Error));
                }

                // With no margin rows there is one warning. Otherwise the sum of row totals must
                // equal the document total.
                if (Entity.RegistrazioniModificate.Count() == 0)
                {
                    messageList.Add(new MessageItem("Attenzione, il sezionale è al Margine ma non sono presenti righe nel Registro Iva al Margine - Metodo Globale.",
                                                    -1, MessageType.Warning));
                }
                else if (Entity.RegistrazioniModificate.Sum(a => a.ImportoTotale) != Entity.TotaleDocumento)
                {
                    messageList.Add(new MessageItem("Attenzione, il Totale delle righe del Registro Iva al Margine - Metodo Globale è diverso dal Totale Documento.",
                                                    -1, MessageType.Warning));
                }

                if (Entity.RegistrazioniModificate.Where(a => a.DataCompetenzaIva != Entity.DataCompetenzaIva).Count() != 0)
                {
                    messageList.Add(new MessageItem("Attenzione, una o più righe nel Registro Iva al Margine - Metodo Globale hanno Data Compentenza Iva diversa da quella indicata nel documento.",
                                                    -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// For supplier self-invoices on deferred invoices, reports each missing company parameter
        /// or causal the integration needs. These messages are built without an explicit
        /// MessageType.
        /// </summary>
        private void CheckUpdatePrimaNota_ExtraCee(MessageList messageList)
        {
            if (Entity.GeneraAutofattura && Entity.TipoControparte == TipoAnagraficaOperativa.Fornitore && Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita)
            {
                Common.ParametriAziendaContabili par = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
                if (par.ClienteIntegrazione == 0)
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda il Cliente da utilizzarsi per l'autofattura", -1));
                }
                if (String.IsNullOrEmpty(par.CodPagamentoIntegrazione))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda la condizione di pagamento da utilizzarsi per l'autofattura", -1));
                }
                if (String.IsNullOrEmpty(par.SezionaleIvaVenditePerIntegrazione))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda il sezionale iva da utilizzarsi per l'autofattura", -1));
                }

                // Credit notes need the note causal and invoices need the invoice causal, taken
                // from either company parameters or document properties.
                if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo)
                {
                    if (String.IsNullOrEmpty(Entity.Impostazioni.CausaleNotaAutofatturaParametri) && String.IsNullOrEmpty(Entity.Impostazioni.CausaleNotaAutofatturaProprieta))
                    {
                        messageList.Add(new MessageItem("Impostare nei Parametri Azienda o nella proprietà prima nota documento la causale contabile da utilizzarsi per l'autofattura", -1));
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(Entity.Impostazioni.CausaleFatturaAutofatturaParametri) && String.IsNullOrEmpty(Entity.Impostazioni.CausaleFatturaAutofatturaProprieta))
                    {
                        messageList.Add(new MessageItem("Impostare nei Parametri Azienda o nella proprietà prima nota documento la causale contabile da utilizzarsi per l'autofattura", -1));
                    }
                }

                // When the document has tax and the payment condition has several rates with VAT
                // spread across them, a warning explains that the first rate will be closed by the
                // tax amount.
                if (Entity.TotaleImpostaVB != decimal.Zero)
                {
                    CondizionePagamento pagamenti = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, Entity.CondizionePagamento);
                    if (pagamenti.NumeroRate > 1 && pagamenti.TipoGestioneIva == TipoGestioneIva.Ripartita)
                    {
                        messageList.Add(new MessageItem("La condizione di pagamento prevede più rate e il documento ha dell'imposta. La prima rata verrà chiusa per l'importo dell'imposta. Si consiglia l'utilizzo di una condizione di pagamento con prima rata solo iva o con l'iva sulla prima rata", -1, MessageType.Warning));
                    }
                }
            }
        }

        /// <summary>
        /// Checks declarations of intent for Italian, non-intra counterparties: removal of a stored
        /// declaration is blocked, and exceeding the combined plafond warns.
        /// </summary>
        private void CheckDichiarazioniIntento(MessageList messageList)
        {
            Boolean isCliente = AlbeTorCommon.GetAnagrafica(this.AlbeTor, Entity.IdAnagrafica).TipoNazione == TipoNazione.Italia;
            if (Entity.Intracomunitario)
            {
                isCliente = false;
            }
            if (isCliente)
            {
                DichiarazioneIntento dichiarazioneIntento1 = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                DichiarazioneIntento dichiarazioneIntento2 = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, Entity.IdDichiarazione2, Entity.DataDocumento);
                if (dichiarazioneIntento1.IsValid)
                {
                    // Removing the second declaration from a stored document is an error and ends
                    // the check.
                    if (Entity.OldIdDichiarazione2 != 0 && Entity.IdDichiarazione2 == 0)
                    {
                        messageList.Add(new MessageItem("Non è possibile salvare il documento. Si sta rimuovendo la dichiarazione d'intento2 su un documento già inserito. Si consiglia di cancellare il documento e reinserirlo.", -1, MessageType.Error));
                        return;
                    }
                    if (((Entity.TipoRegistro == TipoRegistro.Vendite && Entity.CausaleEDI.SegnoIVA == Segno.Positivo) ||
                        (Entity.TipoRegistro == TipoRegistro.Acquisti && Entity.CausaleEDI.SegnoIVA == Segno.Positivo) ||
                        (Entity.TipoRegistro == TipoRegistro.Corrispettivi && Entity.CausaleEDI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)) &&
                        dichiarazioneIntento1.TipoDichiarazione == TipoDichiarazioneIntento.Importo)
                    {
                        decimal importoDichiarazione2 = 0;
                        if (dichiarazioneIntento2.IsValid)
                        {
                            importoDichiarazione2 = dichiarazioneIntento2.ImportoPlafond;
                        }
                        // Projected use is both plafonds minus this document's earlier charge plus
                        // its current non-taxable total, compared with both declared amounts. For
                        // example, 9,000 + 4,000 - 0 + 2,500 = 15,500 against 10,000 + 5,000
                        // warns.
                        if ((dichiarazioneIntento1.ImportoPlafond + importoDichiarazione2 - Entity.TotaleDichiarazioneIntento + Entity.TotaleNonImponibile) > (dichiarazioneIntento1.Importo + dichiarazioneIntento2.Importo))
                        {
                            messageList.Add(new MessageItem("La somma dell'importo plafond residuo della dichiarazione d'intento principale e, se presente, di quella secondaria è stato superato.", -1, MessageType.Warning));
                        }
                    }
                }
                else
                {
                    // If the first declaration is not valid, only the removal of a stored
                    // declaration is checked.
                    if (Entity.OldIdDichiarazione != 0 && Entity.IdDichiarazione == 0)
                    {
                        messageList.Add(new MessageItem("Non è possibile salvare il documento. Si sta rimuovendo la dichiarazione d'intento su un documento già inserito. Si consiglia di cancellare il documento e reinserirlo.", -1, MessageType.Error));
                    }
                }
            }
        }

        /// <summary>
        /// Saves the e-invoice attachment and the source XML into document management under the
        /// entry's IdDocumento.
        /// </summary>
        private void SalvataggioAllegatoFatturazioneElettronica(DataDB db)
        {
            DMSEngine dms = new DMSEngine();
            string fileXml = string.Empty;
            string fileAllegato = string.Empty;
            StringBuilder sqlString = new StringBuilder();
            DataTable allegatoXml = new DataTable();

            //Salvataggio allegato da file XML
            sqlString.Clear();
            sqlString.Append("SELECT NomeFile, Contenuto, NomeFileAttachment, Attachment FROM TELFattElettronicaPAS WHERE IdFile = @IdFile");
            db.ExecuteRead(allegatoXml, sqlString.ToString(), new DataParameter("@IdFile", DataType.Int, this.Entity.IdFileFattEl));
            if(allegatoXml.Rows.Count > 0)
            {
                fileAllegato = DataTableHelper.GetField<string>(allegatoXml.Rows[0], "Attachment");
                fileXml = DataTableHelper.GetField<string>(allegatoXml.Rows[0], "Contenuto");
                // The attachment is saved only when the entity says one is present and the file
                // row has Base64 content; Convert.FromBase64String throws on malformed text.
                if (Entity.AllegatoPresenteFattEl && !string.IsNullOrEmpty(fileAllegato))
                {

                    byte[] allegatoXmlB = Convert.FromBase64String(fileAllegato);
                    // The name is cut to its last 50 characters, keeping the extension. For
                    // example, a 60-character name drops its first 10.
                    if(Entity.NomeFileAllegato.Length > 50)
                    {
                        Entity.NomeFileAllegato = Entity.NomeFileAllegato.Substring(Entity.NomeFileAllegato.Length - 50, 50);
                    }
                    string nomeFileAllegato = Entity.NomeFileAllegato;
                    // Names without an extension are stored as PDF.
                    if (string.IsNullOrWhiteSpace(Path.GetExtension(Entity.NomeFileAllegato)))
                    {
                        nomeFileAllegato += ".pdf";
                    }
                
                    dms.SaveCardAttachment("PrimeNoteDocumenti", Entity.IdDocumento.ToString(), nomeFileAllegato, allegatoXmlB, false, FeAttachmentType.NotSet, false);
                }
            }

            //Salvataggio file XML sorgente
            if (!this.Entity.NomeFileXmlAcquisti.EndsWith(".xml"))
            {
                this.Entity.NomeFileXmlAcquisti = this.Entity.NomeFileXmlAcquisti + ".xml";
            }
            if (!string.IsNullOrEmpty(fileXml))
            {
                byte[] xmlPertItalia = Encoding.UTF8.GetBytes(fileXml);
                dms.SaveCardAttachment("PrimeNoteDocumenti", Entity.IdDocumento.ToString(), Entity.NomeFileXmlAcquisti, xmlPertItalia, false, FeAttachmentType.Xml, false);
            }
        }

        /// <summary>
        /// Deletes existing margin registrations and, unless delete is true, inserts one row per
        /// registration. All rows share one registry id from GetNextCounter, and row numbers start
        /// at 1.
        /// </summary>
        private void AggiornaRegistrazioniMargineGlobale(DataDB db, Boolean delete)
        {
            DeleteRegistrazioniEsistenti(db);
            if (!delete)
            {
                int contatoreRighe = 1;
                int contatore = base.GetNextCounter("COGRegistrazioniMargineGlobale");
                var sqlInsert = SqlRegistrazione();
                foreach (RegistrazioniMargineGlobale riga in Entity.RegistrazioniModificate)
                {
                    var pars = ParametriTesta(contatoreRighe, contatore);
                    pars.Add(new DataParameter("@Descrizione", DataType.String, riga.Descrizione));
                    pars.Add(new DataParameter("@Quantita", DataType.Decimal, riga.Quantita));
                    pars.Add(new DataParameter("@ImportoTotale", DataType.Decimal, riga.ImportoTotale));
                    pars.Add(new DataParameter("@CodIvaScorporo", DataType.String, riga.CodIvaScorporo));
                    pars.Add(new DataParameter("@DataRegistrazione", DataType.Date, riga.DataCompetenzaIva));
                    db.ExecuteCommand(sqlInsert.ToString(), pars);
                    contatoreRighe++;
                }
            }
        }

        /// <summary>
        /// Matches rows tied to the linked source document or to this entry under the
        /// FatturaDifferita type. The delete is issued only when the select finds any.
        /// </summary>
        private void DeleteRegistrazioniEsistenti(DataDB db)
        {
            DataTable dbCheck = new DataTable();
            var pars = new DataParameters();
            pars.Add(new DataParameter("@TipoDoc", DataType.Int, Entity.TipoDocumentoCollegato));
            pars.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumentoCollegato));
            pars.Add(new DataParameter("@TipoPN", DataType.Int, TipologiaDocumento.FatturaDifferita));
            pars.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));
            db.ExecuteRead(dbCheck, "SELECT IdRegistro FROM COGRegistrazioniMargineGlobale WHERE (IdDoc = @IdDoc AND TipoDocumento = @TipoDoc) OR (IdDoc = @IdPrimaNota AND TipoDocumento = @TipoPN)", pars);
            if (dbCheck.Rows.Count != 0)
            {
                db.ExecuteCommand("DELETE FROM COGRegistrazioniMargineGlobale WHERE (IdDoc = @IdDoc AND TipoDocumento = @TipoDoc) OR (IdDoc = @IdPrimaNota AND TipoDocumento = @TipoPN)", pars);
            }
        }

        /// <summary>
        /// Parameters common to every margin row: document type and entry id, registry id, and row
        /// number.
        /// </summary>
        private DataParameters ParametriTesta(int idRiga, int idRegistro)
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.TipoDocumento));
            pars.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdPrimaNota));
            pars.Add(new DataParameter("@IdRegistro", DataType.Int, idRegistro));
            pars.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));
            return pars;
        }

        private StringBuilder SqlRegistrazione()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO COGRegistrazioniMargineGlobale ");
            sql.Append("(IdRegistro, IdRiga, TipoDocumento, IdDoc, DataRegistrazione, Descrizione, Quantita, ImportoTotale, CodIvaScorporo) ");
            sql.Append("VALUES (@IdRegistro, @IdRiga, @TipoDocumento, @IdDoc, @DataRegistrazione, @Descrizione, @Quantita, @ImportoTotale, @CodIvaScorporo)");
            return sql;
        }

        /// <summary>
        /// Releases the e-invoice file linked to this document: clears the imported flag and the
        /// saved-document type and id, so the file can be imported again.
        /// </summary>
        private void AggiornaTabelleTelematicoDelete(DataDB db)
        {
            DataParameters pars = new DataParameters();
            StringBuilder updateSql = new StringBuilder();
            pars.Add(new DataParameter("@IdDoc", DataType.String, Entity.IdDocumento));
            pars.Add(new DataParameter("@TipoDoc", DataType.String, Entity.TipoDocumento));

            updateSql.Append("UPDATE TELFattElettronicaPAS ");
            updateSql.Append("SET Importato = 0, ");
            updateSql.Append("TipoDocSalvato = 0,  ");
            updateSql.Append("IdDocSalvato = 0 ");
            updateSql.Append("WHERE IdDocSalvato = @IdDoc ");
            updateSql.Append("AND TipoDocSalvato = @TipoDoc ");
            db.ExecuteCommand(updateSql.ToString(), pars);
        }

        /// <summary>
        /// Marks the file as imported into this entry, then records article-to-account and
        /// nature-to-VAT mappings for the supplier.
        /// </summary>
        private void AggiornaTabelleTelematico(DataDB db)
        {
            DataParameters pars = new DataParameters();
            StringBuilder updateSql = new StringBuilder();
            AggiornaTELFattElettronicaPAS(db, pars, updateSql);
            this.AggiornaTELContropartite(db);
            this.AggiornaTELNatureFornitore(db);
        }

        private void AggiornaSysCounters(DataDB db, int idCounter, string nomeTabella)
        {
            DataParameters par = new DataParameters(new DataParameter("@idCounter", DataType.Int, idCounter), new DataParameter("@tableName", DataType.String, nomeTabella));
            string sqlUpdate = "UPDATE SysCounters SET IDCounter = @idCounter WHERE TableName = @tableName";
            db.ExecuteCommand(sqlUpdate, par);
        }

        /// <summary>
        /// Adds its parameters to the caller's collection and appends to the caller's builder, so
        /// both must be empty when passed in.
        /// </summary>
        private void AggiornaTELFattElettronicaPAS(DataDB db, DataParameters par, StringBuilder updateSql)
        {
            par.Add(new DataParameter("@IdFileFattEl", DataType.String, Entity.IdFileFattEl));
            par.Add(new DataParameter("@IdPrimaNota", DataType.String, Entity.IdPrimaNota));
            par.Add(new DataParameter("@TipoPrimaNota", DataType.String, Entity.TipoDocumento));

            updateSql.Append("UPDATE TELFattElettronicaPAS ");
            updateSql.Append("SET Importato = 1, ");
            updateSql.Append("TipoDocSalvato = @TipoPrimaNota,  ");
            updateSql.Append("IdDocSalvato = @IdPrimaNota ");
            updateSql.Append("WHERE IdFile = @IdFileFattEl ");
            db.ExecuteCommand(updateSql.ToString(), par);
        }

        /// <summary>
        /// Returns the current counter for the table, or 0 when there is no row.
        /// </summary>
        private int LeggiSysCounter(DataDB db, string nomeTabella)
        {
            DataTable result = new DataTable();
            DataParameters par = new DataParameters(new DataParameter("@TableName", DataType.String, nomeTabella));
            string sqlQuery = "SELECT IDCounter FROM SysCounters WHERE TableName = @TableName";
            db.ExecuteRead(result, sqlQuery, par);
            if (result.Rows.Count > 0)
            {
                return DataTableHelper.GetField<int>(result.Rows[0], "IDCounter");
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Groups articles by upper-case, trimmed code and keeps the first entry's original text
        /// and account. For example, "abc " and "ABC" become one mapping. Each group is then
        /// updated or inserted for this supplier.
        /// </summary>
        private void AggiornaTELContropartite(DataDB db)
        {
            foreach(TELContropartitaEntity contropartita in Entity.ArticoloPerContropartite.GroupBy(a => new { Articolo = a.Articolo.ToUpper().TrimEnd(' ').TrimStart(' ') })
                        .Select(b => new TELContropartitaEntity { Articolo = b.First().Articolo, CodConto = b.First().CodConto }).ToList())
            {
                DataParameters pars = new DataParameters();
                pars.Add(new DataParameter("@idAnagrafica", DataType.Int, Entity.IdAnagrafica));
                pars.Add(new DataParameter("@codArticolo", DataType.String, contropartita.Articolo));
                pars.Add(new DataParameter("@codConto", DataType.String, contropartita.CodConto));

                string sqlSelect = "SELECT IdAnagrafica FROM TELContropartite WHERE IdAnagrafica = @idAnagrafica AND CodArticolo = @codArticolo";
                DataTable dbCheck = new DataTable();
                db.ExecuteRead(dbCheck, sqlSelect, pars);
                if (dbCheck.Rows.Count != 0)
                {
                    sqlSelect = "UPDATE TELContropartite SET CodContropartita = @codConto WHERE IdAnagrafica = @idAnagrafica AND CodArticolo = @codArticolo";
                    db.ExecuteCommand(sqlSelect, pars);
                }
                else
                {
                    sqlSelect = "INSERT INTO TELContropartite (IdAnagrafica, CodArticolo, CodContropartita) VALUES (@idAnagrafica, @codArticolo, @codConto)";
                    db.ExecuteCommand(sqlSelect, pars);
                }
            }
        }

        /// <summary>
        /// Updates or inserts a VAT code for each nature and supplier. New ids come from
        /// SysCounters, read once and incremented locally, and the counter is written back only if
        /// something was inserted. For example, counter 40 and two inserts give ids 41 and 42, and
        /// the counter becomes 42.
        /// </summary>
        private void AggiornaTELNatureFornitore(DataDB db)
        {
            int idTELNatureFornitore = 0;
            foreach (AssegnaNaturaFattElRiga rigaNatura in Entity.RigheNatura)
            {
                var pars = new DataParameters();
                pars.Add(new DataParameter("@idAnagrafica", DataType.Int, Entity.IdAnagrafica));
                pars.Add(new DataParameter("@codNatura", DataType.String, rigaNatura.Natura));

                string sqlSelect = "SELECT IdNaturaFornitore FROM TELNatureFornitore WHERE IdAnagrafica = @idAnagrafica AND CodNatura = @codNatura";
                System.Data.DataTable dbCheck = new System.Data.DataTable();
                db.ExecuteRead(dbCheck, sqlSelect, pars);
                if (dbCheck.Rows.Count != 0)
                {
                    var parsUpdate = new DataParameters();
                    parsUpdate.Add(new DataParameter("@codIva", DataType.String, rigaNatura.CodIva));
                    parsUpdate.Add(new DataParameter("@idNaturaFornitore", DataType.Int, DataTableHelper.GetField<int>(dbCheck.Rows[0], "IdNaturaFornitore")));

                    sqlSelect = "UPDATE TELNatureFornitore SET CodIva = @codIva WHERE IdNaturaFornitore = @idNaturaFornitore";
                    db.ExecuteCommand(sqlSelect, parsUpdate);
                }
                else
                {
                    if (idTELNatureFornitore == 0)
                    {
                        idTELNatureFornitore = LeggiSysCounter(db, "TELNatureFornitore");
                    }
                    idTELNatureFornitore++;
                    pars.Add(new DataParameter("@id", DataType.Int, idTELNatureFornitore));
                    pars.Add(new DataParameter("@codIva", DataType.String, rigaNatura.CodIva));

                    sqlSelect = @"INSERT INTO TELNatureFornitore (IdNaturaFornitore, IdAnagrafica, CodNatura, CodIva) 
                                VALUES (@id, @idAnagrafica, @codNatura, @codIva)";
                    db.ExecuteCommand(sqlSelect, pars);
                }
            }

            if (idTELNatureFornitore != 0)
            {
                AggiornaSysCounters(db, idTELNatureFornitore, "TELNatureFornitore");
            }
        }

        /// <summary>
        /// On the giroconto entry, each row whose account generates due dates takes the partita of
        /// its own due date.
        /// </summary>
        private void AggiornaPartitaRigheContabili(DataDB db, int idPrimaNotaSplitPayment)
        {
            StringBuilder sqlUpdateRigheContabili = new StringBuilder();
            DataParameters parametri = new DataParameters(new DataParameter("@IdPrimaNota", DataType.Int, idPrimaNotaSplitPayment));
            sqlUpdateRigheContabili.Append("UPDATE COGPrimeNoteRCont ");
            sqlUpdateRigheContabili.Append("SET Partita = (SELECT TOP 1 Partita FROM COGScadenze WHERE IdScadenza = COGPrimeNoteRCont.IdScadenza) ");
            sqlUpdateRigheContabili.Append("FROM COGPrimeNoteRCont ");
            sqlUpdateRigheContabili.Append("LEFT JOIN STDPianoDeiConti ON COGPrimeNoteRCont.CodConto = STDPianoDeiConti.CodConto ");
            sqlUpdateRigheContabili.Append("WHERE IdPrimaNota = @IdPrimaNota AND GeneraScadenze <> 0 ");
            db.ExecuteCommand(sqlUpdateRigheContabili.ToString(), parametri);
        }

        /// <summary>
        /// Gives the giroconto due dates that close the given opening rate the partita of the
        /// opening due date.
        /// </summary>
        private void AggiornaPartitaScadenzeChiusuraSplitPayment(DataDB db, int idPrimaNotaSplitPayment, int idScadenzaApertura, int rataApertura, string partitaApertura, Pellarex.Enum.TipologiaDocumento tipoDocumentoSplitPayment)
        {
            StringBuilder sqlUpdateShadowEntry = new StringBuilder();
            DataParameters parametri = new DataParameters(new DataParameter("@IdPrimaNota", DataType.Int, idPrimaNotaSplitPayment), new DataParameter("@TipoDocumento", DataType.Int, tipoDocumentoSplitPayment),
                                                           new DataParameter("@PartitaApertura", DataType.String, partitaApertura), new DataParameter("@IdScadenzaApertura", DataType.String, idScadenzaApertura),
                                                           new DataParameter("@RataApertura", DataType.String, rataApertura));
            sqlUpdateShadowEntry.Append("UPDATE COGScadenze ");
            sqlUpdateShadowEntry.Append("SET Partita = @PartitaApertura ");
            sqlUpdateShadowEntry.Append("WHERE IdDoc = @IdPrimaNota AND Tipodocumento = @TipoDocumento AND LinkApertura = @IdScadenzaApertura And RataApertura = @RataApertura ");
            db.ExecuteCommand(sqlUpdateShadowEntry.ToString(), parametri);
        }

        /// <summary>
        /// Clears the MonteAcquisti flag on every VAT row of the entry; does nothing while the flag
        /// is still on.
        /// </summary>
        private void AggiornaRigheIva(DataDB db)
        {
            if (Entity.MonteAcquisti)
            {
                return;
            }
            StringBuilder sqlUpdateMonteAcquisti = new StringBuilder();
            sqlUpdateMonteAcquisti.Append("UPDATE COGPrimeNoteRIva ");
            sqlUpdateMonteAcquisti.Append("SET MonteAcquisti = 0 ");
            sqlUpdateMonteAcquisti.Append("WHERE IdPrimaNota = @IdPrimaNota ");
            db.ExecuteCommand(sqlUpdateMonteAcquisti.ToString(), new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));
        }

        protected override void PrepareUpdatePrimaNota_Intrastat()
        {
            // Intrastat data is rebuilt from the entry only for accounting-type entries with
            // generation on, when not running as a linked engine.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Intrastat) && Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile && Entity.GeneraIntrastat && !base.LinkedEngine)
            {
                IntrastatDataLayer intrastatDataLayer = this.CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
                Entity.SetIntrastat(intrastatDataLayer.GeneraIntrastat(Entity.GeneraParametriIntrastat()));
                intrastatDataLayer.PrepareUpdate(Entity.TestaIntrastat);
            }
        }

        protected override void PrepareUpdatePrimaNota_FiscalitaAgevolata()
        {
            // Preferential-tax data is created before the base preparation, and not for causals
            // that do not update VAT.
            if (LicenseHelper.IsEnabled(ModuliGestionali.FiscalitaAgevolata) && Entity.FiscalitaAgevolata && Entity.CausaleEDI.Operazione != OperazioneContabile.NonAggiornaIva)
            {
                CreaDatiFiscalitaAgevolata();
            }
            base.PrepareUpdatePrimaNota_FiscalitaAgevolata();
        }

        /// <summary>
        /// When margin rows are empty, loads them from the table. If none exist or they are flagged
        /// for refresh, they are regenerated from the VAT rows unless they were set manually.
        /// </summary>
        protected override void PrepareUpdatePrimaNota_MargineGlobale()
        {
            if (Entity.PrimaNotaAlMargine)
            {
                if (Entity.RegistrazioniModificate is null || Entity.RegistrazioniModificate.Count() == 0)
                {
                    var pars = new DataParameters();
                    pars.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdPrimaNota));
                    pars.Add(new DataParameter("@TipoDoc", DataType.Int, Entity.TipoDocumento));
                    Entity.RegistrazioniModificate = LeggiRegistro(pars);
                    if (Entity.RegistrazioniModificate.Count() == 0 || Entity.RegistrazioniMargineDaAggiornare) //Se non ci sono registrazioni le genero tramite riga iva
                    {
                        if (!Entity.RegIvaMargineGlobaleManuali) //Se impostate manualmente non le rigenero
                        {
                            Entity.RegistrazioniModificate.Clear();
                            foreach (PrimaNotaRigaIva riga in Entity.RigheIva)
                            {
                                // One registration per VAT row: quantity 1, base-currency total
                                // and the document's competence date. Sales and corrispettivi also
                                // get the rate's scorporo code.
                                RegistrazioniMargineGlobale iva = new RegistrazioniMargineGlobale();
                                iva.Quantita = 1;
                                iva.ImportoTotale = riga.TotaleVB;
                                iva.IdRiga = (int)riga.NumeroRiga;
                                iva.DataCompetenzaIva = Entity.DataCompetenzaIva;
                                iva.Descrizione = riga.Descrizione;
                                if (Entity.TipoRegistroIva == TipoRegistro.Vendite || Entity.TipoRegistroIva == TipoRegistro.Corrispettivi)
                                {
                                    iva.CodIvaScorporo = AlbeTorCommon.GetAliquotaIva(AlbeTor, riga.CodiceIva).CodIvaScorporoBeniUsati;
                                }
                                Entity.RegistrazioniModificate.Add(iva);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For deferred invoices, unless WarningOff, warns about an already entered document and
        /// runs the protocol sequence check.
        /// </summary>
        protected override void CheckDuplicatiNumerazioni(MessageList result)
        {
            if (!Entity.WarningOff && Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita)
            {
                if (AlbeTorCommon.GetDuplicatoDocumento(this.AlbeTor, Entity.TipoDocumento, Entity.IdPrimaNota, Entity.IdAnagrafica, Entity.DataRegistrazione, Entity.TipoRegistro, Entity.SezionaleIva, Entity.NumeroDocumento).IsValid)
                {
                    result.Add(new MessageItem("Il documento è già stato inserito", -1, MessageType.Warning));
                }

                CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer").CheckSequenzialitaProtocollo(result, Entity);
            }
        }

        /// <summary>
        /// For free-registration causals with contra-entry rows, any amount on the wrong side
        /// warns. Stornos flag avere amounts, and all other operations flag dare amounts.
        /// </summary>
        protected override void CheckSezioneContropartite(MessageList messageList)
        {
            String tipoOperazione = String.Empty;
            String campo = String.Empty;
            Decimal totImporto = decimal.Zero;
            Decimal totImportoVB = decimal.Zero;

            if (!Entity.WarningOff && Entity.CausaleEDI.RegistrazioneLibera)
            {
                if (Entity.GetRigheContabili().Count(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita) != 0)
                {
                    if (Entity.CausaleEDI.Operazione == Enum.OperazioneContabile.Storno)
                    {
                        totImporto = Entity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita).Sum(a => a.ImportoAvere);
                        totImportoVB = Entity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita).Sum(a => a.ImportoAvereVB);
                        tipoOperazione = "acquisto";
                        campo = "avere";
                    }
                    else
                    {
                        totImporto = Entity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita).Sum(a => a.ImportoDare);
                        totImportoVB = Entity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita).Sum(a => a.ImportoDareVB);
                        tipoOperazione = "vendita";
                        campo = "dare";
                    }
                    if (totImporto != decimal.Zero || totImportoVB != decimal.Zero)
                    {
                        messageList.Add(new MessageItem("Esistono degli importi in {0} sulle righe di contropartita: situazione incompatibile con un'operazione di {1}", -1, MessageType.Warning, new string[]{
                            campo, tipoOperazione
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Reads margin rows through a DataDB from DataDBFactory.DBCreate, not through a DataDB
        /// passed in by the caller.
        /// </summary>
        private ObservableList<RegistrazioniMargineGlobale> LeggiRegistro(DataParameters parameters)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(@"SELECT R.CodIvaScorporo, R.IdRegistro, R.IdDoc, r.TipoDocumento, R.DataRegistrazione, R.IdRiga, R.Quantita, 
                            R.Descrizione, R.ImportoTotale FROM COGRegistrazioniMargineGlobale R
                        WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDoc");
            return DataDBFactory.DBCreate().ExecuteRead<ObservableList<RegistrazioniMargineGlobale>>(sql.ToString(), parameters);
        }

        protected override void PrepareUpdatePrimaNota_FatturazioneElettronica()
        {
            base.PrepareUpdatePrimaNota_FatturazioneElettronica();
            // When a related document is involved, a linked e-invoice already sent is marked as
            // sent with changes.
            if (Entity.Intracomunitario || Entity.ReverseCharge || (Entity.GeneraAutofattura && Entity.IdDocumento != 0))
            {
                if (Entity.StatoDocPACollegato == StatoDocumentoPA.Inviato)
                {
                    Entity.StatoDocPACollegato = StatoDocumentoPA.Inviato_Modifiche;
                }
            }
        }

        /// <summary>
        /// Preparazione della tabella delle IVA per i documenti ventilati
        /// </summary>
        /// <remarks>Metodo</remarks>
        /// <history>
        /// Rev. 4.3.0.0
        /// </history>
        protected override void PrepareUpdatePrimaNota_CorrispettiviVentilati()
        {
            // Replaces all VAT rows with a single "VENT" row whose total is the dare of
            // contra-entry and document rows. For example, dare amounts of 500 and 300 give 800;
            // base, tax and non-deductible are all zero.
            decimal totaleDare = Entity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita || a.TipoRiga == TipoRigaPrimaNota.Documento).Sum(a => a.ImportoDare);
            decimal totaleDareVB = Entity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita || a.TipoRiga == TipoRigaPrimaNota.Documento).Sum(a => a.ImportoDareVB);

            Entity.RigheIva.Clear();
            PrimaNotaRigaIva nuovaRiga = Entity.RigheIva.CreateRow();
            Entity.RigheIva.Add(nuovaRiga);

            nuovaRiga.IdPrimaNota = Entity.IdPrimaNota;
            nuovaRiga.IdRiga = 1;
            nuovaRiga.NumeroRiga = 1;
            nuovaRiga.CodiceIva = "VENT";
            nuovaRiga.Imponibile = 0;
            nuovaRiga.Imposta = 0;
            nuovaRiga.Indetraibile = 0;
            nuovaRiga.Totale = totaleDare;
            nuovaRiga.ImponibileVB = 0;
            nuovaRiga.ImpostaVB = 0;
            nuovaRiga.IndetraibileVB = 0;
            nuovaRiga.TotaleVB = totaleDareVB;
            nuovaRiga.MonteAcquisti = false;
        }
    }
}
