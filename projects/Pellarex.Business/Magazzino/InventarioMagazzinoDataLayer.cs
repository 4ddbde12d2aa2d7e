/*
 * Persists warehouse inventory documents as a header row plus item rows and detail rows. The rows
 * are copied from a pair of master/detail temporary tables, and the same pair is filled or
 * refreshed through the MAGArticoliInventarioMagazzino stored procedure.
 * InserisciInventarioMagazzino writes the header from the entity's fields, then bulk-copies the
 * master and slave temporary tables with INSERT ... SELECT, stamping each row with the entity's
 * document id. SalvaMAGArticoliInventari copies the same temporary tables into a separate pair of
 * inventory tables under a newly computed IdInventario. CancellaInventarioMagazzino finds a header
 * through its state id and deletes it.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Data access for inventory documents; the constructor is protected, so instances are created
    /// only through derived types.
    /// </summary>
    public class InventarioMagazzinoDataLayer : DataLayerBase
    {
        #region Cstor

        protected InventarioMagazzinoDataLayer(String itemName) : base(itemName) { }

        #endregion
        /// <summary>
        /// Delegates to the base class counter keyed by the header table name; how that counter is
        /// stored and advanced is handled by DataLayerBase, and this method only passes the key.
        /// </summary>
        public int CalcolaProssimoIdentificativo()
        {
            return base.GetNextCounter("MAGInventarioTeste");
        }

        /// <summary>
        /// Works in two steps, state id to document id and then a delete by document id, because
        /// the delete statement filters on IdDoc rather than IdState.
        /// </summary>
        public void CancellaInventarioMagazzino(DataDB db, int idState)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();

            // ISNULL around the scalar subquery turns "no header with this IdState" into 0, so
            // ExecuteScalar<int> always gets a number instead of NULL.
            int idDoc = db.ExecuteScalar<int>("SELECT ISNULL((SELECT IdDoc FROM MAGInventarioTeste WHERE IdState = @IdState), 0) as IdDoc",
                new DataParameter("@IdState", DataType.Int, idState));


            // Zero is the not-found marker, so an unknown state sends no DELETE to the database.
            if (idDoc != 0)
            {
                // The statement targets MAGInventarioTeste only and matches on the IdDoc found
                // above.
                db.ExecuteCommand("DELETE MAGInventarioTeste WHERE IdDoc = @IdDoc ",
                    new DataParameter("@IdDoc", DataType.Int, idDoc));
            }
        }

        /// <summary>
        /// Entity.IdDocumento must already hold the document id, because the header and every
        /// copied row use it as IdDoc. idState comes from the caller rather than the entity, and
        /// CancellaInventarioMagazzino later searches on it. The row copies run only when
        /// RigheArticoli is non-null and both of its temporary tables have names. Otherwise only
        /// the header is written.
        /// </summary>
        public void InserisciInventarioMagazzino(DataDB db, InventarioMagazzinoEntity Entity, int idState)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();

            //Inserisco la testata nella tabella MAGInventarioTeste
            par.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));
            // Parameters bind by name, so the order of these Add calls does not have to follow the
            // column list. Only the VALUES list further down must line up with the columns.
            par.Add(new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione));

            // The deposit and the ArticoloDa/ArticoloA item range are stored in CodDeposito,
            // CodArtDa and CodArtA.
            par.Add(new DataParameter("@Deposito", DataType.String, Entity.Deposito));
            par.Add(new DataParameter("@ArticoloDa", DataType.String, Entity.ArticoloDa));
            par.Add(new DataParameter("@ArticoloA", DataType.String, Entity.ArticoloA));
            par.Add(new DataParameter("@Descrizione", DataType.String, Entity.Descrizione));

            // The classification filters are written as codes: CategoriaMerceologica goes to
            // CodMerc, CategoriaStatistica to CodStat, and CategoriaProvvigioni to CodCatProvvArt.
            par.Add(new DataParameter("@CategoriaMerceologica", DataType.String, Entity.CategoriaMerceologica));
            par.Add(new DataParameter("@CategoriaStatistica", DataType.String, Entity.CategoriaStatistica));
            par.Add(new DataParameter("@Famiglia", DataType.String, Entity.Famiglia));
            par.Add(new DataParameter("@Classe", DataType.String, Entity.Classe));
            par.Add(new DataParameter("@Natura", DataType.String, Entity.Natura));
            par.Add(new DataParameter("@Marca", DataType.String, Entity.Marca));
            par.Add(new DataParameter("@Modello", DataType.String, Entity.Modello));
            par.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, Entity.CategoriaProvvigioni));
            par.Add(new DataParameter("@Reparto", DataType.String, Entity.Reparto));
            par.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, Entity.CategoriaValorizzazione));
            // This value is stored in the VisualizzaDisponibile column, not in a column with the
            // property's name.
            par.Add(new DataParameter("@TipoVisualizzazioneGiacenza", DataType.Int, Entity.TipoVisualizzazioneGiacenza));
            par.Add(new DataParameter("@TipoValorizzazione", DataType.Int, Entity.TipoValorizzazione));

            // The entity's Causale...MovimentoInventario properties are bound under the CodCau...
            // names, which match the target column names.
            par.Add(new DataParameter("@CodCauTestaMovInventario", DataType.String, Entity.CausaleTestaMovimentoInventario));
            par.Add(new DataParameter("@CodCauCaricoRigheMovInventario", DataType.String, Entity.CausaleCaricoRigheMovimentoInventario));
            par.Add(new DataParameter("@CodCauScaricoRigheMovInventario", DataType.String, Entity.CausaleScaricoRigheMovimentoInventario));

            // This is the key CancellaInventarioMagazzino looks up.
            par.Add(new DataParameter("@IdState", DataType.Int, idState));
            // This flag is written to the Magazzino column.
            par.Add(new DataParameter("@RegistratoMagazzino", DataType.Boolean, Entity.RegistratoMagazzino));
            par.Add(new DataParameter("@Stampato", DataType.Boolean, Entity.Stampato));

            par.Add(new DataParameter("@TipoInventario", DataType.Int, Entity.TipoInventario));

            // The audit fields take the current user from UserContext and the local time from
            // DateTime.Now, not UTC.
            par.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            par.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));

            // This flag is written to the ConsideraValidita column.
            par.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Entity.ConsideraDateValidita));

            par.Add(new DataParameter("@DaRicalcolare", DataType.Boolean, Entity.DaRicalcolare));

            sb.Clear();
            sb.Append("INSERT INTO MAGInventarioTeste ");
            sb.Append("( ");
            // Columns and the VALUES list pair by position. A new field must be appended to both
            // at the same place, or the values shift into the wrong columns.
            sb.Append("IdDoc, DataReg, CodDeposito, CodArtDa, CodArtA, Descrizione, ");
            sb.Append("CodMerc, CodStat, CodFamiglia, CodClasse, CodNatura, CodMarca, CodModello, ");
            sb.Append("CodCatProvvArt, CodReparto, CodCategoriaVal, VisualizzaDisponibile, TipoValorizzazione, ");
            sb.Append("CodCauTestaMovInventario, CodCauCaricoRigheMovInventario, CodCauScaricoRigheMovInventario, ");
            sb.Append("IdState, Magazzino, Stampato, TipoInventario, ");
            sb.Append("Utente, UltimaModifica, ConsideraValidita, DaRicalcolare ");
            sb.Append(") ");
            sb.Append("VALUES (@IdDocumento, @DataRegistrazione, @Deposito, @ArticoloDa, @ArticoloA, @Descrizione, ");
            sb.Append("@CategoriaMerceologica, @CategoriaStatistica, @Famiglia, @Classe, @Natura, @Marca, @Modello, ");
            sb.Append("@CategoriaProvvigioni, @Reparto, @CategoriaValorizzazione, @TipoVisualizzazioneGiacenza, @TipoValorizzazione, ");
            sb.Append("@CodCauTestaMovInventario, @CodCauCaricoRigheMovInventario, @CodCauScaricoRigheMovInventario, ");
            sb.Append("@IdState, @RegistratoMagazzino, @Stampato, @TipoInventario, ");
            sb.Append("@Utente, @UltimaModifica, @ConsideraDateValidita, @DaRicalcolare) ");


            // The header insert runs first and always, whether or not row tables are present.
            db.ExecuteCommand(sb.ToString(), par);

            //Inserisco le righe nella tabella MAGInventarioRighe
            if (Entity.RigheArticoli != null && !string.IsNullOrWhiteSpace(Entity.RigheArticoli.Master.TableName)
                && !string.IsNullOrWhiteSpace(Entity.RigheArticoli.Slave.TableName))
            {
                // A fresh parameter set holds only @IdDocumento, because every other value in the
                // row copies is read from the temporary tables.
                par = new DataParameters();
                par.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));

                sb.Clear();
                // Copies each row of the master temporary table in one statement. Several source
                // names differ from the target names: Articolo becomes CodArt, Deposito CodDep,
                // UnitaMisura CodUnMis, Giacenza QtaDisponibile, GiacenzaFisica QtaFisica,
                // QuantitaRettifica QtaRettifica and ValoreUnitario ValUnit.
                sb.Append("INSERT INTO MAGInventarioRighe ");
                sb.Append("( ");
                sb.Append("IdDoc, IdRiga, CodArt, Descrizione, ");
                sb.Append("CodDep, CodUnMis, FattoreConversione, QtaDisponibile, QtaFisica, QtaRettifica, ValUnit, ");
                sb.Append("ImportatoDaFile, AggiungiArticolo, AggiornaDescrizione, ");
                sb.Append("Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, ");
                sb.Append("Deposito_UbicazioniFacoltative, GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, ");
                sb.Append("CodClasseNumerazioneLotti, GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, GestisceMatricolaEsterna, ");
                sb.Append("CodClasseNumerazioneMatricole, LottiCaricoAutomatico, MatricoleCaricoAutomatico, LottiScaricoAutomatico, MatricoleScaricoAutomatico, Precompilata, ");
                sb.Append("GestitoVarianti, NrVarianti, CodCategoriaVariante1, CodCategoriaVariante2, CodCategoriaVariante3, CodCategoriaVariante4, CodCategoriaVariante5 ");
                sb.Append(") ");
                sb.Append("SELECT @IdDocumento, IdRiga, Articolo, Descrizione, ");
                sb.Append("Deposito, UnitaMisura, FattoreConversione, Giacenza, GiacenzaFisica, QuantitaRettifica, ValoreUnitario, ");
                sb.Append("ImportatoDaFile, AggiungiArticolo, AggiornaDescrizione, ");
                sb.Append("Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, ");
                sb.Append("Deposito_UbicazioniFacoltative, GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, ");
                sb.Append("CodClasseNumerazioneLotti, GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, GestisceMatricolaEsterna, ");
                sb.Append("CodClasseNumerazioneMatricole, LottiCaricoAutomatico, MatricoleCaricoAutomatico, LottiScaricoAutomatico, MatricoleScaricoAutomatico, Precompilata, ");
                sb.Append("GestitoVarianti, NrVarianti, CodCategoriaVariante1, CodCategoriaVariante2, CodCategoriaVariante3, CodCategoriaVariante4, CodCategoriaVariante5 ");
                // A SQL parameter cannot name a table, so the master temporary table's name is
                // formatted into the statement text.
                sb.AppendFormat("FROM {0} ", Entity.RigheArticoli.Master.TableName);

                // par is reused for the detail copy below, since it still carries only
                // @IdDocumento.
                db.ExecuteCommand(sb.ToString(), par);

                //dettagli articoli
                sb.Clear();
                // Detail rows come from the slave temporary table and keep its IdRiga and
                // NrDettaglioMovimentazione, so they stay linked to the rows copied above.
                sb.Append("INSERT INTO MAGInventarioDettagli ");
                sb.Append("( ");
                sb.Append("IdDoc, IdRiga, NrDettaglioMovimentazione, CodArt, IdLotto, IdMatricola, ");
                sb.Append("IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW,  ");
                sb.Append("FattoreConversione, QtaDisponibile, QtaFisica, QtaRettifica, ImportatoDaFile, ");
                sb.Append("Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, ");
                sb.Append("Deposito_UbicazioniFacoltative, GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, ");
                sb.Append("CodClasseNumerazioneLotti, GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, GestisceMatricolaEsterna, ");
                sb.Append("CodClasseNumerazioneMatricole, LottiCaricoAutomatico, MatricoleCaricoAutomatico, LottiScaricoAutomatico, MatricoleScaricoAutomatico, ");
                sb.Append("GestitoVarianti, NrVarianti, IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Precompilata ");
                sb.Append(") ");
                sb.Append("SELECT @IdDocumento, IdRiga, NrDettaglioMovimentazione, Articolo, IdLotto, IdMatricola, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
                // Unlike the row copy, most flags and counters here are wrapped in ISNULL with a 0
                // default, so NULLs in the slave table are stored as false or 0. For example, a
                // detail with no third variant is saved with IdVariante3 = 0. The "name ="
                // prefixes only alias the select columns, and target columns are still matched by
                // position.
                sb.Append("FattoreConversione, Giacenza, GiacenzaFisica, QuantitaRettifica, ImportatoDaFile = ISNULL(ImportatoDaFile, CAST(0 AS BIT)), ");
                sb.Append("Deposito_GestisceUbicazioni = ISNULL(Deposito_GestisceUbicazioni, CAST(0 AS BIT)), Deposito_NumeroCoordinate = ISNULL(Deposito_NumeroCoordinate, CAST(0 AS INT)), Deposito_UbicazioniFacoltative = ISNULL(Deposito_UbicazioniFacoltative, CAST(0 AS BIT)), GestitoLotti = ISNULL(GestitoLotti, CAST(0 AS BIT)), LottiAutomatici = ISNULL(LottiAutomatici, CAST(0 AS BIT)), ");
                sb.Append("GeneraCodiceLottoPreSalvataggio = ISNULL(GeneraCodiceLottoPreSalvataggio, CAST(0 AS BIT)), CodClasseNumerazioneLotti, GestitoMatricole = ISNULL(GestitoMatricole, CAST(0 AS BIT)), MatricoleAutomatiche = ISNULL(MatricoleAutomatiche, CAST(0 AS BIT)), GeneraCodiceMatricolaPreSalvataggio = ISNULL(GeneraCodiceMatricolaPreSalvataggio, CAST(0 AS BIT)), GestisceMatricolaEsterna = ISNULL(GestisceMatricolaEsterna, CAST(0 AS BIT)), CodClasseNumerazioneMatricole, LottiCaricoAutomatico = ISNULL(LottiCaricoAutomatico, CAST(0 AS BIT)), MatricoleCaricoAutomatico = ISNULL(MatricoleCaricoAutomatico, CAST(0 AS BIT)), LottiScaricoAutomatico = ISNULL(LottiScaricoAutomatico, CAST(0 AS BIT)), ");
                sb.Append("MatricoleScaricoAutomatico = ISNULL(MatricoleScaricoAutomatico, CAST(0 AS BIT)), GestitoVarianti = ISNULL(GestitoVarianti, CAST(0 AS BIT)), NrVarianti = ISNULL(NrVarianti, CAST(0 AS INT)), IdVariante1 = ISNULL(IdVariante1, CAST(0 AS INT)), IdVariante2 = ISNULL(IdVariante2, CAST(0 AS INT)), IdVariante3 = ISNULL(IdVariante3, CAST(0 AS INT)), IdVariante4 = ISNULL(IdVariante4, CAST(0 AS INT)), IdVariante5 = ISNULL(IdVariante5, CAST(0 AS INT)), Precompilata = ISNULL(Precompilata, CAST(0 AS BIT))  ");
                // The slave table name is spliced into the text for the same reason as the master
                // name.
                sb.AppendFormat("FROM {0} ", Entity.RigheArticoli.Slave.TableName);

                db.ExecuteCommand(sb.ToString(), par);
            }
        }

        /// <summary>
        /// Archives the current temporary tables into MAGArticoliInventari and
        /// MAGArticoliInventariDettagli under a new IdInventario. This method does not test
        /// RigheArticoli or the table names, so the caller must supply an entity whose pair is
        /// populated.
        /// </summary>
        public void SalvaMAGArticoliInventari(InventarioMagazzinoEntity Entity, DataDB db)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();
            DataTable OutputTable = new DataTable();

            sb.Clear();
            // The new id is MAX + 1, or 1 on an empty table (for example, MAX 41 gives 42).
            // UPDLOCK with HOLDLOCK keeps the read range locked until the surrounding transaction
            // ends, so a concurrent caller in another transaction waits instead of computing the
            // same id. This holds only if db wraps this read and the inserts in one transaction.
            sb.Append("SELECT (ISNULL(MAX(IdInventario), 0) +1) NEWIdInventario FROM MAGArticoliInventari WITH (UPDLOCK, HOLDLOCK)");
            db.ExecuteRead(OutputTable, sb.ToString());

            par.Add(new DataParameter("@Deposito", DataType.String, Entity.Deposito));
            par.Add(new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione));
            // Rows[0] always exists, because an aggregate without GROUP BY returns exactly one
            // row.
            par.Add(new DataParameter("@NEWIdInventario", DataType.Int, DataTableHelper.GetField<int>(OutputTable.Rows[0], "NEWIdInventario")));

            sb.Clear();
            sb.Append("INSERT INTO MAGArticoliInventari ");
            sb.Append("(IdInventario, CodArt, CodDep, DataInventario, Descrizione, ValoreUnitario, UnitaMisura, FattoreConversione, Giacenza, GiacenzaFisica, QuantitaRettifica) ");
            // Every archived row takes the same id, deposit and date from the entity. Any Deposito
            // column in the temporary table is not read by this insert.
            sb.Append("SELECT @NEWIdInventario, Articolo, @Deposito, @DataRegistrazione, ");
            sb.Append("Descrizione, ValoreUnitario, UnitaMisura, FattoreConversione, Giacenza, GiacenzaFisica, QuantitaRettifica ");
            sb.AppendFormat("FROM {0} ", Entity.RigheArticoli.Master.TableName);

            db.ExecuteCommand(sb.ToString(), par);

            //dettagli articoli
            sb.Clear();
            // The detail archive also copies variant ids, Attributo and the commessa codes, with
            // no ISNULL defaults, so NULLs are stored as NULL.
            sb.Append("INSERT INTO MAGArticoliInventariDettagli ");
            sb.Append("(IdInventario, CodArt, NrDettaglioMovimentazione, ");
            sb.Append("IdLotto, IdMatricola, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            sb.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
            sb.Append("FattoreConversione, Giacenza, GiacenzaFisica, QuantitaRettifica) ");
            sb.Append("SELECT @NEWIdInventario, Articolo, NrDettaglioMovimentazione, ");
            sb.Append("IdLotto, IdMatricola, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            sb.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
            sb.Append("FattoreConversione, Giacenza, GiacenzaFisica, QuantitaRettifica ");
            sb.AppendFormat("FROM {0} ", Entity.RigheArticoli.Slave.TableName);

            // The same par is used, so the details share @NEWIdInventario with the rows inserted
            // above.
            db.ExecuteCommand(sb.ToString(), par);
        }

        /// <summary>
        /// Runs the stored procedure with both input table names empty and InternalCall false, and
        /// returns the master/detail temporary pair it builds, named RigheArticoli, with master and
        /// detail related on Articolo. The caller's par is changed: three parameters are appended,
        /// so passing the same instance again adds them a second time.
        /// </summary>
        public virtual TempTable1N ValorizzaArticoli(DataParameters par)
        {
            String ArticoliInventarioMagazzinoInput = "";
            String DettagliInventarioMagazzinoInput = "";

            par.Add(new DataParameter("InternalCall", DataType.Boolean, false));
            par.Add(new DataParameter("ArticoliInventarioMagazzinoInput", DataType.String, ArticoliInventarioMagazzinoInput));
            par.Add(new DataParameter("DettagliInventarioMagazzinoInput", DataType.String, DettagliInventarioMagazzinoInput));

            return CreateTempTable1NSP<RigaArticoliInventario, RigaDettagliInventario>(
                "RigheArticoli", "MAGArticoliInventarioMagazzino", par,
                new PropertyRelation("Articolo", "Articolo", DataType.String),
                "Articolo", "Articolo, Lotto, Matricola"
                );

        }

        /// <summary>
        /// Does nothing when the pair is null or its master table has no name. Otherwise it
        /// forwards both table names to the overload below.
        /// </summary>
        public void ValorizzaNuoviArticoli(TempTable1N RigheArticoli, DataParameters par)
        {
            if (RigheArticoli != null && !string.IsNullOrWhiteSpace(RigheArticoli.Master.TableName))
            {
                ValorizzaNuoviArticoli(RigheArticoli.Master.TableName, RigheArticoli.Slave.TableName,
                    par);
            }
        }

        /// <summary>
        /// Re-runs the stored procedure with the existing master table as its item input, then
        /// appends the procedure's detail rows into the caller's slave table. This method issues no
        /// insert into the caller's master table.
        /// </summary>
        public void ValorizzaNuoviArticoli(String righeArticoliTabella_Master_TableName, String righeArticoliTabella_Slave_TableName,
            DataParameters par)
        {
            if (!string.IsNullOrWhiteSpace(righeArticoliTabella_Master_TableName))
            {
                // The master table name is the procedure's item input, and the detail input stays
                // empty.
                String ArticoliInventarioMagazzinoInput = righeArticoliTabella_Master_TableName;
                String DettagliInventarioMagazzinoInput = "";

                par.Add(new DataParameter("InternalCall", DataType.Boolean, false));
                // Here and in ValorizzaArticoliImportati this flag is passed as false;
                // ValorizzaArticoli does not add it.
                par.Add(new DataParameter("@SoloDettagliMaggioriZero", DataType.Boolean, false));

                par.Add(new DataParameter("ArticoliInventarioMagazzinoInput", DataType.String, ArticoliInventarioMagazzinoInput));
                par.Add(new DataParameter("DettagliInventarioMagazzinoInput", DataType.String, DettagliInventarioMagazzinoInput));
                // The final insert runs on a DataDB obtained from the factory here, not on one
                // supplied by the caller.
                DataDB db = DataDBFactory.DBCreate();

                // RigheArticoli is a new local pair produced by the procedure. It is distinct from
                // the caller's tables, whose names arrived as strings.
                TempTable1N RigheArticoli = CreateTempTable1NSP<RigaArticoliInventario, RigaDettagliInventario>(
                    "RigheArticoli", "MAGArticoliInventarioMagazzino", par,
                    new PropertyRelation("Articolo", "Articolo", DataType.String),
                    "Articolo", "Articolo, Lotto, Matricola"
                    );

                StringBuilder sbSelect = new StringBuilder();

                sbSelect.Clear();
                // One column list serves as both the INSERT target and the SELECT source, so the
                // procedure's detail table and the caller's slave table must both have every
                // listed column. Lot, serial, coordinate and variant text travel along with their
                // ids.
                sbSelect.Append("IdRiga, NrDettaglioMovimentazione, Articolo, ");
                sbSelect.Append("IdLotto, Lotto, IdMatricola, Matricola, MatricolaEsterna, ");
                sbSelect.Append("IdCoordinataX, CoordinataX, IdCoordinataY, CoordinataY, IdCoordinataZ, CoordinataZ, IdCoordinataW, CoordinataW, ");
                sbSelect.Append("IdVariante1, Variante1, IdVariante2, Variante2, IdVariante3, Variante3, IdVariante4, Variante4, IdVariante5, Variante5, Attributo, CodCommessa, CodSottoCommessa, ");
                sbSelect.Append("FattoreConversione, Giacenza, GiacenzaFisica, QuantitaRettifica, ImportatoDaFile, ");
                sbSelect.Append("Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, Deposito_UbicazioniFacoltative, ");
                sbSelect.Append("GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, CodClasseNumerazioneLotti, ");
                sbSelect.Append("GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole, ");
                sbSelect.Append("LottiCaricoAutomatico, MatricoleCaricoAutomatico, ");
                sbSelect.Append("GestitoVarianti, NrVarianti ");


                StringBuilder sb = new StringBuilder();
                sb.Clear();
                // Rows are appended: any rows already in the caller's slave table remain.
                sb.AppendFormat("INSERT INTO {0} ", righeArticoliTabella_Slave_TableName);
                sb.AppendFormat("({0}) ", sbSelect.ToString());
                sb.AppendFormat("SELECT {0} ", sbSelect.ToString());
                // The source is the detail side of the pair the procedure has just built.
                sb.AppendFormat("FROM {0} ", RigheArticoli.Slave.TableName);

                db.ExecuteCommand(sb.ToString(), par);
            }
        }

        /// <summary>
        /// Follows the same setup as ValorizzaNuoviArticoli, but passes both imported tables as the
        /// procedure's item and detail inputs. Nothing happens when the item table name is blank.
        /// </summary>
        public void ValorizzaArticoliImportati(String RigheArticoliTableName, String RigheDettagliTableName, DataParameters par)
        {
            if (!string.IsNullOrWhiteSpace(RigheArticoliTableName))
            {
                String ArticoliInventarioMagazzinoInput = RigheArticoliTableName;
                String DettagliInventarioMagazzinoInput = RigheDettagliTableName;

                par.Add(new DataParameter("InternalCall", DataType.Boolean, false));
                par.Add(new DataParameter("@SoloDettagliMaggioriZero", DataType.Boolean, false));

                par.Add(new DataParameter("ArticoliInventarioMagazzinoInput", DataType.String, ArticoliInventarioMagazzinoInput));
                par.Add(new DataParameter("DettagliInventarioMagazzinoInput", DataType.String, DettagliInventarioMagazzinoInput));
                DataDB db = DataDBFactory.DBCreate();

                TempTable1N RigheArticoli = CreateTempTable1NSP<RigaArticoliInventario, RigaDettagliInventario>(
                    "RigheArticoli", "MAGArticoliInventarioMagazzino", par,
                    new PropertyRelation("Articolo", "Articolo", DataType.String),
                    "Articolo", "Articolo, Lotto, Matricola"
                    );
            }
        }
    }
}
