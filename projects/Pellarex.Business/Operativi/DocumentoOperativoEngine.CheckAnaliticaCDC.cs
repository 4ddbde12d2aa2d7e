/*
 * Validates the analytic cost-centre movements linked to an operational document against the
 * document's own amounts, and records any problems as errors or warnings in a MessageList. The
 * checks run only when the cost-centre module is licensed, and they follow one of two paths chosen
 * by Entity.DettagliCdc. In detail mode a single movement holds rows tied to document lines
 * through LinkIdRiga, and each line is balanced on its own. Otherwise the grouped line movements
 * and the separate expense movements are each compared as totals. Most balance messages are errors
 * or warnings depending on the company setting QuadraturaCdcBloccante.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Tabelle;
using Pellarex.Operativi;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {
        #region EventHandlers

        /// <summary>
        /// The result is the set of messages appended to messageList; nothing is returned and the
        /// document is not changed. The whole run is timed through Logger.
        /// </summary>
        private void CheckUpdate_Master_AnaliticaCDC(MessageList messageList)
        {
            var startTime = Logger.StartTime(itemName: mItemName);

            // Without the cost-centre module licence no check runs and only the timing is logged.
            if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
            {

                if (Entity.DettagliCdc)
                {
                    // When no detail movement exists, the row and balance checks below are
                    // skipped, but the header coherence check after this block still runs.
                    if (Entity.GetMovimentoAnaliticoCdc() != null)
                    {
                        // Only lines with GeneraMovimentoAnaliticoCDC set are considered, and
                        // their linked rows are counted whatever their State, deleted ones
                        // included.
                        if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.GeneraMovimentoAnaliticoCDC).Any(
                            rigaDoc =>
                                Entity.GetMovimentoAnaliticoCdc().Righe.Where(
                                    a => a.LinkIdRiga == rigaDoc.IdRiga && string.IsNullOrEmpty(a.CausaleAnalitica)).Count() > 0))
                        {
                            messageList.Add(new MessageItem("Il Movimento analitico per centro di costo a dettagli collegato presenta righe senza causale analitica"));
                        }

                        // Zero-amount rows produce only a warning, so they never block the
                        // document on their own.
                        if (Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.CostoVB == 0 && r.RicavoVB == 0).Count() > 0)
                        {
                            messageList.Add(new MessageItem("Il Movimento analitico per centro di costo a dettagli collegato presenta righe a zero", -1, MessageType.Warning));
                        }

                        // Rows are grouped by causal code, so each distinct causal adds one
                        // TipoRipartizione to the list. Two causals of the same kind add the same
                        // value twice, which is harmless because the list is only tested with
                        // Contains.
                        List<TipoRipartoAnalitico> ripartizioni = new List<TipoRipartoAnalitico>();
                        foreach (var riga in Entity.GetMovimentoAnaliticoCdc().Righe.GroupBy(t => t.CausaleAnalitica))
                        {
                            ripartizioni.Add(AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, riga.Key).TipoRipartizione);
                        }
                        // Example: causal A splits by Costo and causal B by Ricavo, so the rows
                        // mix both kinds and the flag is true.
                        bool RipartizioniDiverse = ripartizioni.Contains(TipoRipartoAnalitico.Costo) && ripartizioni.Contains(TipoRipartoAnalitico.Ricavo);
                        // Evaluated only when the kinds are not mixed: it is true when every
                        // causal is of one kind and the header's TipoRipartoCausaleAnalitica is
                        // the opposite one, e.g. all Costo rows under a Ricavo header.
                        bool RipartizioniErrate = (!RipartizioniDiverse && ((ripartizioni.Contains(TipoRipartoAnalitico.Costo) && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo) || (ripartizioni.Contains(TipoRipartoAnalitico.Ricavo) && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo)));                        
                        // The inconsistency is reported only when analytic accounting does not
                        // follow general accounting and the header carries a commessa causal code.
                        if (!Entity.Impostazioni.ParametriAziendaAnaliticaEDI.ANASegueCOGE && !string.IsNullOrEmpty(Entity.CodCausaleCommessa) && ((RipartizioniDiverse || RipartizioniErrate)))                
                        {
                            messageList.Add(new MessageItem("Le righe del Movimento Analitico Collegato contengono Tipi Ripartizione non coerenti tra loro o non coerenti con il dato di testa"));
                        }

                        // Non-deductible VAT in the VAT summary that is not carried by any line
                        // with linked non-deleted rows. Example: summary 30, linked lines carrying
                        // 20, so 10 is left over and is later allowed on one line.
                        decimal totaleIndetraibile = Entity.CastellettoIvaEDI.TotaleIndetraibileVB - Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(rd => Entity.GetMovimentoAnaliticoCdc().Righe.ToList().Exists(r => r.State != EntityState.Deleted && r.LinkIdRiga == rd.IdRiga)).Sum(rd => rd.IndetraibileVB);

                        // Only lines that have at least one non-deleted linked row are balanced
                        // here; lines with no rows at all are never reported.
                        foreach (var rigaDocumento in Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(rd => Entity.GetMovimentoAnaliticoCdc().Righe.ToList().Exists(r => r.State != EntityState.Deleted && r.LinkIdRiga == rd.IdRiga)))
                        {
                            // The leftover non-deductible amount is allowed on one line only: the
                            // last line that both carries non-zero IndetraibileVB and has linked
                            // rows.
                            if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(rd => rd.IndetraibileVB != decimal.Zero).Count() > 0 && rigaDocumento == Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(rd => rd.IndetraibileVB != decimal.Zero && Entity.GetMovimentoAnaliticoCdc().Righe.ToList().Exists(r => r.State != EntityState.Deleted && r.LinkIdRiga == rd.IdRiga)).Last())
                            {
                                // Rows are summed as the absolute value of CostoVB + RicavoVB
                                // each, so their sign does not matter. Example: net 100,
                                // non-deductible 22, conai 0, leftover 10 gives 132 as the
                                // expected total.
                                if (Math.Abs(rigaDocumento.ImportoNettoRigaVB + rigaDocumento.IndetraibileVB + rigaDocumento.IndetraibileCostoVB - rigaDocumento.ImportoConaiVB) + totaleIndetraibile != Math.Abs(Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == rigaDocumento.IdRiga).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB))))
                                {
                                    // The line also passes without the leftover, so rows totalling
                                    // either 132 or 122 in the example above raise no message.
                                    if (Math.Abs(rigaDocumento.ImportoNettoRigaVB + rigaDocumento.IndetraibileVB + rigaDocumento.IndetraibileCostoVB - rigaDocumento.ImportoConaiVB) != Math.Abs(Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == rigaDocumento.IdRiga).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB))))
                                    {
                                        // The {0} placeholder is filled with the line's
                                        // NumeroRiga, and the setting decides between error and
                                        // warning.
                                        messageList.Add(new MessageItem("La riga documento {0} non quadra con il totale delle righe del movimento analitico per Centro di Costo a dettagli collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning, new string[] { rigaDocumento.NumeroRiga.ToString() }));
                                    }
                                }

                            }
                            else if (Math.Abs(rigaDocumento.ImportoNettoRigaVB + rigaDocumento.IndetraibileVB + rigaDocumento.IndetraibileCostoVB - rigaDocumento.ImportoConaiVB) != Math.Abs(Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == rigaDocumento.IdRiga).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB))))
                            {
                                // Every other linked line must match its own amount exactly, with
                                // no leftover non-deductible added.
                                messageList.Add(new MessageItem("La riga documento {0} non quadra con il totale delle righe del movimento analitico per Centro di Costo a dettagli collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning, new string[] { rigaDocumento.NumeroRiga.ToString() }));
                            }
                        }


                        // For each expense type enabled in the settings, the rows whose LinkIdRiga
                        // equals that TipoSpesaAnalitica value must total the summary's taxable
                        // amount for that expense. Row sums are absolute while the summary amount
                        // is used as it is, so the two match only when that amount is not
                        // negative.
                        if (Entity.Impostazioni.SpeseAccessorieGeneraMovAnaCdc)
                        {
                            if (Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == (int)TipoSpesaAnalitica.SpeseAccessorie).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseAccessorieVB)
                            {
                                messageList.Add(new MessageItem("Le spese accessorie non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Centro di Costo a dettagli collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning));
                            }
                        }

                        // Same balance rule applied to stamp expenses.
                        if (Entity.Impostazioni.SpeseBolliGeneraMovAnaCdc)
                        {
                            if (Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == (int)TipoSpesaAnalitica.SpeseBolli).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB)
                            {
                                messageList.Add(new MessageItem("Le spese bolli non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Centro di Costo a dettagli collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning));
                            }
                        }

                        // Same balance rule applied to packing expenses.
                        if (Entity.Impostazioni.SpeseImballoGeneraMovAnaCdc)
                        {
                            if (Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == (int)TipoSpesaAnalitica.SpeseImballo).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseImballoVB)
                            {
                                messageList.Add(new MessageItem("Le spese di imballo non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Centro di Costo a dettagli collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning));
                            }
                        }

                        // Same balance rule applied to collection expenses.
                        if (Entity.Impostazioni.SpeseIncassoGeneraMovAnaCdc)
                        {
                            if (Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == (int)TipoSpesaAnalitica.SpeseIncasso).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB)
                            {
                                messageList.Add(new MessageItem("Le spese di incasso non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Centro di Costo a dettagli collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning));
                            }
                        }

                        // Same balance rule applied to shipping expenses.
                        if (Entity.Impostazioni.SpeseSpedizioneGeneraMovAnaCdc)
                        {
                            if (Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == (int)TipoSpesaAnalitica.SpeseSpedizione).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB)
                            {
                                messageList.Add(new MessageItem("Le spese di spedizione non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Centro di Costo a dettagli collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning));
                            }
                        }

                        // Same balance rule applied to miscellaneous expenses.
                        if (Entity.Impostazioni.SpeseVarieGeneraMovAnaCdc)
                        {
                            if (Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == (int)TipoSpesaAnalitica.SpeseVarie).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseVarieVB)
                            {
                                messageList.Add(new MessageItem("Le spese varie non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Centro di Costo a dettagli collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning));
                            }
                        }
                    }

                    // By operator grouping, GeneraMovimentoCentroDiCosto limits only the Costi
                    // case; the Ricavi case warns whenever the header causal is not Ricavo. The !=
                    // Entrambi test adds nothing, because == Costi already excludes it.
                    if ((Entity.GeneraMovimentoCentroDiCosto && Entity.Impostazioni.TipoRipartoCDC != TipoRipartoCdcCom.Entrambi && Entity.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Costi && Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo) || (Entity.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo))
                    {
                        messageList.Add(new MessageItem("E' presente un incongruenza tra il tipo di ripartizione della causale analitica e il Centro di Costo indicato", -1, MessageType.Warning));
                    }
                }
                else
                {
                    // The messages are held in variables so the expense section can add the same
                    // text without wording drift.
                    string contoAnaliticoNullMessage = "Alcuni movimenti analitici per centri di costo collegati non hanno definito il Conto Analitico";
                    string centroCostoNullMessage = "Alcuni movimenti analitici per centri di costo collegati non hanno definito il Centro di Costo";
                    string quadraturaRigheMessage = "Il totale delle righe del documento non quadra con il totale dei movimenti analitici per Centri di Costo collegati";
                    string quadraturaSpeseMessage = "Il totale delle spese del documento non quadra con il totale dei movimenti analitici per Centri di Costo collegati";

                    // These flags stop the expense section from repeating a missing-account or
                    // missing-centre message already added for the line movements.
                    bool contoAnaliticoNull = false;
                    bool centroCostoNull = false;

                    // In grouped mode Master entries are tied to their UnfilteredSlave rows
                    // through IdRelation; deleted slave rows are ignored in every check of this
                    // branch.
                    if (Entity.GetMovimentiAnaliticiCDC() != null)
                    {
                        // Any non-deleted row without an analytic account adds one message,
                        // however many rows lack it.
                        if (Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.State != EntityState.Deleted && string.IsNullOrWhiteSpace(r.ContoAnalitico)).Count() > 0)
                        {
                            contoAnaliticoNull = true;
                            messageList.Add(new MessageItem(contoAnaliticoNullMessage));
                        }

                        if (Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.State != EntityState.Deleted && string.IsNullOrWhiteSpace(r.CodiceCDC)).Count() > 0)
                        {
                            centroCostoNull = true;
                            messageList.Add(new MessageItem(centroCostoNullMessage));
                        }

                        // Here the leftover is taken against all document lines, not only the
                        // linked ones as in detail mode.
                        decimal totaleIndetraibile = Entity.CastellettoIvaEDI.TotaleIndetraibileVB - Entity.GetRigheDocumento<RigaDocumentoOperativo>().Sum(rd => rd.IndetraibileVB);
                        decimal totaleRigheDocSenzaSonC = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Sum(rd => rd.ImportoNettoRigaVB - rd.ImportoConaiVB) - (Entity.CastellettoIvaEDI.TotaleImponibileVB + Entity.CastellettoIvaEDI.TotaleNonImponibileVB - Entity.CastellettoIvaEDI.ImponibileSpeseAccessorieVB - Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB - Entity.CastellettoIvaEDI.ImponibileSpeseImballoVB - Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB - Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB - Entity.CastellettoIvaEDI.ImponibileSpeseVarieVB);
                        // Only lines that generate a movement and whose ContoContabile matches a
                        // Master entry with at least one non-deleted row are counted; the leftover
                        // is added before taking the absolute value.
                        decimal totaleRigheDoc = Math.Abs(Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(rd => rd.GeneraMovimentoAnaliticoCDC && Entity.GetMovimentiAnaliticiCDC().Master.ToList().Exists(t => t.CodContoContabile == rd.ContoContabile && Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Exists(r => r.State != EntityState.Deleted && r.IdRelation == t.IdRelation))).Sum(rd => rd.ImportoNettoRigaVB + rd.IndetraibileVB + rd.IndetraibileCostoVB - rd.ImportoConaiVB) + totaleIndetraibile);

                        // Rows are netted before the absolute value is taken, unlike detail mode,
                        // so costs and revenues of opposite sign offset each other.
                        decimal totaleMovimentiAnalitiCDC = Math.Abs(Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.State != EntityState.Deleted).Sum(r => r.CostoVB + r.RicavoVB));

                        if (totaleRigheDocSenzaSonC != decimal.Zero)
                        {
                            // The gap is applied only when the line with the highest
                            // ContoContabile generates a movement, so the gap is assigned to that
                            // line.
                            if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().OrderBy(r => r.ContoContabile).LastOrDefault().GeneraMovimentoAnaliticoCDC)
                            {
                                // A positive gap is subtracted and a negative one added back.
                                // Example: 1000.01 with a gap of 0.01 becomes 1000.00.
                                if (totaleRigheDocSenzaSonC > decimal.Zero)
                                {
                                    totaleRigheDoc -= totaleRigheDocSenzaSonC;
                                }
                                else
                                {
                                    totaleRigheDoc += Math.Abs(totaleRigheDocSenzaSonC);
                                }
                            }
                        }

                        // Exact decimal equality is required, so any remaining cent difference
                        // produces the message.
                        if (totaleRigheDoc != totaleMovimentiAnalitiCDC)
                        {
                            messageList.Add(new MessageItem(quadraturaRigheMessage, -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning));
                        }
                    }

                    // Expense movements are checked on their own, even when the line movements are
                    // missing.
                    if (Entity.GetMovimentiAnaliticiCDCSpese() != null)
                    {
                        if (!contoAnaliticoNull)
                        {
                            if (Entity.GetMovimentiAnaliticiCDCSpese().UnfilteredSlave.Where(r => r.State != EntityState.Deleted && string.IsNullOrWhiteSpace(r.ContoAnalitico)).Count() > 0)
                            {
                                messageList.Add(new MessageItem(contoAnaliticoNullMessage));

                            }
                        }

                        if (!centroCostoNull)
                        {
                            if (Entity.GetMovimentiAnaliticiCDCSpese().UnfilteredSlave.Where(r => r.State != EntityState.Deleted && string.IsNullOrWhiteSpace(r.CodiceCDC)).Count() > 0)
                            {
                                messageList.Add(new MessageItem(centroCostoNullMessage));
                            }
                        }

                        // Only expense types whose setting is enabled are included; with none
                        // enabled the expected total stays zero.
                        decimal totaleCosti = default;

                        if (Entity.Impostazioni.SpeseAccessorieGeneraMovAnaCdc)
                        {
                            totaleCosti += Entity.CastellettoIvaEDI.ImponibileSpeseAccessorieVB;
                        }

                        if (Entity.Impostazioni.SpeseBolliGeneraMovAnaCdc)
                        {
                            totaleCosti += Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB;
                        }

                        if (Entity.Impostazioni.SpeseImballoGeneraMovAnaCdc)
                        {
                            totaleCosti += Entity.CastellettoIvaEDI.ImponibileSpeseImballoVB;
                        }

                        if (Entity.Impostazioni.SpeseIncassoGeneraMovAnaCdc)
                        {
                            totaleCosti += Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB;
                        }

                        if (Entity.Impostazioni.SpeseSpedizioneGeneraMovAnaCdc)
                        {
                            totaleCosti += Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB;
                        }

                        if (Entity.Impostazioni.SpeseVarieGeneraMovAnaCdc)
                        {
                            totaleCosti += Entity.CastellettoIvaEDI.ImponibileSpeseVarieVB;
                        }

                        // Both sides are compared as absolute values, and the rows are netted
                        // first, so an expected total of zero passes when the rows cancel out.
                        if (Math.Abs(totaleCosti) != Math.Abs(Entity.GetMovimentiAnaliticiCDCSpese().UnfilteredSlave.Where(r => r.State != EntityState.Deleted).Sum(r => r.CostoVB + r.RicavoVB)))
                        {
                            messageList.Add(new MessageItem(quadraturaSpeseMessage, -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Error : MessageType.Warning));
                        }
                    }
                }
            }

            // No early return exists before this point, so every run that does not throw stops the
            // timer started at the top.
            Logger.StopTime(startTime);
        }

        #endregion
    }
}
