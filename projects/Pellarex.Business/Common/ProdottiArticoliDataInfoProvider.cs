/*
 * Loads the full master record of one article, including its variant setup, for the EstroAF
 * data-info engine. GetEDIType and GetGenericParameterType tell the base class which result and
 * parameter types to use. CreateEDI then reads the article code from EDIParam and builds one
 * SELECT over MAGAnagraficaArticoli joined to its production, variant-definition and variant
 * tables. DataDB.ExecuteRead maps the rows to ProdottiArticoli. Unlike the other product providers
 * here, it adds no validity-date filter, so an article is returned even after its FineValidita.
 */
using System;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Provider dei dati di Articoli prodotto per Edi Data Info.
    /// </summary>
    public class ProdottiArticoliDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        /// <summary>
        /// EDIName is ignored: the same type that CreateEDI reads into is always reported.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiArticoli);
        }

        /// <summary>
        /// CreateEDI casts EDIParam to this type, so the two must stay in step.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(ProdottiParamEntity);
        }
                
        protected override EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {            
            StringBuilder sqlStr = new StringBuilder();                                                                                                       

            // SQL Server resolves unprefixed columns across all joined tables, and a name found in
            // more than one of them makes the query fail as ambiguous, so columns added from
            // joined tables need a prefix.
            sqlStr.Append("SELECT MAGAnagraficaArticoli.CodArt, MAGAnagraficaArticoli.Descrizione, CodUnMisBase, CodIva, MAGAnagraficaArticoli.FineValidita, TipoArticolo,");
            sqlStr.Append("CodUnMisVend, CodUnMisAcq, PrezzoVendita, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, CostoAcquisto,");
            sqlStr.Append("PercSconto1Acq, PercSconto2Acq, PercSconto3Acq, PercSconto4Acq, ScontoAValoreAcq, CodCatScontoArt, CodCatScontoArtFornitore,");
            sqlStr.Append("CodContoVend, CodContoAcq, CodCatProvvArt, CodStat, CodContoANAVenComDefault, CodContoANAAcqComDefault, CodCausaleANAVenComDefault,");
            sqlStr.Append("CodCausaleANAAcqComDefault, CodCdcVen, CodCdcAcq, CodSottoCdcVen, CodSottoCdcAcq, CodContoANACdcVen, CodContoANACdcAcq,");
            sqlStr.Append("EsplodiNoteInAutomatico, NonStampareNoteEsplose, FattoreConversioneVariabile, IdFornitore, IdUltFornitore, CodLineaProdotto, CodContoANAVenComDefault, CodContoANAAcqComDefault,");
            sqlStr.Append("TipoArticoloProduzione, PesoNetto, PesoLordo, Cubaggio, SoggettoContributoRAEE, NrColli, NrPezziPerCollo, CodMerc, CodFamiglia, CodClasse, CodNatura, CodMarca,");
            sqlStr.Append("CodModello, CodReparto, CodCategoriaVal, FlagSoggettoConai, CodMaterialeConai,IdTipologiaConai, CodDepProvenienza, CodDepTerzista,SoggettoContributoRAEE, NoMagazzino,");
            sqlStr.Append("GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, CodClasseNumerazioneLotti,");
            sqlStr.Append("GestitoMatricole, MatricoleAutomatiche, MatricolaEsterna, MatricolaEsternaObbligatoria, GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole, GestitoVarianti, NrVarianti,");
            sqlStr.Append("Provenienza, TipoValorizzazione, PercSfrido, SoggettoARitenutaAccontoAttiva, EscludidaProvvigioni, IvaAlMargine, CodIvaAlMargineAcq, CodIvaALMargineVen, ");
            // ISNULL turns a NULL from the LEFT JOIN, or a null code, into an empty string. An
            // article with no ADV row therefore gets 0, and one whose CodArtBaseVariante holds a
            // code gets 1, typed as BIT.
            sqlStr.Append("ArticoloGeneratoDaBaseVariante = CASE WHEN ISNULL(ADV.CodArtBaseVariante,'') <> '' THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END, MAGAnagraficaArticoli.IdRevisione, ");
            sqlStr.Append("CodArtBaseVariante = ADV.CodArtBaseVariante, ");
            sqlStr.Append("Separatore1 = ADV.Separatore1, Parametro1 = ADV.Parametro1, CodVarianteParametro1 = ADV.CodVarianteParametro1, ");
            sqlStr.Append("Separatore2 = ADV.Separatore2, Parametro2 = ADV.Parametro2, CodVarianteParametro2 = ADV.CodVarianteParametro2, ");
            sqlStr.Append("Separatore3 = ADV.Separatore3, Parametro3 = ADV.Parametro3, CodVarianteParametro3 = ADV.CodVarianteParametro3, ");
            sqlStr.Append("Separatore4 = ADV.Separatore4, Parametro4 = ADV.Parametro4, CodVarianteParametro4 = ADV.CodVarianteParametro4, ");
            sqlStr.Append("Separatore5 = ADV.Separatore5, Parametro5 = ADV.Parametro5, CodVarianteParametro5 = ADV.CodVarianteParametro5, ");
            sqlStr.Append("Separatore6 = ADV.Separatore6, CodFamigliaAttributo, IdClasseCollaudo, GestioneBarCodeVarianti, ");
            // This is the last select item, so it has no trailing comma before FROM.
            sqlStr.Append("CodCategoriaVariante1 = AV.CodCategoriaVariante1, CodCategoriaVariante2 = AV.CodCategoriaVariante2, CodCategoriaVariante3 = AV.CodCategoriaVariante3, CodCategoriaVariante4 = AV.CodCategoriaVariante4, CodCategoriaVariante5 = AV.CodCategoriaVariante5 ");
            sqlStr.Append("FROM MAGAnagraficaArticoli ");
            // LEFT JOINs keep the article even without production, variant-definition or variant
            // rows; those columns then come back NULL.
            sqlStr.Append("LEFT JOIN MAGArticoliProduzione ON MAGAnagraficaArticoli.CodArt = MAGArticoliProduzione.CodArt ");
            sqlStr.Append("LEFT JOIN MAGArticoliDefinizioneVariante ADV ON MAGAnagraficaArticoli.CodArt = ADV.CodArt ");
            sqlStr.Append("LEFT JOIN MAGArticoliVarianti AV ON MAGAnagraficaArticoli.CodArt = AV.CodArt ");
            sqlStr.Append("WHERE MAGAnagraficaArticoli.CodArt = @CodArt ");

            // L'argomento dell'EDI deve per forza essere derivato da EntityParamInfoBase.
            ProdottiParamEntity edipmodel = EDIParam as ProdottiParamEntity;
            EstroAF.DataParameters parameters = new EstroAF.DataParameters();
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            // If EDIParam is not a ProdottiParamEntity, the as cast yields null and reading
            // Prodotto throws NullReferenceException. The name must match @CodArt in the WHERE
            // clause.
            parameters.Add(new EstroAF.DataParameter("@CodArt", EstroAF.DataType.String, edipmodel.Prodotto));

            // The StringBuilder becomes the final SQL only here, so every Append must come before
            // this call.
            return db.ExecuteRead<ProdottiArticoli>(sqlStr.ToString(), parameters);
        }
    }
}
