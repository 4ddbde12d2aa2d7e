/*
 * Builds the result entity for one operational document line from a line parameter object. If the
 * line type is automatic, it first resolves the type. It then loads the matching product data,
 * rejects type combinations that conflict with a service product, and fills the result through
 * FillRigaDocumentoResult. When both the line and its prices are valid, it may add a promotion
 * line and copies the promotion figures from the price detail. State lives in fields shared across
 * the partial class, so the parameter field must be set before the product switch reads it.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using Pellarex.Enum;
using Pellarex.Qualita;
using Pellarex.EstroAF.Factories;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    public partial class RigaDocumentoResultDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Field

        /// <summary>
        /// The result being assembled; CreateEDI creates it, the fill and promotion steps mutate
        /// it, and CreateEDI returns it.
        /// </summary>
        protected RigaDocumentoOperativoResult mEntityInstance;
        protected AnagraficaOperativa mAnagrafica;
        protected ProdottiBase mProdottiOperativi;

        protected RigaDocumentoOperativoParamEntity mRigaDocumentoOperativoParamEntity;

        protected ProprietaDocumentoOperativo mProprieta;

        protected ParametriAziendaMagazzino mParametriAziendaMagazzino;
        private ParametriAziendaAnalitica mParametriAziendaAnalitica;

        protected ArticoloMagazzinoDataLayer mArticoloMagazzinoDAL;

        protected AliquotaIva mAliquotaIva;
        private ParametriAziendaConti mParametriAziendaConti;
        private bool mNoScontoSuOmaggio;

        private GenerazioneRigheRaeeParamEntity mEntityParam;

        private PianoDeiConti mPianoDeiConti;

        private CondizioneGeneraleFornitura mCondizioneGeneraleFornitura;

        private ParametriCRM mParametriCRM;
        private bool mNuovaRigaAZero = false;
        #endregion

        #region Metodi
        /// <summary>
        /// Ignores the name and always reports the line result type.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RigaDocumentoOperativoResult);
        }

        /// <summary>
        /// Ignores the name and always reports the line parameter type.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(RigaDocumentoOperativoParamEntity);
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            long starTime = Common.Logger.StartTime(entityName, this.mItemName);

            // The parameter is taken from EDIParam only while the field is still unset, so a value
            // already stored in the field is kept.
            if (this.EDIParam != null && mRigaDocumentoOperativoParamEntity == null) mRigaDocumentoOperativoParamEntity = (RigaDocumentoOperativoParamEntity)this.EDIParam;

            mEntityInstance = CreateEntityInstance();

            // An automatic type is resolved before loading products. Warehouse orders are forced
            // to SM_Varianti_Prodotti; other documents get the type from GetTipoProdotto on the
            // article code.
            if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Automatico)
            {
                if (mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.OrdineAMagazzino)
                {
                    mRigaDocumentoOperativoParamEntity.TipoRiga = GetTipoProdotto(mRigaDocumentoOperativoParamEntity.Articolo);
                }
                else
                {
                    mRigaDocumentoOperativoParamEntity.TipoRiga = TipoRigaDocumento.SM_Varianti_Prodotti;
                }
            }
            long prodottiStartTime = Common.Logger.StartTime("*** Edi Prodotti ***");
            // The line type picks the product loader, and Articolo, Kit, SM_Varianti_Prodotti and
            // Varianti share the article loader. Any other type, including Automatico if still
            // unresolved, gets an empty ProdottiBase.
            switch (mRigaDocumentoOperativoParamEntity.TipoRiga)
            {
                case TipoRigaDocumento.Articolo:
                case TipoRigaDocumento.Kit:
                case TipoRigaDocumento.SM_Varianti_Prodotti:
                case TipoRigaDocumento.Varianti:
                    mProdottiOperativi = AlbeTorCommon.GetProdottiArticoli(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo, mRigaDocumentoOperativoParamEntity.DataDocumento);
                    break;
                case TipoRigaDocumento.Servizio:
                    // A service line with a blank or whitespace article code gets a
                    // ProdottiServizi built with true instead of a lookup by code.
                    if (string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.Articolo))
                    {
                        mProdottiOperativi = new ProdottiServizi(true);
                    }
                    else
                    {
                        mProdottiOperativi = AlbeTorCommon.GetProdottiServizi(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo, mRigaDocumentoOperativoParamEntity.DataDocumento);
                    }
                    break;
                case TipoRigaDocumento.Lavorazione:
                    mProdottiOperativi = AlbeTorCommon.GetProdottiLavorazioni(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo, mRigaDocumentoOperativoParamEntity.DataDocumento);
                    break;
                case TipoRigaDocumento.Cespite:
                    mProdottiOperativi = AlbeTorCommon.GetProdottiCespiti(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo, mRigaDocumentoOperativoParamEntity.DataDocumento);
                    break;
                default:
                    mProdottiOperativi = new ProdottiBase();
                    break;
            }
            Common.Logger.StopTime(prodottiStartTime);

            if (mProdottiOperativi.IsValid)
            {
                // Because && binds tighter than ||, the line is rejected in two cases when the
                // product maps to Servizio. The first is a non-automatic, non-kit type that
                // differs from Servizio; the second is any kit line. For example, type Articolo
                // with a service product is rejected, while type Lavorazione with a product
                // mapping to Articolo passes.
                if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Automatico && mProdottiOperativi.ToTipoRigaDocumento() != mRigaDocumentoOperativoParamEntity.TipoRiga && mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Kit && mProdottiOperativi.ToTipoRigaDocumento() == TipoRigaDocumento.Servizio ||
                   mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Kit && mProdottiOperativi.ToTipoRigaDocumento() == TipoRigaDocumento.Servizio)
                {
                    mEntityInstance.IsValid = false;
                    // The {0} placeholder takes the article code, and the message is added with
                    // code -1 as an error.
                    mEntityInstance.MessaggiErroreImportazione.Add(new EstroAF.MessageItem("Per il prodotto {0} il tipo riga fornito è non compatibile con il tipo prodotto", -1, MessageType.Error, mRigaDocumentoOperativoParamEntity.Articolo));
                }
                else
                {
                    if (mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Automatico)
                    {

                        // If the type is still automatic here, an article on a warehouse order
                        // becomes SM_Varianti_Prodotti; otherwise the product's own mapped line
                        // type is used.
                        if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineAMagazzino && mProdottiOperativi.TipoProdotto == TipoArticolo.Articolo)
                            mRigaDocumentoOperativoParamEntity.TipoRiga = TipoRigaDocumento.SM_Varianti_Prodotti;
                        else
                            mRigaDocumentoOperativoParamEntity.TipoRiga = mProdottiOperativi.ToTipoRigaDocumento();

                        // The resolved type is written back to both the parameter and the result,
                        // so later steps see the same value.
                        mEntityInstance.TipoRiga = mRigaDocumentoOperativoParamEntity.TipoRiga;

                    }
                    else
                    {
                        mEntityInstance.TipoRiga = mRigaDocumentoOperativoParamEntity.TipoRiga;
                    }

                    FillRigaDocumentoResult();
                }
            }
            else
            {
                // With invalid product data the result is still filled. An automatic type is not
                // copied, leaving the result's type as CreateEntityInstance set it.
                if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Automatico)
                {
                    mEntityInstance.TipoRiga = mRigaDocumentoOperativoParamEntity.TipoRiga;
                }
                FillRigaDocumentoResult();
            }

            // NonGenerareRighePromozioni only suppresses the extra promotion line. The promotion
            // id and the paid and total quantities are still copied whenever the line and prices
            // are valid.
            if (mEntityInstance.IsValid && mEntityInstance.PrezziProdotto.IsValid)
            {
                if (!mRigaDocumentoOperativoParamEntity.NonGenerareRighePromozioni)
                {
                    GeneraRigaPromozione();
                }

                mEntityInstance.IdPromozione = mEntityInstance.PrezziProdotto.Dettaglio.IdPromozione;
                mEntityInstance.QuantitaPagata = mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaPagata;
                mEntityInstance.QuantitaTotale = mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale;
            }

            // This closes the timer opened at the start, so the logged time covers product
            // loading, filling and promotions.
            Common.Logger.StopTime(starTime);

            return mEntityInstance;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            // The direct cast throws InvalidCastException if EDIParam holds a different type.
            return CreateEDIArrayPrivate(entityName, (RigaDocumentoOperativoParamEntity)this.EDIParam);
        }
        #endregion
    }
}
