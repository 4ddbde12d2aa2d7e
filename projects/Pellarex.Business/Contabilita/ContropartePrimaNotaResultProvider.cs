/*
 * Fills a ContropartePrimaNotaResult with the defaults a prima nota line takes from its
 * counterparty. CreateEDI reads idAnagrafica, tipoControparte and dataAnalisi from Parameters,
 * loads the operational registry record through AlbeTorCommon, and copies bank, account, payment,
 * VAT and flag values from it. Client and supplier records add their own fields and a block
 * message, and a valid DichiarazioneIntento adds an exempt rate. GetCodiceIva picks the default
 * VAT rate through a chain of fallbacks and reads the fields that CreateEDI sets first. Any
 * exception gets a Base64 debug note attached and is rethrown.
 */
using System;
using System.Text;
using System.Data;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Anagrafiche;
using Pellarex.Contabilita;
using Pellarex.Tabelle;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// This class derives from corresponding EDI parent class.<br/>
    /// Data Info Provider for ContropartePrimaNotaResult. 
    /// </summary>
    public class ContropartePrimaNotaResultProvider : EntityDataInfoProviderBase
    {

        #region Private fields
        /// <summary>
        /// The result being built, replaced on each CreateEDI call; CreateEntityInstance chooses
        /// its concrete type.
        /// </summary>
        protected Pellarex.Contabilita.ContropartePrimaNotaResult mEntityInstance;
        /// <summary>
        /// These fields hold the current call's parameters so GetCodiceIva can read them, which
        /// means GetCodiceIva must run only after they are assigned.
        /// </summary>
        private TipoAnagraficaOperativa mTipoControparte;
        private int mIdAnagrafica;
        private DateTime mdataAnalisi;
        private string mContoContabile;
        private bool mDaFatturazioneElettronica;
        #endregion

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ContropartePrimaNotaResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The entity is created, and anag and anagraficheDAL are declared, outside the try so
            // the catch block can report which of them were reached.
            mEntityInstance = CreateEntityInstance();
            AnagraficaOperativa anag = null;
            AnagraficheDataLayer anagraficheDAL = null;
            try
            {
                #region Lettura Parametri
                // These are unboxing casts: each throws if the parameter is absent or its value is
                // not exactly that type, and the exception goes through the catch below.
                mIdAnagrafica = (int)Parameters["idAnagrafica"].Value;
                mTipoControparte = (TipoAnagraficaOperativa)Parameters["tipoControparte"].Value;
                mdataAnalisi = (DateTime)Parameters["dataAnalisi"].Value;
                // daFatturazioneElettronica is optional and is read only when present.
                if (Parameters["daFatturazioneElettronica"] != null)
                {
                    mDaFatturazioneElettronica = (bool)Parameters["daFatturazioneElettronica"].Value;
                }
                #endregion
                #region Inizializzazione Entity
                anag = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, mTipoControparte, this.mIdAnagrafica);
                // For electronic invoicing only the default VAT rate is filled, with the company
                // IvaDefault fallback skipped, and every other property keeps its initial value;
                // anag may still be null here, which GetCodiceIva tolerates.
                if (mDaFatturazioneElettronica)
                {
                    mEntityInstance.AliquotaIvaEDIDefault = GetCodiceIva(anag, true);
                    return mEntityInstance;
                }

                // When present and non-empty, contoContabile overrides the record's own Conto
                // further down.
                if (Parameters.FindByName("contoContabile") != null)
                {
                    mContoContabile = (string)Parameters.FindByName("contoContabile").Value;
                }
                // Without a registry record the result carries only the identifiers passed in.
                if (anag == null)
                {
                    mEntityInstance.IdAnagrafica = mIdAnagrafica;
                    mEntityInstance.TipoControparte = mTipoControparte;

                    return mEntityInstance;
                }

                mEntityInstance.IdBancaDitta = anag.IdBancaDitta;
                mEntityInstance.IdBancaCliente = anag.IdBancaCliente;
                mEntityInstance.EscludiRegistroIvaAlMargine = anag.EscludiRegistroIvaAlMargine;

                // Only Cliente and Fornitore get a block check; ClienteFornitore skips the data
                // layer. The Cliente branch casts anag to AnagraficaCliente, which throws if the
                // record is of another type.
                if (mTipoControparte != TipoAnagraficaOperativa.ClienteFornitore)
                {
                    anagraficheDAL = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
                    if (anagraficheDAL != null)
                    {
                        if (mTipoControparte == TipoAnagraficaOperativa.Cliente)
                            mEntityInstance.MessaggioBlocco = anagraficheDAL.CheckClienteBloccato(mIdAnagrafica, anag.RagioneSociale, anag.NumeroBlocco, ((AnagraficaCliente)anag).TipoUltimoSollecito, true);
                        if (mTipoControparte == TipoAnagraficaOperativa.Fornitore)
                            mEntityInstance.MessaggioBlocco = anagraficheDAL.CheckFornitoreBloccato(mIdAnagrafica, anag.RagioneSociale, anag.NumeroBlocco, true);
                    }
                }

                mEntityInstance.IdAnagrafica = mIdAnagrafica;
                mEntityInstance.TipoControparte = mTipoControparte;
                mEntityInstance.RagioneSociale = anag.RagioneSociale;
                mEntityInstance.CategoriaControparte = anag.Categoria;
                // For example, an absent or empty contoContabile gives anag.Conto, while "X" gives
                // "X".
                if (string.IsNullOrEmpty(mContoContabile))
                    mEntityInstance.Conto = anag.Conto;
                else
                    mEntityInstance.Conto = mContoContabile;
                mEntityInstance.Contropartita = anag.Contropartita;
                mEntityInstance.Divisa = anag.Divisa;

                // per le note di credito
                if (Parameters["causaleContabile"] != null && Parameters["causaleContabile"].Value != null)
                {
                    // When the causale's SegnoIVA is Negativo, the credit-note terms are used if
                    // the record has any, otherwise the normal ones. Without causaleContabile,
                    // CondizionePagamento is left unset.
                    if (AlbeTorCommon.GetCausaliContabili(this.AlbeTor, Parameters["causaleContabile"].Value.ToString()).SegnoIVA == Segno.Negativo)
                    {
                        if (!String.IsNullOrWhiteSpace(anag.CondizionePagamentoNoteCredito))
                            mEntityInstance.CondizionePagamento = anag.CondizionePagamentoNoteCredito;
                        else
                            mEntityInstance.CondizionePagamento = anag.CondizionePagamento;
                    }
                    else
                        mEntityInstance.CondizionePagamento = anag.CondizionePagamento;
                }

                mEntityInstance.SezionaleIva = anag.SezionaleIva;
                mEntityInstance.InSospensione = anag.IvaEsigibilitaDifferita;
                mEntityInstance.FiscalitaAgevolata = (bool)anag.SoggettoBlackList;
                mEntityInstance.Intracomunitario = anag.IsCliForCEE;
                mEntityInstance.EscludiDaElenco = anag.EscludiDaElenco;
                // Supplier-only flags. SoggettoSplitPayment is the negation of
                // NoSoggettoSplitPayment here, while for clients it is copied as is.
                if (mTipoControparte == TipoAnagraficaOperativa.Fornitore)
                {
                    mEntityInstance.ReverseCharge = ((AnagraficaFornitore)anag).ReverseCharge;
                    mEntityInstance.Percipiente = ((AnagraficaFornitore)anag).Percipiente;
                    mEntityInstance.GeneraAutofattura = ((AnagraficaFornitore)anag).GeneraAutofattura;
                    mEntityInstance.SoggettoSplitPayment = !((AnagraficaFornitore)anag).NoSoggettoSplitPayment;
                }

                if (mTipoControparte == TipoAnagraficaOperativa.Cliente)
                {
                    mEntityInstance.EntePubblico = ((AnagraficaCliente)anag).EntePubblico;
                    mEntityInstance.SoggettoSplitPayment = ((AnagraficaCliente)anag).SoggettoSplitPayment;
                    mEntityInstance.SoggettoARitenutaAccontoAttiva = ((AnagraficaCliente)anag).SoggettoARitenutaAccontoAttiva;
                    mEntityInstance.PercentualeRitenutaAccontoAttiva = ((AnagraficaCliente)anag).PercentualeRitenutaAccontoAttiva;
                    // CodUnitaBusiness is copied only when Analitica or ControlloDiGestione is
                    // licensed and the company analytics parameters enable GestisciUnitaBusiness.
                    if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Analitica) || LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.ControlloDiGestione))
                    {
                        if (AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor).GestisciUnitaBusiness)
                        {
                            mEntityInstance.CodUnitaBusiness = ((AnagraficaCliente)anag).CodUnitaBusiness;
                        }
                    }
                }

                mEntityInstance.TipoNazione = anag.TipoNazione;
                // Passing false lets the company IvaDefault serve as the last fallback, unlike the
                // electronic-invoicing path.
                mEntityInstance.AliquotaIvaEDIDefault = GetCodiceIva(anag, false);

                // CodiceAzienda is set only under the Infragruppo licence.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo))
                    this.mEntityInstance.CodiceAzienda = anag.CodAzienda;


                // This is looked up for the analysis date, with the enum cast by value to
                // TipoAnagrafica. Only a valid declaration sets the exempt rate, the flag and
                // IdDichiarazione.
                DichiarazioneIntento dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(this.AlbeTor, (TipoAnagrafica)this.mTipoControparte, this.mIdAnagrafica, this.mdataAnalisi);

                if (dichiarazioneIntento.IsValid)
                {
                    mEntityInstance.AliquotaIvaEsente = dichiarazioneIntento.Iva;
                    mEntityInstance.SoggettoDichiarazioneIntento = true;
                    mEntityInstance.IdDichiarazione = dichiarazioneIntento.IdDichiarazione;
                }
                #endregion

                return mEntityInstance;
            }
            catch (Exception ex)
            {
                // Records only whether each of the three objects existed, stores the text UTF-8
                // encoded as Base64 under the DebugData key, and then rethrows with throw; so the
                // original stack trace is kept.
                var debugSb = new StringBuilder();
                debugSb.AppendLine("mEntityInstance " + ((mEntityInstance == null) ? "= null" : "!= null"));
                debugSb.AppendLine("anag " + ((anag == null) ? "= null" : "!= null"));
                debugSb.AppendLine("anagraficheDAL " + ((anagraficheDAL == null) ? "= null" : "!= null"));
                ex.Data.Add("DebugData", Convert.ToBase64String(Encoding.UTF8.GetBytes(debugSb.ToString())));
                throw;
            }
        }

        /// <summary>
        /// Virtual factory, so a subclass can return a derived result type; CreateEDI calls it once
        /// per call.
        /// </summary>
        protected virtual Pellarex.Contabilita.ContropartePrimaNotaResult CreateEntityInstance()
        {
            return new ContropartePrimaNotaResult();
        }

        /// <summary>
        /// Resolution order: for Fornitore, the company IvaEsente; then a valid
        /// DichiarazioneIntento at mdataAnalisi for Cliente or Fornitore; then the record's
        /// AliquotaIva; then, unless daFatturazioneElettronica is true, IvaDefault from a valid
        /// ParametriAzienda. For example, a Cliente with no valid declaration and an empty
        /// AliquotaIva gets IvaDefault.
        /// </summary>
        private AliquotaIva GetCodiceIva(AnagraficaOperativa anag, bool daFatturazioneElettronica)
        {
            string codIva = string.Empty;
            if (this.mTipoControparte == TipoAnagraficaOperativa.Fornitore)
            {
                codIva = AlbeTorCommon.GetParametriAziendaConti(AlbeTor).IvaEsente;
            }


            if (string.IsNullOrWhiteSpace(codIva))
            {
                // Starts as a new instance, so the IsValid check below also runs for types the
                // switch does not look up.
                DichiarazioneIntento dichiarazioneIntento = new DichiarazioneIntento();
                switch (this.mTipoControparte)
                {
                    case TipoAnagraficaOperativa.Cliente:
                        dichiarazioneIntento = Pellarex.Common.AlbeTorCommon.GetDichiarazioneIntento(this.AlbeTor, TipoAnagrafica.Cliente, this.mIdAnagrafica, this.mdataAnalisi);
                        break;
                    case TipoAnagraficaOperativa.Fornitore:
                        dichiarazioneIntento = Pellarex.Common.AlbeTorCommon.GetDichiarazioneIntento(this.AlbeTor, TipoAnagrafica.Fornitore, this.mIdAnagrafica, this.mdataAnalisi);
                        break;
                    default:
                        break;
                }

                if (dichiarazioneIntento.IsValid)
                {
                    codIva = dichiarazioneIntento.Iva;
                }
            }

            // The null guard covers the electronic-invoicing path, which calls this before anag is
            // checked.
            if (string.IsNullOrWhiteSpace(codIva) && anag != null)
                codIva = anag.AliquotaIva;
            if (!daFatturazioneElettronica && string.IsNullOrWhiteSpace(codIva))
            {
                ParametriAzienda pAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
                if (pAzienda.IsValid)
                    codIva = pAzienda.IvaDefault;
            }


            // When every source is empty, an empty AliquotaIva is returned instead of null.
            if (string.IsNullOrWhiteSpace(codIva))
                return new AliquotaIva();

            return AlbeTorCommon.GetAliquotaIva(this.AlbeTor, codIva);
        }
    }
}
