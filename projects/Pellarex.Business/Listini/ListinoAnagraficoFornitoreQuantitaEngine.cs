/*
 * Differs from ListinoQuantitaEngine only in the row type of its quantity temp table,
 * RigaQuantitaListinoAnagraficoFornitore; the name, query and parameters are passed through
 * unchanged.
 */
using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    public class ListinoAnagraficoFornitoreQuantitaEngine : ListinoQuantitaEngine
    {
        protected ListinoAnagraficoFornitoreQuantitaEngine(string itemName) : base(itemName)
        {
        }

        protected override TempTable CreaTempTableListinoQuantita(string name, string sqlQuery, DataParameters parametriWhere)
        {
            return this.CreateTempTable<RigaQuantitaListinoAnagraficoFornitore>(name, sqlQuery, parametriWhere);
        }
    }
}
