/*
 * Turns the rows of source documents being fulfilled into the lines of one or more destination
 * documents, writing them into temporary tables. InserisciRigheSlave walks the source rows in the
 * order given and starts a new destination document whenever OrdinamentoRottura changes. Within
 * each one it writes article lines, links back to the source rows, and note lines that name the
 * source documents. For some destination types it adds up consecutive rows that share a
 * RotturaArticolo into one line. CreaTemporaneoEvasioneDocumenti builds the empty link table that
 * is passed back in as LinkEvasioneDocumenti.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;

using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Contabilita;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Servizi;
using Pellarex.Vendite;

namespace Pellarex.Operativi
{
    public partial class DocumentMorphingEngine : Pellarex.Common.CategorieArticoliWizardEngine
    {
#region Evasione Documenti

        /// <summary>
        /// Fills tmpIdDoc with destination lines built from dtIdDoc, which must be sorted so that
        /// rows of the same OrdinamentoRottura, and of the same RotturaArticolo inside it, are next
        /// to each other. idRottura numbers the destination documents: it goes up by one at every
        /// change of OrdinamentoRottura and once more after the last row, so the caller gets back
        /// the next free number. Entity.ListaFormatInfo is rebuilt with one entry per idRottura
        /// used. An empty dtIdDoc does nothing except reset that list.
        /// </summary>
        private void InserisciRigheSlave<I, R>(Pellarex.EstroAF.TempTable tmpIdDoc, DataTable dtIdDoc, Pellarex.EstroAF.TempTable LinkEvasioneDocumenti, ref int idRottura, TipologiaDocumento tipoDocumentoDestinazione)
            where I : Pellarex.Operativi.Impostazioni, new()
            where R : Pellarex.Operativi.RigaDocumentoOperativo, new()
        {
            // The one connection is shared by every InserisciRigaArticolo and InserisciLink call
            // below.
            DataDB dbConn = DataDBFactory.DBCreate();
            // Replaced rather than cleared, so each call starts with no format entries from an
            // earlier run.
            this.Entity.ListaFormatInfo = new List<FormatInfoDocumenti>();
            int idDoc;
            int idRiga;
            int rotturaArticolo;
            int ordinamentoRottura;

            // Line position inside the current destination document. It goes up after each written
            // line, InserisciRigaNota may move it through ref, and it goes back to 1 at every
            // change of document.
            short ordinamento = 1;
            // These totals collect the rows of one RotturaArticolo group until that group is
            // written as a single line, and they are zeroed after each write.
            decimal qtaDocumento = 0;
            decimal importoScconto = 0;
            decimal pesoNetto = 0;
            decimal pesoLordo = 0;
            int colli = 0;
            decimal cubaggio = 0;
            decimal QtaDocumentoRicevutoNF = 0;
            // isRiga is false while the totals hold rows that are not yet written.
            // dwRigaPrecedente is the last grouped row, used as the template for the merged line.
            bool isRiga = true;
            bool primaRiga = true;

            DataRow dwRigaPrecedente = null;
            Cambio cambio = null;
            Impostazioni impostazioni = new I();

            string noteTestata = string.Empty;
            DateTime dataDocNT = DateTime.MinValue;
            bool isDocumentoDestinazioneNC = false;
            // In Multipla mode this collects one note per source IdDoc for the current destination
            // document. It is replaced with a new dictionary after each document is closed.
            Dictionary<int, RigaNota> dizNoteTestata = new Dictionary<int, RigaNota>();
            string ClasseNumerazione = string.Empty;

            if (dtIdDoc.Rows.Count > 0)
            {
                // The trackers start from the first row, so that row never counts as a break, and
                // idDoc, idRiga and the rest are refreshed at the end of every iteration.
                idDoc = DataTableHelper.GetField<int>(dtIdDoc.Rows[0], "IdDoc");
                idRiga = DataTableHelper.GetField<int>(dtIdDoc.Rows[0], "IdRiga");
                rotturaArticolo = DataTableHelper.GetField<int>(dtIdDoc.Rows[0], "RotturaArticolo");
                ordinamentoRottura = DataTableHelper.GetField<int>(dtIdDoc.Rows[0], "OrdinamentoRottura");
                // The supplier is tracked only when the source is a supplier order; otherwise it
                // stays 0 and the supplier-change branch further down is never reached.
                int idFornitore = 0;
                if (this.Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore)
                {
                    idFornitore = DataTableHelper.GetField<int>(dtIdDoc.Rows[0], "IdAnagraficaFornitore");
                }

                // Where source-document notes go depends on the supplier's registry entry for
                // supplier orders and on IdAnagrafica for everything else.
                TipoPosizioneNote posizioneNote = LeggiPosizioneNote(this.Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore ? DataTableHelper.GetField<int>(dtIdDoc.Rows[0], "IdAnagraficaFornitore") : DataTableHelper.GetField<int>(dtIdDoc.Rows[0], "IdAnagrafica"));
                // In RigheInizio mode the note trackers start from the first row, so the first row
                // does not trigger a note at once. In the other modes they start at 0, so the
                // first row (with a nonzero IdDoc) does.
                int idDocNotaTestata = posizioneNote == TipoPosizioneNote.RigheInizio ? DataTableHelper.GetField<int>(dtIdDoc.Rows[0], "IdDoc") : 0;
                int nrProgrRigaNotaTestata = posizioneNote == TipoPosizioneNote.RigheInizio ? DataTableHelper.GetField<int>(dtIdDoc.Rows[0], "NrProgressivoRiga") : 0;

                // Read once and passed to every note insert for the whole run.
                ParametriAziendaConti oParametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(base.AlbeTor);

                // CreaEdi returns the exchange information through cambio. Its currency format is
                // recorded against the current idRottura, which lets each destination document
                // carry its own currency formatting.
                CreaEdi(out cambio, impostazioni, this.Entity.TipoDocumentoDestinazione, dtIdDoc.Rows[0], isDocumentoDestinazioneNC);
                this.Entity.ListaFormatInfo.Add(new FormatInfoDocumenti(idRottura, cambio.ValutaDocumento.FormatInfoValuta, cambio.ValutaDocumento.FormatInfoValoreUnitario));


                // One timer per destination document. It is stopped and restarted at each break
                // and stopped for the last time after the closing notes.
                long timerDetails = Pellarex.Common.Logger.StartTime("Inizio Documento " + ordinamentoRottura.ToString(), this.mItemName);


                foreach (DataRow dw in dtIdDoc.Rows)
                {
                    // Worked out again for every row. When a break closes the previous document
                    // below, the notes are therefore written with the class of the first row of
                    // the new document.
                    ClasseNumerazione = AssegnaClasseNumerazione(this.Entity.TipoDocumentoOrigine, dw);
                    // A new destination document starts when OrdinamentoRottura differs from the
                    // previous row's value.
                    if (DataTableHelper.GetField<int>(dw, "OrdinamentoRottura") != ordinamentoRottura && !primaRiga)
                    {

                        // Grouped mode applies when the destination is FatturaEmessa or
                        // Ammortamento_Beni, or a NotaDiCredito built from a Sessione. By operator
                        // precedence, Ammortamento_Beni qualifies whatever the origin is. The same
                        // test is repeated further down.
                        if (this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.FatturaEmessa || (this.Entity.TipoDocumentoOrigine == Pellarex.Enum.TipologiaDocumento.Sessione && this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.NotaDiCredito || this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.Ammortamento_Beni))
                        {

                            //Inserisco la riga articolo dopo che ho finito di fare i calcoli quantità totali per l'evasione
                            if (dwRigaPrecedente != null && DataTableHelper.GetField<int>(dwRigaPrecedente, "RotturaArticolo") != 0)
                            {

                                // Writes the group still pending from the document being closed,
                                // so its totals are not carried into the next idRottura.
                                InserisciRigaArticolo<R>(dbConn, tmpIdDoc, idRottura, ordinamento, qtaDocumento, importoScconto, dwRigaPrecedente, cambio, impostazioni, isDocumentoDestinazioneNC, LinkEvasioneDocumenti, pesoNetto, pesoLordo, colli, cubaggio, tipoDocumentoDestinazione, QtaDocumentoRicevutoNF);
                                dwRigaPrecedente = null;
                                ordinamento++;
                                importoScconto = 0;
                                qtaDocumento = 0;
                                pesoLordo = pesoNetto = cubaggio = qtaDocumento = 0;
                                colli = 0;
                                isRiga = true;
                                QtaDocumentoRicevutoNF = 0;
                            }
                        }
                        // Writes the closing notes of the finished document before idRottura moves
                        // on. RigheInizio uses the last source document seen. Multipla writes
                        // everything collected in the dictionary.
                        if (posizioneNote == TipoPosizioneNote.RigheInizio)
                        {
                            InserisciRigaNota(idDocNotaTestata, ref ordinamento, idRottura, noteTestata, dataDocNT, tmpIdDoc.TableName, this.Entity.TipoDocumentoOrigine, ClasseNumerazione, Entity.RiferimentoNumerazione,
                                                        oParametriAziendaConti);
                        }
                        else
                        {
                            if (posizioneNote == TipoPosizioneNote.Multipla)
                            {
                                InserisciRigaNota(dizNoteTestata, ordinamento, tmpIdDoc.TableName, this.Entity.TipoDocumentoOrigine, ClasseNumerazione, Entity.RiferimentoNumerazione, oParametriAziendaConti);
                                dizNoteTestata = new Dictionary<int, RigaNota>();
                            }
                        }

                        // Closes the timing of the finished document and opens the next one.
                        // ordinamentoRottura still holds the previous value here, so the new label
                        // repeats the old number.
                        Pellarex.Common.Logger.StopTime(timerDetails);
                        timerDetails = Pellarex.Common.Logger.StartTime("Inizio Documento " + ordinamentoRottura.ToString(), this.mItemName);

                        // The note position is read again from the first row of the new document,
                        // because it can belong to a different registry entry.
                        posizioneNote = this.LeggiPosizioneNote(this.Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore ? DataTableHelper.GetField<int>(dw, "IdAnagraficaFornitore") : DataTableHelper.GetField<int>(dw, "IdAnagrafica"));

                        CreaEdi(out cambio, impostazioni, this.Entity.TipoDocumentoDestinazione, dw, isDocumentoDestinazioneNC);

                        // The per-document state is reset. idRottura goes up so that rows from
                        // here on are written, linked and formatted under the new document.
                        primaRiga = true;
                        ordinamento = 1;
                        idRottura = idRottura + 1;
                        this.Entity.ListaFormatInfo.Add(new FormatInfoDocumenti(idRottura, cambio.ValutaDocumento.FormatInfoValuta, cambio.ValutaDocumento.FormatInfoValoreUnitario));

                        pesoNetto = pesoLordo = cubaggio = qtaDocumento = 0;
                        colli = 0;
                        importoScconto = 0;
                        QtaDocumentoRicevutoNF = 0;
                    }

                    // Source-document notes are checked on every row unless the note position is
                    // Nessuna.
                    if (posizioneNote != TipoPosizioneNote.Nessuna)
                    {
                        // A note is due whenever IdDoc or NrProgressivoRiga differs from the
                        // previous row. noteTestata and dataDocNT are updated only at the end of
                        // the loop, so at this point they still hold the previous row's number and
                        // date.
                        if (DataTableHelper.GetField<int>(dw, "IdDoc") != idDocNotaTestata || DataTableHelper.GetField<int>(dw, "NrProgressivoRiga") != nrProgrRigaNotaTestata)
                        {
                            switch (posizioneNote)
                            { //inserimento riga note per documento origine
                                case TipoPosizioneNote.RigheInizio:
                                    // In RigheInizio mode the note is written only while still
                                    // inside the same destination document. A change of document
                                    // has already written its note above.
                                    if (DataTableHelper.GetField<int>(dw, "OrdinamentoRottura") == ordinamentoRottura)
                                        InserisciRigaNota(DataTableHelper.GetField<int>(dw, "IdDoc"), ref ordinamento, idRottura, noteTestata, dataDocNT, tmpIdDoc.TableName, this.Entity.TipoDocumentoOrigine, ClasseNumerazione, Entity.RiferimentoNumerazione,
                                                                oParametriAziendaConti);
                                    break;
                                case TipoPosizioneNote.Multipla:
                                    // Multipla only collects here. ContainsKey keeps the first row
                                    // seen for each IdDoc, so a source document with many rows
                                    // gives one note per destination document.
                                    RigaNota riga = new RigaNota();
                                    riga.DataDocumento = DataTableHelper.GetField<DateTime>(dw, "DataDocumento");
                                    riga.IdDocumento = DataTableHelper.GetField<int>(dw, "IdDoc");
                                    riga.IdRottura = idRottura;
                                    riga.NumeroDocumento = DataTableHelper.GetField<string>(dw, "NumeroDocumento");

                                    if (!dizNoteTestata.ContainsKey(riga.IdDocumento))
                                    {
                                        dizNoteTestata.Add(riga.IdDocumento, riga);
                                    }
                                    break;
                                case TipoPosizioneNote.Riga:

                                    // Riga mode writes the note at once, using the current row's
                                    // own number and date.
                                    InserisciRigaNota(DataTableHelper.GetField<int>(dw, "IdDoc"), ref ordinamento, idRottura, DataTableHelper.GetField<string>(dw, "NumeroDocumento"), DataTableHelper.GetField<DateTime>(dw, "DataDocumento"), tmpIdDoc.TableName, this.Entity.TipoDocumentoOrigine, ClasseNumerazione, Entity.RiferimentoNumerazione,
                                                                oParametriAziendaConti);
                                    break;
                            }
                        }
                        else if (this.Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore && (idFornitore != DataTableHelper.GetField<int>(dw, "IdAnagraficaFornitore")))
                        {
                            switch (posizioneNote)
                            { //inserimento riga note per documento origine
                                case TipoPosizioneNote.RigheInizio:
                                    if (DataTableHelper.GetField<int>(dw, "OrdinamentoRottura") == ordinamentoRottura)
                                        InserisciRigaNota(DataTableHelper.GetField<int>(dw, "IdDoc"), ref ordinamento, idRottura, noteTestata, dataDocNT, tmpIdDoc.TableName, this.Entity.TipoDocumentoOrigine, ClasseNumerazione, Entity.RiferimentoNumerazione,
                                                            oParametriAziendaConti);
                                    break;
                                case TipoPosizioneNote.Multipla:
                                    RigaNota riga = new RigaNota();
                                    riga.DataDocumento = DataTableHelper.GetField<DateTime>(dw, "DataDocumento");
                                    riga.IdDocumento = DataTableHelper.GetField<int>(dw, "IdDoc");
                                    riga.IdRottura = idRottura;
                                    riga.NumeroDocumento = DataTableHelper.GetField<string>(dw, "NumeroDocumento");

                                    if (!dizNoteTestata.ContainsKey(riga.IdDocumento))
                                    {
                                        dizNoteTestata.Add(riga.IdDocumento, riga);
                                    }
                                    break;
                                case TipoPosizioneNote.Riga:

                                    InserisciRigaNota(DataTableHelper.GetField<int>(dw, "IdDoc"), ref ordinamento, idRottura, DataTableHelper.GetField<string>(dw, "NumeroDocumento"), DataTableHelper.GetField<DateTime>(dw, "DataDocumento"), tmpIdDoc.TableName, this.Entity.TipoDocumentoOrigine, ClasseNumerazione, Entity.RiferimentoNumerazione,
                                                                oParametriAziendaConti);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    // A row is written as its own line when grouped mode is off, or when it has
                    // RotturaArticolo 0 even in grouped mode.
                    if (!(this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.FatturaEmessa || (this.Entity.TipoDocumentoOrigine == Pellarex.Enum.TipologiaDocumento.Sessione && this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.NotaDiCredito || this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.Ammortamento_Beni))
                        || DataTableHelper.GetField<int>(dw, "RotturaArticolo") == 0)
                    {
                        // Any pending group is written first, so that the merged line keeps its
                        // place before this standalone row.
                        if (dwRigaPrecedente != null)
                        {
                            InserisciRigaArticolo<R>(dbConn, tmpIdDoc, idRottura, ordinamento, qtaDocumento, importoScconto, dwRigaPrecedente, cambio, impostazioni, isDocumentoDestinazioneNC, LinkEvasioneDocumenti, pesoNetto, pesoLordo, colli, cubaggio, tipoDocumentoDestinazione, QtaDocumentoRicevutoNF);
                            dwRigaPrecedente = null;
                            ordinamento++;
                            pesoNetto = pesoLordo = cubaggio = qtaDocumento = 0;
                            importoScconto = 0;
                            colli = 0;
                            isRiga = true;
                            QtaDocumentoRicevutoNF = 0;
                        }

                        decimal peso = 0, pesoLord = 0;
                        int c = 0;
                        decimal cub = 0;

                        // Weight, packages and volume are scaled from the ordered Qta to the
                        // QtaEvadibile being fulfilled. Rows with Qta 0 keep 0 to avoid dividing
                        // by zero. For example, PesoLordo 10, Qta 4 and QtaEvadibile 2 give 10 / 4
                        // * 2 = 5.
                        if (DataTableHelper.GetField<decimal>(dw, "Qta") != 0)
                        {
                            pesoLord = DataTableHelper.GetField<decimal>(dw, "PesoLordo") / DataTableHelper.GetField<decimal>(dw, "Qta") * DataTableHelper.GetField<decimal>(dw, "QtaEvadibile");
                            peso = DataTableHelper.GetField<decimal>(dw, "PesoNetto") / DataTableHelper.GetField<decimal>(dw, "Qta") * DataTableHelper.GetField<decimal>(dw, "QtaEvadibile");
                            // NrColli is divided as a decimal and then rounded by Convert.ToInt32,
                            // which rounds halves to even. For example, 3 packages, Qta 2 and
                            // QtaEvadibile 1 give 1.5, which becomes 2, while 2.5 would also
                            // become 2.
                            c = Convert.ToInt32(DataTableHelper.GetField<int>(dw, "NrColli") / DataTableHelper.GetField<decimal>(dw, "Qta") * DataTableHelper.GetField<decimal>(dw, "QtaEvadibile"));
                            cub = DataTableHelper.GetField<decimal>(dw, "Cubaggio") / DataTableHelper.GetField<decimal>(dw, "Qta") * DataTableHelper.GetField<decimal>(dw, "QtaEvadibile");
                        }


                        // Links this source row to the current destination document before the
                        // line itself is written.
                        InserisciLink(dbConn, LinkEvasioneDocumenti, idRottura, DataTableHelper.GetField<int>(dw, "IdDoc"), DataTableHelper.GetField<int>(dw, "IdRiga"), 0);

                        // A standalone row uses its own QtaEvadibile, ImportoScontoRiga and
                        // QtaNonFatturata instead of the running totals.
                        InserisciRigaArticolo<R>(dbConn, tmpIdDoc, idRottura, ordinamento, DataTableHelper.GetField<decimal>(dw, "QtaEvadibile"), DataTableHelper.GetField<decimal>(dw, "ImportoScontoRiga"), dw, cambio, impostazioni, isDocumentoDestinazioneNC, LinkEvasioneDocumenti, peso, pesoLord, c, cub, tipoDocumentoDestinazione, DataTableHelper.GetField<decimal>(dw, "QtaNonFatturata"));

                        ordinamento++;
                    }
                    else
                    {
                        // In grouped mode the pending group is written when RotturaArticolo moves
                        // to another nonzero group, but only if the new row is an Articolo,
                        // ArticoloCommento or Servizio line and something has been collected. Rows
                        // of other types are added to the current totals.
                        if (DataTableHelper.GetField<int>(dw, "RotturaArticolo") != rotturaArticolo && rotturaArticolo != 0)
                        {
                            if (DataTableHelper.GetField<TipoRigaDocumento>(dw, "TipoRiga") == TipoRigaDocumento.Articolo || DataTableHelper.GetField<TipoRigaDocumento>(dw, "TipoRiga") == TipoRigaDocumento.ArticoloCommento || DataTableHelper.GetField<TipoRigaDocumento>(dw, "TipoRiga") == Pellarex.Enum.TipoRigaDocumento.Servizio)
                            {
                                if (isRiga == false)
                                {
                                    InserisciRigaArticolo<R>(dbConn, tmpIdDoc, idRottura, ordinamento, qtaDocumento, importoScconto, dwRigaPrecedente, cambio, impostazioni, isDocumentoDestinazioneNC, LinkEvasioneDocumenti, pesoNetto, pesoLordo, colli, cubaggio, tipoDocumentoDestinazione, QtaDocumentoRicevutoNF);
                                    dwRigaPrecedente = null;
                                    ordinamento++;
                                    pesoLordo = pesoNetto = cubaggio = qtaDocumento = 0;
                                    importoScconto = 0;
                                    colli = 0;
                                    isRiga = true;
                                    QtaDocumentoRicevutoNF = 0;
                                }
                            }
                        }
                        // Rows with Qta 0 add no quantity, weight, packages, volume or
                        // non-invoiced quantity, but their discount is still added below.
                        if (DataTableHelper.GetField<decimal>(dw, "Qta") != 0)
                        {
                            // The group's quantity is the sum of the QtaEvadibile values. The
                            // other measures are scaled in the same way as for standalone rows.
                            // For example, two rows fulfilling 2 of 4 and 3 of 6, each with
                            // PesoNetto 8, give 8/4*2 + 8/6*3 = 8.
                            qtaDocumento = (DataTableHelper.GetField<decimal>(dw, "QtaEvadibile")) + qtaDocumento;

                            pesoLordo = DataTableHelper.GetField<decimal>(dw, "PesoLordo") / DataTableHelper.GetField<decimal>(dw, "Qta") * DataTableHelper.GetField<decimal>(dw, "QtaEvadibile") + pesoLordo;
                            pesoNetto = DataTableHelper.GetField<decimal>(dw, "PesoNetto") / DataTableHelper.GetField<decimal>(dw, "Qta") * DataTableHelper.GetField<decimal>(dw, "QtaEvadibile") + pesoNetto;
                            colli = Convert.ToInt32(DataTableHelper.GetField<int>(dw, "NrColli") / DataTableHelper.GetField<decimal>(dw, "Qta") * DataTableHelper.GetField<decimal>(dw, "QtaEvadibile")) + colli;
                            cubaggio = DataTableHelper.GetField<decimal>(dw, "Cubaggio") / DataTableHelper.GetField<decimal>(dw, "Qta") * DataTableHelper.GetField<decimal>(dw, "QtaEvadibile") + cubaggio;
                            QtaDocumentoRicevutoNF = DataTableHelper.GetField<decimal>(dw, "QtaNonFatturata") + QtaDocumentoRicevutoNF;
                        }
                        importoScconto = DataTableHelper.GetField<decimal>(dw, "ImportoScontoRiga") + importoScconto;
                        // Marks the totals as holding rows that are not yet written, so the next
                        // change of group writes them out.
                        isRiga = false;
                    }
                    // Any row with a nonzero RotturaArticolo becomes the template for a later
                    // merged line. Rows with 0 leave the previous template as it was.
                    if (DataTableHelper.GetField<int>(dw, "RotturaArticolo") != 0)
                    {
                        dwRigaPrecedente = dw;
                    }
                    {

                        // In grouped mode every grouped source row is linked one by one, even
                        // though the rows share a single destination line.
                        if (this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.FatturaEmessa || (this.Entity.TipoDocumentoOrigine == Pellarex.Enum.TipologiaDocumento.Sessione && this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.NotaDiCredito || this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.Ammortamento_Beni))
                        {
                            if (DataTableHelper.GetField<int>(dw, "RotturaArticolo") != 0)
                            {
                                InserisciLink(dbConn, LinkEvasioneDocumenti, idRottura, DataTableHelper.GetField<int>(dw, "IdDoc"), DataTableHelper.GetField<int>(dw, "IdRiga"), 0);
                            }
                        }
                    }

                    // These values are saved for the comparisons on the next row. The note number
                    // and date saved here feed the next note inserts.
                    idDocNotaTestata = DataTableHelper.GetField<int>(dw, "IdDoc");
                    nrProgrRigaNotaTestata = DataTableHelper.GetField<int>(dw, "NrProgressivoRiga");
                    idDoc = DataTableHelper.GetField<int>(dw, "IdDoc");
                    idRiga = DataTableHelper.GetField<int>(dw, "IdRiga");
                    noteTestata = DataTableHelper.GetField<string>(dw, "NumeroDocumento");
                    dataDocNT = DataTableHelper.GetField<DateTime>(dw, "DataDocumento");
                    rotturaArticolo = DataTableHelper.GetField<int>(dw, "RotturaArticolo");
                    ordinamentoRottura = DataTableHelper.GetField<int>(dw, "OrdinamentoRottura");
                    if (this.Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineAFornitore)
                    {
                        idFornitore = DataTableHelper.GetField<int>(dw, "IdAnagraficaFornitore");
                    }
                    primaRiga = false;
                }
                {
                    // After the loop the group still pending in grouped mode is written, but only
                    // if its template row has a nonzero RotturaArticolo.
                    if (this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.FatturaEmessa || (this.Entity.TipoDocumentoOrigine == Pellarex.Enum.TipologiaDocumento.Sessione && this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.NotaDiCredito || this.Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.Ammortamento_Beni))
                    {
                        if (dwRigaPrecedente != null && (DataTableHelper.GetField<int>(dwRigaPrecedente, "RotturaArticolo") != 0))
                        {
                            InserisciRigaArticolo<R>(dbConn, tmpIdDoc, idRottura, ordinamento, qtaDocumento, importoScconto, dwRigaPrecedente, cambio, impostazioni, isDocumentoDestinazioneNC, LinkEvasioneDocumenti, pesoNetto, pesoLordo, colli, cubaggio, tipoDocumentoDestinazione, QtaDocumentoRicevutoNF);
                            ordinamento++;
                        }
                    }
                }

                // Writes the notes for the last destination document, using the note position read
                // last. In Multipla mode, if nothing was collected, it writes a single note for
                // the last source document instead. Riga mode needs nothing here because its notes
                // were written row by row.
                switch (posizioneNote)
                { //inserimento riga note per documenti origine in chiusura di documento
                    case TipoPosizioneNote.RigheInizio:
                        InserisciRigaNota(idDocNotaTestata, ref ordinamento, idRottura, noteTestata, dataDocNT, tmpIdDoc.TableName, this.Entity.TipoDocumentoOrigine, ClasseNumerazione, Entity.RiferimentoNumerazione,
                                                    oParametriAziendaConti);
                        break;
                    case TipoPosizioneNote.Multipla:
                        if (dizNoteTestata.Count > 0)
                        {
                            InserisciRigaNota(dizNoteTestata, ordinamento, tmpIdDoc.TableName, this.Entity.TipoDocumentoOrigine, ClasseNumerazione, Entity.RiferimentoNumerazione,
                                               oParametriAziendaConti);
                        }
                        else
                        {
                            InserisciRigaNota(idDocNotaTestata, ref ordinamento, idRottura, noteTestata, dataDocNT, tmpIdDoc.TableName, this.Entity.TipoDocumentoOrigine, ClasseNumerazione, Entity.RiferimentoNumerazione,
                                                          oParametriAziendaConti);
                        }
                        break;
                    default:
                        break;

                }
                // The last document also uses up its number, so on return idRottura is one past
                // the last number used.
                idRottura = idRottura + 1;
                Pellarex.Common.Logger.StopTime(timerDetails);
            }
        }

        /// <summary>
        /// Creates an empty temporary table with four integer columns and registers it through
        /// CreateTempTable under the LinkChiusuraDocumenti type. The SELECT sets only the column
        /// names and types, and WHERE 0 = 1 makes sure no row is copied. InserisciRigheSlave then
        /// fills it through InserisciLink with the document number, IdDoc, IdRiga and a trailing 0.
        /// </summary>
        private TempTable CreaTemporaneoEvasioneDocumenti()
        {
            StringBuilder sqlWhere = new StringBuilder();

            sqlWhere.Append(" SELECT CAST(0 As Int) As IdDocRelationInfo, CAST(0 As Int) As IdDoc, CAST(0 As Int) AS IdRiga, CAST (0 As Int) As IdRigaElaborazione ");
            // TempTablePlaceHolder is put in as the INTO target, so the real table name is decided
            // when the base class creates the table.
            sqlWhere.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sqlWhere.Append("WHERE 0 = 1 ");

            return base.CreateTempTable<Pellarex.Common.LinkChiusuraDocumenti>("TabelleLinkEvasioneDocumenti", sqlWhere.ToString());
        }
#endregion
    }
}
