/*
 * Fills a prima nota document from a PrimaNotaFatturazioneElettronicaEDI object and checks that
 * its date and number are filled in. SetPrimaNotaFatturazioneElettronicaEDI copies the header
 * fields first. It then inserts the VAT rows, recalculates the totals and builds the accounting
 * rows: the customer/supplier row, the VAT rows, the indetraibile Giroconto row and one
 * contropartita row per distinct account. The VAT rows must exist before the totals and before the
 * contropartita amounts, because both read RigheIva. Problems met on the way are added to
 * edi.MessaggiAvviso instead of stopping the import.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using System.Linq;
using System.Collections.Generic;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PrimaNotaDocumentoDefEntity : PrimaNotaDocumentoEntity
    {
        /// <summary>
        /// Runs the base checks first, then appends an error message for each empty field. Each
        /// message has code -1 and is keyed on the property name. Nothing is thrown, so the caller
        /// reads the list to decide.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (Pellarex.EstroAF.DBHelper.IsNullDate(this.DataDocumento))
                messageList.Add(new MessageItem("Compilare la data documento", -1, "DataDocumento"));
            if (string.IsNullOrEmpty(this.NumeroDocumento))
                messageList.Add(new MessageItem("Compilare il numero documento", -1, "NumeroDocumento"));
        }

        /// <summary>
        /// The order of steps matters here. CalcolaTotali at the first call needs the VAT rows from
        /// InserisciRigheIva. GestisciRigaIndetraibile reads TotaleIvaIndetraibileVB, which that
        /// call produced. The totals are recalculated once the contropartita rows have been added.
        /// </summary>
        public void SetPrimaNotaFatturazioneElettronicaEDI(PrimaNotaFatturazioneElettronicaEDI edi)
        {
            CausaleContabile = edi.CausaleContabile;
            SetCausale(edi.CausaleEDI, true);
            AssegnaInformazioniNumerazione(edi.NumerazioneDocumento, true);
            // An error-type block message leaves IdAnagrafica and the counterpart unset, though
            // the message is still recorded. A message of any other type is recorded and the
            // counterpart is applied anyway.
            if (!AnagraficaBloccata(edi.ContropartePrimaNota.MessaggioBlocco, edi.MessaggiAvviso))
            {
                IdAnagrafica = edi.IdAnagrafica;
                SetControparte(edi.ContropartePrimaNota, true);
            }
            Proprieta = edi.CodProprieta;
            DataDocumento = edi.DataDocumento;
            DataRegistrazione = edi.DataRegistrazione;
            // The accounting competence date follows the document date or the registration date,
            // depending on a setting.
            if (Impostazioni.DataCompetenzaDaDataDocumento)
                DataCompetenzaContabile = edi.DataDocumento;
            else
                DataCompetenzaContabile = edi.DataRegistrazione;
            ScadenzeManuali = edi.ScadenzeManuali;
            ScadenzeApertura = edi.ScadenzeApertura;
            TipoDocumentoPA = edi.TipoDocumento;

            // The purchases sezionale from the EDI properties is used only when the counterpart
            // has none and the property value is not blank.
            if (string.IsNullOrWhiteSpace(edi.ContropartePrimaNota.SezionaleIva) && !string.IsNullOrWhiteSpace(edi.ProprietaPrimaNotaEDI.SezionaleIvaAcquistiDefinitivo))
                SezionaleIva = edi.ProprietaPrimaNotaEDI.SezionaleIvaAcquistiDefinitivo;

            GestisciSezionaleIva(edi.SezionaleIva);
            CondizionePagamento = edi.CodPagamento;
            // A number longer than 20 characters, say 21, is not assigned and only produces an
            // error-type message in MessaggiAvviso. NumeroDocumento then keeps its previous value,
            // and OnIsValid flags it if that value is empty.
            if(edi.XmlFatturazioneElettronica.NumeroDocumento.Length > 20)
                edi.MessaggiAvviso.Add(new MessageItem("Il numero documento supera il numero di caratteri ammessi e non verrà compilato", -1, MessageType.Error));
            else
                NumeroDocumento = edi.XmlFatturazioneElettronica.NumeroDocumento;
            CodiceCIG = edi.XmlFatturazioneElettronica.CodiceCIG;
            CodiceCUP = edi.XmlFatturazioneElettronica.CodiceCUP;
            ReverseCharge = edi.ReverseCharge;
            // The VAT rows come from edi.RigaIvaResultList, and the totals computed next depend on
            // them.
            InserisciRigheIva(edi);
            CalcolaTotali();
            GestisciRigaCliFor();

            // This applies with a supplier row and a payment condition, or with manual due
            // dates. The supplier row, which GestisciRigaCliFor has just ensured, gets IdScadenza
            // 0 if any row has zero debit and zero credit, otherwise -1.
            if ((RigheContabili.Where(r => r.TipoRiga == TipoRigaPrimaNota.CliFor).FirstOrDefault() != null && !string.IsNullOrWhiteSpace(CondizionePagamento)) || ScadenzeManuali)
            {
                if (RigheContabili.Where(r => r.ImportoDare == 0 && r.ImportoAvere == 0).FirstOrDefault() != null)
                    RigheContabili.Where(r => r.TipoRiga == TipoRigaPrimaNota.CliFor).FirstOrDefault().IdScadenza = 0;
                else
                    RigheContabili.Where(r => r.TipoRiga == TipoRigaPrimaNota.CliFor).FirstOrDefault().IdScadenza = -1;
            }
            // Only the first contropartita row already in the list, if any, receives
            // RigaFornitoreResult. The rows built by the loop below are not yet present at this
            // point.
            if (RigheContabili.Where(r => r.TipoRiga == TipoRigaPrimaNota.Contropartita).FirstOrDefault() != null)
                RigheContabili.Where(r => r.TipoRiga == TipoRigaPrimaNota.Contropartita).FirstOrDefault().SetRigaContabileResult(edi.RigaFornitoreResult);
            
            // The second call, with true, is made only for reverse charge or intracomunitario
            // documents.
            GestisciRigaIva(false, IsPrimaNotaSplitPayment());
            if (ReverseCharge || Intracomunitario)
                GestisciRigaIva(true, IsSoggettoSplitPayment);
            // The amount passed in is the VB total computed by CalcolaTotali above.
            GestisciRigaIndetraibile(TotaleIvaIndetraibileVB);

            // Each Giroconto row takes the IVA result with the same account code. When no result
            // matches, FirstOrDefault passes null.
            foreach (var rigaIva in RigheContabili.Where(r => r.TipoRiga == TipoRigaPrimaNota.Giroconto))
            {
                rigaIva.SetRigaContabileResult(edi.RigheContabiliIvaResult.FirstOrDefault(a => a.CodiceConto == rigaIva.CodiceConto));
            }

            // Grouping leaves one entry per distinct account in order of first appearance. For
            // example, lines on accounts A, B, A give [A, B].
            var listContropartite = edi.ContropartiteList.GroupBy(a => new { a.CodConto }).Select(b => new Pellarex.Common.TELContropartitaEntity()
            {
                CodConto = b.First().CodConto
            }).ToList();
            decimal totale;
            // For a simplified invoice the target total is the taxable VB amount of the VAT rows.
            // Otherwise it is the sum of every EDI contropartita amount.
            if (Common.UtilityGestionale.IsFatturaElettronicaSemplificata(TipoDocumentoPA))
                totale = RigheIva.Sum(a => a.ImponibileVB);
            else
                totale = edi.ContropartiteList.Sum(a => a.Importo);

            decimal sumControParte = 0;
            for (int i = 0; i < listContropartite.Count; i++)
            {
                var contro = edi.XmlFatturazioneElettronica.RigheContropartita[i];
                var riga = RigheContabili.CreateRow();
                riga.CodiceConto = listContropartite[i].CodConto;
                // The analytic result is matched by account code and may be null.
                var rigaAnalitica = edi.RigaContabileResultList.Where(a => a.CodiceConto == riga.CodiceConto).FirstOrDefault();

                riga.IdAnagrafica = 0;
                riga.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                riga.TipoRiga = TipoRigaPrimaNota.Contropartita;
                // The amount adds up every EDI line on this account. For example, A 100, B 50 and
                // A 30 give 130 for A.
                var importoRiga = edi.ContropartiteList.Where(a => a.CodConto == riga.CodiceConto).Sum(a => a.Importo);
                // With a single account, the indetraibile and IVA a costo amounts of all VAT rows
                // are added to its amount.
                if (listContropartite.Count() == 1) //si calcola la prima ed unica controparte
                    importoRiga += RigheIva.Sum(c => c.Indetraibile) + RigheIva.Sum(c => c.IvaACosto);
                // When there is more than one account, the last one gets the target total minus
                // the rounded amounts already assigned, so rounding differences end up on that
                // row. For example, a total of 180 with 130 already assigned gives 50. A positive
                // VAT sign puts the amount in Dare, otherwise in Avere.
                if (i == listContropartite.Count - 1 && listContropartite.Count() > 1)
                {
                    if (CausaleEDI.SegnoIVA == Pellarex.Enum.Segno.Positivo)
                    {
                        riga.ImportoDare = CambioEDI.ValutaDocumento.Arrotonda(totale - sumControParte);
                        riga.ImportoDareVB = CambioEDI.ValutaDocumento.Arrotonda(totale - sumControParte);
                    }
                    else
                    {
                        riga.ImportoAvere = CambioEDI.ValutaDocumento.Arrotonda(totale - sumControParte);
                        riga.ImportoAvereVB = CambioEDI.ValutaDocumento.Arrotonda(totale - sumControParte);
                    }
                }
                else
                        if (CausaleEDI.SegnoIVA == Pellarex.Enum.Segno.Positivo)
                {
                    riga.ImportoDare = CambioEDI.ValutaDocumento.Arrotonda(importoRiga);
                    riga.ImportoDareVB = CambioEDI.ValutaDocumento.Arrotonda(importoRiga);
                    if (!string.IsNullOrEmpty(Impostazioni.CodContoIndetraibile))
                    {
                        riga.ImportoDare -= TotaleIvaIndetraibile;
                        riga.ImportoDareVB -= TotaleIvaIndetraibileVB;
                    }
                }
                else
                {
                    riga.ImportoAvere = CambioEDI.ValutaDocumento.Arrotonda(importoRiga);
                    riga.ImportoAvereVB = CambioEDI.ValutaDocumento.Arrotonda(importoRiga);
                }

                // The running sum adds the rounded amount before any indetraibile subtraction, and
                // the last row's remainder is computed from it.
                sumControParte += CambioEDI.ValutaDocumento.Arrotonda(importoRiga);
                RigheContabili.Add(riga);
                riga.SetRigaContabileResult(rigaAnalitica);
            }
            // Recalculates the totals so that they include the contropartita rows just added.
            CalcolaTotali();
            CodCausaleCommessa = edi.CodCausaleAnalitica;
            SetCausaleAnalitica(edi.CausaleAnaliticaEDI);
            AllegatoPresenteFattEl = edi.AllegatoPresente;
            IdFileFattEl = edi.IdFile;
            NomeFileAllegato = edi.NomeFileAllegato;
            NomeFileXmlAcquisti = edi.NomeFileXml;
            Estensione = edi.Estensione;
            // Only contropartite that carry an article are kept.
            ArticoloPerContropartite = edi.ContropartiteList.Where(a => !string.IsNullOrWhiteSpace(a.Articolo)).ToList();
            RigheNatura = edi.NatureList;
            TotaleDocumentoXml = edi.XmlFatturazioneElettronica.ImportoTotaleDocumento;
            RighePagamentoXml = edi.XmlFatturazioneElettronica.RighePagamento;
        }

        /// <summary>
        /// Genera la riga a debito o credito per l'iva indetraibile
        /// </summary>
        /// <param name="ivaIndetraibile"></param>
        private void GestisciRigaIndetraibile(decimal ivaIndetraibile)
        {
            // With an indetraibile account configured, the Giroconto row on that account is
            // created or reused while some VAT row has a non-zero indetraibile, and removed when
            // none has. Without a configured account, a Giroconto row whose code equals that empty
            // setting is removed if found.
            if (!string.IsNullOrEmpty(Impostazioni.CodContoIndetraibile))
            {
                // se trovo un indetraibile valorizzato inserisco la riga contabile
                if (RigheIva.Any(a => a.Indetraibile != 0))
                {
                    // The existing row on the configured account is reused, so repeated calls
                    // update one row instead of adding another.
                    PrimaNotaRigaContabileBase rigaIndetraibile = this.GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.Giroconto && a.CodiceConto == Impostazioni.CodContoIndetraibile);
                    if (rigaIndetraibile == null)
                    {
                        rigaIndetraibile = (PrimaNotaRigaContabileBase)RigheContabiliExt.CreateRow(this.GetRigheContabili<PrimaNotaRigaDocumento>());
                        RigheContabiliExt.Add(this.GetRigheContabili<PrimaNotaRigaDocumento>(), rigaIndetraibile);
                    }
                    rigaIndetraibile.IdPrimaNota = IdPrimaNota;
                    rigaIndetraibile.TipoRiga = TipoRigaPrimaNota.Giroconto;
                    rigaIndetraibile.IdAnagrafica = 0;
                    rigaIndetraibile.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                    rigaIndetraibile.CodiceDivisa = Divisa;
                    rigaIndetraibile.Fixing = Fixing;
                    rigaIndetraibile.Partita = "Da Assegnare";
                    // Only a newly created row has no account yet; a reused row already carries
                    // the configured code.
                    if (string.IsNullOrWhiteSpace(rigaIndetraibile.CodiceConto))
                    {
                        rigaIndetraibile.CodiceConto = Impostazioni.CodContoIndetraibile;
                        rigaIndetraibile.InfoContoPk = Impostazioni.CodContoIndetraibile;
                    }
                    // The amounts are cleared first, so registro types other than those in the
                    // switch leave a row with zero amounts.
                    rigaIndetraibile.ImportoDare = 0;
                    rigaIndetraibile.ImportoDareVB = 0;
                    rigaIndetraibile.ImportoAvere = 0;
                    rigaIndetraibile.ImportoAvereVB = 0;
                    // For Acquisti, a negative VAT sign puts the amount in Avere and any other
                    // sign puts it in Dare. Vendite and Corrispettivi do the opposite.
                    switch (this.TipoRegistro)
                    {
                        case TipoRegistro.Acquisti:
                            if (CausaleEDI.SegnoIVA == Segno.Negativo)
                            {
                                rigaIndetraibile.ImportoDare = 0;
                                rigaIndetraibile.ImportoDareVB = 0;
                                rigaIndetraibile.ImportoAvere = ivaIndetraibile;
                                rigaIndetraibile.ImportoAvereVB = ivaIndetraibile;
                            }
                            else
                            {
                                rigaIndetraibile.ImportoDare = ivaIndetraibile;
                                rigaIndetraibile.ImportoDareVB = ivaIndetraibile;
                                rigaIndetraibile.ImportoAvere = 0;
                                rigaIndetraibile.ImportoAvereVB = 0;
                            }
                            break;
                        case TipoRegistro.Vendite:
                        case TipoRegistro.Corrispettivi:
                            if (CausaleEDI.SegnoIVA == Segno.Negativo)
                            {
                                rigaIndetraibile.ImportoDare = ivaIndetraibile;
                                rigaIndetraibile.ImportoDareVB = ivaIndetraibile;
                                rigaIndetraibile.ImportoAvere = 0;
                                rigaIndetraibile.ImportoAvereVB = 0;
                            }
                            else
                            {
                                rigaIndetraibile.ImportoDare = 0;
                                rigaIndetraibile.ImportoDareVB = 0;
                                rigaIndetraibile.ImportoAvere = ivaIndetraibile;
                                rigaIndetraibile.ImportoAvereVB = ivaIndetraibile;
                            }
                            break;
                    }
                }
                else if (this.GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.Giroconto && a.CodiceConto == Impostazioni.CodContoIndetraibile) is PrimaNotaRigaContabileBase indetraibile)
                {
                    RigheContabiliExt.Remove(this.GetRigheContabili<PrimaNotaRigaDocumento>(), indetraibile);
                }
            }
            else
            {
                if (this.GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.Giroconto && a.CodiceConto == Impostazioni.CodContoIndetraibile) is PrimaNotaRigaContabileBase indetraibile)
                {
                    RigheContabiliExt.Remove(this.GetRigheContabili<PrimaNotaRigaDocumento>(), indetraibile);
                }
            }
        }

        /// <summary>
        /// Returns true only for an error-type message. Any non-null message is copied into
        /// messaggiAvviso keyed on IdAnagrafica, and null returns false with nothing added.
        /// </summary>
        private bool AnagraficaBloccata(MessageItem messaggioBlocco, Pellarex.EstroAF.MessageList messaggiAvviso)
        {
            if (messaggioBlocco != null)
            {
                if (messaggioBlocco.Type == MessageType.Error)
                {
                    messaggiAvviso.Add(new MessageItem(messaggioBlocco.ToString(), -1, "IdAnagrafica"));
                    return true;
                }
                messaggiAvviso.Add(new MessageItem(messaggioBlocco.ToString(), -1, "IdAnagrafica"));
                return false;
            }
            else
                return false;

        }

        /// <summary>
        /// Serialized collection of this document's accounting rows, built and edited by the
        /// methods above.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<PrimaNotaRigaDocumentoDef> RigheContabili { get; set; }

        /// <summary>
        /// Exposes the typed rows as the base row type for code that works on any prima nota
        /// document.
        /// </summary>
        public override IEnumerable<PrimaNotaRigaContabileBase> GetRigheContabili()
        {
            return RigheContabili.Cast<PrimaNotaRigaContabileBase>();
        }
        /// <summary>
        /// Adds one VAT row per result in list order. The VB values copy the document values
        /// without conversion, and the totals are imponibile plus imposta. For example, 100 and 22
        /// give 122.
        /// </summary>
        private void InserisciRigheIva(PrimaNotaFatturazioneElettronicaEDI edi)
        {
            {
                for (int a = 0; a < edi.RigaIvaResultList.Count; a++)
                {
                    var rigaIva = edi.RigaIvaResultList[a];
                    var row = RigheIva.CreateRow();
                    row.CodiceIva = rigaIva.CodiceIva;
                    row.Imponibile = rigaIva.Imponibile;
                    row.Imposta = rigaIva.Imposta;
                    row.ImponibileVB = rigaIva.Imponibile;
                    row.ImpostaVB = rigaIva.Imposta;
                    row.Totale = rigaIva.Imponibile + rigaIva.Imposta;
                    row.TotaleVB = rigaIva.Imponibile + rigaIva.Imposta;
                    row.IndetraibileVB = rigaIva.Indetraibile;
                    row.Indetraibile = rigaIva.Indetraibile;
                    row.IvaACosto = rigaIva.IvaACosto;
                    row.IvaACostoVB = rigaIva.IvaACosto;
                    row.Descrizione = rigaIva.AliquotaIva.Descrizione;
                    row.ReverseCharge = rigaIva.ReverseCharge;
                    row.PlafondSuAcquisti = rigaIva.PlafondSuAcquisti;
                    row.TipoNonImponibile = rigaIva.TipoNonImponibile;
                    RigheIva.Add(row);
                }
            }

        }

    }

    /// <summary>
    /// Row type for RigheContabili, serialized under the Common data contract namespace.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pellarex.Common")]
    public sealed class PrimaNotaRigaDocumentoDef : PrimaNotaRigaDocumento
    {
    }

}
