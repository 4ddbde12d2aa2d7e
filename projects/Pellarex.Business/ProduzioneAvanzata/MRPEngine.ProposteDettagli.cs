/*
 * Copies the detail rows of MRP needs into the detail table of the proposals, with one INSERT ...
 * SELECT for finished and semi-finished children and one for raw-material children, then fills in
 * the number and date of each detail's origin document. RiempiProposteDettagli runs its three
 * statements in a fixed order, because the closing UPDATE scans the whole proposal detail table
 * and relies on the inserts having run first. Two overrides choose the commessa and cost-centre
 * parameters for a need row. For order-to-supplier rows, these values can be blanked by a setting.
 * AggiornaDettagliArticoliGenerici rescales the lone detail of simple proposals. Table names and
 * switches come from the shared Entity, and each method opens its own DataDB from the factory.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.ProduzioneAvanzata;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Acquisti;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class MRPEngine : Produzione.AnalisiFabbisogniBaseEngine
    {
        /// <summary>
        /// Runs two inserts and then one update, each as its own command. The detail table is
        /// filled by set-based SQL with no row-by-row loop. The target column IdFabbisognoProposta
        /// gets the proposal id of the joined need row (RF.IdProposta). Each detail is thereby
        /// re-parented from its need to the proposal that came out of that need.
        /// </summary>
        private void RiempiProposteDettagli()
        {
            #region creazione proposte dettagli a fronte dell'analisi

            // A single builder is cleared and reused for every statement, so each statement must
            // be executed before the next Clear.
            StringBuilder commandSql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters pars = new DataParameters();

            // Both branches append the same SQL text, so this first insert writes the same rows
            // whichever way AccorpaPropostePFSL is set.
            if (Entity.AccorpaPropostePFSL)
            {
                //proposte rif.
                commandSql.Clear();
                commandSql.AppendFormat("INSERT INTO {0} ", Entity.RigheProposteDettagli.TableName);
                // The target column list is matched to the SELECT list by position, not by name.
                // Adding or moving a column here needs the same change in the SELECT below.
                commandSql.Append("(IdFabbisognoProposta, TipoDocumento, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
                commandSql.Append("IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
                commandSql.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
                commandSql.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
                commandSql.Append("RigaSostituita, Importato, Precompilato, ");
                commandSql.Append("DettaglioSostituzione, Lotto, Matricola, ");
                commandSql.Append("CoordinataX, CoordinataY, CoordinataZ, CoordinataW, ");
                commandSql.Append("Variante1, Variante2, Variante3, Variante4, Variante5, ");
                commandSql.Append("DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
                commandSql.Append("NrDettaglioCollegato, NrDettaglioMovCollegato, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna)");
                commandSql.Append("SELECT RF.IdProposta, RFD.TipoDocumento, ");
                commandSql.Append("RFD.IdDoc, RFD.IdRiga, RFD.NrDettaglio, RFD.NrDettaglioMov, RFD.QtaDettaglio, RFD.QtaDettaglioBase, RFD.FattoreConversione, ");
                commandSql.Append("RFD.IdMatricola, RFD.IdLotto, RFD.IdCoordinataX, RFD.IdCoordinataY, RFD.IdCoordinataZ, RFD.IdCoordinataW, ");
                commandSql.Append("RFD.NrDettaglioMovLink, RFD.NrRigaDettaglioFiltrato, ");
                commandSql.Append("RFD.IdVariante1, RFD.IdVariante2, RFD.IdVariante3, RFD.IdVariante4, RFD.IdVariante5, RFD.Attributo, RFD.CodCommessa, RFD.CodSottoCommessa, ");
                commandSql.Append("RFD.RigaSostituita, RFD.Importato, RFD.Precompilato, ");
                commandSql.Append("RFD.DettaglioSostituzione, RFD.Lotto, RFD.Matricola, ");
                commandSql.Append("RFD.CoordinataX, RFD.CoordinataY, RFD.CoordinataZ, RFD.CoordinataW, ");
                commandSql.Append("RFD.Variante1, RFD.Variante2, RFD.Variante3, RFD.Variante4, RFD.Variante5, ");
                commandSql.Append("RFD.DettaglioFittizioDaImportazione, ");
                commandSql.Append("RFD.TipoDocumentoCollegato, RFD.IdRigaDocumentoCollegata, RFD.IdDocumentoCollegato, ");
                // In T-SQL the form "name = expression" in a SELECT list is a column alias. This
                // last value is therefore the constant 0 (false), which goes into
                // ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna for every copied row.
                commandSql.Append("RFD.NrDettaglioCollegato, RFD.NrDettaglioMovCollegato, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = CAST(0 AS BIT) ");
                commandSql.AppendFormat("FROM {0} RFD ", Entity.RigheFabbisogniDettagli.TableName);
                commandSql.AppendFormat("INNER JOIN {0} RF ", Entity.RigheFabbisogni.TableName);
                // With an inner join, a need detail is copied only if its IdFabbisognoProposta
                // matches an existing need row.
                commandSql.Append("ON RFD.IdFabbisognoProposta = RF.IdFabbisogno ");
                // Only children of type 0, 1 or 2 are taken here. Level-0 rows of document type 93
                // are skipped, and so are needs whose quantity is zero. Type 3 children are
                // handled by the second insert.
                commandSql.Append("WHERE (RF.TipoFiglio = 0 OR RF.TipoFiglio = 1 OR RF.TipoFiglio = 2) AND NOT (RF.TipoDocumento = 93 AND RF.Livello = 0) AND RF.QuantitaFabbisogno <> 0 ");
                //filtri per provenienza
                if (!Entity.GeneraOrdiniProduzioneInterna)
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.StrutturaDistinta);
                // Each switch that is off adds another exclusion, so the filters stack. With
                // internal production and subcontracting both off, rows of StrutturaDistinta and
                // ConfigurazioneTerzista provenance are both dropped.
                if (!Entity.GeneraOrdiniLavorazioneTerzista)
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.ConfigurazioneTerzista);
                // Supplier-order provenance is dropped only when both supplier orders and purchase
                // requests are off. If either one is on, these rows are still copied.
                if ((!Entity.GeneraOrdiniFornitore) && (!Entity.GeneraRichiestaAcquisto))
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.OrdineAFornitore);
            }
            else
            {
                // creo di nuovo le righe dalle strutture di base non accorpate per PF e/o SL
                commandSql.Clear();
                commandSql.AppendFormat("INSERT INTO {0} ", Entity.RigheProposteDettagli.TableName);
                commandSql.Append("(IdFabbisognoProposta, TipoDocumento, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
                commandSql.Append("IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
                commandSql.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
                commandSql.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
                commandSql.Append("RigaSostituita, Importato, Precompilato, ");
                commandSql.Append("DettaglioSostituzione, Lotto, Matricola, ");
                commandSql.Append("CoordinataX, CoordinataY, CoordinataZ, CoordinataW, ");
                commandSql.Append("Variante1, Variante2, Variante3, Variante4, Variante5, ");
                commandSql.Append("DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
                commandSql.Append("NrDettaglioCollegato, NrDettaglioMovCollegato, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna)");
                commandSql.Append("SELECT RF.IdProposta, RFD.TipoDocumento, ");
                commandSql.Append("RFD.IdDoc, RFD.IdRiga, RFD.NrDettaglio, RFD.NrDettaglioMov, RFD.QtaDettaglio, RFD.QtaDettaglioBase, RFD.FattoreConversione, ");
                commandSql.Append("RFD.IdMatricola, RFD.IdLotto, RFD.IdCoordinataX, RFD.IdCoordinataY, RFD.IdCoordinataZ, RFD.IdCoordinataW, ");
                commandSql.Append("RFD.NrDettaglioMovLink, RFD.NrRigaDettaglioFiltrato, ");
                commandSql.Append("RFD.IdVariante1, RFD.IdVariante2, RFD.IdVariante3, RFD.IdVariante4, RFD.IdVariante5, RFD.Attributo, RFD.CodCommessa, RFD.CodSottoCommessa, ");
                commandSql.Append("RFD.RigaSostituita, RFD.Importato, RFD.Precompilato, ");
                commandSql.Append("RFD.DettaglioSostituzione, RFD.Lotto, RFD.Matricola, ");
                commandSql.Append("RFD.CoordinataX, RFD.CoordinataY, RFD.CoordinataZ, RFD.CoordinataW, ");
                commandSql.Append("RFD.Variante1, RFD.Variante2, RFD.Variante3, RFD.Variante4, RFD.Variante5, ");
                commandSql.Append("RFD.DettaglioFittizioDaImportazione, ");
                commandSql.Append("RFD.TipoDocumentoCollegato, RFD.IdRigaDocumentoCollegata, RFD.IdDocumentoCollegato, ");
                commandSql.Append("RFD.NrDettaglioCollegato, RFD.NrDettaglioMovCollegato, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = CAST(0 AS BIT) ");
                commandSql.AppendFormat("FROM {0} RFD ", Entity.RigheFabbisogniDettagli.TableName);
                commandSql.AppendFormat("INNER JOIN {0} RF ", Entity.RigheFabbisogni.TableName);
                commandSql.Append("ON RFD.IdFabbisognoProposta = RF.IdFabbisogno ");
                commandSql.Append("WHERE (RF.TipoFiglio = 0 OR RF.TipoFiglio = 1 OR RF.TipoFiglio = 2) AND NOT (RF.TipoDocumento = 93 AND RF.Livello = 0) AND RF.QuantitaFabbisogno <> 0 ");
                //filtri per provenienza
                if (!Entity.GeneraOrdiniProduzioneInterna)
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.StrutturaDistinta);
                if (!Entity.GeneraOrdiniLavorazioneTerzista)
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.ConfigurazioneTerzista);
                if ((!Entity.GeneraOrdiniFornitore) && (!Entity.GeneraRichiestaAcquisto))
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.OrdineAFornitore);
            }

            // Runs the first insert now, before the builder is cleared for the raw-material
            // statement.
            db.ExecuteCommand(commandSql.ToString());

            // As with the first insert, both branches build identical SQL, so AccorpaProposteMP
            // does not change which rows are written.
            if (Entity.AccorpaProposteMP)
            {
                //proposte non rif.
                commandSql.Clear();
                commandSql.AppendFormat("INSERT INTO {0} ", Entity.RigheProposteDettagli.TableName);
                commandSql.Append("(IdFabbisognoProposta, TipoDocumento, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
                commandSql.Append("IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
                commandSql.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
                commandSql.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
                commandSql.Append("RigaSostituita, Importato, Precompilato, ");
                commandSql.Append("DettaglioSostituzione, Lotto, Matricola, ");
                commandSql.Append("CoordinataX, CoordinataY, CoordinataZ, CoordinataW, ");
                commandSql.Append("Variante1, Variante2, Variante3, Variante4, Variante5, ");
                commandSql.Append("DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
                commandSql.Append("NrDettaglioCollegato, NrDettaglioMovCollegato, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna)");
                commandSql.Append("SELECT RF.IdProposta, RFD.TipoDocumento, ");
                commandSql.Append("RFD.IdDoc, RFD.IdRiga, RFD.NrDettaglio, RFD.NrDettaglioMov, RFD.QtaDettaglio, RFD.QtaDettaglioBase, RFD.FattoreConversione, ");
                commandSql.Append("RFD.IdMatricola, RFD.IdLotto, RFD.IdCoordinataX, RFD.IdCoordinataY, RFD.IdCoordinataZ, RFD.IdCoordinataW, ");
                commandSql.Append("RFD.NrDettaglioMovLink, RFD.NrRigaDettaglioFiltrato, ");
                commandSql.Append("RFD.IdVariante1, RFD.IdVariante2, RFD.IdVariante3, RFD.IdVariante4, RFD.IdVariante5, RFD.Attributo, RFD.CodCommessa, RFD.CodSottoCommessa, ");
                commandSql.Append("RFD.RigaSostituita, RFD.Importato, RFD.Precompilato, ");
                commandSql.Append("RFD.DettaglioSostituzione, RFD.Lotto, RFD.Matricola, ");
                commandSql.Append("RFD.CoordinataX, RFD.CoordinataY, RFD.CoordinataZ, RFD.CoordinataW, ");
                commandSql.Append("RFD.Variante1, RFD.Variante2, RFD.Variante3, RFD.Variante4, RFD.Variante5, ");
                commandSql.Append("RFD.DettaglioFittizioDaImportazione, ");
                commandSql.Append("RFD.TipoDocumentoCollegato, RFD.IdRigaDocumentoCollegata, RFD.IdDocumentoCollegato, ");
                commandSql.Append("RFD.NrDettaglioCollegato, RFD.NrDettaglioMovCollegato, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = CAST(0 AS BIT) ");
                commandSql.AppendFormat("FROM {0} RFD ", Entity.RigheFabbisogniDettagli.TableName);
                commandSql.AppendFormat("INNER JOIN {0} RF ", Entity.RigheFabbisogni.TableName);
                commandSql.Append("ON RFD.IdFabbisognoProposta = RF.IdFabbisogno ");
                // Raw-material children (type 3) are selected with no quantity filter and no
                // document-type 93 filter. A type 3 need with zero quantity is copied here, unlike
                // in the first insert.
                commandSql.Append("WHERE RF.TipoFiglio = 3 ");
                //filtri per provenienza
                if (!Entity.GeneraOrdiniProduzioneInterna)
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.StrutturaDistinta);
                if (!Entity.GeneraOrdiniLavorazioneTerzista)
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.ConfigurazioneTerzista);
                // Same stacking of provenance exclusions as in the first insert, so both child
                // groups are filtered alike.
                if ((!Entity.GeneraOrdiniFornitore) && (!Entity.GeneraRichiestaAcquisto))
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.OrdineAFornitore);
            }
            else
            {
                // creo di nuovo le righe dalle strutture di base non accorpate per MP
                commandSql.Clear();
                commandSql.AppendFormat("INSERT INTO {0} ", Entity.RigheProposteDettagli.TableName);
                commandSql.Append("(IdFabbisognoProposta, TipoDocumento, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
                commandSql.Append("IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
                commandSql.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
                commandSql.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
                commandSql.Append("RigaSostituita, Importato, Precompilato, ");
                commandSql.Append("DettaglioSostituzione, Lotto, Matricola, ");
                commandSql.Append("CoordinataX, CoordinataY, CoordinataZ, CoordinataW, ");
                commandSql.Append("Variante1, Variante2, Variante3, Variante4, Variante5, ");
                commandSql.Append("DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
                commandSql.Append("NrDettaglioCollegato, NrDettaglioMovCollegato, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna)");
                commandSql.Append("SELECT RF.IdProposta, RFD.TipoDocumento, ");
                commandSql.Append("RFD.IdDoc, RFD.IdRiga, RFD.NrDettaglio, RFD.NrDettaglioMov, RFD.QtaDettaglio, RFD.QtaDettaglioBase, RFD.FattoreConversione, ");
                commandSql.Append("RFD.IdMatricola, RFD.IdLotto, RFD.IdCoordinataX, RFD.IdCoordinataY, RFD.IdCoordinataZ, RFD.IdCoordinataW, ");
                commandSql.Append("RFD.NrDettaglioMovLink, RFD.NrRigaDettaglioFiltrato, ");
                commandSql.Append("RFD.IdVariante1, RFD.IdVariante2, RFD.IdVariante3, RFD.IdVariante4, RFD.IdVariante5, RFD.Attributo, RFD.CodCommessa, RFD.CodSottoCommessa, ");
                commandSql.Append("RFD.RigaSostituita, RFD.Importato, RFD.Precompilato, ");
                commandSql.Append("RFD.DettaglioSostituzione, RFD.Lotto, RFD.Matricola, ");
                commandSql.Append("RFD.CoordinataX, RFD.CoordinataY, RFD.CoordinataZ, RFD.CoordinataW, ");
                commandSql.Append("RFD.Variante1, RFD.Variante2, RFD.Variante3, RFD.Variante4, RFD.Variante5, ");
                commandSql.Append("RFD.DettaglioFittizioDaImportazione, ");
                commandSql.Append("RFD.TipoDocumentoCollegato, RFD.IdRigaDocumentoCollegata, RFD.IdDocumentoCollegato, ");
                commandSql.Append("RFD.NrDettaglioCollegato, RFD.NrDettaglioMovCollegato, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = CAST(0 AS BIT) ");
                commandSql.AppendFormat("FROM {0} RFD ", Entity.RigheFabbisogniDettagli.TableName);
                commandSql.AppendFormat("INNER JOIN {0} RF ", Entity.RigheFabbisogni.TableName);
                commandSql.Append("ON RFD.IdFabbisognoProposta = RF.IdFabbisogno ");
                commandSql.Append("WHERE RF.TipoFiglio = 3 ");
                //filtri per provenienza
                if (!Entity.GeneraOrdiniProduzioneInterna)
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.StrutturaDistinta);
                if (!Entity.GeneraOrdiniLavorazioneTerzista)
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.ConfigurazioneTerzista);
                if ((!Entity.GeneraOrdiniFornitore) && (!Entity.GeneraRichiestaAcquisto))
                    commandSql.AppendFormat("AND RF.TipoProvenienza <> {0} ", (int)Enum.TipoProvenienza.OrdineAFornitore);
            }

            // Executes the raw-material insert. After this, the detail table holds both child
            // groups, ready for the reference update.
            db.ExecuteCommand(commandSql.ToString());

            #endregion

            #region riaggancia i riferimenti ai documenti di origine

            //riaggancia i riferimenti ai documenti di origine
            commandSql.Clear();
            // This update scans the whole proposal detail table, so it also touches rows that were
            // in the table before this run.
            commandSql.Append("UPDATE RPD ");
            // The document type chooses which joined header supplies the data. Type 2 reads
            // ATTDOCTeste, type 96 reads PRDMPSTeste and type 93 reads PRDDocTeste. Example: a
            // detail with TipoDocumento 96 and IdDoc 15 gets NumeroMPS from the PRDMPSTeste row
            // whose IdMPS is 15.
            commandSql.Append("SET NumeroDocumentoCollegato = CASE WHEN RPD.TipoDocumento = 2 THEN ICT.NumeroDocumento ");
            commandSql.Append("WHEN RPD.TipoDocumento = 96 THEN MPST.NumeroMPS ");
            commandSql.Append("WHEN RPD.TipoDocumento = 93 THEN OPT.NumeroDocumento END, ");
            // The CASE has no ELSE, so a non-zero document type other than 2, 96 or 93 gets NULL
            // number and date. The same happens when the matching header is missing.
            commandSql.Append("DataDocumentoCollegato = CASE WHEN RPD.TipoDocumento = 2 THEN ICT.DataDocumento ");
            commandSql.Append("WHEN RPD.TipoDocumento = 96 THEN MPST.DataRegistrazione ");
            commandSql.Append("WHEN RPD.TipoDocumento = 93 THEN OPT.DataRegistrazione END ");
            commandSql.AppendFormat("FROM {0} RPD ", Entity.RigheProposteDettagli.TableName);
            // All three joins use the same RPD.IdDoc and are LEFT joins, so no detail is dropped.
            // Only the branch of the CASE chosen by TipoDocumento reads its joined values.
            commandSql.Append("LEFT JOIN ATTDOCTeste ICT ");
            commandSql.Append("ON RPD.IdDoc = ICT.IdDoc ");
            commandSql.Append("LEFT JOIN PRDMPSTeste MPST ");
            commandSql.Append("ON RPD.IdDoc = MPST.IdMPS ");
            commandSql.Append("LEFT JOIN PRDDocTeste OPT ");
            commandSql.Append("ON RPD.IdDoc = OPT.IdDoc ");
            // Details with TipoDocumento 0 keep their current number and date.
            commandSql.Append("WHERE RPD.TipoDocumento <> 0 ");

            db.ExecuteCommand(commandSql.ToString());

            #endregion
        }

        /// <summary>
        /// Each call adds both the Commessa and the SottoCommessa parameters to pars exactly once,
        /// whichever branch runs.
        /// </summary>
        protected override void ImpostaCommessaFabbisogno(Produzione.RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, DataParameters pars)
        {
            // The commessa is cleared only when the row comes from a supplier order and
            // PropagaCommessaRigheOF is off. Every other provenance always passes the row's own
            // values.
            if ((rigaStruttureDistinteBaseCorrente.Provenienza == Enum.TipoProvenienza.OrdineAFornitore) && (!Entity.PropagaCommessaRigheOF))
            {
                // Example: a supplier-order row with Commessa "C1" gets both parameters as empty
                // strings when propagation is off.
                pars.Add(new DataParameter("Commessa", DataType.String, string.Empty));
                pars.Add(new DataParameter("SottoCommessa", DataType.String, string.Empty));
            }
            else
            {
                // The row's commessa and sub-commessa pass through unchanged.
                pars.Add(new DataParameter("Commessa", DataType.String, rigaStruttureDistinteBaseCorrente.Commessa));
                pars.Add(new DataParameter("SottoCommessa", DataType.String, rigaStruttureDistinteBaseCorrente.SottoCommessa));
            }
        }

        /// <summary>
        /// Same pattern as the commessa override, governed by PropagaCentroDiCostoRigheOF. Each
        /// call adds CentroDiCosto and SottoCentroDiCosto exactly once.
        /// </summary>
        protected override void ImpostaCentroDiCostoFabbisogno(Produzione.RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, DataParameters pars)
        {
            // Only supplier-order rows with the cost-centre switch off get empty strings. All
            // other rows keep their own cost centre and sub cost centre.
            if ((rigaStruttureDistinteBaseCorrente.Provenienza == Enum.TipoProvenienza.OrdineAFornitore) && (!Entity.PropagaCentroDiCostoRigheOF))
            {
                pars.Add(new DataParameter("CentroDiCosto", DataType.String, string.Empty));
                pars.Add(new DataParameter("SottoCentroDiCosto", DataType.String, string.Empty));
            }
            else
            {
                pars.Add(new DataParameter("CentroDiCosto", DataType.String, rigaStruttureDistinteBaseCorrente.CentroDiCosto));
                pars.Add(new DataParameter("SottoCentroDiCosto", DataType.String, rigaStruttureDistinteBaseCorrente.SottoCentroDiCosto));
            }
        }

        /// <summary>
        /// Sets a proposal's only detail to the full proposed quantity. This applies only when the
        /// proposal has exactly one detail and its article tracks no lots, serials, variants or
        /// locations. The method finds nothing to update until detail rows exist, such as those
        /// inserted by RiempiProposteDettagli.
        /// </summary>
        private void AggiornaDettagliArticoliGenerici()
        {
            #region - Articoli generici -

            DataDB db = DataDBFactory.DBCreate();

            StringBuilder commandSql = new StringBuilder();

            // The leading semicolon ends any earlier statement, which T-SQL requires before a WITH
            // that opens a CTE.
            commandSql.Append("; WITH CTE (IdProposta, QuantitaProposta, Cnt) AS ( ");
            commandSql.Append("SELECT R.IdProposta, R.QuantitaProposta, COUNT(DM.IdFabbisognoProposta) ");
            commandSql.AppendFormat("FROM {0} R ", Entity.RigheProposte.TableName);
            commandSql.AppendFormat("INNER JOIN {0} DM ON R.IdProposta = DM.IdFabbisognoProposta ", Entity.RigheProposteDettagli.TableName);
            // Proposals with any of the four tracking flags set are left alone, since their
            // details cannot be merged into one plain quantity.
            commandSql.Append("WHERE R.GestitoLotti = 0 AND R.GestitoMatricole = 0 AND R.GestitoVarianti = 0 AND R.Deposito_GestisceUbicazioni = 0 ");
            commandSql.Append("GROUP BY R.IdProposta, R.QuantitaProposta ");
            // The inner join drops proposals that have no details, and HAVING drops those with two
            // or more details. Each proposal kept by the CTE therefore has exactly one detail row
            // to update.
            commandSql.Append("HAVING COUNT(DM.IdFabbisognoProposta) = 1) ");

            commandSql.Append("UPDATE DM ");
            // Example: QuantitaProposta 120 with FattoreConversione 12 gives QtaDettaglio 10. When
            // the factor is 0, the division is skipped and QtaDettaglio takes 120 directly.
            commandSql.Append("SET DM.QtaDettaglio = CASE WHEN DM.FattoreConversione <> 0 THEN (R.QuantitaProposta / DM.FattoreConversione) ELSE R.QuantitaProposta END, ");
            // The base quantity always takes the proposal quantity, so QtaDettaglioBase and
            // QuantitaProposta agree after the update.
            commandSql.Append("DM.QtaDettaglioBase = R.QuantitaProposta  ");
            commandSql.Append("FROM CTE R ");
            // The CTE is aliased R, like the proposal table inside it. It is joined back by
            // proposal id to reach the single detail row being rewritten.
            commandSql.AppendFormat("INNER JOIN {0} DM ON R.IdProposta = DM.IdFabbisognoProposta ", Entity.RigheProposteDettagli.TableName);

            // All matching proposals are updated in this one statement.
            db.ExecuteCommand(commandSql.ToString());

            #endregion
        }
    }
}
