/*
 * Loads one product configuration by its id. The header row comes from the configuration heads
 * table, and its detail rows are then read and attached to the header as a list before the header
 * is returned. GetEDIType returns the same type whatever name it is given, and no generic
 * parameter type is declared.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Vendite
{
    public class ConfigurazioneProdottoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ConfigurazioneProdotto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters par = new DataParameters();
            // The id is read from the provider's Parameters and cast to int, so a value of another
            // boxed type fails the cast. This one parameter set is used by both queries below.
            par.Add(new DataParameter("IdConfigurazione", DataType.Int, (int)Parameters.FindByName("idConfigurazione").Value));

            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.Append("SELECT CPT.* ");
            queryBuilder.Append("FROM MAGConfigurazioniProdottoTeste CPT ");
            queryBuilder.Append("WHERE CPT.IdConfigurazione = @IdConfigurazione ");
            ConfigurazioneProdotto confProdotto = db.ExecuteRead<ConfigurazioneProdotto>(queryBuilder.ToString(), par);

            queryBuilder = new StringBuilder();
            queryBuilder.Append("SELECT CPR.* ");
            queryBuilder.Append("FROM MAGConfigurazioniProdottoRighe CPR ");
            queryBuilder.Append("WHERE CPR.IdConfigurazione = @IdConfigurazione ");
            // The rows are read with the same connection and parameters and are assigned onto the
            // header object, so the header query must have returned an object before this line.
            confProdotto.RigheConfigurazioniProdotto = db.ExecuteRead<List<RigaConfigurazioneProdotto>>(queryBuilder.ToString(), par);

            return confProdotto;
        }
    }
}
