/*
 * Loads one supplier classification category by code from STDCategorieClassificazioniFornitori and
 * returns it as a CategoriaClassificazioniFornitori entity.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class CategoriaClassificazioniFornitoriDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// EDIName is ignored, so every request builds the same entity type.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CategoriaClassificazioniFornitori);
        }

        /// <summary>
        /// Returning null declares no generic parameter type for this entity.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters p = Parameters;
            DataDB db = DataDBFactory.DBCreate();


            // Parameters is forwarded unchanged, so it must contain
            // @CategoriaClassificazioniFornitori.
            string sql = @" SELECT CodCategoria, Descrizione, CodMacroCategoria
                            FROM STDCategorieClassificazioniFornitori 
                            WHERE CodCategoria = @CategoriaClassificazioniFornitori";


            // The row's CodMacroCategoria links the category to its macro category.
            return db.ExecuteRead<CategoriaClassificazioniFornitori>(sql.ToString(), p);

        }

    }

}
