/*
 * Works out the VAT code and the counter-account for one operational document row, and holds
 * helpers that read an article's type and compare supply-condition categories. GetCodiceIva walks
 * a chain of fallback sources for the VAT code and keeps the cached rate in mAliquotaIva matching
 * the code it returns. ImpostaContropartita loads the document properties once, then tries up to
 * four configured default slots in order, and DefaultContropartita turns each slot into an
 * account. Both rely on instance state such as mRigaDocumentoOperativoParamEntity, mAnagrafica,
 * mProdottiOperativi and mParametriAziendaConti being filled before they are called.
 */
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System;
using Pellarex.Qualita;

namespace Pellarex.Operativi
{
    public partial class RigaDocumentoResultDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Each fallback runs only while the code is still null, empty or whitespace. The order is:
        /// the supplier exempt code (not for B2C credit notes), then a valid declaration of intent,
        /// then the registry rate, then the product rate when the product is valid. After that
        /// comes the margin override, and last the company default. As a side effect the method
        /// refreshes mAliquotaIva.
        /// </summary>
        protected virtual string GetCodiceIva()
        {
            var codiceIva = string.Empty;

            // A blank IvaEsente in the company parameters leaves the code empty, so the later
            // sources still apply to suppliers.
            if (mRigaDocumentoOperativoParamEntity.TipoAnagrafica == TipoAnagrafica.Fornitore && mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.B2CNoteCredito)
            {
                codiceIva = mParametriAziendaConti.IvaEsente;
            }
            if (string.IsNullOrWhiteSpace(codiceIva))
            {
                // The declaration is looked up by its id and the document date, and never for Voce
                // registries. An invalid declaration leaves the code blank for the next fallback.
                if (mRigaDocumentoOperativoParamEntity.SoggettoDichiarazioneIntento && mRigaDocumentoOperativoParamEntity.TipoAnagrafica != TipoAnagrafica.Voce)
                {
                    var logTimeResult = Logger.StartTime("*** GetDichiarazioneIntento ***");
                    var dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, mRigaDocumentoOperativoParamEntity.IdDichiarazione, mRigaDocumentoOperativoParamEntity.DataDocumento);
                    if (dichiarazioneIntento.IsValid)
                    {
                        codiceIva = dichiarazioneIntento.Iva;
                    }
                    Logger.StopTime(logTimeResult);
                }
            }
            if (string.IsNullOrWhiteSpace(codiceIva))
            {
                codiceIva = mAnagrafica.AliquotaIva;
            }
            if (string.IsNullOrWhiteSpace(codiceIva) && mProdottiOperativi.IsValid)
            {
                codiceIva = mProdottiOperativi.AliquotaIva;
            }

