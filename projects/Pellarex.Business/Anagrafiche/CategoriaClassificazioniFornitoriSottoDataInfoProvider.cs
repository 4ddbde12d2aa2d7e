/*
 * Loads one supplier sub-category with its parent category code and, through that category, its
 * macro-category code into CategoriaClassificazioniFornitoriSotto.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class CategoriaClassificazioniFornitoriSottoDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Returns the fixed entity type; the name is ignored.
        /// </summary>
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(CategoriaClassificazioniFornitoriSotto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters p = Parameters;
            DataDB db = DataDBFactory.DBCreate();


        // The left join keeps the sub-category even when its CodCategoria has no row in
        // STDCategorieClassificazioniFornitori; CodMacroCategoria then comes back null. The key
        // comes from @CategoriaClassificazioniFornitoriSotto.
        string sql = @" SELECT CCCS.CodSottoCategoria, CCCS.Descrizione, CCCS.CodCategoria, CCC.CodMacroCategoria
                            FROM STDCategorieClassificazioniFornitoriSotto CCCS
                            LEFT JOIN STDCategorieClassificazioniFornitori CCC
                            ON CCCS.CodCategoria = CCC.CodCategoria
                            WHERE CCCS.CodSottoCategoria = @CategoriaClassificazioniFornitoriSotto";


            return db.ExecuteRead<CategoriaClassificazioniFornitoriSotto>(sql.ToString(), p);

        }

    }

}
