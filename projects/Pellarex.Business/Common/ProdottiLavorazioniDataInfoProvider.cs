/*
 * Reads the processing-related data of one article into ProdottiLavorazioni. This covers units of
 * measure, costs, sale and purchase prices and discounts, accounts, cost centres, suppliers and
 * CodLavEsterna. All of it comes from MAGAnagraficaArticoli alone, selected by the code in the
 * ProdottiParamEntity passed as EDIParam. If the company enables validity dates and the caller
 * gives a date, the query also drops articles whose FineValidita is not after it.
 */
using System;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Provider dei dati di Articoli/Lavorazioni per Edi Data Info.
    /// </summary>
    public class ProdottiLavorazioniDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiLavorazioni);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(ProdottiParamEntity);
        }
        
        /// <summary>
        /// entityName is not used; only the article code and the optional date change the query.
        /// </summary>
        protected override EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sqlStr = new StringBuilder();

            // No table is joined, so every listed column must exist in MAGAnagraficaArticoli.
            sqlStr.Append("SELECT MAGAnagraficaArticoli.CodArt, MAGAnagraficaArticoli.Descrizione, CodUnMisBase, CodUnMisAcq, CodUnMisVend, CodIva, MAGAnagraficaArticoli.FineValidita, TipoArticolo, ImportoCosto, ");
            sqlStr.Append("ImportoCosto, CodLavEsterna, PrezzoVendita, PercSconto1, PercSconto2, PercSconto3, PercSconto4, PercSconto1Acq, PercSconto2Acq, PercSconto3Acq, PercSconto4Acq, ScontoAValore, ScontoAValoreAcq, CostoAcquisto, ");
            sqlStr.Append("CodCatScontoArt, CodCatScontoArtFornitore, CodContoVend, CodContoAcq, CodCatProvvArt, CodStat, CodContoANAVenComDefault, CodContoANAAcqComDefault, CodCausaleANAVenComDefault, ");
            sqlStr.Append("CodCausaleANAAcqComDefault, CodCdcVen, CodCdcAcq, CodSottoCdcVen, CodSottoCdcAcq, CodContoANACdcVen, CodContoANACdcAcq, ");
            sqlStr.Append("EsplodiNoteInAutomatico, NonStampareNoteEsplose, FattoreConversioneVariabile, IdFornitore, IdUltFornitore, CodLineaProdotto, CodContoANAVenComDefault, CodContoANAAcqComDefault ");
            sqlStr.Append("FROM MAGAnagraficaArticoli ");
            sqlStr.Append("WHERE MAGAnagraficaArticoli.CodArt = @CodArt ");

            // L'argomento dell'EDI deve per forza essere derivato da EntityParamInfoBase.
            ProdottiParamEntity edipmodel = EDIParam as ProdottiParamEntity;
            EstroAF.DataParameters parameters = new EstroAF.DataParameters();
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            // If EDIParam is not a ProdottiParamEntity, the as cast yields null and this line
            // throws NullReferenceException.
            parameters.Add(new EstroAF.DataParameter("@CodArt", EstroAF.DataType.String, edipmodel.Prodotto));

            // DateTime.MinValue, the default for an unset DateTime, turns the date filter off even
            // when the company setting is on.
            if ((AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita) && edipmodel.DataValidita != DateTime.MinValue)
            {
                // A NULL FineValidita means no end, so the article is kept; an end on or before
                // the requested date excludes it.
                sqlStr.Append("AND (MAGAnagraficaArticoli.FineValidita > CONVERT(DATETIME, @DataValidita, 103) OR MAGAnagraficaArticoli.FineValidita IS NULL) ");
                parameters.Add(new EstroAF.DataParameter("@DataValidita", EstroAF.DataType.Date, edipmodel.DataValidita));
            }

            // The SQL text is produced here, after the optional clause.
            return db.ExecuteRead<ProdottiLavorazioni>(sqlStr.ToString(), parameters); 
        }
    }
}
