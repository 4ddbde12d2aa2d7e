/*
 * Reads one article's Intrastat data (nomenclature, origin, supplementary unit, country, service
 * code) into ProdottiIntrastat. CreateEDI joins MAGAnagraficaArticoli to MAGArticoliDatiIntra on
 * the code from EDIParam. When the company enables validity dates and a date is given, it keeps
 * only articles still valid after that date.
 */
using System;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Provider dei dati di Articoli/Intrastat per Edi Data Info.
    /// </summary>
    public class ProdottiIntrastDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiIntrastat);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(ProdottiParamEntity);
        }

        protected override EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {            
            StringBuilder sqlStr = new StringBuilder();

            sqlStr.Append("SELECT MAGAnagraficaArticoli.CodArt, MAGAnagraficaArticoli.Descrizione, CodUnMisBase, CodIva, MAGAnagraficaArticoli.FineValidita, TipoArticolo, ImportoCosto, ");
            sqlStr.Append("CodNomenclatura, ProvOrigine, CodUnMisSupp, CodPaeseOrigine, CodServizioCPA, NonGenerareDatiIntrastat,RapportoPesoKGMassaNetta ");
            sqlStr.Append("FROM MAGAnagraficaArticoli ");
            // With a LEFT JOIN, an article with no Intrastat row is still returned, with those
            // columns NULL.
            sqlStr.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
            sqlStr.Append("WHERE MAGAnagraficaArticoli.CodArt = @CodArt ");

            // L'argomento dell'EDI deve per forza essere derivato da EntityParamInfoBase.
            ProdottiParamEntity edipmodel = EDIParam as ProdottiParamEntity;
            EstroAF.DataParameters parameters = new EstroAF.DataParameters();
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            parameters.Add(new EstroAF.DataParameter("@CodArt", EstroAF.DataType.String, edipmodel.Prodotto));

            // The date clause is added only when the company setting is on and DataValidita
            // differs from DateTime.MinValue, the unset default.
            if ((AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita) && edipmodel.DataValidita != DateTime.MinValue)
            {
                // The comparison is strict: FineValidita on the requested date excludes the
                // article; a NULL FineValidita keeps it.
                sqlStr.Append("AND (MAGAnagraficaArticoli.FineValidita > CONVERT(DATETIME, @DataValidita, 103) OR MAGAnagraficaArticoli.FineValidita IS NULL) ");
                parameters.Add(new EstroAF.DataParameter("@DataValidita", EstroAF.DataType.Date, edipmodel.DataValidita));
            }

            // The builder is read only now, so the optional AND clause above is included.
            return db.ExecuteRead<ProdottiIntrastat>(sqlStr.ToString(), parameters);
        }
    }
}