            // This step ignores what the earlier steps found and overwrites the code for listed
            // document types. For example, with IvaAlMargine on, a blank purchase code and a set
            // sales code, a FatturaRicevuta row gets a blank code, which the company default then
            // fills. Document types in neither list keep the earlier code.
            if (mProdottiOperativi.IvaAlMargine && (!string.IsNullOrWhiteSpace(mProdottiOperativi.CodIvaAlMargineAcq) || !string.IsNullOrWhiteSpace(mProdottiOperativi.CodIvaAlMargineVen)))
            {
                if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.FatturaAcquistoAllegata ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.NotaAccreditoAcquistoAllegata ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.CorrispettiviAcquisto ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.DDTRicevuto)
                {
                    codiceIva = mProdottiOperativi.CodIvaAlMargineAcq;
                }
                if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.FatturaImmediata ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.FatturaImmediataAllegato ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.NotaAccreditoVenditaAllegato ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.Preventivo ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.DDTEmesso ||
                    mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.Corrispettivo)
                {
                    codiceIva = mProdottiOperativi.CodIvaAlMargineVen;
                }
            }

            // This is the final fallback, and GetParametriAziendaAnalitica performs a fresh lookup
            // each time it is reached.
            if (string.IsNullOrWhiteSpace(codiceIva))
            {
                codiceIva = GetParametriAziendaAnalitica().IvaDefault;
            }

            // On the first call a blank code gives an empty AliquotaIva instance rather than a
            // lookup. Later calls then compare against that instance's Iva.
            if (mAliquotaIva == null)
            {
                if (!string.IsNullOrWhiteSpace(codiceIva))
                {
                    var logTimeResult = Logger.StartTime("*** GetAliquotaIva ***");
                    mAliquotaIva = AlbeTorCommon.GetAliquotaIva(AlbeTor, codiceIva);
                    Logger.StopTime(logTimeResult);
                }
                else
                {
                    mAliquotaIva = new AliquotaIva();
                }
            }
            //Metodo richiamato più volte, si va a rileggere l'aliquota solo se questa è variata
            else if (codiceIva != mAliquotaIva.Iva)
            {
                var logTimeResult = Logger.StartTime("*** GetAliquotaIva ***");
                mAliquotaIva = AlbeTorCommon.GetAliquotaIva(AlbeTor, codiceIva);
                Logger.StopTime(logTimeResult);
            }
            return codiceIva;
        }

        /// <summary>
        /// Nothing is cached here: every call queries the parameters again and overwrites
        /// mParametriAziendaAnalitica.
        /// </summary>
        protected ParametriAziendaAnalitica GetParametriAziendaAnalitica(){
            var logTimeResult = Logger.StartTime("*** GetParametriAziendaAnalitica ***");
            mParametriAziendaAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            Logger.StopTime(logTimeResult);
            return mParametriAziendaAnalitica;
        }

        /// <summary>
        /// The lookup uses mEntityInstance.ContoContabile and is kept after the first non-null
        /// result. A later change to ContoContabile is therefore not reflected, while a null result
        /// is fetched again on the next call.
        /// </summary>
        protected PianoDeiConti GetPianoDeiConti(){
            if(mPianoDeiConti == null)
			{
                mPianoDeiConti = AlbeTorCommon.GetPianoDeiConti(AlbeTor, mEntityInstance.ContoContabile);
			}
            return mPianoDeiConti;
        }

        /// <summary>
        /// The properties are fetched once per instance from the row's family and property. The
        /// four slots are then tried in order and the first non-blank account wins. For example, if
        /// slot 1 is Nessuno (blank) and slot 2 is FornitoreCliente with a valid registry, the
        /// registry's account is returned and slots 3 and 4 are never evaluated.
        /// </summary>
        protected virtual string ImpostaContropartita()
        {
            var logTimeResult = Logger.StartTime("*** Contropartita ***");
            if (mProprieta == null)
            {
                mProprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, mRigaDocumentoOperativoParamEntity.TipoFamiglia, mRigaDocumentoOperativoParamEntity.Proprieta);
            }
            var contropartita = string.Empty;
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(mProprieta.Contropartita1, mProprieta.Contropartita);
            }
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(mProprieta.Contropartita2, mProprieta.Contropartita);
            }
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(mProprieta.Contropartita3, mProprieta.Contropartita);
            }
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(mProprieta.Contropartita4, mProprieta.Contropartita);
            }
            Logger.StopTime(logTimeResult);
            return contropartita;
        }

        /// <summary>
        /// Turns one slot type into an account. contropartitaProprieta is used only by the
        /// Proprieta case, and enum values not listed return an empty string.
        /// </summary>
        protected virtual string DefaultContropartita(TipoDefaultContropartita tipoContropartita, string contropartitaProprieta)
        {
            var contropartita = string.Empty;
            switch (tipoContropartita)
            {
                case TipoDefaultContropartita.Nessuno:
                    contropartita = string.Empty;
                    break;
                case TipoDefaultContropartita.FornitoreCliente:
                    // An invalid registry yields an empty account, so the caller moves on to the
                    // next slot.
                    if (mAnagrafica.IsValid)
                    {
                        contropartita = mAnagrafica.Contropartita;
                    }
                    break;
                case TipoDefaultContropartita.Articolo:
                    // Variant article rows get no article account. Otherwise the sales account is
                    // used for active-cycle documents other than customer orders, for
                    // passive-cycle B2C credit notes and for treasury documents; every other case
                    // takes the purchase account. The casts require mProdottiOperativi to be a
                    // ProdottiOperativi.
                    if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.RigaArticoliVariante)
                    {
                        if ((mRigaDocumentoOperativoParamEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo
                            && mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.OrdineDaCliente) ||
                            (mRigaDocumentoOperativoParamEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo
                            && mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.B2CNoteCredito) ||
                            mRigaDocumentoOperativoParamEntity.TipoFamiglia == TipoFamigliaDocumento.Tesoreria)
                        {
                            contropartita = ((ProdottiOperativi)mProdottiOperativi).ContropartitaVendita;
                        }
                        else
                        {
                            contropartita = ((ProdottiOperativi)mProdottiOperativi).ContropartitaAcquisto;
                        }
                    }
                    break;
                case TipoDefaultContropartita.Fornitore:
                    // The general supplier account from the company parameters is chosen only for
                    // supplier registries, and every other registry type gets the general customer
                    // account.
                    if (mRigaDocumentoOperativoParamEntity.TipoAnagrafica == TipoAnagrafica.Fornitore)
                    {
                        contropartita = mParametriAziendaConti.ContropartitaFornitori;
                    }
                    else
                    {
                        contropartita = mParametriAziendaConti.ContropartitaClienti;
                    }
                    break;
                case TipoDefaultContropartita.Proprieta:
                    contropartita = contropartitaProprieta;
                    break;
            }
            return contropartita;
        }

        public RigaDocumentoResultDataInfoProvider()
        {
        }

        /// <summary>
        /// Reads the article type with a parameterised query on the article code and maps it to a
        /// row type, with Kit mapping to Servizio. Only the first row is read, and a missing
        /// article or an unmapped type returns Nessuno.
        /// </summary>
        private TipoRigaDocumento GetTipoProdotto(string Prodotto)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("@CodArt", DataType.String, Prodotto));
            sb.Append("SELECT TipoArticolo ");
            sb.Append("FROM MagAnagraficaArticoli ");
            sb.Append("WHERE CodArt = @CodArt ");

            var dt = new DataTable();
            var dbObj = DataDBFactory.DBCreate();
            dbObj.ExecuteRead(dt, sb.ToString(), dataParameters);

            if (dt.Rows.Count > 0)
            {
                switch (dt.Rows[0].GetField<Pellarex.Enum.TipoArticolo>("TipoArticolo"))
                {
                    case TipoArticolo.Semplice:
                        return TipoRigaDocumento.Articolo;
                    case TipoArticolo.Kit:
                        return TipoRigaDocumento.Servizio;
                    case TipoArticolo.KitPadre:
                        return TipoRigaDocumento.RigaKitVendita;
                    case TipoArticolo.Variante:
                        return TipoRigaDocumento.RigaArticoliVariante;
                    case TipoArticolo.VariantePadre:
                        return TipoRigaDocumento.RigaArticoliVariantePadre;
                }
            }
            return TipoRigaDocumento.Nessuno;
        }

        /// <summary>
        /// The cast throws InvalidCastException unless mProdottiOperativi is a ProdottiArticoli, so
        /// this suits article rows only.
        /// </summary>
        private bool IsStessaCategoriaMerceologica(CondizioneGeneraleFornituraRigheArticoli condizione)
        {
            return condizione.CategoriaMerceologica == ((ProdottiArticoli)mProdottiOperativi).CategoriaMerceologica;
        }

        /// <summary>
        /// The same pattern applies here for services: mProdottiOperativi must be a ProdottiServizi
        /// for the cast to succeed.
        /// </summary>
        private bool IsStessaCategoriaServizi(CondizioneGeneraleFornituraRigheServizi condizione)
        {
            return condizione.CategoriaServizi == ((ProdottiServizi)mProdottiOperativi).CategoriaServizi;
        }
    }
}
