/*
 * Validates an operational document by adding info and warning messages to a MessageList.
 * CheckUpdateSlaves first runs stock availability checks through the warehouse data layer. It then
 * walks the document lines, excluding gift and note lines, and flags missing units, zero taxable
 * values, unexploded kits and bundles, account conflicts, VAT rates and RAEE contribution lines.
 * Finally it checks detail quantities, account currency, economic budget adjustments and the
 * quality state of lots and serial numbers. Most line checks are skipped when Entity.WarningOff is
 * set, but the sales VAT check and every check after the line loop always run.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;
using System.Linq;
using System.Collections.Generic;
using Pellarex.Vendite;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Rappresenta l'engine per il documento operativo.
    /// </summary>
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {
        /// <summary>
        /// Results are only appended to messageList, each with a MessageType of Info or Warning;
        /// the method returns nothing to its caller.
        /// </summary>
        protected virtual void CheckUpdateSlaves(MessageList messageList)
        {
            ArticoloMagazzinoDataLayer articoloMagazzinoSql = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            // Filled only for the sales register with the rates whose type is Esclusa; the check
            // that reads it is guarded by the same TipoRegistro test, so it is never read while
            // null.
            List<AliquotaIva> aliquoteIva = null;
            if (Entity.TipoRegistro == TipoRegistro.Vendite)
                aliquoteIva = Entity.CastellettoIvaEDI.GetAliquoteIva.Where(a => a.TipologiaIva == TipoIva.Esclusa).ToList();

            if (!Entity.WarningOff)
            {
                // Stock checks apply when the document generates warehouse movements or is not an
                // accounting document.
                if (Entity.GeneraMagazzino || !Entity.DocumentoContabile)
                {
                    if (Entity.ProprietaEDI.ControlliMagazzinoConferma)
                    {
                        // Called on the same data layer instance before CheckDisponibile, using
                        // both the document date and the registration date.
                        articoloMagazzinoSql.DeterminaDataCalcolo(Entity.DataDocumento, Entity.DataRegistrazione);

                        // Keeps warehouse lines that are not kit or bundle components. A line
                        // qualifies if it has changed, or if it is unchanged and the document has
                        // no number yet. For example, an unchanged line on an already numbered
                        // document is not checked again.
                        var righeCodici = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>()
                            .Where(righeDocumento => righeDocumento.IsRigaDiMagazzino
                                && righeDocumento.TipoDistinta != TipoDistintaBase.ComponenteKit
                                && righeDocumento.TipoDistinta != TipoDistintaBase.ComponenteBundle
                                && (righeDocumento.State != EntityState.Unchanged || (righeDocumento.State == EntityState.Unchanged && !(this.Entity.NumerazioneGiaAssegnata)))
                                );

                        // The query is deferred, so Count() enumerates it here and
                        // CheckDisponibile enumerates it again.
                        if (righeCodici.Count() > 0)
                        {
                            articoloMagazzinoSql.CheckDisponibile(Entity, righeCodici, Entity.ProprietaEDI.TipoControllo, Entity.ProprietaEDI.ControlloSottoscortaSalvataggio, messageList);
                        }
                    }
                    else
                    {
                        // With warehouse confirmation checks off, only lines managed by serial
                        // number are passed to the availability check, using the same component
                        // and state filter.
                        var righeCodici = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>()
                            .Where(righeDocumento => righeDocumento.GestitoMatricole
                                && righeDocumento.TipoDistinta != TipoDistintaBase.ComponenteKit
                                && righeDocumento.TipoDistinta != TipoDistintaBase.ComponenteBundle
                                && (righeDocumento.State != EntityState.Unchanged || (righeDocumento.State == EntityState.Unchanged && !(this.Entity.NumerazioneGiaAssegnata)))
                                );

                        if (righeCodici.Count() > 0)
                        {
                            articoloMagazzinoSql.CheckDisponibile(Entity, righeCodici, Entity.ProprietaEDI.TipoControllo, Entity.ProprietaEDI.ControlloSottoscortaSalvataggio, messageList);
                        }
                    }
                }
            }

            // A deferred query, enumerated once by the loop below and again by
            // CheckCongruenzaDettagliQuantitaNonFatturata.
            var righe = Entity.GetRigheDocumento<RigaDocumentoOperativo>()
                .Cast<RigaDocumentoOperativo>().Where(righeDocumento => righeDocumento.TipoRiga != TipoRigaDocumento.Omaggio &&
                   !(righeDocumento.TipoRiga == TipoRigaDocumento.Nota));

            foreach (RigaDocumentoOperativo riga in righe)
            {
                if (!Entity.WarningOff)
                {
                    // The cast to DocumentoAcquistoEntity is reached only for passive-cycle supply
                    // lines with no unit, because && short-circuits.
                    if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo && riga.TipoRiga == TipoRigaDocumento.Fornitura && string.IsNullOrWhiteSpace(riga.UnitaMisura)
                        && !((DocumentoAcquistoEntity)Entity).Impostazioni.IsPercipiente)
                    {
                        messageList.Add(new MessageItem("Riga: {0} - Impostare l'unità di misura", -1, MessageType.Info, riga.NumeroRiga.ToString()));
                    }

                    if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                    {
                        // Flags article, supply and service-supply lines with zero taxable value
                        // on a non-zero accounting document. Bundle components are not flagged.
                        // With PromozioniScontoMerce on, a line with Sconto1 of 100 is also
                        // exempt; for example, a fully discounted free-goods line with Imponibile
                        // 0 gives no message.
                        if (Entity.TotaleDocumento != 0 && Entity.DocumentoContabile && ((riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Fornitura || riga.TipoRiga == TipoRigaDocumento.FornituraServizi) && riga.Imponibile == 0 && riga.TipoDistinta != TipoDistintaBase.ComponenteBundle 
                        && (Entity.Impostazioni.PromozioniScontoMerce && riga.Sconto1 != 100 || !Entity.Impostazioni.PromozioniScontoMerce)))
                            messageList.Add(new MessageItem("Riga: {0} - ha valore imponibile nullo.", -1, MessageType.Info, riga.NumeroRiga.ToString()));
                    }
                    else
                    {
                        if (Entity.TotaleDocumento != 0 && Entity.DocumentoContabile)
                        {
                            if((riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Fornitura || riga.TipoRiga == TipoRigaDocumento.FornituraServizi))
                            {
                                // The unbraced second if is the body of this one, so both
                                // conditions must hold. Here lines marked Gratuita on the sales
                                // line are also exempt.
                                if(riga.Imponibile == 0 && riga.TipoDistinta != TipoDistintaBase.ComponenteBundle && !((RigaDocumentoVendita)riga).Gratuita)
                                if((Entity.Impostazioni.PromozioniScontoMerce && riga.Sconto1 != 100)|| !Entity.Impostazioni.PromozioniScontoMerce)
                                {
                                    messageList.Add(new MessageItem("Riga: {0} - ha valore imponibile nullo.", -1, MessageType.Info, riga.NumeroRiga.ToString()));
                                }
                            }
                           
                        }
                        
                    }

                    // Order, outgoing DDT, recourse and customer goods-variation documents always
                    // get the kit and bundle notice. The other four types get it only when a
                    // warehouse reason is set.
                    if (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente ||
                        Entity.TipoDocumento == TipologiaDocumento.DDTEmesso ||
                        Entity.TipoDocumento == TipologiaDocumento.DocumentoDiRivalsa ||
                        Entity.TipoDocumento == TipologiaDocumento.VariazioneMerceClienti ||
                        (Entity.TipoDocumento == TipologiaDocumento.MagazzinoAllAccompagnatorie && !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino)) ||
                        (Entity.TipoDocumento == TipologiaDocumento.ProdottoInLavorazione && !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino)) ||
                        (Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto && !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino)) ||
                        (Entity.TipoDocumento == TipologiaDocumento.DocTrasportoClienteSpedito && !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino)))
                    {
                        if (this.KitNonEsploso(riga))
                        {
                            messageList.Add(new MessageItem("L' articolo {0} alla riga {1} è un Kit non esploso, non verrà generata movimentazione di magazzino per tale Kit", -1, MessageType.Info, riga.Articolo, riga.NumeroRiga.ToString()));
                        }
                        if (this.BundleNonEsploso(riga))
                        {
                            messageList.Add(new MessageItem("L' articolo {0} alla riga {1} è un Bundle non esploso, non verrà generata movimentazione di magazzino per tale Bundle", -1, MessageType.Info, riga.Articolo, riga.NumeroRiga.ToString()));
                        }
                    }

                    // With manual due dates, any line whose account generates due dates produces a
                    // warning. The account is looked up once per line.
                    if (Entity.ScadenzeManuali)
                    {
                        PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, riga.ContoContabile);
                        if (pianoDeiConti.GeneraScadenze)
                        {
                            messageList.Add(new MessageItem("Riga {0} - Il conto contabile è gestito a scadenze, non si possono avere scadenze manuali", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
                        }
                    }

                    if(Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto ||
                        Entity.TipoDocumento == TipologiaDocumento.RichiestaOrdineACliente)
                    {
                        PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, riga.ContoContabile);
                        // Only a valid account marked as fixed asset triggers this, and only when
                        // the line type is not Caricazzp.
                        if(pianoDeiConti.IsValid && pianoDeiConti.CaratteristicheConto == CaratteristicheConto.Immobilizzazioni && riga.TipoRiga != TipoRigaDocumento.Caricazzp)
                        {
                            messageList.Add(new MessageItem("Riga: {0} - è stato utilizzato un conto definito come di tipo Immobilizzazione ma la riga non è di tipo cespite", -1, MessageType.Info, riga.NumeroRiga.ToString()));
                        }
                    }
                }

                // Runs even with WarningOff. Every sales line must use one of the excluded rates
                // collected above. If no excluded rate exists, every line gets this warning.
                if (Entity.TipoRegistro == TipoRegistro.Vendite)
                    if (aliquoteIva.Where(a => a.Iva == riga.Iva).Count() == 0)
                    {
                        messageList.Add(new MessageItem("Riga: {0} - L'aliquota iva deve essere fuori campo iva.", -1, MessageType.Warning, riga.NumeroRiga.ToString()));

                    }
                if (!Entity.WarningOff)
                {
                    if (riga.SoggettoRAEE)
                    {
                        // Contribution lines are found by IsContributoRAEE and a RigaCollegata
                        // equal to this line's IdRiga. If none exist, the line gets a message.
                        // Otherwise, each contribution line whose quantity differs from the
                        // article line is reported separately.
                        var righeDocumentoRAEE = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(righeDocumento => righeDocumento.RigaCollegata == riga.IdRiga && righeDocumento.IsContributoRAEE);
                        if (righeDocumentoRAEE.Count() == 0)
                        {
                            messageList.Add(new MessageItem("L' articolo {0} alla riga {1} che è soggetto al RAEE non ha i relativi contributi esplosi", -1, MessageType.Info, riga.Articolo, riga.NumeroRiga.ToString()));
                        }
                        else
                        {
                            foreach (RigaDocumentoOperativo rd in righeDocumentoRAEE)
                            {
                                if (riga.Quantita != rd.Quantita)
                                {
                                    messageList.Add(new MessageItem("L' articolo {0} alla riga {1} ha il contributo RAEE esploso alla riga {2} con la quantità diversa dalla quantità articolo", -1, MessageType.Info, riga.Articolo, riga.NumeroRiga.ToString(), rd.NumeroRiga.ToString()));
                                }
                            }
                        }
                    }
                }

            }

            

            // Receives the same filtered lines, so gift and note lines are excluded here too.
            this.CheckCongruenzaDettagliQuantitaNonFatturata(righe, messageList);

            var righePerConto = Entity.GetRigheDocumento<RigaDocumentoOperativo>()
                .Where(a => !string.IsNullOrEmpty(a.ContoContabile))
                .GroupBy(a => a.ContoContabile)
                .Select(b => new RigaDocumentoOperativo
                {
                    Articolo = b.First().Articolo,
                    ContoContabile = b.First().ContoContabile,
                    NumeroRiga = b.First().NumeroRiga
                })
                .ToList();

            foreach (RigaDocumentoOperativo rd in righePerConto)
            {
                PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, rd.ContoContabile);
                // An account with no currency never conflicts. Otherwise its currency must equal
                // the document's Divisa.
                if (!string.IsNullOrEmpty(pianoDeiConti.CodDivisa) && pianoDeiConti.CodDivisa != Entity.Divisa)
                {
                    messageList.Add(new MessageItem("La riga {0} ha una divisa diversa rispetto a quella indicata nel piano dei conti", -1, MessageType.Warning, rd.NumeroRiga.ToString()));
                }
            }

            // Requires both the economic budget license and the entity's own permission to check
            // budgets.
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.BudgetEconomico) && Entity.CanCheckBudgetEconomici())
            {
                var bdgEconomicoParams = AlbeTorCommon.GetParametriBDGEconomico(this.AlbeTor);

                var budgetEconomicoSql = CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");
                // The blocking-for-orders flag from the budget parameters is passed through; how
                // severe the resulting messages are depends on the data layer.
                budgetEconomicoSql.CheckRettificheBDGEconomico(Entity.RettificheBDGEconomico, messageList, bdgEconomicoParams.ControlloBDGEconomicoBloccanteOrdini);
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                // Joins movement details to document lines by document and line identifiers. On a
                // new document all details are considered; on a modified one, only details of
                // added or modified lines. Details whose quality state is Idoneo or DaVerificare
                // are skipped.
                foreach (var r in Entity.DettagliMovimentazione.Cast<RigaDettaglioMovimentazioneBase>().Join(Entity.GetRigheDocumento<RigaDocumentoOperativo>(), righeDettaglio => righeDettaglio.IdDocumento + '\0' + righeDettaglio.IdRiga, righeDocumento => righeDocumento.IdDocumento + '\0' + righeDocumento.IdRiga, (righeDettaglio, righeDocumento) => new { righeDettaglio, righeDocumento }).Where(a => (Entity.EntityState == CardEntityState.Added || (Entity.EntityState == CardEntityState.Modified && (a.righeDocumento.State == EntityState.Added || a.righeDocumento.State == EntityState.Modified))) && a.righeDettaglio.StatoQualita != StatoQualita.Idoneo && a.righeDettaglio.StatoQualita != StatoQualita.DaVerificare).Select(a => a.righeDettaglio))
                {
                    // A lot takes precedence over a serial number. A detail with neither IdLotto
                    // nor IdMatricola set produces no message.
                    if(r.IdLotto != 0)
                    {
                        messageList.Add(new MessageItem("Impossibile movimentare il lotto " + r.Lotto + " perchè " + this.DecodificaStatoQualita(r.StatoQualita), -1, MessageType.Warning));
                    }
                    else if(r.IdMatricola != 0)
                    {
                        messageList.Add(new MessageItem("Impossibile movimentare la matricola " + r.Matricola + " perchè " + this.DecodificaStatoQualita(r.StatoQualita), -1, MessageType.Warning));
                    }
                }
            }
        }
    }
}
