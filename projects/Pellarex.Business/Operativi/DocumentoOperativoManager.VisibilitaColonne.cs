/*
 * Keeps the analytic movement rows linked to document rows in step with those rows, switches grid
 * columns and analytic controls on or off from licenses and document settings, and builds the
 * trailing expense rows of a global margin registration. The analytic methods find their movement
 * rows by matching LinkIdRiga to the document row's IdRiga, and leave movements flagged
 * MovimentoManuale untouched. The column methods act on RigheDocumento.HiddenColumns, so a column
 * is shown by removing its name from that list and hidden by adding it. AggiuntaSpeseDiCoda
 * appends to a list the caller passes in and advances the caller's row counter through a ref
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Pellarex.EstroAF;
using Pellarex.Common;
using System.Data.SqlTypes;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using Pellarex.CRM;
using Pellarex.Magazzino;
using Pellarex.Acquisti;
using Pellarex.Contabilita;
using Pellarex.Listini;
using Pellarex.Tabelle;
using Pellarex.Scadenziario;
using Pellarex.Qualita;
using System.Xml.Serialization;
using System.Reflection.Emit;
using Pellarex.Vendite;
using Pellarex.Analitica;
using System.Xml.Linq;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        #region override

        #endregion

        #region Metodi per determinazione sconto per escalation

        #endregion

        #region AzServerReturnValue
        #endregion

        #region Metodi pubblici statici

        #endregion

        #region Proprietà pubbliche e campi privati
        #endregion

        #region Ambiente di Memorizzazione: DB oppure XML

        #endregion

        #region Metodi Privati
        /// <summary>
        /// Overwrites the amount of one linked analytic row with ImponibileVB + IndetraibileVB +
        /// IndetraibileCostoVB of the document row. The sign the row already had is kept.
        /// </summary>
        private void AggiornaRigaMovimentoCom(RigaDocumentoOperativo rigaDocumentoOperativo,
                                                       MovimentoAnaliticoCom movimentoAnaliticoCom,
                                                       RigaMovimentoAnaliticoComCollegatoEntity rigaMovimento)
        {
            // Only the field matching the movement's TipoRipartizione is written. Any type other
            // than Costo goes to RicavoVB, and the other field keeps its value.
            if (movimentoAnaliticoCom.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
            {
                // A negative current value marks the row as negative, so the new total is negated.
                // For example, CostoVB = -50 with parts 100 + 20 + 0 becomes -120. A current value
                // of zero counts as non-negative and gives +120.
                if (rigaMovimento.CostoVB < decimal.Zero)
                {
                    rigaMovimento.CostoVB = (rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB) * -1;
                }
                else
                {
                    rigaMovimento.CostoVB = rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB;
                }
            }
            else
            {
                if (rigaMovimento.RicavoVB < decimal.Zero)
                {
                    rigaMovimento.RicavoVB = (rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB) * -1;
                }
                else
                {
                    rigaMovimento.RicavoVB = rigaDocumentoOperativo.ImponibileVB + rigaDocumentoOperativo.IndetraibileVB + rigaDocumentoOperativo.IndetraibileCostoVB;
                }
            }
        }
        /// <summary>
        /// Copies Commessa, Sottocommessa and ContoAnaliticoCOM from the document row onto every
        /// commessa movement row linked to it. Amounts are not changed here.
        /// </summary>
        private void AggiornaDatiAnalitica(RigaDocumentoOperativo rigaDocumentoOperativo)
        {
            // Nothing happens when the document has no commessa movement or when no movement row
            // carries this row's IdRiga.
            if (this.Entity.GetMovimentoAnaliticoCom() != null && this.Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga) > 0)
            {
                MovimentoAnaliticoCom movimentoAnaliticio = this.Entity.GetMovimentoAnaliticoCom();

                // Rows of a manual movement keep their own commessa data.
                if (!movimentoAnaliticio.Testa.MovimentoManuale)
                {
                    // Several movement rows may share one LinkIdRiga, and each of them gets the
                    // same values.
                    foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in movimentoAnaliticio.Righe.Where(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga))
                    {
                        riga.CodCommessa = rigaDocumentoOperativo.Commessa;
                        riga.CodSottoCommessa = rigaDocumentoOperativo.Sottocommessa;
                        riga.ContoAnalitico = rigaDocumentoOperativo.ContoAnaliticoCOM;
                    }
                }
            }
        }

        /// <summary>
        /// Does the same as AggiornaDatiAnalitica for the cost-centre movement. It also sets each
        /// linked row's DataCompetenza from the first date in a chain that is not a null date.
        /// </summary>
        protected void AggiornaDatiAnaliticacdcDettagli(RigaDocumentoOperativo rigaDocumentoOperativo)
        {

            // The cost-centre movement is fetched from the entity a second time here. An absent
            // movement, or one with no rows for this IdRiga, leaves everything unchanged.
            if (this.Entity.GetMovimentoAnaliticoCdc() != null && this.Entity.GetMovimentoAnaliticoCdc().Righe.Count(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga) > 0)
            {
                MovimentoAnaliticoCdc movimentoAnaliticio = this.Entity.GetMovimentoAnaliticoCdc();

                // Rows of a manual movement keep their own centre, account and competence date.
                if (!movimentoAnaliticio.Testa.MovimentoManuale)
                {
                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in movimentoAnaliticio.Righe.Where(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga))
                    {
                        riga.CodiceCDC = rigaDocumentoOperativo.CentroDiCosto;
                        riga.CodSottoCdc = rigaDocumentoOperativo.Sottocentro;
                        riga.ContoAnalitico = rigaDocumentoOperativo.ContoAnaliticoCDC;

                        //Valorizzazione data competenza delle righe dei movimenti analitici cdc
                        if (!DBHelper.IsNullDate(rigaDocumentoOperativo.DataPresConsegnaConfermata))
                        {
                            riga.DataCompetenza = rigaDocumentoOperativo.DataPresConsegnaConfermata;
                        }
                        else if (!DBHelper.IsNullDate(rigaDocumentoOperativo.DataPresConsegnaRichiesta))
                        {
                            riga.DataCompetenza = rigaDocumentoOperativo.DataPresConsegnaRichiesta;
                        }
                        else if (!DBHelper.IsNullDate(this.Entity.DataCompetenza))
                        {
                            riga.DataCompetenza = this.Entity.DataCompetenza;
                        }
                        else
                        {
                            riga.DataCompetenza = this.Entity.DataRegistrazione;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the result of a bill-of-materials explosion onto a document row. Rows with an
        /// empty or whitespace Articolo are left untouched.
        /// </summary>
        protected virtual void ImpostaCampiDistintaBase(EsplosioneDistintaBaseResult result, RigaDocumentoOperativo riga)
        {

            if (!string.IsNullOrWhiteSpace(riga.Articolo))
            {
                // A zero ValoreProdottoFinito keeps the unit value already on the row rather than
                // clearing it.
                if (result.ValoreProdottoFinito != decimal.Zero)
                {
                    riga.ValoreUnitario = result.ValoreProdottoFinito;
                }

                // The revision id is copied whenever the row has an article, even when the value
                // was not changed.
                riga.IdRevisioneSemilavorato = result.IdRevisione;
            }
        }

        /// <summary>
        /// Sets the read-only state of the header analytic fields. Without the Analitica license
        /// the controls keep whatever state they had.
        /// </summary>
        protected void AbilitaControlliAnaliticaDopoImportazione()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // The commessa field can be edited only when the document generates a commessa
                // movement, and its sub-field only once a commessa is filled in. The cost-centre
                // pair follows the same pattern driven by DettagliCdc.
                Commessa.IsReadOnly = !Entity.GeneraMovimentoCommessa;
                Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

                CentroDiCosto.IsReadOnly = !Entity.DettagliCdc;
                SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
            }
        }

        /// <summary>
        /// The CentroDiCosto and ContoAnaliticoCDC columns are shown only when cost-centre details
        /// are on and a commessa causale code is set. In every other case under the license they
        /// are hidden. Without the Analitica license the list is not touched.
        /// </summary>
        protected void ImpostaVisibilitaColonneCDC()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (Entity.DettagliCdc)
                {
                    if (string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa))
                    {
                        // The Contains checks keep each name in HiddenColumns at most once,
                        // however often this method runs.
                        if (!RigheDocumento.HiddenColumns.Contains("CentroDiCosto"))
                        {
                            RigheDocumento.HiddenColumns.Add("CentroDiCosto");
                        }
                        if (!RigheDocumento.HiddenColumns.Contains("ContoAnaliticoCDC"))
                        {
                            RigheDocumento.HiddenColumns.Add("ContoAnaliticoCDC");
                        }
                    }
                    else
                    {
                        if (RigheDocumento.HiddenColumns.Contains("CentroDiCosto"))
                        {
                            RigheDocumento.HiddenColumns.Remove("CentroDiCosto");
                        }
                        if (RigheDocumento.HiddenColumns.Contains("ContoAnaliticoCDC"))
                        {
                            RigheDocumento.HiddenColumns.Remove("ContoAnaliticoCDC");
                        }
                    }
                }
                else
                {
                    if (!RigheDocumento.HiddenColumns.Contains("CentroDiCosto"))
                    {
                        RigheDocumento.HiddenColumns.Add("CentroDiCosto");
                    }
                    if (!RigheDocumento.HiddenColumns.Contains("ContoAnaliticoCDC"))
                    {
                        RigheDocumento.HiddenColumns.Add("ContoAnaliticoCDC");
                    }
                }
            }
        }

        /// <summary>
        /// The Action_CMPeriodoCompetenza column is shown only when the Cantieri license is active,
        /// the document is neither DDT nor NCCommercialiDdt, and at least one row has
        /// GeneraRateiRisconti set. Every other path adds it to the hidden list.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneRateiRisconti()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Cantieri) && Entity.TipoDocumento != TipologiaDocumento.DDT && Entity.TipoDocumento != TipologiaDocumento.NCCommercialiDdt)
            {
                // An empty row list skips the check below and falls through to hiding the column.
                if (Entity.GetRigheDocumento().Count > 0)
                {
                    if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.GeneraRateiRisconti).Count() > 0)
                    {
                        RigheDocumento.HiddenColumns.Remove("Action_CMPeriodoCompetenza");
                        // The early return stops the Add below from hiding the column again right
                        // after it was shown.
                        return;
                    }
                }
                RigheDocumento.HiddenColumns.Add("Action_CMPeriodoCompetenza");
            }
            else
            {
                RigheDocumento.HiddenColumns.Add("Action_CMPeriodoCompetenza");
            }
        }

        /// <summary>
        /// Sets the commessa-related columns of the grid when the Analitica license is active.
        /// UnitaBusiness and LineaProdotto follow the company analytic parameters. Commessa,
        /// ContoAnaliticoCOM and CausaleAnalitica follow whether the document has a commessa
        /// causale code.
        /// </summary>
        protected void ImpostaVisibilitaColonneCommessa()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // UnitaBusiness is looked at only while it is not already hidden. Once it has been
                // added to the list, later calls leave both the list entry and the column's
                // IsVisible as they are.
                if (!RigheDocumento.HiddenColumns.Contains("UnitaBusiness"))
                {
                    if (!Entity.Impostazioni.ParametriAziendaAnaliticaEDI.GestisciUnitaBusiness)
                    {
                        RigheDocumento.HiddenColumns.Add("UnitaBusiness");
                    }
                    // IsVisible is set to the parameter value itself. When the feature is off, the
                    // column is both listed as hidden and flagged invisible.
                    RigheDocumento_UnitaBusiness.IsVisible =Entity.Impostazioni.ParametriAziendaAnaliticaEDI.GestisciUnitaBusiness ? true :false ;
                }
                // LineaProdotto follows the same rule as UnitaBusiness, driven by
                // GestisciLineaProdotto.
                if (!RigheDocumento.HiddenColumns.Contains("LineaProdotto"))
                {
                    if (!Entity.Impostazioni.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto)
                    {
                        RigheDocumento.HiddenColumns.Add("LineaProdotto");
                    }
                    RigheDocumento_LineaProdotto.IsVisible = Entity.Impostazioni.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto ? true : false;
                }
                // Without a commessa causale code, the three commessa columns are added to the
                // hidden list, each only if it is not already there.
                if (string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa))
                {
                    if (!RigheDocumento.HiddenColumns.Contains("Commessa"))
                    {
                        RigheDocumento.HiddenColumns.Add("Commessa");
                    }
                    if (!RigheDocumento.HiddenColumns.Contains("ContoAnaliticoCOM"))
                    {
                        RigheDocumento.HiddenColumns.Add("ContoAnaliticoCOM");
                    }
                    if (!RigheDocumento.HiddenColumns.Contains("CausaleAnalitica"))
                    {
                        RigheDocumento.HiddenColumns.Add("CausaleAnalitica");
                    }
                }
                else
                {
                    
                        // With a causale code, the three names are removed straight away with no
                        // Contains check.
                        RigheDocumento.HiddenColumns.Remove("CausaleAnalitica");
                    
                        RigheDocumento.HiddenColumns.Remove("Commessa");
                    
                        RigheDocumento.HiddenColumns.Remove("ContoAnaliticoCOM");
                    
                }
            }
        }

        /// <summary>
        /// Appends one row for each of five tail expenses (shipping, sundry, collection, packing,
        /// accessory) when that expense has an IVA code configured and a non-zero amount. Each
        /// added row takes the current idRiga as its NumeroRiga and then increments it. For
        /// example, idRiga = 7 with only shipping and packing present gives rows 7 and 8, and the
        /// caller gets idRiga = 9 back. The passed list is modified and also returned.
        /// </summary>
        protected List<RigaRegistrazioneMargineGlobale> AggiuntaSpeseDiCoda(ref int idRiga, List<RigaRegistrazioneMargineGlobale> lista)
        {
            // The exchange data is read once and its document currency computes the tax on every
            // expense row below.
            Cambio cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);

            // The zero test uses SpeseSpedizione, while the total uses SpeseSpedizioneVB. The
            // other four blocks follow the same pairing.
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpedizione) && Entity.CodaDocumento.SpeseSpedizione != decimal.Zero)
            {
                // The rate is looked up from the configured code for each expense, because each
                // expense can have its own IVA code.
                decimal aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, Entity.Impostazioni.AliquotaIvaSpedizione).Aliquota;

                RigaRegistrazioneMargineGlobale rigaSpeseSpedizione = new RigaRegistrazioneMargineGlobale();
                rigaSpeseSpedizione.Descrizione = "Spese di spedizione";
                rigaSpeseSpedizione.NumeroRiga = idRiga;
                // The row total is gross: the VB amount plus the tax that CalcolaImposta gives for
                // it at the looked-up rate. For example, 100 at a rate of 22 gives 122, assuming
                // CalcolaImposta returns 22 for that input.
                rigaSpeseSpedizione.TotaleVB = Entity.CodaDocumento.SpeseSpedizioneVB + cambio.ValutaDocumento.CalcolaImposta(Entity.CodaDocumento.SpeseSpedizioneVB, aliquotaIva);
                rigaSpeseSpedizione.Qta = 1;
                // The IVA code is written on the row only for the sales register. On other
                // registers the row carries the gross total with no code.
                if (Entity.TipoRegistro == TipoRegistro.Vendite)
                {
                    rigaSpeseSpedizione.CodiceIva = Entity.Impostazioni.AliquotaIvaSpedizione;
                }

                // The counter is advanced only when a row is actually added, so the numbers stay
                // consecutive with no gaps for skipped expenses.
                idRiga++;
                lista.Add(rigaSpeseSpedizione);
            }
            // Sundry expenses use AliquotaIvaSpeseVarie and are numbered right after shipping when
            // shipping was added.
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseVarie) && Entity.CodaDocumento.SpeseVarie != decimal.Zero)
            {
                decimal aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, Entity.Impostazioni.AliquotaIvaSpeseVarie).Aliquota;

                RigaRegistrazioneMargineGlobale rigaSpeseVarie = new RigaRegistrazioneMargineGlobale();
                rigaSpeseVarie.Descrizione = "Spese varie";
                rigaSpeseVarie.NumeroRiga = idRiga;
                rigaSpeseVarie.TotaleVB = Entity.CodaDocumento.SpeseVarieVB + cambio.ValutaDocumento.CalcolaImposta(Entity.CodaDocumento.SpeseVarieVB, aliquotaIva);
                rigaSpeseVarie.Qta = 1;
                if (Entity.TipoRegistro == TipoRegistro.Vendite)
                {
                    rigaSpeseVarie.CodiceIva = Entity.Impostazioni.AliquotaIvaSpeseVarie;
                }

                idRiga++;
                lista.Add(rigaSpeseVarie);
            }
            // Collection expenses follow the same rule, with rate and code taken from
            // AliquotaIvaSpeseIncasso.
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseIncasso) && Entity.CodaDocumento.SpeseIncasso != decimal.Zero)
            {
                decimal aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, Entity.Impostazioni.AliquotaIvaSpeseIncasso).Aliquota;
                RigaRegistrazioneMargineGlobale rigaSpeseIncasso = new RigaRegistrazioneMargineGlobale();
                rigaSpeseIncasso.Descrizione = "Spese d'incasso";
                rigaSpeseIncasso.NumeroRiga = idRiga;
                rigaSpeseIncasso.TotaleVB = Entity.CodaDocumento.SpeseIncassoVB + cambio.ValutaDocumento.CalcolaImposta(Entity.CodaDocumento.SpeseIncassoVB, aliquotaIva);
                rigaSpeseIncasso.Qta = 1;
                if (Entity.TipoRegistro == TipoRegistro.Vendite)
                {
                    rigaSpeseIncasso.CodiceIva = Entity.Impostazioni.AliquotaIvaSpeseIncasso;
                }
                idRiga++;
                lista.Add(rigaSpeseIncasso);
            }
            // Packing expenses follow the same rule, with AliquotaIvaSpeseImballo.
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseImballo) && Entity.CodaDocumento.SpeseImballo != decimal.Zero)
            {
                decimal aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, Entity.Impostazioni.AliquotaIvaSpeseImballo).Aliquota;

                RigaRegistrazioneMargineGlobale rigaSpeseImballo = new RigaRegistrazioneMargineGlobale();
                rigaSpeseImballo.Descrizione = "Spese d'imballo";
                rigaSpeseImballo.NumeroRiga = idRiga;
                rigaSpeseImballo.TotaleVB = Entity.CodaDocumento.SpeseImballoVB + cambio.ValutaDocumento.CalcolaImposta(Entity.CodaDocumento.SpeseImballoVB, aliquotaIva);
                rigaSpeseImballo.Qta = 1;
                if (Entity.TipoRegistro == TipoRegistro.Vendite)
                {
                    rigaSpeseImballo.CodiceIva = Entity.Impostazioni.AliquotaIvaSpeseImballo;
                }

                idRiga++;
                lista.Add(rigaSpeseImballo);
            }
            // Accessory expenses are the last block, so when present their row always gets the
            // highest number.
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseAccessorie) && Entity.CodaDocumento.SpeseAccessorie != decimal.Zero)
            {
                decimal aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, Entity.Impostazioni.AliquotaIvaSpeseAccessorie).Aliquota;

                RigaRegistrazioneMargineGlobale rigaSpeseAccessorie = new RigaRegistrazioneMargineGlobale();
                rigaSpeseAccessorie.Descrizione = "Spese accessorie";
                rigaSpeseAccessorie.NumeroRiga = idRiga;
                rigaSpeseAccessorie.TotaleVB = Entity.CodaDocumento.SpeseAccessorieVB + cambio.ValutaDocumento.CalcolaImposta(Entity.CodaDocumento.SpeseAccessorieVB, aliquotaIva);
                rigaSpeseAccessorie.Qta = 1;
                if (Entity.TipoRegistro == TipoRegistro.Vendite)
                {
                    rigaSpeseAccessorie.CodiceIva = Entity.Impostazioni.AliquotaIvaSpeseAccessorie;
                }
                idRiga++;
                lista.Add(rigaSpeseAccessorie);
            }
            // The returned list is the same instance that was passed in. If no expense qualifies,
            // it comes back unchanged and idRiga is not moved.
            return lista;
        }

        #endregion
    }
}
