/*
 * Loads a product's language descriptions from MAGArticoliLingue using a
 * DescrizioniLinguaParamEntity read from EDIParam. The product code is always a filter. The
 * language code is added as both a parameter and a condition only when it is not blank.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe che consente di ottenere la singola istanza di DescrizioniLinguaProdotto
    /// </summary>
    public class DescrizioniLinguaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(DescrizioniLinguaProdotto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(DescrizioniLinguaParamEntity);
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // EDIParam must be a DescrizioniLinguaParamEntity; otherwise the as cast yields null
            // and reading Prodotto throws.
            DescrizioniLinguaParamEntity paramEntity = this.EDIParam as DescrizioniLinguaParamEntity;
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Prodotto", DataType.String, paramEntity.Prodotto));

            // This test and the one before the query text match, so @Lingua is declared only when
            // its placeholder is appended. For example, a Lingua of "  " adds neither, and rows
            // for every language of the product are read.
            if (!string.IsNullOrWhiteSpace(paramEntity.Lingua))
                parameters.Add(new DataParameter("@Lingua", DataType.String, paramEntity.Lingua));

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT * FROM MAGArticoliLingue WHERE CodArt = @Prodotto ");

            if (!string.IsNullOrWhiteSpace(paramEntity.Lingua))
                query.AppendFormat("AND CodLingua = @Lingua ");

            return DataDBFactory.DBCreate().ExecuteRead<DescrizioniLinguaProdotto>(query.ToString(), parameters);
        }
    }
}
