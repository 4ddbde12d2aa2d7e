/*
 * Builds one document row result in mEntityInstance from the caller's row parameters and the
 * product already held in mProdottiOperativi. The row is first checked against its declared row
 * type and is rejected with a warning on a mismatch. Company parameters, the registry, document
 * properties and a stock data layer are loaded into fields on first need and reused by later rows
 * of the same provider. The rest fills VAT, quantity and base quantity, descriptions, causals and
 * stores, prices through ImpostaPrezzi, accounting and cost-centre defaults, deferrals and
 * Intrastat. Note rows with no valid product get only text and closing flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.Analitica;
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Vendite;
using Pellarex.Magazzino;
using Pellarex.DistintaBase;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Qualita;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;
using static Pellarex.Common.UtilityGestionale;

namespace Pellarex.Operativi
{
    public partial class RigaDocumentoResultDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Fills mEntityInstance from the caller's row parameters and the product in
        /// mProdottiOperativi. Registry, parameters, properties and data layers are cached in
        /// fields and reused on later calls. RestSource "calcolatotali" marks a totals-only pass
        /// that skips most lookups.
        /// </summary>
        protected virtual void FillRigaDocumentoResult()
        {
            long startItemTime = Logger.StartTime(null, mItemName);
            // When the product is not valid, only a Nota row is filled, and any other row type
            // falls to the last branch, which marks the row invalid. A valid product also lets a
            // Nota row into this branch, because the validation switch below has no Nota case and
            // leaves such a row as it was.
            if (mProdottiOperativi.IsValid)
            {
                long startTimeProdotto = Logger.StartTime("*** Edi Prodotti ***");
                // anagraficaType is used later to pick the registry kind. The four product locals
                // hold only the validation lookups and are not read after the switch, which reads
                // the product through mProdottiOperativi instead.
                TipoAnagraficaOperativa anagraficaType;
                ProdottiArticoli edizArticoli;
                ProdottiCosti edizCosto;
                ProdottiServizi edizServizi;
                ProdottiLavorazioni edizLavorazioni;
                // TipoRiga is read from mEntityInstance, so it must already be set when this
                // method runs. Each branch can only clear IsValid and never sets it back to true,
                // and a row type with no case here skips validation entirely.
                switch (mEntityInstance.TipoRiga)
                {
                    case TipoRigaDocumento.Articolo:
                    case TipoRigaDocumento.Bundle:
                    case TipoRigaDocumento.Rimanenza:
                    case TipoRigaDocumento.Produzione:
                        // The code is looked up again by the caller's Articolo instead of reusing
                        // mProdottiOperativi, and Bundle, Rimanenza and Produzione rows all
                        // require the product type Articolo. For example, a Produzione row whose
                        // code belongs to a service fails the type test and is rejected.
                        edizArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo);
                        // A row is accepted only if its code exists and the product type matches
                        // the row type. The switch only marks the row invalid, and the check after
                        // the timer stops turns that into a warning and an early return.
                        if (!edizArticoli.IsValid || edizArticoli.TipoProdotto != TipoArticolo.Articolo)
                        {
                            mEntityInstance.IsValid = false;
                        }
                        // The stock flag comes from the product already held in
                        // mProdottiOperativi, not from the lookup just made. The Articolo, Bundle
                        // and Rimanenza branch below sets it again.
                        mEntityInstance.IsRigaDiMagazzino = !((ProdottiArticoli)mProdottiOperativi).NoMagazzino;
                        break;

                    case TipoRigaDocumento.Costo:
                        // A cost row must resolve to a product of type Costo. A code that does not
                        // exist, or that belongs to another product type, rejects the row, and no
                        // stock flag is set for cost rows here, unlike the article rows above.
                        edizCosto = AlbeTorCommon.GetProdottiCosti(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo);
                        if (!edizCosto.IsValid || edizCosto.TipoProdotto != TipoArticolo.Costo)
                        {
                            mEntityInstance.IsValid = false;
                        }
                        break;

                    case TipoRigaDocumento.Servizio:
                        // A service row with a blank code skips the type check and stays valid.
                        if (!string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Articolo))
                        {
                            // For a non-blank code the product must exist and be of type Servizio,
                            // otherwise the row is rejected in the same way as the other row
                            // types.
                            edizServizi = AlbeTorCommon.GetProdottiServizi(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo);
                            if (!edizServizi.IsValid || edizServizi.TipoProdotto != TipoArticolo.Servizio)
                            {
                                mEntityInstance.IsValid = false;
                            }
                        }
                        break;

                    case TipoRigaDocumento.Lavorazione:
                        // Processing rows require a product of type Lavorazione under the caller's
                        // code. Their stock flag is not set here, but it is forced to false in the
                        // per-type switch further down.
                        edizLavorazioni = AlbeTorCommon.GetProdottiLavorazioni(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo);
                        if (!edizLavorazioni.IsValid || edizLavorazioni.TipoProdotto != TipoArticolo.Lavorazione)
                        {
                            mEntityInstance.IsValid = false;
                        }
                        break;

                    case TipoRigaDocumento.Cespite:
                        // Asset rows are looked up in the asset registry and need only a valid
                        // record; no product type is compared for them.
                        if (!Cespiti.AlbeTorCespiti.GetAnagraficaCespiti(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo).IsValid)
                        {
                            mEntityInstance.IsValid = false;
                        }
                        break;
                }

                // The product timer is stopped before the validity test, so it is closed on both
                // the rejected path and the accepted path.
                Logger.StopTime(startTimeProdotto);

                if (!mEntityInstance.IsValid)
                {
                    // The warning carries the caller's code and the enum name of the row type as
                    // its two arguments. Returning here leaves every other field unfilled,
                    // including Articolo, and none of the parameter caches or lookups below run
                    // for this row.
                    mEntityInstance.MessaggiErroreImportazione.Add(new MessageItem("Il prodotto {0} non corrisponde al tipo {1} come indicato",
                        -1, MessageType.Warning, mRigaDocumentoOperativoParamEntity.Articolo, mEntityInstance.TipoRiga.ToString()));
                    return;
                }

                // With RestSource "calcolatotali", the contract and CRM lookups are skipped.
                // mCondizioneGeneraleFornitura and mParametriCRM then keep whatever they already
                // held, and the pricing branches below decide on that value. Without the CRM
                // licence the contract is never loaded here, while the CRM parameters still are.
                if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
                {
                    long startCondizioneFornitura = Logger.StartTime("*** GetCondizioneGeneraleFornitura ***");
                    // Only intervention reports with a supply code reach these lookups. For any
                    // other document the two fields keep what they held, so a contract loaded for
                    // an earlier row of this provider still applies to later rows and still drives
                    // the free-row decisions in the pricing branches.
                    if (!string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.CodFornitura) &&
                        mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.RapportoIntervento)
                    {
                        if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
                        {
                            mCondizioneGeneraleFornitura = AlbeTorCommon.GetCondizioneGeneraleFornitura(AlbeTor, mRigaDocumentoOperativoParamEntity.CodFornitura);
                        }
                        // mParametriCRM is loaded whatever the licence, and it is read later only
                        // in the service pricing branch, which runs when a supply contract is
                        // present.
                        mParametriCRM = AlbeTorCommon.GetParametriCRM(AlbeTor);
                    }
                    Logger.StopTime(startCondizioneFornitura);
                }

                long startParametriAzienda = Logger.StartTime("*** GetParametriAziendaMagazzino ***");
                // Loaded once and reused for later rows handled by this provider.
                if (mParametriAziendaMagazzino == null)
                {
                    mParametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
                }
                Logger.StopTime(startParametriAzienda);

                long startParametriAziendaConti = Logger.StartTime("*** GetParametriAziendaVendite/Acquisti ***");
                // The account parameters are chosen by the family of the first row that reaches
                // here and are then cached. The casts to ParametriAziendaAcquisti further down
                // rely on this object being the purchase type whenever the family is Acquisti. The
                // discount-on-free-goods and zero-quantity flags are read only on this first load.
                if (mParametriAziendaConti == null)
                {
                    // Only CicloAttivo selects the sales parameters. Every other family, including
                    // CicloPassivo, gets the purchase set together with its own purchase-side
                    // flags.
                    if (mRigaDocumentoOperativoParamEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                    {
                        mParametriAziendaConti = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

                        mNoScontoSuOmaggio = ((ParametriAziendaVendite)mParametriAziendaConti).NoScontoSuOmaggio;
                        // mNuovaRigaAZero is read below to decide whether a row sent with quantity
                        // zero stays at zero or takes a default quantity.
                        mNuovaRigaAZero = ((ParametriAziendaVendite)mParametriAziendaConti).NuovaRigaQtaZeroVendite;
                    }
                    else
                    {
                        mParametriAziendaConti = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
                        mNoScontoSuOmaggio = ((ParametriAziendaAcquisti)mParametriAziendaConti).NoScontoSuOmaggioAcquisti;
                        mNuovaRigaAZero = ((ParametriAziendaAcquisti)mParametriAziendaConti).NuovaRigaQtaZeroAcquisti;
                    }
                }
                Logger.StopTime(startParametriAziendaConti);

                //Tipo Anagrafica
                anagraficaType = TipoAnagraficaOperativa.Cliente;
                if (mRigaDocumentoOperativoParamEntity.TipoAnagrafica == TipoAnagrafica.Lead)
                {
                    anagraficaType = TipoAnagraficaOperativa.Leads;
                }
                if (mRigaDocumentoOperativoParamEntity.TipoAnagrafica == TipoAnagrafica.Fornitore)
                {
                    anagraficaType = TipoAnagraficaOperativa.Fornitore;
                }

                long startAnagraficaOperativa = Logger.StartTime("*** Anagrafica Operativa");
                // The registry is cached, so later rows reuse the one loaded for the first row's
                // IdAnagrafica.
                if (mAnagrafica == null)
                {
                    // anagraficaType matters only for this first load, and later rows reuse
                    // mAnagrafica even when their own TipoAnagrafica or IdAnagrafica differ. The
                    // supplier and customer casts further down, and the analytics defaults, all
                    // read this cached object.
                    mAnagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, anagraficaType, mRigaDocumentoOperativoParamEntity.IdAnagrafica);
                }
                Logger.StopTime(startAnagraficaOperativa);

                // The code is copied only after validation has passed, so a rejected row never
                // gets Articolo from this method.
                mEntityInstance.Articolo = mRigaDocumentoOperativoParamEntity.Articolo;

                // A Cespite product is not a ProdottiOperativi, and the analytics defaults treat it as
                // ProdottiCespiti. That is why every cast to ProdottiOperativi below is guarded by
                // a Cespite check.
                if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Cespite)
                {
                    // TipoArticoloProduzione is left unset for asset rows, and the revision logic
                    // further down reads the production type from the product itself rather than
                    // from this field.
                    mEntityInstance.TipoArticoloProduzione = ((ProdottiOperativi)mProdottiOperativi).TipoArticoloProduzione;
                }

                if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
                {
                    // The bill-of-materials lookup runs only for these row types under the
                    // DistintaBase licence. Otherwise TipoDistinta stays None and IsDistinaBase
                    // stays false, which the revision logic below reads.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase) && (mEntityInstance.TipoRiga == TipoRigaDocumento.Produzione || mEntityInstance.TipoRiga == TipoRigaDocumento.Articolo
                        || mEntityInstance.TipoRiga == TipoRigaDocumento.Rimanenza || mEntityInstance.TipoRiga == TipoRigaDocumento.Bundle ||
                        mEntityInstance.TipoRiga == TipoRigaDocumento.Servizio))
                    {
                        long startDettaglioDistinta = Logger.StartTime("*** DAL DistintaBase ***");
                        // A new DistintaBaseDataLayer is created for every qualifying row, unlike
                        // the stock data layer, which is created once and kept in
                        // mArticoloMagazzinoDAL.
                        DistintaBaseDataLayer dal = CreateDataLayer<DistintaBaseDataLayer>("DistintaBaseDataLayer");
                        bool distintaBase = false;
                        TipoDistintaBase tipoDistinta = TipoDistintaBase.Nessuno;
                        // IsDistintaBase returns both results through ref arguments, so the
                        // starting values false and Nessuno are what the entity gets if the call
                        // leaves them unchanged. Service rows are included in this check, while
                        // cost, processing and asset rows are not.
                        dal.IsDistintaBase(mRigaDocumentoOperativoParamEntity.Articolo, ref distintaBase, ref tipoDistinta);
                        mEntityInstance.IsDistinaBase = distintaBase;
                        mEntityInstance.TipoDistinta = tipoDistinta;
                        Logger.StopTime(startDettaglioDistinta);
                    }
                }

                // Everything inside this block relies on the product's concrete class matching the
                // row type, because the casts to ProdottiArticoli, ProdottiServizi and
                // ProdottiLavorazioni are chosen by TipoRiga alone.
                if (mProdottiOperativi.IsValid)
                {
                    //IVA
                    if (!string.IsNullOrEmpty(mRigaDocumentoOperativoParamEntity.Iva))
                    {
                        // Only null or empty counts as missing, so a whitespace-only VAT code from
                        // the caller is copied as given instead of being looked up.
                        mEntityInstance.Iva = mRigaDocumentoOperativoParamEntity.Iva;
                    }
                    else
                    {
                        long startIva = Logger.StartTime("*** GetCodiceIva ***");
                        // For ChiusuraVendite with no caller code the VAT code is not set at all;
                        // every other document asks GetCodiceIva for it.
                        if (mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.ChiusuraVendite)
                        {
                            mEntityInstance.Iva = GetCodiceIva();
                        }
                        Logger.StopTime(startIva);
                    }

                    //QUANTITA, non metto minima perchè in GUI non va messo il minimo se quantità zero es omaggi
                    if (mRigaDocumentoOperativoParamEntity.Quantita != 0)
                    {
                        // Any non-zero value, negative ones included, is copied as given; only
                        // exactly zero reaches the defaults below.
                        mEntityInstance.Quantita = mRigaDocumentoOperativoParamEntity.Quantita;
                    }
                    else
                    {
                        // With zero quantity, mNuovaRigaAZero keeps the row at 0. Otherwise quotes
                        // and orders take the minimum orderable quantity for this item and
                        // registry, and every other document takes 1.
                        if (mNuovaRigaAZero)
                        {
                            mEntityInstance.Quantita = 0;
                        }
                        else
                        {
                            if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.Preventivo ||
                                mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente ||
                                mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore ||
                                mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.PreventivoAcquisto)
                            {
                                Logger.StartTime("*** Quantità Minima ***");
                                // The minimum is looked up by the caller's article, registry id
                                // and registry type, not from the cached mAnagrafica. For example,
                                // a zero-quantity order line for an item whose minimum is 5 starts
                                // at 5 when mNuovaRigaAZero is false.
                                mEntityInstance.Quantita = GetQtaMinimaOrdinabile(mRigaDocumentoOperativoParamEntity.Articolo, mRigaDocumentoOperativoParamEntity.IdAnagrafica, mRigaDocumentoOperativoParamEntity.TipoAnagrafica);
                            }
                            else
                            {
                                // Documents outside the four quote and order types take 1, so a
                                // zero-quantity row there becomes a row of one unit.
                                mEntityInstance.Quantita = 1;
                            }
                        }
                    }

                    //GESTISCI MULTIPLI
                    if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.Preventivo ||
                        mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente ||
                        mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore ||
                        mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.PreventivoAcquisto)
                    {
                        // The multiples setting applies to the same four quote and order types as
                        // the minimum quantity. For other documents, and in the totals-only pass,
                        // GestisciMultipli is not set here.
                        if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
                        {
                            long startGestisciMultipli = Logger.StartTime("*** GetGestisciMultipli ***");
                            mEntityInstance.GestisciMultipli = GetGestisciMultipli(mRigaDocumentoOperativoParamEntity.Articolo, mRigaDocumentoOperativoParamEntity.IdAnagrafica, mRigaDocumentoOperativoParamEntity.TipoAnagrafica);
                            Logger.StopTime(startGestisciMultipli);
                        }
                    }

                    //DESCRIZIONE
                    if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Servizio && ((ProdottiServizi)mProdottiOperativi).ServizioNonCensito)
                    {
                        // An uncatalogued service keeps the caller's text even when it is blank
                        // and skips the product-line step. TipoRiga on the entity is written as
                        // Servizio because the test above read the caller's row type, not the
                        // entity's.
                        mEntityInstance.Descrizione = mRigaDocumentoOperativoParamEntity.Descrizione;
                        mEntityInstance.TipoRiga = TipoRigaDocumento.Servizio;
                    }
                    else
                    {
                        // A blank description falls back to the product's own description.
                        if (mRigaDocumentoOperativoParamEntity.Descrizione != null &&
                            !string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Descrizione))
                        {
                            mEntityInstance.Descrizione = mRigaDocumentoOperativoParamEntity.Descrizione;
                        }
                        else
                        {
                            mEntityInstance.Descrizione = mProdottiOperativi.Descrizione;
                        }

                        //LINEA DI PRODOTTO
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) &&
                            mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Cespite &&
                            (GetParametriAziendaAnalitica()).GestisciLineaProdotto)
                        {
                            // The product line is copied only when the Analitica licence is on,
                            // the row is not an asset and the analytics parameters enable product
                            // lines. Uncatalogued services never get it, since they take the other
                            // branch.
                            mEntityInstance.LineaProdotto = ((ProdottiOperativi)mProdottiOperativi).LineaProdotto;
                        }
                    }

                    if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Cespite)
                    {
                        // This must be copied before the conversion block, which reads it.
                        mEntityInstance.FattoreConversioneVariabile = ((ProdottiOperativi)mProdottiOperativi).FattoreConversioneVariabile;
                    }

                    //UNITA MISURA
                    if (string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.UnitaMisura))
                    {
                        // An asset row with no caller unit gets no unit here; its conversion
                        // factor is fixed at 1 further down whatever its unit holds.
                        if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Cespite)
                        {
                            // Customers and leads use the product's sales unit, while suppliers
                            // and any other registry type use its purchase unit.
                            if (mRigaDocumentoOperativoParamEntity.TipoAnagrafica == TipoAnagrafica.Cliente ||
                                mRigaDocumentoOperativoParamEntity.TipoAnagrafica == TipoAnagrafica.Lead)
                            {
                                mEntityInstance.UnitaMisura = ((ProdottiOperativi)mProdottiOperativi).UnitaMisuraVendita;
                            }
                            else
                            {
                                mEntityInstance.UnitaMisura = ((ProdottiOperativi)mProdottiOperativi).UnitaMisuraAcquisto;
                            }
                        }
                    }
                    else
                    {
                        // A caller unit is copied as given, for asset rows too, and is not
                        // compared with the units the product defines.
                        mEntityInstance.UnitaMisura = mRigaDocumentoOperativoParamEntity.UnitaMisura;
                    }
                    // The base unit is read from the product for every row type, and the
                    // conversion test below compares the row unit with the product's own base
                    // unit.
                    mEntityInstance.UnitaMisuraBase = mProdottiOperativi.UnitaMisuraBase;

                    //FATTORE CONVERSIONE
                    if (mEntityInstance.TipoRiga != TipoRigaDocumento.Cespite)
                    {
                        // A caller-supplied factor is used only when it is non-zero and the
                        // product allows a variable factor. Otherwise the factor is 1 for the base
                        // unit, or is looked up by article and unit. For example, Quantita 3 with
                        // factor 12 gives QuantitaBase 36 before ArrotondaQuantita rounds it.
                        // Quantita and UnitaMisura must already be final at this point.
                        if (mRigaDocumentoOperativoParamEntity.FattoreConversione != 0 &&
                            mEntityInstance.FattoreConversioneVariabile == true)
                        {
                            mEntityInstance.FattoreConversione = mRigaDocumentoOperativoParamEntity.FattoreConversione;
                            mEntityInstance.QuantitaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);
                        }
                        else
                        {
                            // The units are compared with string equality, which is ordinal and
                            // case-sensitive, so the codes must match exactly to take factor 1.
                            // For example, a row unit equal to the base unit gives factor 1 and
                            // QuantitaBase equal to Quantita, with no rounding applied.
                            if (mEntityInstance.UnitaMisura == mProdottiOperativi.UnitaMisuraBase)
                            {
                                mEntityInstance.FattoreConversione = 1;
                                mEntityInstance.QuantitaBase = mEntityInstance.Quantita;
                            }
                            else
                            {
                                // The data layer is created on first need and reused for later
                                // rows.
                                if (mArticoloMagazzinoDAL == null)
                                {
                                    long startAmDAL = Logger.StartTime("*** ArticoloMagazzinoDataLayer ***");
                                    mArticoloMagazzinoDAL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                                    Logger.StopTime(startAmDAL);
                                }
                                long startFC = Logger.StartTime("*** ArticoloMagazzinoDataLayer.FattConvUnMis ***");
                                // The factor is looked up by the caller's article and the unit
                                // chosen above, and its value is used directly in the
                                // multiplication. For example, a factor of 0.5 with Quantita 4
                                // gives 2 before rounding, and a factor of 0 gives QuantitaBase 0.
                                mEntityInstance.FattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(mRigaDocumentoOperativoParamEntity.Articolo,
                                    mEntityInstance.UnitaMisura);
                                Logger.StopTime(startFC);
                                mEntityInstance.QuantitaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);
                            }
                        }
                    }
                    else
                    {
                        // Asset rows always use factor 1, so QuantitaBase equals Quantita, and two
                        // assets give two base units.
                        mEntityInstance.FattoreConversione = 1;
                        mEntityInstance.QuantitaBase = mEntityInstance.Quantita;
                    }

                    //DESCRIZIONI AGGIUNTIVE DA RIGA ANAGRAFICA
                    if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Articolo ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Servizio ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Produzione ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Lavorazione ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Rimanenza)
                    {
                        // Extra descriptions need both the caller's flag and one of the two
                        // language modes. Bundle, cost and asset rows never get them, and any
                        // other description mode adds nothing here.
                        if (mRigaDocumentoOperativoParamEntity.GestisciDescrizioniAggiuntive)
                        {
                            if (mRigaDocumentoOperativoParamEntity.TipoGestioneDescrizioni == TipoGestioneDescrizioni.Lingua ||
                                mRigaDocumentoOperativoParamEntity.TipoGestioneDescrizioni == TipoGestioneDescrizioni.SoloLinguaPredefinita)
                            {
                                // The language comes from the cached registry, so it is the
                                // language of the registry loaded for the first row. An invalid
                                // registry or a blank language skips the whole step, and the
                                // description set earlier stays.
                                if (mAnagrafica.IsValid &&
                                    !string.IsNullOrWhiteSpace(mAnagrafica.Lingua))
                                {
                                    DescrizioniLinguaProdotto descrizioniLingua = null;
                                    // In the totals-only pass no translations are loaded. The list
                                    // stays empty, so Lingua mode passes an empty list and
                                    // SoloLinguaPredefinita changes nothing.
                                    if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
                                    {
                                        long startDescLingua = Logger.StartTime("*** GetDescrizioniLingua ***");
                                        descrizioniLingua = AlbeTorCommon.GetDescrizioniLingua(AlbeTor,
                                            mRigaDocumentoOperativoParamEntity.Articolo, mAnagrafica.Lingua);
                                        Logger.StopTime(startDescLingua);
                                    }

                                    // The list is built fresh for each row, so no lines from an
                                    // earlier row are ever carried over.
                                    List<string> listDescrizioni = new List<string>();

                                    if (descrizioniLingua != null)
                                    {
                                        // A null lookup result adds nothing; otherwise the list
                                        // takes the lines that FormattaDescrizione produces from
                                        // the record, in that order.
                                        listDescrizioni.AddRange(FormattaDescrizione(descrizioniLingua));
                                    }

                                    switch (mRigaDocumentoOperativoParamEntity.TipoGestioneDescrizioni)
                                    {
                                        case TipoGestioneDescrizioni.Lingua:
                                            // Lingua mode passes every translated line to
                                            // AggiungiRigheDescrizioni and leaves the main
                                            // description as it was set above.
                                            AggiungiRigheDescrizioni(listDescrizioni);
                                            break;

                                        // The first translated line becomes the description, if it
                                        // is not blank, and the rest become extra rows. For
                                        // example, ["A","B","C"] gives description "A" and rows B
                                        // and C. A single entry adds no rows.
                                        case TipoGestioneDescrizioni.SoloLinguaPredefinita:
                                            // A blank first line still counts as the first entry:
                                            // it is removed and not used. For example, ["", "B"]
                                            // leaves the description unchanged and adds only B as
                                            // an extra row.
                                            if (listDescrizioni.Count > 0)
                                            {
                                                if (!string.IsNullOrWhiteSpace(listDescrizioni[0]))
                                                {
                                                    mEntityInstance.Descrizione = listDescrizioni[0];
                                                }
                                                if (listDescrizioni.Count > 1)
                                                {
                                                    listDescrizioni.RemoveAt(0);
                                                    AggiungiRigheDescrizioni(listDescrizioni);
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    //NOTE PRODOTTO
                    if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Cespite &&
                        ((ProdottiOperativi)mProdottiOperativi).EsplodiNoteInAutomatico)
                    {
                        long startNote = Logger.StartTime("*** GetNotaArray ***");
                        // Notes are appended to the existing Note list rather than replacing it,
                        // and they are fetched for the article note kind, this document type and
                        // the entity's code.
                        mEntityInstance.Note.AddRange(AlbeTorCommon.GetNotaArray(AlbeTor,
                            TipoNote.Articolo, mRigaDocumentoOperativoParamEntity.TipoDocumento, mEntityInstance.Articolo));
                        Logger.StopTime(startNote);
                        // The do-not-print flag is copied only when notes are expanded
                        // automatically; otherwise it is not set here.
                        mEntityInstance.NonStampareNoteEsplose = ((ProdottiOperativi)mProdottiOperativi).NonStampareNoteEsplose;
                    }

                    // This switch also reads the entity's TipoRiga. Costo and Cespite rows have no
                    // case, so they get no causals, stores, stock flag or prices from this method,
                    // although cost rows still went through quantity, unit and notes above.
                    switch (mEntityInstance.TipoRiga)
                    {
                        case TipoRigaDocumento.Articolo:
                        case TipoRigaDocumento.Bundle:
                        case TipoRigaDocumento.Rimanenza:
                        case TipoRigaDocumento.Produzione:
                            // Almost every path below reassigns Deposito1, so the subcontractor
                            // store set here survives only in an OrdineConto production row whose
                            // subcontractor lookup returns null, and even then the acceptance
                            // store can still replace it.
                            if (mRigaDocumentoOperativoParamEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo &&
                               ((ParametriAziendaAcquisti)mParametriAziendaConti).ConsideraDepositoTerzista)
                            {
                                if (!string.IsNullOrWhiteSpace(((ProdottiArticoli)mProdottiOperativi).DepositoTerzista))
                                    mEntityInstance.Deposito1 = ((ProdottiArticoli)mProdottiOperativi).DepositoTerzista;
                            }

                            // famiglia is declared for the whole case and is set to null right
                            // before the family lookup, so a family from another row is never
                            // reused.
                            Famiglia famiglia;

                            #region TERZISTI

                            // OrdineConto rows follow the subcontractor rules. A Produzione row is
                            // the finished product coming back. Any other row is raw material sent
                            // out, which uses an exit causal and an entry causal from the
                            // subcontractor parameters. The quality class is read only under the
                            // GestioneQualita licence, so classeCollaudo stays null without it.
                            if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineConto)
                            {
                                // The subcontractor parameters are fetched again on every
                                // OrdineConto row, rather than cached like the company parameters.
                                ParametriAziendaTerzisti edizParTerzisti = AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor);
                                ClasseCollaudi classeCollaudo = null;
                                if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
                                {
                                    // The class is looked up by the item's own inspection class
                                    // id, and the entity's class id is set only for a valid class.
                                    // The acceptance-store test below reads that id.
                                    classeCollaudo = AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, ((ProdottiArticoli)mProdottiOperativi).IdClasseCollaudo);
                                    if (classeCollaudo.IsValid)
                                    {
                                        mEntityInstance.IdClasseCollaudo = classeCollaudo.IdClasseCollaudo;
                                    }
                                }
                                // The finished-product store comes from the supplier named in
                                // TerzistaCaricoProdottoFinito only when the parameter asks for it
                                // and that id is non-zero. Otherwise the caller's Deposito1 is
                                // used.
                                if (mEntityInstance.TipoRiga == TipoRigaDocumento.Produzione)
                                {
                                    AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, mRigaDocumentoOperativoParamEntity.IdAnagrafica);
                                    if (edizParTerzisti.ConsideraDepositoTerzistaIndirizziSpedizioneMerce &&
                                        mRigaDocumentoOperativoParamEntity.TerzistaCaricoProdottoFinito != 0)
                                    {
                                        // TerzistaCaricoProdottoFinito is passed as a supplier id,
                                        // and that supplier's DepositoTerzista is taken even when
                                        // it is blank.
                                        AnagraficaFornitore anagraficaTerzisti = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, mRigaDocumentoOperativoParamEntity.TerzistaCaricoProdottoFinito);
                                        if (anagraficaTerzisti != null)
                                        {
                                            mEntityInstance.Deposito1 = anagraficaTerzisti.DepositoTerzista;
                                        }
                                    }
                                    else
                                    {
                                        mEntityInstance.Deposito1 = mRigaDocumentoOperativoParamEntity.Deposito1;
                                    }

                                    if (!string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Causale1))
                                    {
                                        // For production rows the caller's causal is used when
                                        // given; otherwise Causale1 keeps whatever the entity
                                        // already held.
                                        mEntityInstance.Causale1 = mRigaDocumentoOperativoParamEntity.Causale1;
                                    }
                                    if (!string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Causale1))
                                    {
                                        CausaliMagazzino edizCausaliDoc = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mEntityInstance.Causale1);
                                        // These load flags are read by the acceptance-store test
                                        // just below, so this read must stay before that test.
                                        mEntityInstance.Causale1_FlagQtaDisponibile = edizCausaliDoc.FlagQtaDisponibile;
                                        mEntityInstance.Causale1_MovimentoDaDepositoADeposito = edizCausaliDoc.MovimentoDaDepositoADeposito;
                                        mEntityInstance.Causale1_MovimentoAValore = edizCausaliDoc.MovimentoAValore;
                                        mEntityInstance.Causale1_IgnoraQualita = edizCausaliDoc.IgnoraQualita;
                                    }

                                    // The swap to the acceptance store needs a quality class id
                                    // and a load causal that does not ignore quality. The store
                                    // picked just above is kept in DepositoDefault so it can be
                                    // restored.
                                    if (mEntityInstance.IdClasseCollaudo != 0)
                                    {
                                        // Both conditions must hold: FlagQtaDisponibile must be
                                        // Positivo, the load case, and the causal must not ignore
                                        // quality. For example, a positive causal flagged
                                        // IgnoraQualita keeps the store chosen above.
                                        if (mEntityInstance.Causale1_FlagQtaDisponibile == Segno.Positivo &&
                                            !mEntityInstance.Causale1_IgnoraQualita)
                                        {
                                            mEntityInstance.DepositoDefault = mEntityInstance.Deposito1;
                                            mEntityInstance.Deposito1 = classeCollaudo.DepositoAccettazione;
                                        }
                                    }
                                }
                                else
                                {
                                    // Raw material going out always uses the exit causal from the
                                    // subcontractor parameters, replacing any causal the caller
                                    // supplied.
                                    mEntityInstance.Causale1 = edizParTerzisti.CausaleUscitaMateriaPrima;
                                    CausaliMagazzino edizCausaliMov = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mEntityInstance.Causale1);
                                    // If the exit causal is not found, its flags on the entity are
                                    // left as they were.
                                    if (edizCausaliMov.IsValid)
                                    {
                                        mEntityInstance.Causale1_FlagQtaDisponibile = edizCausaliMov.FlagQtaDisponibile;
                                        mEntityInstance.Causale1_MovimentoDaDepositoADeposito = edizCausaliMov.MovimentoDaDepositoADeposito;
                                        mEntityInstance.Causale1_MovimentoAValore = edizCausaliMov.MovimentoAValore;
                                        mEntityInstance.Causale1_IgnoraQualita = edizCausaliMov.IgnoraQualita;
                                    }

                                    // Causale2 is the entry causal at the subcontractor. Only its
                                    // quantity and store-to-store flags are copied, not its value
                                    // or quality flags.
                                    mEntityInstance.Causale2 = edizParTerzisti.CausaleEntrataMateriaPrimaTerzista;
                                    CausaliMagazzino edizCausaliCarico = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mEntityInstance.Causale2);
                                    if (edizCausaliCarico.IsValid)
                                    {
                                        mEntityInstance.Causale2_FlagQtaDisponibile = edizCausaliCarico.FlagQtaDisponibile;
                                        mEntityInstance.Causale2_MovimentoDaDepositoADeposito = edizCausaliCarico.MovimentoDaDepositoADeposito;
                                    }

                                    // The outgoing store follows the same item-store rule as
                                    // ordinary rows: the item's source store when it is set,
                                    // otherwise the caller's store.
                                    if (mParametriAziendaMagazzino.UsaDepositoAnagraficaArticolo)
                                    {
                                        if (!string.IsNullOrWhiteSpace(((ProdottiArticoli)mProdottiOperativi).DepositoProvenienza))
                                            mEntityInstance.Deposito1 = ((ProdottiArticoli)mProdottiOperativi).DepositoProvenienza;
                                        else
                                            mEntityInstance.Deposito1 = mRigaDocumentoOperativoParamEntity.Deposito1;
                                    }
                                    else
                                    {
                                        mEntityInstance.Deposito1 = mRigaDocumentoOperativoParamEntity.Deposito1;
                                    }

                                    // If no source store was found, the supplier's own company
                                    // store is used. Later the supplier's subcontractor store
                                    // becomes the destination when the caller gave none. Both
                                    // casts assume the registry cached in mAnagrafica is a supplier.
                                    if (string.IsNullOrWhiteSpace(mEntityInstance.Deposito1))
                                    {
                                        mEntityInstance.Deposito1 = ((Pellarex.Common.AnagraficaFornitore)mAnagrafica).DepositoAzienda;
                                    }

                                    // The destination starts from the caller's second store and
                                    // falls back to the supplier's subcontractor store only when
                                    // that is blank.
                                    mEntityInstance.Deposito2 = mRigaDocumentoOperativoParamEntity.Deposito2;

                                    if (string.IsNullOrWhiteSpace(mEntityInstance.Deposito2))
                                    {
                                        mEntityInstance.Deposito2 = ((Pellarex.Common.AnagraficaFornitore)mAnagrafica).DepositoTerzista;
                                    }
                                }
                            }

                            #endregion TERZISTI

                            else
                            {
                                // Loaded only when not cached. The analytics block below reads it
                                // again unconditionally.
                                if (mProprieta == null)
                                {
                                    long startGetProprieta = Logger.StartTime("*** GetProprietaDocumentoOperativo ***");
                                    // The properties are keyed by TipoFamiglia and Proprieta of
                                    // the row that first loads them. Later rows reuse them until
                                    // the analytics block reloads them for its own row.
                                    mProprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor,
                                        mRigaDocumentoOperativoParamEntity.TipoFamiglia, mRigaDocumentoOperativoParamEntity.Proprieta);
                                    Logger.StopTime(startGetProprieta);
                                }

                                // A blank caller causal leaves Causale1 as the entity already
                                // holds it, and in that case no causal record is read for it
                                // below.
                                if (!string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Causale1))
                                {
                                    mEntityInstance.Causale1 = mRigaDocumentoOperativoParamEntity.Causale1;
                                }

                                // Causale2 is accepted only when the caller marks Causale1 as a
                                // store-to-store movement. The caller's flag is used here, not the
                                // flag read from the causal record below.
                                if (!string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Causale1) &&
                                    mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito &&
                                    !string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Causale2))
                                {
                                    mEntityInstance.Causale2 = mRigaDocumentoOperativoParamEntity.Causale2;
                                }

                                if (!string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Causale1))
                                {
                                    long startGetCausali = Logger.StartTime("*** GetCausaliMagazzino Causale1 ***");
                                    // The flags are copied from the causal record and replace
                                    // anything the entity held for Causale1.
                                    CausaliMagazzino edizCausali = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mEntityInstance.Causale1);
                                    Logger.StopTime(startGetCausali);
                                    mEntityInstance.Causale1_FlagQtaDisponibile = edizCausali.FlagQtaDisponibile;
                                    mEntityInstance.Causale1_MovimentoDaDepositoADeposito = edizCausali.MovimentoDaDepositoADeposito;
                                    mEntityInstance.Causale1_MovimentoAValore = edizCausali.MovimentoAValore;
                                    mEntityInstance.Causale1_IgnoraQualita = edizCausali.IgnoraQualita;
                                }
                                // The test reads the caller's Causale2, but the lookup uses the
                                // entity's Causale2, which was set above only for a store-to-store
                                // Causale1.
                                if (!string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Causale2))
                                {
                                    long startGetCausali = Logger.StartTime("*** GetCausaliMagazzino Causale2 ***");
                                    CausaliMagazzino edizCausali = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mEntityInstance.Causale2);
                                    Logger.StopTime(startGetCausali);
                                    mEntityInstance.Causale2_FlagQtaDisponibile = edizCausali.FlagQtaDisponibile;
                                    mEntityInstance.Causale2_MovimentoDaDepositoADeposito = edizCausali.MovimentoDaDepositoADeposito;
                                }

                                // Bundle rows take the free-goods causal from the document
                                // properties when one is set. This replaces any causal the caller
                                // supplied, together with its flags.
                                if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Bundle &&
                                    mProprieta != null &&
                                    !string.IsNullOrEmpty(mProprieta.CausaleOmaggi))
                                {
                                    // The free-goods causal is applied in the totals-only pass as
                                    // well, since this step does not test RestSource.
                                    CausaliMagazzino edizCausali = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mProprieta.CausaleOmaggi);
                                    mEntityInstance.Causale1 = mProprieta.CausaleOmaggi;
                                    mEntityInstance.Causale1_FlagQtaDisponibile = edizCausali.FlagQtaDisponibile;
                                    mEntityInstance.Causale1_MovimentoDaDepositoADeposito = edizCausali.MovimentoDaDepositoADeposito;
                                    mEntityInstance.Causale1_MovimentoAValore = edizCausali.MovimentoAValore;
                                    mEntityInstance.Causale1_IgnoraQualita = edizCausali.IgnoraQualita;
                                }

                                // Store precedence is: the product's source store when the company
                                // uses item stores, falling back to the caller's store if that is
                                // blank. Next comes the customer's third-party store, for
                                // Rimanenza rows of a work-account RientroConto. Otherwise the
                                // caller's store is used. The casts to ProprietaDocumentoAcquisto
                                // and AnagraficaCliente are reached only after TipoDocumento has
                                // matched RientroConto.
                                if (mParametriAziendaMagazzino.UsaDepositoAnagraficaArticolo)
                                {
                                    if (!string.IsNullOrWhiteSpace(((ProdottiArticoli)mProdottiOperativi).DepositoProvenienza))
                                        mEntityInstance.Deposito1 = ((ProdottiArticoli)mProdottiOperativi).DepositoProvenienza;
                                    else
                                        mEntityInstance.Deposito1 = mRigaDocumentoOperativoParamEntity.Deposito1;
                                }
                                else if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.RientroConto &&
                                    ((ProprietaDocumentoAcquisto)mProprieta).ContoLavoro &&
                                    mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Rimanenza &&
                                    !string.IsNullOrWhiteSpace(((AnagraficaCliente)mAnagrafica).DepositoContoTerzi))
                                {
                                    mEntityInstance.Deposito1 = ((AnagraficaCliente)mAnagrafica).DepositoContoTerzi;
                                }
                                else
                                {
                                    mEntityInstance.Deposito1 = mRigaDocumentoOperativoParamEntity.Deposito1;
                                }

                                // Quality handling applies only to a load causal that does not
                                // ignore quality. The store chosen so far is kept in
                                // DepositoDefault. For documents other than OrdineVendita and
                                // PreventivoAcquisto, the load is redirected to the acceptance
                                // store when any cycle row of the item's inspection class has an
                                // incoming check.
                                if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali" &&
                                    LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
                                {
                                    if (mEntityInstance.Causale1_FlagQtaDisponibile == Segno.Positivo &&
                                        !mEntityInstance.Causale1_IgnoraQualita &&
                                        !mEntityInstance.Causale1_IgnoraQualita)
                                    {
                                        // DepositoDefault is written for every qualifying load
                                        // causal, including OrdineDaCliente and PreventivoAcquisto
                                        // rows, where Deposito1 itself is never redirected.
                                        mEntityInstance.DepositoDefault = mEntityInstance.Deposito1;

                                        if (mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.OrdineDaCliente &&
                                            mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.PreventivoAcquisto)
                                        {
                                            long startClClasseCollaudo = Logger.StartTime("*** GetClasseCollaudo ***");
                                            // The class is looked up by the item's inspection
                                            // class id. An invalid class leaves both the store and
                                            // the entity's class id unchanged.
                                            ClasseCollaudi classeCollaudo = AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor,
                                                ((ProdottiArticoli)mProdottiOperativi).IdClasseCollaudo);
                                            Logger.StopTime(startClClasseCollaudo);
                                            if (classeCollaudo.IsValid)
                                            {
                                                if (mEntityInstance.Causale1_FlagQtaDisponibile == Segno.Positivo)
                                                {
                                                    // One cycle row with an incoming check is enough. A
                                                    // class with no cycle rows makes Any false, so the
                                                    // store stays as chosen.
                                                    if (classeCollaudo.RigheCicliCollaudo.Any(a => a.ControlloIngresso))
                                                    {
                                                        mEntityInstance.Deposito1 = classeCollaudo.DepositoAccettazione;
                                                    }
                                                }
                                                // The class id is recorded for every valid class,
                                                // even when the store was not redirected.
                                                mEntityInstance.IdClasseCollaudo = classeCollaudo.IdClasseCollaudo;
                                            }
                                        }
                                    }
                                }

                                // The stock flag is set from the product for these three types,
                                // while Produzione rows keep the value set during validation.
                                if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Articolo ||
                                    mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Bundle ||
                                    mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Rimanenza)
                                {
                                    mEntityInstance.IsRigaDiMagazzino = !((ProdottiArticoli)mProdottiOperativi).NoMagazzino;
                                }

                                // In a work-account RientroConto, only Rimanenza rows move stock.
                                // This overrides the product's NoMagazzino flag set just above.
                                if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.RientroConto && ((ProprietaDocumentoAcquisto)mProprieta).ContoLavoro)
                                {
                                    if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Rimanenza)
                                    {
                                        mEntityInstance.IsRigaDiMagazzino = true;
                                    }
                                    else
                                    {
                                        mEntityInstance.IsRigaDiMagazzino = false;
                                    }
                                }

                                // A revision of 0 means the caller gave none. Production items
                                // with no bill of materials, TRev or PrevisioniVendita default to
                                // revision 1. A real TRev, RevMultipla or Codifica bill then
                                // replaces that with the revision returned by the lookup. When the
                                // lookup above was skipped, TipoDistinta is still None and
                                // IsDistinaBase is false, so only the default of 1 can apply.
                                if (mRigaDocumentoOperativoParamEntity.IdRevisioneSemilavorato == 0)
                                {
                                    // Only items whose production type is Produzione can get the
                                    // default revision; other items keep 0 unless the bill lookup
                                    // below runs.
                                    if (((ProdottiArticoli)mProdottiOperativi).TipoArticoloProduzione == TipoArticoloProduzione.Produzione)
                                    {
                                        if (mEntityInstance.TipoDistinta == TipoDistintaBase.Nessuno ||
                                            mEntityInstance.TipoDistinta == TipoDistintaBase.TRev ||
                                            mEntityInstance.TipoDistinta == TipoDistintaBase.PrevisioniVendita)
                                        {
                                            mEntityInstance.IdRevisioneSemilavorato = 1;
                                        }
                                    }
                                    // Prelevo la revisione solo per le distinte base
                                    if (mEntityInstance.IsDistinaBase &&
                                       (mEntityInstance.TipoDistinta == TipoDistintaBase.TRev ||
                                        mEntityInstance.TipoDistinta == TipoDistintaBase.RevMultipla ||
                                        mEntityInstance.TipoDistinta == TipoDistintaBase.Codifica))
                                    {
                                        long startDettaglioDistinta = Logger.StartTime("*** GetRevisioneDistintaBase ***");
                                        DistintaBaseInfo result = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo);
                                        Logger.StopTime(startDettaglioDistinta);

                                        mEntityInstance.IdRevisioneSemilavorato = result.IdRevisione;
                                    }
                                }
                                else
                                {
                                    // A caller revision is copied as given, and no bill lookup is
                                    // made.
                                    mEntityInstance.IdRevisioneSemilavorato = mRigaDocumentoOperativoParamEntity.IdRevisioneSemilavorato;
                                }
                            }

                            #region DEPOSITO CARICO

                            // Store details are read only outside the totals-only pass and only
                            // for a non-blank store. Otherwise the Deposito1 fields, including the
                            // quality type Deposito1_TipoDepositoQualita, keep their prior values.
                            if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali" &&
                                !string.IsNullOrWhiteSpace(mEntityInstance.Deposito1))
                            {
                                long startDepositi = Logger.StartTime("*** GetDeposito Deposito1 ***");
                                Deposito edizDeposito = AlbeTorCommon.GetDeposito(AlbeTor, mEntityInstance.Deposito1);
                                Logger.StopTime(startDepositi);
                                mEntityInstance.Deposito1_GestisceUbicazioni = edizDeposito.GestisceUbicazioni;
                                mEntityInstance.Deposito1_NumeroCoordinate = edizDeposito.NumeroCoordinate;
                                mEntityInstance.Deposito1_UbicazioniFacoltative = edizDeposito.UbicazioniFacoltative;
                                // Deposito1_TipoDepositoQualita is read by the quality rules for
                                // the second store below, so this block must stay before them.
                                mEntityInstance.Deposito1_TipoDepositoQualita = edizDeposito.TipologiaDepositoQualita;
                            }

                            #endregion

                            #region DEPOSITO SCARICO

                            // controllo se la causale è da deposito a deposito
                            if (mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito &&
                                string.IsNullOrWhiteSpace(mEntityInstance.Deposito2))
                            {
                                long startDepositi = Logger.StartTime("*** GetDeposito Deposito2 ***");
                                // This runs only while the entity has no second store, so a
                                // destination set in the subcontractor branch is not revisited.
                                // The record is fetched for the caller's Deposito2, and the
                                // store-to-store test uses the caller's flag rather than the
                                // causal record's.
                                Deposito edizDeposito = AlbeTorCommon.GetDeposito(AlbeTor, mRigaDocumentoOperativoParamEntity.Deposito2);
                                Logger.StopTime(startDepositi);

                                // With Qualita on, the caller's store is accepted only if its
                                // quality type fits Causale2, otherwise Deposito2 stays blank. For
                                // example, a positive Causale2 with a non-operational Deposito1
                                // rejects an Operativo source store, and a non-positive one
                                // rejects a Qualita store.
                                if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
                                {
                                    // Se è un movimento che carica in qualità e il deposito di prelievo è normale se un qualsiasi
                                    // deposito impostato, se il deposito di prelievo non è normale solo deposito di qualità
                                    if (mEntityInstance.Causale2_FlagQtaDisponibile == Segno.Positivo)
                                    {
                                        if (mEntityInstance.Deposito1_TipoDepositoQualita != TipoDepositoQualita.Operativo)
                                        {
                                            if (edizDeposito.TipologiaDepositoQualita != TipoDepositoQualita.Operativo)
                                                mEntityInstance.Deposito2 = mRigaDocumentoOperativoParamEntity.Deposito2;
                                        }
                                        else
                                            mEntityInstance.Deposito2 = mRigaDocumentoOperativoParamEntity.Deposito2;
                                    }
                                    // Altrimenti se è un movimento di scarico deve essere un deposito non di qualità
                                    else if (edizDeposito.TipologiaDepositoQualita != TipoDepositoQualita.Qualita)
                                        mEntityInstance.Deposito2 = mRigaDocumentoOperativoParamEntity.Deposito2;
                                }
                                else
                                    mEntityInstance.Deposito2 = mRigaDocumentoOperativoParamEntity.Deposito2;

                                // The store details are copied only for an accepted store, so a
                                // rejected store leaves the Deposito2 fields unchanged.
                                if (!string.IsNullOrWhiteSpace(mEntityInstance.Deposito2))
                                {
                                    mEntityInstance.Deposito2_GestisceUbicazioni = edizDeposito.GestisceUbicazioni;
                                    mEntityInstance.Deposito2_NumeroCoordinate = edizDeposito.NumeroCoordinate;
                                    mEntityInstance.Deposito2_UbicazioniFacoltative = edizDeposito.UbicazioniFacoltative;
                                    mEntityInstance.Deposito2_TipoDepositoQualita = edizDeposito.TipologiaDepositoQualita;
                                }
                            }

                            #endregion

                            // The lot and serial flags are always copied. The automatic load and
                            // unload flags of the numbering classes are read only outside the
                            // totals-only pass.
                            mEntityInstance.GestitoLotti = ((ProdottiArticoli)mProdottiOperativi).GestitoLotti;
                            mEntityInstance.LottiAutomatici = ((ProdottiArticoli)mProdottiOperativi).LottiAutomatici;
                            mEntityInstance.GeneraCodiceLottoPreSalvataggio = ((ProdottiArticoli)mProdottiOperativi).GeneraCodiceLottoPreSalvataggio;
                            mEntityInstance.ClasseNumerazioneLotti = ((ProdottiArticoli)mProdottiOperativi).ClasseNumerazioneLotti;

                            mEntityInstance.GestitoMatricole = ((ProdottiArticoli)mProdottiOperativi).GestitoMatricole;
                            mEntityInstance.MatricoleAutomatiche = ((ProdottiArticoli)mProdottiOperativi).MatricoleAutomatiche;
                            mEntityInstance.GeneraCodiceMatricolaPreSalvataggio = ((ProdottiArticoli)mProdottiOperativi).GeneraCodiceMatricolaPreSalvataggio;
                            mEntityInstance.ClasseNumerazioneMatricole = ((ProdottiArticoli)mProdottiOperativi).ClasseNumerazioneMatricole;

                            if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali" &&
                                mEntityInstance.GestitoLotti)
                            {
                                long startClassiNumeraziomeLotti = Logger.StartTime("*** GetClasseNumerazioneLotti ***");
                                // The numbering class is fetched by the code just copied from the
                                // product, so that copy must come first.
                                ClasseNumerazioneLotti classeNumerazioneLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, mEntityInstance.ClasseNumerazioneLotti);
                                Logger.StopTime(startClassiNumeraziomeLotti);
                                mEntityInstance.LottiCaricoAutomatico = classeNumerazioneLotti.CaricoAutomatico;
                                mEntityInstance.LottiScaricoAutomatico = classeNumerazioneLotti.ScaricoAutomatico;
                            }

                            if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali" &&
                                mEntityInstance.GestitoMatricole)
                            {
                                long startClassiNumeraziomeMatricole = Logger.StartTime("*** GetClasseNumerazioneMatricole ***");
                                ClasseNumerazioneMatricole classeNumerazioneMatricole = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(
                                    AlbeTor, mEntityInstance.ClasseNumerazioneMatricole);
                                Logger.StopTime(startClassiNumeraziomeMatricole);
                                mEntityInstance.MatricoleCaricoAutomatico = classeNumerazioneMatricole.CaricoAutomatico;
                                mEntityInstance.MatricoleScaricoAutomatico = classeNumerazioneMatricole.ScaricoAutomatico;
                                // The external serial settings are set only in this branch, so
                                // they stay unset for items without serials and in the totals-only
                                // pass.
                                mEntityInstance.MatricolaEsterna = ((ProdottiArticoli)mProdottiOperativi).MatricolaEsterna;
                                mEntityInstance.MatricolaEsternaObbligatoria = ((ProdottiArticoli)mProdottiOperativi).MatricolaEsternaObbligatoria;
                            }

                            // The variant flags are copied for every row that reaches this case,
                            // including in the totals-only pass.
                            mEntityInstance.GestitoVarianti = ((ProdottiArticoli)mProdottiOperativi).GestitoVarianti;
                            mEntityInstance.NumeroVarianti = ((ProdottiArticoli)mProdottiOperativi).NumeroVarianti;

                            // The family, and with it the uninvoiced-quantity option, is read only
                            // when the item has a family and the pass is not totals-only.
                            famiglia = null;
                            if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
                            {
                                // The family lookup is skipped for an item with no family;
                                // famiglia then stays null and the uninvoiced-quantity flag is not
                                // set.
                                if (!string.IsNullOrWhiteSpace(((ProdottiArticoli)mProdottiOperativi).Famiglia))
                                {
                                    long startFamiglie = Logger.StartTime("*** GetFamiglieProdotto ***");
                                    famiglia = Pellarex.Common.AlbeTorCommon.GetFamiglieProdotto(AlbeTor, ((ProdottiArticoli)mProdottiOperativi).Famiglia);
                                    Logger.StopTime(startFamiglie);
                                }
                                if (famiglia != null && famiglia.IsValid)
                                {
                                    mEntityInstance.AbilitaGestioneQuantitaNonFatturata = famiglia.AbilitaGestioneQuantitaNonFatturata;
                                }
                            }

                            // With no supply contract loaded, ChiusuraVendite rows get no price.
                            // With a contract, that exclusion does not apply. Ticket rows are free
                            // only when flagged. Other rows are free when the contract makes all
                            // articles free, or when a contract row matches the item's merchandise
                            // category. Everything else is priced.
                            if (this.mCondizioneGeneraleFornitura == null)
                            {
                                if (mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.ChiusuraVendite)
                                {
                                    // The argument is the uncatalogued-service flag. Article rows
                                    // always pass false, while the service case passes the
                                    // product's own flag.
                                    this.ImpostaPrezzi(false);
                                }
                            }
                            else
                            {
                                if (mRigaDocumentoOperativoParamEntity.RigaDaTicket)
                                {
                                    if (mRigaDocumentoOperativoParamEntity.RigaGratuitaDaTiket)
                                    {
                                        // A free ticket row never calls ImpostaPrezzi, so no
                                        // prices are set for it in this method.
                                        mEntityInstance.Gratuita = true;
                                    }
                                    else
                                    {
                                        this.ImpostaPrezzi(false);
                                    }
                                }
                                else
                                {
                                    // verifico se è gratuito in base alla categoria merceologica/articolo
                                    if (!this.mCondizioneGeneraleFornitura.ArticoliGratuiti)
                                    {
                                        // Where counts the contract rows carrying the item's
                                        // merchandise category, and any match makes the row free.
                                        // For example, contract rows for categories X and Y with
                                        // the item in Y give Gratuita true and no pricing, and a
                                        // contract with no article rows prices every item.
                                        if (this.mCondizioneGeneraleFornitura.RigheArticoli.Count == 0 ||
                                            this.mCondizioneGeneraleFornitura.RigheArticoli.Where(a => a.CategoriaMerceologica == ((ProdottiArticoli)this.mProdottiOperativi).CategoriaMerceologica).Count() == 0)
                                        {
                                            this.ImpostaPrezzi(false);
                                        }
                                        else
                                        {
                                            mEntityInstance.Gratuita = true;
                                        }
                                    }
                                    else
                                    {
                                        mEntityInstance.Gratuita = true;
                                    }
                                }
                            }

                            //peso dei collo del prodotto
                            ImpostaPesiColliArticolo();

                            // The RAEE step is skipped entirely in the totals-only pass, so
                            // SoggettoContributoRAEE is not set and no contributions are
                            // requested.
                            if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
                            {
                                mEntityInstance.SoggettoContributoRAEE = ((ProdottiArticoli)mProdottiOperativi).SoggettoContributoRAEE;
                                // One row's data is sent to the RAEE service to get the
                                // contributions to expand. It passes the computed Quantita, so a
                                // defaulted minimum or 1 drives the contributions. Causals, stores
                                // and unit come from the caller's input. mEntityParam is rebuilt
                                // on every call.
                                if (mEntityInstance.SoggettoContributoRAEE && mRigaDocumentoOperativoParamEntity.EsplosioneAutomaticaRAEE)
                                {
                                    long startRAEE = Logger.StartTime("*** RAEE ***");
                                    // Costruzione riga attuale per richiamare il servizio che mi ritorna i contributi raee da esplodere
                                    mEntityParam = new GenerazioneRigheRaeeParamEntity();
                                    mEntityParam.Categoria = mRigaDocumentoOperativoParamEntity.Categoria;
                                    mEntityParam.DataCompetenza = mRigaDocumentoOperativoParamEntity.DataCompetenza;
                                    mEntityParam.DataDocumento = mRigaDocumentoOperativoParamEntity.DataDocumento;
                                    mEntityParam.DataRegistrazione = mRigaDocumentoOperativoParamEntity.DataRegistrazione;
                                    mEntityParam.Divisa = mRigaDocumentoOperativoParamEntity.Divisa;
                                    mEntityParam.EsplosioneAutomaticaRAEE = mRigaDocumentoOperativoParamEntity.EsplosioneAutomaticaRAEE;
                                    mEntityParam.NumeroSconti = mRigaDocumentoOperativoParamEntity.NumeroSconti;
                                    mEntityParam.TipoFamiglia = mRigaDocumentoOperativoParamEntity.TipoFamiglia;
                                    mEntityParam.IdAnagrafica = mRigaDocumentoOperativoParamEntity.IdAnagrafica;
                                    mEntityParam.Proprieta = mRigaDocumentoOperativoParamEntity.Proprieta;
                                    mEntityParam.TipoAnagrafica = mRigaDocumentoOperativoParamEntity.TipoAnagrafica;
                                    mEntityParam.TipoDocumento = mRigaDocumentoOperativoParamEntity.TipoDocumento;
                                    DataParameters dataParameters = new DataParameters();
                                    // Only this row's code is sent in CodiciArticolo, as one
                                    // string parameter named Articolo.
                                    dataParameters.Add(new DataParameter("Articolo", DataType.String, mRigaDocumentoOperativoParamEntity.Articolo));
                                    mEntityParam.CodiciArticolo = dataParameters;

                                    GenerazioneRaeeDatiRigaParamEntity datiRigaParam = new GenerazioneRaeeDatiRigaParamEntity(mRigaDocumentoOperativoParamEntity.Articolo,
                                        mRigaDocumentoOperativoParamEntity.Causale1, mRigaDocumentoOperativoParamEntity.Deposito1, mRigaDocumentoOperativoParamEntity.Causale2,
                                        mRigaDocumentoOperativoParamEntity.Deposito2, mRigaDocumentoOperativoParamEntity.UnitaMisura, mEntityInstance.Quantita,
                                        mRigaDocumentoOperativoParamEntity.TipoRiga, mRigaDocumentoOperativoParamEntity.IdRiga,
                                        mRigaDocumentoOperativoParamEntity.IdListino, true, true);

                                    mEntityParam.DatiRighe.Add(datiRigaParam);
                                    // The service result replaces ContributiRaee instead of being
                                    // added to it.
                                    mEntityInstance.ContributiRaee = AlbeTorOperativo.GetContributiRAEE(AlbeTor, mEntityParam);
                                    Logger.StopTime(startRAEE);
                                }
                            }
                            break;

                        case TipoRigaDocumento.Servizio:
                            // The RAEE-contribution flag is copied for every service row, also in
                            // the totals-only pass.
                            mEntityInstance.IsContributoRAEE = ((ProdottiServizi)mProdottiOperativi).IsContributoRAEE;

                            if (this.mCondizioneGeneraleFornitura == null)
                            {
                                if (mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.ChiusuraVendite)
                                {
                                    // Without a contract, services are priced with the product's
                                    // uncatalogued flag, except on ChiusuraVendite documents.
                                    this.ImpostaPrezzi(((ProdottiServizi)mProdottiOperativi).ServizioNonCensito);
                                }
                            }
                            else
                            {
                                if (mRigaDocumentoOperativoParamEntity.RigaDaTicket)
                                {
                                    if (mRigaDocumentoOperativoParamEntity.RigaGratuitaDaTiket)
                                    {
                                        mEntityInstance.Gratuita = true;
                                    }
                                    else
                                    {
                                        this.ImpostaPrezzi(((ProdottiServizi)mProdottiOperativi).ServizioNonCensito);
                                    }
                                }
                                else
                                {
                                    //gestiamo il servizio come gratuito solo nel caso in cui non corrispondano ai servizi di direttico di chiamata o viaggio
                                    if ((!string.IsNullOrWhiteSpace(this.mParametriCRM.ServizioDirittoChiamata) && this.mParametriCRM.ServizioDirittoChiamata == mRigaDocumentoOperativoParamEntity.Articolo) ||
                                        (!string.IsNullOrWhiteSpace(this.mParametriCRM.ServizioViaggio) && this.mParametriCRM.ServizioViaggio == mRigaDocumentoOperativoParamEntity.Articolo))
                                    {
                                        // Call-out and travel services named in the CRM parameters
                                        // are always priced, even under a contract that makes
                                        // services free, and a blank parameter matches no code.
                                        this.ImpostaPrezzi(((ProdottiServizi)mProdottiOperativi).ServizioNonCensito);
                                    }
                                    else
                                    {
                                        // verifico se è gratuito in base alla categoria merceologica/articolo
                                        if (!this.mCondizioneGeneraleFornitura.ServiziGratuiti)
                                        {
                                            // Services follow the same rule as articles, matched
                                            // on the service category instead of the merchandise
                                            // category.
                                            if (this.mCondizioneGeneraleFornitura.RigheServizi.Count == 0 ||
                                                this.mCondizioneGeneraleFornitura.RigheServizi.Where(a => a.CategoriaServizi == ((ProdottiServizi)this.mProdottiOperativi).CategoriaServizi).Count() == 0)
                                            {
                                                this.ImpostaPrezzi(((ProdottiServizi)mProdottiOperativi).ServizioNonCensito);
                                            }
                                            else
                                            {
                                                mEntityInstance.Gratuita = true;
                                            }
                                        }
                                        else
                                        {
                                            mEntityInstance.Gratuita = true;
                                        }
                                    }
                                }
                            }
                            break;

                        // Processing rows never move stock and are priced unless the document is
                        // ChiusuraVendite.
                        case TipoRigaDocumento.Lavorazione:
                            mEntityInstance.IsRigaDiMagazzino = false;

                            if (mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.ChiusuraVendite)
                            {
                                this.ImpostaPrezzi(false);
                            }
                            break;
                    }

                    //CONTROPARTITA CONTABILE
                    if (mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.ChiusuraVendite)
                    {
                        // Cost and asset rows are not given an accounting account here, and
                        // ChiusuraVendite rows get none for any row type.
                        if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Articolo ||
                            mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Bundle ||
                            mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Servizio ||
                            mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Lavorazione ||
                            mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Produzione ||
                            mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Rimanenza)
                        {
                            if (string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.ContoContabile))
                            {
                                // ImpostaContropartita supplies the default only when the caller
                                // gave no account, and a whitespace-only caller account counts as
                                // missing.
                                mEntityInstance.ContoContabile = this.ImpostaContropartita();
                            }
                            else
                            {
                                mEntityInstance.ContoContabile = mRigaDocumentoOperativoParamEntity.ContoContabile;
                            }
                        }
                    }

                    // Cost-centre data is also filled for Cespite rows. It uses the ContoContabile
                    // set just above, so this block must stay after it.
                    if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Articolo ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Bundle ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Servizio ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Lavorazione ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Produzione ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Rimanenza ||
                        mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Cespite)
                    {
                        // All cost-centre data needs the Analitica licence and a normal pass; in
                        // the totals-only pass none of these fields is filled.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                        {
                            Common.DefaultAnaliticaCdcCom edizConto = null;

                            if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
                            {
                                long startgetDefaultCdc = Logger.StartTime("*** GetDefaultCDC ***");
                                if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Cespite)
                                {
                                    // The account passed is the one just resolved, so a caller
                                    // account steers the cost-centre defaults. For asset rows it
                                    // is whatever ContoContabile the entity already holds, since
                                    // none was set above.
                                    edizConto = AlbeTorOperativo.GetDefaultCDC(AlbeTor, this.mRigaDocumentoOperativoParamEntity, (ProdottiOperativi)this.mProdottiOperativi, this.mEntityInstance.ContoContabile);
                                }
                                else
                                {
                                    edizConto = AlbeTorOperativo.GetDefaultCDC(AlbeTor, this.mRigaDocumentoOperativoParamEntity, (ProdottiCespiti)this.mProdottiOperativi, this.mEntityInstance.ContoContabile);
                                }
		                        Logger.StopTime(startgetDefaultCdc);

                                // Each field takes the default from the account, and falls back to
                                // the caller's value when that default is blank.
                                mEntityInstance.CentroDiCosto = string.IsNullOrWhiteSpace(edizConto.CentroDiCosto) ? mRigaDocumentoOperativoParamEntity.CentroDiCosto : edizConto.CentroDiCosto;
                                mEntityInstance.Sottocentro = string.IsNullOrWhiteSpace(edizConto.Sottocentro) ? mRigaDocumentoOperativoParamEntity.Sottocentro : edizConto.Sottocentro;
                                mEntityInstance.Commessa = string.IsNullOrWhiteSpace(edizConto.Commessa) ? mRigaDocumentoOperativoParamEntity.Commessa : edizConto.Commessa;
                                mEntityInstance.Sottocommessa = string.IsNullOrWhiteSpace(edizConto.Sottocommessa) ? mRigaDocumentoOperativoParamEntity.Sottocommessa : edizConto.Sottocommessa;
                                mEntityInstance.ModelloRiparto = string.IsNullOrWhiteSpace(edizConto.ModelloRiparto) ? mRigaDocumentoOperativoParamEntity.ModelloRiparto : edizConto.ModelloRiparto;
                                // The two generation flags always come from the account defaults,
                                // with no fallback to the caller's values.
                                mEntityInstance.GeneraMovimentoAnaliticoCDC = edizConto.GeneraMovimentoAnaliticoCDC;
                                mEntityInstance.GeneraMovimentoAnaliticoCom = edizConto.GeneraMovimentoAnaliticoCom;


                                // The analytic causal and both analytic accounts start from the
                                // caller's values; the steps below then fill or clear the
                                // accounts.
                                mEntityInstance.CausaleAnalitica = this.mRigaDocumentoOperativoParamEntity.CausaleAnalitica;
                                mEntityInstance.ContoAnaliticoCOM = this.mRigaDocumentoOperativoParamEntity.CodContoAnaliticoCOM;
                                mEntityInstance.ContoAnaliticoCDC = this.mRigaDocumentoOperativoParamEntity.CodContoAnaliticoCDC;

                                // mProprieta is reloaded here for this row, replacing the cached
                                // copy, so later rows see the properties of the last row that
                                // reached this point.
                                mProprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor,
                                     mRigaDocumentoOperativoParamEntity.TipoFamiglia,
                                     mRigaDocumentoOperativoParamEntity.Proprieta);

                                TipoRegistro registro = TipoRegistro.Nessuno;
                                // If the analytic causal is not found, the register type stays
                                // None for the default-account lookups.
                                CausaleMovimentoAnalitico caMa = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, mRigaDocumentoOperativoParamEntity.CausaleAnalitica);
                                if (caMa.IsValid)
                                {
                                    registro = UtilityGestionale.GetTipoRegistroDaCausaleAnalitica(caMa.TipoRipartizione);
                                }
                                // The product is read again as an article only to get its
                                // merchandise category for the default-account lookups.
                                ProdottiArticoli prodott = AlbeTorCommon.GetProdottiArticoli(AlbeTor, this.mProdottiOperativi.CodiceProdotto);

                                // A missing commessa account is filled from the defaults only when
                                // a commessa movement is generated. Without that movement the
                                // account is cleared.
                                if (mEntityInstance.GeneraMovimentoAnaliticoCom)
                                {
                                    // IsNullOrEmpty is used, so a whitespace-only COM account
                                    // counts as set and is kept.
                                    if (string.IsNullOrEmpty(mEntityInstance.ContoAnaliticoCOM))
                                    {
                                        // The default is keyed on the accounting account, the
                                        // registry kind, category and id, the register type, and
                                        // the item's category, product type and code. The registry
                                        // parts come from the cached mAnagrafica.
                                        DefaultContoAnalitico defContAnaCOM = AlbeTorCommon.GetDefaultContoAnaliticoCOM(AlbeTor, this.mEntityInstance.ContoContabile, mAnagrafica.TipoAnagraficaOperativa,
                                                                registro, this.mAnagrafica.Categoria, mAnagrafica.IdAnagrafica, prodott.CategoriaMerceologica, this.mProdottiOperativi.TipoProdotto,
                                                                this.mProdottiOperativi.CodiceProdotto);
                                        this.mEntityInstance.ContoAnaliticoCOM = defContAnaCOM.Conto;
                                    }
                                }
                                else
                                {
                                    mEntityInstance.ContoAnaliticoCOM = string.Empty;
                                }

                                // The cost-centre account follows the same rule. A blank
                                // distribution model is filled from the account's default model
                                // when one exists.
                                if (mEntityInstance.GeneraMovimentoAnaliticoCDC)
                                {
                                    if (string.IsNullOrEmpty(mEntityInstance.ContoAnaliticoCDC))
                                    {
                                        DefaultContoAnalitico defContAnaCDC = AlbeTorCommon.GetDefaultContoAnaliticoCDC(AlbeTor, this.mEntityInstance.ContoContabile, mAnagrafica.TipoAnagraficaOperativa,
                                                            registro, this.mAnagrafica.Categoria, mAnagrafica.IdAnagrafica, prodott.CategoriaMerceologica, this.mProdottiOperativi.TipoProdotto,
                                                            this.mProdottiOperativi.CodiceProdotto);
                                        this.mEntityInstance.ContoAnaliticoCDC = defContAnaCDC.Conto;
                                    }

                                    if (string.IsNullOrWhiteSpace(this.mEntityInstance.ModelloRiparto))
                                    {
                                        // modello di ripartizione
                                        ModelloDiRiparto modDiRip = AlbeTorCommon.GetModelloDiRiparto(AlbeTor,
                                            this.mEntityInstance.ContoContabile, true);
                                        if (modDiRip.IsValid)
                                            this.mEntityInstance.ModelloRiparto = modDiRip.CodRiparto;
                                    }
                                }
                                else
                                {
                                    mEntityInstance.ContoAnaliticoCDC = string.Empty;
                                }
                                // For OrdineConto this can only switch the commessa movement off,
                                // never on. Ordine turns it off for every row type. Manodopera
                                // turns it off for Lavorazione and Articolo rows and leaves it for
                                // Produzione. Any other mode turns it off for Produzione, and for
                                // Articolo only under MerceNonFatturabile when the row is not
                                // DaFatturare. Any COM account already filled above is left in
                                // place.
                                if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineConto)
                                {
                                    if (this.mRigaDocumentoOperativoParamEntity.TipoGenerazioneAnaComTerz == TipoGenerazioneMovimentoAna.Ordine)
                                    {
                                        this.mEntityInstance.GeneraMovimentoAnaliticoCom = false;
                                    }
                                    else if (mEntityInstance.TipoRiga == TipoRigaDocumento.Produzione && mRigaDocumentoOperativoParamEntity.TipoGenerazioneAnaComTerz != TipoGenerazioneMovimentoAna.Manodopera ||
                                        (mEntityInstance.TipoRiga == TipoRigaDocumento.Lavorazione && mRigaDocumentoOperativoParamEntity.TipoGenerazioneAnaComTerz == TipoGenerazioneMovimentoAna.Manodopera) ||
                                        (mEntityInstance.TipoRiga == TipoRigaDocumento.Articolo &&
                                        (mRigaDocumentoOperativoParamEntity.TipoGenerazioneAnaComTerz == TipoGenerazioneMovimentoAna.Manodopera ||
                                            (mRigaDocumentoOperativoParamEntity.TipoGenerazioneAnaComTerz == TipoGenerazioneMovimentoAna.MerceNonFatturabile && !((Acquisti.RigaDocumentoAcquistoResult)
                                                mEntityInstance).DaFatturare))))
                                    {
                                        // The MerceNonFatturabile test casts the entity to the
                                        // purchase row result to read DaFatturare, and that cast
                                        // is reached only for Articolo rows in that mode.
                                        this.mEntityInstance.GeneraMovimentoAnaliticoCom = false;
                                    }
                                }
                            }
                        }
                    }

                    // Deferrals are skipped for RientroConto, offer requests, purchase orders and
                    // the totals-only pass.
                    if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali" &&
                        mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.RientroConto &&
                        mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.RichiestaDiOffertaFornitore &&
                        mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.OrdineAFornitore)
                    {
                        //RISCONTI
                        ImpostaRisconti();
                    }

                    // Intrastat data is looked up by the caller's code on every normal pass and
                    // for every row type.
                    if (mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
                    {
                        long startProdottiIntrastat = Logger.StartTime("*** Prodotti Intrastat ***");
                        ProdottiIntrastat prodottiIS = AlbeTorCommon.GetProdottiIntrastat(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo);
                        Logger.StopTime(startProdottiIntrastat);
                        // The Intrastat flag is changed only when the product has Intrastat data.
                        if (prodottiIS.IsValid)
                        {
                            mEntityInstance.NonGenerareDatiIntrastat = prodottiIS.NonGenerareDatiIntrastat;
                        }
                    }

                    //CATEGORIA MERCEOLOGICA
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                    {
                        // Only Articolo and Lavorazione rows get a category here, the latter from
                        // its processing category. This needs the Analitica licence but runs in
                        // the totals-only pass too.
                        if (mEntityInstance.TipoRiga == TipoRigaDocumento.Articolo)
                        {
                            mEntityInstance.CategoriaMerceologica = ((ProdottiArticoli)mProdottiOperativi).CategoriaMerceologica;
                        }
                        else if (mEntityInstance.TipoRiga == TipoRigaDocumento.Lavorazione)
                        {
                            mEntityInstance.CategoriaMerceologica = ((ProdottiLavorazioni)mProdottiOperativi).CategoriaLavorazione;
                        }
                    }

                    //DATE
                    mEntityInstance.DataPresConsegnaRichiesta = mRigaDocumentoOperativoParamEntity.DataPresConsegnaRichiesta;
                    // Both delivery dates are copied as given, with no defaulting, for every row
                    // that reached this block.
                    mEntityInstance.DataPresConsegnaConfermata = mRigaDocumentoOperativoParamEntity.DataPresConsegnaConfermata;
                }
                else if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Servizio)
                {
                    if (mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.ChiusuraVendite)
                    {
                        this.ImpostaPrezzi(((ProdottiServizi)mProdottiOperativi).ServizioNonCensito);
                    }
                }

                //VARIE
                mEntityInstance.DettagliMovimentazione = mRigaDocumentoOperativoParamEntity.DettagliMovimentazioneRiga;
                // Movement details and both closing flags are copied as given for every row that
                // passed validation.
                mEntityInstance.RigaChiusa = mRigaDocumentoOperativoParamEntity.RigaChiusa;
                mEntityInstance.RigaChiusaManuale = mRigaDocumentoOperativoParamEntity.RigaChiusaManuale;
            }
            else if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Nota)
            {
                // A Nota row takes only the caller's text and closing flags. No product data,
                // quantity or prices are set, and IsValid is not changed here.
                mEntityInstance.TipoRiga = TipoRigaDocumento.Nota;
                mEntityInstance.Descrizione = mRigaDocumentoOperativoParamEntity.Descrizione;
                mEntityInstance.RigaChiusa = mRigaDocumentoOperativoParamEntity.RigaChiusa;
                mEntityInstance.RigaChiusaManuale = mRigaDocumentoOperativoParamEntity.RigaChiusaManuale;
            }
            else
            {
                // Any other row type with an invalid product is rejected, and this warning carries
                // only the caller's code.
                mEntityInstance.IsValid = false;
                mEntityInstance.MessaggiErroreImportazione.Add(new MessageItem("Impossibile decodificare il prodotto {0}",
                     -1, MessageType.Warning, mRigaDocumentoOperativoParamEntity.Articolo));
            }

            Logger.StopTime(startItemTime);
        }
    }
}
