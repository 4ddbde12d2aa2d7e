/*
 * Provides a screen that picks bills of materials and assigns them standard costs. Reading sets
 * default valuation rules, today's application date, 100 rows per page and the fiscal year for
 * that date, and loading a template recomputes the fiscal year. The "Refresh" action fills the
 * RigheSelezione temp table from the bill-of-materials tables using the code range and validity
 * filters. "Save" is checked to need at least one selected row, then sends the selected rows to a
 * stored procedure page by page.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.DistintaBase
{
    public class ValorizzaDistintaBaseEngine : ActionViewEngineBase
    {
        protected ValorizzaDistintaBaseEngine(string itemName) : base(itemName)
        {
        }
        ValorizzaDistintaBaseEntity Entity => (ValorizzaDistintaBaseEntity)mEntity;
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.UsaTipoValorizzazioneDistintaBase = true;
            Entity.TipoValorizzazioneProdottoFinito = Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoStandardLegameBase;
            Entity.TipoValorizzazioneSemilavorati = Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoStandardLegameBase;
            Entity.TipoValorizzazioneMateriePrime = Pellarex.Enum.TipoValorizzazioneMateriePrimeReport.FissoLegameBase;
            Entity.DataCalcolo = UserContext.Current.DataApplicazione;
            Entity.PageRows = 100;
            // The fiscal year is derived from DataCalcolo, so it must be set after the date.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCalcolo);
            Entity.SetEsercizio(esercizio);
            return Entity;
        }

        protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // A template may carry a different DataCalcolo, so the fiscal year is looked up again
            // after loading it.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCalcolo);
            Entity.SetEsercizio(esercizio);
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            // Any action name other than "Refresh" or "Save" returns an empty result.
            switch (actionName)
            {
                case "Refresh":
                    EseguiResfresh(result);
                    break;
                case "Save":
                    EseguiValorizzazione(result);
                    break;
            }

            return result;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            if (action == "Save")
            {
                DataDB db = DataDBFactory.DBCreate();
                // Counts rows marked selected in the temp table that Refresh filled, so Refresh
                // has to have run first.
                string sql = string.Format("SELECT COUNT(*) FROM {0} WHERE IsSelected <> 0",
                    Entity.RigheSelezione.TableName);
                if (db.ExecuteScalar<int>(sql) == 0)
                {
                    messageList.Add(new MessageItem("Selezionare almeno una distinta base", -1, MessageType.Warning));
                }
            }
        }

        void EseguiResfresh(ResultEntity result)
        {
            // For each article with a nonzero IdRevisione, the descriptive and validity columns
            // come from the revision header DT, otherwise from the PRDSemilavoratiDistinta row D.
            // The results are materialized into the temp table placeholder.
            string sql = $@"SELECT A.CodArt, 
		                                        Descrizione = CASE WHEN ISNULL(A.IdRevisione,0) <> 0 THEN DT.Descrizione ELSE D.Descrizione END, 
		                                        A.CodUnMisBase, 
		                                        A.FineValidita, 
		                                        A.TipoArticolo, 
		                                        A.TipoArticoloProduzione, 
		                                        DataInizioLegame = CASE WHEN ISNULL(A.IdRevisione,0) <> 0 THEN DT.DataInizioLegame ELSE D.DataInizioLegame END, 
		                                        DataFineLegame = CASE WHEN ISNULL(A.IdRevisione,0) <> 0 THEN DT.DataFineLegame ELSE D.DataFineLegame END, 
		                                        TipoDistinta = CASE WHEN ISNULL(A.IdRevisione,0) <> 0 THEN DT.TipoDistinta ELSE D.TipoDistinta END, 
                                                IdDistinta = CASE WHEN ISNULL(A.IdRevisione,0) <> 0 THEN DT.IdDistinta ELSE D.IdDistinta END, 
		                                        IdRevisione = CASE WHEN ISNULL(A.IdRevisione,0) <> 0 THEN DT.IdRevisione ELSE D.IdRevisione END, 
		                                        A.TipoServizioPrepagato, 
		                                        DistintaGhost = CASE WHEN ISNULL(A.IdRevisione,0) <> 0 THEN DT.DistintaGhost ELSE D.DistintaGhost END, 
		                                        A.BaseVariante, 
		                                        CodArtBaseVariante,
                                                A.NoMagazzino,
		                                        A.CostoStandard
                                        INTO {TempTablePlaceHolder}
                                        FROM PRDSemilavoratiDistinta D
	                                        INNER JOIN MAGAnagraficaArticoli A ON D.CodArt = A.CodArt
	                                        LEFT JOIN PRDDistintaTesta DT ON A.CodArt = DT.CodDistinta AND A.IdRevisione = DT.IdRevisione
                                        WHERE D.TipoDistinta IN (1, 4)";

            // The code range is applied as follows: with both bounds it is BETWEEN, with only
            // DistintaDa it is >=, with only DistintaA it is <=, and with neither there is no code
            // filter.
            if (!string.IsNullOrWhiteSpace(Entity.DistintaDa) && !string.IsNullOrWhiteSpace(Entity.DistintaA))
            {
                sql = sql + " AND D.CodArt BETWEEN @DistintaDa AND @DistintaA";
            }
            if (!string.IsNullOrWhiteSpace(Entity.DistintaDa) && string.IsNullOrWhiteSpace(Entity.DistintaA))
            {
                sql = sql + " AND D.CodArt >= @DistintaDa";
            }
            if (string.IsNullOrWhiteSpace(Entity.DistintaDa) && !string.IsNullOrWhiteSpace(Entity.DistintaA))
            {
                sql = sql + " AND D.CodArt <= @DistintaA";
            }
            if (Entity.ConsideraDateValidita)
            {
                // A link with no end date counts as still valid.
                sql = sql + " AND (D.DataFineLegame >= @DataElaborazione OR D.DataFineLegame IS NULL)";    
            }
            
            DataParameters parameters = new DataParameters();
            string pDistintaDa = Entity.DistintaDa;
            string pDistintaA = Entity.DistintaA;
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            dataLayer.CodBetween(pDistintaDa, pDistintaA, 50, true, "MAGAnagraficaArticoli", "CodArt");
            // Both code parameters are added even when the range filter left them out of the SQL.
            parameters.Add(new DataParameter("DistintaDa", DataType.String, pDistintaDa));
            parameters.Add(new DataParameter("DistintaA", DataType.String, pDistintaA));
            if (Entity.ConsideraDateValidita)
            {
                // Added only when the validity clause that uses it was appended.
                parameters.Add(new DataParameter("DataElaborazione", DataType.Date, Entity.DataCalcolo));                
            }
           
            // The temp table is returned in the result data under the name RigheSelezione.
            TempTable tt = CreateTempTable<RigaSelezioneDistinta>("RigheSelezione", sql, parameters);
            result.Data.Add(tt);
        }

        protected virtual void EseguiValorizzazione(ResultEntity result)
        {
            var db = DataDBFactory.DBCreate();
            var table = new System.Data.DataTable();
            var parameters = Entity.GetDataParameters("Save");
            var page = 1;
            // Held as decimal so the division below keeps its fraction: 250 rows / 100 = 2.5
            // rounds up to 3 pages, where integer division would give 2 and lose the last 50. A
            // PageRows of 0 makes this division throw.
            var pageRow = (decimal)Entity.PageRows;

            var sql = $"SELECT * FROM {Entity.RigheSelezione.TableName} WHERE IsSelected = 1";
            db.ExecuteRead(table, sql );

            var pagine = (int)Math.Ceiling(table.Rows.Count / pageRow);
            // With no selected rows the page count is 0 and the loop is skipped, yet the success
            // message below is still added.
            while (pagine >= page)
            {
                // OFFSET/FETCH over rows ordered by CodArt: for page 3 with 100 rows per page,
                // rows 201 to 300 are skipped to and taken, so the last page may hold fewer.
                sql = $@"
;WITH CTE AS
                         (
                          SELECT *   
                          FROM  {Entity.RigheSelezione.TableName}
                          WHERE IsSelected = 1
                          ORDER BY CodArt 
                          OFFSET ({page} - 1) * {pageRow} ROWS
                          FETCH NEXT {pageRow} ROWS ONLY
                         )

                         SELECT * INTO {TempTablePlaceHolder}  
                         FROM CTE";
                var tempTable = CreateTempTable<RigaSelezioneDistinta>("RigheSelezione", sql);
                // The stored procedure receives the name of this page's temp table rather than its
                // rows.
                parameters.Add(new DataParameter("@SelezioneProdottiFinitiInput", DataType.String, tempTable.TableName));
                db.ExecuteStoredProc("PRDDistintaBaseValorizzaCostoStandard", parameters);
                page++;
                parameters.Remove("SelezioneProdottiFinitiInput");

                // Each page's table is dropped after its call, so only one page table exists at a
                // time.
                DropTempTable(tempTable);
            }
            // Added after all pages have been processed.
            result.MessageList.Add(new MessageItem("Valorizzazione del costo standard avvenuta con successo", -1, MessageType.Info));
        }
    }
}
