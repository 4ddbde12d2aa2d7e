/*
 * Reads the service-related data of one article into ProdottiServizi. Beyond the sales and
 * purchase pricing, discount, account and cost-centre fields, it covers RAEE contribution,
 * fee-line type, currency, prepaid account, service category, withholding and margin-VAT fields.
 * CreateEDI keys the query by the code in EDIParam. When validity dates are enabled for the
 * company and a date is given, it keeps only articles whose FineValidita is after that date or
 * NULL.
 */
using System;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Provider dei dati di Articoli/Servizi per Edi Data Info.
    /// </summary>
    public class ProdottiServiziDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        /// <summary>
        /// EDIName is ignored; ProdottiServizi is always reported, matching the type ExecuteRead
        /// fills below.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiServizi);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(ProdottiParamEntity);
        }

        protected override EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {            
            StringBuilder sqlStr = new StringBuilder();

            sqlStr.Append("SELECT MAGAnagraficaArticoli.CodArt, MAGAnagraficaArticoli.Descrizione, CodUnMisBase, CodIva, MAGAnagraficaArticoli.FineValidita, TipoArticolo, ");
            sqlStr.Append("CodUnMisVend, CodUnMisAcq, PrezzoVendita, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, CostoAcquisto,");
            sqlStr.Append("PercSconto1Acq, PercSconto2Acq, PercSconto3Acq, PercSconto4Acq, ScontoAValoreAcq, CodCatScontoArt, CodCatScontoArtFornitore,");
            sqlStr.Append("CodContoVend, CodContoAcq, CodCatProvvArt, CodStat, CodContoANAVenComDefault, CodContoANAAcqComDefault, CodCausaleANAVenComDefault,");
            sqlStr.Append("CodCausaleANAAcqComDefault, CodCdcVen, CodCdcAcq, CodSottoCdcVen, CodSottoCdcAcq, CodContoANACdcVen, CodContoANACdcAcq,");
            sqlStr.Append("EsplodiNoteInAutomatico, NonStampareNoteEsplose, FattoreConversioneVariabile, IdFornitore, IdUltFornitore, CodLineaProdotto,");
            // Service-specific columns start here; unprefixed names are resolved across both
            // joined tables, and any name present in both would make the query ambiguous.
            sqlStr.Append("CodContoANAVenComDefault, CodContoANAAcqComDefault, ContributoRAEE, TipoRigaParcella, CodDivisa, CodContoPrepagato, ServizioDetratto, CodCatServizi, SoggettoARitenutaAccontoAttiva, EscludidaProvvigioni, ");
            sqlStr.Append("IvaAlMargine, CodIvaAlMargineAcq, CodIvaALMargineVen, CodReparto ");
            sqlStr.Append("FROM MAGAnagraficaArticoli ");
            // The LEFT JOIN keeps the article when it has no MAGArticoliProduzione row; columns
            // from that table then come back NULL.
            sqlStr.Append("LEFT JOIN MAGArticoliProduzione ON MAGAnagraficaArticoli.CodArt = MAGArticoliProduzione.CodArt ");
            sqlStr.Append("WHERE MAGAnagraficaArticoli.CodArt = @CodArt ");

            // L'argomento dell'EDI deve per forza essere derivato da EntityParamInfoBase.
            ProdottiParamEntity edipmodel = EDIParam as ProdottiParamEntity;
            EstroAF.DataParameters parameters = new EstroAF.DataParameters();
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            // A null result from the as cast above makes reading Prodotto throw
            // NullReferenceException.
            parameters.Add(new EstroAF.DataParameter("@CodArt", EstroAF.DataType.String, edipmodel.Prodotto));

            // Both conditions are needed: the company setting on, and a DataValidita other than
            // the unset DateTime.MinValue.
            if ((AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita) && edipmodel.DataValidita != DateTime.MinValue)
            {
                // The clause follows the WHERE already in the builder, hence its leading AND; the
                // comparison is strict.
                sqlStr.Append("AND (MAGAnagraficaArticoli.FineValidita > CONVERT(DATETIME, @DataValidita, 103) OR MAGAnagraficaArticoli.FineValidita IS NULL) ");
                parameters.Add(new EstroAF.DataParameter("@DataValidita", EstroAF.DataType.Date, edipmodel.DataValidita));
            }

            return db.ExecuteRead<ProdottiServizi>(sqlStr.ToString(), parameters);
        }
    }
}
