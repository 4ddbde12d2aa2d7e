/*
 * Loads one customer sub-category together with its parent category code and, through that
 * category, its macro-category code into CategoriaClassificazioniClientiSotto.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class CategoriaClassificazioniClientiSottoDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Returns the fixed entity type; the name is ignored.
        /// </summary>
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(CategoriaClassificazioniClientiSotto);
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
        // STDCategorieClassificazioniClienti; CodMacroCategoria is then null. The key comes from
        // @CategoriaClassificazioniClientiSotto.
        string sql = @" SELECT CCCS.CodSottoCategoria, CCCS.Descrizione, CCCS.CodCategoria, CCC.CodMacroCategoria
                            FROM STDCategorieClassificazioniClientiSotto CCCS
                            LEFT JOIN STDCategorieClassificazioniClienti CCC
                            ON CCCS.CodCategoria = CCC.CodCategoria
                            WHERE CCCS.CodSottoCategoria = @CategoriaClassificazioniClientiSotto";


            return db.ExecuteRead<CategoriaClassificazioniClientiSotto>(sql.ToString(), p);

        }

    }
}
