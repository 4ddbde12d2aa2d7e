/*
 * Manages the movement details and fulfillment rows of a document's lines, and runs checks on lot
 * and matricola data. UpdateDettaglioEvasione writes the Entity's fulfillment rows to a table that
 * depends on document family and type. AggiornaStatoDettagli rebuilds one line's movement details,
 * using RipartizionaDettaglio for a single detail per side or RipartizionaMatricole for one detail
 * per unit. It then renumbers or drops the fulfillment rows that point at those details. The
 * remaining methods read values or compare matricola codes within the detail list and against
 * MAGAnagraficaMatricole, adding warnings to a MessageList.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Linq;
using System.Data;
using Pellarex.Enum;
using System;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : CardEngineBase
    {
        /// <summary>
        /// Saves every fulfillment row of the Entity through the caller's db and then calls
        /// RipristinaQtaProdotta on the same connection. If TipoFamiglia matches no case, the
        /// builder stays empty and ExecuteUpdate receives an empty string.
        /// </summary>
        private void UpdateDettaglioEvasione(DataDB db)
        {
            long timer = Logger.StartTime(null, mItemName);
            // Flags every row that is not Deleted as Modified so that ExecuteUpdate writes all of
            // them. Deleted rows keep their state.
            foreach (RigaDettaglioEvasioneCommon rigaEvasione in Entity.DettaglioEvasione.Where(a => a.State != EntityState.Deleted))
            {
                rigaEvasione.State = EntityState.Modified;
            }
            var strSQL = new System.Text.StringBuilder();

            // The family picks the table, and within Magazzino and Produzione the document type
            // narrows it further. Ordine and AttivitaCommessa share the same table.
            switch (Entity.TipoFamiglia)
            {
                case TipoFamigliaDocumento.OrdineFornitore:
                    strSQL.Append("SELECT * FROM PASDocDettaglioEvasione ");
                    break;
                case TipoFamigliaDocumento.Magazzino:
                    if (Entity.TipoDocumento == TipologiaDocumento.TrasferimentiInScontrino)
                        strSQL.Append("SELECT * FROM MAGScontriniDettaglioEvasione ");
                    else if (Entity.TipoDocumento == TipologiaDocumento.PackingList)
                        strSQL.Append("SELECT * FROM ATTPackingDettaglioEvasione ");
                    else
                        strSQL.Append("SELECT * FROM MAGMovDettaglioEvasione ");
                    break;
                case TipoFamigliaDocumento.Produzione:
                    if (Entity.TipoDocumento == TipologiaDocumento.ProduzioneMPS)
                        strSQL.Append("SELECT * FROM PRDMPSDettaglioEvasione ");
                    else
                        strSQL.Append("SELECT * FROM PRDDocDettaglioEvasione ");
                    break;
                case TipoFamigliaDocumento.Ordine:
                case TipoFamigliaDocumento.AttivitaCommessa:
                    strSQL.Append("SELECT * FROM ATTDocDettaglioEvasione ");
                    break;
            }

            // The SELECT text only names the table that the DettaglioEvasione collection is
            // written to. No filter is needed.
            db.ExecuteUpdate(Entity.DettaglioEvasione, strSQL.ToString());

            RipristinaQtaProdotta(db);

            Logger.StopTime(timer);
        }

        /// <summary>
        /// Returns NumeroCoordinate of the deposit used by one PASDocDettaglioRighe line, but only
        /// when that line's causale has FlagQtaDisponibile equal to Segno.Negativo. Otherwise it
        /// returns 0. It opens its own DataDB instead of sharing one with a caller.
        /// </summary>
        private short LeggiNrCoordinateDeposito(int idDoc, int idRiga)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tmpDataTable = new DataTable();
            short retVal = 0;

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            pars.Add(new DataParameter("IdRiga", DataType.Int, idRiga));
            pars.Add(new DataParameter("FlagQtaDisponibile", DataType.Int, (short)Segno.Negativo));
            string strSQL = @"SELECT D.NumeroCoordinate 
                           FROM PASDocDettaglioRighe DR
                           INNER JOIN MAGCausaliMagazzino CM 
	                           ON DR.CodCausale = CM.CodCausale 
                           INNER JOIN MAGDepositi D
	                           ON DR.CodDep = D.CodDep
                           WHERE DR.IdDoc = @IdDoc AND DR.IdRiga = @IdRiga AND CM.FlagQtaDisponibile = @FlagQtaDisponibile";

            db.ExecuteRead(tmpDataTable, strSQL, pars);
            // Only the first returned row is read. An empty result keeps the default of 0.
            if (tmpDataTable.Rows.Count > 0)
            {
                retVal = tmpDataTable.Rows[0].GetField<short>("NumeroCoordinate");
            }
            return retVal;
        }

        /// <summary>
        /// Rebuilds the movement details of one document line. All passed details are marked
        /// Modified and given the Entity's IdDocumento first. Consolidation runs when the line
        /// manages neither details/locations nor variants, or when every detail is fictitious. An
        /// empty list also leaves soloFittizi true. In that case nothing is rebuilt, but the line's
        /// existing details are still removed from the Entity at the end.
        /// </summary>
        private void AggiornaStatoDettagli(List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazione, RigaDocumentoBase riga)
        {
            bool soloFittizi = true;
            rowsDettagliMovimentazione.ForEach(a =>
            {
                a.State = EntityState.Modified;
                a.IdDocumento = Entity.IdDocumento;

                //Se c'è almeno un dettaglio che non è fittizio setto soloFittizi a false
                if (!a.IsDettaglioFittizio)
                    soloFittizi = false;
            });

            // These dictionaries map an old NrDettaglioMovimentazione to its new consecutive
            // number, one for NrDettaglio 1 and one for 2. Only RipartizionaMatricole fills them,
            // so on the non-matricola path they stay empty and no renumbering happens.
            Dictionary<int, int> dictDettagliOriginali = new Dictionary<int, int>();
            Dictionary<int, int> dictDettagliOriginali2 = new Dictionary<int, int>();
            if ((!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                || soloFittizi) //Se tutti i dettagli sono fittizi accorpo i dettagli
            {
                // Copies the list before it is cleared, so the originals can still be read
                // afterwards.
                var tmpRowsDettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>(rowsDettagliMovimentazione);

                // The order by IdDocumento, IdRiga and NrDettaglioMovimentazione decides the new
                // numbering, because RipartizionaMatricole gives the i-th element number i+1. For
                // example, originals 3, 5 and 8 become 1, 2 and 3.
                List<RigaDettaglioMovimentazioneBase> dettagliNrDettaglio1 = new List<RigaDettaglioMovimentazioneBase>(rowsDettagliMovimentazione.OrderBy(a => a.IdDocumento).ThenBy(a => a.IdRiga).ThenBy(a => a.NrDettaglioMovimentazione).Where(a => a.NrDettaglio == 1));
                List<RigaDettaglioMovimentazioneBase> dettagliNrDettaglio2 = new List<RigaDettaglioMovimentazioneBase>(rowsDettagliMovimentazione.OrderBy(a => a.IdDocumento).ThenBy(a => a.IdRiga).ThenBy(a => a.NrDettaglioMovimentazione).Where(a => a.NrDettaglio == 2));

                // Clones the first detail with NrDettaglio 1 to use as a template. When there is
                // none, the passed list is left uncleared and no detail is rebuilt.
                RigaDettaglioMovimentazioneBase rigaDettaglio1 = tmpRowsDettagliMovimentazione.Where(a => a.NrDettaglio == 1).FirstOrDefault()?.Clone() as RigaDettaglioMovimentazioneBase;
                if (rigaDettaglio1 != null)
                {
                    rowsDettagliMovimentazione.Clear();

                    // Without matricole, each side keeps a single detail that carries the whole
                    // line quantity.
                    if (!riga.GestitoMatricole)
                    {
                        RipartizionaDettaglio(rowsDettagliMovimentazione, riga, rigaDettaglio1);

                        // A second side is built only for deposit-to-deposit causali and only when
                        // more than one original detail existed.
                        if (riga.Causale1_MovimentoDaDepositoADeposito && tmpRowsDettagliMovimentazione.Count() > 1)
                        {
                            RigaDettaglioMovimentazioneBase rigaDettaglio2 = tmpRowsDettagliMovimentazione.Where(a => a.NrDettaglio == 2).FirstOrDefault()?.Clone() as RigaDettaglioMovimentazioneBase;

                            if (rigaDettaglio2 != null)
                            {
                                RipartizionaDettaglio(rowsDettagliMovimentazione, riga, rigaDettaglio2);
                            }
                        }
                    }
                    else
                    {
                        // With matricole, the line is split into one detail per unit, reusing the
                        // side-1 originals in order.
                        RipartizionaMatricole(rowsDettagliMovimentazione, riga, dettagliNrDettaglio1, dictDettagliOriginali);

                        if (riga.Causale1_MovimentoDaDepositoADeposito && tmpRowsDettagliMovimentazione.Count() > 1)
                        {
                            RigaDettaglioMovimentazioneBase rigaDettaglio2 = tmpRowsDettagliMovimentazione.Where(a => a.NrDettaglio == 2).FirstOrDefault()?.Clone() as RigaDettaglioMovimentazioneBase;
                            if (rigaDettaglio2 != null)
                            {
                                RipartizionaMatricole(rowsDettagliMovimentazione, riga, dettagliNrDettaglio2, dictDettagliOriginali2);
                            }
                        }
                    }
                }

                // Replaces the line's details in the Entity with the rebuilt ones. IdDocumento 0
                // covers details of a document that is not saved yet. Details already Deleted are
                // kept.
                Entity.DettagliMovimentazione.RemoveAll(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.State != EntityState.Deleted);
                Entity.DettagliMovimentazione.AddRange(rowsDettagliMovimentazione);

                // Iterates a copy because rows may be removed from DettaglioEvasione inside the
                // loop.
                foreach (RigaDettaglioEvasioneCommon rigaEvasione in new List<RigaDettaglioEvasioneCommon>(Entity.DettaglioEvasione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.State != EntityState.Deleted)))
                {
                    // Moves each fulfillment row to the new number of its detail. Continuing the
                    // example, a row that pointed at 5 now points at 2.
                    if (rigaEvasione.NrDettaglio == 1)
                    {
                        if (dictDettagliOriginali.ContainsKey(rigaEvasione.NrDettaglioMovimentazione))
                            rigaEvasione.NrDettaglioMovimentazione = dictDettagliOriginali[rigaEvasione.NrDettaglioMovimentazione];
                    }
                    if (rigaEvasione.NrDettaglio == 2)
                    {
                        if (dictDettagliOriginali2.ContainsKey(rigaEvasione.NrDettaglioMovimentazione))
                            rigaEvasione.NrDettaglioMovimentazione = dictDettagliOriginali2[rigaEvasione.NrDettaglioMovimentazione];
                    }

                    // A fulfillment row whose side and detail number no longer match any rebuilt
                    // detail is dropped from the Entity.
                    if (!rowsDettagliMovimentazione.Where(a => a.IdRiga == rigaEvasione.IdRiga
                        && a.NrDettaglio == rigaEvasione.NrDettaglio
                        && a.NrDettaglioMovimentazione == rigaEvasione.NrDettaglioMovimentazione).Any())
                    {
                        Entity.DettaglioEvasione.Remove(rigaEvasione);
                    }
                }
            }
        }

        /// <summary>
        /// Prepares one consolidated detail and appends it to the list. For an imported article
        /// line of a received DDT whose detail quantity is above 0, the detail's own quantities
        /// stay as they are. In every other case the quantities are set from the line.
        /// </summary>
        private void RipartizionaDettaglio(List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazione,
                                           RigaDocumentoBase riga,
                                           RigaDettaglioMovimentazioneBase rigaDettaglio)
        {
            if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto
                && riga.RigaImportata
                && riga.TipoRiga == TipoRigaDocumento.Articolo
                && rigaDettaglio.QtaDettaglio > 0)
            {
                rigaDettaglio.QtaDettaglio = rigaDettaglio.QtaDettaglio;
                rigaDettaglio.QtaDettaglioBase = rigaDettaglio.QtaDettaglioBase;
            }
            else
            {
                rigaDettaglio.QtaDettaglio = riga.Quantita;
                rigaDettaglio.QtaDettaglioBase = riga.QuantitaBase;

                // When the line manages no details, the non-invoiced quantity is updated from this
                // single detail.
                if (!riga.GestitoDettagli)
                {
                    List<RigaDettaglioMovimentazioneBase> righeDettaglioAggiornaNonFatturata = new List<RigaDettaglioMovimentazioneBase>();
                    righeDettaglioAggiornaNonFatturata.Add(rigaDettaglio);
                    Entity.AggiornaQuantitaNonFatturata(riga, righeDettaglioAggiornaNonFatturata);
                }
            }

            // The conversion factor always comes from the line, on both branches.
            rigaDettaglio.FattoreConversione = riga.FattoreConversione;
            rigaDettaglio.State = EntityState.Modified;
            rowsDettagliMovimentazione.Add(rigaDettaglio);
        }

        /// <summary>
        /// Builds one detail per loop step while i is below riga.Quantita. A quantity of 3 gives
        /// details 1, 2 and 3, and a quantity of 0 or less gives none. Existing originals are
        /// reused first. Further steps ask the Entity for new details.
        /// </summary>
        private void RipartizionaMatricole(List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazione,
                                           RigaDocumentoBase riga,
                                           List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneOriginali,
                                           Dictionary<int, int> dictDettagliOriginali)
        {
            for (int i = 0; i < riga.Quantita; i++)
            {
                RigaDettaglioMovimentazioneBase rigaDettaglio = new RigaDettaglioMovimentazioneBase();
                // Copies the i-th original and renumbers it to i+1, recording old to new in
                // dictDettagliOriginali. Dictionary.Add throws if two originals share the same
                // NrDettaglioMovimentazione.
                if (i < dettagliMovimentazioneOriginali.Count)
                {
                    EntityMapper.Copy(dettagliMovimentazioneOriginali[i], rigaDettaglio);
                    dictDettagliOriginali.Add(rigaDettaglio.NrDettaglioMovimentazione, i + 1);
                    rigaDettaglio.State = EntityState.Modified;
                    rigaDettaglio.NrDettaglioMovimentazione = i + 1;
                }
                else
                {
                    // New details take NrDettaglio from the first original. The caller only
                    // reaches this method when that list has at least one element.
                    rigaDettaglio = Entity.GetNuovoDettaglioMovimentazione(riga, i + 1);
                    rigaDettaglio.NrDettaglio = dettagliMovimentazioneOriginali.First().NrDettaglio;

                    // On a deposit-to-deposit movement, a new detail on the side whose causale has
                    // positive FlagQtaDisponibile is linked to movement detail i+1 and gets
                    // NrRigaDettaglioFiltrato 1.
                    if (riga.Causale1_MovimentoDaDepositoADeposito && ((rigaDettaglio.NrDettaglio == 1 && riga.Causale1_FlagQtaDisponibile == Segno.Positivo) || (rigaDettaglio.NrDettaglio == 2 && riga.Causale2_FlagQtaDisponibile == Segno.Positivo)))
                    {
                        rigaDettaglio.NrDettaglioMovimentazioneLink = i + 1;
                        rigaDettaglio.NrRigaDettaglioFiltrato = 1;
                    }
                }

                rowsDettagliMovimentazione.Add(rigaDettaglio);
            }
        }

        /// <summary>
        /// Warns when the SysCounters IDCounter of MAGAnagraficaLotti or MAGAnagraficaMatricole is
        /// below the table's highest id. For example, counter 120 against MAX 125 adds a warning.
        /// The check on each table runs only when the first detail carrying a lot, or a matricola,
        /// has a positive Causale1 flag.
        /// </summary>
        private void CheckSysCountersDettagli(List<RigaDocumentoDettagliata> righeDettagliate, MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            string strSQL;
            RigaDocumentoDettagliata rigaDocDettagliata;
            DataTable dataTable;
            DataParameter parameter;
            int counter;

            strSQL = "SELECT IDCounter FROM SysCounters WHERE TableName = @Tabella";

            // Only the first detail with a lot id or lot code decides whether the lot check runs.
            rigaDocDettagliata = righeDettagliate.Where(a => a.IdLotto > 0 || !String.IsNullOrWhiteSpace(a.Lotto)).FirstOrDefault();
            if (rigaDocDettagliata != null && rigaDocDettagliata.Causale1_FlagQtaDisponibile == Segno.Positivo)
            {
                dataTable = new DataTable();
                parameter = new DataParameter("Tabella", DataType.String, "MAGAnagraficaLotti");
                db.ExecuteRead(dataTable, strSQL, parameter);
                if (dataTable.Rows.Count > 0)
                {
                    counter = dataTable.Rows[0].GetField<int>("IDCounter");

                    // ISNULL turns an empty table into 0, so an empty table raises no warning
                    // unless the counter is negative.
                    string strSQLMax = "SELECT ISNULL(MAX(IdLotto), 0) FROM MAGAnagraficaLotti";
                    int idTableCounter = db.ExecuteScalar<int>(strSQLMax);

                    if (counter < idTableCounter)
                    {
                        messageList.Add(new MessageItem("La tabella SysCounters è disallineata per la tabella MAGAnagraficaLotti", -1, MessageType.Warning));
                    }
                }
            }

            // The same check as for lots, using the first detail that has a matricola id or code.
            rigaDocDettagliata = righeDettagliate.Where(a => a.IdMatricola > 0 || !String.IsNullOrWhiteSpace(a.Matricola)).FirstOrDefault();
            if (rigaDocDettagliata != null && rigaDocDettagliata.Causale1_FlagQtaDisponibile == Segno.Positivo)
            {
                dataTable = new DataTable();
                parameter = new DataParameter("Tabella", DataType.String, "MAGAnagraficaMatricole");
                db.ExecuteRead(dataTable, strSQL, parameter);
                if (dataTable.Rows.Count > 0)
                {
                    counter = dataTable.Rows[0].GetField<int>("IDCounter");

                    string strSQLMax = "SELECT ISNULL(MAX(IdMatricola), 0) FROM MAGAnagraficaMatricole";
                    int idTableCounter = db.ExecuteScalar<int>(strSQLMax);

                    if (counter < idTableCounter)
                    {
                        messageList.Add(new MessageItem("La tabella SysCounters è disallineata per la tabella MAGAnagraficaMatricole", -1, MessageType.Warning));
                    }
                }
            }
        }

        /// <summary>
        /// Adds warnings for matricola codes that repeat on side 1 of the same line, or on other
        /// lines of the same article with the same Causale1 flag. Details with no code, or with the
        /// "&lt;Da Assegnare&gt;" code, are skipped.
        /// </summary>
        private void CheckMatricolaDuplicata(List<RigaDocumentoDettagliata> righeDettagliate, MessageList messageList)
        {
            NumerazioneLottiMatricoleDataLayer dataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
            bool numerazionePerAnno = false;
            if (righeDettagliate != null && righeDettagliate.Count > 0)
            {
                // Numbering per year is read only for the article of the first detail and then
                // applied to all details.
                numerazionePerAnno = dataLayer.NumerazionePerAnno(righeDettagliate[0].Articolo, TipoDettaglio.Matricole);
            }

            // Each offending detail adds its own message. Two details sharing a code on one line
            // therefore produce two warnings.
            foreach (RigaDocumentoDettagliata rigaDettaglio in righeDettagliate.Where(a => a.NrDettaglio == 1 && !String.IsNullOrWhiteSpace(a.Matricola) && a.Matricola != "<Da Assegnare>"))
            {
                // The count includes the detail itself, hence the test for more than 1. Without
                // per-year numbering, a.Anno is compared with itself, so the year is ignored.
                if (righeDettagliate.Where(a => a.IdRiga == rigaDettaglio.IdRiga
                                             && a.NrDettaglio == 1
                                             && a.Matricola == rigaDettaglio.Matricola
                                             && a.Anno == (numerazionePerAnno ? rigaDettaglio.Anno : a.Anno)).Count() > 1)
                {
                    messageList.Add(new MessageItem("La matricola {0} è duplicata sulla riga {1}.", -1, MessageType.Warning, rigaDettaglio.Matricola, rigaDettaglio.NumeroRiga.ToString(), rigaDettaglio.Articolo));
                }
                // Detects the same article and matricola on a different line with the same
                // Causale1 flag. The year is included only under per-year numbering.
                if (righeDettagliate.Where(a => a.IdRiga != rigaDettaglio.IdRiga
                                             && a.NrDettaglio == 1
                                             && a.Articolo == rigaDettaglio.Articolo
                                             && a.Matricola == rigaDettaglio.Matricola
                                             && a.Anno == (numerazionePerAnno ? rigaDettaglio.Anno : a.Anno)
                                             && a.Causale1_FlagQtaDisponibile == rigaDettaglio.Causale1_FlagQtaDisponibile).Count() > 0)
                {
                    messageList.Add(new MessageItem("La matricola {0} relativa all'articolo {1} è presente su più righe.", -1, MessageType.Warning, rigaDettaglio.Matricola, rigaDettaglio.Articolo));
                }
            }
        }

        /// <summary>
        /// Applies the same two in-document checks as CheckMatricolaDuplicata to MatricolaEsterna,
        /// for side-1 details that have an external code. The year plays no part in these
        /// comparisons.
        /// </summary>
        private void CheckMatricolaEsternaDuplicata(List<RigaDocumentoDettagliata> righeDettagliate, MessageList messageList)
        {
            NumerazioneLottiMatricoleDataLayer dataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
            bool numerazionePerAnno = false;
            if (righeDettagliate != null && righeDettagliate.Count > 0)
            {
                numerazionePerAnno = dataLayer.NumerazionePerAnno(righeDettagliate[0].Articolo, TipoDettaglio.Matricole);
            }

            foreach (RigaDocumentoDettagliata rigaDettaglio in righeDettagliate.Where(a => a.NrDettaglio == 1 && !String.IsNullOrWhiteSpace(a.MatricolaEsterna)))
            {
                int idMatricola = 0;
                // The per-year setting is passed only to IsDettaglioPresente. The comparisons
                // below do not use it.
                IsDettaglioPresente(rigaDettaglio.Articolo, rigaDettaglio.Lotto, rigaDettaglio.Matricola, rigaDettaglio.Anno, false, true, numerazionePerAnno, ref idMatricola);

                if (righeDettagliate.Where(a => a.IdRiga == rigaDettaglio.IdRiga
                                             && a.NrDettaglio == 1
                                             && a.MatricolaEsterna == rigaDettaglio.MatricolaEsterna).Count() > 1)
                {
                    messageList.Add(new MessageItem("La matricola esterna {0} è duplicata sulla riga {1}.", -1, MessageType.Warning, rigaDettaglio.MatricolaEsterna, rigaDettaglio.NumeroRiga.ToString(), rigaDettaglio.Articolo));
                }
                if (righeDettagliate.Where(a => a.IdRiga != rigaDettaglio.IdRiga
                                             && a.NrDettaglio == 1
                                             && a.Articolo == rigaDettaglio.Articolo
                                             && a.MatricolaEsterna == rigaDettaglio.MatricolaEsterna
                                             && a.Causale1_FlagQtaDisponibile == rigaDettaglio.Causale1_FlagQtaDisponibile).Count() > 0)
                {
                    messageList.Add(new MessageItem("La matricola esterna {0} relativa all'articolo {1} è presente su più righe.", -1, MessageType.Warning, rigaDettaglio.MatricolaEsterna, rigaDettaglio.Articolo));
                }
            }
        }

        /// <summary>
        /// Looks up MAGAnagraficaMatricole for the same article, matricola and year. On insert
        /// (modifica false), any match is a duplicate. On modify, only a match with an IdMatricola
        /// other than the edited one counts, so the record never flags itself.
        /// </summary>
        private bool MatricolaDuplicata(bool modifica, string articolo, string matricola, int anno, int idMatricola)
        {
            bool retVal = false;
            var strSQL = new System.Text.StringBuilder();
            DataTable matricoleAffini = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("Articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("Matricola", DataType.String, matricola));
            parameters.Add(new DataParameter("Anno", DataType.Int, anno));

            strSQL.Append("SELECT * FROM MAGAnagraficaMatricole WHERE CodArt = @Articolo AND CodMatricola = @Matricola AND Anno = @Anno");
            DataDBFactory.DBCreate().ExecuteRead(matricoleAffini, strSQL.ToString(), parameters);

            if (!modifica)
            {
                retVal = matricoleAffini.Rows.Count > 0;
            }
            else if (matricoleAffini.Rows.Count > 0)
            {
                foreach (DataRow dr in matricoleAffini.Rows)
                {
                    int idAffine = dr.GetField<int>("IdMatricola");
                    if (idAffine != idMatricola)
                        retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Does the same lookup as MatricolaDuplicata, keyed on article, external matricola and
        /// IdAnagrafica instead of year. The modify case excludes the record whose IdMatricola is
        /// passed in.
        /// </summary>
        private bool MatricolaEsternaDuplicata(bool modifica, string articolo, string matricolaEsterna, int idAnagrafica, int idMatricola)
        {
            bool retVal = false;
            var strSQL = new System.Text.StringBuilder();
            DataTable matricoleAffini = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("Articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("MatricolaEsterna", DataType.String, matricolaEsterna));
            parameters.Add(new DataParameter("IdFornitore", DataType.Int, idAnagrafica));

            strSQL.Append("SELECT * FROM MAGAnagraficaMatricole WHERE CodArt = @Articolo AND CodMatricolaEsterna = @MatricolaEsterna AND IdAnagrafica = @IdFornitore");
            DataDBFactory.DBCreate().ExecuteRead(matricoleAffini, strSQL.ToString(), parameters);

            if (!modifica)
            {
                retVal = matricoleAffini.Rows.Count > 0;
            }
            else if (matricoleAffini.Rows.Count > 0)
            {
                foreach (DataRow dr in matricoleAffini.Rows)
                {
                    int idAffine = dr.GetField<int>("IdMatricola");
                    if (idAffine != idMatricola)
                        retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the key column name for a document family. The document type is consulted only
        /// for Produzione, where ProduzioneMPS uses IdMPS. Magazzino uses IdMovMag for every type.
        /// Any family without a case, AttivitaCommessa included, gets an empty string.
        /// </summary>
        protected string GetPk(TipologiaDocumento tipoDocumento, TipoFamigliaDocumento tipoFamiglia)
        {

            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.Ordine:
                case TipoFamigliaDocumento.OrdineFornitore:
                    return "IdDoc";

                case TipoFamigliaDocumento.Magazzino:
                    return "IdMovMag";

                case TipoFamigliaDocumento.Produzione:
                    if (tipoDocumento == TipologiaDocumento.ProduzioneMPS)
                        return "IdMPS";

                    return "IdDoc";
                default:
                    return "";
            }

        }

    }
}
