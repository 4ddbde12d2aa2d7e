/*
 * Loads one supplier macro-category, code and description, from
 * STDCategorieClassificazioniFornitoriMacro into CategoriaClassificazioniFornitoriMacro.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class CategoriaClassificazioniFornitoriMacroDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Returns the same entity type for every name.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CategoriaClassificazioniFornitoriMacro);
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
            // @CategoriaClassificazioniFornitoriMacro parameter, whose name must match this
            // placeholder exactly.
            string sql = @" SELECT CodMacroCategoria, Descrizione
                            FROM STDCategorieClassificazioniFornitoriMacro 
                            WHERE CodMacroCategoria = @CategoriaClassificazioniFornitoriMacro";


            return db.ExecuteRead<CategoriaClassificazioniFornitoriMacro>(sql.ToString(), p);

        }

    }

}
