/*
 * Works out the default unit price and discounts for one document line. CreateEDI takes the
 * request parameters, and InitDefault loads the product, the counterpart's area and nation, the
 * product discount category and the ordered list of price, discount and purchase-supplier sources
 * for the document kind. FillPrezziScontiProdottoRigaDocumento then fills a
 * PrezziScontiProdottoRigaDocumento in one of two modes. In detail mode it reads nearly every
 * source so that Dettaglio shows each candidate. Otherwise it tries the configured slots in order
 * until one sets a selected type other than Nessuno, reading promotions before the slots and
 * applying them after, with an optional discount matrix adjusting the chosen discounts. The
 * readers share state through mEntityInstance, whose Selezionato fields act as "already decided"
 * flags, and through cached lookups and read flags, so InitDefault must run before any reader.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Listini;
using Pellarex.Magazzino;
using Pellarex.Tabelle;

namespace Pellarex.Common
{
    /// <summary>
    /// Builds one PrezziScontiProdottoRigaDocumento per CreateEDI call and keeps per-call state in
    /// its fields. mListinoLetto, mPromozioneLetto and mProdottiClientiFornitori are only ever set,
    /// never cleared, in this class, so a second fill on the same instance would reuse what the
    /// first one read.
    /// </summary>
    public class PrezziScontiProdottoRigaDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Result being built. Every reader writes into it and checks its Selezionato fields to
        /// decide whether a higher-priority source has already won.
        /// </summary>
        protected PrezziScontiProdottoRigaDocumento mEntityInstance;

        /// <summary>
        /// Ordered fallback slots for the unit price, filled by one of the Init* methods according
        /// to the document family. ImpostaValoreUnitario tries slot 1 first and moves to the next
        /// slot only while TipoValoreUnitarioSelezionato is still Nessuno.
        /// </summary>
        private TipoPrezzoProdotto mTipoDefValUnit1;
        private TipoPrezzoProdotto mTipoDefValUnit2;
        private TipoPrezzoProdotto mTipoDefValUnit3;
        private TipoPrezzoProdotto mTipoDefValUnit4;
        /// <summary>
        /// Six ordered discount source slots, consumed the same way by ImpostaSconto: each later
        /// slot runs only while TipoScontoSelezionato is still Nessuno.
        /// </summary>
        private TipoScontoProdotto mTipoDefSconto1;
        private TipoScontoProdotto mTipoDefSconto2;
        private TipoScontoProdotto mTipoDefSconto3;
        private TipoScontoProdotto mTipoDefSconto4;
        private TipoScontoProdotto mTipoDefSconto5;
        private TipoScontoProdotto mTipoDefSconto6;
        /// <summary>
        /// Ordered strategies for choosing the purchase supplier whose price list feeds a markup
        /// price list. They are consumed only by LeggeListinoARicarico.
        /// </summary>
        private TipoFornitoreAcquisto mTipoFornitoreAcquisto1;
        private TipoFornitoreAcquisto mTipoFornitoreAcquisto2;
        private TipoFornitoreAcquisto mTipoFornitoreAcquisto3;

        /// <summary>
        /// Lavorazione counterparts of the slots above: three price slots and three discount slots.
        /// These are used instead of the product slots when the line type is Lavorazione.
        /// </summary>
        private TipoPrezzoLavorazione mTipoDefValUnitLav1;
        private TipoPrezzoLavorazione mTipoDefValUnitLav2;
        private TipoPrezzoLavorazione mTipoDefValUnitLav3;
        private TipoScontoLavorazione mTipoDefScontoLav1;
        private TipoScontoLavorazione mTipoDefScontoLav2;
        private TipoScontoLavorazione mTipoDefScontoLav3;

        /// <summary>
        /// Set by the Init* methods. When true, the promotion is read before the default slots and,
        /// if it is a price promotion, applied over their result.
        /// </summary>
        private bool mApplicaPromozioni;
        /// <summary>
        /// True when a discount slot names the matrix, or when the receipt settings enable it.
        /// Together with mMatriceValida it triggers ApplicaMatrice at the end of the discount
        /// chain.
        /// </summary>
        private bool mApplicaMatrice;
        /// <summary>
        /// Set only by LeggeMatriceSconti, and only when a matrix row matched.
        /// </summary>
        private bool mMatriceValida;
        /// <summary>
        /// When true, a zero discount counts as a real value. Last-operation discounts, listino
        /// discounts (when a list id was found) and promotion discounts are then applied even when
        /// all are zero.
        /// </summary>
        private bool mScontoZeroSignificativo;
        /// <summary>
        /// Created in InitDefault. Every cost reader and every unit-conversion lookup depends on
        /// it, so none of them may run before InitDefault.
        /// </summary>
        private ArticoloMagazzinoDataLayer mArticoloMagazzinoDAL;

        /// <summary>
        /// Loaded lazily by LeggeInfoArticolo and reused by both last-operation readers, so the
        /// product/counterpart record is fetched at most once.
        /// </summary>
        private ProdottiClientiFornitori mProdottiClientiFornitori;
        /// <summary>
        /// Product record loaded in InitDefault according to the line type. Several readers cast it
        /// to ProdottiOperativi, or to ProdottiArticoli for the article-only attributes sent to the
        /// promotion lookup.
        /// </summary>
        private ProdottiBase mProdottiOperativi;

        /// <summary>
        /// Consulted only after the slots have run, to flag a price or discount that came from an
        /// expired or inactive price list.
        /// </summary>
        private bool mListinoScaduto;
        private bool mListinoNonAttivo;
        /// <summary>
        /// Product discount category used by the matrix, promotion and customer-category lookups.
        /// It is empty when the counterpart is neither customer, lead nor supplier.
        /// </summary>
        private string mCategoriaScontoProdotto;
        private string mNazione;
        private string mArea;
        /// <summary>
        /// Multiplier from the product's base unit of measure to the line's unit. It stays 1 when
        /// the units match, and at 1 the cost and promotion readers skip the multiply-and-round
        /// step entirely.
        /// </summary>
        private decimal mFattoreConversione = 1M;
        /// <summary>
        /// Request parameters, taken from EDIParam in CreateEDI before anything else runs.
        /// FillPrezziScontiProdottoRigaDocumento may write an exchange rate back into it.
        /// </summary>
        protected PrezziScontiProdottoRigaDocumentoParamEntity mParametri;

        /// <summary>
        /// Read-once guards. LeggeScontoListino reuses the listino values already in Dettaglio when
        /// mListinoLetto is set, and LeggePromozione returns true at once on repeat calls.
        /// </summary>
        private bool mListinoLetto;
        private bool mPromozioneLetto;
        /// <summary>
        /// Created on first use in LeggeListino. LeggeListinoARicarico and
        /// LeggeFornitoreMinorPrezzo reuse it without creating it, so they rely on LeggeListino
        /// having run first, which is how they are reached.
        /// </summary>
        private UtilityListinoDataLayer mListinoDataLayer;

        /// <summary>
        /// The entity type is fixed whatever EDI name is requested.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PrezziScontiProdottoRigaDocumento);
        }

        /// <summary>
        /// Parameter type the framework supplies as EDIParam; CreateEDI casts to it.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(PrezziScontiProdottoRigaDocumentoParamEntity);
        }

        /// <summary>
        /// Entry point. It stores the parameters, prepares the defaults, fills a fresh entity and
        /// marks it valid when a price or discount source was chosen. The order matters:
        /// InitDefault reads mParametri, and the fill step reads the product, slots and conversion
        /// factor that InitDefault loaded.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            mParametri = EDIParam as PrezziScontiProdottoRigaDocumentoParamEntity;

            InitDefault();

            mEntityInstance = new PrezziScontiProdottoRigaDocumento();
            FillPrezziScontiProdottoRigaDocumento();
            // A line with neither a selected price nor a selected discount is left not valid here.
            // ApplicaPromozione may still have set IsValid while filling, and that value stands.
            if (mEntityInstance.TipoValoreUnitarioSelezionato != TipoPrezzoProdotto.Nessuno
                || mEntityInstance.TipoScontoSelezionato != TipoScontoProdotto.Nessuno)
            {
                mEntityInstance.IsValid = true;
            }
            return mEntityInstance;
        }

        /// <summary>
        /// Loads what all readers need: product, counterpart area and nation, discount category,
        /// the fallback slots and the unit conversion factor. For NoteCommerciali lines nothing is
        /// loaded, so every slot and flag keeps its initial field value.
        /// </summary>
        protected void InitDefault()
        {
            if (mParametri.TipoRiga != TipoRigaDocumento.NoteCommerciali)
            {
                // Chooses the product registry by line type. Nota, NoteMagazzino, MerceSospesa and
                // RigaSpeseAccessorie all use the article registry, while services, assets, costs
                // and lavorazioni each have their own.
                switch (mParametri.TipoRiga)
                {
                    case TipoRigaDocumento.Nota:
                    case TipoRigaDocumento.NoteMagazzino:
                    case TipoRigaDocumento.MerceSospesa:
                    case TipoRigaDocumento.RigaSpeseAccessorie:
                        mProdottiOperativi = AlbeTorCommon.GetProdottiArticoli(AlbeTor, mParametri.Prodotto);
                        break;
                    case TipoRigaDocumento.Servizio:
                        mProdottiOperativi = AlbeTorCommon.GetProdottiServizi(AlbeTor, mParametri.Prodotto);
                        break;
                    case TipoRigaDocumento.Cespite:
                        mProdottiOperativi = AlbeTorCommon.GetProdottiCespiti(AlbeTor, mParametri.Prodotto);

                        break;
                    case TipoRigaDocumento.Costo:
                        mProdottiOperativi = AlbeTorCommon.GetProdottiCosti(AlbeTor, mParametri.Prodotto);

                        break;
                    case TipoRigaDocumento.Lavorazione:
                        mProdottiOperativi = AlbeTorCommon.GetProdottiLavorazioni(AlbeTor, mParametri.Prodotto);
                        break;
                }

                AnagraficaOperativa anagrafica = null;
                // The counterpart record is read only for a specific counterpart with a non-zero
                // id. Area and nation feed the promotion lookup; when the switch below falls to
                // its default branch they are set to empty.
                if (mParametri.TipoAnagrafica != TipoAnagrafica.TuttiGliIntestatari && mParametri.IdAnagrafica != 0)
                {
                    anagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, (TipoAnagraficaOperativa)mParametri.TipoAnagrafica, mParametri.IdAnagrafica);
                    mArea = anagrafica.Area;
                    mNazione = anagrafica.Nazione;
                }

                // Customers and leads use the product's customer discount category, and suppliers
                // its supplier category. For supplier asset and cost lines the category is left
                // unset here, and LeggeScontoClienteCategoriaArticolo may fill it later in detail
                // mode.
                switch (mParametri.TipoAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                    case TipoAnagrafica.Lead:
                        mCategoriaScontoProdotto = ((ProdottiOperativi) mProdottiOperativi).CategoriaScontoArticoloCliente;
                        break;
                    case TipoAnagrafica.Fornitore:
                        if (mParametri.TipoRiga != TipoRigaDocumento.Cespite && mParametri.TipoRiga != TipoRigaDocumento.Costo)
                        {
                            mCategoriaScontoProdotto = ((ProdottiOperativi) mProdottiOperativi).CategoriaScontoArticoloFornitore;
                        }
                        break;
                    default:
                        mCategoriaScontoProdotto = string.Empty;
                        mArea = string.Empty;
                        mNazione = string.Empty;
                        break;
                }

                // The slot source depends on the family. Receipts use the receipt settings, and
                // other warehouse documents use their warehouse reason. Analytic quotes use the
                // types passed in the request, and other analytic documents use the company
                // analytic settings. Every other family uses the document properties.
                if (mParametri.TipoFamiglia == TipoFamigliaDocumento.Magazzino)
                {
                    if (mParametri.TipoDocumento == TipologiaDocumento.Scontrini)
                        InitDaScontrino();
                    else
                        InitDaCausaleMagazzino();
                }
                else if (mParametri.TipoFamiglia == TipoFamigliaDocumento.Analitica)
                {
                    if (mParametri.TipoDocumento == TipologiaDocumento.Preventivo)
                        InitDaPreventivo();
                    else
                        InitDaParametriAziendaAnalitica();
                }
                else
                {
                    InitDaProprieta();
                }

                // The factor is looked up only when the line's unit differs from the product's
                // base unit. The caller's factor then replaces the looked-up one whenever the two
                // differ, so in this branch the result equals mParametri.FattoreConversione. For
                // example, a lookup of 12 and a parameter of 10 gives 10.
                mArticoloMagazzinoDAL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                if (mParametri.UnitaMisura != mProdottiOperativi.UnitaMisuraBase)
                {
                    mFattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(mParametri.Prodotto, mParametri.UnitaMisura);
                    if (mParametri.FattoreConversione != mFattoreConversione)
                    {
                        mFattoreConversione = mParametri.FattoreConversione;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the discounts of the last operation with this counterpart for this product. They
        /// become the line's discounts only if no discount source has won yet and at least one is
        /// non-zero, or zero discounts are significant. Either way they are copied to Dettaglio for
        /// display. Nothing happens without a counterpart id.
        /// </summary>
        private void LeggeScontoUltimaOperazione()
        {
            if (mParametri.IdAnagrafica != 0)
            {
                LeggeInfoArticolo();
                if (mProdottiClientiFornitori.IsValid)
                {
                    if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno)
                    {
                        if (mProdottiClientiFornitori.UltimoSconto1 != 0 || mProdottiClientiFornitori.UltimoSconto2 != 0
                            || mProdottiClientiFornitori.UltimoSconto3 != 0 || mProdottiClientiFornitori.UltimoSconto4 != 0
                            || mProdottiClientiFornitori.UltScontoAValore != 0 || mScontoZeroSignificativo)
                        {
                            mEntityInstance.Sconto1 = mProdottiClientiFornitori.UltimoSconto1;
                            mEntityInstance.Sconto2 = mProdottiClientiFornitori.UltimoSconto2;
                            mEntityInstance.Sconto3 = mProdottiClientiFornitori.UltimoSconto3;
                            mEntityInstance.Sconto4 = mProdottiClientiFornitori.UltimoSconto4;
                            mEntityInstance.ScontoAValore = mProdottiClientiFornitori.UltScontoAValore;
                            mEntityInstance.TipoScontoSelezionato = TipoScontoProdotto.ScontoUltimaOperazione;
                        }
                    }

                    mEntityInstance.Dettaglio.UltimaOperazioneSconto1 = mProdottiClientiFornitori.UltimoSconto1;
                    mEntityInstance.Dettaglio.UltimaOperazioneSconto2 = mProdottiClientiFornitori.UltimoSconto2;
                    mEntityInstance.Dettaglio.UltimaOperazioneSconto3 = mProdottiClientiFornitori.UltimoSconto3;
                    mEntityInstance.Dettaglio.UltimaOperazioneSconto4 = mProdottiClientiFornitori.UltimoSconto4;
                    mEntityInstance.Dettaglio.UltimaOperazioneScontoAValore = mProdottiClientiFornitori.UltScontoAValore;
                }
            }
        }

        /// <summary>
        /// Reads the last operation's unit amount, converts it to the line's unit, adds VAT when
        /// the line is priced VAT-inclusive, and converts it to the document currency. It becomes
        /// the line price only if no price source has won and the converted result is non-zero.
        /// </summary>
        private void LeggePrezzoUltimaOperazione()
        {
            if (mParametri.IdAnagrafica != 0)
            {
                LeggeInfoArticolo();
                if (mProdottiClientiFornitori.IsValid)
                {
                    decimal fattoreConversione = 1M;
                    // The last operation may have used a different unit, and the factor converts
                    // from that unit to the line's. For example, a last price of 2 per piece with
                    // a factor of 6 to a box gives 12, before rounding in base currency.
                    if (mParametri.UnitaMisura != mProdottiClientiFornitori.UnitaMisura)
                    {
                        fattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(mParametri.Prodotto, mProdottiClientiFornitori.UnitaMisura, mParametri.UnitaMisura);
                    }

                    decimal ultimoPrezzo = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(fattoreConversione * mProdottiClientiFornitori.ImportoUltimaOperazione);

                    // For VAT-inclusive lines the net last price is grossed up with the line's
                    // rate before the currency conversion. Otherwise it is kept as is.
                    if (mParametri.ValoreUnitarioIvato)
                    {
                        mEntityInstance.Dettaglio.UltimaOperazioneImporto = CalcolaUltimoPrezzoIvato(ultimoPrezzo);
                    }
                    else
                    {
                        mEntityInstance.Dettaglio.UltimaOperazioneImporto = ultimoPrezzo;
                    }

                    //UltPrezzo
                    mEntityInstance.Dettaglio.UltimaOperazioneImporto = mParametri.CambioDocumento.ControValoreUnitario(mEntityInstance.Dettaglio.UltimaOperazioneImporto);

                    mEntityInstance.Dettaglio.DataUltimaOperazione = mProdottiClientiFornitori.DataUltimaOperazione;
                    // A zero converted amount counts as no last price, so the next slot can still
                    // supply one.
                    if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno && mEntityInstance.Dettaglio.UltimaOperazioneImporto != 0)
                    {
                        mEntityInstance.ValoreUnitario = mEntityInstance.Dettaglio.UltimaOperazioneImporto;
                        mEntityInstance.TipoValoreUnitarioSelezionato = TipoPrezzoProdotto.ImportoUltimaOperazione;
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads the price stored on the product registry: purchase cost for suppliers, sale price
        /// otherwise, with lavorazione lines using their own cost field. The amount is converted
        /// from the registry's purchase or sales unit to the line's unit and rounded in base
        /// currency. When the product is valid and the guard passes, both candidate amounts are
        /// recorded in Dettaglio; an invalid product zeroes them instead.
        /// </summary>
        private void LeggePrezzoAnagraficaProdottiLavorazioni()
        {
            if (mProdottiOperativi.IsValid)
            {
                if ((mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno
                     && (mParametri.TipoRiga != TipoRigaDocumento.Nota
                         || mParametri.TipoRiga != TipoRigaDocumento.Lavorazione))
                    || (mEntityInstance.TipoValoreUnitarioLavorazioneSelezionato == TipoPrezzoLavorazione.Nessuno
                        && mParametri.TipoRiga == TipoRigaDocumento.Lavorazione))
                {
                    // Starts at 1 so that no conversion is applied when the line already uses the
                    // registry unit.
                    decimal fattoreConversione = 1M;

                    if (mParametri.TipoRiga == TipoRigaDocumento.Lavorazione)
                    {
                        if (mParametri.TipoAnagrafica == TipoAnagrafica.Fornitore)
                        {
                            if (mParametri.UnitaMisura != ((ProdottiOperativi) mProdottiOperativi).UnitaMisuraAcquisto)
                            {
                                fattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(mParametri.Prodotto, ((ProdottiOperativi) mProdottiOperativi).UnitaMisuraAcquisto, mParametri.UnitaMisura);
                            }

                            // A zero cost counts as not set, so the lavorazione price selection
                            // stays open for the next slot.
                            if (((ProdottiOperativi) mProdottiOperativi).ImportoCosto != 0)
                            {
                                mEntityInstance.ValoreUnitario = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(fattoreConversione * ((ProdottiOperativi) mProdottiOperativi).ImportoCosto);
                                mEntityInstance.TipoValoreUnitarioLavorazioneSelezionato = TipoPrezzoLavorazione.ProdottoAcquisto;
                            }
                        }
                        else
                        {
                            if (mParametri.UnitaMisura != ((ProdottiOperativi) mProdottiOperativi).UnitaMisuraVendita)
                            {
                                fattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(mParametri.Prodotto, ((ProdottiOperativi) mProdottiOperativi).UnitaMisuraVendita, mParametri.UnitaMisura);
                            }

                            if (((ProdottiOperativi) mProdottiOperativi).PrezzoVendita != 0)
                            {
                                mEntityInstance.ValoreUnitario = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(fattoreConversione * ((ProdottiOperativi) mProdottiOperativi).PrezzoVendita);
                                mEntityInstance.TipoValoreUnitarioSelezionato = TipoPrezzoProdotto.PrezzoProdotto;
                            }
                        }

                        // Both registry amounts are stored for display, scaled by the factor
                        // computed for the counterpart's side. For example, with a supplier the
                        // purchase-unit factor also scales the sale price shown here.
                        mEntityInstance.Dettaglio.ProdottoVenditaImporto = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(fattoreConversione * ((ProdottiOperativi) mProdottiOperativi).PrezzoVendita);
                        mEntityInstance.Dettaglio.ProdottoAcquistoImporto = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(fattoreConversione * ((ProdottiOperativi) mProdottiOperativi).ImportoCosto);
                    }
                    else if (mParametri.TipoRiga != TipoRigaDocumento.Cespite)
                    {
                        if (mParametri.TipoAnagrafica == TipoAnagrafica.Fornitore)
                        {
                            // In this branch the unit factor is computed only when the amount is
                            // non-zero. With a zero amount, the Dettaglio values below are scaled
                            // by 1.
                            if (((ProdottiOperativi)mProdottiOperativi).CostoAcquisto != 0)
                            {
                                if (mParametri.UnitaMisura != ((ProdottiOperativi) mProdottiOperativi).UnitaMisuraAcquisto)
                                {
                                    fattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(mParametri.Prodotto, ((ProdottiOperativi) mProdottiOperativi).UnitaMisuraAcquisto, mParametri.UnitaMisura);
                                }

                                mEntityInstance.ValoreUnitario = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(fattoreConversione * ((ProdottiOperativi)mProdottiOperativi).CostoAcquisto);
                                mEntityInstance.TipoValoreUnitarioSelezionato = TipoPrezzoProdotto.PrezzoProdotto;
                            }
                        }
                        else
                        {
                            if (((ProdottiOperativi)mProdottiOperativi).PrezzoVendita != 0)
                            {
                                if (mParametri.UnitaMisura != ((ProdottiOperativi) mProdottiOperativi).UnitaMisuraVendita)
                                {
                                    fattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(mParametri.Prodotto, ((ProdottiOperativi) mProdottiOperativi).UnitaMisuraVendita, mParametri.UnitaMisura);
                                }

                                mEntityInstance.ValoreUnitario = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(fattoreConversione * ((ProdottiOperativi)mProdottiOperativi).PrezzoVendita);
                                mEntityInstance.TipoValoreUnitarioSelezionato = TipoPrezzoProdotto.PrezzoProdotto;
                            }
                        }

                        mEntityInstance.Dettaglio.ProdottoVenditaImporto = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(fattoreConversione * ((ProdottiOperativi)mProdottiOperativi).PrezzoVendita);
                        mEntityInstance.Dettaglio.ProdottoAcquistoImporto = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(fattoreConversione * ((ProdottiOperativi)mProdottiOperativi).CostoAcquisto);
                    }
                }
            }
            else
            {
                mEntityInstance.Dettaglio.ProdottoVenditaImporto = 0;
                mEntityInstance.Dettaglio.ProdottoAcquistoImporto = 0;
            }
        }

        /// <summary>
        /// Reads the four percentage discounts and the amount discount from the product registry:
        /// purchase ones for suppliers, sale ones otherwise. They are applied only when the first
        /// percentage or the amount is non-zero. For non-asset lines both sets are written to
        /// Dettaglio; an invalid product zeroes them, and asset lines leave them untouched.
        /// </summary>
        private void LeggeScontoAnagraficaProdottiLavorazioni()
        {
            if (mProdottiOperativi.IsValid)
            {
                if (mParametri.TipoRiga != TipoRigaDocumento.Cespite)
                {
                    if ((mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno
                         && (mParametri.TipoRiga != TipoRigaDocumento.Nota
                             || mParametri.TipoRiga != TipoRigaDocumento.Lavorazione))
                        || (mEntityInstance.TipoScontoLavorazioneSelezionato == TipoScontoLavorazione.Nessuno
                            && mParametri.TipoRiga == TipoRigaDocumento.Lavorazione))
                    {
                        if (mParametri.TipoAnagrafica == TipoAnagrafica.Fornitore)
                        {
                            if (((ProdottiOperativi) mProdottiOperativi).ScontoAcquisto1 != 0 || ((ProdottiOperativi) mProdottiOperativi).ScontoAValoreAcquisti != 0)
                            {
                                mEntityInstance.Sconto1 = ((ProdottiOperativi) mProdottiOperativi).ScontoAcquisto1;
                                mEntityInstance.Sconto2 = ((ProdottiOperativi) mProdottiOperativi).ScontoAcquisto2;
                                mEntityInstance.Sconto3 = ((ProdottiOperativi) mProdottiOperativi).ScontoAcquisto3;
                                mEntityInstance.Sconto4 = ((ProdottiOperativi) mProdottiOperativi).ScontoAcquisto4;
                                mEntityInstance.ScontoAValore = ((ProdottiOperativi) mProdottiOperativi).ScontoAValoreAcquisti;
                                // A lavorazione line records its own discount type and leaves
                                // TipoScontoSelezionato for product lines.
                                if (mParametri.TipoRiga == TipoRigaDocumento.Lavorazione)
                                {
                                    mEntityInstance.TipoScontoLavorazioneSelezionato = TipoScontoLavorazione.ScontoLavorazione;
                                }
                                else
                                {
                                    mEntityInstance.TipoScontoSelezionato = TipoScontoProdotto.ScontoProdotto;
                                }
                            }
                        }
                        else
                        {
                            if (((ProdottiOperativi) mProdottiOperativi).ScontoVendita1 != 0 || ((ProdottiOperativi) mProdottiOperativi).ScontoAValoreVendite != 0)
                            {
                                mEntityInstance.Sconto1 = ((ProdottiOperativi) mProdottiOperativi).ScontoVendita1;
                                mEntityInstance.Sconto2 = ((ProdottiOperativi) mProdottiOperativi).ScontoVendita2;
                                mEntityInstance.Sconto3 = ((ProdottiOperativi) mProdottiOperativi).ScontoVendita3;
                                mEntityInstance.Sconto4 = ((ProdottiOperativi) mProdottiOperativi).ScontoVendita4;
                                mEntityInstance.ScontoAValore = ((ProdottiOperativi) mProdottiOperativi).ScontoAValoreVendite;
                                if (mParametri.TipoRiga == TipoRigaDocumento.Lavorazione)
                                {
                                    mEntityInstance.TipoScontoLavorazioneSelezionato = TipoScontoLavorazione.ScontoLavorazione;
                                }
                                else
                                {
                                    mEntityInstance.TipoScontoSelezionato = TipoScontoProdotto.ScontoProdotto;
                                }
                            }
                        }
                    }

                    // Both the sale and purchase discount sets are shown in Dettaglio whether or
                    // not they were applied.
                    mEntityInstance.Dettaglio.ProdottoVenditaSconto1 = ((ProdottiOperativi) mProdottiOperativi).ScontoVendita1;
                    mEntityInstance.Dettaglio.ProdottoVenditaSconto2 = ((ProdottiOperativi) mProdottiOperativi).ScontoVendita2;
                    mEntityInstance.Dettaglio.ProdottoVenditaSconto3 = ((ProdottiOperativi) mProdottiOperativi).ScontoVendita3;
                    mEntityInstance.Dettaglio.ProdottoVenditaSconto4 = ((ProdottiOperativi) mProdottiOperativi).ScontoVendita4;
                    mEntityInstance.Dettaglio.ProdottoVenditaScontoAValore = ((ProdottiOperativi) mProdottiOperativi).ScontoAValoreVendite;

                    mEntityInstance.Dettaglio.ProdottoAcquistoSconto1 = ((ProdottiOperativi) mProdottiOperativi).ScontoAcquisto1;
                    mEntityInstance.Dettaglio.ProdottoAcquistoSconto2 = ((ProdottiOperativi) mProdottiOperativi).ScontoAcquisto2;
                    mEntityInstance.Dettaglio.ProdottoAcquistoSconto3 = ((ProdottiOperativi) mProdottiOperativi).ScontoAcquisto3;
                    mEntityInstance.Dettaglio.ProdottoAcquistoSconto4 = ((ProdottiOperativi) mProdottiOperativi).ScontoAcquisto4;
                    mEntityInstance.Dettaglio.ProdottoAcquistoScontoAValore = ((ProdottiOperativi) mProdottiOperativi).ScontoAValoreAcquisti;
                }
            }
            else
            {
                mEntityInstance.Dettaglio.ProdottoVenditaSconto1 = 0;
                mEntityInstance.Dettaglio.ProdottoVenditaSconto2 = 0;
                mEntityInstance.Dettaglio.ProdottoVenditaSconto3 = 0;
                mEntityInstance.Dettaglio.ProdottoVenditaSconto4 = 0;
                mEntityInstance.Dettaglio.ProdottoVenditaScontoAValore = 0;

                mEntityInstance.Dettaglio.ProdottoAcquistoSconto1 = 0;
                mEntityInstance.Dettaglio.ProdottoAcquistoSconto2 = 0;
                mEntityInstance.Dettaglio.ProdottoAcquistoSconto3 = 0;
                mEntityInstance.Dettaglio.ProdottoAcquistoSconto4 = 0;
                mEntityInstance.Dettaglio.ProdottoAcquistoScontoAValore = 0;
            }
        }
        
        /// <summary>
        /// Reads the product's last cost in the warehouse of the line's deposit at the price-list
        /// date, scaled to the line's unit. It becomes the price when no price source has won (or,
        /// for lavorazione lines, no lavorazione price source), and only if it is non-zero.
        /// </summary>
        private void LeggeCostoUltimo()
        {
            // When the deposit record is not valid, an empty warehouse code is passed to the cost
            // lookup.
            string magazzino = "";
            Deposito deposito = AlbeTorCommon.GetDeposito(AlbeTor, mParametri.Deposito);
            if (deposito.IsValid)
            {
                magazzino = deposito.Magazzino;
            }

            decimal costo = mArticoloMagazzinoDAL.UltimoCosto(mParametri.Prodotto, magazzino, mParametri.DataListino);

            // Scaling and rounding are skipped when the factor is 1, so the cost keeps the
            // precision returned by the lookup. For example, a cost of 1.2345 with factor 10
            // becomes 12.345, rounded to the base currency's unit-price precision.
            if (mFattoreConversione != 1M)
            {
                mEntityInstance.Dettaglio.ProdottoUltimoCosto = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(mFattoreConversione * costo);
            }
            else
            {
                mEntityInstance.Dettaglio.ProdottoUltimoCosto = costo;
            }

            // For lavorazione lines the cost can also win when only the lavorazione selection is
            // still open. The type is then recorded in the lavorazione field.
            if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno
                || (mEntityInstance.TipoValoreUnitarioLavorazioneSelezionato == TipoPrezzoLavorazione.Nessuno
                    && mParametri.TipoRiga == TipoRigaDocumento.Lavorazione))
            {
                if (mEntityInstance.Dettaglio.ProdottoUltimoCosto != 0)
                {
                    mEntityInstance.ValoreUnitario = mEntityInstance.Dettaglio.ProdottoUltimoCosto;

                    if (mParametri.TipoRiga != TipoRigaDocumento.Lavorazione)
                    {
                        mEntityInstance.TipoValoreUnitarioSelezionato = TipoPrezzoProdotto.CostoUltimo;
                    }
                    else
                    {
                        mEntityInstance.TipoValoreUnitarioLavorazioneSelezionato = TipoPrezzoLavorazione.ProdottoUltimoCosto;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as LeggeCostoUltimo but for the average cost. It only ever sets the product
        /// price type, not the lavorazione one.
        /// </summary>
        private void LeggeCostoMedio()
        {
            string magazzino = "";
            Deposito deposito = AlbeTorCommon.GetDeposito(AlbeTor, mParametri.Deposito);
            if (deposito.IsValid)
            {
                magazzino = deposito.Magazzino;
            }

            decimal costoMedio = 0;
            costoMedio = mArticoloMagazzinoDAL.CostoMedio(mParametri.Prodotto, magazzino, mParametri.DataListino);

            if (mFattoreConversione != 1M)
            {
                mEntityInstance.Dettaglio.ProdottoCostoMedio = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(mFattoreConversione * costoMedio);
            }
            else
            {
                mEntityInstance.Dettaglio.ProdottoCostoMedio = costoMedio;
            }

            // A zero average cost counts as missing, so the selection stays at Nessuno.
            if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno && mEntityInstance.Dettaglio.ProdottoCostoMedio != 0)
            {
                mEntityInstance.ValoreUnitario = mEntityInstance.Dettaglio.ProdottoCostoMedio;
                mEntityInstance.TipoValoreUnitarioSelezionato = TipoPrezzoProdotto.CostoMedio;
            }
        }

        /// <summary>
        /// Standard cost needs no warehouse or date. It is scaled to the line's unit and used as
        /// the price when nothing has won yet and it is non-zero.
        /// </summary>
        private void LeggeCostoStandard()
        {
            decimal costoStandard = mArticoloMagazzinoDAL.CostoStandard(mParametri.Prodotto);

            if (mFattoreConversione != 1M)
            {
                mEntityInstance.Dettaglio.ProdottoCostoStandard = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(mFattoreConversione * costoStandard);
            }
            else
            {
                mEntityInstance.Dettaglio.ProdottoCostoStandard = costoStandard;
            }

            if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno && mEntityInstance.Dettaglio.ProdottoCostoStandard != 0)
            {
                mEntityInstance.ValoreUnitario = mEntityInstance.Dettaglio.ProdottoCostoStandard;
                mEntityInstance.TipoValoreUnitarioSelezionato = TipoPrezzoProdotto.CostoStandard;
            }
        }

        /// <summary>
        /// Reads the discounts stored on the customer or supplier record. Any other counterpart
        /// type, or a missing record, zeroes the Dettaglio values. The values become the line's
        /// discounts only when no discount source has won and the first percentage or the amount
        /// discount is non-zero.
        /// </summary>
        private void LeggeScontoAnagrafico()
        {
            if (mParametri.TipoAnagrafica == TipoAnagrafica.Cliente || mParametri.TipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                StringBuilder sql = new StringBuilder();
                DataDB db = DataDBFactory.DBCreate();
                // The counterpart id goes in as a query parameter. Only the table name varies, and
                // it is chosen from two fixed names by counterpart type.
                DataParameter par = new DataParameter("@IDAnagrafica", DataType.Int, mParametri.IdAnagrafica);

                sql.Append("SELECT PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore ");
                if (mParametri.TipoAnagrafica == TipoAnagrafica.Fornitore)
                {
                    sql.Append("FROM STDAnagraficaFornitori ");
                }
                else if (mParametri.TipoAnagrafica == TipoAnagrafica.Cliente)
                {
                    sql.Append("FROM STDAnagraficaClienti ");
                }
                sql.Append("WHERE IdAnagrafica = @IDAnagrafica");

                DataTable datatableScontoAnagrafico = new DataTable();
                db.ExecuteRead(datatableScontoAnagrafico, sql.ToString(), par);

                // Only the first returned row is used.
                if (datatableScontoAnagrafico.Rows.Count > 0)
                {
                    DataRow row = datatableScontoAnagrafico.Rows[0];
                    mEntityInstance.Dettaglio.AnagraficaSconto1 = row.GetField<decimal>("PercSconto1");
                    mEntityInstance.Dettaglio.AnagraficaSconto2 = row.GetField<decimal>("PercSconto2");
                    mEntityInstance.Dettaglio.AnagraficaSconto3 = row.GetField<decimal>("PercSconto3");
                    mEntityInstance.Dettaglio.AnagraficaSconto4 = row.GetField<decimal>("PercSconto4");
                    mEntityInstance.Dettaglio.AnagraficaScontoAValore = row.GetField<decimal>("ScontoAValore");

                    // Percentages 2 to 4 alone do not trigger the selection. For example, a record
                    // with 0, 5, 0, 0 and no amount discount is shown in Dettaglio but not
                    // applied.
                    if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno
                        && (mEntityInstance.Dettaglio.AnagraficaSconto1 != 0 || mEntityInstance.Dettaglio.AnagraficaScontoAValore != 0))
                    {
                        mEntityInstance.Sconto1 = mEntityInstance.Dettaglio.AnagraficaSconto1;
                        mEntityInstance.Sconto2 = mEntityInstance.Dettaglio.AnagraficaSconto2;
                        mEntityInstance.Sconto3 = mEntityInstance.Dettaglio.AnagraficaSconto3;
                        mEntityInstance.Sconto4 = mEntityInstance.Dettaglio.AnagraficaSconto4;
                        mEntityInstance.ScontoAValore = mEntityInstance.Dettaglio.AnagraficaScontoAValore;
                        mEntityInstance.TipoScontoSelezionato = TipoScontoProdotto.ScontoAnagrafica;
                    }
                }
                else
                {
                    mEntityInstance.Dettaglio.AnagraficaSconto1 = 0;
                    mEntityInstance.Dettaglio.AnagraficaSconto2 = 0;
                    mEntityInstance.Dettaglio.AnagraficaSconto3 = 0;
                    mEntityInstance.Dettaglio.AnagraficaSconto4 = 0;
                    mEntityInstance.Dettaglio.AnagraficaScontoAValore = 0;
                }
            }
            else
            {
                mEntityInstance.Dettaglio.AnagraficaSconto1 = 0;
                mEntityInstance.Dettaglio.AnagraficaSconto2 = 0;
                mEntityInstance.Dettaglio.AnagraficaSconto3 = 0;
                mEntityInstance.Dettaglio.AnagraficaSconto4 = 0;
                mEntityInstance.Dettaglio.AnagraficaScontoAValore = 0;
            }
        }

        /// <summary>
        /// Looks up the discount matrix by counterpart type and category, product discount
        /// category, counterpart, product and date. A match only fills Dettaglio and sets
        /// mMatriceValida; the line's discounts change later in ApplicaMatrice. Without a match the
        /// earlier matrix values in Dettaglio remain.
        /// </summary>
        private void LeggeMatriceSconti()
        {
            MatriceSconto matriceSconti = AlbeTorTabelle.GetMatriceSconto(AlbeTor, mParametri.TipoAnagrafica, mParametri.Categoria, mCategoriaScontoProdotto, mParametri.IdAnagrafica, mParametri.Prodotto, mParametri.DataListino);
            if (matriceSconti.IsValid)
            {
                mMatriceValida = true;
                mEntityInstance.Dettaglio.MatriceSconto1 = matriceSconti.Sconto1;
                mEntityInstance.Dettaglio.MatriceSconto2 = matriceSconti.Sconto2;
                mEntityInstance.Dettaglio.MatriceSconto3 = matriceSconti.Sconto3;
                mEntityInstance.Dettaglio.MatriceSconto4 = matriceSconti.Sconto4;
                mEntityInstance.Dettaglio.MatriceScontoAValore = matriceSconti.ScontoAValore;
                mEntityInstance.Dettaglio.MatriceTipoAzioneSconto1 = matriceSconti.TipoAzioneSconto1;
                mEntityInstance.Dettaglio.MatriceTipoAzioneSconto2 = matriceSconti.TipoAzioneSconto2;
                mEntityInstance.Dettaglio.MatriceTipoAzioneSconto3 = matriceSconti.TipoAzioneSconto3;
                mEntityInstance.Dettaglio.MatriceTipoAzioneSconto4 = matriceSconti.TipoAzioneSconto4;
                mEntityInstance.Dettaglio.MatriceTipoAzioneScontoAValore = matriceSconti.TipoScontoAValore;
            }
        }

        /// <summary>
        /// Ensures an exchange rate is available, clears both selections, and then either gathers
        /// every source (detail mode) or runs the priority slots.
        /// </summary>
        private void FillPrezziScontiProdottoRigaDocumento()
        {
            // When the caller gave no rate, the rate for the given currency at the price-list date
            // is used, or the default rate when no currency is given. Every reader needs it for
            // rounding and conversion, so this must come first.
            if (mParametri.CambioDocumento == null)
            {
                if (!string.IsNullOrWhiteSpace(mParametri.Divisa))
                {
                    mParametri.CambioDocumento = AlbeTorCommon.GetCambio(AlbeTor, mParametri.Divisa, mParametri.DataListino);
                }
                else
                {
                    mParametri.CambioDocumento = AlbeTorCommon.GetCambio(AlbeTor);
                }
            }

            mEntityInstance.TipoValoreUnitarioSelezionato = TipoPrezzoProdotto.Nessuno;
            mEntityInstance.TipoScontoSelezionato = TipoScontoProdotto.Nessuno;

            // Detail mode reads each source so that Dettaglio lists every candidate. LeggeListino
            // and LeggePromozione only fill Dettaglio here. Each later reader takes over the price
            // or discount only if nothing has won before it, so the order below sets the priority.
            // Orders read only the registry price.
            if (mParametri.Dettaglio)
            {
                if (mParametri.TipoDocumento == TipologiaDocumento.Ordine)
                {
                    LeggePrezzoAnagraficaProdottiLavorazioni();
                }
                else
                {
                    LeggeListino();
                    LeggePromozione(true);
                    LeggeScontoAnagrafico();
                    LeggePrezzoAnagraficaProdottiLavorazioni();
                    LeggeScontoAnagraficaProdottiLavorazioni();
                    LeggeCostoMedio();
                    LeggeCostoStandard();
                    LeggeCostoUltimo();
                    LeggePrezzoUltimaOperazione();
                    LeggeScontoUltimaOperazione();
                    LeggeMatriceSconti();
                    LeggeScontoClienteCategoriaArticolo();
                }
            }
            else
            {
                // Lavorazione lines use their own slot lists and selection fields for both price
                // and discount.
                if (mParametri.TipoRiga != TipoRigaDocumento.Lavorazione)
                {
                    ImpostaValoreUnitario();
                }
                else
                {
                    ImpostaValoreUnitarioLavorazione();
                }

                if (mParametri.TipoRiga != TipoRigaDocumento.Lavorazione)
                {
                    ImpostaSconto();
                }
                else
                {
                    ImpostaScontoLavorazione();
                }

                // These flags are raised only when the winning source came from the price list and
                // that list was marked expired or inactive. A ScontoProdotto discount is flagged
                // the same way.
                if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.ImportoListino && mListinoScaduto)
                {
                    mEntityInstance.ValoreUnitarioDaListinoScaduto = true;
                }

                if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.ScontoProdotto && mListinoScaduto)
                {
                    mEntityInstance.ScontoDaListinoScaduto = true;
                }

                if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.ImportoListino && mListinoNonAttivo)
                {
                    mEntityInstance.ValoreUnitarioDaListinoNonAttivo = true;
                }

                if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.ScontoProdotto && mListinoNonAttivo)
                {
                    mEntityInstance.ScontoDaListinoNonAttivo = true;
                }
            }
        }

        /// <summary>
        /// Warehouse documents take a single price source from the warehouse reason. The listino
        /// discount is used only when that source is the price list, the matrix is off, and
        /// promotions follow the reason. An invalid reason leaves every slot and flag at its field
        /// default.
        /// </summary>
        private void InitDaCausaleMagazzino()
        {
            CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mParametri.CausaleMagazzino);
            if (causale.IsValid)
            {
                mTipoDefValUnit1 = causale.TipoValoreMovimento;
                mTipoDefValUnit2 = TipoPrezzoProdotto.Nessuno;
                mTipoDefValUnit3 = TipoPrezzoProdotto.Nessuno;
                mTipoDefValUnit4 = TipoPrezzoProdotto.Nessuno;

                if (mTipoDefValUnit1 == TipoPrezzoProdotto.ImportoListino)
                {
                    mTipoDefSconto1 = TipoScontoProdotto.ScontoListino;
                }
                else
                {
                    mTipoDefSconto1 = TipoScontoProdotto.Nessuno;
                }
                mTipoDefSconto2 = TipoScontoProdotto.Nessuno;
                mTipoDefSconto3 = TipoScontoProdotto.Nessuno;
                mTipoDefSconto4 = TipoScontoProdotto.Nessuno;
                mTipoDefSconto5 = TipoScontoProdotto.Nessuno;
                mTipoDefSconto6 = TipoScontoProdotto.Nessuno;

                mScontoZeroSignificativo = causale.ScontoZeroSignificativo;
                mApplicaMatrice = false;
                mApplicaPromozioni = causale.ConsideraPromozioni;
                mTipoFornitoreAcquisto1 = causale.TipoFornitoreAcquisto;
                mTipoFornitoreAcquisto2 = TipoFornitoreAcquisto.Nessuno;
                mTipoFornitoreAcquisto3 = TipoFornitoreAcquisto.Nessuno;
            }
        }
        
        /// <summary>
        /// Analytic documents take one price source from the company analytic settings. It is
        /// chosen by article type, by cost or revenue allocation and, for articles, by whether the
        /// movement is materials recorded on a job. Lavorazione articles leave the product slot at
        /// Nessuno and set the lavorazione slot instead. Promotions, matrix and supplier strategies
        /// are switched off.
        /// </summary>
        private void InitDaParametriAziendaAnalitica()
        {
            ParametriAziendaAnalitica parametri = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            if (parametri.IsValid)
            {
                switch (mParametri.TipoArticolo)
                {
                    case TipoArticolo.Articolo:
                        if (mParametri.TipoMovimentoAnalitico == TipoMovimentoAnalitico.MaterialiRilevatiCommessa)
                        {
                            if (mParametri.TipoRiparto == TipoRipartoAnalitico.Costo)
                            {
                                mTipoDefValUnit1 = parametri.TipoDefaultValoreUnitarioMatRilevati;
                            }
                            else
                            {
                                mTipoDefValUnit1 = parametri.TipoDefaultValoreUnitarioMatRilevatiRicavo;
                            }
                        }
                        else
                        {
                            if (mParametri.TipoRiparto == TipoRipartoAnalitico.Costo)
                            {
                                mTipoDefValUnit1 = parametri.TipoDefaultValoreUnitario;
                            }
                            else
                            {
                                mTipoDefValUnit1 = parametri.TipoDefaultValoreUnitarioRicavo;
                            }
                        }
                        break;
                    case TipoArticolo.Servizio:
                        if (mParametri.TipoRiparto == TipoRipartoAnalitico.Costo)
                        {
                            mTipoDefValUnit1 = parametri.TipoDefaultValoreUnitarioServizi;
                        }
                        else
                        {
                            mTipoDefValUnit1 = parametri.TipoDefaultValoreUnitarioServiziRicavo;
                        }
                        break;
                    case TipoArticolo.Lavorazione:
                        if (mParametri.TipoRiparto == TipoRipartoAnalitico.Costo)
                        {
                            mTipoDefValUnit1 = TipoPrezzoProdotto.Nessuno;
                            mTipoDefValUnitLav1 = parametri.TipoDefaultValoreUnitarioLavorazioni;
                        }
                        else
                        {
                            mTipoDefValUnit1 = TipoPrezzoProdotto.Nessuno;
                            mTipoDefValUnitLav1 = parametri.TipoDefaultValoreUnitarioLavorazioniRicavo;
                        }
                        break;
                }

                mTipoDefValUnit2 = TipoPrezzoProdotto.Nessuno;
                mTipoDefValUnit3 = TipoPrezzoProdotto.Nessuno;
                mTipoDefValUnit4 = TipoPrezzoProdotto.Nessuno;

                mTipoDefSconto2 = TipoScontoProdotto.Nessuno;
                mTipoDefSconto3 = TipoScontoProdotto.Nessuno;
                mTipoDefSconto4 = TipoScontoProdotto.Nessuno;
                mTipoDefSconto5 = TipoScontoProdotto.Nessuno;
                mTipoDefSconto6 = TipoScontoProdotto.Nessuno;

                mScontoZeroSignificativo = false;
                mApplicaMatrice = false;
                mApplicaPromozioni = false;
                mTipoFornitoreAcquisto1 = TipoFornitoreAcquisto.Nessuno;
                mTipoFornitoreAcquisto2 = TipoFornitoreAcquisto.Nessuno;
                mTipoFornitoreAcquisto3 = TipoFornitoreAcquisto.Nessuno;
            }
        }

        /// <summary>
        /// Receipts try the price list first, then the registry price. When the receipt settings
        /// enable the matrix, it is the first discount slot, followed by listino and registry
        /// discounts; otherwise only those two are used. The settings also decide whether zero
        /// discounts are significant and whether promotions apply.
        /// </summary>
        private void InitDaScontrino()
        {
            ParametriScontrini parametri = AlbeTorCommon.GetParametriScontrini(AlbeTor);

            mTipoDefValUnit1 = TipoPrezzoProdotto.ImportoListino;
            mTipoDefValUnit2 = TipoPrezzoProdotto.PrezzoProdotto;
            mTipoDefValUnit3 = TipoPrezzoProdotto.Nessuno;
            mTipoDefValUnit4 = TipoPrezzoProdotto.Nessuno;

            if (parametri.ConsideraMatriceSconti)
            {
                mTipoDefSconto1 = TipoScontoProdotto.MatriceSconti;
                mTipoDefSconto2 = TipoScontoProdotto.ScontoListino;
                mTipoDefSconto3 = TipoScontoProdotto.ScontoProdotto;
            }
            else
            {
                mTipoDefSconto1 = TipoScontoProdotto.ScontoListino;
                mTipoDefSconto2 = TipoScontoProdotto.ScontoProdotto;
                mTipoDefSconto3 = TipoScontoProdotto.Nessuno;
            }
            mTipoDefSconto4 = TipoScontoProdotto.Nessuno;
            mTipoDefSconto5 = TipoScontoProdotto.Nessuno;
            mTipoDefSconto6 = TipoScontoProdotto.Nessuno;

            mScontoZeroSignificativo = parametri.ScontoZeroSignificativo;
            mApplicaMatrice = parametri.ConsideraMatriceSconti;
            mApplicaPromozioni = parametri.ConsideraPromozioni;
            mTipoFornitoreAcquisto1 = TipoFornitoreAcquisto.Nessuno;
            mTipoFornitoreAcquisto2 = TipoFornitoreAcquisto.Nessuno;
            mTipoFornitoreAcquisto3 = TipoFornitoreAcquisto.Nessuno;
        }

        /// <summary>
        /// Quotes take the product and lavorazione price sources directly from the request.
        /// Promotions, matrix and purchase-supplier strategies are switched off.
        /// </summary>
        private void InitDaPreventivo()
        {
            mTipoDefValUnit1 = mParametri.TipoPrezzoProdotto;
            mTipoDefValUnit2 = TipoPrezzoProdotto.Nessuno;
            mTipoDefValUnit3 = TipoPrezzoProdotto.Nessuno;
            mTipoDefValUnit4 = TipoPrezzoProdotto.Nessuno;

            mTipoDefValUnitLav1 = mParametri.TipoPrezzoLavorazione;
            mTipoDefValUnitLav2 = TipoPrezzoLavorazione.Nessuno;
            mTipoDefValUnitLav3 = TipoPrezzoLavorazione.Nessuno;

            mTipoDefSconto2 = TipoScontoProdotto.Nessuno;
            mTipoDefSconto3 = TipoScontoProdotto.Nessuno;
            mTipoDefSconto4 = TipoScontoProdotto.Nessuno;
            mTipoDefSconto5 = TipoScontoProdotto.Nessuno;
            mTipoDefSconto6 = TipoScontoProdotto.Nessuno;

            mScontoZeroSignificativo = false;
            mApplicaMatrice = false;
            mApplicaPromozioni = false;
            mTipoFornitoreAcquisto1 = TipoFornitoreAcquisto.Nessuno;
            mTipoFornitoreAcquisto2 = TipoFornitoreAcquisto.Nessuno;
            mTipoFornitoreAcquisto3 = TipoFornitoreAcquisto.Nessuno;
        }

        /// <summary>
        /// All other families read up to four price and six discount slots from the document
        /// properties, or three of each for lavorazione lines. Nothing changes when the properties
        /// are invalid.
        /// </summary>
        private void InitDaProprieta()
        {
            ProprietaDocumentoOperativo proprietaDocumento = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, mParametri.TipoFamiglia, mParametri.Proprieta);
            if (mParametri.TipoRiga != TipoRigaDocumento.Lavorazione)
            {
                if (proprietaDocumento.IsValid)
                {
                    mTipoDefValUnit1 = proprietaDocumento.Prezzo1;
                    mTipoDefValUnit2 = proprietaDocumento.Prezzo2;
                    mTipoDefValUnit3 = proprietaDocumento.Prezzo3;
                    mTipoDefValUnit4 = proprietaDocumento.Prezzo4;
                    mTipoDefSconto1 = proprietaDocumento.Sconto1;
                    mTipoDefSconto2 = proprietaDocumento.Sconto2;
                    mTipoDefSconto3 = proprietaDocumento.Sconto3;
                    mTipoDefSconto4 = proprietaDocumento.Sconto4;
                    mTipoDefSconto5 = proprietaDocumento.Sconto5;
                    mTipoDefSconto6 = proprietaDocumento.Sconto6;
                    mScontoZeroSignificativo = proprietaDocumento.ScontoZeroSignificativo;
                    // The matrix is enabled if any of the six discount slots names it; otherwise
                    // mApplicaMatrice keeps its previous value.
                    if (mTipoDefSconto1 == TipoScontoProdotto.MatriceSconti
                        || mTipoDefSconto2 == TipoScontoProdotto.MatriceSconti
                        || mTipoDefSconto3 == TipoScontoProdotto.MatriceSconti
                        || mTipoDefSconto4 == TipoScontoProdotto.MatriceSconti
                        || mTipoDefSconto5 == TipoScontoProdotto.MatriceSconti
                        || mTipoDefSconto6 == TipoScontoProdotto.MatriceSconti)
                    {
                        mApplicaMatrice = true;
                    }
                    mApplicaPromozioni = proprietaDocumento.ConsideraPromozioni;
                    // Only active-cycle properties carry purchase-supplier strategies, read
                    // through the ProprietaDocumentoVendita cast. Other families get none, so
                    // markup price lists cannot find a supplier for them.
                    if (mParametri.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                    {
                        mTipoFornitoreAcquisto1 = ((ProprietaDocumentoVendita) proprietaDocumento).TipoFornitoreAcquisto1;
                        mTipoFornitoreAcquisto2 = ((ProprietaDocumentoVendita) proprietaDocumento).TipoFornitoreAcquisto2;
                        mTipoFornitoreAcquisto3 = ((ProprietaDocumentoVendita) proprietaDocumento).TipoFornitoreAcquisto3;
                    }
                    else
                    {
                        mTipoFornitoreAcquisto1 = TipoFornitoreAcquisto.Nessuno;
                        mTipoFornitoreAcquisto2 = TipoFornitoreAcquisto.Nessuno;
                        mTipoFornitoreAcquisto3 = TipoFornitoreAcquisto.Nessuno;
                    }
                }
            }
            else
            {
                if (proprietaDocumento.IsValid)
                {
                    mTipoDefValUnitLav1 = proprietaDocumento.ValoreLavorazione1;
                    mTipoDefValUnitLav2 = proprietaDocumento.ValoreLavorazione2;
                    mTipoDefValUnitLav3 = proprietaDocumento.ValoreLavorazione3;
                    mTipoDefScontoLav1 = proprietaDocumento.ScontoLavorazione1;
                    mTipoDefScontoLav2 = proprietaDocumento.ScontoLavorazione2;
                    mTipoDefScontoLav3 = proprietaDocumento.ScontoLavorazione3;
                    mApplicaPromozioni = proprietaDocumento.ConsideraPromozioni;
                }
            }
        }

        /// <summary>
        /// Loads the product/counterpart record once and caches it. Leads get a new empty record
        /// instead of a lookup.
        /// </summary>
        private void LeggeInfoArticolo()
        {
            if (mProdottiClientiFornitori == null)
            {
                if (mParametri.TipoAnagrafica == TipoAnagrafica.Lead)
                {
                    mProdottiClientiFornitori = new ProdottiClientiFornitori();
                }
                else
                {
                    mProdottiClientiFornitori = AlbeTorCommon.GetProdottiClientiFornitori(AlbeTor, mParametri.Prodotto, mParametri.IdAnagrafica, mParametri.TipoAnagrafica);
                }
            }
        }

        /// <summary>
        /// Dispatches one price slot to its reader. Nessuno does nothing. An unrecognised type
        /// zeroes the price but leaves the selection at Nessuno, so the next slot is still tried.
        /// </summary>
        private void DefaultValoreUnitario(TipoPrezzoProdotto tipoValoreUnitario)
        {
            switch (tipoValoreUnitario)
            {
                case TipoPrezzoProdotto.ImportoListino:
                    LeggePrezzoListino();
                    break;
                case TipoPrezzoProdotto.ImportoUltimaOperazione:
                    LeggePrezzoUltimaOperazione();
                    break;
                case TipoPrezzoProdotto.PrezzoProdotto:
                    LeggePrezzoAnagraficaProdottiLavorazioni();
                    break;
                case TipoPrezzoProdotto.CostoUltimo:
                    LeggeCostoUltimo();
                    break;
                case TipoPrezzoProdotto.CostoMedio:
                    LeggeCostoMedio();
                    break;
                case TipoPrezzoProdotto.CostoStandard:
                    LeggeCostoStandard();
                    break;
                case TipoPrezzoProdotto.Nessuno:
                    break;
                default:
                    mEntityInstance.ValoreUnitario = 0;
                    break;
            }
        }

        /// <summary>
        /// Lavorazione version with three sources: price list, registry purchase price and last
        /// cost. Unrecognised types zero the price, as above.
        /// </summary>
        private void DefaultValoreUnitarioLavorazione(TipoPrezzoLavorazione tipoValoreUnitario)
        {
            switch (tipoValoreUnitario)
            {
                case TipoPrezzoLavorazione.ImportoListino:
                    LeggePrezzoListino();
                    break;
                case TipoPrezzoLavorazione.ProdottoAcquisto:
                    LeggePrezzoAnagraficaProdottiLavorazioni();
                    break;
                case TipoPrezzoLavorazione.ProdottoUltimoCosto:
                    LeggeCostoUltimo();
                    break;
                case TipoPrezzoLavorazione.Nessuno:
                    break;
                default:
                    mEntityInstance.ValoreUnitario = 0;
                    break;
            }
        }

        /// <summary>
        /// Reads the price list and, if its price wins, copies the list's id, description, type,
        /// price type and quantity-scale flag onto the entity. If LeggeListino returns false,
        /// nothing on the entity changes.
        /// </summary>
        private void LeggePrezzoListino()
        {
            if (LeggeListino())
            {
                if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno
                    || (mEntityInstance.TipoValoreUnitarioLavorazioneSelezionato == TipoPrezzoLavorazione.Nessuno
                        && mParametri.TipoRiga == TipoRigaDocumento.Lavorazione))
                {
                    // A zero listino amount counts as no price, even when a list row matched.
                    if (mEntityInstance.Dettaglio.ListinoImporto != 0)
                    {
                        mEntityInstance.ValoreUnitario = mEntityInstance.Dettaglio.ListinoImporto;

                        if (mParametri.TipoRiga != TipoRigaDocumento.Lavorazione)
                        {
                            mEntityInstance.TipoValoreUnitarioSelezionato = TipoPrezzoProdotto.ImportoListino;
                        }
                        else
                        {
                            mEntityInstance.TipoValoreUnitarioLavorazioneSelezionato = TipoPrezzoLavorazione.ImportoListino;
                        }

                        mEntityInstance.IdListino = mEntityInstance.Dettaglio.IdListino;
                        mEntityInstance.DescrizioneListino = mEntityInstance.Dettaglio.DescrizioneListino;
                        mEntityInstance.TipoListino = mEntityInstance.Dettaglio.TipoListino;
                        mEntityInstance.TipoPrezzoListino = mEntityInstance.Dettaglio.TipoPrezzoListino;
                        mEntityInstance.UsaScalaQuantita = mEntityInstance.Dettaglio.UtilizzaScalaQta;
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the listino values already in Dettaglio if a price slot has read the list.
        /// Otherwise it reads the list now, and proceeds only if that read succeeds.
        /// </summary>
        private void LeggeScontoListino()
        {
            if ((mListinoLetto) || (!mListinoLetto && LeggeListino()))
            {
                if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno
                    || (mEntityInstance.TipoScontoLavorazioneSelezionato == TipoScontoLavorazione.Nessuno
                        && mParametri.TipoRiga == TipoRigaDocumento.Lavorazione))
                {
                    // The discounts apply when any of them is non-zero, or when zero discounts are
                    // significant and a list was actually found. Because && binds tighter than ||,
                    // the IdListino check applies only to the zero-significant case.
                    if (mEntityInstance.Dettaglio.ListinoSconto1 != 0 || mEntityInstance.Dettaglio.ListinoSconto2 != 0
                        || mEntityInstance.Dettaglio.ListinoSconto3 != 0 || mEntityInstance.Dettaglio.ListinoSconto4 != 0 
                        || mEntityInstance.Dettaglio.ListinoImportoSconto != 0 || mScontoZeroSignificativo && mEntityInstance.Dettaglio.IdListino != 0)
                    {
                        if (mParametri.TipoRiga != TipoRigaDocumento.Lavorazione)
                        {
                            mEntityInstance.TipoScontoSelezionato = TipoScontoProdotto.ScontoListino;
                        }
                        else
                        {
                            mEntityInstance.TipoScontoLavorazioneSelezionato = TipoScontoLavorazione.ScontoListino;
                        }

                        mEntityInstance.Sconto1 = mEntityInstance.Dettaglio.ListinoSconto1;
                        mEntityInstance.Sconto2 = mEntityInstance.Dettaglio.ListinoSconto2;
                        mEntityInstance.Sconto3 = mEntityInstance.Dettaglio.ListinoSconto3;
                        mEntityInstance.Sconto4 = mEntityInstance.Dettaglio.ListinoSconto4;
                        mEntityInstance.ScontoAValore = mEntityInstance.Dettaglio.ListinoImportoSconto;
                        mEntityInstance.UsaScalaQuantita = mEntityInstance.Dettaglio.UtilizzaScalaQta;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches one discount slot. The matrix case loads matrix values when the matrix is
        /// enabled and clears the four percentages, but leaves the selection at Nessuno. Later
        /// slots therefore still run, and ApplicaMatrice combines the matrix with whatever they
        /// pick. Unrecognised types also clear the percentages.
        /// </summary>
        private void DefaultSconto(TipoScontoProdotto tipoScontoDefault)
        {
            switch (tipoScontoDefault)
            {
                case TipoScontoProdotto.ScontoListino:
                    LeggeScontoListino();
                    break;
                case TipoScontoProdotto.ScontoAnagrafica:
                    LeggeScontoAnagrafico();
                    break;
                case TipoScontoProdotto.ScontoProdotto:
                    LeggeScontoAnagraficaProdottiLavorazioni();
                    break;
                case TipoScontoProdotto.ScontoUltimaOperazione:
                    LeggeScontoUltimaOperazione();
                    break;
                case TipoScontoProdotto.MatriceSconti:
                    if (mApplicaMatrice)
                    {
                        LeggeMatriceSconti();
                    }
                    mEntityInstance.Sconto1 = 0;
                    mEntityInstance.Sconto2 = 0;
                    mEntityInstance.Sconto3 = 0;
                    mEntityInstance.Sconto4 = 0;
                    break;
                case TipoScontoProdotto.Nessuno:
                    break;
                default:
                    mEntityInstance.Sconto1 = 0;
                    mEntityInstance.Sconto2 = 0;
                    mEntityInstance.Sconto3 = 0;
                    mEntityInstance.Sconto4 = 0;
                    break;
            }
        }

        /// <summary>
        /// Lavorazione discounts. ScontoTerzista uses the counterpart record's discounts, and
        /// ScontoLavorazione uses the registry discounts.
        /// </summary>
        private void DefaultScontoLavorazione(TipoScontoLavorazione tipoScontoDefault)
        {
            switch (tipoScontoDefault)
            {
                case TipoScontoLavorazione.ScontoListino:
                    LeggeScontoListino();
                    break;
                case TipoScontoLavorazione.ScontoTerzista:
                    LeggeScontoAnagrafico();
                    break;
                case TipoScontoLavorazione.ScontoLavorazione:
                    LeggeScontoAnagraficaProdottiLavorazioni();
                    break;
                case TipoScontoLavorazione.Nessuno:
                    break;
                default:
                    mEntityInstance.Sconto1 = 0;
                    mEntityInstance.Sconto2 = 0;
                    mEntityInstance.Sconto3 = 0;
                    mEntityInstance.Sconto4 = 0;
                    break;
            }
        }

        /// <summary>
        /// Price chain: read the promotion, try slots 1 to 4 until one selects a type, then let a
        /// price promotion overwrite the result. For example, slots ImportoListino then
        /// PrezzoProdotto with no matching list fall through to the registry price; a promotion
        /// price of 9 then replaces that value.
        /// </summary>
        private void ImpostaValoreUnitario()
        {
            if (mApplicaPromozioni)
            {
                LeggePromozione(true);
            }

            if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno)
            {
                DefaultValoreUnitario(mTipoDefValUnit1);
            }

            if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno)
            {
                DefaultValoreUnitario(mTipoDefValUnit2);
            }

            if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno)
            {
                DefaultValoreUnitario(mTipoDefValUnit3);
            }

            if (mEntityInstance.TipoValoreUnitarioSelezionato == TipoPrezzoProdotto.Nessuno)
            {
                DefaultValoreUnitario(mTipoDefValUnit4);
            }

            if (mApplicaPromozioni)
            {
                ApplicaPromozione(true);
            }
        }

        /// <summary>
        /// Discount chain with six slots. After the slots, the matrix (if enabled and matched)
        /// adjusts the chosen discounts, and then a price promotion's discounts override them.
        /// </summary>
        private void ImpostaSconto()
        {
            if (mApplicaPromozioni)
            {
                LeggePromozione(false);
            }

            if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno)
            {
                DefaultSconto(mTipoDefSconto1);
            }

            if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno)
            {
                DefaultSconto(mTipoDefSconto2);
            }

            if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno)
            {
                DefaultSconto(mTipoDefSconto3);
            }

            if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno)
            {
                DefaultSconto(mTipoDefSconto4);
            }

            if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno)
            {
                DefaultSconto(mTipoDefSconto5);
            }

            if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno)
            {
                DefaultSconto(mTipoDefSconto6);
            }

            // Runs after every slot so it modifies the final discounts, and before the promotion
            // so that promotion discounts take precedence.
            if (mApplicaMatrice && mMatriceValida)
            {
                ApplicaMatrice();
            }

            if (mApplicaPromozioni)
            {
                ApplicaPromozione(false);
            }
        }

        /// <summary>
        /// Lavorazione price chain with three slots. It uses the same promotion read-and-apply
        /// wrapping as the product chain.
        /// </summary>
        private void ImpostaValoreUnitarioLavorazione()
        {
            if (mApplicaPromozioni)
            {
                LeggePromozione(true);
            }

            if (mEntityInstance.TipoValoreUnitarioLavorazioneSelezionato == TipoPrezzoLavorazione.Nessuno)
            {
                DefaultValoreUnitarioLavorazione(mTipoDefValUnitLav1);
            }

            if (mEntityInstance.TipoValoreUnitarioLavorazioneSelezionato == TipoPrezzoLavorazione.Nessuno)
            {
                DefaultValoreUnitarioLavorazione(mTipoDefValUnitLav2);
            }

            if (mEntityInstance.TipoValoreUnitarioLavorazioneSelezionato == TipoPrezzoLavorazione.Nessuno)
            {
                DefaultValoreUnitarioLavorazione(mTipoDefValUnitLav3);
            }

            if (mApplicaPromozioni)
            {
                ApplicaPromozione(true);
            }
        }

        /// <summary>
        /// Lavorazione discount chain with three slots. No matrix step is applied here.
        /// </summary>
        private void ImpostaScontoLavorazione()
        {
            if (mApplicaPromozioni)
            {
                LeggePromozione(false);
            }

            if (mEntityInstance.TipoScontoLavorazioneSelezionato == TipoScontoLavorazione.Nessuno)
            {
                DefaultScontoLavorazione(mTipoDefScontoLav1);
            }

            if (mEntityInstance.TipoScontoLavorazioneSelezionato == TipoScontoLavorazione.Nessuno)
            {
                DefaultScontoLavorazione(mTipoDefScontoLav2);
            }

            if (mEntityInstance.TipoScontoLavorazioneSelezionato == TipoScontoLavorazione.Nessuno)
            {
                DefaultScontoLavorazione(mTipoDefScontoLav3);
            }

            if (mApplicaPromozioni)
            {
                ApplicaPromozione(false);
            }
        }

        /// <summary>
        /// Looks up the discounts assigned to this counterpart for the product's discount category
        /// and stores them in the matrix fields of Dettaglio. They become the line's discounts,
        /// marked as matrix, only when nothing has won yet. Returns whether a row matched.
        /// </summary>
        private bool LeggeScontoClienteCategoriaArticolo()
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters par = new DataParameters();

            // If InitDefault left no category, it is taken from the product's supplier or customer
            // category. Asset and cost lines use an empty category.
            if (string.IsNullOrWhiteSpace(mCategoriaScontoProdotto))
            {
                if (mParametri.TipoRiga != TipoRigaDocumento.Cespite && mParametri.TipoRiga != TipoRigaDocumento.Costo)
                {
                    mCategoriaScontoProdotto = mParametri.TipoAnagrafica == TipoAnagrafica.Fornitore ? ((ProdottiOperativi) mProdottiOperativi).CategoriaScontoArticoloFornitore : ((ProdottiOperativi) mProdottiOperativi).CategoriaScontoArticoloCliente;
                }
                else
                {
                    mCategoriaScontoProdotto = string.Empty;
                }
            }

            par.Add(new DataParameter("@idAnagrafica", DataType.Int, mParametri.IdAnagrafica));
            par.Add(new DataParameter("@codCatScontoArticolo", DataType.String, mCategoriaScontoProdotto));
            sql.Append("SELECT TipoSconto1, TipoSconto2, TipoSconto3, TipoSconto4, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore ");
            sql.Append("FROM STDScontiClientiCategorie ");
            sql.Append("INNER JOIN STDCategorieSconti ON STDScontiClientiCategorie.CodCatSconto = STDCategorieSconti.CodCatSconto ");
            sql.Append("WHERE IDAnagrafica = @idAnagrafica AND ");
            sql.Append("CodCatScontoArt = @codCatScontoArticolo ");

            DataTable datatableScontoClienteCategoriaArt = new DataTable();
            // Only the first matching row is used, even if the join returns several.
            db.ExecuteRead(datatableScontoClienteCategoriaArt, sql.ToString(), par);
            if (datatableScontoClienteCategoriaArt.Rows.Count > 0)
            {
                DataRow row = datatableScontoClienteCategoriaArt.Rows[0];
                mEntityInstance.Dettaglio.MatriceSconto1 = row.GetField<decimal>("PercSconto1");
                mEntityInstance.Dettaglio.MatriceSconto2 = row.GetField<decimal>("PercSconto2");
                mEntityInstance.Dettaglio.MatriceSconto3 = row.GetField<decimal>("PercSconto3");
                mEntityInstance.Dettaglio.MatriceSconto4 = row.GetField<decimal>("PercSconto4");
                mEntityInstance.Dettaglio.MatriceScontoAValore = row.GetField<decimal>("ScontoAValore");
                if (mEntityInstance.TipoScontoSelezionato == TipoScontoProdotto.Nessuno)
                {
                    mEntityInstance.TipoScontoSelezionato = TipoScontoProdotto.MatriceSconti;
                    mEntityInstance.Sconto1 = mEntityInstance.Dettaglio.MatriceSconto1;
                    mEntityInstance.Sconto2 = mEntityInstance.Dettaglio.MatriceSconto2;
                    mEntityInstance.Sconto3 = mEntityInstance.Dettaglio.MatriceSconto3;
                    mEntityInstance.Sconto4 = mEntityInstance.Dettaglio.MatriceSconto4;
                    mEntityInstance.ScontoAValore = mEntityInstance.Dettaglio.MatriceScontoAValore;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the price-list row for the product, list, counterpart, date, unit, quantity, VAT
        /// mode, currency, promotion and unit factor, and copies it into Dettaglio. Returns true
        /// when a usable price was obtained; markup lists succeed only if a purchase price was
        /// found. With no row, the amount and the four percentages are zeroed and false is
        /// returned.
        /// </summary>
        protected virtual bool LeggeListino()
        {
            mListinoLetto = true;
            bool leggeOk = false;

            // A promotion found earlier is passed on only if the line quantity reaches its total
            // quantity. For example, a promotion with total quantity 3 on a line of 2 is dropped,
            // and id 0 is sent.
            int idPromozione = mEntityInstance.Dettaglio.IdPromozione;
            if (idPromozione != 0)
            {
                if (mEntityInstance.Dettaglio.PromozioneQuantitaTotale > mParametri.Quantita)
                {
                    idPromozione = 0;
                }
            }

            if (mListinoDataLayer == null)
            {
                mListinoDataLayer = CreateDataLayer<UtilityListinoDataLayer>("UtilityListinoDataLayer");
            }

            DataRow rigaListino = mListinoDataLayer.DeterminaListino(mParametri.Prodotto, mParametri.IdListino, mParametri.TipoListino, mParametri.TipoAnagrafica, mParametri.IdAnagrafica, mParametri.DataListino, mParametri.UnitaMisura, mParametri.Quantita, mParametri.ValoreUnitarioIvato, mParametri.Divisa, idPromozione, mFattoreConversione);

            if (rigaListino != null)
            {
                // Markup price types compute the amount from a supplier's purchase list. Other
                // types take the row's unit value directly. The discounts and list details below
                // are copied in both cases.
                if (rigaListino.GetField<TipoPrezzoListino>("TipoPrezzo") == TipoPrezzoListino.Ricarico || rigaListino.GetField<TipoPrezzoListino>("TipoPrezzo") == TipoPrezzoListino.RicaricoPercentuale)
                {
                    if (LeggeListinoARicarico(rigaListino))
                        leggeOk = true;
                }
                else
                {
                    mEntityInstance.Dettaglio.ListinoImporto = rigaListino.GetField<decimal>("ValoreUnitario");
                    leggeOk = true;
                }
                mEntityInstance.Dettaglio.ListinoSconto1 = rigaListino.GetField<decimal>("PercentualeSconto1");
                mEntityInstance.Dettaglio.ListinoSconto2 = rigaListino.GetField<decimal>("PercentualeSconto2");
                mEntityInstance.Dettaglio.ListinoSconto3 = rigaListino.GetField<decimal>("PercentualeSconto3");
                mEntityInstance.Dettaglio.ListinoSconto4 = rigaListino.GetField<decimal>("PercentualeSconto4");
                mEntityInstance.Dettaglio.ListinoImportoSconto = rigaListino.GetField<decimal>("ImportoSconto");
                mEntityInstance.Dettaglio.IdListino = rigaListino.GetField<int>("IdListino");
                mEntityInstance.Dettaglio.TipoListino = rigaListino.GetField<TipoListino>("TipoListino");
                mEntityInstance.Dettaglio.TipoPrezzoListino = rigaListino.GetField<TipoPrezzoListino>("TipoPrezzo");
                mEntityInstance.Dettaglio.DescrizioneListino = rigaListino.GetField<string>("DescrizioneListino");
                mEntityInstance.Dettaglio.UtilizzaScalaQta = rigaListino.GetField<bool>("UtilizzaScalaQta");
                mEntityInstance.Dettaglio.UnitaMisura = rigaListino.GetField<string>("CodUnMis");

                // When the document currency differs from both the list's currency and the base
                // currency, the list's optional currency markup is added first and the amount is
                // then converted. A zero markup skips the addition but not the conversion.
                if (mParametri.Divisa != rigaListino.GetField<string>("CodDivisa")
                    && mParametri.Divisa != CurrentUserContext.DivisaBase(UserContext.Current))
                {
                    if (rigaListino.GetField<decimal>("PercentualeRicaricoConversioneValuta") != 0)
                    {
                        mEntityInstance.Dettaglio.ListinoImporto += mParametri.CambioDocumento.ValutaDocumento.CalcolaPercentuale(mEntityInstance.Dettaglio.ListinoImporto, rigaListino.GetField<decimal>("PercentualeRicaricoConversioneValuta"));
                    }

                    mEntityInstance.Dettaglio.ListinoImporto = mParametri.CambioDocumento.Controvalore(mEntityInstance.Dettaglio.ListinoImporto);
                }

                return leggeOk;
            }

            // Only the amount and the four percentages are reset. The amount discount and the list
            // identity fields keep their earlier values.
            mEntityInstance.Dettaglio.ListinoImporto = 0;
            mEntityInstance.Dettaglio.ListinoSconto1 = 0;
            mEntityInstance.Dettaglio.ListinoSconto2 = 0;
            mEntityInstance.Dettaglio.ListinoSconto3 = 0;
            mEntityInstance.Dettaglio.ListinoSconto4 = 0;

            return false;
        }

        /// <summary>
        /// Builds a markup price in three steps. It picks a purchase supplier through up to three
        /// strategies, finds that supplier's purchase-list row, and applies up to four cascading
        /// markups. Without a supplier it returns false and leaves ListinoImporto untouched;
        /// without a purchase row it clears the amount and the purchase fields.
        /// </summary>
        private bool LeggeListinoARicarico(DataRow rigaListino)
        {
            if (mEntityInstance.TipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
            {
                DefaultFornitoreAcquisto(mTipoFornitoreAcquisto1);
            }

            if (mEntityInstance.TipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
            {
                DefaultFornitoreAcquisto(mTipoFornitoreAcquisto2);
            }

            if (mEntityInstance.TipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
            {
                DefaultFornitoreAcquisto(mTipoFornitoreAcquisto3);
            }

            // Without a supplier there is no purchase price to mark up, so the sales list counts
            // as unusable.
            if (mEntityInstance.TipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
            {
                return false;
            }

            // The supplier's name is stored for display. The purchase list is then looked up with
            // the supplier as counterpart and no promotion. It uses the list id and type set by
            // the minor-price strategy when that strategy chose the supplier.
            mEntityInstance.RagioneSocialeFornitoreAcquisto = AlbeTorCommon.GetAnagrafica(AlbeTor, mEntityInstance.IdFornitoreAcquisto).RagioneSociale;
            DataRow rigaListinoAcquisto = mListinoDataLayer.DeterminaListino(mParametri.Prodotto, mEntityInstance.IdListinoAcquisto, mEntityInstance.TipoListinoAcquisto, TipoAnagrafica.Fornitore, mEntityInstance.IdFornitoreAcquisto, mParametri.DataListino, mParametri.UnitaMisura, mParametri.Quantita, mParametri.ValoreUnitarioIvato, mParametri.Divisa, 0, mFattoreConversione);

            decimal prezzo = 0;
            decimal ricarico = 0;

            if (rigaListinoAcquisto != null)
            {
                // Plain Ricarico marks up the gross purchase price. The other markup type first
                // nets the price of the purchase discounts.
                if (rigaListino.GetField<TipoPrezzoListino>("TipoPrezzo") == TipoPrezzoListino.Ricarico)
                {
                    prezzo = rigaListinoAcquisto.GetField<decimal>("ValoreUnitario");
                }
                else
                {
                    prezzo = rigaListinoAcquisto.GetField<decimal>("ValoreUnitario");
                    // An amount discount replaces the percentages. Otherwise the percentages
                    // cascade, each applied to what remains. For example, 100 with 10 and 5
                    // percent gives 10, then 10 + 90 × 5 / 100 = 14.5, so the net price is 85.5.
                    if (rigaListinoAcquisto.GetField<decimal>("ImportoSconto") != 0)
                    {
                        prezzo -= rigaListinoAcquisto.GetField<decimal>("ImportoSconto");
                    }
                    else
                    {
                        decimal valoreSconto = 0;
                        valoreSconto = prezzo * rigaListinoAcquisto.GetField<decimal>("PercentualeSconto1") / 100;
                        valoreSconto = valoreSconto + (prezzo - valoreSconto) * rigaListinoAcquisto.GetField<decimal>("PercentualeSconto2") / 100;
                        valoreSconto = valoreSconto + (prezzo - valoreSconto) * rigaListinoAcquisto.GetField<decimal>("PercentualeSconto3") / 100;
                        valoreSconto = valoreSconto + (prezzo - valoreSconto) * rigaListinoAcquisto.GetField<decimal>("PercentualeSconto4") / 100;
                        prezzo = prezzo - valoreSconto;
                    }
                }

                // Markups also cascade, each applied to the price already marked up. For example,
                // 100 with 20 and 10 percent gives 20, then 20 + 120 × 10 / 100 = 32, so the
                // amount is 132. Only the markup is rounded, in base currency.
                ricarico = prezzo * rigaListino.GetField<decimal>("PercentualeRicarico1") / Convert.ToDecimal(100);
                ricarico = ricarico + (prezzo + ricarico) * rigaListino.GetField<decimal>("PercentualeRicarico2") / 100;
                ricarico = ricarico + (prezzo + ricarico) * rigaListino.GetField<decimal>("PercentualeRicarico3") / 100;
                ricarico = ricarico + (prezzo + ricarico) * rigaListino.GetField<decimal>("PercentualeRicarico4") / 100;

                ricarico = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(ricarico);

                mEntityInstance.Dettaglio.ListinoImporto = prezzo + ricarico;
                mEntityInstance.IdListinoAcquisto = rigaListinoAcquisto.GetField<int>("IdListino");
                mEntityInstance.TipoListinoAcquisto = rigaListinoAcquisto.GetField<TipoListino>("TipoListino");
                // The entity's price type is taken from the purchase row, not from the sales list.
                mEntityInstance.TipoPrezzoListino = rigaListinoAcquisto.GetField<TipoPrezzoListino>("TipoPrezzo");
                mEntityInstance.DescrizioneListinoAcquisto = rigaListinoAcquisto.GetField<string>("DescrizioneListino");
                mEntityInstance.UsaScalaQuantitaAcquisto = rigaListinoAcquisto.GetField<bool>("UtilizzaScalaQta");

                return true;
            }

            mEntityInstance.Dettaglio.ListinoImporto = 0;
            mEntityInstance.IdListinoAcquisto = 0;
            mEntityInstance.TipoListinoAcquisto = TipoListino.Nessuno;
            mEntityInstance.DescrizioneListinoAcquisto = string.Empty;
            mEntityInstance.UsaScalaQuantitaAcquisto = false;

            return false;
        }

        /// <summary>
        /// Adds the tax on the last price using the line's rate and rounds the sum in the document
        /// currency. A zero rate or an invalid document currency returns the price unchanged.
        /// </summary>
        private decimal CalcolaUltimoPrezzoIvato(decimal ultimoPrezzo)
        {
            if (mParametri.Aliquota != 0 && mParametri.CambioDocumento.ValutaDocumento.IsValid)
            {
                return mParametri.CambioDocumento.ValutaDocumento.ArrotondaValoreUnitario(ultimoPrezzo + mParametri.CambioDocumento.ValutaDocumento.CalcolaImpostaDaUltimoPrezzo(ultimoPrezzo, mParametri.Aliquota));
            }

            return ultimoPrezzo;
        }

        /// <summary>
        /// Finds the applicable promotion through a stored procedure and fills the promotion fields
        /// of Dettaglio. It runs once per provider; later calls return true without reading again.
        /// The procedure receives the date, counterpart, area, nation, list, product and the
        /// product's categories.
        /// </summary>
        private bool LeggePromozione(bool daValoreUnitario)
        {
            if (mPromozioneLetto)
            {
                return true;
            }

            mPromozioneLetto = true;
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable rigaPromrozione = new DataTable();

            parameters.Add(new DataParameter("@DataRiferimento", DataType.Date, mParametri.DataListino));
            // The Leads flag forces the counterpart type to Lead for this lookup only.
            parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, mParametri.Leads ? TipoAnagrafica.Lead : mParametri.TipoAnagrafica));
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, mParametri.IdAnagrafica));
            parameters.Add(new DataParameter("@CodCatAnagrafica", DataType.String, mParametri.Categoria));
            parameters.Add(new DataParameter("@CodArea", DataType.String, mArea));
            parameters.Add(new DataParameter("@CodNazione", DataType.String, mNazione));
            parameters.Add(new DataParameter("@IdListino", DataType.Int, mParametri.IdListino));
            parameters.Add(new DataParameter("@TipoListino", DataType.Int, mParametri.TipoListino));
            parameters.Add(new DataParameter("@CodArt", DataType.String, mParametri.Prodotto));
            parameters.Add(new DataParameter("@CodCatScontoArt", DataType.String, mCategoriaScontoProdotto));

            // Asset and cost lines have no statistic or commission category, so empty strings are
            // passed. The article-only attributes below are sent only for valid articles, and
            // empty strings otherwise.
            if (mParametri.TipoRiga != TipoRigaDocumento.Cespite && mParametri.TipoRiga != TipoRigaDocumento.Costo)
            {
                parameters.Add(new DataParameter("@CodCatStat", DataType.String, ((ProdottiOperativi) mProdottiOperativi).CategoriaStatistica));
                parameters.Add(new DataParameter("@CodCatProvvArt", DataType.String, ((ProdottiOperativi) mProdottiOperativi).CategoriaProvvigioni));
            }
            else
            {
                parameters.Add(new DataParameter("@CodCatStat", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@CodCatProvvArt", DataType.String, string.Empty));
            }

            if (mProdottiOperativi.TipoProdotto == TipoArticolo.Articolo && mProdottiOperativi.IsValid)
            {
                parameters.Add(new DataParameter("@CodCatMerc", DataType.String, ((ProdottiArticoli) mProdottiOperativi).CategoriaMerceologica));
                parameters.Add(new DataParameter("@CodClasse", DataType.String, ((ProdottiArticoli) mProdottiOperativi).Classe));
                parameters.Add(new DataParameter("@CodNatura", DataType.String, ((ProdottiArticoli) mProdottiOperativi).Natura));
                parameters.Add(new DataParameter("@CodReparto", DataType.String, ((ProdottiArticoli) mProdottiOperativi).Reparto));
                parameters.Add(new DataParameter("@CodFamiglia", DataType.String, ((ProdottiArticoli) mProdottiOperativi).Famiglia));
                parameters.Add(new DataParameter("@CodMarca", DataType.String, ((ProdottiArticoli) mProdottiOperativi).Marca));
                parameters.Add(new DataParameter("@CodModello", DataType.String, ((ProdottiArticoli) mProdottiOperativi).Modello));
                parameters.Add(new DataParameter("@CodCategoriaVal", DataType.String, ((ProdottiArticoli) mProdottiOperativi).CategoriaValorizzazione));
            }
            else
            {
                parameters.Add(new DataParameter("@CodCatMerc", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@CodClasse", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@CodNatura", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@CodReparto", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@CodFamiglia", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@CodMarca", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@CodModello", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@CodCategoriaVal", DataType.String, string.Empty));
            }

            // Only the first returned row is used.
            db.ExecuteStoredProc(rigaPromrozione, "STDDeterminaPromozione", parameters);
            if (rigaPromrozione.Rows.Count != 0)
            {
                DataRow row = rigaPromrozione.Rows[0];

                ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

                // In warehouse documents a discount-type promotion is not applied unless the
                // company enables it. The promotion values are cleared, a warning is attached, and
                // true is returned without storing the promotion id, so ApplicaPromozione then
                // does nothing.
                if (mParametri.TipoFamiglia == TipoFamigliaDocumento.Magazzino
                    && row.GetField<TipoPromozione>("TipoPromozione") == TipoPromozione.Sconto
                    && !parametriAzienda.PromozioniScontoMerce)
                {
                    mEntityInstance.Dettaglio.PromozioneImporto = 0;
                    mEntityInstance.Dettaglio.PromozioneSconto1 = 0;
                    mEntityInstance.Dettaglio.PromozioneSconto2 = 0;
                    mEntityInstance.Dettaglio.PromozioneSconto3 = 0;
                    mEntityInstance.Dettaglio.PromozioneSconto4 = 0;
                    mEntityInstance.Dettaglio.PromozioneScontoAValore = 0;

                    if (mParametri.TipoDocumento == TipologiaDocumento.Scontrini)
                    {
                        mEntityInstance.Message = new MessageItem("E' stata rilevata una promozione 3x2 valida non a sconto merce che non è possibile gestire in automatico negli scontrini", -1, MessageType.Warning);
                    }
                    else
                    {
                        mEntityInstance.Message = new MessageItem("E' stata rilevata una promozione 3x2 valida non a sconto merce che non è possibile gestire in automatico nei movimenti di magazzino", -1, MessageType.Warning);
                    }
                    return true;
                }

                // The promotion price is scaled to the line's unit. For example, 1.50 per piece
                // with factor 6 gives 9.00 after rounding in base currency.
                if (mFattoreConversione != 1M)
                {
                    mEntityInstance.Dettaglio.PromozioneImporto = mParametri.CambioDocumento.ValutaBase.ArrotondaValoreUnitario(row.GetField<decimal>("ValoreUnitario") * mFattoreConversione);
                }
                else
                {
                    mEntityInstance.Dettaglio.PromozioneImporto = row.GetField<decimal>("ValoreUnitario");
                }

                // Only as many percentages as the document supports are copied. With NumeroSconti
                // set to 2, the third and fourth keep their previous values.
                if (mParametri.NumeroSconti >= 1)
                {
                    mEntityInstance.Dettaglio.PromozioneSconto1 = row.GetField<decimal>("PercentualeSconto1");
                }
                if (mParametri.NumeroSconti >= 2)
                {
                    mEntityInstance.Dettaglio.PromozioneSconto2 = row.GetField<decimal>("PercentualeSconto2");
                }
                if (mParametri.NumeroSconti >= 3)
                {
                    mEntityInstance.Dettaglio.PromozioneSconto3 = row.GetField<decimal>("PercentualeSconto3");
                }
                if (mParametri.NumeroSconti >= 4)
                {
                    mEntityInstance.Dettaglio.PromozioneSconto4 = row.GetField<decimal>("PercentualeSconto4");
                }

                mEntityInstance.Dettaglio.PromozioneScontoAValore = row.GetField<decimal>("ImportoSconto");
                mEntityInstance.Dettaglio.IdPromozione = row.GetField<int>("IdPromozione");
                mEntityInstance.Dettaglio.TipoPromozione = row.GetField<TipoPromozione>("TipoPromozione");
                mEntityInstance.Dettaglio.PromozioneDescrizione = row.GetField<string>("Descrizione");
                mEntityInstance.Dettaglio.PromozioneQuantitaTotale = row.GetField<decimal>("QtaTotale");
                mEntityInstance.Dettaglio.PromozioneQuantitaPagata = row.GetField<decimal>("QtaPagata");
                // The free quantity is the total minus the paid quantity; for example, 3 − 2 = 1.
                mEntityInstance.Dettaglio.PromozioneQuantitaOmaggio = mEntityInstance.Dettaglio.PromozioneQuantitaTotale - mEntityInstance.Dettaglio.PromozioneQuantitaPagata;

                return true;
            }

            // When no promotion is found, the amount and percentages are zeroed, while the amount
            // discount, id and type stay as they were.
            mEntityInstance.Dettaglio.PromozioneImporto = 0;
            mEntityInstance.Dettaglio.PromozioneSconto1 = 0;
            mEntityInstance.Dettaglio.PromozioneSconto2 = 0;
            mEntityInstance.Dettaglio.PromozioneSconto3 = 0;
            mEntityInstance.Dettaglio.PromozioneSconto4 = 0;

            return false;
        }

        /// <summary>
        /// Runs one supplier strategy. Nessuno and any other value do nothing, leaving the next
        /// slot to try.
        /// </summary>
        private void DefaultFornitoreAcquisto(TipoFornitoreAcquisto tipoFornitoreAcquisto)
        {
            switch (tipoFornitoreAcquisto)
            {
                case TipoFornitoreAcquisto.Preferenziale:
                    LeggeFornitorePreferenziale();
                    break;
                case TipoFornitoreAcquisto.Ultimo:
                    LeggeFornitoreUltimo();
                    break;
                case TipoFornitoreAcquisto.MinorPrezzo:
                    LeggeFornitoreMinorPrezzo();
                    break;
            }
        }

        /// <summary>
        /// Takes the product's preferred supplier when it is set (non-zero) and no strategy has
        /// chosen yet. Asset and cost lines are skipped.
        /// </summary>
        private void LeggeFornitorePreferenziale()
        {
            if (mParametri.TipoRiga != TipoRigaDocumento.Cespite && mParametri.TipoRiga != TipoRigaDocumento.Costo &&
                mEntityInstance.TipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
            {
                if (((ProdottiOperativi)mProdottiOperativi).FornitorePreferenziale != 0)
                {
                    mEntityInstance.TipoFornitoreAcquistoSelezionato = TipoFornitoreAcquisto.Preferenziale;
                    mEntityInstance.IdFornitoreAcquisto = ((ProdottiOperativi)mProdottiOperativi).FornitorePreferenziale;
                }
            }
        }

        /// <summary>
        /// Same as the preferred-supplier strategy, but using the product's last supplier.
        /// </summary>
        private void LeggeFornitoreUltimo()
        {
            if (mParametri.TipoRiga != TipoRigaDocumento.Cespite && mParametri.TipoRiga != TipoRigaDocumento.Costo &&
                mEntityInstance.TipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
            {
                if (((ProdottiOperativi)mProdottiOperativi).FornitoreUltimo != 0)
                {
                    mEntityInstance.TipoFornitoreAcquistoSelezionato = TipoFornitoreAcquisto.Ultimo;
                    mEntityInstance.IdFornitoreAcquisto = ((ProdottiOperativi)mProdottiOperativi).FornitoreUltimo;
                }
            }
        }

        /// <summary>
        /// Asks the list data layer for the supplier with the lowest price under the line's
        /// conditions. It also records that supplier's list id and type, which
        /// LeggeListinoARicarico then uses for the purchase lookup.
        /// </summary>
        private void LeggeFornitoreMinorPrezzo()
        {
            if (mEntityInstance.TipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
            {
                DataRow rigaFornitore = mListinoDataLayer.FornitoreMinorPrezzo(mParametri.Prodotto, mParametri.IdListino, mParametri.TipoListino, mParametri.TipoAnagrafica, mParametri.IdAnagrafica, mParametri.DataListino, mParametri.UnitaMisura, mParametri.Quantita, mParametri.ValoreUnitarioIvato, mParametri.Divisa, 0, mFattoreConversione);
                if (rigaFornitore != null)
                {
                    mEntityInstance.TipoFornitoreAcquistoSelezionato = TipoFornitoreAcquisto.MinorPrezzo;
                    mEntityInstance.IdFornitoreAcquisto = rigaFornitore.GetField<int>("IdAnagrafica");
                    mEntityInstance.IdListinoAcquisto = rigaFornitore.GetField<int>("IdListino");
                    mEntityInstance.TipoListinoAcquisto = rigaFornitore.GetField<TipoListino>("TipoListino");
                }
            }
        }

        /// <summary>
        /// Overrides the chosen values with a price-type promotion that was found. With
        /// daValoreUnitario set, it replaces the price when the promotion amount is non-zero.
        /// Otherwise each discount is replaced separately when it is non-zero or zero discounts are
        /// significant. Any override marks the entity valid but leaves the selected type unchanged.
        /// </summary>
        private void ApplicaPromozione(bool daValoreUnitario)
        {
            if (mEntityInstance.Dettaglio.TipoPromozione == TipoPromozione.Prezzo && mEntityInstance.Dettaglio.IdPromozione != 0)
            {
                if (daValoreUnitario)
                {
                    if (mEntityInstance.Dettaglio.PromozioneImporto != 0)
                    {
                        mEntityInstance.ValoreUnitario = mEntityInstance.Dettaglio.PromozioneImporto;
                        mEntityInstance.IsValid = true;
                    }
                }
                else
                {
                    // Each field is checked on its own. For example, a promotion of 0, 10 with
                    // zero not significant keeps the chosen first discount and replaces only the
                    // second.
                    if (mEntityInstance.Dettaglio.PromozioneSconto1 != 0 || mScontoZeroSignificativo)
                    {
                        mEntityInstance.Sconto1 = mEntityInstance.Dettaglio.PromozioneSconto1;
                        mEntityInstance.IsValid = true;
                    }
                    if (mEntityInstance.Dettaglio.PromozioneSconto2 != 0 || mScontoZeroSignificativo)
                    {
                        mEntityInstance.Sconto2 = mEntityInstance.Dettaglio.PromozioneSconto2;
                        mEntityInstance.IsValid = true;
                    }
                    if (mEntityInstance.Dettaglio.PromozioneSconto3 != 0 || mScontoZeroSignificativo)
                    {
                        mEntityInstance.Sconto3 = mEntityInstance.Dettaglio.PromozioneSconto3;
                        mEntityInstance.IsValid = true;
                    }
                    if (mEntityInstance.Dettaglio.PromozioneSconto4 != 0 || mScontoZeroSignificativo)
                    {
                        mEntityInstance.Sconto4 = mEntityInstance.Dettaglio.PromozioneSconto4;
                        mEntityInstance.IsValid = true;
                    }
                    if (mEntityInstance.Dettaglio.PromozioneScontoAValore != 0 || mScontoZeroSignificativo)
                    {
                        mEntityInstance.ScontoAValore = mEntityInstance.Dettaglio.PromozioneScontoAValore;
                        mEntityInstance.IsValid = true;
                    }
                }
            }
        }

        /// <summary>
        /// Combines the matrix values with the chosen discounts field by field. A Valore action
        /// replaces the discount and any other action adds to it; for example, a chosen 10 with an
        /// additive 5 gives 15. The selected discount type then becomes MatriceSconti.
        /// </summary>
        private void ApplicaMatrice()
        {
            if (mEntityInstance.Dettaglio.MatriceTipoAzioneSconto1 == TipoAzioneSconto.Valore)
            {
                mEntityInstance.Sconto1 = mEntityInstance.Dettaglio.MatriceSconto1;
            }
            else
            {
                mEntityInstance.Sconto1 += mEntityInstance.Dettaglio.MatriceSconto1;
            }
            if (mEntityInstance.Dettaglio.MatriceTipoAzioneSconto2 == TipoAzioneSconto.Valore)
            {
                mEntityInstance.Sconto2 = mEntityInstance.Dettaglio.MatriceSconto2;
            }
            else
            {
                mEntityInstance.Sconto2 += mEntityInstance.Dettaglio.MatriceSconto2;
            }
            if (mEntityInstance.Dettaglio.MatriceTipoAzioneSconto3 == TipoAzioneSconto.Valore)
            {
                mEntityInstance.Sconto3 = mEntityInstance.Dettaglio.MatriceSconto3;
            }
            else
            {
                mEntityInstance.Sconto3 += mEntityInstance.Dettaglio.MatriceSconto3;
            }
            if (mEntityInstance.Dettaglio.MatriceTipoAzioneSconto4 == TipoAzioneSconto.Valore)
            {
                mEntityInstance.Sconto4 = mEntityInstance.Dettaglio.MatriceSconto4;
            }
            else
            {
                mEntityInstance.Sconto4 += mEntityInstance.Dettaglio.MatriceSconto4;
            }
            if (mEntityInstance.Dettaglio.MatriceTipoAzioneScontoAValore == TipoAzioneSconto.Valore)
            {
                mEntityInstance.ScontoAValore = mEntityInstance.Dettaglio.MatriceScontoAValore;
            }
            else
            {
                mEntityInstance.ScontoAValore += mEntityInstance.Dettaglio.MatriceScontoAValore;
            }
            mEntityInstance.TipoScontoSelezionato = TipoScontoProdotto.MatriceSconti;
        }
    }
}
