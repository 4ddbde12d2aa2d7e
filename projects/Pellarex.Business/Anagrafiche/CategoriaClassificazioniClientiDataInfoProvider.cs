/*
 * Loads one customer classification category, with the macro-category code it belongs to, from
 * STDCategorieClassificazioniClienti into CategoriaClassificazioniClienti.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class CategoriaClassificazioniClientiDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Returns the fixed entity type; the name argument is not used.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CategoriaClassificazioniClienti);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters p = Parameters;
            DataDB db = DataDBFactory.DBCreate();


            // The key is read from the @CategoriaClassificazioniClienti parameter, which must be
            // present in Parameters under exactly that name.
            string sql = @" SELECT CodCategoria, Descrizione, CodMacroCategoria
                            FROM STDCategorieClassificazioniClienti 
                            WHERE CodCategoria = @CategoriaClassificazioniClienti";


            return db.ExecuteRead<CategoriaClassificazioniClienti>(sql.ToString(), p);

        }

    }

}
