/*
 * Loads one customer macro-category, code and description, from
 * STDCategorieClassificazioniClientiMacro into CategoriaClassificazioniClientiMacro.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class CategoriaClassificazioniClientiMacroDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Returns the same entity type for every name.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CategoriaClassificazioniClientiMacro);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters p = Parameters;
            DataDB db = DataDBFactory.DBCreate();


            // Filters only on CodMacroCategoria. The value comes from the
            // @CategoriaClassificazioniClientiMacro parameter, whose name must match this
            // placeholder exactly.
            string sql = @" SELECT CodMacroCategoria, Descrizione
                            FROM STDCategorieClassificazioniClientiMacro 
                            WHERE CodMacroCategoria = @CategoriaClassificazioniClientiMacro";


            return db.ExecuteRead<CategoriaClassificazioniClientiMacro>(sql.ToString(), p);

        }

    }

}
