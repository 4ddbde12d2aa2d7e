/*
 * Works out commission percentages for the agents and area managers on one document line for one
 * article. CreateEDIArray first reads the article's EscludidaProvvigioni flag, then builds a
 * parameter set with the agent and any optional second agent and area managers. Without
 * gestioneAgentiinTesta the rows come from the ATTProvvigioniAgenti stored procedure; with it they
 * come from LeggiProvvigioniAgentiinTesta, which runs one query per party. Either way the rows are
 * then zeroed when commissions do not apply, or their percentages are looked up through
 * AgentiDataLayer.LeggiProvvigioniAgenti. Both readers are virtual, so a subclass can replace the
 * data source while keeping the percentage rules.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
	public class PercentualeProvvigioneDataInfoProvider : EntityDataInfoProviderBase
	{
        #region EntityProviderBase
        /// <summary>
        /// The same entity type is returned whatever name is asked for.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
		{
		    return typeof(ProvvigioneAgente);
		}

        #region Parametri calcolo percentuale in comune con la obligata
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// Overrides the array form of creation, so one request yields one ProvvigioneAgente per
        /// party found, possibly none.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            string articolo = (string)Parameters.FindByName("articolo").Value;

            StringBuilder sq = new StringBuilder();
            DataDB Db = DataDBFactory.DBCreate();
            DataTable art = new DataTable();
            bool escludidaProvv = false;
            sq.Clear();
            // The article code is embedded as a literal with single quotes doubled, and null
            // becomes an empty code; when no article row matches, escludidaProvv stays false and
            // the article counts as commissionable.
            sq.AppendFormat("SELECT EscludidaProvvigioni FROM MAGAnagraficaArticoli WHERE CodArt = '{0}' ", (articolo ?? string.Empty).Replace("'", "''"));
            Db.ExecuteRead(art, sq.ToString());
            if (art.Rows.Count > 0)
            {
                escludidaProvv = DataTableHelper.GetField<bool>(art.Rows[0], "EscludidaProvvigioni");
            }

            // These inputs are read by name and cast straight to their types, so each must be
            // present in Parameters; only idAgente2, capoArea1, capoArea2 and
            // gestioneAgentiinTesta are tested for presence.
            int idAgente = (int)Parameters.FindByName("idAgente").Value;

            int idClienteContatto = (int)Parameters.FindByName("idClienteContatto").Value;
            bool isContatto = (bool)Parameters.FindByName("isContatto").Value;
            string categoriaClienteContatto = (string)Parameters.FindByName("categoriaClienteContatto").Value;

            Pellarex.Enum.TipoProvvigioneAgente tipoProvvigione1 = (Pellarex.Enum.TipoProvvigioneAgente)Parameters.FindByName("tipoProvvigioneAgente1").Value;
            Pellarex.Enum.TipoProvvigioneAgente tipoProvvigione2 = (Pellarex.Enum.TipoProvvigioneAgente)Parameters.FindByName("tipoProvvigioneAgente2").Value;

            decimal percentualeSconto = (decimal)Parameters.FindByName("percentualeSconto").Value;
            decimal prezzoNettoRiga = (decimal)Parameters.FindByName("valoreUnitarioNetto").Value;

            // par is a fresh set using the capitalised names the readers expect; optional parties
            // are added only when supplied, so both readers see the same subset.
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("IdAgente", DataType.Int, idAgente));
            if (Parameters.Contains("idAgente2"))
            {
                par.Add(new DataParameter("IdAgente2", DataType.Int, (int)Parameters.FindByName("idAgente2").Value));
            }
            if (Parameters.Contains("capoArea1"))
            {
                par.Add(new DataParameter("CapoArea1", DataType.Int, (int)Parameters.FindByName("capoArea1").Value));
            }
            if (Parameters.Contains("capoArea2"))
            {
                par.Add(new DataParameter("CapoArea2", DataType.Int, (int)Parameters.FindByName("capoArea2").Value));
            }

            List<ProvvigioneAgente> provvigioni = new List<ProvvigioneAgente>();

            // Only the presence of gestioneAgentiinTesta matters; its value is never read, so
            // adding it with any value switches to the per-party queries.
            if (!Parameters.Contains("gestioneAgentiinTesta"))
            {

                provvigioni = LeggiProvvigioni(par);

                // An empty result from the procedure skips all adjustment and yields an empty
                // array.
                if (provvigioni.Count > 0)
                {
                    // Commissions are dropped for every row when neither commission type is set or
                    // the article is excluded; for example, an excluded article with type 1 set
                    // still gives 0 to each party.
                    if ((tipoProvvigione1 == Pellarex.Enum.TipoProvvigioneAgente.Nessuno && tipoProvvigione2 == Pellarex.Enum.TipoProvvigioneAgente.Nessuno) || escludidaProvv)
                    {
                        foreach (ProvvigioneAgente provvigione in provvigioni)
                        {
                            provvigione.PercentualeAgente = 0;
                        }
                    }
                    else
                    {
                        // Only rows the procedure left at zero are looked up, so a row returned
                        // with 4 keeps 4 while a row with 0 gets the value from
                        // LeggiProvvigioniAgenti for its own IdAnagrafica; a new data layer is
                        // created for each such row.
                        foreach (ProvvigioneAgente provvigione in provvigioni.Where(a => a.PercentualeAgente == 0))
                        {
                            AgentiDataLayer agentiDataLayer = CreateDataLayer<AgentiDataLayer>("AgentiDataLayer");

                            provvigione.PercentualeAgente = agentiDataLayer.LeggiProvvigioniAgenti(
                                provvigione.IdAnagrafica, tipoProvvigione1,
                                tipoProvvigione2, idClienteContatto, isContatto, categoriaClienteContatto,
                                articolo, percentualeSconto, prezzoNettoRiga);
                        }
                    }
                }
            }
            else
            {
                 // Unlike the procedure path, there is no count check here; an empty list just
                 // leaves the loops below with nothing to do.
                 provvigioni = LeggiProvvigioniAgentiinTesta(par);
                
                if ((tipoProvvigione1 == Pellarex.Enum.TipoProvvigioneAgente.Nessuno && tipoProvvigione2 == Pellarex.Enum.TipoProvvigioneAgente.Nessuno) || escludidaProvv)
                {
                    foreach (ProvvigioneAgente provvigione in provvigioni)
                    {
                        provvigione.PercentualeAgente = 0;
                    }
                }
                else
                {
                    // When type 1 is Articolo every row is recomputed, replacing whatever
                    // percentage the query returned, nonzero ones included.
                    if (tipoProvvigione1 == Pellarex.Enum.TipoProvvigioneAgente.Articolo)
                    {
                        foreach (var provvigione in provvigioni)
                        {
                            AgentiDataLayer agentiDataLayer = CreateDataLayer<AgentiDataLayer>("AgentiDataLayer");

                            provvigione.PercentualeAgente = agentiDataLayer.LeggiProvvigioniAgenti(
                              provvigione.IdAnagrafica, tipoProvvigione1,
                              tipoProvvigione2, idClienteContatto, isContatto, categoriaClienteContatto,
                              articolo, percentualeSconto, prezzoNettoRiga);
                        }
                    }
                    // Type 2 Articolo only fills rows still at zero after the first pass: with
                    // both types Articolo, a row that got 3 above is skipped and one that got 0 is
                    // asked again. When neither type is Articolo, rows keep the values their
                    // queries set.
                    if (tipoProvvigione2 == Pellarex.Enum.TipoProvvigioneAgente.Articolo)
                    {
                        foreach (var provvigione in provvigioni.Where(a => a.PercentualeAgente == 0))
                        {
                            AgentiDataLayer agentiDataLayer = CreateDataLayer<AgentiDataLayer>("AgentiDataLayer");

                            provvigione.PercentualeAgente = agentiDataLayer.LeggiProvvigioniAgenti(
                                provvigione.IdAnagrafica, tipoProvvigione1,
                               tipoProvvigione2, idClienteContatto, isContatto, categoriaClienteContatto,
                                articolo, percentualeSconto, prezzoNettoRiga);
                        }
                    }
                }

            }
            // Rows come back in the order the chosen reader produced them.
            return provvigioni.ToArray();
        }

        /// <summary>
        /// Sends only the parameters present in par to ATTProvvigioniAgenti and maps its result set
        /// to a list.
        /// </summary>
        protected virtual List<ProvvigioneAgente> LeggiProvvigioni(DataParameters par)
        {

            return DataDBFactory.DBCreate().ExecuteStoredProc<List<ProvvigioneAgente>>("ATTProvvigioniAgenti", par);
        }

        /// <summary>
        /// Expects par to hold IdAgente, IdAgente2, CapoArea1 and CapoArea2 as ints, where zero
        /// or a missing parameter means that party is absent. Rows are added in this order: agent, second agent, area
        /// manager 1, area manager 2.
        /// </summary>
        protected virtual List<ProvvigioneAgente> LeggiProvvigioniAgentiinTesta(DataParameters par)
        {
            // One DataDB instance serves all of the queries below, and each later result is
            // appended to the first list.
            DataDB Db = DataDBFactory.DBCreate();
            StringBuilder sqlAgente = new StringBuilder();

            // The agent row joins STDAnagrafiche for the company name and takes PercProvvStd as
            // its percentage; IdAgente must be in par, and if the agent is not found the list
            // starts empty.
            sqlAgente.Append("SELECT AG.IdAnagrafica, RagioneSociale, AG.PercProvvStd as Percentuale FROM STDAnagraficaAgenti AG");
            sqlAgente.Append(@"
	                        INNER JOIN STDAnagrafiche
	                        ON AG.IdAnagrafica = STDANAGRAFICHE.IdAnagrafica");
            sqlAgente.Append(@"
                            WHERE AG.IdAnagrafica = @IdAgente");
            DataParameters parAgente = new DataParameters();
            parAgente.Add(new DataParameter("IdAgente", DataType.Int, (int)par.FindByName("IdAgente").Value));
            List<ProvvigioneAgente> provvigioni = Db.ExecuteRead<List<ProvvigioneAgente>>(sqlAgente.ToString(), parAgente);
            // The second agent reuses the agent query, with the @IdAgente name bound to the
            // IdAgente2 value.
            if (par.FindByName("IdAgente2") != null && (int)par.FindByName("IdAgente2").Value != 0)
            {
                StringBuilder sqlAgente2 = new StringBuilder();
                sqlAgente2.Append("SELECT AG.IdAnagrafica, RagioneSociale, AG.PercProvvStd as Percentuale FROM STDAnagraficaAgenti AG ");
                sqlAgente2.Append(@"
   	                            INNER JOIN STDAnagrafiche
	                            ON AG.IdAnagrafica = STDANAGRAFICHE.IdAnagrafica");
                sqlAgente2.Append(@"
                                WHERE AG.IdAnagrafica = @IdAgente");
                DataParameters parAgente2 = new DataParameters();
                parAgente2.Add(new DataParameter("IdAgente", DataType.Int, (int)par.FindByName("IdAgente2").Value));
                List<ProvvigioneAgente> provvigioniAgente2 = Db.ExecuteRead<List<ProvvigioneAgente>>(sqlAgente2.ToString(), parAgente2);
                provvigioni.AddRange(provvigioniAgente2);
            }
            if (par.FindByName("CapoArea1") != null && (int)par.FindByName("CapoArea1").Value != 0)
            {
                StringBuilder sqlCapoArea1 = new StringBuilder();
                // The area manager's id is returned as IdAnagrafica and the first agent as
                // IdLinkAgente; the percentage is the agent's PercProvvCapoArea when nonzero,
                // otherwise the manager's own PercProvvStd, so with 0 and 2.5 the row gets 2.5.
                sqlCapoArea1.Append(@"SELECT @IdCapoArea as IdAnagrafica, RagioneSociale = (SELECT RagioneSociale FROM STDAnagrafiche WHERE IdAnagrafica = @IdCapoArea),
                                CASE WHEN AG.PercProvvCapoArea <> 0 THEN AG.PercProvvCapoArea 
                                     ELSE (SELECT PercProvvStd FROM STDAnagraficaAgenti WHERE IdAnagrafica = @idCapoArea) 
                                END as Percentuale , 
                                AG.idAnagrafica as IdLinkAgente
                                FROM STDAnagraficaAgenti AG
                                WHERE AG.IdAnagrafica = @IdAgente");
                DataParameters parCapoArea1 = new DataParameters();
                parCapoArea1.Add(new DataParameter("IdAgente", DataType.Int, (int)par.FindByName("IdAgente").Value));
                parCapoArea1.Add(new DataParameter("IdCapoArea", DataType.Int, (int)par.FindByName("CapoArea1").Value));
                List<ProvvigioneAgente> provvigioniCapoArea1 = Db.ExecuteRead<List<ProvvigioneAgente>>(sqlCapoArea1.ToString(), parCapoArea1);
                provvigioni.AddRange(provvigioniCapoArea1);
            }
            // Area manager 2 belongs to the second agent, so IdAgente2 must exist too; only its
            // presence is tested here, not whether it is zero.
            if (par.FindByName("CapoArea2") != null && par.FindByName("IdAgente2") != null && (int)par.FindByName("CapoArea2").Value != 0)
            {
                StringBuilder sqlCapoArea2 = new StringBuilder();
                sqlCapoArea2.Append(@"SELECT @IdCapoArea as IdAnagrafica, RagioneSociale = (SELECT RagioneSociale FROM STDAnagrafiche WHERE IdAnagrafica = @IdCapoArea), 
                                CASE WHEN AG.PercProvvCapoArea <> 0 THEN AG.PercProvvCapoArea 
                                     ELSE (SELECT PercProvvStd FROM STDAnagraficaAgenti WHERE IdAnagrafica = @idCapoArea) 
                                END as Percentuale ,
                                AG.idAnagrafica as IdLinkAgente                                
                                FROM STDAnagraficaAgenti AG
                                WHERE AG.IdAnagrafica = @IdAgente");

                DataParameters parCapoArea2 = new DataParameters();
                // Here @IdAgente carries the second agent's id, so PercProvvCapoArea and
                // IdLinkAgente come from that agent's row.
                parCapoArea2.Add(new DataParameter("IdAgente", DataType.Int, (int)par.FindByName("IdAgente2").Value));
                parCapoArea2.Add(new DataParameter("IdCapoArea", DataType.Int, (int)par.FindByName("CapoArea2").Value));
                List<ProvvigioneAgente> provvigioniCapoArea2 = Db.ExecuteRead<List<ProvvigioneAgente>>(sqlCapoArea2.ToString(), parCapoArea2);
                provvigioni.AddRange(provvigioniCapoArea2);

            }

            return provvigioni;
        } 
        #endregion
        #endregion
    }
}
