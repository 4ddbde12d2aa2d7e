/*
 * Builds the temporary detail (slave) rows of the documents generated from a packing list,
 * starting a new document each time the source rows' OrdinamentoRottura changes. For each
 * document, InserisciRigheSlave sets up the header data through CreaEdi and writes the article
 * lines: one per source row, or for invoices one combined line per RotturaArticolo group. It also
 * writes note lines placed according to the party's TipoPosizioneNote, then calls
 * ElaboraRigheCollo to add the parcel (collo) lines. ElaboraRigheCollo finds the parcels reachable
 * from the document's packing rows with a recursive SQL query and uses RigaColloPresente to skip
 * packing rows already in the slave table. The shared idRottura counter identifies each generated
 * document in the slave table, in the link table and in Entity.ListaFormatInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Engine di generazione documento da Packing List
    /// </summary>
    public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
    {
        #region Methods
        /// <summary>
        /// A new document starts whenever a row's OrdinamentoRottura differs from the previous
        /// row's, so rows of one document must be contiguous in dtIdDoc. The first document uses
        /// the incoming idRottura, and on return the counter is one past the last value used. With
        /// an empty dtIdDoc nothing is written, idRottura is unchanged and ListaFormatInfo is left
        /// empty.
        /// </summary>
        private void InserisciRigheSlave<I, R>(TempTable tmpIdDoc, DataTable dtIdDoc, TempTable LinkEvasioneDocumenti, ref int idRottura, TipologiaDocumento tipoDocumentoDestinazione)
            where I : Impostazioni, new()
            where R : RigaDocumentoOperativo, new()
        {
            Cambio cambioBase = null;
            Impostazioni impostazioni = new I();
            bool quadraImpostaInValuta = false;
            // One DataDB instance serves every article, link and collo insert of this call.
            var dbSlave = DataDBFactory.DBCreate();
            // Holds one FormatInfoDocumenti per idRottura, added when each document's exchange
            // data is created.
            Entity.ListaFormatInfo = new List<FormatInfoDocumenti>();
            if (dtIdDoc.Rows.Count > 0)
            {
                // Line numbers restart at 1 for every generated document.
                short nrRiga = 1;
                string numeroDocumento = string.Empty;
                var dataDocumento = DateTime.MinValue;

                // primoElemento stops the first row from being treated as a break. rottura is true
                // while no combined RotturaArticolo quantities are pending.
                bool primoElemento = true;
                bool rottura = true;
                // Running totals of the current RotturaArticolo group, written as a single line
                // when the group is flushed.
                decimal qta = decimal.Zero;
                decimal qtaNonFatturata = decimal.Zero;
                decimal pesoNetto = decimal.Zero;
                int nrColli = 0;
                decimal pesoLordo = decimal.Zero;
                decimal cubaggio = decimal.Zero;
                decimal importoSconto = decimal.Zero;
                // Last row seen with a nonzero RotturaArticolo; it is passed as the row of the
                // combined line together with the accumulated totals.
                DataRow drArticoloO = null;
                DataRow ultimoElemento = null;
                int idDoc = dtIdDoc.Rows[0].GetField<int>("IdDoc");
                int nrProgressivoRiga = dtIdDoc.Rows[0].GetField<int>("IdRiga");
                // rotturaArticolo and ordinamentoRottura hold the previous row's values and are
                // seeded from the first row, so the first row never counts as a change.
                int rotturaArticolo = dtIdDoc.Rows[0].GetField<int>("RotturaArticolo");
                int ordinamentoRottura = dtIdDoc.Rows[0].GetField<int>("OrdinamentoRottura");
                if (Entity.TipoDocumentoOrigine == TipologiaDocumento.Spedizione)
                {
                    int idAnagraficaFornitore = dtIdDoc.Rows[0].GetField<int>("IdAnagraficaFornitore");
                }

                // For Spedizione origins the note position comes from the supplier party,
                // otherwise from the customer party; it is read again for each new document.
                TipoPosizioneNote tpn = this.LeggiPosizioneNote(Entity.TipoDocumentoOrigine == TipologiaDocumento.Spedizione ? dtIdDoc.Rows[0].GetField<int>("IdAnagraficaFornitore") : dtIdDoc.Rows[0].GetField<int>("IdAnagrafica"));

                // With UltimoDocumento, seeding the previous-row identity from the first row stops
                // the per-row note check from firing on that row. With any other position the
                // zeros let it fire on a first row whose ids are not zero.
                int idDocO = tpn == TipoPosizioneNote.UltimoDocumento ? dtIdDoc.Rows[0].GetField<int>("IdDoc") : 0;
                int nrProgressivoRigaO = tpn == TipoPosizioneNote.UltimoDocumento ? dtIdDoc.Rows[0].GetField<int>("NrProgressivoRiga") : 0;
                string numeroDocumentoO = string.Empty;
                DateTime dataDocumentoO = DateTime.MinValue;
                // Keyed by IdDoc, so each source document is listed only once per generated
                // document when notes are collected for DaAnalizzare.
                var documenti = new Dictionary<int, RigaNota>();

                string nomeTabellaOrigine = string.Empty;
                ParametriAziendaConti parametriAzienda = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
                // CreaEdi sets cambioBase, whose currency and unit-value formats are then recorded
                // for the current idRottura.
                CreaEdi(out cambioBase, impostazioni, Entity.TipoDocumentoDestinazione, dtIdDoc.Rows[0], quadraImpostaInValuta);
                Entity.ListaFormatInfo.Add(new FormatInfoDocumenti(idRottura, cambioBase.ValutaDocumento.FormatInfoValuta, cambioBase.ValutaDocumento.FormatInfoValoreUnitario));
                // One timer per generated document: it is stopped and restarted at each break and
                // stopped after the last document.
                var sw = Common.Logger.StartTime("Inizio Documento " + ordinamentoRottura, mItemName);

                foreach (DataRow dr in dtIdDoc.Rows)
                {
                    numeroDocumento = dr.GetField<string>("NumeroDocumento");
                    dataDocumento = dr.GetField<DateTime>("DataDocumento");
                    nomeTabellaOrigine = AssegnaClasseNumerazione(Entity.TipoDocumentoOrigine, dr);

                    // Closes the current document in a fixed order: flush the pending combined
                    // line, write the closing notes, add the colli lines, then set up the next
                    // document. ElaboraRigheCollo selects slave rows by idRottura, so it must run
                    // before idRottura is incremented.
                    if (dr.GetField<int>("OrdinamentoRottura") != ordinamentoRottura && !primoElemento)
                    {
                        //Rottura numeratore
                        if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa)
                        {
                            if (drArticoloO != null)
                            {
                                if (drArticoloO.GetField<int>("RotturaArticolo") != 0)
                                {
                                    // At a break, only a FatturaEmessa destination flushes the
                                    // pending RotturaArticolo group here, using the accumulated
                                    // totals and drArticoloO; the accumulators are then reset.
                                    this.InserisciRigaArticolo<R>(dbSlave, tmpIdDoc, idRottura, nrRiga, qta, importoSconto, drArticoloO, cambioBase, impostazioni, quadraImpostaInValuta,
                                        LinkEvasioneDocumenti, pesoNetto, pesoLordo, nrColli, cubaggio, tipoDocumentoDestinazione, qtaNonFatturata);

                                    //Gestione ove presente articolo e rotture presenti sul dettaglio raggruppo su rotture di articolo
                                    drArticoloO = null;
                                    nrRiga++;
                                    cubaggio = decimal.Zero;
                                    pesoLordo = decimal.Zero;
                                    pesoNetto = decimal.Zero;
                                    qta = decimal.Zero;
                                    nrColli = 0;
                                    importoSconto = decimal.Zero;
                                    rottura = true;
                                    qtaNonFatturata = decimal.Zero;
                                }
                            }
                        }

                        //Elaborazione righe note a fine documento
                        if (tpn == TipoPosizioneNote.UltimoDocumento)
                        {
                            // Writes one closing note for the last source document, using the
                            // IdDoc, number and date kept from the previous row.
                            this.InserisciRigaNota(idDocO, ref nrRiga, idRottura, numeroDocumentoO, dataDocumentoO, tmpIdDoc.TableName, TipologiaDocumento.OrdineDaCliente, nomeTabellaOrigine, Entity.RiferimentoNumerazione, parametriAzienda, false);
                        }
                        else if (tpn == TipoPosizioneNote.DaAnalizzare)
                        {
                            // Writes the notes for every source document collected for this
                            // document, then starts an empty collection for the next one.
                            InserisciRigaNota(documenti, nrRiga, tmpIdDoc.TableName, TipologiaDocumento.OrdineDaCliente, nomeTabellaOrigine, Entity.RiferimentoNumerazione, parametriAzienda, false);
                            documenti = new Dictionary<int, RigaNota>();
                        }

                         // idRottura still identifies the document being closed at this point.
                         this.ElaboraRigheCollo<R>(dbSlave, tmpIdDoc, idRottura, nrRiga, cambioBase, impostazioni, dr, quadraImpostaInValuta, LinkEvasioneDocumenti, parametriAzienda);

                        Common.Logger.StopTime(sw);
                        sw = Common.Logger.StartTime("Inizio Documento " + ordinamentoRottura, mItemName);

                        // The next document takes its note position and header from the current
                        // row, which is its first row.
                        tpn = this.LeggiPosizioneNote(Entity.TipoDocumentoOrigine == TipologiaDocumento.Spedizione ? dr.GetField<int>("IdAnagraficaFornitore") : dr.GetField<int>("IdAnagrafica"));
                        CreaEdi(out cambioBase, impostazioni, Entity.TipoDocumentoDestinazione, dr, quadraImpostaInValuta);
                        primoElemento = true;
                        nrRiga = 1;
                        // The new document takes the next idRottura, and its format info is
                        // recorded under that value.
                        idRottura++;
                        Entity.ListaFormatInfo.Add(new FormatInfoDocumenti(idRottura, cambioBase.ValutaDocumento.FormatInfoValuta, cambioBase.ValutaDocumento.FormatInfoValoreUnitario));
                        cubaggio = decimal.Zero;
                        pesoLordo = decimal.Zero;
                        pesoNetto = decimal.Zero;
                        qta = decimal.Zero;
                        nrColli = 0;
                        importoSconto = decimal.Zero;
                        qtaNonFatturata = decimal.Zero;
                    }

                    // Per-row notes are considered only when the source row identity (IdDoc,
                    // NrProgressivoRiga) differs from the previous row's.
                    if (tpn != TipoPosizioneNote.Nessuna)
                    {
                        if (dr.GetField<int>("IdDoc") != idDocO || dr.GetField<int>("NrProgressivoRiga") != nrProgressivoRigaO)
                        {
                            switch (tpn)
                            {
                                case TipoPosizioneNote.UltimoDocumento:
                                    {
                                        // ordinamentoRottura still holds the previous row's value
                                        // here, so no note is written on the first row after a
                                        // break.
                                        if (dr.GetField<int>("OrdinamentoRottura") == ordinamentoRottura)
                                        {
                                            this.InserisciRigaNota(dr.GetField<int>("IdDoc"), ref nrRiga, idRottura, numeroDocumentoO, dataDocumentoO, tmpIdDoc.TableName, TipologiaDocumento.OrdineDaCliente, nomeTabellaOrigine, Entity.RiferimentoNumerazione, parametriAzienda, false);
                                        }
                                        break;
                                    }
                                case TipoPosizioneNote.DaAnalizzare:
                                    {
                                        // DaAnalizzare only collects the source documents; their
                                        // notes are written when the document closes.
                                        var ordC = new RigaNota() { DataDocumento = dr.GetField<DateTime>("DataDocumento"), IdDocumento = dr.GetField<int>("IdDoc"), IdRottura = idRottura, NumeroDocumento = dr.GetField<string>("NumeroDocumento") };
                                        //in base alla rottura devo mantenere una lista di documenti 
                                        if (!documenti.ContainsKey(ordC.IdDocumento))
                                        {
                                            documenti.Add(ordC.IdDocumento, ordC);
                                        }
                                        break;
                                    }
                                case TipoPosizioneNote.UltimaRiga:
                                    {
                                        // UltimaRiga writes the note with the current row's number
                                        // and date just before that row's article line.
                                        this.InserisciRigaNota(dr.GetField<int>("IdDoc"), ref nrRiga, idRottura, dr.GetField<string>("NumeroDocumento"), dr.GetField<DateTime>("DataDocumento"), tmpIdDoc.TableName, TipologiaDocumento.OrdineDaCliente, nomeTabellaOrigine, Entity.RiferimentoNumerazione, parametriAzienda, false);
                                        break;
                                    }
                            }

                        }
                    }
                        // Non-invoice destinations, and invoice rows with RotturaArticolo 0, get
                        // one line per source row. Invoice rows with a nonzero RotturaArticolo are
                        // summed into their group instead.
                        if ((Entity.TipoDocumentoDestinazione != TipologiaDocumento.FatturaEmessa && Entity.TipoDocumentoDestinazione != TipologiaDocumento.FatturaAccompagnatoria) || dr.GetField<int>("RotturaArticolo") == 0)
                        {
                                //inserimento riga corrente
                                if (drArticoloO != null)
                                {
                                    // A pending combined group is written first, so it takes a
                                    // lower line number than the current row.
                                    this.InserisciRigaArticolo<R>(dbSlave, tmpIdDoc, idRottura, nrRiga, qta, importoSconto, drArticoloO, cambioBase, impostazioni, quadraImpostaInValuta,
                                        LinkEvasioneDocumenti, pesoNetto, pesoLordo, nrColli, cubaggio, tipoDocumentoDestinazione, qtaNonFatturata);
                                    drArticoloO = null;
                                    nrRiga++;
                                    cubaggio = decimal.Zero;
                                    pesoLordo = decimal.Zero;
                                    pesoNetto = decimal.Zero;
                                    qta = decimal.Zero;
                                    nrColli = 0;
                                    importoSconto = decimal.Zero;
                                    rottura = true;
                                    qtaNonFatturata = decimal.Zero;
                                }

                                decimal pesoNettoLoc = 0;
                                decimal pesoLordoLoc = 0;
                                int nrColliLoc = 0;
                                decimal cubaggioLoc = 0;
                                // Weights, parcels and volume are scaled to the quantity being
                                // shipped now. For example, PesoLordo 10, Qta 4 and QtaEvadibile 2
                                // give 5. A row with Qta 0 keeps all four values at zero.
                                if (dr.GetField<decimal>("Qta") != decimal.Zero)
                                {
                                    pesoLordoLoc = (dr.GetField<decimal>("PesoLordo") / dr.GetField<decimal>("Qta")) * dr.GetField<decimal>("QtaEvadibile");
                                    pesoNettoLoc = (dr.GetField<decimal>("PesoNetto") / dr.GetField<decimal>("Qta")) * dr.GetField<decimal>("QtaEvadibile");
                                    // Convert.ToInt32 rounds half to even. For example, NrColli 5,
                                    // Qta 4 and QtaEvadibile 2 give 2.5, which becomes 2.
                                    nrColliLoc = Convert.ToInt32((((decimal)dr.GetField<int>("NrColli")) / dr.GetField<decimal>("Qta")) * dr.GetField<decimal>("QtaEvadibile"));
                                    cubaggioLoc = (dr.GetField<decimal>("Cubaggio") / dr.GetField<decimal>("Qta")) * dr.GetField<decimal>("QtaEvadibile");
                                }

                                // Links the generated document to both the source row and the
                                // packing row it came from.
                                InserisciLink(dbSlave, LinkEvasioneDocumenti, idRottura, dr.GetField<int>("IdDoc"), dr.GetField<int>("IdRiga"), 0, dr.GetField<int>("IdDocPacking"), dr.GetField<int>("IdRigaPacking"));
                                // The line quantity is QtaEvadibile, and the row discount
                                // ImportoScontoRiga is passed unchanged.
                                this.InserisciRigaArticolo<R>(dbSlave, tmpIdDoc, idRottura, nrRiga, dr.GetField<decimal>("QtaEvadibile"), dr.GetField<decimal>("ImportoScontoRiga"), dr, cambioBase, impostazioni, quadraImpostaInValuta,
                                    LinkEvasioneDocumenti, pesoNettoLoc, pesoLordoLoc, nrColliLoc, cubaggioLoc, tipoDocumentoDestinazione, dr.GetField<decimal>("QtaNonFatturata"));
                                nrRiga++;
                        }
                        else
                        {
                                // A group is flushed when the RotturaArticolo value changes, the
                                // previous value was nonzero, the row is an article, descriptive
                                // or service row, and totals are pending.
                                if (dr.GetField<int>("RotturaArticolo") != rotturaArticolo)
                                {
                                    if (rotturaArticolo != 0)
                                    {
                                        if (dr.GetField<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Articolo ||
                                            dr.GetField<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Descrittiva ||
                                            dr.GetField<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Servizio)
                                        {
                                            if (!rottura)
                                            {
                                                this.InserisciRigaArticolo<R>(dbSlave, tmpIdDoc, idRottura, nrRiga, qta, importoSconto, drArticoloO, cambioBase, impostazioni, quadraImpostaInValuta,
                                                    LinkEvasioneDocumenti, pesoNetto, pesoLordo, nrColli, cubaggio, tipoDocumentoDestinazione, qtaNonFatturata);
                                                drArticoloO = null;
                                                nrRiga++;
                                                cubaggio = decimal.Zero;
                                                pesoLordo = decimal.Zero;
                                                pesoNetto = decimal.Zero;
                                                qta = decimal.Zero;
                                                nrColli = 0;
                                                importoSconto = decimal.Zero;
                                                rottura = true;
                                                qtaNonFatturata = decimal.Zero;
                                            }
                                        }

                                    }
                                }
                                //elaborazione riga corrente della rottura
                                if (dr.GetField<decimal>("Qta") != decimal.Zero)
                                {
                                    // Totals add the scaled values of each row in the group. For
                                    // example, two rows with QtaEvadibile 3 and 2 give a combined
                                    // quantity of 5.
                                    qta += dr.GetField<decimal>("QtaEvadibile");
                                    pesoLordo += (dr.GetField<decimal>("PesoLordo") / dr.GetField<decimal>("Qta")) * dr.GetField<decimal>("QtaEvadibile");
                                    pesoNetto += (dr.GetField<decimal>("PesoNetto") / dr.GetField<decimal>("Qta")) * dr.GetField<decimal>("QtaEvadibile");
                                    nrColli += Convert.ToInt32((((decimal)dr.GetField<int>("NrColli")) / dr.GetField<decimal>("Qta")) * dr.GetField<decimal>("QtaEvadibile"));
                                    cubaggio += (dr.GetField<decimal>("Cubaggio") / dr.GetField<decimal>("Qta")) * dr.GetField<decimal>("QtaEvadibile");
                                    qtaNonFatturata += dr.GetField<decimal>("QtaNonFatturata");
                                }
                                // The discount is added even for a row with Qta 0, whose
                                // quantities and weights are skipped.
                                importoSconto += dr.GetField<decimal>("ImportoScontoRiga");

                                // Marks totals as pending, so the next group change or document
                                // end writes them.
                                rottura = false;
                        }

                        if (dr.GetField<int>("RotturaArticolo") != 0)
                        {
                            // Set on both paths, so the combined line always uses the latest row
                            // of its group.
                            drArticoloO = dr;
                        }

                        if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
                        {
                            // Each row of an invoice group gets its own link row, all pointing at
                            // the same idRottura.
                            if (dr.GetField<int>("RotturaArticolo") != 0)
                            {
                                //link a livello di rottura
                                InserisciLink(dbSlave, LinkEvasioneDocumenti, idRottura, dr.GetField<int>("IdDoc"), dr.GetField<int>("IdRiga"), 0, dr.GetField<int>("IdDocPacking"), dr.GetField<int>("IdRigaPacking"));
                            }
                        }
                    
                  
                    // Keeps the current row's values as the previous-row state that the break,
                    // note and group checks of the next row compare against.
                    idDocO = dr.GetField<int>("IdDoc");
                    nrProgressivoRigaO = dr.GetField<int>("NrProgressivoRiga");
                    numeroDocumentoO = dr.GetField<string>("NumeroDocumento");
                    dataDocumentoO = dr.GetField<DateTime>("DataDocumento");
                    rotturaArticolo = dr.GetField<int>("RotturaArticolo");
                    ordinamentoRottura = dr.GetField<int>("OrdinamentoRottura");
                    int spedizione = Entity.TipoDocumentoOrigine == TipologiaDocumento.Spedizione ? dr.GetField<int>("IdAnagraficaFornitore") : 0;
                    primoElemento = false;
                    ultimoElemento = dr;
                }

                // After the loop, the pending group is flushed for both FatturaEmessa and
                // FatturaAccompagnatoria.
                if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
                {
                    //Dopo l'ultimo elemento devo inserire l'ultimo articolo 
                    if (drArticoloO != null)
                    {
                        if (drArticoloO.GetField<int>("RotturaArticolo") != 0)
                        {
                            this.InserisciRigaArticolo<R>(dbSlave, tmpIdDoc, idRottura, nrRiga, qta, importoSconto, drArticoloO, cambioBase, impostazioni, quadraImpostaInValuta,
                                LinkEvasioneDocumenti, pesoNetto, pesoLordo, nrColli, cubaggio, tipoDocumentoDestinazione, qtaNonFatturata);
                            nrRiga++;
                        }
                    }
                }

                //qui sappiamo che si è all'ultimo elemento
                if (tpn == TipoPosizioneNote.UltimoDocumento)
                {
                    // Writes the closing note of the last document from the last row's values.
                    this.InserisciRigaNota(idDocO, ref nrRiga, idRottura, numeroDocumentoO, dataDocumentoO, tmpIdDoc.TableName, TipologiaDocumento.OrdineDaCliente, nomeTabellaOrigine, Entity.RiferimentoNumerazione, parametriAzienda, false);
                }
                else if (tpn == TipoPosizioneNote.DaAnalizzare)
                {
                    // If no documents were collected, a single note is written for the last source
                    // document instead.
                    if (documenti.Count > 0)
                    {
                        InserisciRigaNota(documenti, nrRiga, tmpIdDoc.TableName, TipologiaDocumento.OrdineDaCliente, nomeTabellaOrigine, Entity.RiferimentoNumerazione, parametriAzienda, false);
                    }
                    else
                    {
                        this.InserisciRigaNota(idDocO, ref nrRiga, idRottura, numeroDocumentoO, dataDocumentoO, tmpIdDoc.TableName, TipologiaDocumento.OrdineDaCliente, nomeTabellaOrigine, Entity.RiferimentoNumerazione, parametriAzienda, false);
                    }

                }

                // Adds the colli lines of the last document. ultimoElemento is the last row and is
                // set because dtIdDoc has at least one row.
                this.ElaboraRigheCollo<R>(dbSlave, tmpIdDoc, idRottura, nrRiga, cambioBase, impostazioni, ultimoElemento, quadraImpostaInValuta, LinkEvasioneDocumenti, parametriAzienda);
                // Leaves the caller's counter at the next unused idRottura.
                idRottura++;
                Common.Logger.StopTime(sw);
            }
        }


        /// <summary>
        /// Gestisce l'inserimento delle righe Collo (PackingDettaglioColli nella tabella slave)
        /// </summary>
        /// <typeparam name="R">Tipo Riga Operativo</typeparam>
        /// <param name="db">DB</param>
        /// <param name="tabellaSlave">Tabella Slave</param>
        /// <param name="idRottura">Rottura</param>
        /// <param name="nrRiga">Riga del documento nella TMP</param>
        /// <param name="cambioDocumento">Cambio del documento</param>
        /// <param name="impostazioni">Impostazioni del documento</param>
        /// <param name="dr">Data Row</param>
        /// <param name="quadraImpostaInValuta">Quadratura in valuta</param>
        /// <param name="tmpLinkEvasione">Tabella di link</param>
        /// <param name="parametriAziendaConti">Parametri azienda conti</param>
        private void ElaboraRigheCollo<R>(DataDB db, TempTable tabellaSlave, int idRottura, short nrRiga, Cambio cambioDocumento, Impostazioni impostazioni, DataRow dr, bool quadraImpostaInValuta, TempTable tmpLinkEvasione, ParametriAziendaConti parametriAziendaConti) 
            where R : RigaDocumentoOperativo, new()
        {
            // The anchor part takes the colli rows whose ColloF matches the ColloP of the first
            // movement detail (NrDettaglio = 1) of each packing row referenced by this document's
            // slave rows (IdDocRelationInfo equals idRottura). The recursive part then adds rows
            // of the same packing IdDoc whose ColloF matches the ColloP of a row already found,
            // walking up the parcel chain. The final DISTINCT removes rows reached by more than
            // one path.
            var sqlSelect = @";WITH UltimoCollo([IdDoc],[TipoRiga], [IdRiga], [NrRiga], [CodArt], [Descrizione], [CodCausale1], [CodDep1], [CodUnMis], [Qta],
					        [AddebitaArticolo], [ColloF], [ColloP], [NumeroDocumentoPacking], [DataRegistrazionePacking],[CodClasse])
                            AS(
                                SELECT DISTINCT PC.[IdDoc], PC.[TipoRiga], PC.[IdRiga], PC.[NrRiga], PC.[CodArt], PC.[Descrizione], PC.[CodCausale1], PC.[CodDep1], 
							                    PC.[CodUnMis], PC.[Qta], PC.[AddebitaArticolo], PC.[ColloF], PC.[ColloP], PC.[NumeroDocumentoPacking], PC.[DataRegistrazionePacking],
							                    PC.[CodClasse]	                
                                FROM {R} R 
				                    INNER JOIN ATTPackingDettaglioMovimentazione PM ON R.IdDocPacking = PM.IdDoc AND R.IdRigaPacking = PM.IdRiga AND PM.NrDettaglio = 1 
				                    INNER JOIN {C} PC ON PM.IdDoc = PC.IdDoc AND PM.ColloP = PC.ColloF 
                                    WHERE R.IdDocRelationInfo = {0}     
                                UNION ALL
                                SELECT PC.[IdDoc], PC.[TipoRiga], PC.[IdRiga], PC.[NrRiga], PC.[CodArt], PC.[Descrizione], PC.[CodCausale1], PC.[CodDep1], 
							                    PC.[CodUnMis], PC.[Qta], PC.[AddebitaArticolo], PC.[ColloF], PC.[ColloP], PC.[NumeroDocumentoPacking], PC.[DataRegistrazionePacking],
							                    PC.[CodClasse]
                                FROM {C} PC                
                                INNER JOIN UltimoCollo U ON PC.IdDoc = U.IdDoc                                                                                              
                                    AND PC.ColloF = U.ColloP
                    )

                    SELECT DISTINCT * FROM UltimoCollo";

            // The placeholders are replaced as plain text: {C} with the colli table name, {R} with
            // the slave temp table name, and {0} with the integer idRottura.
            sqlSelect = sqlSelect.Replace("{C}", this.Entity.TabellaPackingListColli);
            sqlSelect = sqlSelect.Replace("{R}", tabellaSlave.TableName);
            sqlSelect = sqlSelect.Replace("{0}", idRottura.ToString());
            List<PackingListCollo> packingListCollo = db.ExecuteRead<List<PackingListCollo>>(sqlSelect.ToString());

            // If the document has no colli, no collo line and no note is written.
            if (packingListCollo.Count() > 0)
            {
                // The header is read as DDTEmessoEntity for a DDTEmesso destination and as
                // FatturaEmessaEntity for any other destination.
                var engine = this.CreateEngine<DocumentoVenditaEngine>(ItemName.GetItemName(Entity.TipoDocumentoDestinazione));
                DocumentoVenditaEntity testata = null;
                if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                {
                    testata = engine.ExecuteRead<DDTEmessoEntity>();
                }
                else
                {
                    testata = engine.ExecuteRead<FatturaEmessaEntity>();
                }
                // nrRiga is a copy, so the caller's counter does not move. It is advanced once
                // here, and CreaRigaColloSimulazione takes it by ref so it can move on for each
                // line it creates.
                nrRiga++;
                Dictionary<int, RigaNota> documenti = new Dictionary<int, RigaNota>();

                foreach (PackingListCollo rigaPackingCollo in packingListCollo)
                {
                    //controllo se quella riga di packing list non è già stata inserita
                    if (!this.RigaColloPresente(rigaPackingCollo.IdDoc, rigaPackingCollo.IdRiga, tabellaSlave))
                    {
                        RigaDocumentoOperativo rigaTMP = this.CreaRigaColloSimulazione<R>(rigaPackingCollo, testata, ref nrRiga, cambioDocumento, impostazioni, dr, quadraImpostaInValuta);
                        // For a collo, the packing document and row serve as both the origin and
                        // the packing reference of the link.
                        InserisciLink(db, tmpLinkEvasione, idRottura, rigaPackingCollo.IdDoc, rigaPackingCollo.IdRiga, 0, rigaPackingCollo.IdDoc, rigaPackingCollo.IdRiga);
                        this.InserisciRigaCollo<R>(db, tabellaSlave, rigaTMP, rigaPackingCollo, idRottura, dr, tmpLinkEvasione);
                        // Collects one note entry per distinct packing document among the colli
                        // actually inserted.
                        var ordC = new RigaNota() { DataDocumento = rigaPackingCollo.DataRegistrazionePacking, IdDocumento = rigaPackingCollo.IdDoc, IdRottura = idRottura, NumeroDocumento = rigaPackingCollo.NumeroDocumentoPacking };
                        //in base alla rottura devo mantenere una lista di documenti 
                        if (!documenti.ContainsKey(ordC.IdDocumento))
                        {
                            documenti.Add(ordC.IdDocumento, ordC);
                        }
                    }
                }

                // Writes the notes after the colli lines, using the origin document type and
                // passing true where the article notes pass false. It is called even when every
                // collo was already present and the collection is empty.
                this.InserisciRigaNota(documenti, nrRiga, tabellaSlave.TableName, this.Entity.TipoDocumentoOrigine, string.Empty, this.Entity.RiferimentoNumerazione, parametriAziendaConti, true);

            }

        }

        /// <summary>
        /// Returns true when the slave table already has a row with the given packing IdDoc and
        /// IdRiga. It opens its own DataDB and runs one query per call, so ElaboraRigheCollo
        /// queries once for each collo row.
        /// </summary>
        private bool RigaColloPresente(int idDoc, int idRiga, TempTable tabellaSlave)
        {
            //Gestione documenti
            StringBuilder sqlCmd = new StringBuilder();
            var db = EstroAF.DataDBFactory.DBCreate();
            DataParameters dps = new DataParameters();

            dps.Add(new DataParameter("@IdDocPacking", DataType.Int, idDoc));
            dps.Add(new DataParameter("@IdRigaPacking", DataType.Int, idRiga));

            // The table name is formatted into the SQL, while the two ids are passed as
            // parameters.
            sqlCmd.AppendFormat("SELECT * FROM {0} ", tabellaSlave.TableName);
            sqlCmd.Append("WHERE IdDocPacking = @IdDocPacking AND IdRigaPacking =@IdRigaPacking ");

            DataTable dtRes = new DataTable();
            db.ExecuteRead(dtRes, sqlCmd.ToString(), dps);

            // Any number of matching rows counts as present; only zero rows returns false.
            if (dtRes.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
