/*
 * Part of the MRP engine that writes netting usage rows and builds and fills the proposal temp
 * tables. RiempiDettagliUtilizzatiInNettifica inserts one row per qualifying call, linking a
 * movement detail, a bill-of-materials position and an optional stock row to a used quantity. The
 * Crea methods define empty temp tables by running SELECT ... INTO with a false WHERE clause, so
 * only the column layout is produced. CreaTabellaProposte stores the proposal and proposal-detail
 * tables on Entity, and later runs reuse them when a name is already set. RiempiProposte chooses
 * grouped or ungrouped passes from the Entity flags, and GetMAXIdProposta links the production
 * pass to the processing pass by supplying the highest IdProposta as an offset.
 */
using System;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Data;
using Pellarex.Produzione;
using Pellarex.Enum;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class MRPEngine : AnalisiFabbisogniBaseEngine
    {
        /// <summary>
        /// Adds one row to Entity.RigheDettagliUtilizzatiInNettifica for a child that draws
        /// quantity during netting. Article children always qualify. Generic-material and
        /// preset-procedure children qualify only when Entity.RiservaDettagliMaterialiUtilizzati is
        /// set. Any other child type returns without touching the database. The quantita argument
        /// is in the base unit and is stored unchanged as QtaDettaglioBase.
        /// </summary>
        protected override void RiempiDettagliUtilizzatiInNettifica(RigaDettaglioMovimentazioneAnalisiFabbisogni rigaDettagliDistintaBaseCorrente, RigaDisponibileAnalisiFabbisogni rigaDisponibileDettagli, RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, decimal quantita)
        {
            if (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.Articolo ||
                ((Entity.RiservaDettagliMaterialiUtilizzati && (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.MaterialeGenerico || rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.ProceduraPreimpostata))))
            {
                StringBuilder sb = new StringBuilder();
                DataDB db = DataDBFactory.DBCreate();
                DataParameters parameters = new DataParameters();

                // These keys name the document movement detail the usage belongs to, and
                // CollegatoFittizio records whether that detail is a fictitious one.
                parameters.Add(new DataParameter("TipoDocumento", DataType.Int, rigaDettagliDistintaBaseCorrente.TipoDocumento));
                parameters.Add(new DataParameter("IdDoc", DataType.Int, rigaDettagliDistintaBaseCorrente.IdDocumento));
                parameters.Add(new DataParameter("IdRiga", DataType.Int, rigaDettagliDistintaBaseCorrente.IdRiga));
                parameters.Add(new DataParameter("NrDettaglio", DataType.Int, rigaDettagliDistintaBaseCorrente.NrDettaglio));
                parameters.Add(new DataParameter("NrDettaglioMov", DataType.Int, rigaDettagliDistintaBaseCorrente.NrDettaglioMovimentazione));
                parameters.Add(new DataParameter("NrDettaglioMovLink", DataType.Int, rigaDettagliDistintaBaseCorrente.NrDettaglioMovimentazioneLink));
                parameters.Add(new DataParameter("CollegatoFittizio", DataType.Boolean, rigaDettagliDistintaBaseCorrente.IsDettaglioFittizio));

                // These values give the position in the bill of materials: distinta number, parent
                // code, level, sequence and node ordering string, with CodArt taken from the child
                // code.
                parameters.Add(new DataParameter("NrDistinta", DataType.Int, rigaStruttureDistinteBaseCorrente.NumeroDistinta));
                parameters.Add(new DataParameter("CodicePadre", DataType.String, rigaStruttureDistinteBaseCorrente.CodicePadre));
                parameters.Add(new DataParameter("Livello", DataType.Int, rigaStruttureDistinteBaseCorrente.Livello));
                parameters.Add(new DataParameter("Sequenza", DataType.Int, rigaStruttureDistinteBaseCorrente.Sequenza));
                parameters.Add(new DataParameter("OrdNode", DataType.String, rigaStruttureDistinteBaseCorrente.OrdNode));
                parameters.Add(new DataParameter("CodArt", DataType.String, rigaStruttureDistinteBaseCorrente.CodiceFiglio));
                // Without a stock row the stock dimensions are written as empty strings and zeros,
                // so a row is still inserted but tied to no warehouse, lot, serial, location,
                // variant or job.
                if (rigaDisponibileDettagli != null)
                {
                    parameters.Add(new DataParameter("CodDep", DataType.String, rigaDisponibileDettagli.Deposito));
                    parameters.Add(new DataParameter("IdLotto", DataType.Int, rigaDisponibileDettagli.IdLotto));
                    parameters.Add(new DataParameter("IdMatricola", DataType.Int, rigaDisponibileDettagli.IdMatricola));
                    parameters.Add(new DataParameter("IdCoordinataX", DataType.Int, rigaDisponibileDettagli.IdCoordinataX));
                    parameters.Add(new DataParameter("IdCoordinataY", DataType.Int, rigaDisponibileDettagli.IdCoordinataY));
                    parameters.Add(new DataParameter("IdCoordinataZ", DataType.Int, rigaDisponibileDettagli.IdCoordinataZ));
                    parameters.Add(new DataParameter("IdCoordinataW", DataType.Int, rigaDisponibileDettagli.IdCoordinataW));
                    parameters.Add(new DataParameter("IdVariante1", DataType.Int, rigaDisponibileDettagli.IdVariante1));
                    parameters.Add(new DataParameter("IdVariante2", DataType.Int, rigaDisponibileDettagli.IdVariante2));
                    parameters.Add(new DataParameter("IdVariante3", DataType.Int, rigaDisponibileDettagli.IdVariante3));
                    parameters.Add(new DataParameter("IdVariante4", DataType.Int, rigaDisponibileDettagli.IdVariante4));
                    parameters.Add(new DataParameter("IdVariante5", DataType.Int, rigaDisponibileDettagli.IdVariante5));
                    parameters.Add(new DataParameter("Attributo", DataType.String, rigaDisponibileDettagli.Attributo));
                    parameters.Add(new DataParameter("Commessa", DataType.String, rigaDisponibileDettagli.Commessa));
                    parameters.Add(new DataParameter("SottoCommessa", DataType.String, rigaDisponibileDettagli.SottoCommessa));
                }
                else
                {
                    parameters.Add(new DataParameter("CodDep", DataType.String, string.Empty));
                    parameters.Add(new DataParameter("IdLotto", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdMatricola", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdCoordinataX", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdCoordinataY", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdCoordinataZ", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdCoordinataW", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdVariante1", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdVariante2", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdVariante3", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdVariante4", DataType.Int, 0));
                    parameters.Add(new DataParameter("IdVariante5", DataType.Int, 0));
                    parameters.Add(new DataParameter("Attributo", DataType.String, ""));
                    parameters.Add(new DataParameter("Commessa", DataType.String, ""));
                    parameters.Add(new DataParameter("SottoCommessa", DataType.String, ""));
                }
                // The detail quantity is the base quantity divided by the conversion factor. For
                // example, quantita 12 with factor 4 gives 3. A zero factor would divide by zero,
                // so the base quantity is used unchanged and 12 stays 12.
                parameters.Add(new DataParameter("QtaDettaglio", DataType.Decimal, (rigaDettagliDistintaBaseCorrente.FattoreConversione != 0 ? quantita / rigaDettagliDistintaBaseCorrente.FattoreConversione : quantita)));
                parameters.Add(new DataParameter("QtaDettaglioBase", DataType.Decimal, quantita));
                parameters.Add(new DataParameter("FattoreConversione", DataType.Decimal, rigaDettagliDistintaBaseCorrente.FattoreConversione));
                // The column list and the SELECT list are matched by position, so they must be
                // edited together. Both lists put IdCoordinataW before IdCoordinataZ, and the
                // Commessa and SottoCommessa parameters fill the CodCommessa and CodSottoCommessa
                // columns. A SELECT of parameters with no FROM yields exactly one row.
                sb.AppendFormat("INSERT INTO {0} ", Entity.RigheDettagliUtilizzatiInNettifica.TableName);
                sb.Append("(TipoDocumento, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, NrDettaglioMovLink, ");
                sb.Append("NrDistinta, CodicePadre, Livello, Sequenza, OrdNode, CodArt, CodDep, IdLotto, IdMatricola, ");
                sb.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, IdCoordinataX, IdCoordinataY, IdCoordinataW, IdCoordinataZ, Attributo, CodCommessa, CodSottoCommessa, ");
                sb.Append("QtaDettaglio, QtaDettaglioBase, FattoreConversione, CollegatoFittizio) ");
                sb.Append("SELECT @TipoDocumento, @IdDoc, @IdRiga, @NrDettaglio, @NrDettaglioMov, @NrDettaglioMovLink, ");
                sb.Append("@NrDistinta, @CodicePadre, @Livello, @Sequenza, @OrdNode, @CodArt, @CodDep, @IdLotto, @IdMatricola, ");
                sb.Append("@IdVariante1, @IdVariante2, @IdVariante3, @IdVariante4, @IdVariante5, @IdCoordinataX, @IdCoordinataY, @IdCoordinataW, @IdCoordinataZ, @Attributo, @Commessa, @SottoCommessa, ");
                sb.Append("@QtaDettaglio, @QtaDettaglioBase, @FattoreConversione, @CollegatoFittizio ");
                db.ExecuteCommand(sb.ToString(), parameters);
            }
        }

        /// <summary>
        /// Prepares the proposal table and the proposal-detail table for a run. On the first call
        /// each table is created and its reference stored on Entity. On later calls, when a table
        /// name is already set, that table is passed to CancellaTabella and nothing new is created.
        /// </summary>
        private void CreaTabellaProposte()
        {
            StringBuilder sb = new StringBuilder();

            sb.Clear();
            // Literal columns are CAST so their SQL types are fixed even though no rows are
            // selected. IdProposta, IdPropostaSelected and IdPropostaLink start as INT, BIT and
            // INT zeros.
            sb.Append("SELECT CAST(0 AS INT) AS IdProposta, CAST(0 AS BIT) AS IdPropostaSelected, CAST(0 AS INT) AS IdPropostaLink, RF.TipoDocumento, RF.IdDoc, RF.IdRiga, ");
            sb.Append("RF.NrDistinta, RF.CodPadre, RF.IdRevisione, RF.IdConfigurazione,  ");
            sb.Append("RF.Livello, RF.Sequenza, RF.TipoFiglio, RF.CodFiglio, RF.Descrizione, RF.IdDistintaSL, RF.IdRevisioneSL, ");
            sb.Append("RF.GestitoLotti, RF.LottiAutomatici, RF.LottiCaricoAutomatico, RF.LottiScaricoAutomatico, RF.GeneraCodiceLottoPreSalvataggio, RF.ClasseNumerazioneLotti, ");
            sb.Append("RF.GestitoMatricole, RF.MatricoleAutomatiche, RF.MatricoleCaricoAutomatico, RF.MatricoleScaricoAutomatico, RF.GeneraCodiceMatricolaPreSalvataggio, RF.ClasseNumerazioneMatricole, RF.CaricaDettagliAutomatici, RF.MatricolaEsterna, RF.MatricolaEsternaObbligatoria, ");
            sb.Append("RF.GestitoVarianti, RF.NumeroVarianti, RF.CausaleAnalitica, RF.Commessa, RF.SottoCommessa, RF.CentroDiCosto, RF.SottoCentroDiCosto, ");
            sb.Append("RF.Deposito, RF.Deposito_GestisceUbicazioni, RF.Deposito_NumeroCoordinate, RF.Deposito_UbicazioniFacoltative, ");
            sb.Append("RF.TipoProvenienza, RF.CodUnMis, RF.QuantitaRichiesta, ");
            sb.Append("RF.CodUnMisBase, RF.QuantitaRichiestaBase, RF.QuantitaDisponibile, RF.QuantitaFabbisogno, RF.FattoreConversione, RF.DataPresuntaConsegna, ");
            // Columns that the netting rows lack, such as start date, proposed quantity, late flag
            // and supplier data, get typed placeholder defaults. The decimal(19,8) cast fixes the
            // precision of QuantitaProposta.
            sb.Append("DataInizioApprovvigionamento = CAST('19000101' AS DATETIME), QuantitaProposta = CAST(0 AS DECIMAL(19,8)), InRitardo = CAST(0 AS BIT), ");
            sb.Append("IdAnagraficaFornitore = CAST(0 AS INT), RagioneSocialeFornitore = CAST('' AS VARCHAR(80)), IdIndirizzoSpedizioneMerce = CAST(0 AS INT), ");
            sb.Append("RF.LeadTime, RF.CorrezioneLeadTime, RF.LeadTimeAttrezzaggio, RF.MoltiplicaLeadTimeQta, RF.LeadTimeTotale, RF.IdFabbisogno, OrdNode = CAST('' AS VARCHAR(255)), ");
            // Questi campi possono restare a 0 in quanto gestiti dai legami tra RigaProposta e RigaFabbisogno 
            sb.Append("CAST(0 AS INT) AS IdDocLink,  CAST(0 AS INT) AS IdRigaLink, ");
            // This is the last selected column, so it takes no trailing comma before the INTO
            // clause appended next.
            sb.Append("RF.IdDistintaFase, RF.IdRigaFase, RF.SequenzaFase, RF.CodFase ");

            // The INTO target is the TempTablePlaceHolder token rather than a concrete table name.
            // The finished text is handed to CreateTempTable.
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.AppendFormat("FROM {0} RF ", Entity.RigheFabbisogni.TableName);
            // WHERE 0=1 matches no row, so SELECT ... INTO copies the column layout of
            // RigheFabbisogni plus the computed columns and leaves the new table empty.
            sb.Append("WHERE 0=1 ");

            // A null reference or an empty TableName means the table has not been created in this
            // engine yet.
            if (Entity.RigheProposte == null || string.IsNullOrEmpty(Entity.RigheProposte.TableName))
            {
                Entity.RigheProposte = CreateTempTable<RigaPropostaAnalisiFabbisogni>("RigheProposte", sb.ToString());
            }
            else
            {
                CancellaTabella(Entity.RigheProposte.TableName);
            }
            // The detail table follows the same rule, with its layout coming from
            // CreaTabellaProposteDettagli.
            if (Entity.RigheProposteDettagli == null || string.IsNullOrEmpty(Entity.RigheProposteDettagli.TableName))
            {
                Entity.RigheProposteDettagli = CreaTabellaProposteDettagli("RigheProposteDettagli");
            }
            else
            {
                CancellaTabella(Entity.RigheProposteDettagli.TableName);
            }
        }

        /// <summary>
        /// Defines the proposal-detail layout from every column of ATTDocDettaglioMovimentazione
        /// (DM.*), with proposal keys in front. After DM.* come text columns for lot, serial,
        /// external serial, variants and coordinates, plus keys of a linked document. WHERE 1=0
        /// keeps the table empty. propertyName goes to CreateTempTable together with the query.
        /// </summary>
        private TempTable CreaTabellaProposteDettagli(string propertyName)
        {
            StringBuilder sb = new StringBuilder();

            // IdFabbisognoProposta, NrDistinta, Livello, Sequenza and TipoDocumento are placed
            // before DM.*, so they lead the column order.
            sb.Append("SELECT CAST(0 AS INT) AS IdFabbisognoProposta, CAST(0 As Int) As NrDistinta, CAST(0 As Int) As Livello, CAST(0 As Int) As Sequenza, CAST(0 As Int) As TipoDocumento, ");
            sb.Append("DM.*, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, ");
            sb.Append("CAST('' As varchar(40)) As Variante1, CAST('' As varchar(40)) As Variante2, CAST('' As varchar(40)) As Variante3, CAST('' As varchar(40)) As Variante4, CAST('' As varchar(40)) As Variante5, ");
            sb.Append("CAST('' As varchar(40)) As CoordinataX, CAST('' As varchar(40)) As CoordinataY, CAST('' As varchar(40)) As CoordinataZ, CAST('' As varchar(40)) As CoordinataW,  ");
            sb.Append("CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, ");
            sb.Append("CAST(0 As int) As NrDettaglioCollegato, CAST(0 As int) As NrDettaglioMovCollegato, ");
            // Questi due campi possono restare a '' e '19000101' in quanto gestiti dai legami tra RigaPropostaDettaglio e DocumentoMovimentazione
            sb.Append("NumeroDocumentoCollegato = CAST('' AS VARCHAR(16)), DataDocumentoCollegato = CAST('19000101' AS DATETIME), ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = CAST(0 As Bit) ");
            sb.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            return CreateTempTable<RigaPropostaAnalisiFabbisogniDettaglio>(propertyName, sb.ToString());
        }

        /// <summary>
        /// Defines the processing-line layout entirely from CAST literals.
        /// ATTDocDettaglioMovimentazione serves only as the FROM source, and WHERE 1=0 keeps the
        /// result empty. Quantities, conversion factor and the cost columns all use decimal(19,8).
        /// </summary>
        private TempTable CreaTabellaProposteLavorazioni(string propertyName)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT CAST(0 AS INT) AS IdProposta, CAST(0 AS INT) AS IdPropostaLink, CAST(0 As Int) As NrDistinta, CAST(0 As Int) As Livello, CAST(0 As Int) As Sequenza, CAST(0 As Int) As TipoDocumento, ");
            sb.Append("CAST('' As varchar(10)) As UnitaMisura, CAST(0 As decimal(19,8)) As Quantita, CAST(0 As decimal(19,8)) As QuantitaBase, CAST(0 As decimal(19,8)) As FattoreConversione, ");
            sb.Append("CAST(0 As decimal(19,8)) As CostoUnitario, CAST(0 As decimal(19,8)) As CostoFaseUnitario, CAST(0 As decimal(19,8)) As CostoManodopera, CAST(0 As decimal(19,8)) As CostoLavorazione, CAST(0 As decimal(19,8)) As CostiOrari, ");
            sb.Append("CAST(0 As Int) As IdDoc, CAST(0 As Int) As IdRiga, CAST(0 As Int) As NrDettaglio, CAST(0 As Int) As NrDettaglioMov, ");
            // Questi campi possono restare a 0 in quanto gestiti dai legami tra RigaPropostaDettaglio e DocumentoMovimentazione
            sb.Append("CAST(0 As Int) As TipoDocumentoCollegato, CAST(0 As Int) As IdDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As NrDettaglioCollegato, CAST(0 As Int) As NrDettaglioMovCollegato ");
            sb.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            return CreateTempTable<RigaPropostaAnalisiFabbisogniLavorazione>(propertyName, sb.ToString());
        }

        /// <summary>
        /// Fills proposals in a fixed order. Production proposals for article children come first,
        /// then processing proposals for preset procedures, and each fill is immediately followed
        /// by the requirement update of the same type. The used-detail update and the
        /// proposal-detail fill run last, after every proposal pass has finished.
        /// </summary>
        protected virtual void RiempiProposte()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable dt = new DataTable();

            // When only one grouping flag is set, the other child type still gets its own pass
            // through the ungrouped path with false as the first argument.
            if (Entity.AccorpaPropostePFSL || Entity.AccorpaProposteMP)
            {
                #region Proposte di Produzione
                if (Entity.AccorpaPropostePFSL)
                {
                    // Grouped production proposals start from offset 0.
                    RiempiProposteAccorpate(TipoRigaLegameDistintaBase.Articolo, 0);
                    AggiornaFabbisogniDaProposteAccorpate(TipoRigaLegameDistintaBase.Articolo);
                }
                else
                {
                    RiempiProposteNonAccorpate(false, TipoRigaLegameDistintaBase.Articolo, 0);
                    AggiornaFabbisogniDaProposteNonAccorpate(false, TipoRigaLegameDistintaBase.Articolo);
                }
                #endregion

                #region Proposte di Lavorazione
                // il campo IdProposta delle proposte di produzione, lo uso come incrementale per quelle di lavorazione.
                int idPropostaMAX = GetMAXIdProposta();
                // idPropostaMAX must be read after the production pass so processing proposals are
                // numbered after it. For example, if production left a highest IdProposta of 7,
                // then 7 is passed as the offset.
                if (Entity.AccorpaProposteMP)
                {
                    RiempiProposteAccorpate(TipoRigaLegameDistintaBase.ProceduraPreimpostata, idPropostaMAX);
                    AggiornaFabbisogniDaProposteAccorpate(TipoRigaLegameDistintaBase.ProceduraPreimpostata);
                }
                else
                {
                    RiempiProposteNonAccorpate(false, TipoRigaLegameDistintaBase.ProceduraPreimpostata, idPropostaMAX);
                    AggiornaFabbisogniDaProposteNonAccorpate(false, TipoRigaLegameDistintaBase.ProceduraPreimpostata);
                }
                #endregion
            }
            else
            {
                // With neither grouping flag set, there is a single ungrouped call with true as
                // the first argument and article type at offset 0. No separate preset-procedure
                // pass runs in this branch.
                RiempiProposteNonAccorpate(true, TipoRigaLegameDistintaBase.Articolo, 0);
                AggiornaFabbisogniDaProposteNonAccorpate(true, TipoRigaLegameDistintaBase.Articolo);
            }

            // These two steps run on every path and only after all proposal and requirement
            // updates above.
            AggiornaDettagliUtilizzatiDaFabbisogni();
            RiempiProposteDettagli();
        }

        /// <summary>
        /// Returns the highest IdProposta currently in the proposal table. It relies on
        /// Entity.RigheProposte already being set, which CreaTabellaProposte ensures. An aggregate
        /// with no GROUP BY returns one row even for an empty table, so the zero default applies
        /// only when no row comes back at all.
        /// </summary>
        private int GetMAXIdProposta()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            sb.Clear();
            sb.Append("SELECT MAXIdProposta = MAX(IdProposta) ");
            sb.AppendFormat("FROM {0} ", Entity.RigheProposte.TableName);

            db.ExecuteRead(dt, sb.ToString());

            int r = 0;
            if (dt.Rows.Count != 0)
            {
                r = dt.Rows[0].GetField<int>("MAXIdProposta");
            }
            return r;
        }

    }
}
