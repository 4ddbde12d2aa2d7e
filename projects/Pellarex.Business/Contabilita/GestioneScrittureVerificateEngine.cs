/*
 * Lets a user reconcile the ledger rows posted to one account. Read fills in default filters and
 * posting settings, and the "Refresh" action copies the matching rows into a temp table where the
 * user marks rows as selected. OnSelectAll totals the selected debit and credit amounts into a
 * Scostamento. On "Save", which CheckEntity validates, the selected rows' Verificata flag in
 * COGPrimeNoteRCont is set or cleared, and the group tables COGScrittureVerificateTeste/Righe are
 * filled or pruned. When EffettuaRegistrazione is set, a journal entry offsetting the Scostamento
 * is first built through a PrimaNotaEngine, and all writes then run in one transaction.
 */
namespace Pellarex.Contabilita
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;

    /// <summary>
    /// Every query here works on the temp table named by Entity.RigheContabili.TableName, so
    /// selection totals, checks and Save all depend on the rows loaded by the last Refresh.
    /// </summary>
    public class GestioneScrittureVerificateEngine : ActionViewEngineBase {

        /// <summary>
        /// The constructor is protected, so only a derived type can create this engine; item is
        /// passed to the base unchanged.
        /// </summary>
        protected GestioneScrittureVerificateEngine(string item)
            : base(item) {
        }

        /// <summary>
        /// Typed view of the base field mEntity; the cast throws if the base holds an entity of
        /// another type.
        /// </summary>
        protected GestioneScrittureVerificateEntity Entity {
            get { return (GestioneScrittureVerificateEntity) this.mEntity; }
        }

        /// <summary>
        /// The base read runs first so Entity exists before the defaults below are written onto it.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param) {
            base.Read(param);

            Esercizio esercizio = this.AlbeTor.GetEsercizio(UserContext.Current.DataApplicazione);
            this.Entity.SetEsercizioRegistrazione(esercizio);
            // The registration date filter defaults to the span from the start of the fiscal year
            // containing the application date up to that date; if no valid year is found the
            // filter keeps whatever the base read left.
            if (esercizio.IsValid) {
                this.Entity.DaDataRegistrazione = esercizio.DataInizio;
                this.Entity.ADataRegistrazione = UserContext.Current.DataApplicazione;
            }
            this.Entity.AbilitaGestioneDateValidita = this.AlbeTor.GetParametriAzienda().AbilitaGestioneDateValidita;

            // Fixed default causale and proprietà codes for the offsetting entry; the user can
            // change them before saving.
            this.Entity.CodCausaleRegistrazione = "GC";
            this.Entity.CodProprietaRegistrazione = "DFPN";
            this.Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            this.Entity.RegistrazioneDettagliata = true;
            if (!string.IsNullOrWhiteSpace(this.Entity.CodProprietaRegistrazione)) {
                ProprietaDocumentoContabile proprietaDocumento = this.AlbeTor.GetProprietaDocumentoContabile(this.Entity.CodProprietaRegistrazione);
                // The sezionale is taken from the proprietà only when the lookup is valid;
                // otherwise it stays as it was, and CheckEntity reports it if a registration is
                // requested with it empty.
                if (proprietaDocumento.IsValid) {
                    this.Entity.SezionaleContabileRegistrazione = proprietaDocumento.SezionaleContabileDefinitivo;
                }
            }

            return this.Entity;
        }

        /// <summary>
        /// Unlike Read, this keeps the template's values and only derives the fiscal year from the
        /// template's DataRegistrazione rather than from the application date.
        /// </summary>
        protected override AbstractActionViewEntity ReadFromTemplate(string templateName) {
            base.ReadFromTemplate(templateName);

            this.Entity.SetEsercizioRegistrazione(this.AlbeTor.GetEsercizio(this.Entity.DataRegistrazione));
            this.Entity.AbilitaGestioneDateValidita = this.AlbeTor.GetParametriAzienda().AbilitaGestioneDateValidita;
            return this.Entity;
        }

        /// <summary>
        /// An unknown action name yields an empty ResultEntity; "Refresh" returns the newly built
        /// temp table in Data.
        /// </summary>
        protected override ResultEntity Action(string actionName) {
            ResultEntity rv = new ResultEntity();

            switch (actionName) {
                case "Refresh":
                    rv.Data.Add(this.LeggiRigheContabili());
                    break;
                case "Save":
                    this.ActionSave(rv);
                    break;
            }

            return rv;
        }

        /// <summary>
        /// With a registration, CreaPNScostamento performs the flag and group updates itself inside
        /// its transaction. Without one, the Verificata flags are updated first and then the group
        /// tables.
        /// </summary>
        private void ActionSave(ResultEntity result) {
            DataDB db = DataDBFactory.DBCreate();
            if (this.Entity.EffettuaRegistrazione) {
                this.CreaPNScostamento(result, db);
            } else {
                this.AggiornaRighePrimaNota(result, db);
                this.AggiornaTabellaScrittureVerificate(db);
            }
        }

        /// <summary>
        /// Only "Save" is checked. At least one selected row is required. In verified-only mode the
        /// save unverifies rows, so no registration is allowed and the Scostamento must be zero.
        /// For a registration, each of the five header fields must be set, and each message names
        /// its field.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, string action) {
            base.CheckEntity(messageList, action);
            if (action == "Save") {
                if (this.ControlloRigheSelezionate()) {
                    if (this.Entity.VisualizzaSoloRigheVerificate) {
                        if (this.Entity.EffettuaRegistrazione) {
                            messageList.Add(new MessageItem("Non è possibile effettuare la registrazione contabile sulle righe già verificate"));
                        }
                        if (this.Entity.Scostamento != 0) {
                            messageList.Add(new MessageItem("Non è possibile effettuare il salvataggio. Le righe selezionate che si vogliono sverificare non devono produrre uno scostamento"));
                        }
                    }
                    if (this.Entity.EffettuaRegistrazione) {
                        if (string.IsNullOrEmpty(this.Entity.CodCausaleRegistrazione)) {
                            messageList.Add(new MessageItem("Impostare la Causale Contabile della Prima Nota", -1, "CodCausaleRegistrazione"));
                        }
                        if (string.IsNullOrEmpty(this.Entity.CodProprietaRegistrazione)) {
                            messageList.Add(new MessageItem("Impostare la Proprietà della Prima Nota", -1, "CodProprietaRegistrazione"));
                        }
                        if (string.IsNullOrEmpty(this.Entity.CodContoRegistrazione)) {
                            messageList.Add(new MessageItem("Impostare il Conto Contabile della Prima Nota", -1, "CodContoRegistrazione"));
                        }
                        if (string.IsNullOrEmpty(this.Entity.SezionaleContabileRegistrazione)) {
                            messageList.Add(new MessageItem("Impostare il Sezionale Contabile della Prima Nota", -1, "SezionaleContabileRegistrazione"));
                        }
                        if (DBHelper.IsNullDate(this.Entity.DataRegistrazione)) {
                            messageList.Add(new MessageItem("Impostare la Data Registrazione della Prima Nota", -1, "DataRegistrazione"));
                        }
                    }
                } else {
                    messageList.Add(new MessageItem("Per proseguire occorre selezionare almeno una riga"));
                }
            }
        }

        /// <summary>
        /// Builds the offsetting entry from a new entity returned by ExecuteRead, with the header
        /// filled first because the row lookups read its dates.
        /// </summary>
        protected virtual void CreaPNScostamento(ResultEntity result, DataDB db) {
            PrimaNotaEngine primaNotaEngineBase = this.CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
            PrimaNotaContabileDefEntity primaNotaContabileDefEntity = primaNotaEngineBase.ExecuteRead<PrimaNotaContabileDefEntity>();
            ParametriAziendaContabili parCont = this.AlbeTor.GetParametriAziendaContabili();
            this.PreparaTestaPrimaNotaContabile(primaNotaContabileDefEntity, parCont);

            // Scostamento is debit minus credit of the selected rows. Example: selected rows total
            // dare 100 and avere 150, giving -50. In summary mode, CodConto gets dare 50, flagged
            // verified, and CodContoRegistrazione gets avere 50. In detailed mode, each selected
            // row is written back with its sides swapped (net dare 50 on CodConto) plus the same
            // avere 50 counter row, so the entry balances either way.
            if (this.Entity.Scostamento < 0) {
                if (this.Entity.RegistrazioneDettagliata) {
                    this.ScriviRigheSelezionate(primaNotaContabileDefEntity, db);
                } else {
                    this.ScriviRigaContabile(primaNotaContabileDefEntity, this.Entity.CodConto, Math.Abs(this.Entity.Scostamento), 0, string.Empty, true);
                }
                this.ScriviRigaContabile(primaNotaContabileDefEntity, this.Entity.CodContoRegistrazione, 0, Math.Abs(this.Entity.Scostamento), string.Empty, false);
            } else {
                if (this.Entity.RegistrazioneDettagliata) {
                    this.ScriviRigheSelezionate(primaNotaContabileDefEntity, db);
                } else {
                    this.ScriviRigaContabile(primaNotaContabileDefEntity, this.Entity.CodConto, 0, Math.Abs(this.Entity.Scostamento), string.Empty, true);
                }
                this.ScriviRigaContabile(primaNotaContabileDefEntity, this.Entity.CodContoRegistrazione, Math.Abs(this.Entity.Scostamento), 0, string.Empty, false);
            }

            // When warnings are blocking, WarningOff stays false so warnings can fail validation.
            // If the entry is not validated, its messages are returned and nothing is written.
            primaNotaContabileDefEntity.WarningOff = !this.Entity.WarningBloccanti;
            MessageList messageList = primaNotaEngineBase.ExecuteCheckEntity();
            if (primaNotaContabileDefEntity.IsValidated) {
                try {
                    // Order inside the transaction: the ledger flags are updated, the entry is
                    // saved, and then the verification group is written using the IdPrimaNota read
                    // from the entity after ExecuteUpdate. Any exception rolls back all three
                    // steps and is rethrown, and the connection is closed in every case.
                    db.Open();
                    db.BeginTransaction();

                    this.AggiornaRighePrimaNota(result, db);
                    primaNotaEngineBase.ExecuteUpdate(db);
                    this.AggiornaTabellaScrittureVerificate(db, primaNotaContabileDefEntity.IdPrimaNota);

                    db.CommitTransaction();
                    result.Data.Add("IdPrimaNota", primaNotaContabileDefEntity.IdPrimaNota);
                } catch (Exception ex) {
                    db.RollbackTransaction();
                    throw ex;
                } finally {
                    db.Close();
                }
            } else {
                result.MessageList.AddRange(messageList);
            }
        }

        /// <summary>
        /// Reads every selected temp row and writes it on CodConto with its VB credit passed as
        /// debit and its debit as credit, so each new row cancels the original. Each row is flagged
        /// verified and carries a comment built from its document data.
        /// </summary>
        private void ScriviRigheSelezionate(PrimaNotaContabileDefEntity primaNotaContabileDefEntity, DataDB db) {
            foreach (RigaContabileVerifica riga in db.ExecuteRead<List<RigaContabileVerifica>>(
                "SELECT * FROM " + this.Entity.RigheContabili.TableName + "  WHERE IsSelected = @IsSelected "
                , new DataParameter("@IsSelected", DataType.Int, TempTableColumnIsSelected.Selected))) {

                this.ScriviRigaContabile(primaNotaContabileDefEntity, this.Entity.CodConto, riga.ImportoAvereVB, riga.ImportoDareVB, this.ComponiCommento(riga), true);
            }
        }

        /// <summary>
        /// Rows that belong to a registro are described by causale, document number and document
        /// date. Other rows are described by causale, protocol and registration date. A null
        /// causale becomes empty, and dates use the current user's FormatInfo.
        /// </summary>
        private string ComponiCommento(RigaContabileVerifica riga) {
            StringBuilder commento = new StringBuilder();
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);
            if (riga.TipoRegistro != TipoRegistro.Nessuno) {
                commento.Append(riga.CodCausale ?? "");
                commento.AppendFormat(new TextItem(" Nr. {0} ").Text, riga.NumeroDocumento);
                commento.AppendFormat(new TextItem(" del {0} ").Text, riga.DataDocumento.ToString(formatInfo));
            } else {
                commento.Append(riga.CodCausale ?? "");
                commento.AppendFormat(new TextItem(" Protocollo {0} ").Text, riga.Protocollo);
                commento.AppendFormat(new TextItem(" del {0} ").Text, riga.DataRegistrazione.ToString(formatInfo));
            }

            return commento.ToString();
        }

        /// <summary>
        /// Registration, document and competence dates all take Entity.DataRegistrazione. They are
        /// set before the numbering and fiscal year lookups below, which read them.
        /// </summary>
        protected virtual void PreparaTestaPrimaNotaContabile(PrimaNotaContabileDefEntity primaNotaContabileDefEntity, ParametriAziendaContabili parCont) {
            primaNotaContabileDefEntity.CausaleContabile = Entity.CodCausaleRegistrazione;
            CausaliContabili causale = this.AlbeTor.GetCausaliContabili(primaNotaContabileDefEntity.CausaleContabile);
            primaNotaContabileDefEntity.SetCausale(causale, true);
            primaNotaContabileDefEntity.DataRegistrazione = Entity.DataRegistrazione;
            primaNotaContabileDefEntity.DataDocumento = Entity.DataRegistrazione;
            primaNotaContabileDefEntity.DataCompetenzaContabile = Entity.DataRegistrazione;
            primaNotaContabileDefEntity.Proprieta = Entity.CodProprietaRegistrazione;
            primaNotaContabileDefEntity.SetProprieta(this.AlbeTor.GetProprietaDocumentoContabile(primaNotaContabileDefEntity.Proprieta), true);
            primaNotaContabileDefEntity.SezionaleIva = Entity.SezionaleContabileRegistrazione;

            new TextItem("Registrazione Scostamento").ToString();
            // Protocollo and Riferimento come from the numbering row for definitive entries at the
            // registration date, using the CodiceNumerazione present on the entity at this point.
            NumerazioneDocumento numerazioneRow = this.AlbeTor.GetNumerazioneDocumento(
                TipologiaDocumento.PrimaNotaDefinitiva,
                primaNotaContabileDefEntity.DataRegistrazione,
                TipoFamigliaDocumento.Contabile,
                TipoRegistro.Nessuno,
                primaNotaContabileDefEntity.CodiceNumerazione);
            primaNotaContabileDefEntity.Protocollo = numerazioneRow.UltimoNumero;
            primaNotaContabileDefEntity.Riferimento = numerazioneRow.Riferimento;

            primaNotaContabileDefEntity.SetCausale(this.AlbeTor.GetCausaliContabili(primaNotaContabileDefEntity.CausaleContabile), true);
            // Registration and competence years are looked up separately, although here both use
            // the same date.
            primaNotaContabileDefEntity.SetEsercizioRegistrazione(this.AlbeTor.GetEsercizio(primaNotaContabileDefEntity.DataRegistrazione));
            primaNotaContabileDefEntity.SetEsercizioContabile(this.AlbeTor.GetEsercizio(primaNotaContabileDefEntity.DataCompetenzaContabile));
            primaNotaContabileDefEntity.Impostazioni.SetParametriAzienda(parCont);
            primaNotaContabileDefEntity.SetCambio(this.AlbeTor.GetCambio());
        }

        /// <summary>
        /// The row is added to the entry's collection before its fields are filled. The account
        /// data is resolved with the header's competence and registration dates, so the header must
        /// already be prepared.
        /// </summary>
        protected virtual void ScriviRigaContabile(PrimaNotaContabileEntity primaNotaContabileEntity, string codiceConto, decimal importoDare, decimal importoAvere, string annotazione, bool verificata) {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);

            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.CodiceConto = codiceConto;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, rigaContabile.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, primaNotaContabileEntity.DataCompetenzaContabile, primaNotaContabileEntity.DataRegistrazione));
            rigaContabile.Fixing = 1;
            // A nonzero credit argument takes precedence and the debit argument is then ignored. A
            // negative amount moves to the opposite side as its absolute value: dare 0 with avere
            // -30 gives ImportoDare 30. Both arguments zero leave both sides at zero.
            if (importoAvere != 0) {
                if (importoAvere > 0) {
                    rigaContabile.ImportoAvere = importoAvere;
                    rigaContabile.ImportoAvereVB = importoAvere;
                    rigaContabile.ImportoDare = 0;
                    rigaContabile.ImportoDareVB = 0;
                } else {
                    rigaContabile.ImportoDare = Math.Abs(importoAvere);
                    rigaContabile.ImportoDareVB = Math.Abs(importoAvere);
                    rigaContabile.ImportoAvere = 0;
                    rigaContabile.ImportoAvereVB = 0;
                }
            } else {
                if (importoDare > 0) {
                    rigaContabile.ImportoDare = importoDare;
                    rigaContabile.ImportoDareVB = importoDare;
                    rigaContabile.ImportoAvere = 0;
                    rigaContabile.ImportoAvereVB = 0;
                } else {
                    rigaContabile.ImportoAvere = Math.Abs(importoDare);
                    rigaContabile.ImportoAvereVB = Math.Abs(importoDare);
                    rigaContabile.ImportoDare = 0;
                    rigaContabile.ImportoDareVB = 0;
                }
            }
            // IdPrimaNota is copied only when the header already has a positive id.
            if (primaNotaContabileEntity.IdPrimaNota > 0) {
                rigaContabile.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;
            }
            rigaContabile.Commento = annotazione;
            // Rows written on CodConto pass true and the counter-account row passes false, so only
            // the reconciled account's rows can later join the verification group.
            rigaContabile.Verificata = verificata;
        }

        /// <summary>
        /// Counts temp rows whose IsSelected is nonzero on a separate DataDB instance; an empty
        /// result is treated as no selection.
        /// </summary>
        protected virtual bool ControlloRigheSelezionate() {
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable table = new System.Data.DataTable();
            StringBuilder query;

            query = new StringBuilder();
            query.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
            query.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", this.Entity.RigheContabili.TableName);
            db.ExecuteRead(table, query.ToString());

            if (table.Rows.Count > 0) {
                return table.Rows[0].GetField<int>("TotSelect") > 0;
            } else {
                return false;
            }

        }

        /// <summary>
        /// Groups the selected temp rows by the verification group each one belongs to. The LEFT
        /// JOIN makes never-grouped rows form a null group, so for example rows from group 7 plus
        /// ungrouped rows give two result rows and return true.
        /// </summary>
        protected virtual bool CheckRateVerificaDiverse() {
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable table = new System.Data.DataTable();
            StringBuilder query;

            query = new StringBuilder();

            query.Append("SELECT R.IdScrittura ");
            query.AppendFormat("FROM {0} T  ", this.Entity.RigheContabili.TableName);
            query.Append("LEFT JOIN COGScrittureVerificateRighe R ON T.IdPrimaNota = R.IdPrimaNota AND T.IdRiga = R.IdRiga ");
            query.Append("WHERE T.IsSelected <> 0 ");
            query.Append("GROUP BY R.IdScrittura ");
            db.ExecuteRead(table, query.ToString());

            return table.Rows.Count > 1;
        }

        /// <summary>
        /// The base applies the select or deselect to every row first. When selecting, the totals
        /// are summed over the selected rows; a deselect returns zeros for all three values.
        /// Example: dare 100 and avere 150 give a Scostamento of -50.
        /// </summary>
        protected override ResultEntity OnSelectAll(bool selected, IPagedData pagedData1N) {
            base.OnSelectAll(selected, pagedData1N);
            decimal totaleDare = 0;
            decimal totaleAvere = 0;
            decimal scostamento = 0;

            ResultEntity result = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();

            if (selected) {
                totaleDare = db.ExecuteScalar<decimal>(string.Format("SELECT SUM(ImportoDareVB) from {0} WHERE IsSelected = {1}", pagedData1N.TableName, (int) TempTableColumnIsSelected.Selected));
                totaleAvere = db.ExecuteScalar<decimal>(string.Format("SELECT SUM(ImportoAvereVB) from {0} WHERE IsSelected = {1}", pagedData1N.TableName, (int) TempTableColumnIsSelected.Selected));
                scostamento = totaleDare - totaleAvere;
            }

            result.Data.Add("TotaleDareVB", totaleDare);
            result.Data.Add("TotaleAvereVB", totaleAvere);
            result.Data.Add("Scostamento", scostamento);
            return result;
        }

        /// <summary>
        /// Verificata is set to the opposite of VisualizzaSoloRigheVerificate. In normal mode the
        /// selected rows become verified, and in verified-only mode they are unverified. Rows are
        /// matched to COGPrimeNoteRCont by IdPrimaNota and IdRiga.
        /// </summary>
        protected virtual void AggiornaRighePrimaNota(ResultEntity result, DataDB db) {
            DataParameters parameters = new DataParameters {
                new DataParameter("@Verificata", DataType.Boolean, !this.Entity.VisualizzaSoloRigheVerificate),
                new DataParameter("@IsSelected", DataType.Int, TempTableColumnIsSelected.Selected)
            };
            string query = "UPDATE R SET R.Verificata = @Verificata \r\n                            FROM " + this.Entity.RigheContabili.TableName + " TMP" +
            "\r\n                            INNER JOIN COGPrimeNoteRCont R ON TMP.IdPrimaNota = R.IdPrimaNota AND TMP.IdRiga = R.IdRiga " +
            "\r\n                            WHERE TMP.IsSelected = @IsSelected ";
            db.ExecuteCommand(query, parameters);
        }

        /// <summary>
        /// Each parameter that is null or empty disables its filter, except CodConto, which is
        /// always compared. SoloVerificate selects exactly one Verificata state.
        /// </summary>
        protected virtual TempTable LeggiRigheContabili() {
            DataParameters parameters = new DataParameters {
                new DataParameter("@DaDataReg", DataType.Date, this.Entity.DaDataRegistrazione),
                new DataParameter("@ADataReg", DataType.Date, this.Entity.ADataRegistrazione),
                new DataParameter("@DaDataComp", DataType.Date, this.Entity.DaDataCompetenza),
                new DataParameter("@ADataComp", DataType.Date, this.Entity.ADataCompetenza),
                new DataParameter("@CodCausale", DataType.String, this.Entity.CodCausale),
                new DataParameter("@CodConto", DataType.String, this.Entity.CodConto),
                new DataParameter("@SoloVerificate", DataType.Boolean, this.Entity.VisualizzaSoloRigheVerificate)
            };
            // The rows are limited to definitive entries (Provvisoria = 0) on the chosen account.
            // Causali whose movement type id is 2 or 3 are excluded, while entries with no
            // movement type are kept. IdScrittura is null for rows not yet in a group, and
            // ValoreAssoluto is the absolute net of the two VB amounts.
            string query = @"
                            SELECT R.IdPrimaNota, R.IdRiga, T.TipoRegIva, T.DataCompetenza, T.DataRegistrazione, T.DataDocumento, T.NumeroDocumento,
                                T.Commento, T.Partita, T.Riferimento, T.CodDivisa, T.CodCausale, R.ImportoDareVB, R.ImportoAvereVB, R.Verificata, SV.IdScrittura,
                                ABS(R.ImportoDareVB - R.ImportoAvereVB) AS ValoreAssoluto, T.Protocollo
                            INTO " + this.TempTablePlaceHolder + @" 
                            FROM COGPrimeNoteTeste T 
                                INNER JOIN COGPrimeNoteRCont R ON T.IdPrimaNota = R.IdPrimaNota 
                                 LEFT JOIN COGScrittureVerificateRighe SV ON  SV.IdPrimaNota = R.IdPrimaNota AND SV.IdRiga = R.IdRiga
                                LEFT JOIN COGCausaliContabili ON T.CodCausale = COGCausaliContabili.CodCausale
		                        LEFT JOIN COGTipiMovimentiContabili ON COGCausaliContabili.IdTipoMovimento = COGTipiMovimentiContabili.IdTipoMovimento
                            WHERE T.Provvisoria = 0 AND R.CodConto = @CodConto
                                AND (COGTipiMovimentiContabili.IdTipoMovimento IS NULL OR COGTipiMovimentiContabili.IdTipoMovimento NOT IN (2,3))
                                AND (ISNULL(@DaDataReg, '') = '' OR (ISNULL(@DaDataReg, '') <> '' AND T.DataRegistrazione >= @DaDataReg)) 
                                AND (ISNULL(@ADataReg, '') = '' OR (ISNULL(@ADataReg, '') <> '' AND T.DataRegistrazione <= @ADataReg)) 
                                AND (ISNULL(@DaDataComp, '') = '' OR (ISNULL(@DaDataComp, '') <> '' AND T.DataCompetenza >= @DaDataComp)) 
                                AND (ISNULL(@ADataComp, '') = '' OR (ISNULL(@ADataComp, '') <> '' AND T.DataCompetenza <= @ADataComp)) 
                                AND (ISNULL(@CodCausale, '') = '' OR (ISNULL(@CodCausale,'') <> '' AND T.CodCausale = @CodCausale))
                                AND ((@SoloVerificate = 0 AND R.Verificata = 0) OR (@SoloVerificate = 1 AND R.Verificata = 1)) 
                           ORDER BY T.DataRegistrazione ";
            return this.CreateTempTable<RigaContabileVerifica>("RigheContabili", query, parameters);
        }

        /// <summary>
        /// Verified-only mode removes the selected rows from their groups. Otherwise a new group id
        /// is taken from the counter, and then the header, the selected rows and, after a
        /// registration, the verified rows of the new entry are added. The one parameter collection
        /// accumulates parameters across these calls.
        /// </summary>
        protected virtual void AggiornaTabellaScrittureVerificate(DataDB db, int idPrimaNota = 0) {
            if(this.Entity.VisualizzaSoloRigheVerificate) {
                this.PulisciTabellaScrittureVerificate(db);
            }
            else {
                DataParameters parameters = new DataParameters {
                    new DataParameter("@idScrittura", DataType.Int, this.GetNextCounter("COGScrittureVerificateTeste"))
                };
                this.AggiungiTesta(db, parameters);
                this.AggiungiRighe(db, parameters);
                if (this.Entity.EffettuaRegistrazione && idPrimaNota != 0) {
                    this.AggiungiRighe(db, parameters, idPrimaNota);
                }
            }
        }

        /// <summary>
        /// Group rows are deleted before headers, because a header is removed only once no group
        /// row refers to it anymore.
        /// </summary>
        private void PulisciTabellaScrittureVerificate(DataDB db) {
            string deleteRighe = @"DELETE SV
                                 FROM COGScrittureVerificateRighe SV
                                 LEFT JOIN " + this.Entity.RigheContabili.TableName + @" R
                                 ON  SV.IdPrimaNota = R.IdPrimaNota AND SV.IdRiga = R.IdRiga
                                 WHERE R.IsSelected = @IsSelected";
            db.ExecuteCommand(deleteRighe, new DataParameter("@IsSelected", DataType.Boolean, TempTableColumnIsSelected.Selected));

            string deleteTesta = @"DELETE T
                                 FROM COGScrittureVerificateTeste T
                                 LEFT JOIN COGScrittureVerificateRighe R ON T.IdScrittura = R.IdScrittura
                                 WHERE ISNULL(R.IdScrittura,0) = 0";
            db.ExecuteCommand(deleteTesta);
        }

        private void AggiungiRighe(DataDB db, DataParameters pars) {
            pars.Add(new DataParameter("@IsSelected", DataType.Boolean, TempTableColumnIsSelected.Selected));
            string query = @"INSERT INTO COGScrittureVerificateRighe (IdScrittura, IdPrimaNota, idRiga, DareVB, AvereVB)
                             SELECT @idScrittura, IdPrimaNota, IdRiga, ImportoDareVB, ImportoAvereVB
                             FROM " + this.Entity.RigheContabili.TableName + @" WHERE IsSelected = @IsSelected";
            db.ExecuteCommand(query, pars);
        }

        private void AggiungiRighe(DataDB db, DataParameters pars, int idPN) {
            pars.Add(new DataParameter("@idPrimaNota", DataType.Int, idPN));
            string query = @"INSERT INTO COGScrittureVerificateRighe (IdScrittura, IdPrimaNota, idRiga, DareVB, AvereVB)
                                 SELECT @idScrittura, IdPrimaNota, IdRiga, ImportoDareVB, ImportoAvereVB
                                 FROM COGPrimeNoteRCont WHERE IdPrimaNota = @idPrimaNota AND Verificata <> 0";
            db.ExecuteCommand(query, pars);
        }

        private void AggiungiTesta(DataDB db, DataParameters pars) {
            pars.Add(new DataParameter("@DataVerifica", DataType.Date, this.Entity.DataRegistrazione));
            pars.Add(new DataParameter("@CodConto", DataType.String, this.Entity.CodConto));
            string query = @"INSERT INTO COGScrittureVerificateTeste (IdScrittura, DataVerifica, CodConto)
                            VALUES (@idScrittura, @DataVerifica, @CodConto)";
            db.ExecuteCommand(query, pars);
        }
    }
}
