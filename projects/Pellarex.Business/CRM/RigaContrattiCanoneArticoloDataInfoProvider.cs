/*
 * Builds one priced document row for a contract fee (canone) from an input parameter entity and
 * returns it as a RigaContrattiCanoneArticoloResult. CreateEDI drives the work: it resolves the
 * item code, from the fee's billing service when none is given, and the row type. It then loads
 * company parameters, the customer/supplier record and the product for that type, and fills VAT,
 * ledger account, quantity, description, unit of measure and prices. Each field takes the caller's
 * value when one is set and otherwise a looked-up default. The helper methods read and fill the
 * same instance fields, so they only work after CreateEDI has set the parameter entity, anagrafica
 * and product.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
// ReSharper disable All

namespace Pellarex.CRM
{
    // Classe: RigaContrattiCanoneArticoloDataInfoProvider
    public class RigaContrattiCanoneArticoloDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Result row being built; CreateEDI creates a fresh one on every call, and ImpostaPrezzi
        /// writes into it.
        /// </summary>
        private RigaContrattiCanoneArticoloResult mEntityInstance;
        /// <summary>
        /// Product loaded for the current row type; GetCodiceIva, ImpostaPrezzi and
        /// DefaultContropartita all read it after CreateEDI sets it.
        /// </summary>
        private Pellarex.Common.ProdottiBase mProdottiOperativi;
        /// <summary>
        /// Loaded only while null, so it is reused across calls on the same provider instance even
        /// if IdAnagrafica changes.
        /// </summary>
        protected Pellarex.Common.AnagraficaOperativa mAnagrafica;
        /// <summary>
        /// Document properties for the Ordine family, loaded lazily by ImpostaContropartita and
        /// kept once loaded.
        /// </summary>
        protected Pellarex.Common.ProprietaDocumentoOperativo mProprieta;
        private Pellarex.Common.ParametriAziendaConti mParametriAziendaConti;
        /// <summary>
        /// Cached VAT rate, refreshed by GetCodiceIva only when the resolved VAT code differs from
        /// the cached one.
        /// </summary>
        protected Pellarex.Common.AliquotaIva mAliquotaIva;
        /// <summary>
        /// Input parameters; CreateEDI writes back into this object as well, filling Articolo and
        /// TipoRiga when they are missing.
        /// </summary>
        private RigaContrattiCanoneArticoloParamEntity mRigaContrattiCanoneArticoloParamEntity;
        /// <summary>
        /// Set together with the company parameters, only on the call that first loads them.
        /// </summary>
        private Boolean mNoScontoSuOmaggio;

        /// <summary>
        /// Ignores the requested name; every name maps to the same result type.
        /// </summary>
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(RigaContrattiCanoneArticoloResult);
        }

        /// <summary>
        /// Ignores the name and always declares RigaContrattiCanoneArticoloParamEntity, which
        /// CreateEDI casts EDIParam to.
        /// </summary>
        protected override Type GetGenericParameterType(String ediName)
        {
            return typeof(RigaContrattiCanoneArticoloParamEntity);
        }

        protected RigaContrattiCanoneArticoloResult CreateEntityInstance()
        {
            return new RigaContrattiCanoneArticoloResult();
        }

        /// <summary>
        /// Returns the row even when it is invalid; callers must check IsValid, which is false when
        /// the fee cannot be found.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            mEntityInstance = CreateEntityInstance();

            // Leggi i parametri di ingresso

            if (EDIParam != null)
            {
                // When EDIParam is null the field keeps the parameter entity from an earlier call,
                // if there was one.
                mRigaContrattiCanoneArticoloParamEntity = (RigaContrattiCanoneArticoloParamEntity) EDIParam;
            }

            // Imposta i campi in base ai valori d'ingresso e per la chiave
            if (String.IsNullOrWhiteSpace(mRigaContrattiCanoneArticoloParamEntity.Articolo))
            {

                // With no item code, the fee code is the fallback: its billing service becomes the
                // item, and its code, description and periodicity are copied onto the row.
                Canone canone = AlbeTorCRM.GetCanone(AlbeTor, mRigaContrattiCanoneArticoloParamEntity.Canone);

                if (canone.IsValid)
                {

                    mEntityInstance.Canone = canone.CodiceCanone;
                    mEntityInstance.DescrizioneCanone = canone.Descrizione;
                    mRigaContrattiCanoneArticoloParamEntity.Articolo = canone.ServizioFatturazione;
                    mEntityInstance.Periodicita = canone.Periodicita;

                }
                else
                {
                    // Marking the row invalid skips every lookup below, so the row is returned
                    // with only default values.
                    mEntityInstance.IsValid = false;
                }
            }

            // Reperimento informazioni se non si sono verificati errori
            if (mEntityInstance.IsValid)
            {
                // Reperimento o controllo sul Tipo di riga
                if (mRigaContrattiCanoneArticoloParamEntity.TipoRiga == TipoRigaDocumento.Nessuno)
                {
                    // Reads the item type from the item master; an unmapped type or a missing row
                    // yields Nessuno, which sends the product switch to its default branch.
                    mRigaContrattiCanoneArticoloParamEntity.TipoRiga = GetTipoProdotto(mRigaContrattiCanoneArticoloParamEntity.Articolo);
                }

                // Recupero parametri e anagrafica
                if (mParametriAziendaConti == null)
                {
                    // Loaded only once per provider, so the cached company parameters are reused
                    // on later calls.
                    mParametriAziendaConti = Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
                    mNoScontoSuOmaggio = ((Common.ParametriAziendaVendite) mParametriAziendaConti).NoScontoSuOmaggio;
                }

                if (mAnagrafica == null)
                {
                    // TipoAnagrafica is cast between two enum types here, so it relies on their
                    // numeric values lining up.
                    mAnagrafica = Common.AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, (TipoAnagraficaOperativa)mRigaContrattiCanoneArticoloParamEntity.TipoAnagrafica,
                        mRigaContrattiCanoneArticoloParamEntity.IdAnagrafica);
                }

                // Reperimento prodotto per la tipologia specificata
                switch (mRigaContrattiCanoneArticoloParamEntity.TipoRiga)
                {
                    case TipoRigaDocumento.Articolo:
                    case TipoRigaDocumento.Combo:
                    case TipoRigaDocumento.PartitaMagazzino:
                        // Articolo, Combo and PartitaMagazzino rows all take product data from the
                        // item master, priced as of the contract date.
                        mProdottiOperativi = Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, mRigaContrattiCanoneArticoloParamEntity.Articolo,
                            mRigaContrattiCanoneArticoloParamEntity.DataContratto);
                        break;

                    case TipoRigaDocumento.Servizio:
                        if (String.IsNullOrWhiteSpace(mRigaContrattiCanoneArticoloParamEntity.Articolo))
                        {
                            // A service row with no code gets an uncoded service object flagged as
                            // not catalogued, so its description and prices come from the
                            // parameters.
                            mProdottiOperativi = new Common.ProdottiServizi(true); // Servizio non Censito
                        }
                        else
                        {
                            mProdottiOperativi = Common.AlbeTorCommon.GetProdottiServizi(AlbeTor, mRigaContrattiCanoneArticoloParamEntity.Articolo,
                                mRigaContrattiCanoneArticoloParamEntity.DataContratto);
                        }

                        break;

                    case TipoRigaDocumento.Lavorazione:
                        mProdottiOperativi = Common.AlbeTorCommon.GetProdottiLavorazioni(AlbeTor, mRigaContrattiCanoneArticoloParamEntity.Articolo,
                            mRigaContrattiCanoneArticoloParamEntity.DataContratto);
                        break;

                    case TipoRigaDocumento.Cespite:
                        mProdottiOperativi = Common.AlbeTorCommon.GetProdottiCespiti(AlbeTor, mRigaContrattiCanoneArticoloParamEntity.Articolo,
                            mRigaContrattiCanoneArticoloParamEntity.DataContratto);
                        break;

                    default:
                        // Any other type, including Nessuno, gets a bare product object, and every
                        // field below depends on whether it reports IsValid.
                        mProdottiOperativi = new Common.ProdottiBase(); // Descrizione non Censita
                        break;
                }

                if (mProdottiOperativi.IsValid)
                {
                    mEntityInstance.Descrizione = mProdottiOperativi.Descrizione;

                    // **TIPO E ARTICOLO
                    if (mRigaContrattiCanoneArticoloParamEntity.TipoRiga != TipoRigaDocumento.Nessuno)
                    {
                        mEntityInstance.TipoRiga = mRigaContrattiCanoneArticoloParamEntity.TipoRiga;
                    }
                    else
                    {
                        // Reached only when TipoRiga is still Nessuno; the row type is then
                        // derived from the product object itself.
                        mRigaContrattiCanoneArticoloParamEntity.TipoRiga = mProdottiOperativi.ToTipoRigaDocumento();
                        mEntityInstance.TipoRiga = mRigaContrattiCanoneArticoloParamEntity.TipoRiga;
                    }

                    mEntityInstance.Articolo = mProdottiOperativi.CodiceProdotto;

                    // **IVA
                    if (String.IsNullOrWhiteSpace(mRigaContrattiCanoneArticoloParamEntity.Iva))
                    {
                        // GetCodiceIva also refreshes mAliquotaIva as a side effect.
                        mEntityInstance.Iva = GetCodiceIva();
                    }
                    else
                    {
                        mEntityInstance.Iva = mRigaContrattiCanoneArticoloParamEntity.Iva;
                    }

                    // **CONTROPARTITA CONTABILE
                    if (String.IsNullOrWhiteSpace(mRigaContrattiCanoneArticoloParamEntity.ContoContabile))
                    {
                        // Chooses the account from the document properties' four default slots in
                        // order; overridable through the virtual ImpostaContropartita.
                        mEntityInstance.ContoContabile = ImpostaContropartita();
                    }
                    else
                    {
                        mEntityInstance.ContoContabile = mRigaContrattiCanoneArticoloParamEntity.ContoContabile;
                    }

                    // **QUANTITA
                    if (mRigaContrattiCanoneArticoloParamEntity.Quantita != 0)
                    {
                        mEntityInstance.Quantita = mRigaContrattiCanoneArticoloParamEntity.Quantita;
                    }
                    else
                    {
                        // A zero quantity means none was given, so it defaults to one; negative
                        // values are kept as passed.
                        mEntityInstance.Quantita = 1;
                    }

                    // **DESCRIZIONE
                    if (mRigaContrattiCanoneArticoloParamEntity.TipoRiga == TipoRigaDocumento.Servizio && ((Common.ProdottiServizi) mProdottiOperativi).ServizioNonCensito)
                    {
                        // An uncatalogued service has no master description, so the caller's text
                        // is used even when blank.
                        mEntityInstance.Descrizione = mRigaContrattiCanoneArticoloParamEntity.Descrizione;
                        mEntityInstance.TipoRiga = TipoRigaDocumento.Servizio;
                    }
                    else if (mRigaContrattiCanoneArticoloParamEntity.Descrizione != null && !String.IsNullOrWhiteSpace(mRigaContrattiCanoneArticoloParamEntity.Descrizione))
                    {
                        mEntityInstance.Descrizione = mRigaContrattiCanoneArticoloParamEntity.Descrizione;
                    }
                    else
                    {
                        mEntityInstance.Descrizione = mProdottiOperativi.Descrizione;
                    }

                    // **UNITA DI MISURA
                    if (String.IsNullOrWhiteSpace(mRigaContrattiCanoneArticoloParamEntity.UnitaMisura))
                    {
                        if (mRigaContrattiCanoneArticoloParamEntity.TipoRiga != TipoRigaDocumento.Cespite)
                        {
                            // Cespite rows with no unit given get no unit from the product and
                            // keep whatever the result defaults to.
                            mEntityInstance.UnitaMisura = ((Common.ProdottiOperativi) mProdottiOperativi).UnitaMisuraVendita;
                        }
                    }
                    else
                    {
                        mEntityInstance.UnitaMisura = mRigaContrattiCanoneArticoloParamEntity.UnitaMisura;
                    }

                    // The comparison is case- and whitespace-sensitive string equality; an empty
                    // unit matches only an empty base unit.
                    if (mEntityInstance.UnitaMisura == mProdottiOperativi.UnitaMisuraBase)
                    {
                        mEntityInstance.FattoreConversione = 1;
                        mEntityInstance.QuantitaBase = mEntityInstance.Quantita;
                    }
                    else
                    {
                        Pellarex.Magazzino.ArticoloMagazzinoDataLayer dataLayer = CreateDataLayer<Pellarex.Magazzino.ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                        // Example: 3 boxes with a factor of 12 gives QuantitaBase =
                        // ArrotondaQuantita(36).
                        mEntityInstance.FattoreConversione =
                            dataLayer.FattConvUnMis(mEntityInstance.Articolo, mEntityInstance.UnitaMisura);
                        mEntityInstance.QuantitaBase =
                            Common.ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);
                    }

                    // **PREZZI

                    switch (mEntityInstance.TipoRiga)
                    {
                        case TipoRigaDocumento.Articolo:
                        case TipoRigaDocumento.Combo:
                        case TipoRigaDocumento.Lavorazione:
                            ImpostaPrezzi(false);
                            break;
                        case TipoRigaDocumento.Servizio:
                            // An uncatalogued service skips the price-list lookup and is priced
                            // only from the parameters.
                            ImpostaPrezzi(((Common.ProdottiServizi) mProdottiOperativi).ServizioNonCensito);
                            break;
                    }
                }

                // **ALTRI CAMPI

                if (mEntityInstance.IsValid && mEntityInstance.PrezziProdotto.IsValid)
                {
                    // The promotion id comes from the price lookup's detail, so it is set only
                    // when the prices report valid.
                    mEntityInstance.IdPromozione = mEntityInstance.PrezziProdotto.Dettaglio.IdPromozione;
                }
            }

            return mEntityInstance;
        }

        /// <summary>
        /// Picks the VAT code in priority order: a valid declaration of intent on the contract date
        /// (not for Vettore records), then the anagrafica's rate, then the product's. The cached
        /// mAliquotaIva is then brought in line with the code.
        /// </summary>
        private String GetCodiceIva()
        {
            Boolean DichiarazioneIntentoValida =
        Common.AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, mRigaContrattiCanoneArticoloParamEntity.TipoAnagrafica,
            mRigaContrattiCanoneArticoloParamEntity.IdAnagrafica, mRigaContrattiCanoneArticoloParamEntity.DataContratto).IsValid;

            String CodiceIva = String.Empty;

            // CodiceIva is still empty here, so in practice only the declaration's validity and
            // the record type decide this branch.
            if (String.IsNullOrWhiteSpace(CodiceIva) & DichiarazioneIntentoValida && mRigaContrattiCanoneArticoloParamEntity.TipoAnagrafica != TipoAnagrafica.Vettore)
            {
                // The declaration is fetched again here to read its VAT code after the validity
                // check above.
                Common.DichiarazioneIntento DichiarazioneIntento = Common.AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, mRigaContrattiCanoneArticoloParamEntity.TipoAnagrafica,
                    mRigaContrattiCanoneArticoloParamEntity.IdAnagrafica, mRigaContrattiCanoneArticoloParamEntity.DataContratto);
                if (DichiarazioneIntento.IsValid)
                {
                    CodiceIva = DichiarazioneIntento.Iva;
                }
            }

            if (String.IsNullOrWhiteSpace(CodiceIva))
            {
                CodiceIva = mAnagrafica.AliquotaIva;
            }

            if (String.IsNullOrWhiteSpace(CodiceIva) && mProdottiOperativi.IsValid)
            {
                CodiceIva = mProdottiOperativi.AliquotaIva;
            }

            // On the first call, a blank code leaves an empty AliquotaIva instead of a lookup.
            if (mAliquotaIva == null)
            {
                if (!String.IsNullOrWhiteSpace(CodiceIva))
                {
                    mAliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, CodiceIva);
                }
                else
                {
                    mAliquotaIva = new Common.AliquotaIva();
                }
            }
            else if (CodiceIva != mAliquotaIva.Iva)
            {
                mAliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, CodiceIva);
            }

            return CodiceIva;
        }

        /// <summary>
        /// Produces the row's prices: for catalogued products the price list is read and non-zero
        /// parameter values override it, otherwise all values come straight from the parameters.
        /// </summary>
        private void ImpostaPrezzi(Boolean servizioNonCensito)
        {
            Common.PrezziScontiProdottoRigaDocumento ps = null;

            if (!servizioNonCensito)
            {
                // The lookup uses the row's already-resolved item, quantity, unit and conversion
                // factor, so this must run after those are set.
                ps = Common.AlbeTorCommon.GetPrezziScontiProdotto(AlbeTor, mRigaContrattiCanoneArticoloParamEntity.DataContratto, mRigaContrattiCanoneArticoloParamEntity.CodiceProprieta, mEntityInstance.Articolo, mEntityInstance.Quantita,
                    mEntityInstance.UnitaMisura, mRigaContrattiCanoneArticoloParamEntity.Divisa, mRigaContrattiCanoneArticoloParamEntity.TipoAnagrafica, mRigaContrattiCanoneArticoloParamEntity.IdAnagrafica, TipoFamigliaDocumento.CicloAttivo,
                    mEntityInstance.FattoreConversione, mRigaContrattiCanoneArticoloParamEntity.ValoreUnitarioIvato);

                // Forced valid whatever the lookup returned, so IdPromozione is always copied for
                // these rows.
                ps.IsValid = true;

                // Zero means no override, so a caller cannot force a listed price or discount down
                // to zero through these parameters.
                if (mRigaContrattiCanoneArticoloParamEntity.ValoreUnitario != 0)
                {
                    ps.ValoreUnitario = mRigaContrattiCanoneArticoloParamEntity.ValoreUnitario;
                }

                if (mRigaContrattiCanoneArticoloParamEntity.Sconto1 != 0)
                {
                    ps.Sconto1 = mRigaContrattiCanoneArticoloParamEntity.Sconto1;
                }

                if (mRigaContrattiCanoneArticoloParamEntity.Sconto2 != 0)
                {
                    ps.Sconto2 = mRigaContrattiCanoneArticoloParamEntity.Sconto2;
                }

                if (mRigaContrattiCanoneArticoloParamEntity.Sconto3 != 0)
                {
                    ps.Sconto3 = mRigaContrattiCanoneArticoloParamEntity.Sconto3;
                }

                if (mRigaContrattiCanoneArticoloParamEntity.Sconto4 != 0)
                {
                    ps.Sconto4 = mRigaContrattiCanoneArticoloParamEntity.Sconto4;
                }

                if (mRigaContrattiCanoneArticoloParamEntity.ScontoAValore != 0)
                {
                    ps.ScontoAValore = mRigaContrattiCanoneArticoloParamEntity.ScontoAValore;
                }

                if (mRigaContrattiCanoneArticoloParamEntity.ImportoSconto != 0)
                {
                    ps.ImportoSconto = mRigaContrattiCanoneArticoloParamEntity.ImportoSconto;
                }
            }
            else
            {
                // Builds prices only from parameter values, zeros included, with no price-list
                // lookup.
                ps = new Common.PrezziScontiProdottoRigaDocumento(mRigaContrattiCanoneArticoloParamEntity.ValoreUnitario, mRigaContrattiCanoneArticoloParamEntity.Sconto1, mRigaContrattiCanoneArticoloParamEntity.Sconto2, mRigaContrattiCanoneArticoloParamEntity.Sconto3, mRigaContrattiCanoneArticoloParamEntity.Sconto4, mRigaContrattiCanoneArticoloParamEntity.ScontoAValore, mRigaContrattiCanoneArticoloParamEntity.ImportoSconto);
            }

            if (ps != null)
            {
                mEntityInstance.PrezziProdotto = ps;
            }
        }

        /// <summary>
        /// Maps the item's master type to a document row type from the first matching row of
        /// MagAnagraficaArticoli; the code is passed as a query parameter, not spliced into the
        /// SQL.
        /// </summary>
        private TipoRigaDocumento GetTipoProdotto(String Prodotto)
        {
            StringBuilder sqlQuery = new StringBuilder();

            DataParameters DParam = new DataParameters();
            DParam.Add(new DataParameter("@CodArt", DataType.String, Prodotto));

            sqlQuery.Append("SELECT TipoArticolo ");
            sqlQuery.Append("FROM MagAnagraficaArticoli ");
            sqlQuery.Append("WHERE CodArt = @CodArt ");

            System.Data.DataTable dtbRes = new System.Data.DataTable();

            DataDBFactory.DBCreate().ExecuteRead(dtbRes, sqlQuery.ToString(), DParam);


            if (dtbRes.Rows.Count > 0)
            {
                // The stored TipoArticolo value is read as the enum; types with no case here fall
                // through to Nessuno.
                switch (dtbRes.Rows[0].GetField<TipoArticolo>("TipoArticolo"))
                {
                    case TipoArticolo.Articolo:
                        return TipoRigaDocumento.Articolo;
                    case TipoArticolo.Servizio:
                        return TipoRigaDocumento.Servizio;
                    case TipoArticolo.Timbratura:
                        // Timbratura items map to Lavorazione rows.
                        return TipoRigaDocumento.Lavorazione;
                    case TipoArticolo.Cespite:
                        return TipoRigaDocumento.Cespite;
                    case TipoArticolo.Combo:
                        // A combo item maps to the Combo row type.
                        return TipoRigaDocumento.Combo;
                }
            }


            // Also returned when no item has this code, for example when the fee's billing service
            // code is blank.
            return TipoRigaDocumento.Nessuno;
        }

        /// <summary>
        /// Properties are always read for the Ordine document family, with the caller's property
        /// code.
        /// </summary>
        protected virtual String ImpostaContropartita()
        {
            if (mProprieta == null)
            {
                mProprieta = Common.AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.Ordine, mRigaContrattiCanoneArticoloParamEntity.CodiceProprieta);
            }

            String contropartitaProdotto = String.Empty;


            // contropartitaProdotto is still empty, so the first slot is always tried.
            if (String.IsNullOrWhiteSpace(contropartitaProdotto))
            {
                // Each slot names a source, and the first slot giving a non-blank account wins.
                // Example: slot 1 Nessuno yields empty, slot 2 Azienda yields the company's
                // customer account.
                contropartitaProdotto = DefaultContropartita(mProprieta.Contropartita1, mProprieta.Contropartita);
            }

            if (String.IsNullOrWhiteSpace(contropartitaProdotto))
            {
                contropartitaProdotto = DefaultContropartita(mProprieta.Contropartita2, mProprieta.Contropartita);
            }

            if (String.IsNullOrWhiteSpace(contropartitaProdotto))
            {
                contropartitaProdotto = DefaultContropartita(mProprieta.Contropartita3, mProprieta.Contropartita);
            }

            if (String.IsNullOrWhiteSpace(contropartitaProdotto))
            {
                contropartitaProdotto = DefaultContropartita(mProprieta.Contropartita4, mProprieta.Contropartita);
            }

            // Empty when all four slots give nothing.
            return contropartitaProdotto;
        }

        /// <summary>
        /// Resolves one default-account slot to an account code; the second argument is used only
        /// for the TipoDocumento source.
        /// </summary>
        private String DefaultContropartita(TipoDefaultContropartita tipoContropartita, String contropartitaProprieta)
        {
            String contropartita = String.Empty;

            switch (tipoContropartita)
            {
                case TipoDefaultContropartita.Nessuno:
                    contropartita = String.Empty;
                    break;
                case TipoDefaultContropartita.FornitoreCliente:
                    // Uses the customer/supplier account only when that record loaded as valid;
                    // otherwise the slot yields empty.
                    if (mAnagrafica.IsValid)
                    {
                        contropartita = mAnagrafica.Contropartita;
                    }

                    break;
                case TipoDefaultContropartita.Articolo:
                    // Casts the product to ProdottiOperativi to read its sales account, so this
                    // source relies on the loaded product being of that type.
                    contropartita = ((Common.ProdottiOperativi) mProdottiOperativi).ContropartitaVendita;
                    break;
                case TipoDefaultContropartita.Azienda:
                    // Uses the company-level customer account from the parameters loaded in
                    // CreateEDI.
                    contropartita = mParametriAziendaConti.ContropartitaClienti;
                    break;
                case TipoDefaultContropartita.TipoDocumento:
                    contropartita = contropartitaProprieta;
                    break;
            }

            // Enum values without a case also return the empty initial value.
            return contropartita;
        }
    }
}
