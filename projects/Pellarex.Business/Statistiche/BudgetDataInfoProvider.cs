/*
 * Loads one Budget entity: CreateEDI takes the parameters held by the base class, runs a query
 * joining the budget header with its criterion and the names of its first- and second-level
 * fields, and maps the result into a Budget through ExecuteRead.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Statistiche
{
    public class BudgetDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Returns Budget whatever name is passed.
        /// </summary>
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(Budget);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }


        protected override EntityDataInfoBase CreateEDI(String entityName)
        {

            // Params must carry the value bound to @IdBudget in the WHERE clause.
            DataParameters Params = base.Parameters;
            DataDB DB = DataDBFactory.DBCreate();

            StringBuilder SqlStatement = new StringBuilder();
            SqlStatement.Clear();
            SqlStatement.Append("SELECT BT.IdBudget, CB.IdCriterio,  ");
            SqlStatement.Append("IdCampoPrimoLivello = ISNULL(PL.IdLivello, 0), CampoPrimoLivello = ISNULL(PL.NomeCampo, ''),  ");
            SqlStatement.Append("IdCampoSecondoLivello = ISNULL(SL.IdLivello, 0), CampoSecondoLivello = ISNULL(SL.NomeCampo, ''), ");
            SqlStatement.Append("Anno, CodBudget, BT.Descrizione ");
            SqlStatement.Append("FROM STDBudgetTeste BT ");
            // The inner join drops a budget whose criterion is missing, while the left joins keep
            // criteria lacking a level, with ISNULL giving 0 ids and blank names instead of NULL.
            SqlStatement.Append("INNER JOIN STDCriteriBudget CB ON BT.IdCriterio = CB.IdCriterio ");
            SqlStatement.Append("LEFT JOIN STDViewCampiBudget PL ON CB.IdCampoPrimoLivello = PL.IdLivello ");
            SqlStatement.Append("LEFT JOIN STDViewCampiBudget SL ON CB.IdCampoSecondoLivello = SL.IdLivello ");
            SqlStatement.Append("WHERE BT.IdBudget = @IdBudget ");

            Budget EDI = DB.ExecuteRead<Budget>(SqlStatement.ToString(), Params);
            return EDI;
        }
    }
}
