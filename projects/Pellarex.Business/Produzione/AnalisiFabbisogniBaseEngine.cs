/*
 * Runs a wizard that works out material needs for the selected document rows and stock rows. The
 * Filtri step copies the deposits into a temp table. Impostazioni calls the PRDFabbisogniSelezione
 * procedure to list candidate rows. Selezione, or a jump to the last step, runs Simulazione:
 * PRDFabbisogniEsito returns structure, operation and availability tables, and each level-0
 * structure row is netted against an in-memory availability list, reorder and lot rules are
 * applied, fabbisogni rows and their details are written to temp tables, and the walk recurses
 * into Semilavorato children whose need is still positive. The wizard entity holds the temp-table
 * handles and options, while the fields hold the current result, the parameters and the selected
 * rows, so each step handler creates a new mResultEntity before the helpers that add to it run. An
 * idFabbisogno counter passed by reference ties each fabbisogni row to the detail rows written
 * just before it and to its operations.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Defines the <see cref="AnalisiFabbisogniBaseEngine" />
    /// </summary>
    public class AnalisiFabbisogniBaseEngine : CategorieArticoliWizardEngine
    {
        #region Fields

        /// <summary>
        /// Defines the mResultEntity
        /// </summary>
        protected ResultEntity mResultEntity;

        /// <summary>
        /// Defines the mParameters
        /// </summary>
        protected DataParameters mParameters;

        /// <summary>
        /// Defines the mRigheDepositiSelezionati
        /// </summary>
        protected List<RigaSelezioneDepositi> mRigheDepositiSelezionati;

        /// <summary>
        /// Defines the mRigheSelezionateAnalisiFabbisogni
        /// </summary>
        protected List<RigaSelezioneAnalisiFabbisogni> mRigheSelezionateAnalisiFabbisogni;

        /// <summary>
        /// Defines the mRigheSelezionateAnalisiFabbisogniDettagli
        /// </summary>
        protected List<RigaDettaglioMovimentazioneAnalisiFabbisogni> mRigheSelezionateAnalisiFabbisogniDettagli;

        /// <summary>
        /// Defines the righeFabbisogniNonRaggruappateTable
        /// </summary>
        private TempTable righeFabbisogniNonRaggruappateTable;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Entity
        /// </summary>
        protected AnalisiFabbisogniBaseEntity Entity => (AnalisiFabbisogniBaseEntity)mEntity;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="AnalisiFabbisogniBaseEngine" /> class.
        /// </summary>
        /// <param name="itemName">The itemName<see cref="string" /></param>
        protected AnalisiFabbisogniBaseEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The Read
        /// </summary>
        /// <returns>The <see cref="AbstractWizardEntity" /></returns>
        protected override AbstractWizardEntity Read()
        {
            // Loads the wizard defaults through the base class, then takes MagazzinoDaAggiornare
            // from the esercizio that AlbeTorCommon returns for AlbeTor with no date given, and
            // copies the company parameters onto the entity through LeggiParametri.
            // EscludiFabbisogniAZero is forced on only when the entity was not built from a
            // template, so a template keeps the value saved with it. Unlike ReadFromTemplate, this
            // path is where the magazzino, distinta and produzione parameters are read.
            base.Read();
            var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
            Entity.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
            LeggiParametri();
            if (!Entity.FromTemplate)
            {
                Entity.EscludiFabbisogniAZero = true;
            }
            return Entity;
        }

        /// <summary>
        /// The ReadFromTemplate
        /// </summary>
        /// <param name="templateName">The templateName<see cref="string" /></param>
        /// <returns>The <see cref="AbstractWizardEntity" /></returns>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            // Reuses the base template loading, then asks for the esercizio that matches the
            // template's DataCalcolo instead of the default one, so MagazzinoDaAggiornare follows
            // the saved calculation date rather than today's esercizio. No company parameters are
            // read on this path; the entity keeps whatever the template and the base class set.
            base.ReadFromTemplate(templateName);
            var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCalcolo);
            Entity.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
            return Entity;
        }

        /// <summary>
        /// The CheckEntity
        /// </summary>
        /// <param name="messageList">The messageList<see cref="MessageList" /></param>
        /// <param name="operation">The operation<see cref="WizardOperation" /></param>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
        }

        /// <summary>
        /// The AggiornaQuantitaDaProdurre
        /// </summary>
        private void AggiornaQuantitaDaProdurre()
        {
            // Rewrites the detail temp table for each selection row the user changed. It does this
            // only for rows managed by lots or serials whose current details carry no lot, serial,
            // location, variant, attribute or commessa data, as tested by SoloDettagliFittizi.
            // Rows that fail the test keep their details untouched. One DataDB instance and one
            // StringBuilder are reused across iterations, and the builder is cleared before each
            // query. ToNextState calls this before Simulazione, so the rows the simulation later
            // reads back from the temp table already carry the new quantity.
            var dataDB = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            foreach (var item in Entity.RigheSelezioneModificate)
            {
                var lst = new List<RigaDettaglioMovimentazioneBase>();

                // GestitoLotti is tested first, so an item managed by both lots and serials gets
                // the single lot-style row built below rather than one row per unit.
                if ((item.GestitoLotti || item.GestitoMatricole) && SoloDettagliFittizi(item.IdDocumento, item.IdRiga, item.TipoDocumento))
                {
                    // The existing rows for this document row are deleted first, so the new list
                    // replaces them instead of being added next to them.
                    PulisciTemporaneoDettagliSelezione(item.IdDocumento, item.IdRiga);
                    if (item.GestitoLotti)
                    {
                        // A lot-managed row becomes one detail with the full row quantity, its
                        // base quantity and its conversion factor, linked back to the same
                        // document, type and row. For example, Quantita 12 gives a single row with
                        // QtaDettaglio 12 and NrDettaglioMovimentazione 1.
                        var riga = new RigaDettaglioMovimentazioneBase
                        {
                            State = EntityState.Modified,
                            IdDocumento = item.IdDocumento,
                            IdRiga = item.IdRiga,
                            NrDettaglio = 1,
                            NrDettaglioMovimentazione = 1,
                            QtaDettaglio = item.Quantita,
                            QtaDettaglioBase = item.QuantitaBase,
                            FattoreConversione = item.FattoreConversione,
                            IdDocumentoCollegato = item.IdDocumento,
                            TipoDocumentoCollegato = item.TipoDocumento,
                            IdRigaDocumentoCollegata = item.IdRiga
                        };
                        lst.Add(riga);
                    }
                    else
                    {
                        // Serial-managed rows get one detail per unit, each with quantity 1 and
                        // factor 1, and NrDettaglioMovimentazione counting up from 1. The loop
                        // compares an int with the decimal Quantita, so 3 yields three rows, and a
                        // fractional 2.5 also yields three because i takes the values 0, 1 and 2.
                        for (int i = 0; i < item.Quantita; i++)
                        {
                            var riga = new RigaDettaglioMovimentazioneBase
                            {
                                State = EntityState.Modified,
                                IdDocumento = item.IdDocumento,
                                IdRiga = item.IdRiga,
                                NrDettaglio = 1,
                                NrDettaglioMovimentazione = i + 1,
                                QtaDettaglio = 1,
                                QtaDettaglioBase = 1,
                                FattoreConversione = 1,
                                IdDocumentoCollegato = item.IdDocumento,
                                TipoDocumentoCollegato = item.TipoDocumento,
                                IdRigaDocumentoCollegata = item.IdRiga
                            };
                            lst.Add(riga);
                        }
                    }
                    // The list, whose rows are all marked EntityState.Modified, is handed to
                    // ExecuteUpdate together with a SELECT over the detail temp table, which names
                    // the table the rows are written to.
                    sql.Clear();
                    sql.AppendFormat("SELECT * FROM {0} ", Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName);
                    dataDB.ExecuteUpdate(lst, sql.ToString());
                }
            }
        }

        /// <summary>
        /// The PulisciTemporaneoDettagliSelezione
        /// </summary>
        /// <param name="idDoc">The idDoc<see cref="int" /></param>
        /// <param name="idRiga">The idRiga<see cref="int" /></param>
        private void PulisciTemporaneoDettagliSelezione(int idDoc, int idRiga)
        {
            var dataDB = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            sql.AppendFormat("DELETE {0} ", Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName);
            // Document and row are bound as parameters, and no TempTableColumnState filter is
            // applied, so rows in every state are removed. The table name is spliced in as text,
            // so RigheSelezioneAnalisiFabbisogniDettagli must already name a created temp table.
            sql.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");
            var pars = new DataParameters();
            pars.Add(new DataParameter("@IdDoc", DataType.Int, idDoc));
            pars.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            dataDB.ExecuteCommand(sql.ToString(), pars);
        }

        /// <summary>
        /// The SoloDettagliFittizi
        /// </summary>
        /// <param name="idDoc">The idDoc<see cref="int" /></param>
        /// <param name="idRiga">The idRiga<see cref="int" /></param>
        /// <param name="tipoDocumento">The tipoDocumento<see
        /// cref="TipologiaDocumento" /></param>
        /// <returns>The <see cref="bool" /></returns>
        private bool SoloDettagliFittizi(int idDoc, int idRiga, TipologiaDocumento tipoDocumento)
        {
            // Returns true when no detail of the document row carries distinguishing data: a
            // non-zero lot, serial, coordinate or variant id, or a non-blank attribute, commessa
            // or sottocommessa. Rows are read from the detail temp table when it holds live rows
            // for this pair, and otherwise straight from the document's own movement table chosen
            // by GetTabellaMovimentazione.
            var tabellaMovimentazione = "";
            var dataDB = DataDBFactory.DBCreate();
            var pars = new DataParameters();
            var sql = new StringBuilder();
            var table = new DataTable();

            pars.Add(new DataParameter("@IdDoc", DataType.Int, idDoc));
            pars.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));
            // A temp table with no live rows for this pair means no edited details exist yet, so
            // the document table is the source. Only the three document types mapped in
            // GetTabellaMovimentazione yield a table name to read from.
            if (RigheSelezioneAnalisiFabbisogniDettagliIsEmpty(idDoc, idRiga))
            {
                tabellaMovimentazione = GetTabellaMovimentazione(tipoDocumento);
            }
            else
            {
                tabellaMovimentazione = Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName;
            }

            // The query selects every column, but only the number of rows returned matters to the
            // result.
            sql.AppendFormat("SELECT * FROM {0} ", tabellaMovimentazione);
            sql.Append("WHERE @IdDoc = IdDoc AND  IdRiga = @IdRiga AND ");
            sql.Append("(IdLotto <> 0 OR IdMatricola <> 0 OR IdCoordinataX <> 0 OR IdCoordinataY <> 0 OR IdCoordinataZ <> 0 OR IdCoordinataW <> 0 OR ");
            sql.Append("IdVariante1 <> 0 OR IdVariante2 <> 0 OR IdVariante3 <> 0 OR IdVariante4 <> 0 OR IdVariante5 <> 0 OR ");
            sql.Append("ISNULL(Attributo,'') <> '' OR ISNULL(CodCommessa,'') <> '' OR ISNULL(CodSottoCommessa,'') <> '' ");
            // The same emptiness check runs a second time to close the filter. Only the temp-table
            // branch also tests the text columns Lotto and Matricola, which
            // CreaTabelleDettagliSelezione adds to that table; the document movement table is
            // filtered by ids alone.
            if (RigheSelezioneAnalisiFabbisogniDettagliIsEmpty(idDoc, idRiga))
            {
                sql.Append(")");
            }
            else
            {
                sql.Append("OR ISNULL(Lotto,'') <> '' OR ISNULL(Matricola,'') <> '')");
            }

            // An empty result means every detail is a placeholder. For example, one row with all
            // ids 0 and blank texts returns true, while one row with IdLotto 7 returns false.
            dataDB.ExecuteRead(table, sql.ToString(), pars);
            return table.Rows.Count == 0;
        }

        /// <summary>
        /// The RigheSelezioneAnalisiFabbisogniDettagliIsEmpty
        /// </summary>
        /// <param name="idDoc">The idDoc<see cref="int" /></param>
        /// <param name="idRiga">The idRiga<see cref="int" /></param>
        /// <returns>The <see cref="bool" /></returns>
        private bool RigheSelezioneAnalisiFabbisogniDettagliIsEmpty(int idDoc, int idRiga)
        {
            // Uses SELECT TOP 1 to check whether the detail temp table has any row for this
            // document and row whose TempTableColumnState is not 3. Rows in state 3 are ignored,
            // so a table holding only such rows counts as empty.
            var db = DataDBFactory.DBCreate();
            var pars = new DataParameters();
            var sql = new StringBuilder();
            var table = new DataTable();
            pars.Add(new DataParameter("@IdDoc", DataType.Int, idDoc));
            pars.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));
            sql.AppendFormat("SELECT TOP 1 * FROM {0} WHERE TempTableColumnState <> 3 AND IdDoc = @IdDoc AND IdRiga = @IdRiga",
                Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName);
            db.ExecuteRead(table, sql.ToString(), pars);
            return table.Rows.Count == 0;
        }

        /// <summary>
        /// The GetTabellaRighe
        /// </summary>
        /// <param name="tipoDocumento">The tipoDocumento<see
        /// cref="TipologiaDocumento" /></param>
        /// <returns>The <see cref="string" /></returns>
        protected string GetTabellaRighe(TipologiaDocumento tipoDocumento)
        {
            // Maps a document type to the name of its row table. Only
            // DocumentoPreventivoFornitore, OrdineLavorazione and Mps are mapped; any other type
            // returns an empty string.
            var tabellaRighe = "";

            switch (tipoDocumento)
            {
                case TipologiaDocumento.DocumentoPreventivoFornitore:
                    tabellaRighe = "ATTDocRighe";
                    break;

                case TipologiaDocumento.OrdineLavorazione:
                    tabellaRighe = "PRDDocRighe";
                    break;

                case TipologiaDocumento.Mps:
                    tabellaRighe = "PRDMPSRighe";
                    break;
            }

            return tabellaRighe;
        }

        /// <summary>
        /// The GetTabellaMovimentazione
        /// </summary>
        /// <param name="tipoDocumento">The tipoDocumento<see
        /// cref="TipologiaDocumento" /></param>
        /// <returns>The <see cref="string" /></returns>
        protected string GetTabellaMovimentazione(TipologiaDocumento tipoDocumento)
        {
            // Maps a document type to the name of its movement-detail table, for the same three
            // types as GetTabellaRighe. Every other type returns an empty string, which callers
            // such as SoloDettagliFittizi splice into their SQL as the table name.
            var tabellaMovimentazione = "";

            switch (tipoDocumento)
            {
                case TipologiaDocumento.DocumentoPreventivoFornitore:
                    tabellaMovimentazione = "ATTDocDettaglioMovimentazione";
                    break;

                case TipologiaDocumento.OrdineLavorazione:
                    tabellaMovimentazione = "PRDDocDettaglioMovimentazione";
                    break;

                case TipologiaDocumento.Mps:
                    tabellaMovimentazione = "PRDMPSDettaglioMovimentazione";
                    break;
            }

            return tabellaMovimentazione;
        }

        /// <summary>
        /// The GetTabellaEvasione
        /// </summary>
        /// <param name="tipoDocumento">The tipoDocumento<see
        /// cref="TipologiaDocumento" /></param>
        /// <param name="input">The input<see cref="bool" /></param>
        /// <returns>The <see cref="string" /></returns>
        protected string GetTabellaEvasione(TipologiaDocumento tipoDocumento, bool input)
        {
            // Maps a document type to its evasion-detail table. VenditaContoLavoro, Reso and
            // RientroContoReso share one table. Types that are not mapped return an empty string.
            var tabellaEvasione = "";

            switch (tipoDocumento)
            {
                case TipologiaDocumento.DocumentoPreventivoFornitore:
                    tabellaEvasione = "ATTDocDettaglioEvasione";
                    break;

                case TipologiaDocumento.VenditaContoLavoro:
                case TipologiaDocumento.Reso:
                case TipologiaDocumento.RientroContoReso:
                    tabellaEvasione = "PASDocDettaglioEvasione";
                    break;

                // For OrdineLavorazione the input flag chooses the table: true selects the
                // row-level evasion table and false the header-level one.
                case TipologiaDocumento.OrdineLavorazione:
                    if (input)
                    {
                        tabellaEvasione = "PRDDocDettaglioEvasione";
                    }
                    else
                    {
                        tabellaEvasione = "PRDDocTesteDettaglioEvasione";
                    }
                    break;

                case TipologiaDocumento.Mps:
                    tabellaEvasione = "PRDMPSDettaglioEvasione";
                    break;
            }

            return tabellaEvasione;
        }

        /// <summary>
        /// The CompilaDettaglioSelezione
        /// </summary>
        /// <param name="idDoc">The idDoc<see cref="int" /></param>
        /// <param name="idRiga">The idRiga<see cref="int" /></param>
        /// <param name="tipoDocumento">The tipoDocumento<see
        /// cref="TipologiaDocumento" /></param>
        private void CompilaDettaglioSelezione(int idDoc, int idRiga, TipologiaDocumento tipoDocumento)
        {
            // Builds and runs a query that appends the movement details of one selected document
            // row to mRigheSelezionateAnalisiFabbisogniDettagli. The list is extended, never
            // replaced, so CreaRigheSelezionateAnalisiFabbisogni must have loaded it first. The
            // switch picks the header, row, detail, movement and evasion tables for the document
            // type, together with the SQL expressions for the quantity still to produce.
            var sql = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();
            var tabellaIntestazioni = "";
            var tabellaRighe = "";
            var tabellaDettagliRighe = "";
            var tabellaMovimentazione = "";
            var tabellaEvasione = "";
            // joinSelezione names the key that links the header, row and detail tables. It stays
            // IdDoc except for Mps, whose tables join on IdMPS while the movement and evasion
            // tables still expose IdDoc.
            var joinSelezione = "IdDoc";
            var valoreResiduoQuantita = "";
            var valoreResiduoQuantitaBase = "";

            switch (tipoDocumento)
            {
                case TipologiaDocumento.DocumentoPreventivoFornitore:
                    tabellaIntestazioni = "ATTDocTeste";
                    tabellaRighe = "ATTDocRighe";
                    tabellaDettagliRighe = "ATTDocDettaglioRighe";
                    tabellaMovimentazione = "ATTDocDettaglioMovimentazione";
                    tabellaEvasione = "ATTDocDettaglioEvasione";
                    // With ForzaQuantitaProdottaInputAZero the residual is the whole detail
                    // quantity. Otherwise the produced quantity from the evasion table is
                    // subtracted: for example, QtaDettaglio 10 with QtaProdotta 4 leaves 6.
                    if (Entity.ForzaQuantitaProdottaInputAZero)
                    {
                        valoreResiduoQuantita = "DM.QtaDettaglio ";
                        valoreResiduoQuantitaBase = "DM.QtaDettaglioBase ";
                    }
                    else
                    {
                        valoreResiduoQuantita = "DM.QtaDettaglio - DE.QtaProdotta ";
                        valoreResiduoQuantitaBase = "(DM.QtaDettaglioBase - DE.QtaProdottaBase) ";
                    }

                    break;
                case TipologiaDocumento.Mps:
                    tabellaIntestazioni = "PRDMPSTeste";
                    tabellaRighe = "PRDMPSRighe";
                    tabellaDettagliRighe = "PRDMPSDettaglioRighe";
                    tabellaMovimentazione = "PRDMPSDettaglioMovimentazione";
                    tabellaEvasione = "PRDMPSDettaglioEvasione";
                    joinSelezione = "IdMPS";
                    if (Entity.ForzaQuantitaProdottaInputAZero)
                    {
                        valoreResiduoQuantita = "DM.QtaDettaglio ";
                        valoreResiduoQuantitaBase = "DM.QtaDettaglioBase ";
                    }
                    else
                    {
                        // Mps subtracts the evasion table's Qta and QtaBase instead of
                        // QtaProdotta.
                        valoreResiduoQuantita = "(DM.QtaDettaglio - DE.Qta) ";
                        valoreResiduoQuantitaBase = "(DM.QtaDettaglioBase - DE.QtaBase) ";
                    }
                    break;
                // OrdineLavorazione has no row table. Its details hang off the header through
                // PRDDocTesteDettaglio, and both the detail quantity and the produced quantity are
                // read from the header evasion table aliased DE.
                case TipologiaDocumento.OrdineLavorazione:
                    tabellaIntestazioni = "PRDDocTeste";
                    tabellaRighe = "";
                    tabellaDettagliRighe = "PRDDocTesteDettaglio";
                    tabellaMovimentazione = "PRDDocTesteDettaglioMovimentazione";
                    tabellaEvasione = "PRDDocTesteDettaglioEvasione";
                    if (Entity.ForzaQuantitaProdottaInputAZero)
                    {
                        valoreResiduoQuantita = "DE.QtaDettaglio ";
                        valoreResiduoQuantitaBase = "DE.QtaDettaglioBase ";
                    }
                    else
                    {
                        valoreResiduoQuantita = "(DE.QtaDettaglio - DE.Qta) ";
                        valoreResiduoQuantitaBase = "(DE.QtaDettaglioBase - DE.QtaBase) ";
                    }
                    break;
            }
            sql.Clear();
            // NrDettaglio is always emitted as 1, and the giacenza, criterion, load-date and
            // expiry columns as zero or NULL constants, so each returned object has every column
            // RigaDettaglioMovimentazioneAnalisiFabbisogni reads.
            sql.Append("SELECT TipoDocumento = Simulazione.TipoDocumento, DM.IdDoc, DM.IdRiga, CAST(1 AS INT) As NrDettaglio, DM.NrDettaglioMov, ");
            if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
            {
                // For OrdineLavorazione the residual expression is always used, with no fallback
                // to QtaDaProdurre.
                sql.Append($"QtaDettaglio = {valoreResiduoQuantita}, ");
                sql.Append($"QtaDettaglioBase = {valoreResiduoQuantitaBase}, ");
            }
            else
            {
                // For the other document types the residual is used only when the item is managed
                // by lots, serials or variants, or when its deposit manages locations. A plain
                // item takes QtaDaProdurre from the selection row instead; for example, a residual
                // of 6 with QtaDaProdurre 8 gives 8.
                sql.Append($"QtaDettaglio = CASE WHEN (Simulazione.GestitoLotti <> 0 OR Simulazione.GestitoMatricole <> 0 OR Simulazione.GestitoVarianti <> 0 OR Simulazione.Deposito_GestisceUbicazioni <> 0) THEN {valoreResiduoQuantita} ELSE Simulazione.QtaDaProdurre END, ");
                sql.Append($"QtaDettaglioBase = CASE WHEN (Simulazione.GestitoLotti <> 0 OR Simulazione.GestitoMatricole <> 0 OR Simulazione.GestitoVarianti <> 0 OR Simulazione.Deposito_GestisceUbicazioni <> 0) THEN {valoreResiduoQuantitaBase} ELSE Simulazione.QtaDaProdurreBase END, ");
            }
            sql.Append("DM.FattoreConversione, ");
            sql.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            sql.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa,");
            sql.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
            {
                // The article code comes from the header for OrdineLavorazione and from the row
                // for the other types, matching the joins chosen below.
                sql.Append("T.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola As Matricola, ");
            }
            else
            {
                sql.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola As Matricola, ");
            }
            sql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            sql.Append("FlagQtaDisponibile = CAST(1 AS SMALLINT), QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            sql.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
            sql.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
            sql.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sql.Append("Simulazione.GestitoLotti, Simulazione.LottiAutomatici, Simulazione.LottiCaricoAutomatico, Simulazione.LottiScaricoAutomatico, Simulazione.GeneraCodiceLottoPreSalvataggio, Simulazione.CodClasseNumerazioneLotti, ");
            sql.Append("Simulazione.GestitoMatricole, Simulazione.MatricoleAutomatiche, Simulazione.MatricoleCaricoAutomatico, Simulazione.MatricoleScaricoAutomatico, Simulazione.GeneraCodiceMatricolaPreSalvataggio, Simulazione.CodClasseNumerazioneMatricole, ");
            sql.Append("Simulazione.GestitoVarianti, Simulazione.NrVarianti ");
            // Header-level joins for OrdineLavorazione. The selection row is matched on the
            // document alone, and so is the detail temp table, so any temp detail for that order
            // keeps all of its document details out of this first part.
            if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
            {
                sql.AppendFormat("FROM {0} T ", tabellaIntestazioni);
                sql.AppendFormat("INNER JOIN {0} DR ON T.{1} = DR.{1} ", tabellaDettagliRighe, joinSelezione);
                sql.AppendFormat("INNER JOIN {0} DM ON DR.{1} = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND  DR.NrDettaglio = DM.NrDettaglio ", tabellaMovimentazione, joinSelezione);
                // The inner joins on the movement and evasion tables mean a detail with no evasion
                // record is not returned by this first part.
                sql.AppendFormat("INNER JOIN {0} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ", tabellaEvasione);
                sql.AppendFormat("INNER JOIN {0} AS Simulazione ON Simulazione.TipoDocumento = {1} AND T.{2} = Simulazione.IdDoc ", Entity.RigheSelezioneAnalisiFabbisogni.TableName, (short)tipoDocumento, joinSelezione);
                // The LEFT JOIN to the detail temp table is added only when that table has been
                // created. Together with the IS NULL test further down, it keeps document details
                // out whenever edited details for them already exist in the temp table.
                if (!string.IsNullOrWhiteSpace(Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName))
                {
                    sql.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON T.{1} = TempDettagliMovimentazione.IdDoc ", Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName, joinSelezione);
                }
            }
            else
            {
                // The other document types join header to rows and rows to detail rows on
                // joinSelezione and IdRiga, and they match the selection row on both document and
                // row.
                sql.AppendFormat("FROM {0} T INNER JOIN {1} R ON T.{2} = R.{2} ", tabellaIntestazioni, tabellaRighe, joinSelezione);
                sql.AppendFormat("INNER JOIN {0} DR ON R.{1} = DR.{1} AND R.IdRiga = DR.IdRiga ", tabellaDettagliRighe, joinSelezione);
                sql.AppendFormat("INNER JOIN {0} DM ON DR.{1} = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND  DR.NrDettaglio = DM.NrDettaglio ", tabellaMovimentazione, joinSelezione);
                sql.AppendFormat("INNER JOIN {0} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ", tabellaEvasione);
                sql.AppendFormat("INNER JOIN {0} AS Simulazione ON Simulazione.TipoDocumento = {1} AND R.{2} = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.RigheSelezioneAnalisiFabbisogni.TableName, (short)tipoDocumento, joinSelezione);
                if (!string.IsNullOrWhiteSpace(Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName))
                {
                    sql.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON R.{1} = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName, joinSelezione);
                }
            }
            // These lookup joins only add lot and serial codes and the coordinate and variant
            // descriptions. Because they are outer joins, they never drop a movement row.
            sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            // First part of the result: selected rows with a positive QtaDaProdurreBase and a
            // positive residual base quantity, limited to the first detail (DR.NrDettaglio = 1). A
            // fully produced detail, whose residual is 0, is left out.
            sql.Append($"WHERE Simulazione.IsSelected <> 0 AND DM.IdDoc = @IdDoc AND DM.IdRiga = @IdRiga AND Simulazione.QtaDaProdurreBase > 0 AND {valoreResiduoQuantitaBase} > 0 ");
            sql.Append("AND DR.NrDettaglio = 1 ");
            // When the temp table exists, documents already present there are skipped, and a
            // second SELECT joined by UNION ALL returns their rows from the temp table instead,
            // with the quantities taken as stored.
            if (!string.IsNullOrWhiteSpace(Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName))
            {
                sql.Append("AND TempDettagliMovimentazione.IdDoc is null ");
                sql.Append("UNION ALL ");
                // The temp-table part reads QtaDettaglio and QtaDettaglioBase directly and takes
                // DettaglioSostituzione, DettaglioFittizioDaImportazione, RigaSostituita and the
                // link columns from the temp row, where the first part emits constants.
                sql.Append("SELECT TipoDocumento = Simulazione.TipoDocumento, DM.IdDoc, DM.IdRiga, CAST(1 AS INT) As NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
                sql.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                sql.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                sql.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                // Here the lot and serial codes fall back to the text columns stored on the temp
                // row when the id matches no master record, so codes typed on the temp row still
                // appear.
                if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
                {
                    sql.Append("T.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, ");
                }
                else
                {
                    sql.Append("R.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, ");
                }
                sql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                sql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                sql.Append("FlagQtaDisponibile = CAST(1 AS SMALLINT), QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                sql.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
                sql.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                sql.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
                sql.Append("Simulazione.GestitoLotti, Simulazione.LottiAutomatici, Simulazione.LottiCaricoAutomatico, Simulazione.LottiScaricoAutomatico, Simulazione.GeneraCodiceLottoPreSalvataggio, Simulazione.CodClasseNumerazioneLotti, ");
                sql.Append("Simulazione.GestitoMatricole, Simulazione.MatricoleAutomatiche, Simulazione.MatricoleCaricoAutomatico, Simulazione.MatricoleScaricoAutomatico, Simulazione.GeneraCodiceMatricolaPreSalvataggio, Simulazione.CodClasseNumerazioneMatricole, ");
                sql.Append("Simulazione.GestitoVarianti, Simulazione.NrVarianti ");
                if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
                {
                    sql.AppendFormat("FROM {0} T ", tabellaIntestazioni);
                    sql.AppendFormat("INNER JOIN {0} DR ON T.{1} = DR.{1} ", tabellaDettagliRighe, joinSelezione);
                    // In this part DM is the detail temp table and the evasion table is only LEFT
                    // joined, so temp rows with no evasion record are still returned.
                    sql.AppendFormat("INNER JOIN {0} DM ON DR.{1} = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND  DR.NrDettaglio = DM.NrDettaglio ", Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName, joinSelezione);
                    sql.AppendFormat("LEFT JOIN {0} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ", tabellaEvasione);
                    sql.AppendFormat("INNER JOIN {0} AS Simulazione ON Simulazione.TipoDocumento = {1} AND T.{2} = Simulazione.IdDoc ", Entity.RigheSelezioneAnalisiFabbisogni.TableName, (short)tipoDocumento, joinSelezione);
                }
                else
                {
                    sql.AppendFormat("FROM {0} T INNER JOIN {1} R ON T.{2} = R.{2} ", tabellaIntestazioni, tabellaRighe, joinSelezione);
                    sql.AppendFormat("INNER JOIN {0} DR ON R.{1} = DR.{1} AND R.IdRiga = DR.IdRiga ", tabellaDettagliRighe, joinSelezione);
                    sql.AppendFormat("INNER JOIN {0} DM ON DR.{1} = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND  DR.NrDettaglio = DM.NrDettaglio ", Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName, joinSelezione);
                    sql.AppendFormat("LEFT JOIN {0} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ", tabellaEvasione);
                    sql.AppendFormat("INNER JOIN {0} AS Simulazione ON Simulazione.TipoDocumento = {1} AND R.{2} = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.RigheSelezioneAnalisiFabbisogni.TableName, (short)tipoDocumento, joinSelezione);
                }
                sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                sql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
                // This WHERE drops the residual-quantity test of the first part but keeps the
                // selection flag, the document and row match, a positive QtaDaProdurreBase and
                // NrDettaglio 1.
                sql.Append("WHERE Simulazione.IsSelected <> 0 AND DM.IdDoc = @IdDoc AND DM.IdRiga = @IdRiga AND Simulazione.QtaDaProdurreBase > 0 ");
                sql.Append("AND DR.NrDettaglio = 1");
            }

            // Document and row ids are bound once and serve both parts of the UNION. The rows are
            // appended to the shared detail list that CheckCongruenzaQuantita and Fabbisogno read
            // later.
            var parametri = new DataParameters();
            parametri.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parametri.Add(new DataParameter("IdRiga", DataType.Int, idRiga));
            mRigheSelezionateAnalisiFabbisogniDettagli.AddRange(dataDB.ExecuteRead<List<RigaDettaglioMovimentazioneAnalisiFabbisogni>>(sql.ToString(), parametri));
        }

        /// <summary>
        /// The CheckCongruenzaQuantita
        /// </summary>
        /// <param name="messageList">The messageList<see cref="MessageList" /></param>
        /// <param name="riga">The riga<see
        /// cref="RigaSelezioneAnalisiFabbisogni" /></param>
        protected virtual void CheckCongruenzaQuantita(MessageList messageList, RigaSelezioneAnalisiFabbisogni riga)
        {
            // Checks a selected row only when it has a deposit. The row must have at least one
            // first-level detail in mRigheSelezionateAnalisiFabbisogniDettagli, and the
            // QtaDettaglio of those details must add up exactly to QuantitaDaProdurre. Both
            // problems are added as warnings, and any message makes Simulazione stop before
            // calling the stored procedure.
            var formatInfoNumerico = UserContext.Current.FormatInfoList["Numerico"];
            if (!string.IsNullOrWhiteSpace(riga.Deposito))
            {
                // Only details with NrDettaglio 1 and the same type, document and row as the
                // selected row are counted.
                var righe = mRigheSelezionateAnalisiFabbisogniDettagli.Where(a => a.TipoDocumento == riga.TipoDocumento && a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).ToList();

                if (righe.Count == 0)
                {
                    messageList.Add(new MessageItem("Impostare i dettagli dell'articolo {0}", -1, MessageType.Warning, riga.Articolo));
                    return;
                }

                // Worked case: QuantitaDaProdurre 10 with details of 4 and 5 sums to 9 and raises
                // the warning. The message shows 10 and 9, both formatted with the Numerico format
                // info, followed by the row's unit of measure.
                var qtaDettagliDistinta = righe.Sum(a => a.QtaDettaglio);

                if (qtaDettagliDistinta != riga.QuantitaDaProdurre)
                {
                    messageList.Add(
                        new MessageItem(
                            "La quantità dell'articolo {0} è diversa dalla quantità dei dettagli: la quantità di riga è {1} {3} mentre quella dei dettagli è {2} {3}",
                            -1,
                            MessageType.Warning,
                            riga.Articolo,
                            TypeExtensions.ToString(riga.QuantitaDaProdurre, formatInfoNumerico),
                            TypeExtensions.ToString(qtaDettagliDistinta, formatInfoNumerico),
                            riga.UnitaMisura));
                }
            }
        }

        #endregion

        #region Overridde methods

        /// <summary>
        /// The ToFirstState
        /// </summary>
        /// <returns>The <see cref="ResultEntity" /></returns>
        protected override ResultEntity ToFirstState()
        {
            // Going back to the first step resets results only when leaving the Esito state. The
            // selection temp table and the fabbisogni temp table are emptied but not dropped,
            // refreshed, and returned to the caller, and DaRicalcolare is passed back as true.
            // From any other state an empty result is returned.
            mResultEntity = new ResultEntity();
            if (mEntity.CurrentState == "Esito")
            {
                var dataDB = DataDBFactory.DBCreate();
                var sql = new StringBuilder();
                if (Entity.RigheSelezioneAnalisiFabbisogni != null)
                {
                    // The DELETE runs only when the table has a name, but the table object is
                    // added to the result even when it has none.
                    if (!string.IsNullOrWhiteSpace(Entity.RigheSelezioneAnalisiFabbisogni.TableName))
                    {
                        sql.Clear();
                        sql.AppendFormat("DELETE FROM {0} ", Entity.RigheSelezioneAnalisiFabbisogni.TableName);
                        dataDB.ExecuteCommand(sql.ToString());
                        // Refresh runs straight after the DELETE so that the object handed back
                        // matches the emptied table.
                        Refresh(Entity.RigheSelezioneAnalisiFabbisogni);
                    }
                    mResultEntity.Data.Add(Entity.RigheSelezioneAnalisiFabbisogni);
                }
                if (Entity.RigheFabbisogni != null)
                {
                    if (!string.IsNullOrWhiteSpace(Entity.RigheFabbisogni.TableName))
                    {
                        sql.Clear();
                        sql.AppendFormat("DELETE FROM {0} ", Entity.RigheFabbisogni.TableName);
                        dataDB.ExecuteCommand(sql.ToString());
                        Refresh(Entity.RigheFabbisogni);
                    }
                    mResultEntity.Data.Add(Entity.RigheFabbisogni);
                }
                // ToNextState tests Entity.DaRicalcolare to decide whether to rebuild the deposit
                // list and rerun the selection procedure.
                mResultEntity.Data.Add("DaRicalcolare", true);
            }
            return mResultEntity;
        }

        /// <summary>
        /// The ToLastState
        /// </summary>
        /// <returns>The <see cref="ResultEntity" /></returns>
        protected override ResultEntity ToLastState()
        {
            // Jumping to the last step from Selezione runs Simulazione on the current selection;
            // unlike ToNextState, it does not call AggiornaQuantitaDaProdurre first. From any
            // other state the result is empty.
            mResultEntity = new ResultEntity();
            if (Entity.CurrentState == "Selezione")
            {
                mResultEntity = Simulazione(Entity.CurrentState, Entity);
            }

            return mResultEntity;
        }

        /// <summary>
        /// The ToNextState
        /// </summary>
        /// <returns>The <see cref="ResultEntity" /></returns>
        protected override ResultEntity ToNextState()
        {
            // Each case advances from the named state. mResultEntity is created anew first because
            // CheckRigheDepositiSelezionati, EseguiRefresh and Simulazione add their messages and
            // data to that field rather than to a local result.
            mResultEntity = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    // The deposit list is copied from MAGDepositi only on the first visit or when
                    // DaRicalcolare is set, so ticked deposits survive moving back and forth
                    // between steps.
                    if (Entity.DaRicalcolare || Entity.RigheSelezioneDepositi == null)
                    {
                        Entity.RigheSelezioneDepositi = CreaTabelleSelezioneDepositi();
                        mResultEntity.Data.Add(Entity.RigheSelezioneDepositi);
                    }
                    break;

                case "Impostazioni":
                    // Selected deposits are read before the check because
                    // CheckRigheDepositiSelezionati counts mRigheDepositiSelezionati. The
                    // selection procedure reruns only when no warning was raised and DaRicalcolare
                    // is set; EseguiRefresh returns the same mResultEntity it filled, and
                    // DaRicalcolare is then passed back as false, so a later Next keeps the
                    // selection.
                    CreaRigheDepositiSelezionati();
                    CheckRigheDepositiSelezionati();
                    if (mResultEntity.MessageList.Count == 0 && Entity.DaRicalcolare)
                    {
                        mResultEntity = EseguiRefresh(Entity.CurrentState, Entity);
                        mResultEntity.Data.Add("DaRicalcolare", false);
                    }
                    break;

                case "Selezione":
                    // Edited rows are rebuilt in the detail temp table first, because Simulazione
                    // reads the details back from that table.
                    AggiornaQuantitaDaProdurre();
                    mResultEntity = Simulazione(Entity.CurrentState, Entity);
                    break;
            }

            return mResultEntity;
        }

        /// <summary>
        /// The ToPreviousState
        /// </summary>
        /// <returns>The <see cref="ResultEntity" /></returns>
        protected override ResultEntity ToPreviousState()
        {
            // Moving back needs no work: an empty result is returned and every temp table keeps
            // its contents.
            return new ResultEntity();
        }

        #endregion

        /// <summary>
        /// The LeggiParametri
        /// </summary>
        private void LeggiParametri()
        {
            // Copies company parameters onto the entity. AbilitaGestioneDateValidita is first
            // taken from the magazzino parameters and then overwritten by ImpostaParametri with
            // the produzione value, so the produzione value is the one that stays.
            var magazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.AbilitaGestioneDateValidita = magazzino.AbilitaGestioneDateValidita;
            Entity.GenerazioneArticoliSeparatore1 = magazzino.GenerazioneArticoliSeparatore1;

            var distinta = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            Entity.GestioneRevisioni = distinta.GestioneRevisioni;

            var produzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            ImpostaParametri(produzione);

            Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(AlbeTor).ModificaQtaRigaQtaDettagli;
        }

        /// <summary>
        /// The ImpostaParametri
        /// </summary>
        /// <param name="parametriProduzione">The
        /// parametriProduzione<see
        /// cref="ParametriAziendaProduzione" /></param>
        private void ImpostaParametri(ParametriAziendaProduzione parametriProduzione)
        {
            // CausaleCaricoPF is copied even when it is blank. Its FlagQtaDisponibile,
            // MovimentoDaDepositoADeposito and MovimentoAValore flags are looked up only for a
            // non-blank causale; with a blank one, the three flags keep their previous values.
            Entity.AbilitaGestioneDateValidita = parametriProduzione.AbilitaGestioneDateValidita;
            Entity.CausaleCaricoPF = parametriProduzione.CausaleCaricoPF;

            if (!string.IsNullOrWhiteSpace(Entity.CausaleCaricoPF))
            {
                var causMag = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleCaricoPF);
                Entity.CausaleCaricoPF_FlagQtaDisponibile = causMag.FlagQtaDisponibile;
                Entity.CausaleCaricoPF_MovimentoDaDepositoADeposito = causMag.MovimentoDaDepositoADeposito;
                Entity.CausaleCaricoPF_MovimentoAValore = causMag.MovimentoAValore;
            }
        }

        /// <summary>
        /// The EseguiRefresh
        /// </summary>
        /// <param name="currentState">The currentState<see cref="string" /></param>
        /// <param name="entity">The entity<see cref="AbstractWizardEntity" /></param>
        /// <returns>The <see cref="ResultEntity" /></returns>
        protected virtual ResultEntity EseguiRefresh(string currentState,
                                                        AbstractWizardEntity entity)
        {
            // Rebuilds the candidate lists for the Selezione step. The parameters are those the
            // entity gives for the current state, plus the ranges added by SetParametriRefresh.
            // The old selection and sottoscorta temp tables are dropped so the procedure can
            // create new ones, while the detail temp table is created the first time and only
            // emptied afterwards.
            mParameters = entity.GetDataParameters(currentState);
            SetParametriRefresh();
            // A null handle and a blank name both mean there is nothing to drop, as on the first
            // refresh.
            if (Entity.RigheSelezioneAnalisiFabbisogni != null && !string.IsNullOrEmpty(Entity.RigheSelezioneAnalisiFabbisogni.TableName))
            {
                DropTempTable(Entity.RigheSelezioneAnalisiFabbisogni);
            }
            if (Entity.RigheSelezioneSottoScorta != null && !string.IsNullOrEmpty(Entity.RigheSelezioneSottoScorta.TableName))
            {
                DropTempTable(Entity.RigheSelezioneSottoScorta);
            }

            // EseguiStoredRefresh returns the tables in the order of the names passed to it: index
            // 0 holds the selection rows and index 1 the sottoscorta rows.
            var tt = EseguiStoredRefresh();
            Entity.RigheSelezioneAnalisiFabbisogni = tt[0];
            Refresh(Entity.RigheSelezioneAnalisiFabbisogni);
            mResultEntity.Data.Add(Entity.RigheSelezioneAnalisiFabbisogni);

            // The detail table is emptied rather than recreated, so its name stays the same.
            // Edited details from an earlier run are therefore lost whenever the selection is
            // recalculated.
            if (Entity.RigheSelezioneAnalisiFabbisogniDettagli == null || string.IsNullOrEmpty(Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName))
            {
                Entity.RigheSelezioneAnalisiFabbisogniDettagli = CreaTabelleDettagliSelezione();
            }
            else
            {
                CancellaTabella(Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName);
            }
            Refresh(Entity.RigheSelezioneAnalisiFabbisogniDettagli);
            mResultEntity.Data.Add(Entity.RigheSelezioneAnalisiFabbisogniDettagli);

            // The sottoscorta table has no separate create-or-empty step; it is replaced by the
            // procedure's second result on every refresh.
            Entity.RigheSelezioneSottoScorta = tt[1];
            Refresh(Entity.RigheSelezioneSottoScorta);
            mResultEntity.Data.Add(Entity.RigheSelezioneSottoScorta);

            // When both lists are empty, a warning is added and the data item CurrentState is set
            // to Impostazioni, which tells the caller to show the settings step again; this
            // happens, for example, when an article range matches no documents.
            if (Entity.RigheSelezioneAnalisiFabbisogni.IsEmpty && Entity.RigheSelezioneSottoScorta.IsEmpty)
            {
                mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                mResultEntity.Data.Add("CurrentState", "Impostazioni");
            }
            return mResultEntity;
        }

        /// <summary>
        /// The SetParametriRefresh
        /// </summary>
        protected virtual void SetParametriRefresh()
        {
            // Adds the procedure parameters for the filters. @ConsideraDateValidita is read again
            // from the magazzino parameters rather than taken from the entity, whose value
            // LeggiParametri replaced with the produzione setting.
            mParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            // ARTICOLO DA IC A IC
            var dl = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // Each code range goes through CodBetween with the column length of the matching Da
            // property, a lookup table and a column. A non-empty result supplies the lower bound
            // at index 0 and the upper bound at index 1; an empty result leaves both parameters
            // out of the call.
            var between = dl.CodBetween(Entity.ArticoloDa_IC, Entity.ArticoloA_IC, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa_IC"), true, "MAGAnagraficaArticoli", "CodArt");
            if (between.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa_IC", DataType.String, between[0]));
                mParameters.Add(new DataParameter("@ArticoloA_IC", DataType.String, between[1]));
            }

            // NUMERODOCUMENTODA_IC - A_IC
            between = dl.CodBetween(Entity.NumeroDocumentoDa_IC, Entity.NumeroDocumentoA_IC, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa_IC"), true, "ATTDocTeste", "NumeroDocumento");
            // Each document-number range is resolved against the header table of its own type:
            // ATTDocTeste.NumeroDocumento for IC, PRDMPSTeste.NumeroMPS for MPS and
            // PRDDocTeste.NumeroDocumento for OP.
            if (between.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa_IC", DataType.String, between[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA_IC", DataType.String, between[1]));
            }

            // ARTICOLO DA MPS A MPS
            between = dl.CodBetween(Entity.ArticoloDa_MPS, Entity.ArticoloA_MPS, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa_MPS"), true, "MAGAnagraficaArticoli", "CodArt");
            if (between.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa_MPS", DataType.String, between[0]));
                mParameters.Add(new DataParameter("@ArticoloA_MPS", DataType.String, between[1]));
            }

            // NUMERODOCUMENTODA_MPS - A_MPS
            between = dl.CodBetween(Entity.NumeroDocumentoDa_MPS, Entity.NumeroDocumentoA_MPS, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa_MPS"), true, "PRDMPSTeste", "NumeroMPS");
            if (between.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa_MPS", DataType.String, between[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA_MPS", DataType.String, between[1]));
            }

            // ARTICOLO DA OP A OP
            between = dl.CodBetween(Entity.ArticoloDa_OP, Entity.ArticoloA_OP, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa_OP"), true, "MAGAnagraficaArticoli", "CodArt");
            if (between.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa_OP", DataType.String, between[0]));
                mParameters.Add(new DataParameter("@ArticoloA_OP", DataType.String, between[1]));
            }

            // NUMERODOCUMENTODA_OP - A_OP
            between = dl.CodBetween(Entity.NumeroDocumentoDa_OP, Entity.NumeroDocumentoA_OP, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa_OP"), true, "PRDDocTeste", "NumeroDocumento");
            if (between.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa_OP", DataType.String, between[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA_OP", DataType.String, between[1]));
            }

            // ARTICOLO DA AS A AS
            between = dl.CodBetween(Entity.ArticoloDa_AS, Entity.ArticoloA_AS, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa_AS"), true, "MAGAnagraficaArticoli", "CodArt");
            // The AS filter has an article range only; no document-number range is built for it.
            if (between.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa_AS", DataType.String, between[0]));
                mParameters.Add(new DataParameter("@ArticoloA_AS", DataType.String, between[1]));
            }
        }

        /// <summary>
        /// The EseguiStoredRefresh
        /// </summary>
        /// <returns>The <see cref="TempTable[]" /></returns>
        protected virtual TempTable[] EseguiStoredRefresh()
        {
            // The AggiungiParametriSelezione hook runs first, so derived engines can add
            // parameters before PRDFabbisogniSelezione is called. The procedure's two result sets
            // become typed temp tables named RigheSelezioneAnalisiFabbisogni and
            // RigheSelezioneSottoScorta, each given NrDistinta as its column argument.
            AggiungiParametriSelezione(mParameters);
            return CreateTempTableSP<RigaSelezioneAnalisiFabbisogni, RigaSelezioneSottoScorta>(new string[] { "RigheSelezioneAnalisiFabbisogni", "RigheSelezioneSottoScorta" },
                                        "PRDFabbisogniSelezione",
                                        mParameters,
                                        new string[] { "NrDistinta", "NrDistinta" });
        }

        /// <summary>
        /// The CreaTabelleDettagliSelezione
        /// </summary>
        /// <returns>The <see cref="TempTable" /></returns>
        protected TempTable CreaTabelleDettagliSelezione()
        {
            // Creates an empty temp table with the columns of ATTDocDettaglioMovimentazione plus
            // NrDistinta, Livello, Sequenza, TipoDocumento, the Lotto, Matricola and
            // CodMatricolaEsterna texts, Anno and the link columns. WHERE 1=0 copies the column
            // definitions without any rows, and the INTO target is TempTablePlaceHolder, which
            // CreateTempTable receives with the query.
            var sql = new StringBuilder();
            sql.Clear();
            sql.Append("SELECT CAST(0 As Int) As NrDistinta, CAST(0 As Int) As Livello, CAST(0 As Int) As Sequenza, CAST(0 As Int) As TipoDocumento, DM.*, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, ");
            sql.Append("CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
            sql.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            return CreateTempTable<RigaFabbisognoAnalisiFabbisogniDettaglio>("RigheSelezioneAnalisiFabbisogniDettagli", sql.ToString());
        }

        /// <summary>
        /// The CreaTabelleDettagliFabbisogni
        /// </summary>
        /// <returns>The <see cref="TempTable" /></returns>
        protected TempTable CreaTabelleDettagliFabbisogni()
        {
            // Uses the same SELECT INTO with WHERE 1=0 for the fabbisogni detail table: the
            // movement columns plus IdFabbisognoProposta, text columns sized 40 or 50, the
            // collegato link columns and the ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna
            // flag. RiempiFabbisogniDettagli and RiempiFabbisogniDettaglioFittizio insert into
            // these columns by name.
            var sql = new StringBuilder();
            sql.Clear();
            sql.Append("SELECT CAST(0 As Int) As IdFabbisognoProposta, CAST(0 As Int) As TipoDocumento, DM.*, CAST(0 As int) As DettaglioSostituzione, ");
            sql.Append("CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, ");
            sql.Append("CAST('' As varchar(40)) As CoordinataX, CAST('' As varchar(40)) As CoordinataY, CAST('' As varchar(40)) As CoordinataZ, CAST('' As varchar(40)) As CoordinataW, ");
            sql.Append("CAST('' As varchar(40)) As Variante1, CAST('' As varchar(40)) As Variante2, CAST('' As varchar(40)) As Variante3, CAST('' As varchar(40)) As Variante4, CAST('' As varchar(40)) As Variante5, ");
            sql.Append("CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, ");
            sql.Append("CAST(0 As int) As NrDettaglioCollegato, CAST(0 As int) As NrDettaglioMovCollegato, CAST(0 AS BIT) As ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna ");
            sql.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            return CreateTempTable<RigaFabbisognoAnalisiFabbisogniDettaglio>("RigheFabbisogniDettagli", sql.ToString());
        }

        /// <summary>
        /// The CreaTabelleSelezioneDepositi
        /// </summary>
        /// <returns>The <see cref="TempTable" /></returns>
        protected TempTable CreaTabelleSelezioneDepositi()
        {
            // Unlike the detail tables, this copies every row of MAGDepositi, renaming Tipologia,
            // CodDep and CodMag. CreaRigheDepositiSelezionati later reads back the rows ticked
            // through IsSelected.
            var sql = new StringBuilder();
            sql.Clear();
            sql.Append("SELECT TipoDeposito = Tipologia, Deposito = CodDep, Descrizione, Magazzino = CodMag, Fiscale, TipologiaDepositoQualita ");
            sql.AppendFormat("INTO {0} FROM MAGDepositi DM ", TempTablePlaceHolder);

            return CreateTempTable<RigaSelezioneDepositi>("RigheSelezioneDepositi", sql.ToString());
        }

        /// <summary>
        /// The CancellaTabella
        /// </summary>
        /// <param name="tempTableName">The tempTableName<see cref="string" /></param>
        protected void CancellaTabella(string tempTableName)
        {
            // Deletes all rows but keeps the table and its name. The name is spliced in as text,
            // and no parameters are used.
            var sql = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();
            sql.AppendFormat("DELETE {0} ", tempTableName);
            dataDB.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// The Simulazione
        /// </summary>
        /// <param name="currentState">The currentState<see cref="string" /></param>
        /// <param name="entity">The entity<see cref="AbstractWizardEntity" /></param>
        /// <returns>The <see cref="ResultEntity" /></returns>
        protected virtual ResultEntity Simulazione(string currentState,
                                                    AbstractWizardEntity entity)
        {
            // Runs the analysis for the selected rows. The selection is read and checked first.
            // The check also compiles each row's details, so any warning about missing or
            // mismatched details stops the run.
            CreaRigheSelezionateAnalisiFabbisogni();
            CheckRigheSelezionateAnalisiFabbisogni();

            if (mResultEntity.MessageList.Count == 0)
            {
                // The stored procedure receives the three input temp-table names as string
                // parameters, after the AggiungiParametriSimulazione hook has had its chance to
                // add more parameters.
                mParameters = entity.GetDataParameters(currentState);
                AggiungiParametriSimulazione(mParameters);
                mParameters.Add(new DataParameter("@SelezioneDepositiInput", DataType.String, Entity.RigheSelezioneDepositi.TableName));
                mParameters.Add(new DataParameter("@SelezioneProdottiFinitiInput", DataType.String, Entity.RigheSelezioneAnalisiFabbisogni.TableName));
                mParameters.Add(new DataParameter("@SelezioneSottoScortaInput", DataType.String, Entity.RigheSelezioneSottoScorta.TableName));

                var tabelle = new string[] { "RigheStruttureDistinteBase", "RigheLavorazioniDistinteBase", "RigheDisponibile" };
                // PRDFabbisogniEsito returns the structure, operation and availability result sets
                // in the order of tabelle. The key-column array holds three null entries.
                var temp = CreateTempTableSP<RigaStruttureDistinteBaseAnalisiFabbisogni, RigaLavorazioniDistinteBaseAnalisiFabbisogni, RigaDisponibileAnalisiFabbisogni>(tabelle, "PRDFabbisogniEsito", mParameters, new string[3]);
                // Order matters from here. The fabbisogni tables must exist before
                // AnalisiFabbisogno writes to them, RigheStruttureDistinteBaseList must be set
                // before EsplodiElemento looks up descendants in it, and RigheLavorazioni must be
                // set before RiempiFabbisogni links operations to the new rows.
                CreaTabelleFabbisogni(temp[0]);

                // The structure rows are read from temp[0] before that table is dropped. This list
                // is the one EsplodiElemento passes to GetAllDescendant and the one returned to
                // the caller.
                Entity.RigheStruttureDistinteBaseList = PreparaRigheStruttureDistinteBase(temp[0]);
                Entity.RigheLavorazioni = temp[1];
                Entity.RigheDisponibile = temp[2];
                // AnalisiFabbisogno loads the structure and availability tables into memory and
                // inserts fabbisogni rows and details as it walks them.
                AnalisiFabbisogno(temp[0], temp[2], 0);
                // After the analysis, rows with TipoDocumento 93 at Livello 0 have their
                // QuantitaFabbisogno set to 0.
                AzzeraFabbisognoProdottoFinitoOrdiniProduzione();
                // The structure temp table is dropped only now, once the analysis has read it; its
                // rows live on in RigheStruttureDistinteBaseList.
                DropTempTable(temp[0]);
                RiempiListaFabbisogni();
                RefreshTemporaneiFabbisogni();
                RefreshTemporaneiFabbisongo();
                RefreshTemporaneiDisponibile();
                mResultEntity.Data.Add("RigheStruttureDistinteBaseList", Entity.RigheStruttureDistinteBaseList);
            }
            else
            {
                // When the check fails, the list of edited rows is cleared, so the next
                // AggiornaQuantitaDaProdurre has nothing to replay.
                Entity.RigheSelezioneModificate.Clear();
            }
            return mResultEntity;
        }

        /// <summary>
        /// The AggiungiParametriSelezione
        /// </summary>
        /// <param name="parameters">The parameters<see
        /// cref="DataParameters" /></param>
        protected virtual void AggiungiParametriSelezione(DataParameters parameters)
        {
        }

        /// <summary>
        /// The AggiungiParametriSimulazione
        /// </summary>
        /// <param name="parameters">The parameters<see
        /// cref="DataParameters" /></param>
        protected virtual void AggiungiParametriSimulazione(DataParameters parameters)
        {
        }

        /// <summary>
        /// The RefreshTemporaneiFabbisogni
        /// </summary>
        protected void RefreshTemporaneiFabbisogni()
        {

            // Refreshes RigheFabbisogni and adds it to the current result; both mResultEntity and
            // the table must already exist.
            Refresh(Entity.RigheFabbisogni);
            mResultEntity.Data.Add(Entity.RigheFabbisogni);
        }

        /// <summary>
        /// The RefreshTemporaneiFabbisongo
        /// </summary>
        protected virtual void RefreshTemporaneiFabbisongo()
        {
            // Does the same for the fabbisogni detail table. The method is virtual so derived
            // engines can change what is returned.
            Refresh(Entity.RigheFabbisogniDettagli);
            mResultEntity.Data.Add(Entity.RigheFabbisogniDettagli);
        }

        /// <summary>
        /// The RefreshTemporaneiDisponibile
        /// </summary>
        protected virtual void RefreshTemporaneiDisponibile()
        {
            // Refreshes the availability table left by PRDFabbisogniEsito. Nothing in this class
            // writes the in-memory availability list used during netting back to this table.
            Refresh(Entity.RigheDisponibile);
            mResultEntity.Data.Add(Entity.RigheDisponibile);
        }

        /// <summary>
        /// The AzzeraFabbisognoProdottoFinitoOrdiniProduzione
        /// </summary>
        protected virtual void AzzeraFabbisognoProdottoFinitoOrdiniProduzione()
        {
            // Sets QuantitaFabbisogno to 0 in the fabbisogni temp table for every row with
            // TipoDocumento 93 at Livello 0. The rows themselves stay, with their other quantities
            // unchanged. The method is virtual, so derived engines can replace the rule.
            var dataDB = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            sql.AppendFormat("UPDATE {0} ", Entity.RigheFabbisogni.TableName);
            sql.Append("SET QuantitaFabbisogno = 0 ");
            sql.Append("WHERE TipoDocumento = 93 AND Livello = 0 ");
            dataDB.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// The RiempiListaFabbisogni
        /// </summary>
        protected virtual void RiempiListaFabbisogni()
        {
            // Loads every fabbisogni temp row into RigheFabbisogniList, replacing the previous
            // list object. Edits made to the list reach the table only through
            // AggiornaTempTableFabbisogni.
            var dataDB = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            sql.AppendFormat("SELECT * FROM {0} ", Entity.RigheFabbisogni.TableName);
            Entity.RigheFabbisogniList = dataDB.ExecuteRead<ObservableList<RigaFabbisognoAnalisiFabbisogni>>(sql.ToString());
        }

        /// <summary>
        /// Does the reverse of RiempiListaFabbisogni: it passes RigheFabbisogniList to
        /// ExecuteUpdate together with a SELECT that names the fabbisogni temp table.
        /// </summary>
        protected void AggiornaTempTableFabbisogni()
        {
            var dataDB = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            sql.AppendFormat("SELECT * FROM {0} ", Entity.RigheFabbisogni.TableName);
            dataDB.ExecuteUpdate(Entity.RigheFabbisogniList, sql.ToString());
        }

        /// <summary>
        /// Adds a warning when nothing is selected, then compiles each selected row's details and
        /// checks their total. Compiling must come first for each row, because
        /// CheckCongruenzaQuantita filters the very detail list that CompilaDettaglioSelezione
        /// extends.
        /// </summary>
        private void CheckRigheSelezionateAnalisiFabbisogni()
        {
            CheckRigheSelezionate();
            foreach (var item in mRigheSelezionateAnalisiFabbisogni)
            {
                CompilaDettaglioSelezione(item.IdDocumento, item.IdRiga, item.TipoDocumento);
                CheckCongruenzaQuantita(mResultEntity.MessageList, item);
            }
        }

        /// <summary>
        /// Defines the fabbisogni temp table by selecting from the structure table with WHERE 0=1.
        /// No rows are copied, so the constant defaults only fix the column names, types and sizes,
        /// and the real values come from the INSERTs built by RiempiParametri and
        /// CreaQueryFabbisogni.
        /// </summary>
        private void CreaTabelleFabbisogni(TempTable righeStruttureDistinteBaseTable)
        {
            var sql = new StringBuilder();
            sql.Clear();
            sql.Append($"SELECT IdFabbisogno = CAST(0 AS INT), TipoDocumento = ISNULL(TipoImpegno, 0), ");
            sql.Append($"IdDoc = ISNULL(IdDocImpegno, -1), ");
            // This ROW_NUMBER expression would number the rows within each NrDistinta when there
            // is no IdRigaImpegno, but since no rows are selected it only makes IdRiga an INT
            // column.
            sql.Append($"IdRiga = CASE WHEN ISNULL(IdRigaImpegno, 0) = 0 THEN CAST(ROW_NUMBER() OVER(PARTITION BY (NrDistinta) ORDER BY OrdId) AS INT) ELSE IdRigaImpegno END, ");
            sql.Append($"NrDistinta, CodPadre, IdRevisione, IdConfigurazione, ");
            sql.Append($"Livello, Sequenza, TipoFiglio, CodFiglio, Descrizione, IdDistintaSL, IdRevisioneSL, ");
            sql.Append($"GestitoLotti = CAST(0 AS BIT), LottiAutomatici = CAST(0 AS BIT), LottiCaricoAutomatico = CAST(0 AS BIT), LottiScaricoAutomatico = CAST(0 AS BIT), GeneraCodiceLottoPreSalvataggio = CAST(0 AS BIT), ClasseNumerazioneLotti = CAST('' AS VARCHAR(10)), ");
            sql.Append($"GestitoMatricole = CAST(0 AS BIT), MatricoleAutomatiche = CAST(0 AS BIT), MatricoleCaricoAutomatico = CAST(0 AS BIT), MatricoleScaricoAutomatico = CAST(0 AS BIT), GeneraCodiceMatricolaPreSalvataggio = CAST(0 AS BIT), ClasseNumerazioneMatricole = CAST('' AS VARCHAR(10)), CaricaDettagliAutomatici = CAST(0 AS BIT), MatricolaEsterna = CAST(0 AS BIT), MatricolaEsternaObbligatoria = CAST(0 AS BIT), ");
            sql.Append($"GestitoVarianti = CAST(0 AS BIT), NumeroVarianti = CAST(0 AS SMALLINT), CausaleAnalitica = CAST('' AS VARCHAR(20)), Commessa = CAST('' AS VARCHAR(20)), SottoCommessa = CAST('' AS VARCHAR(20)), CentroDiCosto = CAST('' AS VARCHAR(20)), SottoCentroDiCosto = CAST('' AS VARCHAR(20)), ");
            // Several columns are renamed here: CodDepProvenienza becomes Deposito, Provenienza
            // becomes TipoProvenienza, and QtaTotale gives its type to the four quantity columns
            // below.
            sql.Append($"CodDepProvenienza AS Deposito, Deposito_GestisceUbicazioni = CAST(0 AS BIT), Deposito_NumeroCoordinate = CAST(0 AS SMALLINT), Deposito_UbicazioniFacoltative = CAST(0 AS BIT), ");
            sql.Append($"Provenienza AS TipoProvenienza, IdAnagraficaOrigine = CAST(0 AS INT), RagioneSocialeOrigine = CAST('' AS VARCHAR(80)) COLLATE DATABASE_DEFAULT, NumeroDocumentoOrigine = CAST('' AS VARCHAR(16)) COLLATE DATABASE_DEFAULT, DataDocumentoOrigine = CAST('19000101' AS DATETIME), DataPresuntaConsegnaOrigine = CAST('19000101' AS DATETIME), ");
            sql.Append($"IdAnagraficaFornitore = CAST(0 AS INT), RagioneSocialeFornitore = CAST('' AS VARCHAR(80)) COLLATE DATABASE_DEFAULT, ");
            sql.Append($"DataInizioApprovvigionamento = CAST('19000101' AS DATETIME), DataPresuntaConsegna = CAST('19000101' AS DATETIME), InRitardo = CAST(0 AS BIT), ");
            sql.Append($"CodUnMis, QtaTotale AS QuantitaRichiesta, ");
            sql.Append($"CodUnMisBase, QtaTotale AS QuantitaRichiestaBase, QtaTotale AS QuantitaDisponibile, QtaTotale AS QuantitaFabbisogno, FattoreConversione = CAST(0 AS DECIMAL(19,8)),");
            sql.Append($"IdProposta = CAST(0 AS INT), IdPropostaSelected = CAST(0 AS BIT), ");
            sql.Append($"LeadTime, CorrezioneLeadTime, LeadTimeAttrezzaggio, MoltiplicaLeadTimeQta, LeadTimeTotale = CAST(0 AS DECIMAL(19,8)), OrdNode = CAST('' AS VARCHAR(255)), CodPadreKey = CAST('' AS VARCHAR(255)), CodFiglioKey = CAST('' AS VARCHAR(255)), ");
            sql.Append($"IdDocGenerato = CAST(0 AS INT), TipoNettifica = CAST(0 AS INT), ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = CAST(0 AS BIT), ");
            sql.Append($"IdDistintaFase, IdRigaFase, SequenzaFase, CodFase ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.AppendFormat("FROM {0} ", righeStruttureDistinteBaseTable.TableName);
            sql.Append($"WHERE 0=1 ");

            // On the first run both tables are created. Later runs keep the existing tables and
            // delete only their rows, so the names stored on the entity stay valid.
            if (Entity.RigheFabbisogni == null || string.IsNullOrEmpty(Entity.RigheFabbisogni.TableName))
            {
                Entity.RigheFabbisogni = CreateTempTable<RigaFabbisognoAnalisiFabbisogni>("RigheFabbisogni", sql.ToString());
            }
            else
            {
                CancellaTabella(Entity.RigheFabbisogni.TableName);
            }

            if (Entity.RigheFabbisogniDettagli == null || string.IsNullOrEmpty(Entity.RigheFabbisogniDettagli.TableName))
            {
                Entity.RigheFabbisogniDettagli = CreaTabelleDettagliFabbisogni();
            }
            else
            {
                CancellaTabella(Entity.RigheFabbisogniDettagli.TableName);
            }
        }

        /// <summary>
        /// Loads the ticked selection rows and the ticked rows of the detail temp table into the
        /// shared lists, replacing what they held before. CompilaDettaglioSelezione then appends
        /// document details to the second list.
        /// </summary>
        private void CreaRigheSelezionateAnalisiFabbisogni()
        {
            var dataDB = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            // Rows count as ticked when IsSelected is non-zero, since the test is <> 0.
            sql.AppendFormat("SELECT * FROM {0} WHERE IsSelected <> 0 ", Entity.RigheSelezioneAnalisiFabbisogni.TableName);
            mRigheSelezionateAnalisiFabbisogni = dataDB.ExecuteRead<List<RigaSelezioneAnalisiFabbisogni>>(sql.ToString());

            sql.Clear();
            sql.AppendFormat("SELECT * FROM {0} WHERE IsSelected <> 0 ", Entity.RigheSelezioneAnalisiFabbisogniDettagli.TableName);
            mRigheSelezionateAnalisiFabbisogniDettagli = dataDB.ExecuteRead<List<RigaDettaglioMovimentazioneAnalisiFabbisogni>>(sql.ToString());
        }

        /// <summary>
        /// Loads the ticked deposits. Within this class the list is used only for the count test in
        /// CheckRigheDepositiSelezionati.
        /// </summary>
        private void CreaRigheDepositiSelezionati()
        {
            var dataDB = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            sql.AppendFormat("SELECT * FROM {0} WHERE IsSelected <> 0 ", Entity.RigheSelezioneDepositi.TableName);
            mRigheDepositiSelezionati = dataDB.ExecuteRead<List<RigaSelezioneDepositi>>(sql.ToString());
        }

        /// <summary>
        /// The CheckRigheSelezionate
        /// </summary>
        protected virtual void CheckRigheSelezionate()
        {
            // Adds a single warning when no selection row is ticked. In that case the loop in
            // CheckRigheSelezionateAnalisiFabbisogni has nothing to check, and Simulazione stops.
            if (mRigheSelezionateAnalisiFabbisogni.Count == 0)
            {
                mResultEntity.MessageList.Add(new MessageItem("Non è stato selezionato alcun elemento", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// The CheckRigheDepositiSelezionati
        /// </summary>
        protected virtual void CheckRigheDepositiSelezionati()
        {
            // A non-empty deposit list is required only when availability is computed on the
            // selected deposits; with any other availability mode an empty list is accepted.
            if (Entity.CalcolaDisponibilitaSuDepositiSelezionati && mRigheDepositiSelezionati.Count == 0)
            {
                mResultEntity.MessageList.Add(new MessageItem("Non è stato selezionato alcun deposito", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Reads all structure rows sorted by NrDistinta and OrdID, and that order is the one the
        /// level-0 loop in AnalisiFabbisogno follows. Each call builds new objects, so the list
        /// kept in RigheStruttureDistinteBaseList and the list used inside AnalisiFabbisogno are
        /// separate instances.
        /// </summary>
        protected virtual List<RigaStruttureDistinteBaseAnalisiFabbisogni> PreparaRigheStruttureDistinteBase(TempTable righeStruttureDistinteBaseTable)
        {
            var dataDB = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            sql.Clear();
            sql.AppendFormat("SELECT SD.* FROM {0} SD ", righeStruttureDistinteBaseTable.TableName);
            sql.Append("ORDER BY SD.NrDistinta, SD.OrdID ");

            return dataDB.ExecuteRead<List<RigaStruttureDistinteBaseAnalisiFabbisogni>>(sql.ToString());
        }

        /// <summary>
        /// Reads the availability rows into a list. AnalisiFabbisogno nets against this list in
        /// memory, so a quantity consumed by one structure row is no longer available to later rows
        /// in the same run.
        /// </summary>
        protected virtual List<RigaDisponibileAnalisiFabbisogni> PreparaRigheDisponibileDettagliAnalisiFabbisogni(TempTable righeDisponibile)
        {
            var dataDB = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            sql.Clear();
            sql.AppendFormat("SELECT * FROM {0} ", righeDisponibile.TableName);
            return dataDB.ExecuteRead<List<RigaDisponibileAnalisiFabbisogni>>(sql.ToString());
        }

        /// <summary>
        /// The AnalisiFabbisogno
        /// </summary>
        /// <param name="righeStruttureDistinteBaseTable">The
        /// righeStruttureDistinteBaseTable<see
        /// cref="TempTable" /></param>
        /// <param name="righeDisponibile">The righeDisponibile<see
        /// cref="TempTable" /></param>
        /// <param name="livello">The livello<see cref="int" /></param>
        protected virtual void AnalisiFabbisogno(TempTable righeStruttureDistinteBaseTable, TempTable righeDisponibile, int livello)
        {
            // Walks the level-0 structure rows in NrDistinta and OrdID order, sharing one
            // availability list and one idFabbisogno counter, starting at 1, across all of them. A
            // level-0 row is computed only if NonAncoraApprovvigionato lets it through, and its
            // children are expanded only when the need it returns is positive.
            var db = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            var righeStruttureDistinteBase = PreparaRigheStruttureDistinteBase(righeStruttureDistinteBaseTable);
            var righeDisponibileDettagliAnalisiFabbisogni = PreparaRigheDisponibileDettagliAnalisiFabbisogni(righeDisponibile);

            var idFabbisogno = 1;

            foreach (var rigaStruttureDistinteBaseCorrente in righeStruttureDistinteBase.Where(a => a.Livello == 0))
            {
                if (NonAncoraApprovvigionato(rigaStruttureDistinteBaseCorrente, righeStruttureDistinteBase))
                {
                    // The level-0 row uses its own DataPresuntaConsegna as the parent date, while
                    // its children receive the row's DataInizioApprovvigionamento.
                    var fabbisognoPadreBase = Fabbisogno(rigaStruttureDistinteBaseCorrente, righeDisponibileDettagliAnalisiFabbisogni, rigaStruttureDistinteBaseCorrente.DataPresuntaConsegna, ref idFabbisogno, righeStruttureDistinteBase);

                    // A level-0 row whose need is zero or negative, for example one fully covered
                    // by stock, is not expanded, so its components get no fabbisogni rows.
                    if (fabbisognoPadreBase > 0)
                    {
                        EsplodiElemento(rigaStruttureDistinteBaseCorrente.OrdNode, fabbisognoPadreBase, ref idFabbisogno, rigaStruttureDistinteBaseCorrente.DataInizioApprovvigionamento, righeStruttureDistinteBase, righeDisponibileDettagliAnalisiFabbisogni);
                    }
                }
            }
            // With RaggruppaArticoloDeposito set, extra rows are appended. The rows of
            // righeFabbisogniNonRaggruappateTable are grouped by article, revision, deposit, units
            // and provenance, their quantities summed, and the availability column chosen from the
            // netting settings according to TipoFiglio.
            if (Entity.RaggruppaArticoloDeposito)
            {
                sql.Clear();
                // The grouped rows go into the same RigheFabbisogni table as the detailed rows.
                // IdFabbisogno and the document columns are not listed, so they keep their
                // defaults.
                sql.AppendFormat("INSERT INTO {0} ", Entity.RigheFabbisogni.TableName);
                sql.Append("(TipoFiglio, CodFiglio, Descrizione, IdRevisioneSL, ");
                sql.Append("Deposito, TipoProvenienza, CodUnMis, QuantitaRichiesta, CodUnMisBase, QuantitaRichiestaBase, QuantitaFabbisogno, QuantitaDisponibile) ");
                sql.Append("SELECT TipoFiglio, CodFiglio, Descrizione, IdRevisioneSL, ");
                sql.Append("Deposito, TipoProvenienza, CodUnMis, SUM(QuantitaRichiesta), CodUnMisBase, SUM(QuantitaRichiestaBase), SUM(QuantitaFabbisogno), ");
                // The CASE uses TipoNettificaProdottiFiniti for TipoFiglio 0 and 1,
                // TipoNettificaSemilavorati for 2 and TipoNettificaMateriePrime for 3. For
                // example, TipoNettificaSemilavorati set to Vendibile puts D.QtaVendibile in the
                // second branch, and NessunaNettifica puts a zero constant there.
                sql.Append("QuantitaDisponibile = CASE WHEN TipoFiglio = 0 OR TipoFiglio = 1 THEN ");
                if (Entity.TipoNettificaProdottiFiniti == TipoNettifica.DisponibileReale)
                {
                    sql.Append("D.QtaDisponibile ");
                }

                if (Entity.TipoNettificaProdottiFiniti == TipoNettifica.PresuntoDisponibile)
                {
                    sql.Append("D.QtaPresuntoDisponibile ");
                }

                if (Entity.TipoNettificaProdottiFiniti == TipoNettifica.Vendibile)
                {
                    sql.Append("D.QtaVendibile ");
                }

                if (Entity.TipoNettificaProdottiFiniti == TipoNettifica.NessunaNettifica)
                {
                    sql.Append("CAST(0 AS DECIMAL(19,8)) ");
                }

                sql.Append("WHEN TipoFiglio = 2 THEN ");
                if (Entity.TipoNettificaSemilavorati == TipoNettifica.DisponibileReale)
                {
                    sql.Append("D.QtaDisponibile ");
                }

                if (Entity.TipoNettificaSemilavorati == TipoNettifica.PresuntoDisponibile)
                {
                    sql.Append("D.QtaPresuntoDisponibile ");
                }

                if (Entity.TipoNettificaSemilavorati == TipoNettifica.Vendibile)
                {
                    sql.Append("D.QtaVendibile ");
                }

                if (Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica)
                {
                    sql.Append("CAST(0 AS DECIMAL(19,8)) ");
                }

                sql.Append("WHEN TipoFiglio = 3 THEN ");
                if (Entity.TipoNettificaMateriePrime == TipoNettifica.DisponibileReale)
                {
                    sql.Append("D.QtaDisponibile ");
                }

                if (Entity.TipoNettificaMateriePrime == TipoNettifica.PresuntoDisponibile)
                {
                    sql.Append("D.QtaPresuntoDisponibile ");
                }

                if (Entity.TipoNettificaMateriePrime == TipoNettifica.Vendibile)
                {
                    sql.Append("D.QtaVendibile ");
                }

                if (Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica)
                {
                    sql.Append("CAST(0 AS DECIMAL(19,8)) ");
                }

                sql.Append("END ");
                sql.AppendFormat("FROM {0} AS RFNR ", righeFabbisogniNonRaggruappateTable.TableName);
                // The availability table is LEFT joined on article and deposit, so grouped rows
                // with no availability still appear, with NULL from the CASE unless the setting
                // gives the zero constant. The availability columns are in the GROUP BY so they
                // can be selected.
                sql.AppendFormat("LEFT JOIN {0} AS D ON RFNR.CodFiglio = D.CodArt AND RFNR.Deposito = D.CodDep ", righeDisponibile.TableName);
                sql.Append("GROUP BY TipoFiglio, CodFiglio, Descrizione, IdRevisioneSL, Deposito, CodUnMis, CodUnMisBase, D.QtaDisponibile, D.QtaPresuntoDisponibile, D.QtaVendibile, TipoProvenienza ");

                db.ExecuteCommand(sql.ToString());
            }
        }

        private bool NonAncoraApprovvigionato(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, List<RigaStruttureDistinteBaseAnalisiFabbisogni> righeStruttureDistinteBase)
        {
            // Decides whether a level-0 row is processed. Rows tied to a document always pass. A
            // row with TipoImpegno Nessuno passes only if the fabbisogni temp table has no row for
            // the same CodFiglio and deposit that comes from a document; for example, a stock row
            // for an article whose order row was written earlier in the walk is skipped. The query
            // result is stored in mRigheSelezionateAnalisiFabbisogni, replacing the list loaded by
            // Simulazione.
            var nonAncoraApprovvigionato = false;
            if (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno)
            {
                var db = DataDBFactory.DBCreate();
                var sql = new StringBuilder();
                var pars = new DataParameters();
                sql.AppendFormat("SELECT * FROM {0} ", Entity.RigheFabbisogni.TableName);
                sql.Append("WHERE CodFiglio = @CodFiglio AND ");
                sql.Append("Deposito = @Deposito AND ");
                sql.Append("TipoDocumento <> @TipoDocumento ");
                pars.Add(new DataParameter("@CodFiglio", DataType.String, rigaStruttureDistinteBaseCorrente.CodiceFiglio));
                pars.Add(new DataParameter("@Deposito", DataType.String, rigaStruttureDistinteBaseCorrente.DepositoProvenienza));
                pars.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.Nessuno));
                mRigheSelezionateAnalisiFabbisogni = db.ExecuteRead<List<RigaSelezioneAnalisiFabbisogni>>(sql.ToString(), pars);
                nonAncoraApprovvigionato = mRigheSelezionateAnalisiFabbisogni.Count > 0;
            }

            return !nonAncoraApprovvigionato;
        }

        /// <summary>
        /// The EsplodiElemento
        /// </summary>
        /// <param name="OrdNodePadre">The OrdNodePadre<see cref="string" /></param>
        /// <param name="qtaFabbisognoPadre">The qtaFabbisognoPadre<see
        /// cref="decimal" /></param>
        /// <param name="idFabbisogno">The idFabbisogno<see
        /// cref="int" /></param>
        /// <param name="dataInizioApprovvigionamentoPadre">The
        /// dataInizioApprovvigionamentoPadre<see
        /// cref="DateTime" /></param>
        private void EsplodiElemento(string OrdNodePadre, decimal qtaFabbisognoPadre, ref int idFabbisogno, DateTime dataInizioApprovvigionamentoPadre, List<RigaStruttureDistinteBaseAnalisiFabbisogni> righeStruttureDistinteBase, List<RigaDisponibileAnalisiFabbisogni> righeDisponibileAnalisiFabbisogni)
        {
            // Expands one node. The descendants of OrdNodePadre, as GetAllDescendant returns them
            // from the entity list and the local list, get their totals recomputed from the
            // parent's need before any of them is netted. For example, a parent need of 5 and
            // QuantitaUnitaria 2 give QuantitaTotale 10; the base quantity uses
            // QuantitaUnitariaBase in the same way.
            var righeStruttureDistinteBaseDiscendenti = AnalisiFabbisogniBaseEntity.GetAllDescendant(OrdNodePadre, OrdNodePadre + "0/", Entity.RigheStruttureDistinteBaseList, righeStruttureDistinteBase, new List<RigaStruttureDistinteBaseAnalisiFabbisogni>());
            righeStruttureDistinteBaseDiscendenti.ForEach(r => {
                r.QuantitaTotale = qtaFabbisognoPadre * r.QuantitaUnitaria;
                r.QuantitaTotaleBase = qtaFabbisognoPadre * r.QuantitaUnitariaBase;
                    });
            // Each descendant is netted with the parent's supply-start date. Only a Semilavorato
            // with a positive remaining need is expanded further, so a fully covered one stops the
            // recursion. idFabbisogno is passed by reference through every level, so the ids keep
            // increasing across the whole tree.
            foreach (var rigaStruttureDistinteBaseCorrente in righeStruttureDistinteBaseDiscendenti)
            {
                var fabbisognoPadreBase = Fabbisogno(rigaStruttureDistinteBaseCorrente, righeDisponibileAnalisiFabbisogni, dataInizioApprovvigionamentoPadre, ref idFabbisogno, righeStruttureDistinteBase);

                if (fabbisognoPadreBase > 0 && rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                {
                    EsplodiElemento(rigaStruttureDistinteBaseCorrente.OrdNode, fabbisognoPadreBase, ref idFabbisogno, rigaStruttureDistinteBaseCorrente.DataInizioApprovvigionamento, righeStruttureDistinteBase, righeDisponibileAnalisiFabbisogni);
                }
            }
        }

        /// <summary>
        /// The Fabbisogno
        /// </summary>
        /// <param name="rigaStruttureDistinteBaseCorrente">The
        /// rigaStruttureDistinteBaseCorrente<see
        /// cref="RigaStruttureDistinteBaseAnalisiFabbisogni" /></param>
        /// <param name="righeDisponibileDettagliAnalisiFabbisogni">The
        /// righeDisponibileDettagliAnalisiFabbisogni<see
        /// cref="List{RigaDisponibileAnalisiFabbisogni}" /></param>
        /// <param name="dataInizioApprovvigionamentoPadre">The
        /// dataInizioApprovvigionamentoPadre<see
        /// cref="DateTime" /></param>
        /// <param name="idFabbisogno">The idFabbisogno<see
        /// cref="int" /></param>
        /// <param name="righeStruttureDistinteBase">The
        /// righeStruttureDistinteBase<see
        /// cref="List{RigaStruttureDistinteBaseAnalisiFabbisogni}" /></param>
        /// <returns>The <see cref="decimal" /></returns>
        private decimal Fabbisogno(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, List<RigaDisponibileAnalisiFabbisogni> righeDisponibileDettagliAnalisiFabbisogni, DateTime dataInizioApprovvigionamentoPadre, ref int idFabbisogno, List<RigaStruttureDistinteBaseAnalisiFabbisogni> righeStruttureDistinteBase)
        {
            // Computes one structure row's net need in base units, writes its detail rows and then
            // its fabbisogni row, and returns the need after the reorder and lot rules; callers
            // use that value as the parent quantity for the next level. It also changes the shared
            // availability list while netting.
            var fabbisognoNettoBase = 0m;
            var nettificaBase = 0m;
            // artPrinc and deposito are passed on to RiempiParametri; fatt, the conversion factor
            // of the row's unit, is used only for the fictitious detail.
            var artPrinc = AlbeTorCommon.GetProdottiArticoli(AlbeTor, rigaStruttureDistinteBaseCorrente.CodiceFiglio);
            var deposito = AlbeTorCommon.GetDeposito(AlbeTor, rigaStruttureDistinteBaseCorrente.DepositoProvenienza);
            var fatt = CreateDataLayer<Pellarex.Magazzino.ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer").FattConvUnMis(rigaStruttureDistinteBaseCorrente.CodiceFiglio, rigaStruttureDistinteBaseCorrente.UnitaMisura);
            RigaDisponibileAnalisiFabbisogni rigaDisponibileDettagli = null;
            var righeDettagliDistintaBase = new List<RigaDettaglioMovimentazioneAnalisiFabbisogni>();
            decimal fabbisognoSottoscortaBase;
            // Level-0 rows tied to a document are netted through the details the user compiled for
            // that document row, possibly several with different lots or serials. Every other row
            // gets one synthetic detail carrying the article, the structure row's document ids and
            // its lot, serial and variant flags.
            if (rigaStruttureDistinteBaseCorrente.Livello == 0 && rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno)
            {
                // The match uses type, document and row only, so every detail in the shared list
                // for that document row takes part, whether it came from the document or from the
                // temp table.
                righeDettagliDistintaBase = mRigheSelezionateAnalisiFabbisogniDettagli.Where(a => a.TipoDocumento == rigaStruttureDistinteBaseCorrente.TipoImpegno && a.IdDocumento == rigaStruttureDistinteBaseCorrente.IdDocImpegno && a.IdRiga == rigaStruttureDistinteBaseCorrente.IdRigaImpegno).ToList();
            }
            else
            {
                var rigaDettagliDistintaBase = new RigaDettaglioMovimentazioneAnalisiFabbisogni();
                rigaDettagliDistintaBase.Articolo = rigaStruttureDistinteBaseCorrente.CodiceFiglio;

                // Only a level-0 row with TipoImpegno Nessuno skips copying QuantitaTotaleBase
                // into the synthetic detail. Every other synthetic detail asks for the full base
                // total, for example 10 for a component needing 10.
                if (!(rigaStruttureDistinteBaseCorrente.Livello == 0 && rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno))
                {
                    rigaDettagliDistintaBase.QtaDettaglio = rigaStruttureDistinteBaseCorrente.QuantitaTotaleBase;
                    rigaDettagliDistintaBase.QtaDettaglioBase = rigaStruttureDistinteBaseCorrente.QuantitaTotaleBase;
                }
                rigaDettagliDistintaBase.QtaGiacenza = 0;
                rigaDettagliDistintaBase.QtaGiacenzaBase = 0;
                rigaDettagliDistintaBase.FattoreConversione = 1;
                rigaDettagliDistintaBase.TipoDocumento = rigaStruttureDistinteBaseCorrente.TipoImpegno;
                rigaDettagliDistintaBase.IdDocumento = rigaStruttureDistinteBaseCorrente.IdDocImpegno;
                rigaDettagliDistintaBase.IdRiga = rigaStruttureDistinteBaseCorrente.IdRigaImpegno;
                rigaDettagliDistintaBase.NrDettaglio = 1;
                rigaDettagliDistintaBase.NrDettaglioMovimentazione = 1;
                rigaDettagliDistintaBase.GestitoLotti = rigaStruttureDistinteBaseCorrente.GestitoLotti;
                rigaDettagliDistintaBase.GestitoMatricole = rigaStruttureDistinteBaseCorrente.GestitoMatricole;
                rigaDettagliDistintaBase.GestitoVarianti = rigaStruttureDistinteBaseCorrente.GestitoVarianti;
                righeDettagliDistintaBase.Add(rigaDettagliDistintaBase);
            }
            // nrDettaglioMovimentazione numbers the detail rows being written and restarts at 1
            // whenever the article changes between consecutive details.
            var nrDettaglioMovimentazione = 1;
            var articolo = string.Empty;
            if (righeDettagliDistintaBase.Count > 0)
            {
                articolo = righeDettagliDistintaBase[0].Articolo;
            }

            foreach (var rigaDettagliDistintaBaseCorrente in righeDettagliDistintaBase)
            {
                // The running total before this detail is kept so the serial branch below can
                // isolate this detail's own share of the need.
                var fabbisognoNettoBasePrecedente = fabbisognoNettoBase;
                if (articolo != rigaDettagliDistintaBaseCorrente.Articolo)
                {
                    nrDettaglioMovimentazione = 1;
                    articolo = rigaDettagliDistintaBaseCorrente.Articolo;
                }
                // A detail is matched to a single availability row with the same lot, serial,
                // variants, attribute and commessa, unless it is a fictitious detail of an item
                // managed by details or variants. In that case every availability row of the
                // article and deposit is consumed in order.
                if (!(rigaDettagliDistintaBaseCorrente.GestitoDettagli || rigaDettagliDistintaBaseCorrente.GestitoVarianti) || !rigaDettagliDistintaBaseCorrente.IsDettaglioFittizio)
                {
                    // The deposit test works like this: when availability is computed on all
                    // deposits or on the selected ones, only the aggregated rows with a null
                    // Deposito match. Otherwise a blank DepositoProvenienza accepts any deposit,
                    // and a filled one matches only that deposit.
                    rigaDisponibileDettagli = righeDisponibileDettagliAnalisiFabbisogni.Where(a => a.Articolo == rigaDettagliDistintaBaseCorrente.Articolo && a.Deposito == (Entity.CalcolaDisponibilitaSuTuttiDepositi || Entity.CalcolaDisponibilitaSuDepositiSelezionati ? null : (string.IsNullOrWhiteSpace(rigaStruttureDistinteBaseCorrente.DepositoProvenienza) ? a.Deposito : rigaStruttureDistinteBaseCorrente.DepositoProvenienza)) && a.IdLotto == rigaDettagliDistintaBaseCorrente.IdLotto && a.IdMatricola == rigaDettagliDistintaBaseCorrente.IdMatricola && a.IdVariante1 == rigaDettagliDistintaBaseCorrente.IdVariante1 && a.IdVariante2 == rigaDettagliDistintaBaseCorrente.IdVariante2 && a.IdVariante3 == rigaDettagliDistintaBaseCorrente.IdVariante3 && a.IdVariante4 == rigaDettagliDistintaBaseCorrente.IdVariante4 && a.IdVariante5 == rigaDettagliDistintaBaseCorrente.IdVariante5 && (a.Attributo ?? "") == (rigaDettagliDistintaBaseCorrente.Attributo ?? "") && (a.Commessa ?? "") == (rigaDettagliDistintaBaseCorrente.Commessa ?? "") && (a.SottoCommessa ?? "") == (rigaDettagliDistintaBaseCorrente.SottoCommessa ?? "")).FirstOrDefault();
                    nettificaBase = Nettifica(rigaStruttureDistinteBaseCorrente, rigaDettagliDistintaBaseCorrente.QtaDettaglioBase, rigaDisponibileDettagli, rigaDettagliDistintaBaseCorrente);

                    // Each detail's remainder adds to fabbisognoNettoBase, the net need of the
                    // whole structure row; for example, two details leaving 2 and 3 give 5.
                    fabbisognoNettoBase += nettificaBase;
                }
                else
                {
                    var righeDisponibileDettagli = righeDisponibileDettagliAnalisiFabbisogni.Where(a => a.Articolo == rigaDettagliDistintaBaseCorrente.Articolo && a.Deposito == (Entity.CalcolaDisponibilitaSuTuttiDepositi || Entity.CalcolaDisponibilitaSuDepositiSelezionati ? null : (string.IsNullOrWhiteSpace(rigaStruttureDistinteBaseCorrente.DepositoProvenienza) ? a.Deposito : rigaStruttureDistinteBaseCorrente.DepositoProvenienza))).ToList();
                    // For serials each unit is netted on its own. QtaDettaglio 2.3 rounds up to
                    // three passes, each starting from a need of 1 and walking the availability
                    // rows until that unit is covered.
                    if (rigaDettagliDistintaBaseCorrente.GestitoMatricole)
                    {
                        for (int i = 1; i <= Math.Ceiling(rigaDettagliDistintaBaseCorrente.QtaDettaglio); i++)
                        {
                            nettificaBase = 1;
                            // lo faccio per evitare errori se non c'è alcuna riga
                            var criterioScarico = CriterioScarico.Disponibile;
                            if (righeDisponibileDettagli.Count > 0)
                            {
                                criterioScarico = righeDisponibileDettagli[0].CriterioScarico;
                            }
                            // The CriterioScarico of the first availability row sets the order for
                            // all rows, and rows with Disponibile 0 are skipped. With no rows at
                            // all, the Disponibile criterion applies and the unit stays uncovered.
                            var tempTable = righeDisponibileDettagli.Where(a => a.Disponibile != 0).OrderBy(OrdinamentoAnalisiFabbisogno(rigaStruttureDistinteBaseCorrente, righeDisponibileDettagli, criterioScarico));

                            foreach (var rigaDisponibileDettagliCorrente in tempTable)
                            {
                                nettificaBase = Nettifica(rigaStruttureDistinteBaseCorrente, nettificaBase, rigaDisponibileDettagliCorrente, rigaDettagliDistintaBaseCorrente);
                                // Nettifica returns 0 once the unit is covered, which ends the
                                // scan of the availability rows.
                                if (nettificaBase == 0)
                                {
                                    break;
                                }
                            }

                            // Each uncovered unit adds its leftover, at most 1, to the net need;
                            // three uncovered units add 3.
                            fabbisognoNettoBase += nettificaBase;
                        }
                    }
                    else
                    {
                        // Lots and variants net the whole base quantity across the ordered rows,
                        // stopping as soon as it reaches 0. For example, a need of 10 against rows
                        // of 4 and 3 leaves 3, which is added to the net need.
                        nettificaBase = rigaDettagliDistintaBaseCorrente.QtaDettaglioBase;
                        // lo faccio per evitare errori se non c'è alcuna riga
                        var criterioScarico = CriterioScarico.Disponibile;
                        if (righeDisponibileDettagli.Count > 0)
                        {
                            criterioScarico = righeDisponibileDettagli[0].CriterioScarico;
                        }

                        foreach (var rigaDisponibileDettagliCorrente in righeDisponibileDettagli.OrderBy(OrdinamentoAnalisiFabbisogno(rigaStruttureDistinteBaseCorrente, righeDisponibileDettagli, criterioScarico)))
                        {
                            nettificaBase = Nettifica(rigaStruttureDistinteBaseCorrente, nettificaBase, rigaDisponibileDettagliCorrente, rigaDettagliDistintaBaseCorrente);
                            if (nettificaBase == 0)
                            {
                                break;
                            }
                        }

                        fabbisognoNettoBase += nettificaBase;
                    }
                }

                // For ProdottoFinito rows, and for other rows not managed by serials, one detail
                // row is written for each netted detail, with the quantity still uncovered in
                // nettificaBase. With EscludiFabbisogniAZero set, a detail left at 0 is skipped.
                if (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito)
                {
                    if (nettificaBase > 0 || (nettificaBase <= 0 && !Entity.EscludiFabbisogniAZero))
                    {
                        RiempiFabbisogniDettagli(rigaStruttureDistinteBaseCorrente, rigaDettagliDistintaBaseCorrente, nettificaBase, nrDettaglioMovimentazione, ref idFabbisogno);
                        nrDettaglioMovimentazione++;
                    }
                }
                else
                {
                    if (!rigaDettagliDistintaBaseCorrente.GestitoMatricole)
                    {
                        if (nettificaBase > 0 || (nettificaBase <= 0 && !Entity.EscludiFabbisogniAZero))
                        {
                            RiempiFabbisogniDettagli(rigaStruttureDistinteBaseCorrente, rigaDettagliDistintaBaseCorrente, nettificaBase, nrDettaglioMovimentazione, ref idFabbisogno);
                            nrDettaglioMovimentazione++;
                        }
                    }
                    else
                    {
                        if (nettificaBase > 0 || (nettificaBase <= 0 && !Entity.EscludiFabbisogniAZero))
                        {
                            // Serial-managed details get one row of quantity 1 per unit of
                            // this detail's uncovered need. A value of 3 writes three
                            // rows with consecutive NrDettaglioMov. With no need, a single zero
                            // row is written.
                            var fabbisognoNettoDettaglioBase = fabbisognoNettoBase - fabbisognoNettoBasePrecedente;
                            if (fabbisognoNettoDettaglioBase > 0)
                            {
                                for (var j = 1; j <= fabbisognoNettoDettaglioBase; ++j)
                                {
                                    RiempiFabbisogniDettagli(rigaStruttureDistinteBaseCorrente, rigaDettagliDistintaBaseCorrente, 1, nrDettaglioMovimentazione, ref idFabbisogno);
                                    nrDettaglioMovimentazione++;
                                }
                            }
                            else
                            {
                                RiempiFabbisogniDettagli(rigaStruttureDistinteBaseCorrente, rigaDettagliDistintaBaseCorrente, 0m, nrDettaglioMovimentazione, ref idFabbisogno);
                                nrDettaglioMovimentazione++;
                            }
                        }
                    }
                }
            }

            // The following block applies to every row except a level-0 OrdineLavorazione row.
            // That row instead writes its fabbisogni row with the net need unchanged and a
            // disponibile of 0.
            if (rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.OrdineLavorazione || rigaStruttureDistinteBaseCorrente.Livello != 0)
            {
                // nuovoDisponibile rebuilds the quantity that was available before this row
                // consumed it. For example, stock 6 against a gross 10 nets to 4 with a residue of
                // 0, so 0 + 10 - 4 = 6. A level-0 row with no document reports the residue alone.
                var disponibileBasePostNettifica = CalcolaDisponibileResiduo(rigaStruttureDistinteBaseCorrente, righeDisponibileDettagliAnalisiFabbisogni);
                var nuovoDisponibile = 0m;
                if (rigaStruttureDistinteBaseCorrente.Livello != 0 || rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno)
                {
                    nuovoDisponibile = disponibileBasePostNettifica + rigaStruttureDistinteBaseCorrente.QuantitaTotaleBase - fabbisognoNettoBase;
                }
                else
                {
                    nuovoDisponibile = disponibileBasePostNettifica;
                }
                // tengo conto di eventuali politiche di sottoscorta
                fabbisognoSottoscortaBase = ApplicaPoliticaSottoscorta(fabbisognoNettoBase, disponibileBasePostNettifica, rigaStruttureDistinteBaseCorrente);

                // Any positive need is rounded by ApplicaLottoRiordino, and the part above the
                // pure net need is booked as a fictitious detail and added to availability, so
                // later rows of the same article can consume it. For example, a net 4 raised to 9
                // and rounded to 12 books 8. The difference can also be zero or negative, in which
                // case no detail is written, but AggiornaDisponibile still adds it.
                if (fabbisognoSottoscortaBase > 0)
                {
                    // tengo conto dell'eventuale lotto riordino
                    fabbisognoSottoscortaBase = ApplicaLottoRiordino(fabbisognoSottoscortaBase, rigaStruttureDistinteBaseCorrente);

                    var differenza = fabbisognoSottoscortaBase - fabbisognoNettoBase;
                    if (differenza > 0)
                    {
                        // The fictitious detail's quantity in the row's unit is derived with fatt,
                        // the conversion factor read at the top of this method.
                        RiempiFabbisogniDettaglioFittizio(rigaStruttureDistinteBaseCorrente, differenza, fatt, ref idFabbisogno);
                    }
                    AggiornaDisponibile(rigaStruttureDistinteBaseCorrente, righeDisponibileDettagliAnalisiFabbisogni, differenza);
                }

                // The fabbisogni row is written with the final need unless that need is zero or
                // less and EscludiFabbisogniAZero is set. Writing the row is what advances
                // idFabbisogno.
                if (fabbisognoSottoscortaBase > 0 || (fabbisognoSottoscortaBase <= 0 && !Entity.EscludiFabbisogniAZero))
                {
                    RiempiFabbisogni(rigaStruttureDistinteBaseCorrente, fabbisognoSottoscortaBase, nuovoDisponibile, artPrinc, deposito, dataInizioApprovvigionamentoPadre, ref idFabbisogno);
                }
            }
            else
            {

                fabbisognoSottoscortaBase = fabbisognoNettoBase;
                RiempiFabbisogni(rigaStruttureDistinteBaseCorrente, fabbisognoSottoscortaBase, 0.0m, artPrinc, deposito, dataInizioApprovvigionamentoPadre, ref idFabbisogno);
            }
            // Returns the need after the reorder and lot rules, not the pure net; EsplodiElemento
            // multiplies the children's unit quantities by this value.
            return fabbisognoSottoscortaBase;
        }

        /// <summary>
        /// The AggiornaDisponibile
        /// </summary>
        /// <param name="rigaStruttureDistinteBaseCorrente">The
        /// rigaStruttureDistinteBaseCorrente<see
        /// cref="RigaStruttureDistinteBaseAnalisiFabbisogni" /></param>
        /// <param name="righeDisponibileDettagliAnalisiFabbisogni">The
        /// righeDisponibileDettagliAnalisiFabbisogni<see
        /// cref="List{RigaDisponibileAnalisiFabbisogni}" /></param>
        /// <param name="differenza">The differenza<see cref="decimal" /></param>
        private void AggiornaDisponibile(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, List<RigaDisponibileAnalisiFabbisogni> righeDisponibileDettagliAnalisiFabbisogni, decimal differenza)
        {
            // Adds a quantity to the plain availability row of the article, the one with no lot,
            // serial, location, variant, attribute or commessa, choosing the deposit by the same
            // rule as Fabbisogno. For example, a difference of 5 under PresuntoDisponibile raises
            // both PresuntoDisponibile and Disponibile by 5.
            var rigaDisponibileDettagli = righeDisponibileDettagliAnalisiFabbisogni.Where(a => a.Articolo == rigaStruttureDistinteBaseCorrente.CodiceFiglio && a.Deposito == (Entity.CalcolaDisponibilitaSuTuttiDepositi || Entity.CalcolaDisponibilitaSuDepositiSelezionati ? null : (string.IsNullOrWhiteSpace(rigaStruttureDistinteBaseCorrente.DepositoProvenienza) ? a.Deposito : rigaStruttureDistinteBaseCorrente.DepositoProvenienza)) && a.IdLotto == 0 && a.IdMatricola == 0 && a.IdCoordinataX == 0 && a.IdCoordinataY == 0 && a.IdCoordinataZ == 0 && a.IdCoordinataW == 0 && a.IdVariante1 == 0 && a.IdVariante2 == 0 && a.IdVariante3 == 0 && a.IdVariante4 == 0 && a.IdVariante5 == 0 && (a.Attributo ?? "") == "" && (a.Commessa ?? "") == "" && (a.SottoCommessa ?? "") == "").FirstOrDefault();
            if (rigaDisponibileDettagli != null)
            {

                // Each TipoNettifica predicate requires a commitment document, so for a row with
                // TipoImpegno Nessuno none of the four blocks changes anything.
                if (TipoNettificaNessuna(rigaStruttureDistinteBaseCorrente))
                {
                    rigaDisponibileDettagli.QuantitaApprovvigionata += differenza;
                    rigaDisponibileDettagli.Disponibile += differenza;
                }

                if (TipoNettificaDisponibile(rigaStruttureDistinteBaseCorrente))
                {
                    rigaDisponibileDettagli.Disponibile += differenza;
                }

                if (TipoNettificaPresuntoDisponibile(rigaStruttureDistinteBaseCorrente))
                {
                    rigaDisponibileDettagli.PresuntoDisponibile += differenza;
                    rigaDisponibileDettagli.Disponibile += differenza;
                }

                if (TipoNettificaVendibile(rigaStruttureDistinteBaseCorrente))
                {
                    rigaDisponibileDettagli.Vendibile += differenza;
                    rigaDisponibileDettagli.Disponibile += differenza;
                }
            }
            else
            {
                // When there is no plain row, a new one is created and appended to the shared
                // list, with a null deposit when availability is aggregated, so the next call for
                // the same article finds it.
                rigaDisponibileDettagli = new RigaDisponibileAnalisiFabbisogni();
                rigaDisponibileDettagli.Articolo = rigaStruttureDistinteBaseCorrente.CodiceFiglio;
                rigaDisponibileDettagli.Deposito = Entity.CalcolaDisponibilitaSuTuttiDepositi || Entity.CalcolaDisponibilitaSuDepositiSelezionati ? null : rigaStruttureDistinteBaseCorrente.DepositoProvenienza;

                if (TipoNettificaNessuna(rigaStruttureDistinteBaseCorrente))
                {
                    rigaDisponibileDettagli.QuantitaApprovvigionata += differenza;
                    rigaDisponibileDettagli.Disponibile += differenza;
                }

                if (TipoNettificaDisponibile(rigaStruttureDistinteBaseCorrente))
                {
                    rigaDisponibileDettagli.Disponibile += differenza;
                }

                if (TipoNettificaPresuntoDisponibile(rigaStruttureDistinteBaseCorrente))
                {
                    rigaDisponibileDettagli.PresuntoDisponibile += differenza;
                    rigaDisponibileDettagli.Disponibile += differenza;
                }

                if (TipoNettificaVendibile(rigaStruttureDistinteBaseCorrente))
                {
                    rigaDisponibileDettagli.Vendibile += differenza;
                    rigaDisponibileDettagli.Disponibile += differenza;
                }
                righeDisponibileDettagliAnalisiFabbisogni.Add(rigaDisponibileDettagli);
            }
        }

        /// <summary>
        /// The OrdinamentoAnalisiFabbisogno
        /// </summary>
        /// <param name="rigaStruttureDistinteBaseCorrente">The
        /// rigaStruttureDistinteBaseCorrente<see
        /// cref="RigaStruttureDistinteBaseAnalisiFabbisogni" /></param>
        /// <param name="righeDisponibileDettagli">The
        /// righeDisponibileDettagli<see
        /// cref="List{RigaDisponibileAnalisiFabbisogni}" /></param>
        /// <param name="criterioScarico">The criterioScarico<see
        /// cref="CriterioScarico" /></param>
        /// <returns>The <see
        /// cref="Func{RigaDisponibileAnalisiFabbisogni, IFormattable}" /></returns>
        private Func<RigaDisponibileAnalisiFabbisogni, IFormattable> OrdinamentoAnalisiFabbisogno(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, List<RigaDisponibileAnalisiFabbisogni> righeDisponibileDettagli, CriterioScarico criterioScarico)
        {
            // Returns the sort key used to consume availability rows, and OrderBy sorts ascending.
            // FIFO sorts by load date and LIFO by expiry date, with rows that have no date placed
            // last through DateTime.MaxValue. Otherwise rows are sorted by the quantity column the
            // active netting type consumes, smallest first.
            switch (criterioScarico)
            {
                case CriterioScarico.FIFO:
                    return (a) => DBHelper.IsNullDate(a.DataCarico) ? DateTime.MaxValue : a.DataCarico;

                case CriterioScarico.LIFO:
                    return (a) => DBHelper.IsNullDate(a.DataScadenza) ? DateTime.MaxValue : a.DataScadenza;

                default:
                    // These checks mirror those in Nettifica, so rows are ordered by the same
                    // column that will be netted. When none matches, Disponibile is used.
                    if (TipoNettificaNessuna(rigaStruttureDistinteBaseCorrente) && Entity.ApprovvigionamentoScorte)
                    {
                        return (a) => a.Disponibile;
                    }

                    if (TipoNettificaDisponibile(rigaStruttureDistinteBaseCorrente) || (Entity.ApprovvigionamentoScorte && Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.DisponibileReale && rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno))
                    {
                        return (a) => a.Disponibile;
                    }

                    if (TipoNettificaPresuntoDisponibile(rigaStruttureDistinteBaseCorrente) || (Entity.ApprovvigionamentoScorte && Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.PresuntoDisponibile && rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno))
                    {
                        return (a) => a.PresuntoDisponibile;
                    }

                    if (TipoNettificaVendibile(rigaStruttureDistinteBaseCorrente) || (Entity.ApprovvigionamentoScorte && Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.Vendibile && rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno))
                    {
                        return (a) => a.Vendibile;
                    }

                    return (a) => a.Disponibile;
            }
        }

        /// <summary>
        /// The Nettifica
        /// </summary>
        /// <param name="rigaStruttureDistinteBaseCorrente">The
        /// rigaStruttureDistinteBaseCorrente<see
        /// cref="RigaStruttureDistinteBaseAnalisiFabbisogni" /></param>
        /// <param name="qtaDettaglioBase">The qtaDettaglioBase<see
        /// cref="decimal" /></param>
        /// <param name="rigaDisponbileDettagli">The
        /// rigaDisponbileDettagli<see
        /// cref="RigaDisponibileAnalisiFabbisogni" /></param>
        /// <param name="rigaDettagliDistintaBaseCorrente">The
        /// rigaDettagliDistintaBaseCorrente<see
        /// cref="RigaDettaglioMovimentazioneAnalisiFabbisogni" /></param>
        /// <returns>The <see cref="decimal" /></returns>
        private decimal Nettifica(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, decimal qtaDettaglioBase, RigaDisponibileAnalisiFabbisogni rigaDisponbileDettagli, RigaDettaglioMovimentazioneAnalisiFabbisogni rigaDettagliDistintaBaseCorrente)
        {

            // Returns the need still uncovered after netting qtaDettaglioBase against one
            // availability row; a zero request returns 0 without touching availability. A later
            // matching branch overwrites an earlier result. When none matches, for example for a
            // row with no document while ApprovvigionamentoScorte is off, the request is returned
            // unchanged.
            var fabbisognoNettoBase = qtaDettaglioBase;
            if (fabbisognoNettoBase != 0)
            {
                if (TipoNettificaNessuna(rigaStruttureDistinteBaseCorrente))
                {
                    // NessunaNettifica still consumes quantities supplied earlier in this run
                    // (QuantitaApprovvigionata) when ApprovvigionamentoScorte is on or
                    // CheckNessunaNettificaMRP allows it, which in this class it always does.
                    if (Entity.ApprovvigionamentoScorte || CheckNessunaNettificaMRP(rigaStruttureDistinteBaseCorrente))
                        fabbisognoNettoBase = NettificaNessuna(qtaDettaglioBase, rigaDisponbileDettagli, rigaDettagliDistintaBaseCorrente, rigaStruttureDistinteBaseCorrente);
                }

                // Rows tied to a document follow the setting for their TipoFiglio. Rows with no
                // document follow TipoNettificaApprovvigionamentoScorte, and only when
                // ApprovvigionamentoScorte is on.
                if (TipoNettificaDisponibile(rigaStruttureDistinteBaseCorrente) || (Entity.ApprovvigionamentoScorte && Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.DisponibileReale && rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno))
                {
                    fabbisognoNettoBase = NettificaDisponibile(qtaDettaglioBase, rigaDisponbileDettagli, rigaDettagliDistintaBaseCorrente, rigaStruttureDistinteBaseCorrente);
                }

                if (TipoNettificaPresuntoDisponibile(rigaStruttureDistinteBaseCorrente) || (Entity.ApprovvigionamentoScorte && Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.PresuntoDisponibile && rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno))
                {
                    fabbisognoNettoBase = NettificaPresunto(qtaDettaglioBase, rigaDisponbileDettagli, rigaDettagliDistintaBaseCorrente, rigaStruttureDistinteBaseCorrente);
                }

                if (TipoNettificaVendibile(rigaStruttureDistinteBaseCorrente) || (Entity.ApprovvigionamentoScorte && Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.Vendibile && rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno))
                {
                    fabbisognoNettoBase = NettificaVendibile(qtaDettaglioBase, rigaDisponbileDettagli, rigaDettagliDistintaBaseCorrente, rigaStruttureDistinteBaseCorrente);
                }
            }

            return fabbisognoNettoBase;
        }

        /// <summary>
        /// Hook that derived engines can override to stop netting supplied quantities under
        /// NessunaNettifica; this class always allows it.
        /// </summary>
        protected virtual bool CheckNessunaNettificaMRP(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            return true;
        }

        /// <summary>
        /// True when the setting for this TipoFiglio is NessunaNettifica and the row has a
        /// commitment document, so rows with TipoImpegno Nessuno never match, whatever the setting.
        /// The next three predicates follow the same pattern for the other netting types.
        /// </summary>
        private bool TipoNettificaNessuna(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            return (((rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito && Entity.TipoNettificaProdottiFiniti == TipoNettifica.NessunaNettifica) || (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato && Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica) || (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima && Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica)) && rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno);
        }

        private bool TipoNettificaDisponibile(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            return (((rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito && Entity.TipoNettificaProdottiFiniti == TipoNettifica.DisponibileReale) || (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato && Entity.TipoNettificaSemilavorati == TipoNettifica.DisponibileReale) || (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima && Entity.TipoNettificaMateriePrime == TipoNettifica.DisponibileReale)) && rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno);
        }

        private bool TipoNettificaPresuntoDisponibile(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            return (((rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito && Entity.TipoNettificaProdottiFiniti == TipoNettifica.PresuntoDisponibile) || (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato && Entity.TipoNettificaSemilavorati == TipoNettifica.PresuntoDisponibile) || (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima && Entity.TipoNettificaMateriePrime == TipoNettifica.PresuntoDisponibile)) && rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno);
        }

        private bool TipoNettificaVendibile(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            return (((rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito && Entity.TipoNettificaProdottiFiniti == TipoNettifica.Vendibile) || (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato && Entity.TipoNettificaSemilavorati == TipoNettifica.Vendibile) || (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima && Entity.TipoNettificaMateriePrime == TipoNettifica.Vendibile)) && rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno);
        }

        /// <summary>
        /// The NettificaNessuna
        /// </summary>
        /// <param name="qtaDettaglioBase">The qtaDettaglioBase<see
        /// cref="decimal" /></param>
        /// <param name="rigaDisponibileDettagli">The
        /// rigaDisponibileDettagli<see
        /// cref="RigaDisponibileAnalisiFabbisogni" /></param>
        /// <returns>The <see cref="decimal" /></returns>
        protected decimal NettificaNessuna(decimal qtaDettaglioBase, RigaDisponibileAnalisiFabbisogni rigaDisponibileDettagli, RigaDettaglioMovimentazioneAnalisiFabbisogni rigaDettagliDistintaBaseCorrente, RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            // Nets against QuantitaApprovvigionata, the quantity supplied earlier in this run, and
            // leaves Disponibile equal to what remains of it. A level-0 OrdineLavorazione row is
            // never netted. For example, a need of 10 with 4 supplied returns 6 and leaves 0, and
            // a need of 3 with 4 supplied returns 0 and leaves 1.
            decimal result;
            if (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.OrdineLavorazione && rigaStruttureDistinteBaseCorrente.Livello == 0)
            {
                result = qtaDettaglioBase;
            }
            else
            {
                // A null availability row counts as nothing supplied, so the whole need comes
                // back.
                var disponibileApprovvigionato = rigaDisponibileDettagli?.QuantitaApprovvigionata ?? 0m;
                if (disponibileApprovvigionato >= qtaDettaglioBase)
                {
                    result = 0.0m;
                    disponibileApprovvigionato = disponibileApprovvigionato - qtaDettaglioBase < 0m ? 0m : disponibileApprovvigionato - qtaDettaglioBase;
                    // RiempiDettagliUtilizzatiInNettifica receives the quantity actually consumed:
                    // the full need here, or the whole available amount in the branch below. It is
                    // not called when nothing was available.
                    RiempiDettagliUtilizzatiInNettifica(rigaDettagliDistintaBaseCorrente, rigaDisponibileDettagli, rigaStruttureDistinteBaseCorrente, qtaDettaglioBase);
                }
                else
                {
                    result = qtaDettaglioBase - disponibileApprovvigionato;
                    if (disponibileApprovvigionato > 0)
                    {
                        RiempiDettagliUtilizzatiInNettifica(rigaDettagliDistintaBaseCorrente, rigaDisponibileDettagli, rigaStruttureDistinteBaseCorrente, disponibileApprovvigionato);
                    }
                    disponibileApprovvigionato = 0.0m;
                }
                // The remainder is written back only when a row was found. That is how consumption
                // is shared through the list, and why later structure rows of the same article see
                // less.
                if (rigaDisponibileDettagli != null)
                {
                    rigaDisponibileDettagli.QuantitaApprovvigionata = disponibileApprovvigionato;
                    rigaDisponibileDettagli.Disponibile = disponibileApprovvigionato;
                }
            }
            return result;
        }

        /// <summary>
        /// The NettificaDisponibile
        /// </summary>
        /// <param name="qtaDettaglioBase">The qtaDettaglioBase<see
        /// cref="decimal" /></param>
        /// <param name="rigaDisponibileDettagli">The
        /// rigaDisponibileDettagli<see
        /// cref="RigaDisponibileAnalisiFabbisogni" /></param>
        /// <returns>The <see cref="decimal" /></returns>
        protected decimal NettificaDisponibile(decimal qtaDettaglioBase, RigaDisponibileAnalisiFabbisogni rigaDisponibileDettagli, RigaDettaglioMovimentazioneAnalisiFabbisogni rigaDettagliDistintaBaseCorrente, RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            decimal result;
            if (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.OrdineLavorazione && rigaStruttureDistinteBaseCorrente.Livello == 0)
            {
                result = qtaDettaglioBase;
            }
            else
            {

                // The available quantity is Disponibile plus any released commitments, which
                // CalcolaQuantitaReintegroImpegni adds only once per availability row. A missing
                // row counts as 0, so the whole need is returned. Only Disponibile is written
                // back.
                var disponibile = rigaDisponibileDettagli != null ? rigaDisponibileDettagli.Disponibile + CalcolaQuantitaReintegroImpegni(rigaDisponibileDettagli) : 0m;
                if (disponibile >= qtaDettaglioBase)
                {
                    result = 0.0m;
                    disponibile = disponibile - qtaDettaglioBase < 0m ? 0m : disponibile - qtaDettaglioBase;
                    RiempiDettagliUtilizzatiInNettifica(rigaDettagliDistintaBaseCorrente, rigaDisponibileDettagli, rigaStruttureDistinteBaseCorrente, qtaDettaglioBase);
                }
                else
                {
                    result = qtaDettaglioBase - disponibile;
                    if (disponibile > 0)
                    {
                        RiempiDettagliUtilizzatiInNettifica(rigaDettagliDistintaBaseCorrente, rigaDisponibileDettagli, rigaStruttureDistinteBaseCorrente, disponibile);
                    }
                    disponibile = 0.0m;
                }
                if (rigaDisponibileDettagli != null)
                {
                    rigaDisponibileDettagli.Disponibile = disponibile;
                }
            }
            return result;
        }

        /// <summary>
        /// The NettificaPresunto
        /// </summary>
        /// <param name="qtaDettaglioBase">The qtaDettaglioBase<see
        /// cref="decimal" /></param>
        /// <param name="rigaDisponibileDettagli">The
        /// rigaDisponibileDettagli<see
        /// cref="RigaDisponibileAnalisiFabbisogni" /></param>
        /// <returns>The <see cref="decimal" /></returns>
        protected decimal NettificaPresunto(decimal qtaDettaglioBase, RigaDisponibileAnalisiFabbisogni rigaDisponibileDettagli, RigaDettaglioMovimentazioneAnalisiFabbisogni rigaDettagliDistintaBaseCorrente, RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            decimal result;
            if (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.OrdineLavorazione && rigaStruttureDistinteBaseCorrente.Livello == 0)
            {
                result = qtaDettaglioBase;
            }
            else
            {
                // Follows the same steps on PresuntoDisponibile. The remainder is written to both
                // PresuntoDisponibile and Disponibile, so the two fields are equal after any
                // netting.
                var presuntoDisponibile = rigaDisponibileDettagli != null ? rigaDisponibileDettagli.PresuntoDisponibile + CalcolaQuantitaReintegroImpegni(rigaDisponibileDettagli) : 0m;
                if (presuntoDisponibile >= qtaDettaglioBase)
                {
                    result = 0.0m;
                    presuntoDisponibile = presuntoDisponibile - qtaDettaglioBase < 0m ? 0m : presuntoDisponibile - qtaDettaglioBase;
                    RiempiDettagliUtilizzatiInNettifica(rigaDettagliDistintaBaseCorrente, rigaDisponibileDettagli, rigaStruttureDistinteBaseCorrente, qtaDettaglioBase);
                }
                else
                {
                    result = qtaDettaglioBase - presuntoDisponibile;
                    if (presuntoDisponibile > 0)
                    {
                        RiempiDettagliUtilizzatiInNettifica(rigaDettagliDistintaBaseCorrente, rigaDisponibileDettagli, rigaStruttureDistinteBaseCorrente, presuntoDisponibile);
                    }
                    presuntoDisponibile = 0.0m;
                }
                if (rigaDisponibileDettagli != null)
                {
                    rigaDisponibileDettagli.PresuntoDisponibile = presuntoDisponibile;
                    rigaDisponibileDettagli.Disponibile = presuntoDisponibile;
                }
            }
            return result;
        }

        /// <summary>
        /// The NettificaVendibile
        /// </summary>
        /// <param name="qtaDettaglioBase">The qtaDettaglioBase<see
        /// cref="decimal" /></param>
        /// <param name="rigaDisponibileDettagli">The
        /// rigaDisponibileDettagli<see
        /// cref="RigaDisponibileAnalisiFabbisogni" /></param>
        /// <returns>The <see cref="decimal" /></returns>
        protected decimal NettificaVendibile(decimal qtaDettaglioBase, RigaDisponibileAnalisiFabbisogni rigaDisponibileDettagli, RigaDettaglioMovimentazioneAnalisiFabbisogni rigaDettagliDistintaBaseCorrente, RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            decimal result;
            if (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.OrdineLavorazione && rigaStruttureDistinteBaseCorrente.Livello == 0)
            {
                result = qtaDettaglioBase;
            }
            else
            {
                // Follows the same steps on Vendibile, writing the remainder to both Vendibile and
                // Disponibile. For example, Vendibile 5 plus 2 released against a need of 9
                // returns 2 and leaves both fields at 0.
                var vendibile = rigaDisponibileDettagli != null ? rigaDisponibileDettagli.Vendibile + CalcolaQuantitaReintegroImpegni(rigaDisponibileDettagli) : 0m;
                if (vendibile >= qtaDettaglioBase)
                {
                    result = 0.0m;
                    vendibile = vendibile - qtaDettaglioBase < 0m ? 0m : vendibile - qtaDettaglioBase;
                    RiempiDettagliUtilizzatiInNettifica(rigaDettagliDistintaBaseCorrente, rigaDisponibileDettagli, rigaStruttureDistinteBaseCorrente, qtaDettaglioBase);
                }
                else
                {
                    result = qtaDettaglioBase - vendibile;
                    if (vendibile > 0)
                    {
                        RiempiDettagliUtilizzatiInNettifica(rigaDettagliDistintaBaseCorrente, rigaDisponibileDettagli, rigaStruttureDistinteBaseCorrente, vendibile);
                    }
                    vendibile = 0.0m;
                }
                if (rigaDisponibileDettagli != null)
                {
                    rigaDisponibileDettagli.Vendibile = vendibile;
                    rigaDisponibileDettagli.Disponibile = vendibile;
                }
            }
            return result;
        }

        /// <summary>
        /// The ApplicaPoliticaSottoscorta
        /// </summary>
        /// <param name="fabbisognoBase">The fabbisognoBase<see
        /// cref="decimal" /></param>
        /// <param name="disponibile">The disponibile<see
        /// cref="decimal" /></param>
        /// <param name="rigaPadre">The rigaPadre<see
        /// cref="RigaStruttureDistinteBaseAnalisiFabbisogni" /></param>
        /// <returns>The <see cref="decimal" /></returns>
        private decimal ApplicaPoliticaSottoscorta(decimal fabbisognoBase, decimal disponibile, RigaStruttureDistinteBaseAnalisiFabbisogni rigaPadre)
        {
            // Raises the need when the option for this TipoFiglio is on and the post-netting
            // residue minus the need would fall below ScortaMinima. With a need of 4, residue 0,
            // ScortaMinima 5 and ScortaMassima 20, ApprovvigionaDifferenza gives 9 and
            // ApprovvigionaScortaMassima gives 24. ApprovvigionaSempreScortaMassima with
            // LottoRiordino 7 rounds 24 up to 28. Any other criterion leaves the need unchanged.
            var fabbisognoSottoscorta = fabbisognoBase;
            if (((rigaPadre.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito && Entity.ConsideraSottoscortaNelFabbisognoPF) ||
                    (rigaPadre.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato && Entity.ConsideraSottoscortaNelFabbisognoSL) ||
                    (rigaPadre.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima && Entity.ConsideraSottoscortaNelFabbisognoMP)) &&
                (disponibile - fabbisognoBase) < rigaPadre.ScortaMinima)
            {
                switch (rigaPadre.CriterioApprovigionamento)
                {
                    case TipoApprovvigionamentoSottoscorta.ApprovvigionaSempreScortaMassima:
                        // A LottoRiordino of 0 is treated as 1, which turns the rounding into a
                        // plain ceiling.
                        var lottoRif = rigaPadre.LottoRiordino != 0 ? rigaPadre.LottoRiordino : 1;
                        fabbisognoSottoscorta = Math.Ceiling((fabbisognoBase + (rigaPadre.ScortaMassima - disponibile)) / lottoRif) * lottoRif;
                        break;

                    case TipoApprovvigionamentoSottoscorta.ApprovvigionaDifferenza:
                        fabbisognoSottoscorta = fabbisognoBase + (rigaPadre.ScortaMinima - disponibile);
                        break;

                    case TipoApprovvigionamentoSottoscorta.ApprovvigionaScortaMassima:
                        fabbisognoSottoscorta = fabbisognoBase + (rigaPadre.ScortaMassima - disponibile);
                        break;
                }
            }

            return fabbisognoSottoscorta;
        }

        /// <summary>
        /// Rounds the need up to a multiple of the standard lot for the row's provenance when the
        /// TipoFabbisogno for that provenance is CalcoloLottoStandard. For example, 9 with a lot of
        /// 4 becomes 12, and a lot of 0 counts as 1. When ForzaFabbisognoPuroArticolo is set, or
        /// for any other provenance, the need is returned unchanged.
        /// </summary>
        protected virtual decimal ApplicaLottoRiordino(decimal fabbisognoNetto, RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            var fabbisognoSottoscorta = fabbisognoNetto;
            var lottoRif = 0m;
            if (!Entity.ForzaFabbisognoPuroArticolo)
            {
                switch (rigaStruttureDistinteBaseCorrente.Provenienza)
                {
                    case TipoProvenienza.ProduzioneInterna:
                        if (rigaStruttureDistinteBaseCorrente.TipoFabbisongoProduzione == TipoFabbisogno.CalcoloLottoStandard)
                        {
                            lottoRif = rigaStruttureDistinteBaseCorrente.QtaLottoStandardProduzione != 0 ? rigaStruttureDistinteBaseCorrente.QtaLottoStandardProduzione : 1;
                            fabbisognoSottoscorta = Math.Ceiling(fabbisognoSottoscorta / lottoRif) * lottoRif;
                        }
                        break;

                    case TipoProvenienza.Fornitore:
                        if (rigaStruttureDistinteBaseCorrente.TipoFabbisongoAcquisti == TipoFabbisogno.CalcoloLottoStandard)
                        {
                            lottoRif = rigaStruttureDistinteBaseCorrente.QtaLottoStandardAcquisto != 0 ? rigaStruttureDistinteBaseCorrente.QtaLottoStandardAcquisto : 1;
                            fabbisognoSottoscorta = Math.Ceiling(fabbisognoSottoscorta / lottoRif) * lottoRif;
                        }
                        break;

                    case TipoProvenienza.ProdottoDaTerzista:
                        if (rigaStruttureDistinteBaseCorrente.TipoFabbisongoTerzisti == TipoFabbisogno.CalcoloLottoStandard)
                        {
                            lottoRif = rigaStruttureDistinteBaseCorrente.QtaLottoStandardTerzisti != 0 ? rigaStruttureDistinteBaseCorrente.QtaLottoStandardTerzisti : 1;
                            fabbisognoSottoscorta = Math.Ceiling(fabbisognoSottoscorta / lottoRif) * lottoRif;
                        }
                        break;
                }
            }
            return fabbisognoSottoscorta;
        }

        /// <summary>
        /// Adds extra available quantity for aggregated availability. When availability is computed
        /// on all or on the selected deposits, ImpegnatoPressoProduzione and
        /// ImpegnatoPressoTerzista are added according to their settings. Each is set to zero on
        /// the row once taken, so it counts only at the first netting: 2 and 3 give 5 the first
        /// time and 0 afterwards. With availability per deposit the result is 0.
        /// </summary>
        protected virtual decimal CalcolaQuantitaReintegroImpegni(RigaDisponibileAnalisiFabbisogni rigaDisponibileDettagli)
        {
            var quantitaReintegro = 0m;
            if (Entity.CalcolaDisponibilitaSuTuttiDepositi || Entity.CalcolaDisponibilitaSuDepositiSelezionati)
            {
                if (Entity.ConsideraDisponibileImpegnatoPressoProduzione)
                {
                    quantitaReintegro += rigaDisponibileDettagli.ImpegnatoPressoProduzione;
                    rigaDisponibileDettagli.ImpegnatoPressoProduzione = 0m;
                }
                if (Entity.ConsideraDisponibileImpegnatoPressoTerzista)
                {
                    quantitaReintegro += rigaDisponibileDettagli.ImpegnatoPressoTerzista;
                    rigaDisponibileDettagli.ImpegnatoPressoTerzista = 0m;
                }
            }
            return quantitaReintegro;
        }

        /// <summary>
        /// The RiempiFabbisogni
        /// </summary>
        /// <param name="rigaStruttureDistinteBaseCorrente">The
        /// rigaStruttureDistinteBaseCorrente<see
        /// cref="RigaStruttureDistinteBaseAnalisiFabbisogni" /></param>
        /// <param name="fabbisognoNettoBase">The fabbisognoNettoBase<see
        /// cref="decimal" /></param>
        /// <param name="disponibilePrecedente">The
        /// disponibilePrecedente<see cref="decimal" /></param>
        /// <param name="articolo">The articolo<see
        /// cref="ProdottiArticoli" /></param>
        /// <param name="deposito">The deposito<see cref="Deposito" /></param>
        /// <param name="dataInizioApprovvigionamentoPadre">The
        /// dataInizioApprovvigionamentoPadre<see
        /// cref="DateTime" /></param>
        /// <param name="idFabbisogno">The idFabbisogno<see
        /// cref="int" /></param>
        private void RiempiFabbisogni(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, decimal fabbisognoNettoBase, decimal disponibilePrecedente, ProdottiArticoli articolo, Deposito deposito, DateTime dataInizioApprovvigionamentoPadre, ref int idFabbisogno)
        {
            // Inserts one fabbisogni row whose columns are the parameter names built by
            // RiempiParametri, links the operations below it, and only then advances idFabbisogno.
            // The detail rows written earlier under the same id therefore belong to this row.
            var sql = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var pars = new DataParameters();
            // RiempiParametri fills pars first, and CreaQueryFabbisogni derives both the column
            // list and the value list from it, so the two lists share one order.
            RiempiParametri(rigaStruttureDistinteBaseCorrente, fabbisognoNettoBase, disponibilePrecedente, articolo, deposito, idFabbisogno, pars);
            CreaQueryFabbisogni(pars, sql);
            db.ExecuteCommand(sql.ToString(), pars);
            // The operations are linked after the insert because the UPDATE joins on the row just
            // written, and before idFabbisogno moves on to the next value.
            AggiornaTempTableFabbisogniLavorazioni(idFabbisogno);
            idFabbisogno++;
        }

        /// <summary>
        /// Stamps IdFabbisogno on the operations whose real parent is the row just inserted: the
        /// same NrDistinta, a CodPadreReale equal to its CodFiglio, the same revision and key, and
        /// a Livello one greater. For example, a fabbisogni row at Livello 1 tags operations at
        /// Livello 2.
        /// </summary>
        private void AggiornaTempTableFabbisogniLavorazioni(int idFabbisogno)
        {
            var db = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            var par = new DataParameter("IdFabbisogno", DataType.Int, idFabbisogno);
            sql.Append("UPDATE L ");
            sql.Append("SET L.IdFabbisogno = @IdFabbisogno ");
            sql.AppendFormat("FROM {0} F ", Entity.RigheFabbisogni.TableName);
            sql.AppendFormat("INNER JOIN {0} L ", Entity.RigheLavorazioni.TableName);
            sql.Append("ON F.NrDistinta = L.NrDistinta ");
            sql.Append("AND F.CodFiglio = L.CodPadreReale ");
            sql.Append("AND F.IdRevisioneSL = L.IdRevisionePadre ");
            sql.Append("AND F.Livello = L.Livello - 1 ");
            sql.Append("AND F.CodFiglioKey = L.CodPadreKey ");
            sql.Append("WHERE F.IdFabbisogno = @IdFabbisogno ");

            db.ExecuteCommand(sql.ToString(), par);
        }

        /// <summary>
        /// Every parameter added here becomes a column name in the INSERT built by
        /// CreaQueryFabbisogni. An override or hook that adds a parameter therefore needs a column
        /// of the same name in the table created by CreaTabelleFabbisogni, and a column with no
        /// parameter keeps its default. Lot and serial flags come from the article, and the
        /// location settings from the deposit.
        /// </summary>
        protected virtual void RiempiParametri(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, decimal fabbisognoNettoBase, decimal disponibilePrecedente, ProdottiArticoli articolo, Deposito deposito, int idFabbisogno, DataParameters pars)
        {
            pars.Add(new DataParameter("IdFabbisogno", DataType.Int, idFabbisogno));
            pars.Add(new DataParameter("NrDistinta", DataType.Int, rigaStruttureDistinteBaseCorrente.NumeroDistinta));
            pars.Add(new DataParameter("CodPadre", DataType.String, rigaStruttureDistinteBaseCorrente.CodicePadre));
            pars.Add(new DataParameter("IdRevisione", DataType.Int, rigaStruttureDistinteBaseCorrente.IdRevisione));
            pars.Add(new DataParameter("IdConfigurazione", DataType.Int, rigaStruttureDistinteBaseCorrente.IdConfigurazione));
            pars.Add(new DataParameter("Livello", DataType.Int, rigaStruttureDistinteBaseCorrente.Livello));
            pars.Add(new DataParameter("Sequenza", DataType.Int, rigaStruttureDistinteBaseCorrente.Sequenza));
            pars.Add(new DataParameter("CodFiglio", DataType.String, rigaStruttureDistinteBaseCorrente.CodiceFiglio));
            pars.Add(new DataParameter("GestitoLotti", DataType.Boolean, articolo.GestitoLotti));
            pars.Add(new DataParameter("LottiAutomatici", DataType.Boolean, articolo.LottiAutomatici));
            pars.Add(new DataParameter("GeneraCodiceLottoPreSalvataggio", DataType.Boolean, articolo.GeneraCodiceLottoPreSalvataggio));
            pars.Add(new DataParameter("ClasseNumerazioneLotti", DataType.String, articolo.ClasseNumerazioneLotti));
            // The automatic load and unload flags are read from the numbering class only for
            // articles with automatic lots and a class set; otherwise both are false. The serial
            // block below does the same, and sets MatricolaEsterna and
            // MatricolaEsternaObbligatoria from the article only in the automatic case.
            if (articolo.LottiAutomatici && !string.IsNullOrWhiteSpace(articolo.ClasseNumerazioneLotti))
            {
                ClasseNumerazioneLotti classeNumerazione = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, articolo.ClasseNumerazioneLotti);
                pars.Add(new DataParameter("LottiCaricoAutomatico", DataType.Boolean, classeNumerazione.CaricoAutomatico));
                pars.Add(new DataParameter("LottiScaricoAutomatico", DataType.Boolean, classeNumerazione.ScaricoAutomatico));
            }
            else
            {
                pars.Add(new DataParameter("LottiCaricoAutomatico", DataType.Boolean, false));
                pars.Add(new DataParameter("LottiScaricoAutomatico", DataType.Boolean, false));
            }
            pars.Add(new DataParameter("GestitoMatricole", DataType.Boolean, articolo.GestitoMatricole));
            pars.Add(new DataParameter("MatricoleAutomatiche", DataType.Boolean, articolo.MatricoleAutomatiche));
            pars.Add(new DataParameter("GeneraCodiceMatricolaPreSalvataggio", DataType.Boolean, articolo.GeneraCodiceMatricolaPreSalvataggio));
            pars.Add(new DataParameter("ClasseNumerazioneMatricole", DataType.String, articolo.ClasseNumerazioneMatricole));
            if (articolo.MatricoleAutomatiche && !string.IsNullOrWhiteSpace(articolo.ClasseNumerazioneMatricole))
            {
                ClasseNumerazioneMatricole classeNumerazione = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, articolo.ClasseNumerazioneMatricole);
                pars.Add(new DataParameter("MatricoleCaricoAutomatico", DataType.Boolean, classeNumerazione.CaricoAutomatico));
                pars.Add(new DataParameter("MatricoleScaricoAutomatico", DataType.Boolean, classeNumerazione.ScaricoAutomatico));
                pars.Add(new DataParameter("MatricolaEsterna", DataType.Boolean, articolo.MatricolaEsterna));
                pars.Add(new DataParameter("MatricolaEsternaObbligatoria", DataType.Boolean, articolo.MatricolaEsternaObbligatoria));
            }
            else
            {
                pars.Add(new DataParameter("MatricoleCaricoAutomatico", DataType.Boolean, false));
                pars.Add(new DataParameter("MatricoleScaricoAutomatico", DataType.Boolean, false));
                pars.Add(new DataParameter("MatricolaEsterna", DataType.Boolean, false));
                pars.Add(new DataParameter("MatricolaEsternaObbligatoria", DataType.Boolean, false));
            }
            pars.Add(new DataParameter("GestitoVarianti", DataType.Boolean, articolo.GestitoVarianti));
            pars.Add(new DataParameter("NumeroVarianti", DataType.Int, articolo.NumeroVarianti));
            pars.Add(new DataParameter("CausaleAnalitica", DataType.String, rigaStruttureDistinteBaseCorrente.CausaleAnalitica));
            // The two hooks add the commessa and centro di costo parameters in the middle of the
            // list, and their names must match columns of the fabbisogni table.
            ImpostaCommessaFabbisogno(rigaStruttureDistinteBaseCorrente, pars);
            ImpostaCentroDiCostoFabbisogno(rigaStruttureDistinteBaseCorrente, pars);
            pars.Add(new DataParameter("Descrizione", DataType.String, rigaStruttureDistinteBaseCorrente.Descrizione));
            pars.Add(new DataParameter("IdDistintaSL", DataType.Int, rigaStruttureDistinteBaseCorrente.IdDistintaFiglio));
            // The netting type stored on the row is the setting for its TipoFiglio. A
            // ProdottoFinito takes IdRevisione and is stored as a Semilavorato when
            // RaggruppaArticoloDeposito is set; the other types take IdRevisioneSemilavorato. A
            // TipoFiglio outside these three adds none of the three parameters.
            switch (rigaStruttureDistinteBaseCorrente.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.ProdottoFinito:
                    pars.Add(new DataParameter("TipoNettifica", DataType.Int, Entity.TipoNettificaProdottiFiniti));
                    pars.Add(new DataParameter("IdRevisioneSL", DataType.Int, rigaStruttureDistinteBaseCorrente.IdRevisione));
                    if (Entity.RaggruppaArticoloDeposito)
                    {
                        pars.Add(new DataParameter("TipoFiglio", DataType.Int, TipoRigaLegameDistintaBase.Semilavorato));
                    }
                    else
                    {
                        pars.Add(new DataParameter("TipoFiglio", DataType.Int, rigaStruttureDistinteBaseCorrente.TipoFiglio));
                    }
                    break;

                case TipoRigaLegameDistintaBase.Semilavorato:
                    pars.Add(new DataParameter("TipoNettifica", DataType.Int, Entity.TipoNettificaSemilavorati));
                    pars.Add(new DataParameter("IdRevisioneSL", DataType.Int, rigaStruttureDistinteBaseCorrente.IdRevisioneSemilavorato));
                    pars.Add(new DataParameter("TipoFiglio", DataType.Int, rigaStruttureDistinteBaseCorrente.TipoFiglio));

                    break;

                case TipoRigaLegameDistintaBase.MateriaPrima:
                    pars.Add(new DataParameter("TipoNettifica", DataType.Int, Entity.TipoNettificaMateriePrime));
                    pars.Add(new DataParameter("IdRevisioneSL", DataType.Int, rigaStruttureDistinteBaseCorrente.IdRevisioneSemilavorato));
                    pars.Add(new DataParameter("TipoFiglio", DataType.Int, rigaStruttureDistinteBaseCorrente.TipoFiglio));
                    break;
            }
            // The deposit columns combine the structure row's DepositoProvenienza code with the
            // location settings of the Deposito object fetched in Fabbisogno.
            pars.Add(new DataParameter("Deposito", DataType.String, rigaStruttureDistinteBaseCorrente.DepositoProvenienza));
            pars.Add(new DataParameter("Deposito_GestisceUbicazioni", DataType.Boolean, deposito.GestisceUbicazioni));
            pars.Add(new DataParameter("Deposito_NumeroCoordinate", DataType.Int, deposito.NumeroCoordinate));
            pars.Add(new DataParameter("Deposito_UbicazioniFacoltative", DataType.Boolean, deposito.UbicazioniFacoltative));
            pars.Add(new DataParameter("TipoProvenienza", DataType.Int, rigaStruttureDistinteBaseCorrente.Provenienza));
            pars.Add(new DataParameter("IdAnagraficaOrigine", DataType.Int, rigaStruttureDistinteBaseCorrente.IdAnagraficaOrigine));
            pars.Add(new DataParameter("RagioneSocialeOrigine", DataType.String, rigaStruttureDistinteBaseCorrente.RagioneSocialeOrigine));
            pars.Add(new DataParameter("NumeroDocumentoOrigine", DataType.String, rigaStruttureDistinteBaseCorrente.NumeroDocumentoOrigine));
            pars.Add(new DataParameter("DataDocumentoOrigine", DataType.Date, rigaStruttureDistinteBaseCorrente.DataDocumentoOrigine));
            pars.Add(new DataParameter("DataPresuntaConsegnaOrigine", DataType.Date, rigaStruttureDistinteBaseCorrente.DataPresuntaConsegnaOrigine));
            pars.Add(new DataParameter("IdAnagraficaFornitore", DataType.Int, rigaStruttureDistinteBaseCorrente.IdAnagraficaFornitore));
            pars.Add(new DataParameter("RagioneSocialeFornitore", DataType.String, rigaStruttureDistinteBaseCorrente.RagioneSocialeFornitore));
            // DataInizioApprovvigionamento is always written as DateTime.MinValue, and
            // FattoreConversione below always as 1, whatever the row holds.
            pars.Add(new DataParameter("DataInizioApprovvigionamento", DataType.Date, DateTime.MinValue));
            pars.Add(new DataParameter("DataPresuntaConsegna", DataType.Date, rigaStruttureDistinteBaseCorrente.DataPresuntaConsegna));
            pars.Add(new DataParameter("CodUnMis", DataType.String, rigaStruttureDistinteBaseCorrente.UnitaMisura));

            // QuantitaDisponibile holds the pre-netting availability computed in Fabbisogno, and
            // QuantitaFabbisogno the final need after the reorder and lot rules.
            pars.Add(new DataParameter("QuantitaDisponibile", DataType.Decimal, disponibilePrecedente));
            pars.Add(new DataParameter("QuantitaFabbisogno", DataType.Decimal, fabbisognoNettoBase));
            pars.Add(new DataParameter("CodUnMisBase", DataType.String, rigaStruttureDistinteBaseCorrente.UnitaMisuraBase));
            pars.Add(new DataParameter("FattoreConversione", DataType.Decimal, 1m));
            // For a level-0 row with no document, the requested quantity follows the reorder
            // criterion: ScortaMassima for both maximum criteria, ScortaMinima for
            // ApprovvigionaDifferenza, and QuantitaTotaleBase otherwise. The same value goes into
            // both QuantitaRichiesta and QuantitaRichiestaBase.
            if (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno && rigaStruttureDistinteBaseCorrente.Livello == 0)
            {
                var quantitaOPDaImpegnare = rigaStruttureDistinteBaseCorrente.QuantitaTotaleBase;
                switch (rigaStruttureDistinteBaseCorrente.CriterioApprovigionamento)
                {
                    case TipoApprovvigionamentoSottoscorta.ApprovvigionaSempreScortaMassima:
                        quantitaOPDaImpegnare = rigaStruttureDistinteBaseCorrente.ScortaMassima;
                        break;

                    case TipoApprovvigionamentoSottoscorta.ApprovvigionaDifferenza:
                        quantitaOPDaImpegnare = rigaStruttureDistinteBaseCorrente.ScortaMinima;
                        break;

                    case TipoApprovvigionamentoSottoscorta.ApprovvigionaScortaMassima:
                        quantitaOPDaImpegnare = rigaStruttureDistinteBaseCorrente.ScortaMassima;
                        break;
                }
                pars.Add(new DataParameter("QuantitaRichiesta", DataType.Decimal, quantitaOPDaImpegnare));
                pars.Add(new DataParameter("QuantitaRichiestaBase", DataType.Decimal, quantitaOPDaImpegnare));
                
            }
            else
            {
                pars.Add(new DataParameter("QuantitaRichiesta", DataType.Decimal, rigaStruttureDistinteBaseCorrente.QuantitaTotale));
                pars.Add(new DataParameter("QuantitaRichiestaBase", DataType.Decimal, rigaStruttureDistinteBaseCorrente.QuantitaTotaleBase));
            }
            // TipoDocumento, IdDoc and IdRiga record the structure row's commitment document;
            // NonAncoraApprovvigionato and AzzeraFabbisognoProdottoFinitoOrdiniProduzione later
            // filter on TipoDocumento.
            pars.Add(new DataParameter("TipoDocumento", DataType.Int, rigaStruttureDistinteBaseCorrente.TipoImpegno));
            pars.Add(new DataParameter("IdDoc", DataType.Int, rigaStruttureDistinteBaseCorrente.IdDocImpegno));
            pars.Add(new DataParameter("IdRiga", DataType.Int, rigaStruttureDistinteBaseCorrente.IdRigaImpegno));
            pars.Add(new DataParameter("LeadTime", DataType.Decimal, rigaStruttureDistinteBaseCorrente.LeadTime));
            pars.Add(new DataParameter("CorrezioneLeadTime", DataType.Decimal, rigaStruttureDistinteBaseCorrente.CorrezioneLeadTime));
            pars.Add(new DataParameter("LeadTimeAttrezzaggio", DataType.Decimal, rigaStruttureDistinteBaseCorrente.LeadTimeAttrezzaggio));
            pars.Add(new DataParameter("MoltiplicaLeadTimeQta", DataType.Boolean, rigaStruttureDistinteBaseCorrente.MoltiplicaLeadTimeQta));
            // LeadTimeTotale is computed from the need passed in, so a larger need lengthens it
            // only when MoltiplicaLeadTimeQta is set.
            pars.Add(new DataParameter("LeadTimeTotale", DataType.Decimal, CalcolaLeadTimeElemento(rigaStruttureDistinteBaseCorrente, fabbisognoNettoBase)));
            pars.Add(new DataParameter("OrdNode", DataType.String, rigaStruttureDistinteBaseCorrente.OrdNode));
            pars.Add(new DataParameter("CodPadreKey", DataType.String, rigaStruttureDistinteBaseCorrente.CodPadreKey));
            pars.Add(new DataParameter("CodFiglioKey", DataType.String, rigaStruttureDistinteBaseCorrente.CodFiglioKey));
            // The phase columns are always zero or empty here, and
            // ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna is false.
            pars.Add(new DataParameter("IdDistintaFase", DataType.Int, 0));
            pars.Add(new DataParameter("IdRigaFase", DataType.Int, 0));
            pars.Add(new DataParameter("SequenzaFase", DataType.Int, 0));
            pars.Add(new DataParameter("CodFase", DataType.String, string.Empty));
            pars.Add(new DataParameter("ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna", DataType.Boolean, false));
        }

        /// <summary>
        /// Hook that must add parameters named Commessa and SottoCommessa, since they become
        /// columns of the fabbisogni INSERT; by default both are copied from the structure row.
        /// </summary>
        protected virtual void ImpostaCommessaFabbisogno(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, DataParameters pars)
        {

            pars.Add(new DataParameter("Commessa", DataType.String, rigaStruttureDistinteBaseCorrente.Commessa));
            pars.Add(new DataParameter("SottoCommessa", DataType.String, rigaStruttureDistinteBaseCorrente.SottoCommessa));

        }

        /// <summary>
        /// Hook for the CentroDiCosto and SottoCentroDiCosto pair. An override must still add
        /// parameters with these names, or those columns keep their default.
        /// </summary>
        protected virtual void ImpostaCentroDiCostoFabbisogno(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, DataParameters pars)
        {
            pars.Add(new DataParameter("CentroDiCosto", DataType.String, rigaStruttureDistinteBaseCorrente.CentroDiCosto));
            pars.Add(new DataParameter("SottoCentroDiCosto", DataType.String, rigaStruttureDistinteBaseCorrente.SottoCentroDiCosto));
        }

        private void CreaQueryFabbisogni(DataParameters parameters, StringBuilder sql)
        {
            var sqlNomiParametri = new StringBuilder();
            var sqlParametri = new StringBuilder();
            foreach (DataParameter par in parameters)
            {
                sqlNomiParametri.Append(par.Name);
                sqlNomiParametri.Append(", ");
                sqlParametri.Append("@" + par.Name);
                sqlParametri.Append(", ");
            }
            if (sqlNomiParametri.Length > 0)
            {
                sqlNomiParametri.Remove(sqlNomiParametri.Length - 2, 2);
            }

            if (sqlParametri.Length > 0)
            {
                sqlParametri.Remove(sqlParametri.Length - 2, 2);
            }

            // Only the table name is spliced in as text; every value is a bound parameter.
            sql.AppendFormat("INSERT INTO {0} ", Entity.RigheFabbisogni.TableName);
            sql.Append("(" + sqlNomiParametri.ToString() + ") ");
            sql.Append("SELECT " + sqlParametri.ToString());
        }

        /// <summary>
        /// Sums the column the row's netting consumes over every availability row of the article,
        /// which gives the residue after netting across all lots, serials and variants. The deposit
        /// must match exactly, or be null when availability is aggregated; unlike in Fabbisogno, a
        /// blank DepositoProvenienza is not a wildcard here. When no setting matches, the result is
        /// 0.
        /// </summary>
        private decimal CalcolaDisponibileResiduo(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, List<RigaDisponibileAnalisiFabbisogni> righeDisponibileDettagliAnalisiFabbisogni)
        {
            var qta = 0m;
            // Rows tied to a document follow the setting for their TipoFiglio; rows with no
            // document follow TipoNettificaApprovvigionamentoScorte, whether or not
            // ApprovvigionamentoScorte is on.
            if ((rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno && TipoNettificaNessuna(rigaStruttureDistinteBaseCorrente)) ||
               (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno && this.Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.NessunaNettifica))
            {
                qta = righeDisponibileDettagliAnalisiFabbisogni.Where(a => a.Articolo == rigaStruttureDistinteBaseCorrente.CodiceFiglio && a.Deposito == (Entity.CalcolaDisponibilitaSuTuttiDepositi || Entity.CalcolaDisponibilitaSuDepositiSelezionati ? null : rigaStruttureDistinteBaseCorrente.DepositoProvenienza)).Sum(a => a.QuantitaApprovvigionata);
            }

            if ((rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno && TipoNettificaDisponibile(rigaStruttureDistinteBaseCorrente)) ||
                (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno && this.Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.DisponibileReale))
            {
                qta = righeDisponibileDettagliAnalisiFabbisogni.Where(a => a.Articolo == rigaStruttureDistinteBaseCorrente.CodiceFiglio && a.Deposito == (Entity.CalcolaDisponibilitaSuTuttiDepositi || Entity.CalcolaDisponibilitaSuDepositiSelezionati ? null : rigaStruttureDistinteBaseCorrente.DepositoProvenienza)).Sum(a => a.Disponibile);
            }

            if ((rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno && TipoNettificaPresuntoDisponibile(rigaStruttureDistinteBaseCorrente)) ||
                 (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno && this.Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.PresuntoDisponibile))
            {
                qta = righeDisponibileDettagliAnalisiFabbisogni.Where(a => a.Articolo == rigaStruttureDistinteBaseCorrente.CodiceFiglio && a.Deposito == (Entity.CalcolaDisponibilitaSuTuttiDepositi || Entity.CalcolaDisponibilitaSuDepositiSelezionati ? null : rigaStruttureDistinteBaseCorrente.DepositoProvenienza)).Sum(a => a.PresuntoDisponibile);
            }

            if ((rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno && TipoNettificaVendibile(rigaStruttureDistinteBaseCorrente)) ||
                (rigaStruttureDistinteBaseCorrente.TipoImpegno == TipologiaDocumento.Nessuno && this.Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.Vendibile))
            {
                qta = righeDisponibileDettagliAnalisiFabbisogni.Where(a => a.Articolo == rigaStruttureDistinteBaseCorrente.CodiceFiglio && a.Deposito == (Entity.CalcolaDisponibilitaSuTuttiDepositi || Entity.CalcolaDisponibilitaSuDepositiSelezionati ? null : rigaStruttureDistinteBaseCorrente.DepositoProvenienza)).Sum(a => a.Vendibile);
            }

            return qta;
        }

        /// <summary>
        /// The CalcolaLeadTimeElemento
        /// </summary>
        /// <param name="rigaStruttureDistinteBaseCorrente">The
        /// rigaStruttureDistinteBaseCorrente<see
        /// cref="RigaStruttureDistinteBaseAnalisiFabbisogni" /></param>
        /// <param name="fabbisognoNettoBase">The fabbisognoNettoBase<see
        /// cref="decimal" /></param>
        /// <returns>The <see cref="decimal" /></returns>
        private decimal CalcolaLeadTimeElemento(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, decimal fabbisognoNettoBase)
        {
            // With MoltiplicaLeadTimeQta set, the lead time plus its correction is multiplied by
            // the need before the setup time is added, and the sum is then truncated. LeadTime 2,
            // CorrezioneLeadTime 0.5, LeadTimeAttrezzaggio 1 and a need of 3 give 8.5, truncated
            // to 8; without the flag the sum is 3.5, which becomes 3.
            var leadTimeTotale = 0m;
            if (rigaStruttureDistinteBaseCorrente.MoltiplicaLeadTimeQta)
            {
                leadTimeTotale = Math.Truncate((rigaStruttureDistinteBaseCorrente.LeadTime + rigaStruttureDistinteBaseCorrente.CorrezioneLeadTime) * fabbisognoNettoBase + rigaStruttureDistinteBaseCorrente.LeadTimeAttrezzaggio);
            }
            else
            {
                leadTimeTotale = Math.Truncate(rigaStruttureDistinteBaseCorrente.LeadTime + rigaStruttureDistinteBaseCorrente.CorrezioneLeadTime + rigaStruttureDistinteBaseCorrente.LeadTimeAttrezzaggio);
            }
            return leadTimeTotale;
        }

        /// <summary>
        /// The RiempiFabbisogniDettagli
        /// </summary>
        /// <param name="rigaStruttureDistinteBaseCorrente">The
        /// rigaStruttureDistinteBaseCorrente<see
        /// cref="RigaStruttureDistinteBaseAnalisiFabbisogni" /></param>
        /// <param name="rigaDettagliDistintaBaseCorrente">The
        /// rigaDettagliDistintaBaseCorrente<see
        /// cref="RigaDettaglioMovimentazioneAnalisiFabbisogni" /></param>
        /// <param name="fabbisognoBase">The fabbisognoBase<see
        /// cref="decimal" /></param>
        /// <param name="nrDettaglioMovimentazione">The
        /// nrDettaglioMovimentazione<see cref="int" /></param>
        /// <param name="idFabbisogno">The idFabbisogno<see
        /// cref="int" /></param>
        private void RiempiFabbisogniDettagli(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, RigaDettaglioMovimentazioneAnalisiFabbisogni rigaDettagliDistintaBaseCorrente, decimal fabbisognoBase, int nrDettaglioMovimentazione, ref int idFabbisogno)
        {
            // Inserts one detail into the fabbisogni detail table under the current idFabbisogno,
            // the id that RiempiFabbisogni gives to the row written after the details. Lot,
            // serial, location, variant and commessa data are copied from the source detail.
            var sql = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("IdFabbisogno", DataType.Int, idFabbisogno));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, rigaDettagliDistintaBaseCorrente.TipoDocumento));
            parameters.Add(new DataParameter("IdDoc", DataType.Int, rigaDettagliDistintaBaseCorrente.IdDocumento));
            parameters.Add(new DataParameter("IdRiga", DataType.Int, rigaDettagliDistintaBaseCorrente.IdRiga));
            parameters.Add(new DataParameter("NrDettaglio", DataType.Int, rigaDettagliDistintaBaseCorrente.NrDettaglio));
            parameters.Add(new DataParameter("NrDettaglioMov", DataType.Int, nrDettaglioMovimentazione));
            // QtaDettaglio and QtaDettaglioBase both receive the base value, with factor 1, so
            // these detail quantities are always in the base unit.
            parameters.Add(new DataParameter("QtaDettaglio", DataType.Decimal, fabbisognoBase));
            parameters.Add(new DataParameter("QtaDettaglioBase", DataType.Decimal, fabbisognoBase));
            parameters.Add(new DataParameter("FattoreConversione", DataType.Decimal, 1m));
            parameters.Add(new DataParameter("IdMatricola", DataType.Int, rigaDettagliDistintaBaseCorrente.IdMatricola));
            parameters.Add(new DataParameter("IdLotto", DataType.Int, rigaDettagliDistintaBaseCorrente.IdLotto));
            parameters.Add(new DataParameter("IdCoordinataX", DataType.Int, rigaDettagliDistintaBaseCorrente.IdCoordinataX));
            parameters.Add(new DataParameter("IdCoordinataY", DataType.Int, rigaDettagliDistintaBaseCorrente.IdCoordinataY));
            parameters.Add(new DataParameter("IdCoordinataZ", DataType.Int, rigaDettagliDistintaBaseCorrente.IdCoordinataZ));
            parameters.Add(new DataParameter("IdCoordinataW", DataType.Int, rigaDettagliDistintaBaseCorrente.IdCoordinataW));
            parameters.Add(new DataParameter("CoordinataX", DataType.String, rigaDettagliDistintaBaseCorrente.CoordinataX));
            parameters.Add(new DataParameter("CoordinataY", DataType.String, rigaDettagliDistintaBaseCorrente.CoordinataY));
            parameters.Add(new DataParameter("CoordinataZ", DataType.String, rigaDettagliDistintaBaseCorrente.CoordinataZ));
            parameters.Add(new DataParameter("CoordinataW", DataType.String, rigaDettagliDistintaBaseCorrente.CoordinataW));
            parameters.Add(new DataParameter("IdVariante1", DataType.Int, rigaDettagliDistintaBaseCorrente.IdVariante1));
            parameters.Add(new DataParameter("IdVariante2", DataType.Int, rigaDettagliDistintaBaseCorrente.IdVariante2));
            parameters.Add(new DataParameter("IdVariante3", DataType.Int, rigaDettagliDistintaBaseCorrente.IdVariante3));
            parameters.Add(new DataParameter("IdVariante4", DataType.Int, rigaDettagliDistintaBaseCorrente.IdVariante4));
            parameters.Add(new DataParameter("IdVariante5", DataType.Int, rigaDettagliDistintaBaseCorrente.IdVariante5));
            parameters.Add(new DataParameter("Variante1", DataType.String, rigaDettagliDistintaBaseCorrente.Variante1));
            parameters.Add(new DataParameter("Variante2", DataType.String, rigaDettagliDistintaBaseCorrente.Variante2));
            parameters.Add(new DataParameter("Variante3", DataType.String, rigaDettagliDistintaBaseCorrente.Variante3));
            parameters.Add(new DataParameter("Variante4", DataType.String, rigaDettagliDistintaBaseCorrente.Variante4));
            parameters.Add(new DataParameter("Variante5", DataType.String, rigaDettagliDistintaBaseCorrente.Variante5));
            parameters.Add(new DataParameter("Attributo", DataType.String, rigaDettagliDistintaBaseCorrente.Attributo));
            parameters.Add(new DataParameter("Commessa", DataType.String, rigaDettagliDistintaBaseCorrente.Commessa));
            parameters.Add(new DataParameter("SottoCommessa", DataType.String, rigaDettagliDistintaBaseCorrente.SottoCommessa));
            parameters.Add(new DataParameter("NrDettaglioMovLink", DataType.Int, rigaDettagliDistintaBaseCorrente.NrDettaglioMovimentazioneLink));
            parameters.Add(new DataParameter("NrRigaDettaglioFiltrato", DataType.Int, rigaDettagliDistintaBaseCorrente.NrRigaDettaglioFiltrato));
            parameters.Add(new DataParameter("RigaSostituita", DataType.Boolean, rigaDettagliDistintaBaseCorrente.RigaSostituita));
            parameters.Add(new DataParameter("Importato", DataType.Boolean, rigaDettagliDistintaBaseCorrente.Importato));
            parameters.Add(new DataParameter("Precompilato", DataType.Boolean, rigaDettagliDistintaBaseCorrente.Precompilato));
            parameters.Add(new DataParameter("DettaglioSostituzione", DataType.Boolean, rigaDettagliDistintaBaseCorrente.DettaglioSostituzione));
            parameters.Add(new DataParameter("Lotto", DataType.String, rigaDettagliDistintaBaseCorrente.Lotto));
            parameters.Add(new DataParameter("Matricola", DataType.String, rigaDettagliDistintaBaseCorrente.Matricola));
            parameters.Add(new DataParameter("DettaglioFittizioDaImportazione", DataType.Boolean, rigaDettagliDistintaBaseCorrente.DettaglioFittizioDaImportazione));
            // The detail keeps its link to the source document only when the structure row has a
            // document and is either at level 0 or the detail comes from an OrdineLavorazione.
            // Otherwise all five link columns are zero.
            if (rigaStruttureDistinteBaseCorrente.TipoImpegno != TipologiaDocumento.Nessuno && (rigaStruttureDistinteBaseCorrente.Livello == 0 || rigaDettagliDistintaBaseCorrente.TipoDocumento == TipologiaDocumento.OrdineLavorazione))
            {
                parameters.Add(new DataParameter("TipoDocumentoCollegato", DataType.Int, rigaDettagliDistintaBaseCorrente.TipoDocumento));
                parameters.Add(new DataParameter("IdRigaDocumentoCollegata", DataType.Int, rigaDettagliDistintaBaseCorrente.IdRiga));
                parameters.Add(new DataParameter("IdDocumentoCollegato", DataType.Int, rigaDettagliDistintaBaseCorrente.IdDocumento));
                parameters.Add(new DataParameter("NrDettaglioCollegato", DataType.Int, rigaDettagliDistintaBaseCorrente.NrDettaglio));
                parameters.Add(new DataParameter("NrDettaglioMovCollegato", DataType.Int, rigaDettagliDistintaBaseCorrente.NrDettaglioMovimentazione));
            }
            else
            {
                parameters.Add(new DataParameter("TipoDocumentoCollegato", DataType.Int, (int)TipologiaDocumento.Nessuno));
                parameters.Add(new DataParameter("IdRigaDocumentoCollegata", DataType.Int, 0));
                parameters.Add(new DataParameter("IdDocumentoCollegato", DataType.Int, 0));
                parameters.Add(new DataParameter("NrDettaglioCollegato", DataType.Int, 0));
                parameters.Add(new DataParameter("NrDettaglioMovCollegato", DataType.Int, 0));
            }

            // The column list must stay aligned one to one with the SELECT list below, because
            // here the parameter names do not drive the column list.
            sql.AppendFormat("INSERT INTO {0} ", Entity.RigheFabbisogniDettagli.TableName);
            sql.Append("(IdFabbisognoProposta, TipoDocumento, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
            sql.Append("IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            sql.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa,");
            sql.Append("RigaSostituita, Importato, Precompilato, DettaglioSostituzione, Lotto, Matricola, ");
            sql.Append("CoordinataX, CoordinataY, CoordinataZ, CoordinataW, ");
            sql.Append("Variante1, Variante2, Variante3, Variante4, Variante5, ");
            sql.Append("DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdDocumentoCollegato, IdRigaDocumentoCollegata, NrDettaglioCollegato, NrDettaglioMovCollegato) ");
            sql.Append("SELECT @IdFabbisogno, @TipoDocumento, @IdDoc, @IdRiga, @NrDettaglio, @NrDettaglioMov, @QtaDettaglio, @QtaDettaglioBase, @FattoreConversione, ");
            sql.Append("@IdMatricola, @IdLotto, @IdCoordinataX, @IdCoordinataY, @IdCoordinataZ, @IdCoordinataW, ");
            sql.Append("@NrDettaglioMovLink, @NrRigaDettaglioFiltrato, @IdVariante1, @IdVariante2, @IdVariante3, @IdVariante4, @IdVariante5, @Attributo, @Commessa, @SottoCommessa, ");
            sql.Append("@RigaSostituita, @Importato, @Precompilato, @DettaglioSostituzione, @Lotto, @Matricola, ");
            sql.Append("@CoordinataX, @CoordinataY, @CoordinataZ, @CoordinataW, ");
            sql.Append("@Variante1, @Variante2, @Variante3, @Variante4, @Variante5, ");
            sql.Append("@DettaglioFittizioDaImportazione, @TipoDocumentoCollegato, @IdDocumentoCollegato, @IdRigaDocumentoCollegata, @NrDettaglioCollegato, @NrDettaglioMovCollegato ");

            dataDB.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// The RiempiFabbisogniDettaglioFittizio
        /// </summary>
        /// <param name="rigaStruttureDistinteBaseCorrente">The
        /// rigaStruttureDistinteBaseCorrente<see
        /// cref="RigaStruttureDistinteBaseAnalisiFabbisogni" /></param>
        /// <param name="fabbisognoBase">The fabbisognoBase<see
        /// cref="decimal" /></param>
        /// <param name="fattoreConversione">The fattoreConversione<see
        /// cref="decimal" /></param>
        /// <param name="idFabbisogno">The idFabbisogno<see
        /// cref="int" /></param>
        private void RiempiFabbisogniDettaglioFittizio(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, decimal fabbisognoBase, decimal fattoreConversione, ref int idFabbisogno)
        {
            // Books the extra quantity raised by the reorder rules as a plain detail, with no lot,
            // serial or location, under the current idFabbisogno. When such a detail already
            // exists, its quantities are increased; otherwise a new one is inserted. QtaDettaglio
            // is the base quantity divided by the conversion factor: 12 with factor 4 gives 3, and
            // a factor of 0 leaves 12.
            var sql = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();
            var parameters = new DataParameters();
            if (DettaglioFittizioFabbisognoEsistente(idFabbisogno))
            {
                parameters.Add(new DataParameter("IdFabbisogno", DataType.Int, idFabbisogno));
                // The quantities are added to the existing row rather than replacing it, so two
                // raises of 3 and 2 under one id accumulate to 5.
                parameters.Add(new DataParameter("QtaDettaglio", DataType.Decimal, fattoreConversione != 0 ? (fabbisognoBase / fattoreConversione) : fabbisognoBase));
                parameters.Add(new DataParameter("QtaDettaglioBase", DataType.Decimal, fabbisognoBase));
                sql.AppendFormat("UPDATE {0} ", Entity.RigheFabbisogniDettagli.TableName);
                sql.Append("SET QtaDettaglio = QtaDettaglio + @QtaDettaglio, QtaDettaglioBase = QtaDettaglioBase + @QtaDettaglioBase ");
                sql.Append("WHERE IdFabbisognoProposta = @IdFabbisogno AND ");
                sql.Append("IdMatricola = 0 AND IdLotto = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND IdCoordinataW = 0 AND ");
                sql.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                sql.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
                dataDB.ExecuteCommand(sql.ToString(), parameters);
            }
            else
            {
                // GetMaxNrDettaglioMovimentazioneFabbisogno plus 1 places the new row after the
                // details RiempiFabbisogniDettagli wrote for this id; after rows 1 to 3 it becomes
                // row 4.
                var nrDettaglioMovimentazione = GetMaxNrDettaglioMovimentazioneFabbisogno(idFabbisogno) + 1;
                parameters.Add(new DataParameter("IdFabbisogno", DataType.Int, idFabbisogno));
                parameters.Add(new DataParameter("TipoDocumento", DataType.Int, TipologiaDocumento.Nessuno));
                parameters.Add(new DataParameter("IdDoc", DataType.Int, 0));
                parameters.Add(new DataParameter("IdRiga", DataType.Int, 0));
                // The new fictitious detail has no document: TipoDocumento Nessuno, zero ids,
                // NrDettaglio 1 and every link column at zero.
                parameters.Add(new DataParameter("NrDettaglio", DataType.Int, 1));
                parameters.Add(new DataParameter("NrDettaglioMov", DataType.Int, nrDettaglioMovimentazione));
                parameters.Add(new DataParameter("QtaDettaglio", DataType.Decimal, fattoreConversione != 0 ? (fabbisognoBase / fattoreConversione) : fabbisognoBase));
                parameters.Add(new DataParameter("QtaDettaglioBase", DataType.Decimal, fabbisognoBase));
                parameters.Add(new DataParameter("FattoreConversione", DataType.Decimal, 1));
                parameters.Add(new DataParameter("IdMatricola", DataType.Int, 0));
                parameters.Add(new DataParameter("IdLotto", DataType.Int, 0));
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
                parameters.Add(new DataParameter("NrDettaglioMovLink", DataType.Int, 0));
                parameters.Add(new DataParameter("NrRigaDettaglioFiltrato", DataType.Int, 0));
                parameters.Add(new DataParameter("RigaSostituita", DataType.Boolean, false));
                parameters.Add(new DataParameter("Importato", DataType.Boolean, false));
                parameters.Add(new DataParameter("Precompilato", DataType.Boolean, false));
                parameters.Add(new DataParameter("DettaglioSostituzione", DataType.Boolean, false));
                parameters.Add(new DataParameter("DettaglioFittizioDaImportazione", DataType.Boolean, false));
                parameters.Add(new DataParameter("TipoDocumentoCollegato", DataType.Int, (int)TipologiaDocumento.Nessuno));
                parameters.Add(new DataParameter("IdRigaDocumentoCollegata", DataType.Int, 0));
                parameters.Add(new DataParameter("IdDocumentoCollegato", DataType.Int, 0));
                parameters.Add(new DataParameter("NrDettaglioCollegato", DataType.Int, 0));
                parameters.Add(new DataParameter("NrDettaglioMovCollegato", DataType.Int, 0));

                sql.AppendFormat("INSERT INTO {0} ", Entity.RigheFabbisogniDettagli.TableName);
                sql.Append("(IdFabbisognoProposta, TipoDocumento, IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
                sql.Append("IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
                sql.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
                sql.Append("RigaSostituita, Importato, Precompilato, DettaglioSostituzione, ");
                sql.Append("DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdDocumentoCollegato, IdRigaDocumentoCollegata, NrDettaglioCollegato, NrDettaglioMovCollegato) ");
                sql.Append("SELECT @IdFabbisogno, @TipoDocumento, @IdDoc, @IdRiga, @NrDettaglio, @NrDettaglioMov, @QtaDettaglio, @QtaDettaglioBase, @FattoreConversione, ");
                sql.Append("@IdMatricola, @IdLotto, @IdCoordinataX, @IdCoordinataY, @IdCoordinataZ, @IdCoordinataW, ");
                sql.Append("@NrDettaglioMovLink, @NrRigaDettaglioFiltrato, @IdVariante1, @IdVariante2, @IdVariante3, @IdVariante4, @IdVariante5, @Attributo, @Commessa, @SottoCommessa, ");
                sql.Append("@RigaSostituita, @Importato, @Precompilato, @DettaglioSostituzione, ");
                sql.Append("@DettaglioFittizioDaImportazione, @TipoDocumentoCollegato, @IdDocumentoCollegato, @IdRigaDocumentoCollegata, @NrDettaglioCollegato, @NrDettaglioMovCollegato ");
                dataDB.ExecuteCommand(sql.ToString(), parameters);
            }
        }

        /// <summary>
        /// The DettaglioFittizioFabbisognoEsistente
        /// </summary>
        /// <param name="idFabbisogno">The idFabbisogno<see
        /// cref="int" /></param>
        /// <returns>The <see cref="bool" /></returns>
        private bool DettaglioFittizioFabbisognoEsistente(int idFabbisogno)
        {
            // Returns true when the fabbisogni detail table already holds, for this id, a row with
            // every lot, serial, location and variant id at zero, blank attribute and commessa,
            // and TipoDocumento, IdDoc, IdRiga and NrDettaglio all equal to 0.
            var sql = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();
            var parameters = new DataParameters();
            var tabella = new DataTable();

            parameters.Add(new DataParameter("IdFabbisogno", DataType.Int, idFabbisogno));

            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} ", Entity.RigheFabbisogniDettagli.TableName);
            sql.Append("WHERE IdFabbisognoProposta = @IdFabbisogno AND ");
            sql.Append("IdMatricola = 0 AND IdLotto = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND IdCoordinataW = 0 AND ");
            sql.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
            sql.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' AND ");
            sql.Append("TipoDocumento = 0 AND IdDoc = 0 AND IdRiga = 0 AND NrDettaglio = 0 ");

            dataDB.ExecuteRead(tabella, sql.ToString(), parameters);

            return tabella.Rows.Count > 0;
        }

        /// <summary>
        /// The GetMaxNrDettaglioMovimentazioneFabbisogno
        /// </summary>
        /// <param name="idFabbisogno">The idFabbisogno<see
        /// cref="int" /></param>
        /// <returns>The <see cref="int" /></returns>
        private int GetMaxNrDettaglioMovimentazioneFabbisogno(int idFabbisogno)
        {
            // Reads the largest NrDettaglioMov recorded for the id through
            // DataTableHelper.GetField; it returns 0 only when the query produces no row.
            var sql = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();
            var parameters = new DataParameters();
            var tabella = new DataTable();

            parameters.Add(new DataParameter("IdFabbisogno", DataType.Int, idFabbisogno));

            sql.Append("SELECT NrDettaglioMov = MAX(NrDettaglioMov) ");
            sql.AppendFormat("FROM {0} ", Entity.RigheFabbisogniDettagli.TableName);
            sql.Append("WHERE IdFabbisognoProposta = @IdFabbisogno ");
            dataDB.ExecuteRead(tabella, sql.ToString(), parameters);
            if (tabella.Rows.Count > 0)
            {
                return DataTableHelper.GetField<int>(tabella.Rows[0], "NrDettaglioMov");
            }

            return 0;
        }

        /// <summary>
        /// Hook called by every Nettifica method with the quantity actually taken from an
        /// availability row. This class records nothing here, so derived engines can override it to
        /// keep track of the consumed details.
        /// </summary>
        protected virtual void RiempiDettagliUtilizzatiInNettifica(RigaDettaglioMovimentazioneAnalisiFabbisogni rigaDettagliDistintaBaseCorrente, RigaDisponibileAnalisiFabbisogni rigaDisponibileDettagli, RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente, decimal quantita)
        {
        }
    }
}
