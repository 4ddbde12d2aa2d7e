/*
 * Reads one article's base fields plus its asset category data into ProdottiCespiti. The article
 * code comes from the ProdottiParamEntity in EDIParam. When the company enables validity dates,
 * the query can also be narrowed by a date.
 */
using System;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Provider dei dati di Articoli/Cespiti per Edi Data Info.
    /// </summary>
    public class ProdottiCespitiDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiCespiti);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(ProdottiParamEntity);
        }

        protected override EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {            
            StringBuilder sqlStr = new StringBuilder();

            sqlStr.Append("SELECT MAGAnagraficaArticoli.CodArt, MAGAnagraficaArticoli.Descrizione, CodUnMisBase, CodIva, MAGAnagraficaArticoli.FineValidita, TipoArticolo, ");
            sqlStr.Append("MAGAnagraficaArticoli.CodCategoria, CodClasseCespite, CodSottoClasseCespite, ProgressivoCespite, PercDeducibile, DurataCivilistica, ManutenzioneOrdinaria, TipoAcquisizione, CodCDC, CodSottoCDC ");
            sqlStr.Append("FROM MAGAnagraficaArticoli ");
            // The LEFT JOIN keeps articles with no category; their asset columns come back NULL.
            sqlStr.Append("LEFT JOIN CSPCategorieCespiti ON MAGAnagraficaArticoli.CodCategoria = CSPCategorieCespiti.CodCategoria ");
            sqlStr.Append("WHERE MAGAnagraficaArticoli.CodArt = @CodArt ");

            // L'argomento dell'EDI deve per forza essere derivato da EntityParamInfoBase.
            ProdottiParamEntity edipmodel = EDIParam as ProdottiParamEntity;
            EstroAF.DataParameters parameters = new EstroAF.DataParameters();
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            parameters.Add(new EstroAF.DataParameter("@CodArt", EstroAF.DataType.String, edipmodel.Prodotto));

            // The date clause is added only when the company setting is on and the caller set
            // DataValidita. DateTime.MinValue, the default for an unset DateTime, leaves the
            // filter off. The clause follows WHERE, hence its leading AND.
            if ((AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita) && edipmodel.DataValidita != DateTime.MinValue)
            {
                // The comparison is strict: an article whose FineValidita is on or before the
                // requested date is excluded, while a NULL FineValidita (no end) is kept.
                sqlStr.Append("AND (MAGAnagraficaArticoli.FineValidita > CONVERT(DATETIME, @DataValidita, 103) OR MAGAnagraficaArticoli.FineValidita IS NULL) ");
                parameters.Add(new EstroAF.DataParameter("@DataValidita", EstroAF.DataType.Date, edipmodel.DataValidita));
            }

            return db.ExecuteRead<ProdottiCespiti>(sqlStr.ToString(), parameters);
        }
    }
}
