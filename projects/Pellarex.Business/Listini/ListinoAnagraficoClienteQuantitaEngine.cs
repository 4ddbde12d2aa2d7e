/*
 * Differs from ListinoQuantitaEngine only in the row type of its quantity temp table,
 * RigaQuantitaListinoAnagraficoCliente; the name, query and parameters are passed through
 * unchanged.
 */
using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    public class ListinoAnagraficoClienteQuantitaEngine : ListinoQuantitaEngine
    {
        protected ListinoAnagraficoClienteQuantitaEngine(string itemName) : base(itemName)
        {
        }

        protected override TempTable CreaTempTableListinoQuantita(string name, string sqlQuery, DataParameters parametriWhere)
        {
            return this.CreateTempTable<RigaQuantitaListinoAnagraficoCliente>(name, sqlQuery, parametriWhere);
        }
    }
}
