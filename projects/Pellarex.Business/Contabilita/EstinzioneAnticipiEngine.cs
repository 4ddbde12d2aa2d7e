/*
 * Lists advance-invoice lines (distinte anticipi rows) still to be extinguished and, on Save,
 * books their extinction in accounting. Read fills default header values. "Refresh" runs a
 * filtered query into a temp table that the view pages and selects from. OnSelectAll returns the
 * total still due on the selected rows. "Save" first passes CheckEntity, then reads the selected
 * rows from that temp table and builds a definitive accounting entry through PrimaNotaEngine: a
 * debit on the bank's portfolio account and a credit on its ledger account. Only if that entry
 * validates and is saved does it insert extinction records and update row and header states.
 * Shared state is Entity: Righe, RigheSelezionate, BancaDitta (filled from the rows when left at
 * zero) and the ChiusuraScadenzeContoPortafoglioFallita flag returned to the client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// View engine for advance extinction. Its per-request state lives in the entity returned by
    /// Entity, and the private helpers communicate mostly through that entity rather than through
    /// parameters.
    /// </summary>
    public class EstinzioneAnticipiEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Protected constructor; the item key is passed unchanged to ActionViewEngineBase.
        /// </summary>
        protected EstinzioneAnticipiEngine(string item)
            : base(item)
        {
        }

        /// <summary>
        /// Typed view of the base entity. The cast fails if mEntity holds any other entity type.
        /// </summary>
        protected EstinzioneAnticipiEntity Entity
        {
            get
            {
                return (EstinzioneAnticipiEntity) mEntity;
            }
        }

        #region Read and Action

        /// <summary>
        /// Lets the base class load the entity first, then overwrites header fields with defaults,
        /// so values set by the base read for those fields are replaced.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            SetValoriIniziali();
            return Entity;
        }

        /// <summary>
        /// Dispatches client actions. Any name other than "Refresh" or "Save" returns an empty
        /// ResultEntity with no data and no messages.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();

            switch (actionName)
            {
                case "Refresh":
                    // Rebuilds the temp table on every refresh and stores it on the entity,
                    // because later selection totals and Save read the same table by its
                    // TableName.
                    Entity.Righe = LeggiRighe();
                    resultEntity.Data.Add(Entity.Righe);
                    break;
                case "Save":
                    // Save replaces resultEntity with the one filled by the booking routine,
                    // carrying the completion flag, the new entry id or the validation messages.
                    resultEntity = CreaPrimaNotaEAggiornaTabelle(resultEntity);
                    break;
            }

            return resultEntity;
        }

        /// <summary>
        /// After the base applies the select/deselect-all, recomputes the total still to extinguish
        /// so the client can show it under the "TotaleRighe" key.
        /// </summary>
        protected override ResultEntity OnSelectAll(bool selected, IPagedData pagedData1N)
        {
            ResultEntity resultEntity = base.OnSelectAll(selected, pagedData1N);

            decimal totaleRighe;
            DataDB db = DataDBFactory.DBCreate();
            if (selected)
            {
                // Sums ImportoDaEstinguere over rows flagged as selected in the paged temp table,
                // counting NULL amounts as 0. For example, selected rows owing 700 and 250 give
                // 950.
                totaleRighe = db.ExecuteScalar<decimal>($"SELECT SUM(ISNULL(ImportoDaEstinguere, 0)) from {pagedData1N.TableName} WHERE IsSelected = {1}", (DataParameters)null);
            }
            else
            {
                // Deselecting all means nothing is selected, so the total is reset without
                // querying the database.
                totaleRighe = 0;
            }

            resultEntity.Data.Add("TotaleRighe", totaleRighe);

            return resultEntity;
        }

        /// <summary>
        /// Adds Save-specific checks on top of the base checks. The numbering check can add an
        /// error bound to the sezionale field, while the portfolio check only adds a warning.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);

            switch (action)
            {
                case "Save":
                    CheckNumerazione(messageList);
                    CheckContoPortafoglio(messageList);
                    break;
            }
        }

        /// <summary>
        /// Looks up the selected company bank and warns when it is a collection mandate using a
        /// transit account whose portfolio account generates scadenze. The warning text states that
        /// in that case the scadenze cannot be closed.
        /// </summary>
        private void CheckContoPortafoglio(MessageList messageList)
        {
            BancaDitta bancaDitta = AlbeTorCommon.GetBancheDitta(AlbeTor, Entity.BancaDitta);

            // All four conditions must hold for the warning. An invalid bank record, for example
            // when no bank is chosen, skips it.
            if (bancaDitta.IsValid && bancaDitta.TipoPresentazione == TipoPresentazioneAnticipi.Incasso && bancaDitta.UsaContoTransitorio && bancaDitta.ContoPortafoglioGeneraScadenze)
            {
                messageList.Add(new MessageItem("In caso di Mandato all'incasso con conto transitorio e conto portafoglio gestito a scadenze, le scadenze non potranno essere chiuse", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Verifies that a numbering exists for ScadenzeRibaAnticipo accounting documents on the
        /// registration date, in the external register, for the chosen sezionale. Without one, the
        /// entry created by Save could not be numbered.
        /// </summary>
        protected void CheckNumerazione(MessageList messageList)
        {
            NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.ScadenzeRibaAnticipo, Entity.DataRegistrazione, TipoFamigliaDocumento.Contabile, TipoRegistro.Esterno, Entity.SezionaleContabile);

            if (!numerazioneDocumento.IsValid)
            {
                // The third argument ties the message to the SezionaleContabile field so the
                // client can highlight it.
                messageList.Add(new MessageItem("Sezionale non presente", -1, "SezionaleContabile"));
            }
        }
        #endregion


        #region private methods

        /// <summary>
        /// Setta i valori utili per la lettura delle righe
        /// </summary>
        private void SetValoriIniziali()
        {
            // Both competence date and registration date default to the application working date.
            // The user can change them before Save, and CreaTestaPrimaNota copies them into the
            // entry.
            Entity.DataCompetenza = UserContext.Current.DataApplicazione;
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            // The currency comes from company parameters and is later copied onto the entry
            // header.
            Entity.Divisa = AlbeTorCommon.GetParametriAzienda(AlbeTor).DivisaBase;
            // Proprieta must be assigned before the sezionale line below, which reads
            // Entity.Proprieta to find the document property's definitive sezionale.
            Entity.Proprieta = "DFPN";
            // The fiscal year is taken from AlbeTor here and passed to SetEsercizioRegistrazione
            // when the entry header is built.
            Entity.EDIEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
            Entity.CausaleContabile = "INC";
            // Default sezionale is the definitive one of the property just set; CheckNumerazione
            // validates whatever value the user finally leaves here.
            Entity.SezionaleContabile = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta).SezionaleContabileDefinitivo;
        }

        /// <summary>
        /// Legge i righe facendo la lettura paginata e ritorna il riferimento temptable
        /// </summary>
        /// <returns>Temp Creata</returns>
        private TempTable LeggiRighe()
        {
            // Each filter is passed as a parameter. Inside the query, an empty date, a zero id or
            // an empty string disables that filter instead of matching nothing.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@DataScadenzaDa", DataType.Date, Entity.DaDataScadenza));
            parameters.Add(new DataParameter("@DataScadenzaA", DataType.Date, Entity.ADataScadenza));
            parameters.Add(new DataParameter("@DataEstinzioneDa", DataType.Date, Entity.DaDataEstinzione));
            parameters.Add(new DataParameter("@DataEstinzioneA", DataType.Date, Entity.ADataEstinzione));
            parameters.Add(new DataParameter("@DataDistintaDa", DataType.Date, Entity.DaDataDistinta));
            parameters.Add(new DataParameter("@DataDistintaA", DataType.Date, Entity.ADataDistinta));
            parameters.Add(new DataParameter("@BancaDitta", DataType.Int, Entity.BancaDitta));
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.Cliente));
            // This parameter is added but not referenced by either query text below.
            parameters.Add(new DataParameter("@DistintaChiusaTotalmente", DataType.Int, StatoDistinteAnticipi.Chiusa));
            parameters.Add(new DataParameter("@IdDistinta", DataType.Int, Entity.DistintaSelezionata));
            parameters.Add(new DataParameter("@SoloScadenzeIncassate", DataType.Boolean, Entity.SoloScadenzeIncassate));
            // A null or empty Partita is sent as an empty string, which the "@Partita = ''" test
            // in the query treats as no filter.
            if (!string.IsNullOrEmpty(Entity.Partita))
            {
                parameters.Add(new DataParameter("@Partita", DataType.String, Entity.Partita));
            }
            else
            {
                parameters.Add(new DataParameter("@Partita", DataType.String, string.Empty));
            }

            // Restricts the search to distinte presented as collection mandates, the same
            // presentation type that CheckContoPortafoglio inspects.
            parameters.Add(new DataParameter("@TipoPresentazione", DataType.Int, TipoPresentazioneAnticipi.Incasso));

            StringBuilder sb = new StringBuilder();


            // Two variants: the default lists only rows with a residual amount; the "only
            // collected" variant requires an existing closing scadenza and keeps rows regardless
            // of residual.
            if (Entity.SoloScadenzeIncassate == false)
            {
                // The LEFT JOIN keeps rows that have no extinction yet, and ISNULL makes their
                // residual equal to the full advanced amount. Only distinte whose StatoDistinta is
                // 3 or 4 are read. The HAVING drops rows already fully extinguished: advanced 1000
                // with 300 already extinguished gives ImportoDaEstinguere 700 and is kept, while
                // 1000 with 1000 extinguished gives 0 and is dropped.
                sb.Append($@" SELECT DISTINCT R.IdDistinta, R.IdAnagrafica, R.IdPrimaNota, R.DataDocumento, R.NumeroDocumento, R.Partita, R.Riferimento, 
                        R.CodCausale, R.Saldo, R.ImportoAnticipato, R.DataEstinzione, R.DataScadenza, R.Estinto, R.IdScadenza, T.NumeroDistinta, T.IdBancaDitta, 
                        R.IdRiga, ImportoEstinto = SUM(E.ImportoEstinzione), ImportoDaEstinguere = R.ImportoAnticipato - SUM(ISNULL(E.ImportoEstinzione, 0)), 
						A.RagioneSociale AS Cliente, T.IdPNPresentazione, PN.IdDoc, PN.TipoDocumento
                        INTO {TempTablePlaceHolder} 
                        FROM COGDistinteAnticipiRighe R
                        LEFT JOIN COGEstinzioniDistinta E ON R.IdDistinta = E.IdDistinta AND R.IdRiga = E.IdRiga 
                        INNER JOIN COGDistinteAnticipiTeste T ON R.IdDistinta = T.IdDistinta
                        INNER JOIN STDAnagrafiche A ON R.IdAnagrafica = A.IdAnagrafica
                        INNER JOIN COGPrimeNoteTeste PN ON R.IdPrimaNota = PN.IdPrimaNota 
                        WHERE 
                        (@IdDistinta = 0 OR (@IdDistinta <> 0 AND R.IdDistinta = @IdDistinta)) 
                        AND (ISNULL(@DataScadenzaDa, '') = '' OR (ISNULL(@DataScadenzaDa, '') <> '' AND R.DataScadenza >= @DataScadenzaDa)) 
                        AND (ISNULL(@DataScadenzaA, '') = '' OR (ISNULL(@DataScadenzaA, '') <> '' AND R.DataScadenza <= @DataScadenzaA)) 
                        AND (ISNULL(@DataEstinzioneDa, '') = '' OR (ISNULL(@DataEstinzioneDa, '') <> '' AND R.DataEstinzione >= @DataEstinzioneDa)) 
                        AND (ISNULL(@DataEstinzioneA, '') = '' OR (ISNULL(@DataEstinzioneA, '') <> '' AND R.DataEstinzione <= @DataEstinzioneA)) 
                        AND (ISNULL(@DataDistintaDa, '') = '' OR (ISNULL(@DataDistintaDa, '') <> '' AND T.DataDistinta >= @DataDistintaDa)) 
                        AND (ISNULL(@DataDistintaA, '') = '' OR (ISNULL(@DataDistintaA, '') <> '' AND T.DataDistinta <= @DataDistintaA)) 
                        AND (@BancaDitta = '' OR (@BancaDitta <> '' AND T.IdBancaDitta = @BancaDitta)) 
                        AND (@Partita = '' OR (@Partita <> '' AND R.Partita = @Partita)) 
                        AND (@IdAnagrafica = 0 OR (@IdAnagrafica <> 0 AND R.IdAnagrafica = @IdAnagrafica)) 
                        AND T.TipoPresentazione = @TipoPresentazione 
                        AND (T.StatoDistinta = 4 OR T.StatoDistinta = 3)  
                        GROUP BY R.IdRiga, R.IdAnagrafica, R.IdPrimaNota, R.DataDocumento, R.NumeroDocumento, R.Partita, R.Riferimento, 
                        R.CodCausale, R.Saldo, R.ImportoAnticipato, R.DataEstinzione, R.DataScadenza, R.Estinto, R.IdScadenza, 
						A.RagioneSociale,T.NumeroDistinta, T.IdBancaDitta, R.IdDistinta, T.IdPNPresentazione, PN.IdDoc, PN.TipoDocumento 
                        HAVING  R.ImportoAnticipato - SUM(ISNULL(E.ImportoEstinzione, 0)) <> 0 ");

                // CreateTempTable substitutes TempTablePlaceHolder with a temp table name and
                // returns it as the "Righe" collection typed as RigaEstinzioneAnticipi.
                return CreateTempTable<RigaEstinzioneAnticipi>("Righe", sb.ToString(), parameters);
            }
            else
            {
                // Same columns and filters as above, plus an EXISTS that keeps only rows whose
                // IdScadenza is the LinkApertura of some row in COGScadenze. This variant has no
                // HAVING, so rows with a zero residual can be listed here.
                sb.Append($@" SELECT DISTINCT R.IdDistinta, R.IdAnagrafica, R.IdPrimaNota, R.DataDocumento, R.NumeroDocumento, R.Partita, R.Riferimento, 
                        R.CodCausale, R.Saldo, R.ImportoAnticipato, R.DataEstinzione, R.DataScadenza, R.Estinto, R.IdScadenza, T.NumeroDistinta, T.IdBancaDitta, 
                        R.IdRiga, ImportoEstinto = SUM(E.ImportoEstinzione), ImportoDaEstinguere = R.ImportoAnticipato - SUM(ISNULL(E.ImportoEstinzione, 0)), 
						A.RagioneSociale AS Cliente, T.IdPNPresentazione, PN.IdDoc, PN.TipoDocumento 
                        INTO {TempTablePlaceHolder} 
                        FROM COGDistinteAnticipiRighe R
                        LEFT JOIN COGEstinzioniDistinta E ON R.IdDistinta = E.IdDistinta AND R.IdRiga = E.IdRiga 
                        INNER JOIN COGDistinteAnticipiTeste T ON R.IdDistinta = T.IdDistinta
                        INNER JOIN STDAnagrafiche A ON R.IdAnagrafica = A.IdAnagrafica  
                        INNER JOIN COGPrimeNoteTeste PN ON R.IdPrimaNota = PN.IdPrimaNota 
                        WHERE 
                        EXISTS (SELECT 1 FROM COGScadenze Chiusure WHERE Chiusure.LinkApertura = R.IdScadenza) 
                        AND (@IdDistinta = 0 OR (@IdDistinta <> 0 AND R.IdDistinta = @IdDistinta)) 
                        AND (ISNULL(@DataScadenzaDa, '') = '' OR (ISNULL(@DataScadenzaDa, '') <> '' AND R.DataScadenza >= @DataScadenzaDa)) 
                        AND (ISNULL(@DataScadenzaA, '') = '' OR (ISNULL(@DataScadenzaA, '') <> '' AND R.DataScadenza <= @DataScadenzaA)) 
                        AND (ISNULL(@DataEstinzioneDa, '') = '' OR (ISNULL(@DataEstinzioneDa, '') <> '' AND R.DataEstinzione >= @DataEstinzioneDa)) 
                        AND (ISNULL(@DataEstinzioneA, '') = '' OR (ISNULL(@DataEstinzioneA, '') <> '' AND R.DataEstinzione <= @DataEstinzioneA)) 
                        AND (ISNULL(@DataDistintaDa, '') = '' OR (ISNULL(@DataDistintaDa, '') <> '' AND T.DataDistinta >= @DataDistintaDa)) 
                        AND (ISNULL(@DataDistintaA, '') = '' OR (ISNULL(@DataDistintaA, '') <> '' AND T.DataDistinta <= @DataDistintaA)) 
                        AND (@BancaDitta = '' OR (@BancaDitta <> '' AND T.IdBancaDitta = @BancaDitta)) 
                        AND (@Partita = '' OR (@Partita <> '' AND R.Partita = @Partita)) 
                        AND (@IdAnagrafica = 0 OR (@IdAnagrafica <> 0 AND R.IdAnagrafica = @IdAnagrafica)) 
                        AND T.TipoPresentazione = @TipoPresentazione 
                        AND (T.StatoDistinta = 4 OR T.StatoDistinta = 3)  
                        GROUP BY R.IdRiga, R.IdAnagrafica, R.IdPrimaNota, R.DataDocumento, R.NumeroDocumento, R.Partita, R.Riferimento, 
                        R.CodCausale, R.Saldo, R.ImportoAnticipato, R.DataEstinzione, R.DataScadenza, R.Estinto, R.IdScadenza, 
						A.RagioneSociale,T.NumeroDistinta, T.IdBancaDitta, R.IdDistinta, T.IdPNPresentazione, PN.IdDoc, PN.TipoDocumento ");

                // Returns the temp table for this variant with the same "Righe" name, so the rest
                // of the engine does not depend on which query filled it.
                return CreateTempTable<RigaEstinzioneAnticipi>("Righe", sb.ToString(), parameters);
            }
        }

        /// <summary>
        /// Legge prima nota, crea righe, chiama update e crea tabelle estinzioni, eventualmente passa riga a estinta
        /// </summary>
        /// <param name="result">risultato da restituire al client</param>
        /// <returns></returns>
        private ResultEntity CreaPrimaNotaEAggiornaTabelle(ResultEntity result)
        {
            // The distinct distinte are captured before anything is written, so
            // CheckEstinzioneTotale later re-evaluates exactly the distinte touched by this save.
            var listaDistinte = CheckNumeroDistinteSelezionate();

            // Loads the selected rows once; the header comment, the bank fallback, the entry rows
            // and the extinction inserts all read this same list.
            Entity.RigheSelezionate = GetRigheSelezionate();

            PrimaNotaContabileDefEntity primaNota = null;
            PrimaNotaEngine engine = null;

            //leggo pn passando i riferimenti in modo da crearla nuova
            engine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
            // Reading through the engine without references yields a new, empty entry rather than
            // an existing one, which is then filled locally.
            primaNota = engine.ExecuteRead<PrimaNotaContabileDefEntity>();

            // Header must be filled before rows, since row creation reads the header's competence
            // and registration dates and analytic settings.
            FillPrimaNotaEstinzione(primaNota);

            // Validation messages are kept so they can be returned to the client if the entry does
            // not validate.
            MessageList ml = engine.ExecuteCheckEntity();

            // Nothing is written to the database unless the entry passes validation; on failure no
            // extinction records or state changes are made.
            if (primaNota.IsValidated)
            {
                // IdPrimaNota is read only after ExecuteUpdate, and that id is stored on every
                // extinction record as its link to the entry.
                engine.ExecuteUpdate();

                result.Data.Add("Completata", true);
                result.Data.Add("IdPrimaNota", primaNota.IdPrimaNota);
                // The flag is set during row creation when a portfolio scadenza could not be
                // closed and a new opening was created instead; the client receives it on both
                // paths.
                result.Data.Add("ChiusuraScadenzeContoPortafoglioFallita", Entity.ChiusuraScadenzeContoPortafoglioFallita);
                //se il primaNota è valido crea le estinzioni
                CreaRecordEstinzioni(primaNota.IdPrimaNota, Entity.RigheSelezionate, listaDistinte);
            }
            else
            {
                // Failure path: reports Completata false and attaches the engine's messages
                // instead of an entry id.
                result.Data.Add("Completata", false);
                result.Data.Add("ChiusuraScadenzeContoPortafoglioFallita", Entity.ChiusuraScadenzeContoPortafoglioFallita);
                result.MessageList.Add(ml);
            }

            return result;
        }


        /// <summary>
        /// Fills the blank entry in the required order: header data first, then the accounting rows
        /// for the selected lines.
        /// </summary>
        private void FillPrimaNotaEstinzione(PrimaNotaContabileDefEntity primaNota)
        {
            CreaTestaPrimaNota(primaNota);
            CreaRighePrimaNota(primaNota, Entity.RigheSelezionate);
        }

        //crea/i record di estinzione per le righe effettivamente estinto
        private void CreaRecordEstinzioni(int idPrimaNota, List<RigaEstinzioneAnticipi> righeAnticipi, List<int> listaDistinte)
        {
            // One extinction record per selected row, each for that row's full residual
            // ImportoDaEstinguere, so partial extinction of a single row is not possible here.
            foreach (RigaEstinzioneAnticipi riga in righeAnticipi)
            {
                // Ids come from the application counter for COGEstinzioniDistinta rather than from
                // the database.
                int idEstinzione = GetNextCounter("COGEstinzioniDistinta");
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDistinta", DataType.Int, riga.IdDistinta));
                parameters.Add(new DataParameter("@IdRiga", DataType.Int, riga.IdRiga));
                parameters.Add(new DataParameter("@ImportoEstinzione", DataType.Decimal, riga.ImportoDaEstinguere));
                parameters.Add(new DataParameter("@IdPrimaNotaEstinzione", DataType.Int, idPrimaNota));
                parameters.Add(new DataParameter("@IdEstinzione", DataType.Int, idEstinzione));

                StringBuilder strInsert = new StringBuilder();
                strInsert.Append("INSERT INTO COGEstinzioniDistinta(IdEstinzione, IdDistinta, IdRiga, ImportoEstinzione, IdPrimaNotaEstinzione) ");
                strInsert.Append("VALUES (@IdEstinzione, @IdDistinta, @IdRiga, @ImportoEstinzione, @IdPrimaNotaEstinzione)");
                DataDBFactory.DBCreate().ExecuteCommand(strInsert.ToString(), parameters);

                // Marks the row extinguished when this amount plus what was already extinguished
                // equals the advance. For example, 700 now plus 300 before equals 1000 advanced,
                // so the row is flagged.
                if (riga.ImportoDaEstinguere + riga.ImportoEstinto == riga.ImportoAnticipato)
                {
                    SetRigaEstinta(riga, parameters);
                }
            }
            // Header states are updated once, after all rows are inserted and flagged, so each
            // distinta is evaluated with this save's changes included.
            CheckEstinzioneTotale(listaDistinte);
        }

        /// <summary>
        /// crea elenco univoco idDistinta per controllare poi se la distinta è da passare a estinto
        /// </summary>
        /// <returns></returns>
        private List<int> CheckNumeroDistinteSelezionate()
        {
            StringBuilder sb = new StringBuilder();
            // Reads the temp table built by Refresh, so it requires a prior Refresh in the same
            // session; the GROUP BY yields each IdDistinta once.
            sb.Append($"SELECT IdDistinta FROM {Entity.Righe.TableName} WHERE IsSelected = {1} GROUP BY IdDistinta ");

            DataDB db = DataDBFactory.DBCreate();
            DataTable data = new DataTable();
            db.ExecuteRead(data, sb.ToString());

            List<int> listaDistinte = new List<int>();
            foreach (DataRow row in data.Rows)
            {
                // row.Field<int> expects a non-null integer column, which the IdDistinta grouping
                // key provides for rows coming from COGDistinteAnticipiRighe.
                listaDistinte.Add(row.Field<int>("IdDistinta"));
            }
            return listaDistinte;
        }
        /// <summary>
        /// Imposta il flag estinto a true nella riga distinta anticipo
        /// </summary>
        /// <param name="riga">riga da impostare a estinta</param>
        /// <param name="parameters">parametri per chiamata</param>
        private void SetRigaEstinta(RigaEstinzioneAnticipi riga, DataParameters parameters)
        {
            StringBuilder strUpdate = new StringBuilder();
            // The update matches on @IdDistinta and @IdRiga, the two keys already present in the
            // insert parameters passed in.
            strUpdate.Append("UPDATE COGDistinteAnticipiRighe SET Estinto = 1 ");
            strUpdate.Append("WHERE IdDistinta = @IdDistinta AND IdRiga = @IdRiga");
            DataDBFactory.DBCreate().ExecuteCommand(strUpdate.ToString(), parameters);
        }

        /// <summary>
        /// Controlla che tutte le righe siano passata a estinta, altrimenti setta lo stato a IncassataParzialmente
        /// </summary>
        /// <param name="listaDistinte">distinte da controllare</param>
        private void CheckEstinzioneTotale(List<int> listaDistinte)
        {
            // Every distinta collected before the save is checked, including those where only some
            // rows were extinguished.
            foreach (int distinta in listaDistinte)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDistinta", DataType.Int, distinta));
                bool statoDistinta = true;
                StringBuilder strSelect = new StringBuilder();
                DataDB db = DataDBFactory.DBCreate();
                // Looks for any row of the distinta still not extinguished; only the presence of
                // rows matters, not their values.
                strSelect.Append("SELECT Estinto FROM COGDistinteAnticipiRighe WHERE IdDistinta = @IdDistinta AND Estinto = 0");
                DataTable data = new DataTable();
                db.ExecuteRead(data, strSelect.ToString(), parameters);
                // The builder is cleared here and reused below for the UPDATE statement.
                strSelect.Clear();

                if (data.Rows.Count > 0)
                {
                    statoDistinta = false;
                }
                if (statoDistinta)
                {
                    // No unextinguished rows remain, so the header moves to state 5.
                    strSelect.Append("UPDATE COGDistinteAnticipiTeste SET StatoDistinta = 5 ");
                    strSelect.Append("WHERE IdDistinta = @IdDistinta");
                }
                else
                {
                    // At least one row is still open, so the header is set to state 4. This keeps
                    // the distinta within the 3-or-4 states that LeggiRighe reads.
                    strSelect.Append("UPDATE COGDistinteAnticipiTeste SET StatoDistinta = 4 ");
                    strSelect.Append("WHERE IdDistinta = @IdDistinta");
                }

                db.ExecuteCommand(strSelect.ToString(), parameters);
            }
        }

        /// <summary>
        /// crea prima nota fittizzia per non intaccare prima nota esistente
        /// </summary>
        /// <param name="pn">prima nota da modificare</param>
        private void CreaTestaPrimaNota(PrimaNotaContabileDefEntity pn)
        {
            // The entry is built as a definitive accounting entry using the causale, dates,
            // property and currency prepared on the entity.
            pn.TipoPrimaNotaContDoc = TipoPrimaNotaContabileDoc.Definitiva;
            pn.CausaleContabile = Entity.CausaleContabile;
            // The causale object is applied as well as its code; the false argument is passed
            // unchanged to SetCausale.
            pn.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile), false);
            pn.DataRegistrazione = Entity.DataRegistrazione;
            pn.SetEsercizioRegistrazione(Entity.EDIEsercizio);
            pn.DataDocumento = Entity.DataRegistrazione;
            pn.DataCompetenzaContabile = Entity.DataCompetenza;
            // The accounting year is derived from the competence date. The registration year
            // instead uses the fiscal year stored by SetValoriIniziali.
            pn.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenza));
            pn.Proprieta = Entity.Proprieta;
            pn.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta), true);
            // Analytic defaults are applied only when the analytic module is licensed, using the
            // commessa causale taken from the entry's own settings.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                pn.CodCausaleCommessa = pn.Impostazioni.CodCausaleCommessa;
                pn.SetDatiDefaultAnalitica();
            }

            // The entity's sezionale, the one checked by CheckNumerazione, is what is assigned to
            // SezionaleIva.
            pn.SezionaleIva = Entity.SezionaleContabile;
            pn.Divisa = Entity.Divisa;
            // With a single distinta selected, the header comment names that distinta's number,
            // taken from the first selected row. Otherwise a generic comment is used and each
            // portfolio row carries its own distinta number.
            if (Entity.DistintaSelezionata != 0)
            {
                if (Entity.RigheSelezionate != null)
                    pn.Commento = "Estinzione distinta Nr " + Entity.RigheSelezionate.FirstOrDefault().NumeroDistinta;
            }
            else
            {
                pn.Commento = "Estinzione distinta anticipi";
            }

            // Year warnings are suppressed and scadenze are marked as manual, because this engine
            // builds the scadenze itself in CreaScadenzaApertura and CreaScadenzaChiusura.
            pn.IgnoraWarningAnno = true;

            pn.WarningOff = true;
            pn.ScadenzeManuali = true;
        }

        /// <summary>
        /// Crea righe di prima nota (conti e scadenze delle righe)
        /// </summary>
        /// <param name="primaNota">primanota da valorizzare</param>
        private void CreaRighePrimaNota(PrimaNotaContabileDefEntity primaNota, List<RigaEstinzioneAnticipi> righeAnticipi)
        {

            // When no bank filter was set, the bank of the first selected row with a non-zero bank
            // is used. First throws InvalidOperationException if no such row exists.
            if (Entity.BancaDitta == 0)
            {
                Entity.BancaDitta = righeAnticipi.First(a => a.BancaDitta != 0).BancaDitta;
            }
            // The portfolio rows go before the bank row; both look up accounts from
            // Entity.BancaDitta resolved just above.
            AggiungiRigaPortafoglio(primaNota);
            AggiungiRigaBanca(primaNota);
        }

        private List<RigaEstinzioneAnticipi> GetRigheSelezionate()
        {
            DataDB db = DataDBFactory.DBCreate();
            // Selection here is any non-zero IsSelected value; rows are materialised as
            // RigaEstinzioneAnticipi objects.
            string query = $"SELECT * FROM {Entity.Righe.TableName} WHERE IsSelected <> {0}";
            return db.ExecuteRead<List<RigaEstinzioneAnticipi>>(query);
        }

        private void AggiungiRigaPortafoglio(PrimaNotaContabileDefEntity primaNota)
        {
            string codiceContoPortafoglio = AlbeTorCommon.GetBancheDitta(AlbeTor, Entity.BancaDitta).CodiceContoPortafoglio;
            // Whether the portfolio account generates scadenze decides the layout: one debit row
            // per selected line with scadenza handling, or a single aggregated debit row.
            bool gestitoScadenze = AlbeTorCommon.GetPianoDeiConti(AlbeTor, codiceContoPortafoglio).GeneraScadenze;
            if (gestitoScadenze)
            {
                // Every scadenza created in this loop gets rata number 1, since nrRata is not
                // changed inside the loop.
                short nrRata = 1;
                foreach (RigaEstinzioneAnticipi riga in Entity.RigheSelezionate)
                {
                    PrimaNotaRigaContabile rigaPN = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
                    CreaRigaContabilePortafoglio(rigaPN, primaNota, riga.ImportoDaEstinguere, riga, true);
                    // Finds the scadenza on the presentation entry that belongs to this row,
                    // matched by partita and customer on the distinta's presentation entry.
                    string querySelect = @"SELECT COGPrimeNoteRCont.IdScadenza FROM  COGDistinteAnticipiTeste
                                           INNER JOIN COGDistinteAnticipiRighe on COGDistinteAnticipiTeste.IdDistinta = COGDistinteAnticipiRighe.IdDistinta
                                           INNER JOIN COGPrimeNoteRCont on COGPrimeNoteRCont.Partita = COGDistinteAnticipiRighe.Partita 
                                                AND COGPrimeNoteRCont.IdCliFor = COGDistinteAnticipiRighe.IdAnagrafica
                                                AND  COGPrimeNoteRCont.IdPrimaNota = COGDistinteAnticipiTeste.IdPNPresentazione
                                           WHERE COGDistinteAnticipiTeste.IdPNPresentazione = @IdPNPresentazione 
                                               AND COGPrimeNoteRCont.IdCliFor = @IdCliFor 
                                               AND COGPrimeNoteRCont.Partita = @Partita";
                    DataParameters parameters = new DataParameters();
                    parameters.Add(new DataParameter("@IdPNPresentazione", DataType.Int, riga.IdPrimaNotaPresentazione));
                    parameters.Add(new DataParameter("@IdCliFor", DataType.Int, riga.IdAnagrafica));
                    // A null partita is sent as empty, so it can only match presentation rows
                    // whose partita is an empty string.
                    parameters.Add(new DataParameter("@Partita", DataType.String, riga.Partita ?? string.Empty));
                    DataDB db = DataDBFactory.DBCreate();
                    DataTable data = new DataTable();
                    int idScadenza = 0;
                    db.ExecuteRead(data, querySelect, parameters);
                    // The read only tests whether a match exists; ExecuteScalar then takes the id
                    // from the first row of the same query.
                    if (data.Rows.Count != 0)
                    {
                        idScadenza = db.ExecuteScalar<int>(querySelect, parameters);
                    }
                    if (idScadenza > 0)
                    {
                        // Loads the open scadenze for that id as a customer. If it cannot be
                        // loaded, or it belongs to another customer, a new opening is created and
                        // the flag is raised instead.
                        Scadenze scadenze = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").ReadAperture(idScadenza, (short)TipoAnagraficaOperativa.Cliente);
                        if (scadenze == null)
                        {
                            CreaScadenzaApertura(rigaPN, primaNota, riga.BancaDitta, nrRata);
                            Entity.ChiusuraScadenzeContoPortafoglioFallita = true;
                        }
                        else if (CheckCongruenzaScadenze(riga, scadenze))
                        {
                            // The first opening scadenza is partially or fully closed by this
                            // row's residual amount.
                            CreaScadenzaChiusura(scadenze.Aperture.FirstOrDefault(), riga.ImportoDaEstinguere, rigaPN, primaNota, nrRata);
                        }
                        else
                        {
                            CreaScadenzaApertura(rigaPN, primaNota, riga.BancaDitta, nrRata);
                            Entity.ChiusuraScadenzeContoPortafoglioFallita = true;
                        }
                    }
                    else
                    {
                        // No presentation scadenza was found, so the debit remains open as a new
                        // scadenza and the client is told closing failed.
                        CreaScadenzaApertura(rigaPN, primaNota, riga.BancaDitta, nrRata);
                        Entity.ChiusuraScadenzeContoPortafoglioFallita = true;
                    }
                }
            }
            else
            {
                PrimaNotaRigaContabile rigaPN = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
                // Without scadenza management the portfolio side is one row for
                // Entity.TotaleRighe, with no customer link and no per-distinta comment.
                CreaRigaContabilePortafoglio(rigaPN, primaNota, Entity.TotaleRighe, null, false);
            }
        }

        private bool CheckCongruenzaScadenze(RigaEstinzioneAnticipi rigaEstinzione, Scadenze rigaApertura)
        {
            // The opening is accepted only if its first scadenza has the same customer as the row
            // and is of customer type. An empty Aperture list would make FirstOrDefault return
            // null here.
            return rigaEstinzione.IdAnagrafica == rigaApertura.Aperture.FirstOrDefault().IdAnagrafica
                && rigaApertura.Aperture.FirstOrDefault().TipoAnagrafica == TipoAnagraficaOperativa.Cliente;
        }

        private void CreaRigaContabilePortafoglio(PrimaNotaRigaContabile rigaPN, PrimaNotaContabileDefEntity primaNota, decimal importoDaEstinguere, RigaEstinzioneAnticipi rigaEstinzione, bool gestitoScadenze)
        {
            // The row is added to the entry before its fields are set, so the values set below are
            // the ones stored in the entry.
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaPN);
            rigaPN.TipoRiga = TipoRigaPrimaNota.Contropartita;

            // Portfolio rows are debit-only; the same amount is written in both the
            // document-currency and base-currency fields.
            rigaPN.ImportoDare = importoDaEstinguere;
            rigaPN.ImportoDareVB = importoDaEstinguere;

            rigaPN.ImportoAvere = decimal.Zero;
            rigaPN.ImportoAvereVB = decimal.Zero;

            rigaPN.CodiceConto = AlbeTorCommon.GetBancheDitta(AlbeTor, Entity.BancaDitta).CodiceContoPortafoglio;
            PianoDeiConti conto = AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaPN.CodiceConto);
            // Analytic info is derived from the portfolio account and the entry's commessa and
            // cost-centre generation flags.
            rigaPN.SetInfoAnalitica(conto, primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);

            rigaPN.DataBlocco = conto.DataBlocco;

            // rigaEstinzione is dereferenced only in this branch, which is why the single
            // aggregated row may pass null.
            if (gestitoScadenze)
            {
                AnagraficaOperativa anagraficaCliente = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, rigaEstinzione.IdAnagrafica);
                rigaPN.GeneraScadenze = true;
                rigaPN.SezioneBilancio = anagraficaCliente.SezioneBilancio;
                rigaPN.CodModelloRiparto = anagraficaCliente.ModelloRiparto;
                rigaPN.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
                rigaPN.IdAnagrafica = rigaEstinzione.IdAnagrafica;
            }
            // Per-row comments are added only when rows can come from several distinte, that is
            // when no single distinta was chosen.
            if (Entity.DistintaSelezionata == 0 && rigaEstinzione != null)
            {
                rigaPN.Commento = $"Estinzione Distinta nr {rigaEstinzione.NumeroDistinta}";
            }
            // The account result is computed with no anagrafica, even when the row was linked to
            // the customer just above.
            rigaPN.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaPN.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
        }

        private void CreaScadenzaApertura(PrimaNotaRigaContabile rigaContabile, PrimaNotaContabileDefEntity primaNota, int idBancaDitta, short nrRata)
        {
            // The accounting row is marked as linked to an opening scadenza, matching the scadenza
            // built here.
            rigaContabile.TipoScadenzaCollegata = TipoRata.Apertura;
            RigaScadenza scadenzaApertura = new RigaScadenza();
            scadenzaApertura.State = EntityState.Added;

            scadenzaApertura.TipoRata = TipoRata.Apertura;

            var parametriAZiendaContabilita = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            scadenzaApertura.TipologiaPagamento = (short)SubTipoPagamento.EffettoArrivo;
            scadenzaApertura.BancaDitta = idBancaDitta;
            // Negative ids act as provisional keys: the scadenza and the accounting row both use
            // minus the row id, which links them before the entry is saved.
            scadenzaApertura.IdScadenza = -rigaContabile.IdRiga;
            scadenzaApertura.IdRiga = rigaContabile.IdRiga;
            scadenzaApertura.NumeroRata = nrRata;
            scadenzaApertura.TipoDocumento = TipologiaDocumento.ScadenzeRibaAnticipo;
            scadenzaApertura.IdDocumento = rigaContabile.IdPrimaNota;
            scadenzaApertura.DataDocumento = primaNota.DataDocumento;
            // The due date equals the entry's document date, which CreaTestaPrimaNota set to the
            // registration date.
            scadenzaApertura.DataScadenza = primaNota.DataDocumento;
            scadenzaApertura.IdDistinta = 0;
            scadenzaApertura.Partita = primaNota.Partita;
            scadenzaApertura.Divisa = UserContext.Current.DivisaBase();
            // The opening amount is the row's debit, copied in both document and base currency.
            scadenzaApertura.ImportoDare = rigaContabile.ImportoDare;
            scadenzaApertura.ImportoDareVB = rigaContabile.ImportoDareVB;


            primaNota.ScadenzeApertura.Add(scadenzaApertura);
            rigaContabile.IdScadenza = -rigaContabile.IdRiga;
        }

        private void CreaScadenzaChiusura(RigaScadenza rigaApertura, decimal importoDaChiudere, PrimaNotaRigaContabile rigaContabile, PrimaNotaContabileDefEntity primaNota, short nrRata)
        {
            rigaContabile.TipoScadenzaCollegata = TipoRata.Chiusura;
            // The closing starts as a copy of the opening, so customer, partita and similar fields
            // carry over unless overwritten below.
            RigaScadenza rigaChiusura = rigaApertura.Clone() as RigaScadenza;
            // The amount is capped at the opening's absolute residual, computed by
            // ValorizzaImportiScadenza.
            ValorizzaImportiScadenza(rigaChiusura, rigaApertura.ImportoDareVB, rigaApertura.ImportoAvereVB, Math.Abs(rigaApertura.SaldoChiusuraVB), importoDaChiudere);
            rigaChiusura.IdScadenza = -rigaContabile.IdRiga;
            rigaChiusura.NumeroRata = nrRata;

            rigaChiusura.TipoRata = TipoRata.Chiusura;
            // LinkApertura ties the closing to the opening id; the "only collected" query in
            // LeggiRighe tests for exactly this link.
            rigaChiusura.LinkApertura = rigaApertura.IdScadenza;
            rigaChiusura.RataApertura = rigaApertura.NumeroRata;
            rigaChiusura.IdDocumento = 0;
            rigaChiusura.IdRiga = rigaContabile.IdRiga;
            rigaChiusura.DataScadenza = primaNota.DataDocumento;


            rigaChiusura.TipoDocumento = TipologiaDocumento.ScadenzeRibaAnticipo;
            rigaChiusura.Divisa = UserContext.Current.DivisaBase();

            rigaChiusura.DataModificata = true;
            rigaChiusura.ImportoModificato = true;
            rigaChiusura.AnnotazioneModificata = true;

            rigaChiusura.RataDaInsoluto = false;
            rigaChiusura.BancaCliente = 0;
            rigaChiusura.InsolutoNoSopensione = false;

            // Customer scadenze flagged as effects also get the effect-type closing flag.
            if (rigaChiusura.Effetto && rigaChiusura.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                rigaChiusura.ChiusuraTipologiaEffetto = true;
            }

            primaNota.ScadenzeChiusura.Add(rigaChiusura);
        }

        private void ValorizzaImportiScadenza(RigaScadenza rigaChiusura, decimal aperturaDare, decimal aperturaAvere, decimal saldoApertura, decimal importoDaChiudere)
        {
            rigaChiusura.ImportoAvere = decimal.Zero;
            rigaChiusura.ImportoAvereVB = decimal.Zero;

            // Closes at most the open balance. With a residual of 500, extinguishing 700 closes
            // 500, while extinguishing 300 closes 300.
            if (importoDaChiudere >= saldoApertura)
            {
                rigaChiusura.ImportoDare = saldoApertura;
                rigaChiusura.ImportoDareVB = saldoApertura;
            }
            else
            {
                rigaChiusura.ImportoDare = importoDaChiudere;
                rigaChiusura.ImportoDareVB = importoDaChiudere;
            }

            // The closing amount always mirrors the debit just chosen, in both currencies.
            rigaChiusura.ImportoChiusura = rigaChiusura.ImportoDare;
            rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoDareVB;
        }

        /// <summary>
        /// Adds the credit counterpart on the bank's ledger account for Entity.TotaleRighe. That is
        /// the same amount the single aggregated portfolio row debits when scadenze are not
        /// managed.
        /// </summary>
        private void AggiungiRigaBanca(PrimaNotaContabileDefEntity primaNota)
        {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.ImportoDare = 0;
            rigaContabile.ImportoDareVB = 0;
            rigaContabile.ImportoAvere = Entity.TotaleRighe;
            rigaContabile.ImportoAvereVB = Entity.TotaleRighe;
            // false selects the bank's ledger account rather than its portfolio account.
            rigaContabile.CodiceConto = GetContoContabile(false);
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            rigaContabile.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaContabile.CodiceConto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
        }

        /// <summary>
        /// true returns the bank's portfolio account code, false its ledger account code, both read
        /// from the bank currently in Entity.BancaDitta.
        /// </summary>
        private string GetContoContabile(bool contoPortafoglio)
        {
            if (contoPortafoglio)
            {
                return AlbeTorCommon.GetBancheDitta(AlbeTor, Entity.BancaDitta).CodiceContoPortafoglio;
            }
            else
            {
                return AlbeTorCommon.GetBancheDitta(AlbeTor, Entity.BancaDitta).CodiceContoContabile;

            }

        }

        /// <summary>
        /// Builds a customer credit row for the row's residual, linked to a provisional scadenza
        /// id, marked as closing a scadenza and carrying the row's partita.
        /// </summary>
        private PrimaNotaRigaContabile AggiungiRigaContabileAnagrafica(PrimaNotaContabileDefEntity primaNota, RigaEstinzioneAnticipi riga)
        {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            AnagraficaOperativa cliente = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, riga.IdAnagrafica);
            rigaContabile.GeneraMovimentoAnaliticoCDC = cliente.GeneraAnaliticaCdc;
            rigaContabile.GeneraMovimentoAnaliticoCom = cliente.GeneraAnaliticaCom;
            rigaContabile.SezioneBilancio = cliente.SezioneBilancio;
            rigaContabile.CodModelloRiparto = cliente.ModelloRiparto;
            rigaContabile.CodiceConto = cliente.Conto;
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
            rigaContabile.IdAnagrafica = riga.IdAnagrafica;
            rigaContabile.Partita = riga.Partita;
            rigaContabile.GeneraScadenze = true;
            // Uses the same provisional negative key scheme as the scadenza builders, minus the
            // accounting row id.
            rigaContabile.IdScadenza = -rigaContabile.IdRiga;
            rigaContabile.ImportoAvere = riga.ImportoDaEstinguere;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            DateTime dataDocumento = riga.DataDocumento;
            // The document reference is added to the comment only when the row has a real document
            // date.
            if (!DBHelper.IsNullDate(dataDocumento))
            {
                rigaContabile.Commento = new TextItem(@"Documento {0} del {1}", -1, riga.NumeroDocumento, dataDocumento.ToString(UserContext.Current.Data())).ToString();
            }

            rigaContabile.TipoScadenzaCollegata = TipoRata.Chiusura;

            return rigaContabile;

        }


        #endregion
    }
}
