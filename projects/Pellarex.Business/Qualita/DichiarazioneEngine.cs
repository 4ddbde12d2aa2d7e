/*
 * Builds and serves a quality declaration: the answer rows of an inspection module, filled in for
 * a caller (a control report or a supplier) across one or more samples. Read copies the caller's
 * parameters onto the shared DichiarazioneEntity and loads the module. CaricaEntity then merges
 * the rows passed in by the caller over the rows saved in the database, and generates blank rows
 * for samples that have none. Action handles client requests: opening an attachment, building a
 * master/detail history of other completed declarations of the same module in temporary tables,
 * keeping one history declaration selected, and copying selected history answers into the current
 * rows. Every step reads and writes the same entity, so the actions depend on the fields Read has
 * set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita {

    /// <summary>
    /// Modal engine for one declaration; all its state lives in the entity held by the base class
    /// and reached through Entity.
    /// </summary>
    public class DichiarazioneEngine : ModalEngineBase {

        /// <summary>
        /// Typed view of the base class's mEntity. The direct cast throws InvalidCastException if
        /// the base holds another entity type, so every member here assumes a DichiarazioneEntity.
        /// </summary>
        protected DichiarazioneEntity Entity {
            get {
                return (DichiarazioneEntity)mEntity;
            }
        }

        /// <summary>
        /// Protected, so only a derived engine can create it; item is handed unchanged to
        /// ModalEngineBase.
        /// </summary>
        protected DichiarazioneEngine(string item)
            : base(item) {
        }

        /// <summary>
        /// Fills the entity from the parameter, loads and merges the rows, computes the overall
        /// outcome, attaches DMS attachments and sets the starting history filters. The order
        /// matters: the module must be stored before CaricaEntity, and SetEsitoTotale must run
        /// after it.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param) {
            base.Read(param);
            // The parameter must be a DichiarazioneParamEntity; the fields below are read from it
            // without a null check.
            DichiarazioneParamEntity entity = param as DichiarazioneParamEntity;
            Entity.TipoDichiarazione = entity.TipoDichiarazione;
            Entity.TipoChiamante = entity.TipoChiamante;
            Entity.IdChiamante = entity.IdChiamante;
            Entity.IdRigaChiamante = entity.IdRigaChiamante;
            Entity.IdModulo = entity.IdModulo;
            // More than one sample is kept only for a Campione declaration called from a control
            // report. Every other combination is forced to one sample, so a Fornitura declaration
            // whose parameter says 5 still gets 1.
            Entity.NrTotaleCampioni = Entity.TipoDichiarazione == TipoDichiarazione.Campione && Entity.TipoChiamante == TipoChiamanteDichiarazione.RapportoControllo ? entity.NrTotaleCampioni : 1;
            // Sample 1 is the starting current sample; RiempiRigheDaStorico uses it when importing
            // into a single sample.
            Entity.NrCampione = 1;
            // The article is kept only for control reports; for other callers it is empty, and
            // that empty code is what the product lookup below receives.
            Entity.Articolo = Entity.TipoChiamante == TipoChiamanteDichiarazione.RapportoControllo ? entity.Articolo : string.Empty;
            Entity.LivelloIspezione = entity.LivelloIspezione;
            // The inspection level code is resolved to its full record once; both the record and
            // its TipoLivelloIspezione are stored on the entity.
            LivelloIspezione livello = AlbeTorGestioneQualita.GetLivelloIspezione(AlbeTor, Entity.LivelloIspezione);
            Entity.SetLivelloIspezione(livello);
            Entity.TipoLivelloIspezione = livello.TipoLivelloIspezione;
            Entity.IdModuloPerCalcoloPercentuale = entity.IdModuloPerCalcoloPercentuale;
            Entity.EntityState = entity.EntityState;
            // Rows passed by the caller become the starting list. A null list becomes empty, so
            // CaricaEntity and the attachment loop can always enumerate it.
            if (entity.RigheDichiarazione != null) {
                Entity.RigheDichiarazioneUnfiltered = entity.RigheDichiarazione;
            } else {
                Entity.RigheDichiarazioneUnfiltered = new List<RigaDichiarazione>();
            }
            // Lot and serial-number handling flags come from the article's product record.
            ProdottiArticoli prodottoArticolo = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.Articolo);
            Entity.GestitoLotti = prodottoArticolo.GestitoLotti;
            Entity.GestitoMatricole = prodottoArticolo.GestitoMatricole;
            // The detail id is kept only for control reports; other callers get 0.
            Entity.IdDettaglio = Entity.TipoChiamante == TipoChiamanteDichiarazione.RapportoControllo ? entity.IdDettaglio : 0;
            // The module is fetched for the module id and inspection level and stored on the
            // entity before CaricaEntity, which uses it to generate blank rows for missing
            // samples.
            Modulo modulo = AlbeTorGestioneQualita.GetModulo(AlbeTor, Entity.IdModulo, Entity.LivelloIspezione);
            Entity.SetModulo(modulo);
            CaricaEntity(modulo);
            // Called only after CaricaEntity, so it sees both the merged rows and the generated
            // rows.
            Entity.SetEsitoTotale();
            // Attachments are read only when the Qualita license is enabled and the DMS is not the
            // application database; otherwise AllegatiDichiarazioni is left as it is.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && UserContext.Current.DatabaseInfo.DMSType != DMSType.ApplicationDB) {
                DMSEngine dmsEngine = new DMSEngine();

                // Generated rows carry the module row's IdDocumentazione, so they are included
                // here too. Rows with no documentation (id 0 or less) are skipped.
                foreach (var rigaDichiarazione in Entity.RigheDichiarazioneUnfiltered.Where(p => p.IdDocumentazione > 0)) {

                    // Attachments are listed under the DocumentazioneQualita category by
                    // documentation id. Each one is copied into a new attachment row tagged with
                    // the declaration row's IdRiga and NrCampione, linking it back to that row and
                    // sample.
                    dmsEngine.ReadAttachmentList("DocumentazioneQualita", rigaDichiarazione.IdDocumentazione.ToString())
                        .ForEach(p => {
                            RigaAllegatoDocumentazione allegatoDocumentazione = new RigaAllegatoDocumentazione();
                            EntityMapper.Copy(p, allegatoDocumentazione);
                            allegatoDocumentazione.IdRigaDichiarazione = rigaDichiarazione.IdRiga;
                            allegatoDocumentazione.NrCampione = rigaDichiarazione.NrCampione;
                            Entity.AllegatiDichiarazioni.Add(allegatoDocumentazione);
                        });
                }
            }

            // The history filters start from the current article, caller and inspection level.
            // AggiornaStoricoRdC and AggiornaStoricoFornitore read these and skip any filter whose
            // value is blank or zero.
            Entity.ArticoloStorico = Entity.Articolo;
            Entity.IdAnagraficaStorico = Entity.IdChiamante;
            Entity.LivelloIspezioneStorico = Entity.LivelloIspezione;

            return Entity;
        }

        /// <summary>
        /// Dispatches by action name; any name not handled here goes to the base engine.
        /// </summary>
        protected override ResultEntity Action(string actionName) {
            ResultEntity result;
            switch (actionName) {
                case "ApriAllegato":
                     BinaryResultEntity resultEntity = new BinaryResultEntity();
                   
                     // The bytes of Entity.AllegatoSelezionato are fetched from the DMS and
                     // wrapped in a memory stream for the binary result.
                     resultEntity = new BinaryResultEntity(new MemoryStream(new DMSEngine().GetAttachment(Entity.AllegatoSelezionato)));
                     return resultEntity;
                case "AggiornaStorico":
                    result = new ResultEntity();
                    // The history query depends on the caller: control reports and suppliers each
                    // have their own. Any other caller gets an empty result with no data.
                    if (Entity.TipoChiamante == TipoChiamanteDichiarazione.RapportoControllo) {
                        AggiornaStoricoRdC(result);
                        return result;
                    } else if (Entity.TipoChiamante == TipoChiamanteDichiarazione.Fornitore) {
                        AggiornaStoricoFornitore(result);
                        return result;
                    } else {
                        return result;
                    }
                // Import results and messages are written into this result by ImportaStorico.
                case "ImportaStorico":
                    ResultEntity resultStoricoImportEntity = new ResultEntity();
                    ImportaStorico(resultStoricoImportEntity);
                    return resultStoricoImportEntity;
                // Keeps at most one history declaration selected. Every master and detail row
                // belonging to another declaration loses its IsSelected flag, while rows of
                // IdDichiarazioneStoricoSelected keep theirs. For example, ticking declaration 42
                // clears the flag on all rows of any other declaration in both temporary tables.
                case "OnDataSlaveChanged_Master_IsSelected":
                    ResultEntity resultMaster = new ResultEntity();
                    DataDB database = DataDBFactory.DBCreate();
                    StringBuilder strBuilder = new StringBuilder();
                    DataParameters parameters = new DataParameters();
                    // One parameter set serves both updates, since both filter on
                    // @IdDichiarazione.
                    parameters.Add(new DataParameter("IdDichiarazione", DataType.Int, Entity.IdDichiarazioneStoricoSelected));
                    strBuilder.Clear();
                    strBuilder.Append("UPDATE SelezioneMaster ");
                    strBuilder.Append("SET IsSelected = 0 ");
                    // The target tables are the master and detail temporary tables of
                    // RigheStorico, aliased so UPDATE ... FROM can address them.
                    strBuilder.AppendFormat("FROM {0} SelezioneMaster ", Entity.RigheStorico.Master.TableName);
                    strBuilder.Append("WHERE IdDichiarazione <> @IdDichiarazione");
                    database.ExecuteCommand(strBuilder.ToString(), parameters);
                    strBuilder.Clear();
                    strBuilder.Append("UPDATE SelezioneSlave ");
                    strBuilder.Append("SET IsSelected = 0 ");
                    strBuilder.AppendFormat("FROM {0} SelezioneSlave ", Entity.RigheStorico.Slave.TableName);
                    strBuilder.Append("WHERE IdDichiarazione <> @IdDichiarazione");
                    database.ExecuteCommand(strBuilder.ToString(), parameters);
                    // Refreshed after both updates, so the returned RigheStorico shows the cleared
                    // flags.
                    Refresh(Entity.RigheStorico, true);
                    resultMaster.Data.Add(Entity.RigheStorico);
                    return resultMaster;
                default:
                    return base.Action(actionName);
            }
        }

        /// <summary>
        /// Builds the final row list: rows given by the caller take precedence over rows saved in
        /// the database, and samples with no rows are filled from the module.
        /// </summary>
        private void CaricaEntity(Modulo modulo) {
            List<RigaDichiarazione> righeDichiarazioneDB = new List<RigaDichiarazione>();
            // The caller's rows are copied into a separate list, ordered by NrCampione then
            // IdRiga, before LeggiStatoSalvato can replace RigheDichiarazioneUnfiltered with the
            // saved rows.
            if (Entity.RigheDichiarazioneUnfiltered.Count() > 0) {
                righeDichiarazioneDB = Entity.RigheDichiarazioneUnfiltered.OrderBy(a => a.NrCampione).ThenBy(a => a.IdRiga).ToList();
            }
            if (EsisteStatoSalvato()) {
                LeggiStatoSalvato();
            }
            // Rows of the percentage module are loaded into their own list on every call, whether
            // or not this declaration was saved.
            LeggiDichiarazioniPerCalcoloPercentualeSalvate();
            // Each caller row replaces the row with the same declaration, module, caller row,
            // sample and IdRiga, or is appended if none matches. When no saved state was read, the
            // list still holds these same rows, so each one is removed and re-added, which leaves
            // them ordered by NrCampione and IdRiga.
            foreach (var rigaDaAggiungere in righeDichiarazioneDB) {
                RigaDichiarazione rigaTemp = Entity.RigheDichiarazioneUnfiltered.FirstOrDefault(
                                a => a.IdDichiarazione == rigaDaAggiungere.IdDichiarazione &&
                                a.IdModulo == rigaDaAggiungere.IdModulo &&
                                a.IdRigaChiamante == rigaDaAggiungere.IdRigaChiamante &&
                                a.NrCampione == rigaDaAggiungere.NrCampione &&
                                a.IdRiga == rigaDaAggiungere.IdRiga
                                );
                if (rigaTemp != null) {
                    Entity.RigheDichiarazioneUnfiltered.Remove(rigaTemp);
                }
                Entity.RigheDichiarazioneUnfiltered.Add(rigaDaAggiungere);
            }
            // The highest sample present decides where generation starts; an empty list gives 0,
            // so generation starts at sample 1.
            int ultimoCampione = 0;
            if (Entity.RigheDichiarazioneUnfiltered.Count > 0) {
                ultimoCampione = Entity.RigheDichiarazioneUnfiltered.Max(a => a.NrCampione);
            }
            // Samples after the last one present, up to NrTotaleCampioni, get blank rows: with 3
            // samples required and rows only for sample 1, samples 2 and 3 are generated. If the
            // rows already reach or pass the total, nothing is added or removed.
            if (ultimoCampione < Entity.NrTotaleCampioni) {
                for (int j = ultimoCampione + 1; j <= Entity.NrTotaleCampioni; j++) {
                    RiempiRigheCampione(modulo, j);
                }
            }
        }

        /// <summary>
        /// Appends one blank row per module row for the given sample, in NrRiga order, and returns
        /// one more than the number of rows added.
        /// </summary>
        private int RiempiRigheCampione(Modulo modulo, int nrCampione) {
            // IdRiga and NrRiga are renumbered from 1 within the sample rather than copied from
            // the module. A module whose rows are numbered 10, 20 and 30 yields rows 1, 2 and 3,
            // and the method returns 4; the link to the module row is kept in IdRigaModulo.
            int numRow = 1;
            foreach (var rigaModulo in modulo.Righe.OrderBy(a => a.NrRiga)) {
                RigaDichiarazione rigaDaAggiungere = new RigaDichiarazione();
                rigaDaAggiungere.IdDichiarazione = Entity.IdDichiarazione;
                rigaDaAggiungere.IdModulo = Entity.IdModulo;
                rigaDaAggiungere.IdRigaModulo = rigaModulo.IdRiga;
                rigaDaAggiungere.IdRigaChiamante = Entity.IdRigaChiamante;
                rigaDaAggiungere.NrCampione = nrCampione;
                rigaDaAggiungere.IdRiga = numRow;
                rigaDaAggiungere.NrRiga = numRow;
                rigaDaAggiungere.TipoRisposta = rigaModulo.TipoRisposta;
                rigaDaAggiungere.TipoDatoInfo = rigaModulo.TipoDatoInfo;
                rigaDaAggiungere.Descrizione = rigaModulo.Descrizione;
                rigaDaAggiungere.CodUnMis = rigaModulo.CodUnMis;
                rigaDaAggiungere.PunteggioMassimo = rigaModulo.PunteggioMassimo;
                rigaDaAggiungere.CodRisposta = rigaModulo.CodRisposta;
                rigaDaAggiungere.CodUnMis = rigaModulo.CodUnMis;
                rigaDaAggiungere.ValoreMinimoGiallo = rigaModulo.ValoreMinimoGiallo;
                rigaDaAggiungere.ValoreMassimoGiallo = rigaModulo.ValoreMassimoGiallo;
                rigaDaAggiungere.ValoreMinimoVerde = rigaModulo.ValoreMinimoVerde;
                rigaDaAggiungere.ValoreMassimoVerde = rigaModulo.ValoreMassimoVerde;
                rigaDaAggiungere.Facoltativa = rigaModulo.Facoltativa;
                rigaDaAggiungere.IdDocumentazione = rigaModulo.IdDocumentazione;
                // One database query per row resolves the documentation code, which is empty when
                // no QLTDocumentazione row matches.
                rigaDaAggiungere.CodiceDocumentazione = GetCodiceDocumentazione(rigaModulo.IdDocumentazione);

                // Only Sottoinsieme answers look up their Risposta to take UsaPunteggio; other
                // answer types leave it at its default.
                if (rigaModulo.TipoRisposta == TipoRisposta.Sottoinsieme) {
                    Risposta risposta = AlbeTorGestioneQualita.GetRisposta(AlbeTor, rigaModulo.CodRisposta);
                    rigaDaAggiungere.UsaPunteggio = risposta.UsaPunteggio;
                }
                numRow++;
                Entity.RigheDichiarazioneUnfiltered.Add(rigaDaAggiungere);
            }
            return numRow;
        }

        /// <summary>
        /// Reads the Codice of a documentation record by id, using the first returned row; it
        /// returns an empty string when no record exists.
        /// </summary>
        private string GetCodiceDocumentazione(int idDocumentazione) {
            DataDB database = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable dt = new DataTable();
            parameters.Add(new DataParameter("IdDocumentazione", DataType.Int, idDocumentazione));
            string sql = "SELECT Codice FROM QLTDocumentazione WHERE IdDocumentazione = @IdDocumentazione";
            database.ExecuteRead(dt, sql, parameters);
            if (dt.Rows.Count > 0) {
                return DataTableHelper.GetField<string>(dt.Rows[0], "Codice");
            } else {
                return "";
            }
        }

        /// <summary>
        /// Reads the description of one answer line, identified by answer code and line id, from
        /// QLTRispostaRighe; it returns an empty string when no line matches.
        /// </summary>
        private string GetDescrizioneRisposta(string codRisposta, int idRigaRisposta) {
            DataDB database = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable dt = new DataTable();
            parameters.Add(new DataParameter("CodRisposta", DataType.String, codRisposta));
            parameters.Add(new DataParameter("IdRigaRisposta", DataType.Int, idRigaRisposta));
            string sql = "SELECT Descrizione FROM QLTRispostaRighe WHERE CodRisposta = @CodRisposta AND IdRiga = @IdRigaRisposta";
            database.ExecuteRead(dt, sql, parameters);
            if (dt.Rows.Count > 0) {
                return DataTableHelper.GetField<string>(dt.Rows[0], "Descrizione");
            } else {
                return "";
            }
        }

        /// <summary>
        /// Reports whether a declaration header already exists for this caller type, caller, caller
        /// row and module; any count above zero counts as saved.
        /// </summary>
        private bool EsisteStatoSalvato() {
            DataDB database = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters
            {
               new DataParameter("TipoChiamante",DataType.Int,Entity.TipoChiamante),
               new DataParameter("IdChiamante",DataType.Int,Entity.IdChiamante),
               new DataParameter("IdRigaChiamante",DataType.Int,Entity.IdRigaChiamante),
               new DataParameter("IdModulo",DataType.Int,Entity.IdModulo),
            };
            string sql = "SELECT COUNT(*) FROM QLTDichiarazioneTesta WHERE TipoChiamante = @TipoChiamante AND IdChiamante = @IdChiamante AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
            return database.ExecuteScalar<int>(sql, parameters) > 0;
        }

        /// <summary>
        /// Stores in Entity.IdDichiarazione the id of the header matching the same four keys as
        /// EsisteStatoSalvato, then replaces RigheDichiarazioneUnfiltered with that declaration's
        /// saved rows for the current module and caller row.
        /// </summary>
        private void LeggiStatoSalvato() {
            DataDB database = DataDBFactory.DBCreate();
            string sql = "";
            DataParameters parameters = new DataParameters
            {
               new DataParameter("TipoChiamante",DataType.Int,Entity.TipoChiamante),
               new DataParameter("IdChiamante",DataType.Int,Entity.IdChiamante),
               new DataParameter("IdRigaChiamante",DataType.Int,Entity.IdRigaChiamante),
               new DataParameter("IdModulo",DataType.Int,Entity.IdModulo),
            };

            sql = "SELECT IdDichiarazione FROM QLTDichiarazioneTesta WHERE TipoChiamante = @TipoChiamante AND IdChiamante = @IdChiamante AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
            Entity.IdDichiarazione = database.ExecuteScalar<int>(sql, parameters);
            // When the header id comes back as 0, the row list is left untouched.
            if (Entity.IdDichiarazione > 0) {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("IdDichiarazione", DataType.Int, Entity.IdDichiarazione));
                parameters.Add(new DataParameter("IdModulo", DataType.Int, Entity.IdModulo));
                parameters.Add(new DataParameter("IdRigaChiamante", DataType.Int, Entity.IdRigaChiamante));
                // The query depends on the module type. For CicloCollaudo, rows are joined to the
                // module rows for Facoltativa and the documentation code, and the unit of measure
                // falls back to the module row's when the saved one is null or empty. Questionario
                // joins only for Facoltativa. Other types read the saved rows alone. The inner
                // joins drop saved rows whose module row does not exist.
                if (Entity.TipoModulo == TipoModulo.CicloCollaudo) {
                    sql = @"SELECT QLTDichiarazioneRighe.*, QLTDocumentazione.IdDocumentazione, CodiceDocumentazione = QLTDocumentazione.Codice, QLTModuloRigheCicloCollaudo.Facoltativa, 
                                    CodUnMis = CASE WHEN ISNULL(QLTDichiarazioneRighe.CodUnMis, '') <> '' THEN QLTDichiarazioneRighe.CodUnMis ELSE QLTModuloRigheCicloCollaudo.CodUnMis END 
                            FROM QLTDichiarazioneRighe 
                            INNER JOIN  QLTModuloRigheCicloCollaudo ON QLTDichiarazioneRighe.IdModulo = QLTModuloRigheCicloCollaudo.IdModulo AND QLTDichiarazioneRighe.IdRigaModulo = QLTModuloRigheCicloCollaudo.IdRiga
                            LEFT JOIN QLTDocumentazione ON QLTDocumentazione.IdDocumentazione = QLTModuloRigheCicloCollaudo.IdDocumentazione
                            WHERE IdDichiarazione = @IdDichiarazione AND IdRigaChiamante = @IdRigaChiamante AND QLTDichiarazioneRighe.IdModulo = @IdModulo";
                } else if (Entity.TipoModulo == TipoModulo.Questionario) {
                    sql = @"SELECT QLTDichiarazioneRighe.*, QLTModuloRigheQuestionario.Facoltativa
                                FROM QLTDichiarazioneRighe 
                                INNER JOIN QLTModuloRigheQuestionario  ON QLTDichiarazioneRighe.IdModulo = QLTModuloRigheQuestionario.IdModulo AND QLTDichiarazioneRighe.IdRigaModulo = QLTModuloRigheQuestionario.IdRiga
                                WHERE IdDichiarazione = @IdDichiarazione AND IdRigaChiamante = @IdRigaChiamante AND QLTDichiarazioneRighe.IdModulo = @IdModulo";
                } else {
                    sql = "SELECT * FROM QLTDichiarazioneRighe WHERE IdDichiarazione = @IdDichiarazione AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
                }
                Entity.RigheDichiarazioneUnfiltered = database.ExecuteRead<List<RigaDichiarazione>>(sql, parameters);
                // Only Documentazione rows get a display Info: dates as dd/MM/yyyy and non-zero
                // numbers in the user's Quantita format, with a null date or a zero shown as
                // empty; text is copied as is. Any other TipoDatoInfo leaves Info as it was read.
                foreach (var righeDocumentazione in Entity.RigheDichiarazioneUnfiltered.Where(p => p.TipoRisposta == TipoRisposta.Documentazione)) {
                    switch (righeDocumentazione.TipoDatoInfo) {
                        case TipoDatoInfo.Data:
                            if (!DBHelper.IsNullDate(righeDocumentazione.InfoData)) {
                                righeDocumentazione.Info = righeDocumentazione.InfoData.ToString("dd/MM/yyyy");
                            } else {
                                righeDocumentazione.Info = "";
                            }
                            break;
                        case TipoDatoInfo.Numerico:
                            if (righeDocumentazione.InfoNumerico != 0) {
                                righeDocumentazione.Info = righeDocumentazione.InfoNumerico.ToString(UserContext.Current.FormatInfoList["Quantita"]);
                            } else {
                                righeDocumentazione.Info = "";
                            }
                            break;
                        case TipoDatoInfo.Testo:
                            righeDocumentazione.Info = righeDocumentazione.InfoTesto;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads into RigheDichiarazionePerCalcoloPercentuale the saved rows of the declaration for
        /// the same caller and caller row but for IdModuloPerCalcoloPercentuale, following the same
        /// steps as LeggiStatoSalvato, including the Info formatting.
        /// </summary>
        private void LeggiDichiarazioniPerCalcoloPercentualeSalvate() {
            DataTable dt = new DataTable();
            DataDB database = DataDBFactory.DBCreate();
            string sql = "";
            DataParameters parameters = new DataParameters
            {
               new DataParameter("TipoChiamante",DataType.Int,Entity.TipoChiamante),
               new DataParameter("IdChiamante",DataType.Int,Entity.IdChiamante),
               new DataParameter("IdRigaChiamante",DataType.Int,Entity.IdRigaChiamante),
               new DataParameter("IdModulo",DataType.Int,Entity.IdModuloPerCalcoloPercentuale),
            };
            // Reset first, so the list is empty rather than stale when no such declaration exists.
            Entity.RigheDichiarazionePerCalcoloPercentuale = new List<RigaDichiarazione>();
            sql = "SELECT IdDichiarazione FROM QLTDichiarazioneTesta WHERE TipoChiamante = @TipoChiamante AND IdChiamante = @IdChiamante AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
            int IdDichiarazione = 0;
            database.ExecuteRead(dt, sql, parameters);
            // Only the first matching header is used; with no header the id stays 0 and nothing
            // more is read.
            if (dt.Rows.Count > 0) {
                IdDichiarazione = DataTableHelper.GetField<int>(dt.Rows[0], "IdDichiarazione");
            }
            if (IdDichiarazione > 0) {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("IdDichiarazione", DataType.Int, IdDichiarazione));
                parameters.Add(new DataParameter("IdModulo", DataType.Int, Entity.IdModuloPerCalcoloPercentuale));
                parameters.Add(new DataParameter("IdRigaChiamante", DataType.Int, Entity.IdRigaChiamante));
                // The query is chosen by the current entity's TipoModulo, the same test
                // LeggiStatoSalvato makes.
                if (Entity.TipoModulo == TipoModulo.CicloCollaudo) {
                    sql = "SELECT QLTDichiarazioneRighe.*, QLTDocumentazione.IdDocumentazione, CodiceDocumentazione = QLTDocumentazione.Codice, QLTModuloRigheCicloCollaudo.Facoltativa, \r\n                                    CodUnMis = CASE WHEN ISNULL(QLTDichiarazioneRighe.CodUnMis, '') <> '' THEN QLTDichiarazioneRighe.CodUnMis ELSE QLTModuloRigheCicloCollaudo.CodUnMis END \r\n                            FROM QLTDichiarazioneRighe \r\n                            INNER JOIN  QLTModuloRigheCicloCollaudo ON QLTDichiarazioneRighe.IdModulo = QLTModuloRigheCicloCollaudo.IdModulo AND QLTDichiarazioneRighe.IdRigaModulo = QLTModuloRigheCicloCollaudo.IdRiga\r\n                            LEFT JOIN QLTDocumentazione ON QLTDocumentazione.IdDocumentazione = QLTModuloRigheCicloCollaudo.IdDocumentazione\r\n                            WHERE IdDichiarazione = @IdDichiarazione AND IdRigaChiamante = @IdRigaChiamante AND QLTDichiarazioneRighe.IdModulo = @IdModulo";
                } else if (Entity.TipoModulo == TipoModulo.Questionario) {
                    sql = "SELECT QLTDichiarazioneRighe.*, QLTModuloRigheQuestionario.Facoltativa\r\n                                FROM QLTDichiarazioneRighe \r\n                                INNER JOIN QLTModuloRigheQuestionario  ON QLTDichiarazioneRighe.IdModulo = QLTModuloRigheQuestionario.IdModulo AND QLTDichiarazioneRighe.IdRigaModulo = QLTModuloRigheQuestionario.IdRiga\r\n                                WHERE IdDichiarazione = @IdDichiarazione AND IdRigaChiamante = @IdRigaChiamante AND QLTDichiarazioneRighe.IdModulo = @IdModulo";
                } else {
                    sql = "SELECT * FROM QLTDichiarazioneRighe WHERE IdDichiarazione = @IdDichiarazione AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
                }
                Entity.RigheDichiarazionePerCalcoloPercentuale = database.ExecuteRead<List<RigaDichiarazione>>(sql, parameters);
                foreach (var righeDocumentazione in Entity.RigheDichiarazionePerCalcoloPercentuale.Where(p => p.TipoRisposta == TipoRisposta.Documentazione)) {
                    switch (righeDocumentazione.TipoDatoInfo) {
                        case TipoDatoInfo.Data:
                            if (!DBHelper.IsNullDate(righeDocumentazione.InfoData)) {
                                righeDocumentazione.Info = righeDocumentazione.InfoData.ToString("dd/MM/yyyy");
                            } else {
                                righeDocumentazione.Info = "";
                            }
                            break;
                        case TipoDatoInfo.Numerico:
                            if (righeDocumentazione.InfoNumerico != 0) {
                                righeDocumentazione.Info = righeDocumentazione.InfoNumerico.ToString(UserContext.Current.FormatInfoList["Quantita"]);
                            } else {
                                righeDocumentazione.Info = "";
                            }
                            break;
                        case TipoDatoInfo.Testo:
                            righeDocumentazione.Info = righeDocumentazione.InfoTesto;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a master/detail history of other completed declarations of the same module made
        /// on control reports, as a temporary 1-N table linked on RelationInfo, and adds it to the
        /// result.
        /// </summary>
        protected virtual void AggiornaStoricoRdC(ResultEntity resultStorico) {
            string esitoSelect = "";
            // The outcome shown for each history entry is the report row's supply outcome for
            // Fornitura declarations and its sample outcome otherwise.
            if (Entity.TipoDichiarazione == TipoDichiarazione.Fornitura) {
                esitoSelect = "RR.EsitoFornitura";
            } else {
                esitoSelect = "RR.EsitoCampione";
            }
            DataDB database = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            // Parameters are added only when their filter is used, and one set serves both
            // queries. The detail query appends the same conditions, so both tables cover the same
            // declarations.
            parameters.Add(new DataParameter("@IdDichiarazione", DataType.Int, Entity.IdDichiarazione));
            parameters.Add(new DataParameter("@IdModulo", DataType.Int, Entity.IdModulo));

            // RelationInfo joins IdDichiarazione, IdModulo, IdRigaChiamante and NrCampione with
            // underscores: declaration 15, module 3, caller row 2, sample 1 gives 15_3_2_1, and
            // the detail rows build the same key. Headers with TipoChiamante 1 are kept, except
            // the current declaration and any declaration that has a row whose IdRigaModulo or
            // RigaCompilata is 0.
            string sqlPrimaryTable = $@"SELECT DT.*, RT.CodArt, RT.NumeroRapporto, RT.DataRapporto, AL.CodLotto, AM.CodMatricola, 
                                  EsitoRiga = {esitoSelect},
                                  RelationInfo = CAST(DT.IdDichiarazione AS VARCHAR(50)) + '_' + CAST(DT.IdModulo AS VARCHAR(50)) + '_' + CAST(DT.IdRigaChiamante AS VARCHAR(50)) + '_' + CAST(DT.NrCampione AS VARCHAR(50)) 
                                  INTO {TempTablePlaceHolder}
                                  FROM QLTDichiarazioneTesta DT
                                  INNER JOIN QLTRapportoCollaudoTesta RT
                                     ON DT.IdChiamante = RT.IdRapporto AND DT.TipoChiamante = 1
                                  INNER JOIN QLTRapportoCollaudoRighe RR
                                     ON DT.IdChiamante = RR.IdRapporto AND DT.IdRigaChiamante = RR.IdRiga AND DT.TipoChiamante = 1
                                  LEFT JOIN MAGAnagraficaLotti AL
                                     ON RR.IdLotto = AL.IdLotto
                                  LEFT JOIN MAGAnagraficaMatricole AM
                                     ON RR.IdMatricola = AM.IdMatricola
                                  WHERE DT.IdModulo = @IdModulo AND DT.IdDichiarazione <> @IdDichiarazione AND 
                                        DT.IdDichiarazione NOT IN (SELECT DISTINCT IdDichiarazione FROM QLTDichiarazioneRighe WHERE IdRigaModulo = 0) AND
                                        DT.IdDichiarazione NOT IN (SELECT DISTINCT IdDichiarazione FROM QLTDichiarazioneRighe WHERE RigaCompilata = 0)";
            // Optional filters are article, report date on or after DataStorico, and inspection
            // level; each is skipped when blank or a null date.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloStorico)) {
                parameters.Add(new DataParameter("@Articolo", DataType.String, Entity.ArticoloStorico));
                sqlPrimaryTable += " AND RT.CodArt = @Articolo";
            }
            if (!DBHelper.IsNullDate(Entity.DataStorico)) {
                parameters.Add(new DataParameter("@Data", DataType.Date, Entity.DataStorico));
                sqlPrimaryTable += " AND RT.DataRapporto >= @Data";
            }
            if (!string.IsNullOrWhiteSpace(Entity.LivelloIspezioneStorico)) {
                parameters.Add(new DataParameter("@LivelloIspezione", DataType.String, Entity.LivelloIspezioneStorico));
                sqlPrimaryTable += " AND RT.CodLivelloIspezione = @LivelloIspezione";
            }
            // Detail Info is built in SQL from TipoDatoInfo: 1 copies the text, 2 formats the date
            // with style 103 (dd/mm/yyyy), and 3 casts the number without the user's format.
            string sqlSlaveTable = $@"SELECT DR.*, 
                                Info = CASE 
			                                WHEN TipoDatoInfo = 1 THEN InfoTesto
			                                WHEN TipoDatoInfo = 2 THEN CONVERT(VARCHAR, InfoData, 103)
			                                WHEN TipoDatoInfo = 3 THEN CAST(InfoNumerico AS VARCHAR)
		                               END,
                                 RelationInfo = CAST(DR.IdDichiarazione AS VARCHAR(50)) + '_' + CAST(DR.IdModulo AS VARCHAR(50)) + '_' + CAST(DR.IdRigaChiamante AS VARCHAR(50)) + '_' + CAST(DR.NrCampione AS VARCHAR(50)) 
                                 INTO {TempTablePlaceHolder}                                 
                                 FROM QLTDichiarazioneRighe DR
                                 INNER JOIN QLTDichiarazioneTesta DT
                                     ON DR.IdDichiarazione = DT.IdDichiarazione AND DR.IdModulo = DT.IdModulo AND DR.IdRigaChiamante = DT.IdRigaChiamante AND DR.NrCampione = DT.NrCampione
                                 INNER JOIN QLTRapportoCollaudoTesta RT
                                     ON DT.IdChiamante = RT.IdRapporto AND DT.TipoChiamante = 1
                                 INNER JOIN QLTRapportoCollaudoRighe RR
                                     ON DT.IdChiamante = RR.IdRapporto AND DT.IdRigaChiamante = RR.IdRiga AND DT.TipoChiamante = 1
                                 WHERE DT.IdModulo = @IdModulo AND DT.IdDichiarazione <> @IdDichiarazione AND 
                                       DT.IdDichiarazione NOT IN (SELECT DISTINCT IdDichiarazione FROM QLTDichiarazioneRighe WHERE IdRigaModulo = 0) AND
                                       DT.IdDichiarazione NOT IN (SELECT DISTINCT IdDichiarazione FROM QLTDichiarazioneRighe WHERE RigaCompilata = 0)";
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloStorico)) {
                sqlSlaveTable += " AND RT.CodArt = @Articolo";
            }
            if (!DBHelper.IsNullDate(Entity.DataStorico)) {
                sqlSlaveTable += " AND RT.DataRapporto >= @Data";
            }
            if (!string.IsNullOrWhiteSpace(Entity.LivelloIspezioneStorico)) {
                sqlSlaveTable += " AND RT.CodLivelloIspezione = @LivelloIspezione";

            }
            // Both queries, their shared parameters and the RelationInfo relation go to
            // CreateTempTable1N under the name RigheStorico; the table is refreshed before it is
            // returned.
            TempTable1N table = CreateTempTable1N<RigaStoricoRdCMaster, RigaStoricoSlave>("RigheStorico", sqlPrimaryTable, parameters,
                sqlSlaveTable, parameters, new PropertyRelation("RelationInfo", "RelationInfo", DataType.String));
            Refresh(table);
            resultStorico.Data.Add(table);
        }

        /// <summary>
        /// Same structure as AggiornaStoricoRdC, for supplier questionnaires: headers with
        /// TipoChiamante 2, sample 1 only, joined to the supplier's questionnaire, registry entry
        /// and qualification class, with the same RelationInfo key and the same exclusions.
        /// </summary>
        protected virtual void AggiornaStoricoFornitore(ResultEntity resultStorico) {
            DataDB database = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDichiarazione", DataType.Int, Entity.IdDichiarazione));
            parameters.Add(new DataParameter("@IdModulo", DataType.Int, Entity.IdModulo));

            string sqlPrimaryTable = $@"SELECT DT.*, A.RagioneSociale, F.CodClasseQualificazione, QF.Descrizione AS DescrizioneClasseQualificazione, QR.DataQuestionario, 
                                  RelationInfo = CAST(DT.IdDichiarazione AS VARCHAR(50)) + '_' + CAST(DT.IdModulo AS VARCHAR(50)) + '_' + CAST(DT.IdRigaChiamante AS VARCHAR(50)) + '_' + CAST(DT.NrCampione AS VARCHAR(50)) 
                                  INTO {TempTablePlaceHolder}
                                  FROM QLTDichiarazioneTesta DT
                                  INNER JOIN STDAnagraficaFornitoriQuestionari QR
                                      ON DT.IdChiamante = QR.IdAnagrafica AND DT.IdRigaChiamante = QR.IdRiga AND DT.TipoChiamante = 2
                                  INNER JOIN STDAnagrafiche A
	                                  ON DT.IdChiamante = A.IdAnagrafica
                                  INNER JOIN STDAnagraficaFornitori F
	                                  ON A.IdAnagrafica = F.IdAnagrafica
                                  INNER JOIN QLTClasseQualFornitori QF
	                                  ON F.CodClasseQualificazione = QF.CodClasse
                                  WHERE DT.NrCampione = 1 AND QR.IdModulo = @IdModulo AND DT.IdDichiarazione <> @IdDichiarazione AND 
                                        DT.IdDichiarazione NOT IN (SELECT DISTINCT IdDichiarazione FROM QLTDichiarazioneRighe WHERE IdRigaModulo = 0) AND
                                        DT.IdDichiarazione NOT IN (SELECT DISTINCT IdDichiarazione FROM QLTDichiarazioneRighe WHERE RigaCompilata = 0)";
            // Filters are the supplier when IdAnagraficaStorico is above 0, the questionnaire date
            // on or after DataStorico, and the qualification class's inspection level; the detail
            // query repeats them with the same parameters.
            if (Entity.IdAnagraficaStorico > 0) {
                parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagraficaStorico));
                sqlPrimaryTable += " AND DT.IdChiamante = @IdAnagrafica";
            }
            if (!DBHelper.IsNullDate(Entity.DataStorico)) {
                parameters.Add(new DataParameter("@Data", DataType.Date, Entity.DataStorico));
                sqlPrimaryTable += " AND QR.DataQuestionario >= @Data";
            }
            if (!string.IsNullOrWhiteSpace(Entity.LivelloIspezioneStorico)) {
                parameters.Add(new DataParameter("@LivelloIspezione", DataType.String, Entity.LivelloIspezioneStorico));
                sqlPrimaryTable += " AND QF.LivelloIspezione = @LivelloIspezione";
            }

            string sqlSlaveTable = $@"SELECT DR.*, 
                                 Info = CASE 
			                                WHEN TipoDatoInfo = 1 THEN InfoTesto
			                                WHEN TipoDatoInfo = 2 THEN CONVERT(VARCHAR, InfoData, 103)
			                                WHEN TipoDatoInfo = 3 THEN CAST(InfoNumerico AS VARCHAR)
		                               END,
                                 RelationInfo = CAST(DR.IdDichiarazione AS VARCHAR(50)) + '_' + CAST(DR.IdModulo AS VARCHAR(50)) + '_' + CAST(DR.IdRigaChiamante AS VARCHAR(50)) + '_' + CAST(DR.NrCampione AS VARCHAR(50)) 
                                 INTO {TempTablePlaceHolder}                                 
                                 FROM QLTDichiarazioneRighe DR
                                 INNER JOIN QLTDichiarazioneTesta DT
                                     ON DR.IdDichiarazione = DT.IdDichiarazione AND DR.IdModulo = DT.IdModulo AND DR.IdRigaChiamante = DT.IdRigaChiamante AND DR.NrCampione = DT.NrCampione
                                 INNER JOIN STDAnagraficaFornitoriQuestionari QR
                                     ON DT.IdChiamante = QR.IdAnagrafica AND DT.IdRigaChiamante = QR.IdRiga AND DT.TipoChiamante = 2
                                 INNER JOIN STDAnagraficaFornitori F
	                                 ON DT.IdChiamante = F.IdAnagrafica
                                 INNER JOIN QLTClasseQualFornitori QF
	                                 ON F.CodClasseQualificazione = QF.CodClasse
                                 WHERE DR.NrCampione = 1 AND DT.IdModulo = @IdModulo AND DT.IdDichiarazione <> @IdDichiarazione AND
                                       DT.IdDichiarazione NOT IN (SELECT DISTINCT IdDichiarazione FROM QLTDichiarazioneRighe WHERE IdRigaModulo = 0) AND
                                       DT.IdDichiarazione NOT IN (SELECT DISTINCT IdDichiarazione FROM QLTDichiarazioneRighe WHERE RigaCompilata = 0)";
            if (Entity.IdAnagraficaStorico > 0) {
                sqlSlaveTable += " AND DT.IdChiamante = @IdAnagrafica";
            }
            if (!DBHelper.IsNullDate(Entity.DataStorico)) {
                sqlSlaveTable += " AND QR.DataQuestionario >= @Data";
            }
            if (!string.IsNullOrWhiteSpace(Entity.LivelloIspezioneStorico)) {
                sqlSlaveTable += " AND QF.LivelloIspezione = @LivelloIspezione";

            }
            TempTable1N table = CreateTempTable1N<RigaStoricoFornitoreMaster, RigaStoricoSlave>("RigheStorico", sqlPrimaryTable, parameters,
                sqlSlaveTable, parameters, new PropertyRelation("RelationInfo", "RelationInfo", DataType.String));
            Refresh(table);
            resultStorico.Data.Add(table);
        }

        /// <summary>
        /// Copies the answers of the history detail rows flagged IsSelected into the current rows
        /// and returns the updated list; otherwise it returns only a warning.
        /// </summary>
        protected virtual void ImportaStorico(ResultEntity resultStoricoImport) {
            // No history table, or no selected detail row, gives the same warning and changes
            // nothing.
            if (Entity.RigheStorico != null) {
                DataDB database = DataDBFactory.DBCreate();
                // The flags are read from the detail temporary table, the same one
                // OnDataSlaveChanged_Master_IsSelected clears.
                string sqlSelect = "SELECT * FROM " + Entity.RigheStorico.Slave.TableName + " WHERE IsSelected = 1";
                List<RigaStoricoSlave> righeStoricoList = database.ExecuteRead<List<RigaStoricoSlave>>(sqlSelect);
                if (righeStoricoList.Count > 0) {
                    bool importazioneRigheOk = true;
                    // A module row may take its answer from one history row only. Every selected
                    // row that shares its IdRigaModulo with another adds a warning naming the
                    // sample-1 row number, so selected rows 4, 4 and 7 give two warnings and
                    // nothing is imported.
                    foreach (var rigaStorico in righeStoricoList) {
                        var righeSceltePerStessoModulo = righeStoricoList.Where(a => a.IdRigaModulo == rigaStorico.IdRigaModulo);
                        if (righeSceltePerStessoModulo != null && righeSceltePerStessoModulo.Count() > 1) {
                            var rigaTemp = Entity.RigheDichiarazioneUnfiltered.FirstOrDefault(a => a.NrCampione == 1 && a.IdRigaModulo == rigaStorico.IdRigaModulo);
                            resultStoricoImport.MessageList.Add(new MessageItem($"Attenzione: si sta selezionando la riga {rigaTemp.NrRiga} su più rapporti. Situazione incongruente", -1, MessageType.Warning));
                            importazioneRigheOk = false;
                        }
                    }
                    // Import runs only when no conflict was found; the updated list is returned
                    // under the key RigheDichiarazioneUnfiltered with a confirmation message.
                    if (importazioneRigheOk) {
                        RiempiRigheDaStorico(righeStoricoList);
                        resultStoricoImport.Data.Add("RigheDichiarazioneUnfiltered", Entity.RigheDichiarazioneUnfiltered);
                        resultStoricoImport.MessageList.Add(new MessageItem("Importazione storico eseguita con successo", -1, MessageType.Info));
                    }
                } else {
                    resultStoricoImport.MessageList.Add(new MessageItem("Selezionare almeno una riga da importare", -1, MessageType.Warning));
                }
            } else {
                resultStoricoImport.MessageList.Add(new MessageItem("Selezionare almeno una riga da importare", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Applies the selection to every sample from 1 to NrTotaleCampioni when
        /// ImportaSuTuttiCampioni is set, otherwise only to the current sample Entity.NrCampione.
        /// </summary>
        protected virtual void RiempiRigheDaStorico(List<RigaStoricoSlave> righeStoricoSelectedList) {
            if (Entity.ImportaSuTuttiCampioni) {
                for (int i = 1; i <= Entity.NrTotaleCampioni; i++) {
                    ValorizzaRigaDichiarazione(righeStoricoSelectedList, i);
                }
            } else {
                ValorizzaRigaDichiarazione(righeStoricoSelectedList, Entity.NrCampione);
            }
        }

        /// <summary>
        /// For each selected history row, overwrites the answer fields of the row in the given
        /// sample that has the same IdRigaModulo; history rows with no such row are skipped.
        /// </summary>
        private void ValorizzaRigaDichiarazione(List<RigaStoricoSlave> righeStoricoSelectedList, int nrCampione) {
            foreach (var rigaStorico in righeStoricoSelectedList) {
                RigaDichiarazione rigaTemp = Entity.RigheDichiarazioneUnfiltered.FirstOrDefault(a => a.NrCampione == nrCampione && a.IdRigaModulo == rigaStorico.IdRigaModulo);
                if (rigaTemp != null) {
                    rigaTemp.TipoRisposta = rigaStorico.TipoRisposta;
                    rigaTemp.TipoDatoInfo = rigaStorico.TipoDatoInfo;
                    rigaTemp.CodRisposta = rigaStorico.CodRisposta;
                    rigaTemp.IdRigaRisposta = rigaStorico.IdRigaRisposta;
                    // The answer description is re-read from the answer lines, one query per row,
                    // rather than taken from the history row.
                    rigaTemp.DescrizioneRisposta = GetDescrizioneRisposta(rigaStorico.CodRisposta, rigaStorico.IdRigaRisposta);
                    rigaTemp.CodUnMis = rigaStorico.CodUnMis;
                    rigaTemp.Misura = rigaStorico.Misura;
                    rigaTemp.Punteggio = rigaStorico.Punteggio;
                    rigaTemp.Info = rigaStorico.Info;
                    rigaTemp.Check = rigaStorico.Check;
                    // UsaPunteggio is refreshed only for Sottoinsieme answers; other types keep
                    // the value the row already had.
                    if (rigaStorico.TipoRisposta == TipoRisposta.Sottoinsieme) {
                        Risposta risposta = AlbeTorGestioneQualita.GetRisposta(AlbeTor, rigaStorico.CodRisposta);
                        rigaTemp.UsaPunteggio = risposta.UsaPunteggio;
                    }
                }
            }
        }

    }
}
