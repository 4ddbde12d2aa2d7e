/*
 * Lists, for one article of one document, the fulfilment (evasione) quantities broken down by lot,
 * serial number or variant, and also keeps the same rows as typed objects on the entity. ReadData
 * first calls NomiTabelleSql to store the document family's table names on the entity. It then
 * calls CalcolaNumeroDettaglio to choose the detail number. After that it builds one SQL
 * statement: the table names come from those entity fields, and the filter values go in as
 * parameters. GetOpenModalParameters packs those stored rows, with the entity's context, into a
 * serialized entity for the DettagliEvasioneModal item.
 */
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Il widget permette di vedere i dettagli di evasione (lotti, matricole, varianti)
    /// dell'articolo passato come parametro.
    /// </summary>
    public class LottiDettagliEngine : WidgetEngineBase
    {
        /// <summary>
        /// Costruttore del Engine
        /// </summary>
        /// <param name="itemName">nome dell'item</param>
        protected LottiDettagliEngine(string itemName)
            : base(itemName)
        {
        }


        /// <summary>
        /// Restituisce l'entity su cui l'engine ha effettuato il caricamento dei dati.
        /// </summary>
        protected LottiDettagliEntity Entity
        {
            get
            {
                // A direct cast: a different entity type throws InvalidCastException, while a null
                // mEntity passes through as null.
                return (LottiDettagliEntity)mEntity;
            }
        }

        
        /// <summary>
        /// Azioni del Widget
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        protected override ResultEntity Action(string actionName)
        {
            if (actionName == "ReadData")
            {
                ResultEntity result = new ResultEntity();
                MessageList ml = new MessageList();
                // Rows are added through AddRow inside ReadData; the result object is returned as
                // created.
                ReadData();

                return result;
            }

            return this.ExecuteAction(actionName);
            
        }

        private void ReadData()
        {
            // Must run first, because every table name and the CodArt alias in the SQL below are
            // read from the entity fields this call sets.
            NomiTabelleSql();

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            DataParameters dataParameters = new DataParameters();
            StringBuilder sbSql = new StringBuilder();


            // 1 or 2, depending on PrelievoWIP and the causale's sign; bound as @NrDettaglio to
            // filter DettaglioEvasione.
            int nrDetMov = CalcolaNumeroDettaglio();

            dataParameters.Add(new DataParameter("@Articolo", DataType.String, Entity.Articolo));
            dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
            dataParameters.Add(new DataParameter("@NrDettaglio", DataType.Int, nrDetMov));
            // @IdRiga is added only for row documents, matching the WHERE at 307 that uses it; the
            // head-production WHERE at 303 has no @IdRiga.
            if (!Entity.TestaProduzione)
                dataParameters.Add(new DataParameter("@IdRiga", DataType.Int, Entity.IdRiga));

            // Codice follows a priority order: the lot code if the article is lot-managed, else
            // the serial description, else the first non-empty of variants 1 to 5, else an empty
            // string. For example, an article with variants only, whose V1 is empty and V2 is
            // "Red", gets Codice "Red".
            sbSql.AppendFormat(@" SELECT Codice = CASE WHEN AA.GestitoLotti <> 0 THEN AL.CodLotto
                                                     WHEN AA.GestitoMatricole <> 0 THEN AM.Descrizione
		                                             WHEN AA.GestitoVarianti <> 0 AND V1.Descrizione <> '' THEN V1.Descrizione
		                                             WHEN AA.GestitoVarianti <> 0 AND V2.Descrizione <> '' THEN V2.Descrizione
		                                             WHEN AA.GestitoVarianti <> 0 AND V3.Descrizione <> '' THEN V3.Descrizione
		                                             WHEN AA.GestitoVarianti <> 0 AND V4.Descrizione <> '' THEN V4.Descrizione
		                                             WHEN AA.GestitoVarianti <> 0 AND V5.Descrizione <> '' THEN V5.Descrizione
                                                     ELSE ''
                                                END,
                                    SUM (DettaglioEvasione.Qta) as Evasione 
                                    , AA.GestitoLotti as GestitoLotti, AA.GestitoMatricole, AA.GestitoVarianti, AL.CodLotto as Lotto , AL.Descrizione, AM.CodMatricola as Matricola, AM.Descrizione
                                    , DettaglioEvasione.QtaDettaglio
                                    , C1.Descrizione as CoordinataW,  C2.Descrizione  as CoordinataX, C3.Descrizione as CoordinataY, C4.Descrizione  as CoordinataZ
									, V1.Descrizione as Variante1, V2.Descrizione  as Variante2, V3.Descrizione  as Variante3, V4.Descrizione  as Variante4, V5.Descrizione as Variante5
                                    ");
            // Optional quantity columns per document family; each block here has a twin at 317–327
            // in GROUP BY, and the two must be kept in step.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Produzione && !Entity.TestaProduzione)
            {
                sbSql.AppendFormat(@" , DettaglioEvasione.QtaPrelevata, DettaglioEvasione.QtaProduzione ");
            }
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                sbSql.AppendFormat(@" , DettaglioEvasione.QtaTerzista, DettaglioEvasione.QtaLavorata, DettaglioEvasione.QtaCrossArea ");
            }
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                sbSql.AppendFormat(@" , DettaglioEvasione.QtaCrossArea, DettaglioEvasione.QtaProdotta ");
            }

            // {0} and the other placeholders are filled with the table names chosen in
            // NomiTabelleSql.
            sbSql.AppendFormat(@" FROM {0}  Teste ", Entity.TabellaTeste);
            // A production head has no row table: its detail rows are joined straight to the head,
            // fixed to IDRiga 1.
            if (Entity.TestaProduzione)
            {
                sbSql.AppendFormat(@"  LEFT JOIN {0} DettaglioRighe ON Teste.IdDoc = DettaglioRighe.IdDoc AND 1 = DettaglioRighe.IDRiga ", Entity.TabellaDettRighe);
            }
            else
            {
                // For row documents the chain runs head, rows, row details, then movement and
                // fulfilment details on the same IdDoc/IdRiga/NrDettaglio keys.
                sbSql.AppendFormat(@" LEFT JOIN {0} Righe on Teste.IdDoc = Righe.IdDoc
                                    LEFT JOIN {1} DettaglioRighe ON Righe.IdDoc = DettaglioRighe.IdDoc AND Righe.IdRiga = DettaglioRighe.IDRiga ", Entity.TabellaRighe, Entity.TabellaDettRighe);
            }

            // {2} is TesteRighe, the alias whose CodArt links to the article master: "Righe" for
            // row documents, "Teste" for production heads, where no Righe alias exists.
            sbSql.AppendFormat(@"     LEFT JOIN {0} DettaglioMovimentazione ON DettaglioRighe.IdDoc = DettaglioMovimentazione.IdDoc 
                                        AND DettaglioRighe.IDRiga = DettaglioMovimentazione.IdRiga
                                        AND DettaglioRighe.NrDettaglio = DettaglioMovimentazione.NrDettaglio 
                                    LEFT JOIN {1} DettaglioEvasione ON DettaglioMovimentazione.IdDoc = DettaglioEvasione.IdDoc 
                                        AND  DettaglioMovimentazione.IdRiga = DettaglioEvasione.IdRiga
                                        AND DettaglioMovimentazione.NrDettaglio = DettaglioEvasione.NrDettaglio 
                                        AND DettaglioMovimentazione.NrDettaglioMov = DettaglioEvasione.NrDettaglioMov
                                    LEFT JOIN MAGAnagraficaArticoli AA ON {2}.CodArt = AA.CodArt
                                    LEFT JOIN MAGAnagraficaLotti AL ON DettaglioMovimentazione.IdLotto = AL.IdLotto
                                    LEFT JOIN MAGAnagraficaMatricole AM ON DettaglioMovimentazione.IdMatricola = AM.IdMatricola
                                    LEFT OUTER JOIN MAGVariantiRighe V1 ON DettaglioMovimentazione.IdVariante1 = V1.IdVariante
					                LEFT OUTER JOIN MAGVariantiRighe V2 ON DettaglioMovimentazione.IdVariante2 = V2.IdVariante
								    LEFT OUTER JOIN MAGVariantiRighe V3 ON DettaglioMovimentazione.IdVariante3 = V3.IdVariante
								    LEFT OUTER JOIN MAGVariantiRighe V4 ON DettaglioMovimentazione.IdVariante4 = V4.IdVariante
								    LEFT OUTER JOIN MAGVariantiRighe V5 ON DettaglioMovimentazione.IdVariante5 = V5.IdVariante
                                    LEFT OUTER JOIN MAGCoordinate C1 ON DettaglioMovimentazione.IdCoordinataW = C1.IdCoordinata
									LEFT OUTER JOIN MAGCoordinate C2 ON DettaglioMovimentazione.IdCoordinataX = C2.IdCoordinata
									LEFT OUTER JOIN MAGCoordinate C3 ON DettaglioMovimentazione.IdCoordinataY = C3.IdCoordinata
									LEFT OUTER JOIN MAGCoordinate C4 ON DettaglioMovimentazione.IdCoordinataZ = C4.IdCoordinata ", Entity.TabellaDettMov, Entity.TabellaDettEvasione, Entity.TesteRighe);


            if (Entity.TestaProduzione)
            {
                // Comparing DettaglioEvasione.NrDettaglio with a parameter drops joined rows that
                // have no fulfilment record, because NULL never equals the parameter.
                sbSql.AppendFormat(@" WHERE {2}.CodArt = @Articolo AND Teste.IdDoc = @IdDoc  AND DettaglioEvasione.NrDettaglio = @NrDettaglio ", Entity.TabellaDettMov, Entity.TabellaDettEvasione, Entity.TesteRighe);
            }
            else
            {
                sbSql.AppendFormat(@" WHERE {2}.CodArt = @Articolo AND Teste.IdDoc = @IdDoc AND Righe.IdRiga = @IdRiga AND DettaglioEvasione.NrDettaglio = @NrDettaglio ", Entity.TabellaDettMov, Entity.TabellaDettEvasione, Entity.TesteRighe);
            }

            // Every non-aggregated selected column must be listed here, because SUM(Qta) groups by
            // them; that is why the conditional columns are appended again below.
            sbSql.AppendFormat(@" GROUP BY {2}.CodArt, DettaglioRighe.CodDep, 
                                        DettaglioMovimentazione.IdLotto, DettaglioMovimentazione.IdMatricola, AA.GestitoLotti, AA.GestitoMatricole, AA.GestitoVarianti, 
                                        DettaglioMovimentazione.IdVariante1, DettaglioMovimentazione.IdVariante2, DettaglioMovimentazione.IdVariante3, DettaglioMovimentazione.IdVariante4, DettaglioMovimentazione.IdVariante5, ISNULL(DettaglioMovimentazione.Attributo,''), ISNULL(DettaglioMovimentazione.CodCommessa,''), ISNULL(DettaglioMovimentazione.CodSottoCommessa,''), 
                                        AM.CodMatricola, AL.Descrizione, AL.CodLotto, AA.GestitoMatricole, AM.Descrizione , AA.GestitoVarianti, 
                                        V1.Descrizione,V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione 
                                        , DettaglioEvasione.QtaDettaglio ", Entity.TabellaDettMov, Entity.TabellaDettEvasione, Entity.TesteRighe);

            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Produzione && !Entity.TestaProduzione)
            {
                sbSql.AppendFormat(@" , DettaglioEvasione.QtaPrelevata, DettaglioEvasione.QtaProduzione ");
            }
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                sbSql.AppendFormat(@" , DettaglioEvasione.QtaTerzista, DettaglioEvasione.QtaLavorata, DettaglioEvasione.QtaCrossArea ");
            }
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                sbSql.AppendFormat(@" , DettaglioEvasione.QtaCrossArea, DettaglioEvasione.QtaProdotta ");
            }

            // These columns are selected above, so they are repeated in the grouping for the same
            // reason.
            sbSql.AppendFormat(@" , DettaglioEvasione.QtaDettaglio , C1.Descrizione, C2.Descrizione, C3.Descrizione, C4.Descrizione, 
                                V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione
                                ");
            // NrDettaglioMov is grouped so the output can be sorted by it, giving one line per
            // movement detail in order.
            sbSql.Append(" , DettaglioEvasione.NrDettaglioMov ORDER BY DettaglioEvasione.NrDettaglioMov ");

            // First read: fills a plain DataTable used to build the widget rows below.
            dataDB.ExecuteRead(dataTable, sbSql.ToString(), dataParameters);

            // The same SQL and parameters are read a second time, mapped to typed rows and stored
            // on the entity; GetOpenModalParameters later hands this list to the modal.
            Entity.RigheDettaglioEvasione = dataDB.ExecuteRead<ObservableList<LottiDettagliEntity.RigaDettaglioEvasione>>(sbSql.ToString(), dataParameters);
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // A blank Codice (nothing managed, or all variants empty) shows "<No
                    // Dettagli>" with the same summed quantity.
                    if (!string.IsNullOrWhiteSpace(dataRow.GetField<string>("Codice")))
                    {
                        AddRow(new TextItem(dataRow.GetField<string>("Codice")), dataRow.GetField<decimal>("Evasione"), "Numerico", null);
                    }
                    else
                    {
                        AddRow(new TextItem("<No Dettagli>"), dataRow.GetField<decimal>("Evasione"), "Numerico", null);
                    }
                }
            }
        }

        private void NomiTabelleSql()
        {
            // Picks the table set for the document family; for example, CicloPassivo gives the PAS
            // tables, aliased through "Righe". Any family not listed leaves the entity's table
            // names as they were.
            switch (Entity.TipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    {
                        Entity.TabellaTeste = "ATTDocTeste";
                        Entity.TabellaRighe = "ATTDocRighe";
                        Entity.TabellaDettRighe = "ATTDocDettaglioRighe";
                        Entity.TabellaDettMov = "ATTDocDettaglioMovimentazione";
                        Entity.TabellaDettEvasione = "ATTDocDettaglioEvasione";
                        Entity.TesteRighe = "Righe";
                        break;
                    }
                case TipoFamigliaDocumento.CicloPassivo:
                    {
                        Entity.TabellaTeste = "PASDocTeste";
                        Entity.TabellaRighe = "PASDocRighe";
                        Entity.TabellaDettRighe = "PASDocDettaglioRighe";
                        Entity.TabellaDettMov = "PASDocDettaglioMovimentazione";
                        Entity.TabellaDettEvasione = "PASDocDettaglioEvasione";
                        Entity.TesteRighe = "Righe";
                        break;
                    }
                case TipoFamigliaDocumento.Magazzino:
                    {
                        // Scontrini nuovo documento in magazzino
                        if (Entity.TipoDocumento == TipologiaDocumento.BollettaSM)
                        {
                            // Inside the Magazzino family the document type decides the tables:
                            // receipt tables here, packing tables next, otherwise the
                            // stock-movement tables.
                            Entity.TabellaTeste = "MAGScontriniTeste";
                            Entity.TabellaRighe = "MAGScontriniRighe";
                            Entity.TabellaDettRighe = "MAGScontriniDettaglioRighe";
                            Entity.TabellaDettMov = "MAGScontriniDettaglioMovimentazione";
                            Entity.TabellaDettEvasione = "MAGScontriniDettaglioEvasione";
                            Entity.TesteRighe = "Righe";
                        }
                        else if (Entity.TipoDocumento == TipologiaDocumento.NotaImballosRigenerato)
                        {
                            Entity.TabellaTeste = "ATTPackingTeste";
                            Entity.TabellaRighe = "ATTPackingRighe";
                            Entity.TabellaDettRighe = "ATTPackingDettaglioRighe";
                            Entity.TabellaDettMov = "ATTPackingDettaglioMovimentazione";
                            Entity.TabellaDettEvasione = "ATTPackingDettaglioEvasione";
                            Entity.TesteRighe = "Righe";
                        }
                        else
                        {
                            Entity.TabellaTeste = "MAGMovTeste";
                            Entity.TabellaRighe = "MAGMovRighe";
                            Entity.TabellaDettRighe = "MAGMovDettaglioRighe";
                            Entity.TabellaDettMov = "MAGMovDettaglioMovimentazione";
                            Entity.TabellaDettEvasione = "MAGMovDettaglioEvasione";
                            Entity.TesteRighe = "Righe";
                        }
                        break;
                    }
                case TipoFamigliaDocumento.Produzione:
                    {
                        if (Entity.TestaProduzione)
                        {
                            // Head production has no TabellaRighe; the query for this case never
                            // joins a Righe table, and CodArt is read from Teste.
                            Entity.TabellaTeste = "PRDDocTeste";
                            Entity.TabellaDettRighe = "PRDDocTesteDettaglio";
                            Entity.TabellaDettMov = "PRDDocTesteDettaglioMovimentazione";
                            Entity.TabellaDettEvasione = "PRDDocTesteDettaglioEvasione";
                            Entity.TesteRighe = "Teste";
                        }
                        else
                        {
                            Entity.TabellaTeste = "PRDDocTeste";
                            Entity.TabellaRighe = "PRDDocRighe";
                            Entity.TabellaDettRighe = "PRDDocDettaglioRighe";
                            Entity.TabellaDettMov = "PRDDocDettaglioMovimentazione";
                            Entity.TabellaDettEvasione = "PRDDocDettaglioEvasione";
                            Entity.TesteRighe = "Righe";
                        }
                        break;
                    }
            }
        }


        /// <summary>
        /// Calcola il numero di dettaglio del movimento da visualizzare per evadere.
        /// </summary>
        /// <returns></returns>
        private int CalcolaNumeroDettaglio()
        {
            // Returns 1 except for WIP withdrawals whose causale is not negative. Examples:
            // PrelievoWIP with FlagQtaDisponibile Negativo gives 1; PrelievoWIP with any other
            // flag gives 2; no WIP withdrawal gives 1.
            int numDetMov = 0;
            CausaliMagazzino causaleIn = null;

            // Looks up the stock causale for Entity.Causale1; its FlagQtaDisponibile is read only
            // in the WIP branch.
            causaleIn = AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, Entity.Causale1);

            if (Entity.PrelievoWIP)
            {
                if (causaleIn.FlagQtaDisponibile == Segno.Negativo)
                    numDetMov = 1;
                else
                    numDetMov = 2;
            }
            else
            {
                numDetMov = 1;
            }
                
            return numDetMov;
        }



        /// <summary>
        /// Builds the parameters for opening DettagliEvasioneModal: the item name, plus the modal
        /// entity serialized to a string.
        /// </summary>
        private DataParameters GetOpenModalParameters()
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("itemName", DataType.String, "DettagliEvasioneModal"));

            DettagliEvasioneModalEngine engine = EngineFactory.CreateEngine<DettagliEvasioneModalEngine>("DettagliEvasioneModal", null);
            var entity = new GenericParamEntity();
            entity.Parameters.Add(new DataParameter("Articolo", DataType.String, Entity.Articolo));
            // The modal entity is first read by its own engine using only the Articolo; the fields
            // below then overwrite it with this widget's context.
            var detailEntity = engine.ExecuteRead<DettagliEvasioneModalEntity>(entity);

            // Passes on the typed rows loaded by ReadData, so this only carries data after a
            // ReadData has run.
            detailEntity.RigheDettaglioEvasione = Entity.RigheDettaglioEvasione;
            detailEntity.TipoFamiglia = Entity.TipoFamiglia;
            detailEntity.TipoDocumento = Entity.TipoDocumento;
            detailEntity.Articolo = Entity.Articolo;
            detailEntity.TestaProduzione = Entity.TestaProduzione;
            detailEntity.PrelievoWIP = Entity.PrelievoWIP;
            

            // DataContractSerialize turns the entity into the string value of the "entity"
            // parameter.
            dataParameters.Add(new DataParameter("entity", DataType.String, SerializeHelper.DataContractSerialize(detailEntity, false)));

            return dataParameters;
        }
    }
}
