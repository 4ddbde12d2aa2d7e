/*
 * Differs from ListinoQuantitaEngine only in the row type of its quantity temp table,
 * RigaQuantitaListinoAziendaleCliente; the name, query and parameters are passed through
 * unchanged.
 */
using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    public class ListinoAziendaleClienteQuantitaEngine : ListinoQuantitaEngine
    {
        protected ListinoAziendaleClienteQuantitaEngine(string itemName) : base(itemName)
        {
        }

        protected override TempTable CreaTempTableListinoQuantita(string name, string sqlQuery, DataParameters parametriWhere)
        {
            return this.CreateTempTable<RigaQuantitaListinoAziendaleCliente>(name, sqlQuery, parametriWhere);
        }
    }
}
