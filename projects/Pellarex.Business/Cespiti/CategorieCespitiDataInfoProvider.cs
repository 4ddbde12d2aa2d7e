/*
 * Reads one asset category row from CSPCategorieCespiti by category code and returns it as a
 * CategorieCespiti entity through DataDB.ExecuteRead, with Parameters supplying the bound value.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System;
using System.Text;

namespace Pellarex.Cespiti
{
    public class CategorieCespitiDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The EDIName argument is not consulted, so every request from this provider resolves to
        /// CategorieCespiti.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CategorieCespiti);
        }

        protected override Type GetGenericParameterType(string ediName) { return null; }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder SQLQuery = new StringBuilder();

            SQLQuery.Clear();
            // Each fragment ends with a space so the appended clauses stay separated once joined
            // into one statement.
            SQLQuery.Append("SELECT CodCategoria, Descrizione, TipoCespite, AmmCivileAVitaUtile, PercCivilistica, DurataCivilistica, ");
            SQLQuery.Append("CodContoImmobiliz, PercTabellare, PercPrimoEs, PercPrimoEsBil, PercDeducibile, CodContoFdoAmmto, ");
            SQLQuery.Append("CodCDC, CodSottoCDC, CodRiparto, CodContoANACdc, CodCommessa, CodSottoCommessa, CodContoANACom ");
            SQLQuery.Append("FROM CSPCategorieCespiti ");
            // @codCategoria is bound from Parameters, so that entry must be set before the read
            // runs.
            SQLQuery.Append("WHERE CodCategoria = @codCategoria");

            return dataDB.ExecuteRead<CategorieCespiti>(SQLQuery.ToString(), Parameters);
        }
       
    }

}
