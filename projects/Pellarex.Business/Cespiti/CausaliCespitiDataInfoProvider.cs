/*
 * Reads asset causal codes from CSPCespitiCausali in two ways: CreateEDI fetches a single causal
 * by @codCausale, while CreateEDIArray returns all of them or only the acquisition ones. Both
 * methods select the same column list, so adding a column to the entity means changing both
 * queries together.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Cespiti
{
    public class CausaliCespitiDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CausaliCespiti);
        }

        protected override Type GetGenericParameterType(string ediName) { return null; }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder SQLQuery = new StringBuilder();

            SQLQuery.Clear();
            SQLQuery.Append("SELECT CodCausale, Descrizione, QtaAcquisizione, OpeValoreDismesso, OpeQuotaPersaPost2003, OpeDurataConcessione, OpeCSNonAmmortizzabile, OpeCostoStorico, OpeCostoStoricoAcquisto ");
            SQLQuery.Append("FROM CSPCespitiCausali ");
            SQLQuery.Append("WHERE CodCausale = @codCausale");

            return dataDB.ExecuteRead<CausaliCespiti>(SQLQuery.ToString(), Parameters);
        }

        /// <summary>
        /// Reads every causal, or only those with a non-zero OpeCostoStoricoAcquisto when the
        /// soloCausaliAcq flag is true, and returns them as an array.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder SQLQuery = new StringBuilder();

            SQLQuery.Clear();
            SQLQuery.Append("SELECT CodCausale, Descrizione, QtaAcquisizione, OpeValoreDismesso, OpeQuotaPersaPost2003, OpeDurataConcessione, OpeCSNonAmmortizzabile, OpeCostoStorico, OpeCostoStoricoAcquisto ");
            SQLQuery.Append("FROM CSPCespitiCausali ");
            
            // Value is unboxed straight to bool, so soloCausaliAcq must be present and hold a
            // bool, not null.
            if((bool)Parameters.FindByName("soloCausaliAcq").Value)
            {
                // The zero is formatted into the text, giving "WHERE OpeCostoStoricoAcquisto <>
                // 0"; when the flag is false no WHERE is added and all rows come back.
                SQLQuery.AppendFormat("WHERE OpeCostoStoricoAcquisto <> {0}",(short)0);
            }

            // The rows are read into a List and converted with ToArray to match the array return
            // type.
            return dataDB.ExecuteRead<System.Collections.Generic.List<CausaliCespiti>>(SQLQuery.ToString(), Parameters).ToArray();
        }
    }
}
