/*
 * Lets the user choose cost centres, sub cost centres and analytic accounts for a budget through a
 * tree, then turns the account nodes into budget body rows. Read copies the budget code and the
 * current tree rows, including added and deleted ones, from the parameters. The Refresh action
 * rebuilds the tree from the database. It merges saved budget nodes, unsaved added rows and every
 * possible centre/account combination, applying the optional CodCDC and CodSottoCDC filters. The
 * Ok action takes the tree in RigheTreeCdc and derives one body row per account node, carrying its
 * check state.
 */
using System;
using System.Data;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
    public class InserimentoBudgetCdcEngine : ModalEngineBase
    {
        protected InserimentoBudgetCdcEngine(string itemName)
            : base(itemName) { }

        protected InserimentoBudgetCdcEntity Entity => mEntity as InserimentoBudgetCdcEntity;

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            var p = param as BudgetCdcParamEntity;
            Entity.RigheTreeBudget = p.RigheTreeBudget;
            Entity.RigheTreeBudgetEliminate = p.RigheTreeBudgetEliminate;
            Entity.CodBudget = p.CodBudget;
            return mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            var result = new InserimentoBudgetCdcResult();

            switch (actionName)
            {
                // Ok needs a tree to work on. Without RigheTreeCdc it returns only the error
                // message, with no tree and no body rows.
                case "Ok":
                    bool errore = false;

                    if (Entity.RigheTreeCdc == null)
                    {
                        result.MessageList.Add(new MessageItem("Non sono stati selezionati i Centri di Costo / Conti Analitici", -1));
                        errore = true;
                    }
                    if (errore)
                        break;

                    // PopolaListBody fills Entity.RigheBody, so it must run before RigheBody is
                    // copied into the result.
                    result.RigheTree = new ObservableList<RigaBudgetCdcTree>(Entity.RigheTreeCdc);
                    PopolaListBody();
                    result.RigheBody = new ObservableList<RigaBudgetCdc>(Entity.RigheBody);
                    break;
                case "Refresh":
                    // Refresh rebuilds the tree from the database using the current CodCDC and
                    // CodSottoCDC filters.
                    result.RigheTree = LeggiTreeCdc();
                    break;
            }

            return result;
        }

        private void PopolaListBody()
        {
            Entity.RigheBody = new ObservableList<RigaBudgetCdc>();

            // Rows are walked in CodTree order, so body rows follow the tree code order.
            foreach (var rigaTree in Entity.RigheTreeCdc.OrderBy(a => a.CodTree))
            {
                // && binds tighter than ||, which gives exactly two cases: level 2 or deeper under
                // a centre without a sub centre, and level 3 or deeper under a sub centre. The
                // centre and sub centre nodes above these are skipped.
                if (rigaTree.Livello > 1 && String.IsNullOrEmpty(rigaTree.CodSottoCdc) || 
                    rigaTree.Livello > 2 && !String.IsNullOrEmpty(rigaTree.CodSottoCdc))
                {
                    string s = String.Empty;
                    string sd = String.Empty;

                    if(String.IsNullOrEmpty(rigaTree.CodSottoCdc))
                    {
                        // The account code is what follows the "CodCdc." prefix of CodTree. For
                        // CodCdc "A1" and CodTree "A1.60.01", Substring(3) gives "60.01". The
                        // description offset assumes the " - " separators the tree query builds:
                        // "A1 - 60.01 - Spese" cut at 2+3+5+3=13 gives "Spese".
                        s = rigaTree.CodTree.Substring(rigaTree.CodCdc.Length + 1);
                        sd = rigaTree.Descrizione.Substring(rigaTree.CodCdc.Length + 3 + s.Length + 3);
                    }
                    else
                    {
                        // With a sub centre the prefix is "CodCdc.CodSottoCdc.". For "A1", "S2"
                        // and "A1.S2.60.01", Substring(6) gives "60.01".
                        s = rigaTree.CodTree.Substring(rigaTree.CodCdc.Length + 1 + rigaTree.CodSottoCdc.Length + 1);
                        sd = rigaTree.Descrizione.Substring(rigaTree.CodCdc.Length + 3 + rigaTree.CodSottoCdc.Length + 3 + rigaTree.DescrizioneSottoCdc.Length + 3 + s.Length + 3);
                    }

                    // Each body row starts with a zero budget amount and the null date as period
                    // start.
                    Entity.RigheBody.Add(new RigaBudgetCdc()
                    {
                        CodCdc = rigaTree.CodCdc,
                        DescrizioneCdc = rigaTree.DescrizioneCdc,
                        CodSottoCentro = rigaTree.CodSottoCdc,
                        CodConto = s,
                        Descrizione = rigaTree.Descrizione,
                        DataInizioPeriodo = DBHelper.NullDateValue,
                        ImportoBudget = 0,
                        DescrizioneSottoCdc = rigaTree.DescrizioneSottoCdc,
                        IsChecked = rigaTree.IsChecked
                    });
                }
            }
        }

        private ObservableList<RigaBudgetCdcTree> LeggiTreeCdc()
        {
            var db = DataDBFactory.DBCreate();
            var dbParameters = new DataParameters
            {
                new DataParameter("@codBudget", DataType.String, Entity.CodBudget)
            };
            // Filter parameters are added only when their filter is set, matching the conditions
            // appended to the SQL below.
            if (!String.IsNullOrWhiteSpace(Entity.CodCDC))
            {
                dbParameters.Add(new DataParameter("@codCDC", DataType.String, Entity.CodCDC));
            }
            if (!String.IsNullOrWhiteSpace(Entity.CodSottoCDC))
            {
                dbParameters.Add(new DataParameter("@codSottoCDC", DataType.String, Entity.CodSottoCDC));
            }

            // WHERE 0 = 1 copies the column layout of ANABudgetCdcTree into the temp table without
            // any rows.
            string sqlTable = $"SELECT * INTO {TempTablePlaceHolder} FROM ANABudgetCdcTree WHERE 0 = 1";

            // The temp table is created first because its name is needed in the query text.
            var tempTable = CreateTempTable<RigaBudgetCdcTree>("righeNuove", sqlTable);

            // Nodes from the budget come with IsChecked 1, and nodes that are only possible come
            // with 0. Grouping by node, summing and casting to bit makes a node checked when any
            // branch had it checked.
            var sqlTree = $@"SELECT CodTree, Descrizione, Padre, Livello, CAST(SUM(IsChecked) AS bit) As IsChecked, CodCdc, DescrizioneCdc, isnull(CodSottoCdc,'') as CodSottoCdc, isnull(DescrizioneSottoCdc,'') as DescrizioneSottoCdc 
                            FROM
                            (
                            SELECT CodTree, Descrizione, Padre, Livello, CAST(1 As smallint) As IsChecked, CodCdc, DescrizioneCdc, CodSottoCdc, DescrizioneSottoCdc
                            FROM  ANABudgetCdcTree
                            WHERE CodBudget = @codBudget ";
            sqlTree = AddWhereFilter(sqlTree);

            // Unsaved added rows are read from the temp table, so they appear checked as if they
            // were already saved.
            sqlTree += $@"UNION ALL

                SELECT CodTree, Descrizione, Padre, Livello, CAST(1 As smallint) As IsChecked, CodCdc, DescrizioneCdc, CodSottoCdc, DescrizioneSottoCdc
                FROM {tempTable.TableName}
                WHERE CodBudget = @codBudget ";
            sqlTree = AddWhereFilter(sqlTree);

            // Every account with MovANACdc <> 0 is paired with every cost centre, and with each of
            // its sub centres when it has any. Padre cuts CodTree at its last dot. Livello counts
            // the dots in the account code plus 2, or plus 3 under a sub centre, so "A1.60.01"
            // gets parent "A1.60" and level 3.
            sqlTree += @"UNION ALL
                        SELECT c.CodCdc + '.' + 
                                    CASE WHEN A.CodSottoCdc is Null THEN '' 
                                    ELSE A.CodSottoCdc + '.' 
                                    END + CodConto As CodTree, 

		                        c.CodCdc + ' - ' + 
			                        CASE WHEN A.CodSottoCdc is Null 
			                        THEN '' 
			                        ELSE A.CodSottoCdc + ' - ' + S.Descrizione + ' - ' 
		                        END + CodConto + ' - ' + p.Descrizione As Descrizione,  

                            LEFT(c.CodCdc + '.' + 
                                    CASE WHEN A.CodSottoCdc is Null THEN '' 
                                    ELSE A.CodSottoCdc + '.' 
                                    END + CodConto, LEN(c.CodCdc + '.' + 
                                                        CASE WHEN A.CodSottoCdc is Null THEN '' 
                                                        ELSE A.CodSottoCdc + '.' 
                                                        END + CodConto) - CHARINDEX('.', REVERSE(c.CodCdc + '.' + 
                                                                                    CASE WHEN A.CodSottoCdc is Null THEN '' 
                                                                                    ELSE A.CodSottoCdc + '.' 
                                                                                    END + CodConto))) As Padre,

                            LEN(Codconto) - LEN(replace(Codconto, '.', '')) + 
                                                    CASE WHEN A.CodSottoCdc is Null THEN 2 
                                                    ELSE 3 
                                                    END  As Livello, 

                            CAST(0 As smallint) As IsChecked, c.CodCdc, c.Descrizione As DescrizioneCdc, A.CodSottoCdc, S.Descrizione
                            FROM ANAPianoConti p
                        CROSS JOIN ANACentriCosto c
                            LEFT JOIN ANAMatriceCentriCosto A ON A.CodCdc = C.CodCdc
                            LEFT JOIN ANASottoCentriCosto S ON S.CodSottoCdc = A.CodSottoCdc 
                            WHERE P.MovANACdc <> 0  ";

            if (!string.IsNullOrWhiteSpace(Entity.CodCDC))
            {
                sqlTree += "AND c.CodCDC = @codCDC ";
            }
            if (!string.IsNullOrWhiteSpace(Entity.CodSottoCDC))
            {
                sqlTree += "AND S.CodSottoCDC = @codSottoCDC ";
            }

            // Level 1 nodes are cost centres, and their parent is the budget code itself. The LEFT
            // JOIN can repeat a centre once per matrix row; the GROUP BY merges these identical
            // rows.
            sqlTree += @"UNION ALL
                        SELECT c.CodCdc As CodTree, c.CodCdc + ' - ' + c.Descrizione As Descrizione, 
                            @codBudget As Padre, CAST(1 As smallint) As Livello, CAST(0 As smallint) As IsChecked, c.CodCdc, c.Descrizione As DescrizioneCdc, '', ''
                            FROM ANACentriCosto c
                        LEFT JOIN ANAMatriceCentriCosto A ON A.CodCdc = C.CodCdc ";

            if (!String.IsNullOrWhiteSpace(Entity.CodCDC))
            {
                sqlTree += "WHERE c.CodCDC = @codCDC ";
            }

            // Level 2 nodes are the sub centres linked to each centre through the matrix, with the
            // centre as parent.
            sqlTree += @"UNION ALL

                        SELECT c.CodCdc + '.' + A.CodSottoCdc As CodTree, c.CodCdc + ' - ' + a.CodSottoCdc + ' - ' + S.Descrizione  + ' - ' + c.Descrizione As Descrizione, 
                        c.CodCdc As Padre, CAST(2 As Smallint) As Livello, CAST(0 As smallint) As Sel, c.CodCdc, c.Descrizione As DescrizioneCdc, A.CodSottoCdc, S.Descrizione
                            FROM ANACentriCosto c
                        INNER JOIN ANAMatriceCentriCosto A ON A.CodCdc = C.CodCdc
                            INNER JOIN ANASottoCentriCosto S ON S.CodSottoCdc = A.CodSottoCdc ";
            if (!string.IsNullOrWhiteSpace(Entity.CodCDC))
            {
                sqlTree += "WHERE c.CodCDC = @codCDC ";
            }
            if (!String.IsNullOrWhiteSpace(Entity.CodSottoCDC))
            {
                sqlTree += "AND S.CodSottoCDC = @codSottoCDC ";
            }

            sqlTree += @"
                    ) As TreeUnion
                        GROUP BY CodTree, Descrizione, Padre, Livello, CodCdc, DescrizioneCdc, ISNULL(CodSottoCdc, ''), ISNULL(DescrizioneSottoCdc, '')";

            // Se ci sono righe nuove le salvo nella tabella temporanea
            if (Entity.RigheTreeBudget != null)
            {
                // Added rows are written to the temp table before the read, because the query
                // selects from it.
                var l = Entity.RigheTreeBudget.Where(a => a.State == EntityState.Added).ToList();
                if (l != null)
                    db.ExecuteUpdate(l, $"SELECT * FROM {tempTable.TableName} ");
            }

            var sql = db.ExecuteRead<ObservableList<RigaBudgetCdcTree>>(sqlTree, dbParameters);

            // Nodes the user deleted stay in the tree but are unchecked. Intersect returns the
            // matching items of the query result, so those are the objects changed.
            if (Entity.RigheTreeBudgetEliminate != null)
            {
                var l = sql.Intersect(Entity.RigheTreeBudgetEliminate);
                foreach (var riga in l)
                {
                    riga.IsChecked = false;
                }
            }
            return sql;
        }

        private string AddWhereFilter(string sql)
        {
            return AddWhereFilter(sql, "");
        }

        /// <summary>
        /// With a sub centre filter, rows without a sub centre are also kept, so nodes directly
        /// under the centre are not lost. A non-empty alias prefixes both column names.
        /// </summary>
        private string AddWhereFilter(string sql, string alias)
        {
            if (!String.IsNullOrWhiteSpace(Entity.CodCDC))
            {
                sql += $"AND {(alias == "" ? "" : alias + ".")}CodCDC = @codCDC ";
            }
            if (!String.IsNullOrWhiteSpace(Entity.CodSottoCDC))
            {
                sql += $"AND (ISNULL({(alias == "" ? "" : alias + ".")}CodSottoCDC,'') = '' OR {(alias == "" ? "" : alias + ".")}CodSottoCDC = @codSottoCDC) ";
            }

            return sql;
        }
    }
}
