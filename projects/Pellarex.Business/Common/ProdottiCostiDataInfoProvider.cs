/*
 * Reads one article's ImportoCosto plus its base fields from MAGAnagraficaArticoli alone into
 * ProdottiCosti. The article is keyed by the code in the ProdottiParamEntity passed as EDIParam.
 * Only when the company enables validity dates and DataValidita is set are articles whose
 * FineValidita is not after that date left out.
 */
using System;
using System.Text;

namespace Pellarex.Common
{

    public class ProdottiCostiDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiCosti);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(ProdottiParamEntity);
        }
        
        protected override EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sqlStr = new StringBuilder();

            sqlStr.Append("SELECT MAGAnagraficaArticoli.CodArt, MAGAnagraficaArticoli.Descrizione, CodUnMisBase, CodIva, MAGAnagraficaArticoli.FineValidita, TipoArticolo, ImportoCosto ");
            sqlStr.Append("FROM MAGAnagraficaArticoli ");
            sqlStr.Append("WHERE MAGAnagraficaArticoli.CodArt = @CodArt ");

            // L'argomento dell'EDI deve per forza essere derivato da EntityParamInfoBase.
            ProdottiParamEntity edipmodel = EDIParam as ProdottiParamEntity;
            EstroAF.DataParameters parameters = new EstroAF.DataParameters();
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            // For any other parameter type the as cast gives null, and reading Prodotto then
            // throws NullReferenceException.
            parameters.Add(new EstroAF.DataParameter("@CodArt", EstroAF.DataType.String, edipmodel.Prodotto));

            // DateTime.MinValue means no date was given, so no date clause is added.
            if ((AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita) && edipmodel.DataValidita != DateTime.MinValue)
            {
                sqlStr.Append("AND (MAGAnagraficaArticoli.FineValidita > CONVERT(DATETIME, @DataValidita, 103) OR MAGAnagraficaArticoli.FineValidita IS NULL) ");
                parameters.Add(new EstroAF.DataParameter("@DataValidita", EstroAF.DataType.Date, edipmodel.DataValidita));
            }

            // The SQL text is taken from the builder here, after any date clause has been
            // appended.
            return db.ExecuteRead<ProdottiCosti>(sqlStr.ToString(), parameters);
        }
    }
}
