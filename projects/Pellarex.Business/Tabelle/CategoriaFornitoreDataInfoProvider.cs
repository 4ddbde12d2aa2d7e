/*
 * Reads the supplier category whose CodCatFornitore equals @CodCatFornitore from
 * STDCategorieFornitori. It selects all columns and maps them onto a CategoriaFornitore, binding
 * the key from the provider's Parameters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Tabelle
{
    public class CategoriaFornitoreDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CategoriaFornitore);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            string sb = "SELECT * FROM STDCategorieFornitori WHERE CodCatFornitore = @CodCatFornitore";

            return DataDBFactory.DBCreate().ExecuteRead<CategoriaFornitore>(sb, this.Parameters);
        }
    }
}
