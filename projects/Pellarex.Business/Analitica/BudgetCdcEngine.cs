/*
 * Loads and saves a cost-center budget card. On read it fills the entity with its tree rows from
 * ANABudgetCdcTree and its budget rows from ANABudgetCdcRighe. Weekly budgets show the stored rows
 * as they are, while any other periodicity is pivoted into one row with twelve monthly columns.
 * Before saving, a Mensile budget has its pivoted rows expanded back into one row per month, and
 * Update then writes the deleted rows followed by the current tree and budget rows. CheckUpdate
 * blocks a save when the budget code equals an existing cost-center code.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine
    /// API_HIDE_MEMBER
    public class BudgetCdcEngine : ActiveCardEngineBase
    {
        protected BudgetCdcEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// Typed view of the base entity; the direct cast throws if mBusinessEntity holds another
        /// type.
        /// </summary>
        protected BudgetCdcEntity Entity => (BudgetCdcEntity)mBusinessEntity;

        protected override AbstractActiveCardEntity Read()
        {
            base.Read();
            // A new card starts with empty, non-null row lists, so Update and the later steps work
            // on lists rather than nulls.
            Entity!.RigheTreeConti = new ObservableList<RigaBudgetCdcTree>();
            Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>();
            return Entity;
        }

        protected override AbstractActiveCardEntity Read(object? pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // Runs after base.Read because LeggiBudgetCdc chooses its query from
            // Entity.Periodicita, which must already be loaded.
            Entity!.RigheTreeConti = LeggiBudgetTreeCdc(pkValue);
            Entity.RigheBudgetCdc = LeggiBudgetCdc(pkValue);
            // RigheBudgetCdcIniziale is the list Update writes to ANABudgetCdcRighe. It starts as
            // a second list built from the rows just read, and for Mensile budgets PrepareUpdate
            // replaces it with the unpivoted rows.
            Entity.RigheBudgetCdcIniziale = new(Entity.RigheBudgetCdc);

            return Entity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            //Unpivot delle righe
            if (Entity!.Periodicita == PeriodicitaBudgetCdc.Mensile)
            {
                // Turns each pivoted row into twelve dated rows, the shape in which
                // ANABudgetCdcRighe is read, before Update writes them.
                Entity.RigheBudgetCdcIniziale = UnPivotRigheBudget();
            }
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // Any cost center in ANACentriCosto whose code equals the budget code adds an error
            // message; only the existence of a row matters.
            string query = "SELECT CodCdc FROM ANACentriCosto WHERE CodCdc = @CodBudget";

            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable dataTable = new();
            db.ExecuteRead(dataTable, query, new DataParameter("@CodBudget", DataType.String, Entity!.CodBudget));

            if (dataTable.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Impossibile salvare. Esiste già codice CDC con lo stesso nome del codice budget", -1));
            }
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);

            CardEntityState state = Entity!.EntityState;
            // Rows are written only for added or modified cards.
            if (state == CardEntityState.Modified || state == CardEntityState.Added)
            {
                // Deleted budget and tree rows are passed to ExecuteUpdate before the current
                // rows. Each list goes against the table named in its SELECT, and a null list is
                // skipped.
                if (Entity.RigheBudgetCdEliminate != null)
                {
                    db.ExecuteUpdate(Entity.RigheBudgetCdEliminate, "SELECT * FROM ANABudgetCdcRighe");
                }

                if (Entity.RigheTreeEliminate != null)
                {
                    db.ExecuteUpdate(Entity.RigheTreeEliminate, "SELECT * FROM ANABudgetCdcTree");
                }

                if (Entity.RigheBudgetCdcIniziale != null)
                {
                    // Saves RigheBudgetCdcIniziale, not RigheBudgetCdc, so for Mensile budgets
                    // these are the month rows built in PrepareUpdate.
                    db.ExecuteUpdate(Entity.RigheBudgetCdcIniziale, "SELECT * FROM ANABudgetCdcRighe");
                }

                if (Entity.RigheTreeConti != null)
                {
                    db.ExecuteUpdate(Entity.RigheTreeConti, "SELECT * FROM ANABudgetCdcTree");
                }
            }
        }


        //Unpivot
        private ObservableList<RigaBudgetCdc> UnPivotRigheBudget()
        {
            // Example: three pivoted rows yield 36 rows, in source order and then by month from 1
            // to 12. A month with a zero amount still gets a row, and a null source list yields an
            // empty list.
            List<RigaBudgetCdc> righeBudget = new();

            if (Entity!.RigheBudgetCdcIniziale != null)
            {
                foreach (RigaBudgetCdc riga in Entity.RigheBudgetCdcIniziale)
                {
                    for (short i = 1; i <= 12; i++)
                    {
                        righeBudget.Add(RigaUnPivot(riga, i));
                    }
                }
            }
            
            return new(righeBudget);
        }

        private RigaBudgetCdc RigaUnPivot(RigaBudgetCdc riga, short mese)
        {
            RigaBudgetCdc nuovaRiga = new();
            // Copies every mapped field first, so the new row keeps its codes and descriptions and
            // only the amount and the date are overwritten below.
            EntityMapper.Copy(riga, nuovaRiga);

            switch (mese)
            {
                case 1:
                    nuovaRiga.ImportoBudget = riga.Gen;
                    break;
                case 2:
                    nuovaRiga.ImportoBudget = riga.Feb;
                    break;
                case 3:
                    nuovaRiga.ImportoBudget = riga.Mar;
                    break;
                case 4:
                    nuovaRiga.ImportoBudget = riga.Apr;
                    break;
                case 5:
                    nuovaRiga.ImportoBudget = riga.Mag;
                    break;
                case 6:
                    nuovaRiga.ImportoBudget = riga.Giu;
                    break;
                case 7:
                    nuovaRiga.ImportoBudget = riga.Lug;
                    break;
                case 8:
                    nuovaRiga.ImportoBudget = riga.Ago;
                    break;
                case 9:
                    nuovaRiga.ImportoBudget = riga.Set;
                    break;
                case 10:
                    nuovaRiga.ImportoBudget = riga.Ott;
                    break;
                case 11:
                    nuovaRiga.ImportoBudget = riga.Nov;
                    break;
                case 12:
                    nuovaRiga.ImportoBudget = riga.Dic;
                    break;
            }
            // The row date is day 1 of month mese in year Entity.Esercizio; for example, mese 3
            // takes riga.Mar and gives the first of March of that year.
            nuovaRiga.DataInizioPeriodo = new DateTime((int)Entity!.Esercizio, mese, 1);

            return nuovaRiga;
        }

        private ObservableList<RigaBudgetCdcTree> LeggiBudgetTreeCdc(object? pkvalue)
        {
            StringBuilder query = new();
            DataDB db = DataDBFactory.DBCreate();

            query.Append("SELECT * FROM ANABudgetCdcTree ");
            query.Append("WHERE CodBudget = @CodBudget ");

            // Returns every tree row stored for the budget code; pkvalue must not be null, because
            // its ToString result becomes the parameter.
            return new(db.ExecuteRead<List<RigaBudgetCdcTree>>(query.ToString(),
                new DataParameter("@CodBudget", DataType.String, pkvalue!.ToString())));
        }

        private ObservableList<RigaBudgetCdc> LeggiBudgetCdc(object? pkvalue)
        {
            string query = string.Empty;

            // Weekly budgets are read row by row with their own dates, and Mese is added as the
            // month number of DataInizioPeriodo.
            if (Entity!.Periodicita == PeriodicitaBudgetCdc.Weekly)
            {
                query = $@"SELECT CodBudget, CodCdc, DescrizioneCDC, CodConto, CodSottoCentro, DataInizioPeriodo, Descrizione, ImportoBudget, Month(DataInizioPeriodo) As Mese, 
                        DescrizioneSottoCdc FROM ANABudgetCdcRighe 
                        WHERE CodBudget = @CodBudget";
            }
            else
            {
                // Rows are grouped by code, cost center, account, sub-center and description, and
                // their amounts are summed per month into Gen..Dic, with ISNULL turning empty
                // months into 0. Example: two March rows of 100 and 50 give Mar = 150 and
                // ImportoBudget = 150, with 0 in every other month.
                query = $@"SELECT CodBudget, CodCdc, DescrizioneCDC, CodConto, CodSottoCentro, Descrizione, SUM(ImportoBudget) AS ImportoBudget,
			                   SUM(ISNULL([1], 0)) AS Gen, SUM(ISNULL([2], 0)) AS Feb, SUM(ISNULL([3], 0)) AS Mar, SUM(ISNULL([4], 0)) AS Apr, 
			                   SUM(ISNULL([5], 0)) AS Mag, SUM(ISNULL([6], 0)) AS Giu, SUM(ISNULL([7], 0)) AS Lug, SUM(ISNULL([8], 0)) AS Ago, 
			                   SUM(ISNULL([9], 0)) AS [Set], SUM(ISNULL([10], 0)) AS Ott, SUM(ISNULL([11], 0)) AS Nov, SUM(ISNULL([12], 0)) AS Dic
	                    FROM
	                    (
		                    SELECT CodBudget, CodCdc, DescrizioneCDC, CodConto, CodSottoCentro, Descrizione, ImportoBudget,
				                    YEAR(r.DataInizioPeriodo) AS Anno, 
				                    DATEPART(MONTH, r.DataInizioPeriodo) Months,
				                    r.ImportoBudget AS TotaleMese
		                    FROM ANABudgetCdcRighe r
		                    where CodBudget = @CodBudget
	                    )

	                    AS Data PIVOT(SUM(TotaleMese) FOR 
	                    Months IN([1], [2], [3], [4], [5], [6], [7], [8], [9], [10], [11], [12])) AS pvt
	                    GROUP BY CodBudget, CodCdc, DescrizioneCDC, CodConto, CodSottoCentro, Descrizione;";
            }

            return new(DataDBFactory.DBCreate().ExecuteRead<List<RigaBudgetCdc>>(query,
                new DataParameter("@CodBudget", DataType.String, pkvalue!.ToString())));
        }
    } // class
} //namespace
