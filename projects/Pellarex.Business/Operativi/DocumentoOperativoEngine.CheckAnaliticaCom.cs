/*
 * Checks and prepares the analytic accounting side of an operational document, and both steps run
 * only when the Analitica license module is enabled. The check compares the linked analytic
 * movement by commessa against the document: causals left empty, zero rows, mixed or
 * header-inconsistent distribution types, the balance of each row and the accessory expense
 * totals. It reports each problem as a warning or error in the supplied MessageList instead of
 * throwing. The preparation rebuilds or clears the cost-centre analytic movements on Entity, in
 * either the detail form or the per-row-plus-expenses form, chosen by Entity.DettagliCdc. Each
 * method times itself with a Logger.StartTime and Logger.StopTime pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Contabilita;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {
        /// <summary>
        /// This method only appends messages and never throws for data problems. The balance
        /// messages become errors instead of warnings when the company parameter
        /// QuadraturaCommesseBloccante is set.
        /// </summary>
        private void CheckUpdate_Master_AnaliticaCom(MessageList messageList)
        {
            // The returned value is handed back to Logger.StopTime at the end, so the method needs
            // to reach that line for the timing to be closed.
            long startTime = Logger.StartTime(itemName: mItemName);


            // Without the Analitica module no check runs and the message list is left untouched.
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                // Because && binds tighter than ||, the warning fires in two cases. In the first,
                // the document generates a commessa movement, the commessa setting is Costi and
                // the causal type is not Costo. In the second, the setting is Ricavi and the
                // causal type is not Ricavo, and this case does not look at
                // GeneraMovimentoCommessa.
                if ((Entity.GeneraMovimentoCommessa && Entity.Impostazioni.TipoRipartoCommessa != Enum.TipoRipartoCdcCom.Entrambi
                     && Entity.Impostazioni.TipoRipartoCommessa == Enum.TipoRipartoCdcCom.Costi && Entity.TipoRipartoCausaleAnalitica != Enum.TipoRipartoAnalitico.Costo)
                    || (Entity.Impostazioni.TipoRipartoCommessa == Enum.TipoRipartoCdcCom.Ricavi && Entity.TipoRipartoCausaleAnalitica != Enum.TipoRipartoAnalitico.Ricavo))
                    messageList.Add(new MessageItem("E' presente un incongruenza tra il tipo di ripartizione della causale analitica e la Commessa indicata", -1, MessageType.Warning));

                // All the remaining checks need a linked movement. GetMovimentoAnaliticoCom is
                // called again at every use below instead of being stored, so the checks rely on
                // it returning the same movement each time.
                if (Entity.GetMovimentoAnaliticoCom() != null)
                {
                    // Only document rows flagged to generate a commessa movement are searched for
                    // linked analytic rows with an empty causal.
                    foreach (RigaDocumentoOperativo rigaDoc in Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.GeneraMovimentoAnaliticoCom))
                    {
                        if (Entity.GetMovimentoAnaliticoCom().Righe.Where(a => a.LinkIdRiga == rigaDoc.IdRiga && string.IsNullOrEmpty(a.CausaleAnalitica)).Count() > 0)
                        {
                            messageList.Add(new MessageItem("Il Movimento analitico per commessa collegato presenta righe senza causale analitica", -1, MessageType.Error));
                            // One error is enough, so the loop stops at the first offending row
                            // and the message is not repeated for each row.
                            break;
                        }
                    }

                    // A row with both CostoVB and RicavoVB at zero only warns, because it adds
                    // nothing to the totals compared below.
                    if (Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.CostoVB == 0 && r.RicavoVB == 0).Count() > 0)
                    {
                        messageList.Add(new MessageItem("Il Movimento analitico per commessa collegato presenta righe a zero", -1, MessageType.Warning));
                    }

                    List<Enum.TipoRipartoAnalitico> lTipiRipartoCausali = new List<Enum.TipoRipartoAnalitico>();
                    // Grouping by causal code looks up each distinct causal once. The list
                    // therefore holds one distribution type per distinct causal, and the same type
                    // can appear more than once.
                    foreach (IGrouping<string, RigaMovimentoAnaliticoComCollegatoEntity> gruppo in Entity.GetMovimentoAnaliticoCom().Righe.GroupBy(t => t.CausaleAnalitica))
                    {
                        lTipiRipartoCausali.Add(AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.AlbeTor, gruppo.Key).TipoRipartizione);
                    }

                    // True means incoherent: the analytic rows mix automatic and
                    // manual causals.
                    bool isIncoerenteTipoRipartoRighe = lTipiRipartoCausali.Contains(Enum.TipoRipartoAnalitico.Costo)
                                                        && lTipiRipartoCausali.Contains(Enum.TipoRipartoAnalitico.Ricavo);

                    // This flag is evaluated only when the rows agree among themselves, so at most
                    // one of the two flags is true. It catches Costo rows under a Ricavo header
                    // causal, and Ricavo rows under a Costo header causal.
                    bool isIncoerenteTipoRipartoTestaRighe = !isIncoerenteTipoRipartoRighe && (
                                                            (lTipiRipartoCausali.Contains(Enum.TipoRipartoAnalitico.Costo) && Entity.TipoRipartoCausaleAnalitica == Enum.TipoRipartoAnalitico.Ricavo)
                                                            || (lTipiRipartoCausali.Contains(Enum.TipoRipartoAnalitico.Ricavo) && Entity.TipoRipartoCausaleAnalitica == Enum.TipoRipartoAnalitico.Costo));

                    // If the header has no commessa causal, no distribution-type error is raised
                    // even when a flag is set.
                    if (!String.IsNullOrEmpty(Entity.CodCausaleCommessa) && (isIncoerenteTipoRipartoRighe || isIncoerenteTipoRipartoTestaRighe))
                        messageList.Add(new MessageItem("Le righe del Movimento Analitico Collegato contengono Tipi Ripartizione non coerenti tra loro o non coerenti con il dato di testa", -1, MessageType.Error));

                    // This is the non-deductible VAT left over after subtracting what the linked
                    // document rows already carry. A row counts as linked when at least one
                    // non-deleted analytic row points to its IdRiga. Example: the summary total is
                    // 30 and the linked rows carry IndetraibileVB of 10 and 15, so 5 is left.
                    decimal totIndetrTestaCommessa = Entity.CastellettoIvaEDI.TotaleIndetraibileVB - Entity.GetRigheDocumento<RigaDocumentoOperativo>()
                                                                                                           .Where(rd => Entity.GetMovimentoAnaliticoCom().Righe.ToList()
                                                                                                                         .Exists(r => r.State != EntityState.Deleted && r.LinkIdRiga == rd.IdRiga))
                                                                                                           .Sum(rd => rd.IndetraibileVB);
                    // Rows with no non-deleted linked analytic row are skipped, so an unlinked
                    // document row never produces a balance message.
                    foreach (RigaDocumentoOperativo rigaDocumento in Entity.GetRigheDocumento<RigaDocumentoOperativo>()
                                                                      .Where(rd => Entity.GetMovimentoAnaliticoCom().Righe.ToList()
                                                                                   .Exists(r => r.State != EntityState.Deleted && r.LinkIdRiga == rd.IdRiga)))
                    {
                        // This is true only for the last linked document row with a non-zero
                        // IndetraibileVB, taken in GetRigheDocumento order and compared with ==.
                        // Only that row may absorb the leftover non-deductible amount; the first
                        // test is already implied by the second.
                        if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(rd => rd.IndetraibileVB != 0).Count() > 0
                            && Entity.GetRigheDocumento<RigaDocumentoOperativo>()
                                                                .Where(rd => rd.IndetraibileVB != 0
                                                                             && Entity.GetMovimentoAnaliticoCom().Righe.ToList()
                                                                                         .Exists(r => r.State != EntityState.Deleted && r.LinkIdRiga == rd.IdRiga)).Count() != 0
                                                                && rigaDocumento == (Entity.GetRigheDocumento<RigaDocumentoOperativo>()
                                                                                     .Where(rd => rd.IndetraibileVB != 0 && Entity.GetMovimentoAnaliticoCom().Righe.ToList()
                                                                                                                                 .Exists(r => r.State != EntityState.Deleted && r.LinkIdRiga == rd.IdRiga)).Last()))
                        {
                            // The row amount is net plus both non-deductible parts minus CONAI, in
                            // absolute value. It is compared with the sum of the absolute values
                            // of CostoVB+RicavoVB over the row's non-deleted analytic rows, with
                            // the leftover added to the row side.
                            if (Math.Abs(rigaDocumento.ImportoNettoRigaVB + rigaDocumento.IndetraibileVB + rigaDocumento.IndetraibileCostoVB - rigaDocumento.ImportoConaiVB) + totIndetrTestaCommessa
                                != Math.Abs(Entity.GetMovimentoAnaliticoCom().Righe
                                .Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == rigaDocumento.IdRiga).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB))))
                            {
                                // The last row also passes without the leftover, so either form of
                                // its analytic split is accepted. Example: net 100, IndetraibileVB
                                // 10, other parts 0 and a leftover of 5; analytic totals of 115 or
                                // 110 pass, while 120 raises the message.
                                if (Math.Abs(rigaDocumento.ImportoNettoRigaVB + rigaDocumento.IndetraibileVB + rigaDocumento.IndetraibileCostoVB - rigaDocumento.ImportoConaiVB)
                                    != Math.Abs(Entity.GetMovimentoAnaliticoCom().Righe
                                    .Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == rigaDocumento.IdRiga).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB))))
                                {
                                    // The row number fills the {0} placeholder of the message.
                                    messageList.Add(new MessageItem("La riga documento {0} non quadra con il totale delle righe del movimento analitico per Commessa collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning, rigaDocumento.NumeroRiga.ToString()));
                                }
                            }
                        }
                        else if (Math.Abs(rigaDocumento.ImportoNettoRigaVB + rigaDocumento.IndetraibileVB + rigaDocumento.IndetraibileCostoVB - rigaDocumento.ImportoConaiVB)
                            != Math.Abs(Entity.GetMovimentoAnaliticoCom().Righe
                            .Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == rigaDocumento.IdRiga).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB))))
                        {
                            messageList.Add(new MessageItem("La riga documento {0} non quadra con il totale delle righe del movimento analitico per Commessa collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning, rigaDocumento.NumeroRiga.ToString()));
                        }
                    }
                    // Each enabled accessory-expense kind is checked on its own. The code sums the
                    // absolute values of CostoVB+RicavoVB over the non-deleted analytic rows that
                    // carry the LinkIdRiga value used for that kind, and compares the sum with the
                    // matching taxable total in the VAT summary.
                    if (Entity.Impostazioni.SpeseAccessorieGeneraMovAnaCom)
                    {
                        // Rows with LinkIdRiga -5 are matched against ImponibileSpeseAccessorieVB.
                        // Since each row adds an absolute value, the sum is never negative.
                        if (Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == -5).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseAccessorieVB)
                        {
                            messageList.Add(new MessageItem("Le spese accessorie non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Commessa collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning));
                        }
                    }
                    if (Entity.Impostazioni.SpeseBolliGeneraMovAnaCom)
                    {
                        // Rows with LinkIdRiga -1 are matched against ImponibileSpeseBolliVB.
                        if (Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == -1).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseBolliVB)
                        {
                            messageList.Add(new MessageItem("Le spese bolli non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Commessa collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning));
                        }
                    }
                    if (Entity.Impostazioni.SpeseImballoGeneraMovAnaCom)
                    {
                        // Rows with LinkIdRiga -4 are matched against ImponibileSpeseImballoVB.
                        if (Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == -4).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseImballoVB)
                        {
                            messageList.Add(new MessageItem("Le spese di imballo non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Commessa collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning));
                        }
                    }
                    if (Entity.Impostazioni.SpeseIncassoGeneraMovAnaCom)
                    {
                        // Rows with LinkIdRiga -2 are matched against ImponibileSpeseIncassoVB.
                        if (Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == -2).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseIncassoVB)
                        {
                            messageList.Add(new MessageItem("Le spese di incasso non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Commessa collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning));
                        }
                    }
                    if (Entity.Impostazioni.SpeseSpedizioneGeneraMovAnaCom)
                    {
                        // Rows with LinkIdRiga -3 are matched against ImponibileSpeseSpedizioneVB.
                        if (Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == -3).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseSpedizioneVB)
                        {
                            messageList.Add(new MessageItem("Le spese di spedizione non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Commessa collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning));
                        }
                    }
                    if (Entity.Impostazioni.SpeseVarieGeneraMovAnaCom)
                    {
                        // Rows with LinkIdRiga -6 are matched against ImponibileSpeseVarieVB.
                        if (Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRiga == -6).Sum(r => Math.Abs(r.CostoVB + r.RicavoVB)) != Entity.CastellettoIvaEDI.ImponibileSpeseVarieVB)
                        {
                            messageList.Add(new MessageItem("Le spese varie non quadrano con il totale delle righe di spesa corrispondenti del movimento analitico per Commessa collegate", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning));
                        }
                    }
                }

            }

            Logger.StopTime(startTime);
        }
        /// <summary>
        /// This method replaces the cost-centre analytic movements held on Entity rather than
        /// merging with them. If the license is off or CodCausaleCommessa is blank, nothing changes
        /// and any movements already present are kept.
        /// </summary>
        private void PrepareUpdate_AnaliticaCDC()
        {
            long startTime = Logger.StartTime(itemName: mItemName);

            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica) &&
                !String.IsNullOrWhiteSpace(Entity.CodCausaleCommessa))
            {
                // When the company generates cost-centre movements only together with accounting,
                // and this document does not generate a prima nota entry, the existing movements
                // are cleared by passing null.
                if (Entity.Impostazioni.ParametriAziendaAnaliticaEDI.GeneraCDCSoloSeGeneraContabilita && !Entity.GeneraPrimaNota)
                {
                    // Only the form that matches DettagliCdc is cleared; the other form is left as
                    // it is.
                    if (Entity.DettagliCdc)
                        Entity.SetMovimentoAnaliticoCdcDettagli(null);
                    else
                    {
                        Entity.SetMovimentiAnaliticiCDC(null);  //Elimino i movimenti se gia stati inseriti in precedenza (es: con il tasto elimina movimenti cdc)
                        Entity.SetMovimentiAnaliticiCDCSpese(null);
                    }
                }
                else
                {
                    // The commessa causal also drives cost-centre generation: it is looked up once
                    // and turned into the parameters for both forms.
                    CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CodCausaleCommessa);
                    ParametriMovimentiAnaliticiCDCEntity parametri = Entity.GeneraParametriMovimentiAnaliticiCDC(causale);



                    if (Entity.DettagliCdc)
                    {
                        foreach (ParametriDefaultRigaPerCDC item in parametri.DefaultRighe)
                        {
                            CausaleMovimentoAnalitico causaleRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, item.CodCausaleAnalitica);
                            item.SegnoCausaleAnaliticaRiga = causale.Segno;  //Prendo sempre il segno della causale commessa, per evitare che il testo abbia segno opposto alle righe
                        }

                        // The generated detail movement replaces any previous one on Entity.
                        Entity.SetMovimentoAnaliticoCdcDettagli(GetMovimentoAnaliticoCdcDettagliDAL().GeneraMovimentoAnalitico(parametri, true));
                    }
                    else
                    {
                        // One data-layer instance builds both the per-row movements and the
                        // expense movements from the same parameters, so the two sets come from
                        // one parameter set.
                        Common.MovimentiAnaliticiCDCDataLayer movimentiAnaliticiCdcDataLayer = GetMovimentiAnaliticiCdcDAL();

                        Entity.SetMovimentiAnaliticiCDC(movimentiAnaliticiCdcDataLayer.GeneraMovimentiAnalitici(parametri, true));
                        Entity.SetMovimentiAnaliticiCDCSpese(movimentiAnaliticiCdcDataLayer.GeneraMovimentiAnaliticiSpese(parametri));
                    }
                }
            }

            Logger.StopTime(startTime);
        }
    }
}
