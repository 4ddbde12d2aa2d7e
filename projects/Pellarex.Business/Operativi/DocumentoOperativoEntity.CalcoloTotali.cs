/*
 * Recomputes a document's totals and keeps its rows and linked details consistent. CalcolaTotali
 * drives the pipeline: it resets the working VAT summary and the tail VAT slots, sums rows into
 * the summary, derives and applies the tail discount and surcharge, adds tail expenses and stamp
 * duty, then copies the summary into the totals in document and base currency. The field
 * mCastellettoIvaInternal is the shared state. AzzeraImporti points it at CastellettoIvaCheckEDI
 * or CastellettoIvaEDI, and every later step writes to that object, so AzzeraImporti must run
 * first. RicalcolaRighe recomputes each row and then calls CalcolaTotali(false). Script hooks run
 * through VBScriptWrapper after several steps and can change their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Intrastat;
using Pellarex.Tabelle;

namespace Pellarex.Operativi
{
    public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
    {
        /// <summary>
        /// Removes the cost-centre detail rows whose LinkIdRiga equals the row's IdRiga; the ToList
        /// snapshot lets Remove run while iterating. If no row is left except those in Deleted
        /// state, the detail movement is detached. A saved header (IdMovCDC &gt; 0) is remembered
        /// for deletion, and only the first id is kept because the field is written only while it
        /// is 0. The warning is added whenever a list is passed, even when no row matched.
        /// </summary>
        public void DeleteRigheMovimentoAnaliticoCdcDettagli(RigaDocumentoOperativo rigaDocumentoOperativo, MessageList messageList)
        {
            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovCdcDett in mMovimentoAnaliticoCdcDettagli.Righe.Where(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga).ToList())
            {
                mMovimentoAnaliticoCdcDettagli.Righe.Remove(rigaMovCdcDett);
            }

            // Rows in Deleted state do not count as remaining, so a collection holding only those
            // still triggers the detach.
            if (mMovimentoAnaliticoCdcDettagli.Righe.Where(r => r.State != EstroAF.EntityState.Deleted).Count() == 0)
            {
                if (mMovimentoAnaliticoCdcDettagli.Testa.IdMovCDC > 0 && IdMovCdcDettagliDaCancellare == 0)
                    IdMovCdcDettagliDaCancellare = mMovimentoAnaliticoCdcDettagli.Testa.IdMovCDC;

                SetMovimentoAnaliticoCdcDettagli(null);
            }

            if (messageList != null)
                messageList.Add(new MessageItem("Le righe del movimento analitico per Centri di costo a dettagli sono state eliminate", -1, MessageType.Warning));
        }

        public virtual void ImplodiDistintaBase(int idRiga)
        {
            // Removes the row itself and every row linked to it through RigaCollegata, together with
            // their agent details and movement details. The snapshot allows removal inside the
            // loop.
            foreach (var riga in GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == idRiga || a.IdRiga == idRiga).ToList())
            {
                GetRigheDocumento<RigaDocumentoOperativo>().Remove(riga);
                if (DettaglioAgentiEDI != null)
                    foreach (var dettaglioAgente in DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>().Where(d => d.IdRiga == riga.IdRiga).ToList())
                        DettaglioAgentiEDI.Remove(dettaglioAgente);
                // Movement details are cancelled for each removed row, for the parent as well as
                // its linked rows.
                CancellaDettagliMovimentazione(riga);
            }
        }

        /// <summary>
        /// Leaves DataIva untouched for ProformaPerInterni. Deferred-liability VAT gets the null
        /// date. Otherwise CompetenzaIvaDaDataDocumento chooses between the document date and the
        /// registration date.
        /// </summary>
        public void ImpostaIvaEsigibilitaDifferita()
        {
            if (TipoDocumento != Enum.TipologiaDocumento.ProformaPerInterni)
            {
                if (IvaEsigibilitaDifferita)
                    DataIva = DBHelper.NullDateValue;
                else if (Impostazioni.CompetenzaIvaDaDataDocumento)
                    DataIva = DataDocumento;
                else
                    DataIva = DataRegistrazione;
            }
        }

        /// <summary>
        /// Writes one date to the rows, as the requested date when isConsegnaRichiesta is true and
        /// as the confirmed date otherwise. A null date changes nothing. For Bolla and Resa only
        /// rows with a nonzero IdServizio are touched. For Servizio only Nota and Articolo rows are
        /// touched. Other document types are left unchanged.
        /// </summary>
        public void SetDatePresuntaConsegna(DateTime dataPresuntaConsegna, bool isConsegnaRichiesta)
        {
            if (TipoDocumento == Enum.TipologiaDocumento.Bolla || TipoDocumento == Enum.TipologiaDocumento.Resa)
            {
                if (!DBHelper.IsNullDate(dataPresuntaConsegna))
                {
                    foreach (RigaDocumentoOperativo rigaDocumentoOperativo in GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.IdServizio != 0))
                    {
                        if (isConsegnaRichiesta)
                            rigaDocumentoOperativo.DataPresConsegnaRichiesta = dataPresuntaConsegna;
                        else
                            rigaDocumentoOperativo.DataPresConsegnaConfermata = dataPresuntaConsegna;
                    }
                }
            }

            if (TipoDocumento == Enum.TipologiaDocumento.Servizio)
            {
                if (!DBHelper.IsNullDate(dataPresuntaConsegna))
                {
                    foreach (RigaDocumentoOperativo rigaDocumentoOperativo in GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoRiga == Enum.TipoRigaDocumento.Nota || a.TipoRiga == Enum.TipoRigaDocumento.Articolo))
                    {
                        if (isConsegnaRichiesta)
                            rigaDocumentoOperativo.DataPresConsegnaRichiesta = dataPresuntaConsegna;
                        else
                            rigaDocumentoOperativo.DataPresConsegnaConfermata = dataPresuntaConsegna;
                    }
                }
            }
        }

        public virtual void RicalcolaRighe()
        {
            // Each row is recomputed with the document exchange rate, the VAT rate that the
            // castelletto holds for its Iva code, and the pricing settings. CalcolaTotali then
            // reads the Imponibile and Totale these calls produce.
            foreach (RigaDocumentoOperativo rigaDocumentoOperativo in GetRigheDocumento())
                CalcolaTotaliRiga(rigaDocumentoOperativo, CambioDocumentoEDI, Impostazioni.NoScontoSuOmaggio, TipoDocumento, CastellettoIvaEDI.LeggiAliquotaIva(rigaDocumentoOperativo.Iva), ValoreUnitarioIvato, QuadraImpostaInValuta, DettaglioAgentiEDI, Impostazioni.TipoScontoListino, Impostazioni.ScontoAValoreUnitario);

            CalcolaTotali(false);
        }

        /// <summary>
        /// With check true, results go into CastellettoIvaCheckEDI and the copy into the document
        /// totals is skipped. The empty-document branch still copies totals, and tail fields such
        /// as the VAT slots and SpeseBolli can still change.
        /// </summary>
        public virtual void CalcolaTotali(bool check)
        {
            // Must come first: it selects the summary that every later step uses, clears it unless
            // it is manual, and blanks the tail VAT slots.
            AzzeraImporti(check);
            // With no rows, the totals are zeroed and copied from the summary that AzzeraImporti
            // just emptied, even in check mode. No expenses are added and no script hook runs.
            if (GetRigheDocumento<RigaDocumentoOperativo>().Count() <= 0)
            {
                TotaleMerce = 0;
                TotaleImponibileOmaggi = 0;
                TotaleOmaggi = 0;
                ImpostaTotali();
                ImpostaTotaliValutaBase();
                return;
            }

            SommaRighe();

            // Order matters. The discount and surcharge amounts are derived before anything is
            // applied. They are then applied to rows, to the gift imponibile (only when
            // NoScontoSuOmaggio is off), and finally through ApplicaScontoMaggiorazione, with sign
            // -1 for the discount and +1 for the surcharge.
            CalcolaScontoCoda();
            CalcolaMaggiorazioneCoda();
            ApplicaScontoMaggiorazioneSuRighe();
            if (!Impostazioni.NoScontoSuOmaggio)
            {
                ApplicaScontoMaggiorazioneImponibileOmaggi(CodaDocumento.ImportoSconto, -1);
                ApplicaScontoMaggiorazioneImponibileOmaggi(CodaDocumento.ImportoMaggiorazione, 1);
            }
            ApplicaScontoMaggiorazione(CodaDocumento.ImportoSconto, -1);
            ApplicaScontoMaggiorazione(CodaDocumento.ImportoMaggiorazione, 1);

            // When no row exists other than Nota, RigaStampa or Omaggio, the gift totals are taken
            // from the summary after discounts instead of the row sums from SommaRighe. With
            // AddebitaIvaSuOmaggi, TotaleOmaggi counts only imponibile plus non-imponibile;
            // otherwise it counts the full total including tax.
            if (GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoRiga != Enum.TipoRigaDocumento.Nota && a.TipoRiga != Enum.TipoRigaDocumento.RigaStampa && a.TipoRiga != Enum.TipoRigaDocumento.Omaggio).Count() == 0)
            {
                mCastellettoIvaInternal.Calcola();
                TotaleImponibileOmaggi = mCastellettoIvaInternal.TotaleImponibile + mCastellettoIvaInternal.TotaleNonImponibile;
                if (Impostazioni.AddebitaIvaSuOmaggi)
                    TotaleOmaggi = mCastellettoIvaInternal.TotaleImponibile + mCastellettoIvaInternal.TotaleNonImponibile;
                else
                    TotaleOmaggi = mCastellettoIvaInternal.Totale;
            }

            // Expenses are added only after the discount and gift steps. Because AggiungiSpese
            // also runs Calcola, the ImpostaTotali call below reads figures that include them.
            AggiungiSpese();

            if (!check)
            {
                ImpostaTotali();
                ImpostaTotaliValutaBase();
            }

            // Runs in check mode as well as normal mode, after the totals are set.
            AggiornaAliquoteCoda();

            // The hook receives the entity and the check flag after every total is set, so it can
            // override any of them. It is skipped when no wrapper is set.
            VBScriptWrapper?.Invoke("CalcolaTotali", (object)this, (object)check);
        }

        /// <summary>
        /// Applies only to operative rows with AbilitaGestioneQuantitaNonFatturata. For a
        /// deposit-to-deposit movement, quantities are summed only over details whose
        /// FlagQtaDisponibile is Negativo; otherwise they are summed over every detail. Example:
        /// details with QtaNonFatturata 5 (Negativo) and 5 (Positivo) give 5 for a transfer and 10
        /// otherwise.
        /// </summary>
        public override void AggiornaQuantitaNonFatturata(RigaDocumentoBase riga, List<RigaDettaglioMovimentazioneBase> dettagliNuovi)
        {
            var rigaDocumentoOperativo = riga as RigaDocumentoOperativo;
            if (rigaDocumentoOperativo != null && rigaDocumentoOperativo.AbilitaGestioneQuantitaNonFatturata)
            {
                if (rigaDocumentoOperativo.Causale1_MovimentoDaDepositoADeposito)
                {
                    rigaDocumentoOperativo.QuantitaNonFatturata = dettagliNuovi.Where(a => a.FlagQtaDisponibile == Enum.Segno.Negativo).Sum(a => a.QtaNonFatturata);
                    rigaDocumentoOperativo.QuantitaNonFatturataBase = dettagliNuovi.Where(a => a.FlagQtaDisponibile == Enum.Segno.Negativo).Sum(a => a.QtaNonFatturataBase);
                    rigaDocumentoOperativo.QuantitaNetta = dettagliNuovi.Where(a => a.FlagQtaDisponibile == Enum.Segno.Negativo).Sum(a => a.QtaNetta);
                }
                else
                {
                    rigaDocumentoOperativo.QuantitaNonFatturata = dettagliNuovi.Sum(a => a.QtaNonFatturata);
                    rigaDocumentoOperativo.QuantitaNonFatturataBase = dettagliNuovi.Sum(a => a.QtaNonFatturataBase);
                    rigaDocumentoOperativo.QuantitaNetta = dettagliNuovi.Sum(a => a.QtaNetta);
                }
            }
        }

        protected override bool QuantitaNonFatturataModificata(decimal qtaNonFatturata, List<RigaDettaglioMovimentazioneBase> dettagliNuovi)
        {
            // The base result is discarded. The row counts as modified when the stored quantity
            // differs from the sum of QtaNonFatturata over all new details, with no Negativo
            // filter.
            base.QuantitaNonFatturataModificata(qtaNonFatturata, dettagliNuovi);

            return qtaNonFatturata != dettagliNuovi.Sum(a => a.QtaNonFatturata);
        }

        protected override decimal GetQuantitaNonFatturata(RigaDocumentoBase rigaDocumentoBase)
        {
            // Assumes the row is a RigaDocumentoOperativo.
            return (rigaDocumentoBase as RigaDocumentoOperativo).QuantitaNonFatturata;
        }


        /// <summary>
        /// Base-currency totals come from the summary's VB figures. Gifts, goods, deposit and
        /// rebate are converted with ControvaloreVB. Must run after ImpostaTotali, which may adjust
        /// Acconto before AccontoVB is converted.
        /// </summary>
        protected virtual void ImpostaTotaliValutaBase()
        {
            TotaleImponibileVB = mCastellettoIvaInternal.TotaleImponibileVB;
            TotaleNonImponibileVB = mCastellettoIvaInternal.TotaleNonImponibileVB;
            TotaleImpostaVB = mCastellettoIvaInternal.TotaleImpostaVB;
            TotaleDocumentoVB = mCastellettoIvaInternal.TotaleVB;
            TotaleImponibileSpeseCodaVb = mCastellettoIvaInternal.TotaleSpeseCodaImponibiliVB;

            TotaleOmaggiVB = CambioDocumentoEDI.ControvaloreVB(TotaleOmaggi);
            TotaleMerceVB = CambioDocumentoEDI.ControvaloreVB(TotaleMerce);
            AccontoVB = CambioDocumentoEDI.ControvaloreVB(Acconto);
            AbbuonoVB = CambioDocumentoEDI.ControvaloreVB(Abbuono);
            TotaleDaPagareVB = mCastellettoIvaInternal.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB;
            TotaleImponibileOmaggiVB = CambioDocumentoEDI.ControvaloreVB(TotaleImponibileOmaggi);
        }

        protected virtual void ImpostaTotali()
        {
            TotaleImponibile = mCastellettoIvaInternal.TotaleImponibile;
            TotaleNonImponibile = mCastellettoIvaInternal.TotaleNonImponibile;
            TotaleImposta = mCastellettoIvaInternal.TotaleImposta;
            TotaleDocumento = mCastellettoIvaInternal.Totale;
            TotaleImponibileSpeseCoda = mCastellettoIvaInternal.TotaleSpeseCodaImponibili;

            // For morphed documents with a deposit, a deposit within 0.1 of the amount due is
            // snapped to it. Example: TotaleDocumento 100.05, Acconto 100, no gifts. The
            // difference 0.05 < 0.1, so Acconto becomes 100.05. The no-gift branch compares
            // against TotaleDocumento alone and does not consider Abbuono.
            if (Acconto != 0 && FromMorphing)
            {
                if (TotaleOmaggi == 0)
                {
                    if (Math.Abs(TotaleDocumento - Acconto) < 0.1M)
                        Acconto = TotaleDocumento;
                }
                else
                {
                    if (Math.Abs(mCastellettoIvaInternal.Totale - Acconto - TotaleOmaggi - Abbuono) < 0.1M)
                        Acconto = mCastellettoIvaInternal.Totale - TotaleOmaggi - Abbuono;
                }
            }

            // Example: summary total 122, Acconto 20, TotaleOmaggi 2, Abbuono 0 gives
            // TotaleDaPagare 100.
            TotaleDaPagare = mCastellettoIvaInternal.Totale - Acconto - TotaleOmaggi - Abbuono;
        }

        /// <summary>
        /// Tells whether an expense resolves to a VAT code. For any type except Bolli, when the
        /// summary exempts tail expenses, the exempt code is used, falling back to the
        /// customer-record code if it is blank. Returns false only when the resolved code is null
        /// or whitespace.
        /// </summary>
        private bool AliquotaSpesaPresente(Enum.TipoSpesa tipoSpesa, string ivaSpesa, string ivaEsente, string codiceIvaAnagrafica)
        {
            var aliquotaIva = ivaSpesa;
            if (tipoSpesa != Enum.TipoSpesa.Bolli && mCastellettoIvaInternal.EsenzioneSpeseDiCoda)
            {
                aliquotaIva = ivaEsente;
                if (String.IsNullOrWhiteSpace(aliquotaIva))
                {
                    aliquotaIva = codiceIvaAnagrafica;
                }
            }
            if (!String.IsNullOrWhiteSpace(aliquotaIva))
                return true;

            return false;
        }

        protected virtual void AggiungiSpese()
        {
            // Collects the expenses that have a nonzero amount but resolve to no VAT code.
            // Shipping and collection charges count only when their Addebita flag is set. Example:
            // SpeseImballo 10 with no code and SpeseVarie 5 with a code give 10.
            decimal speseAccessorie = 0;
            if (CodaDocumento.AddebitaSpeseSpedizione)
            {
                if (CodaDocumento.SpeseSpedizione != 0 && !AliquotaSpesaPresente(Enum.TipoSpesa.Spedizione, Impostazioni.AliquotaIvaSpedizione, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica))
                {
                    speseAccessorie += CodaDocumento.SpeseSpedizione;
                }
            }
            if (CodaDocumento.SpeseImballo != 0 && !AliquotaSpesaPresente(Enum.TipoSpesa.Imballo, Impostazioni.AliquotaIvaSpeseImballo, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica))
            {
                speseAccessorie += CodaDocumento.SpeseImballo;
            }
            if (CodaDocumento.SpeseVarie != 0 && !AliquotaSpesaPresente(Enum.TipoSpesa.Varie, Impostazioni.AliquotaIvaSpeseVarie, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica))
            {
                speseAccessorie += CodaDocumento.SpeseVarie;
            }
            if (CodaDocumento.SpeseAccessorie != 0 && !AliquotaSpesaPresente(Enum.TipoSpesa.Accessorie, Impostazioni.AliquotaIvaSpeseAccessorie, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica))
            {
                speseAccessorie += CodaDocumento.SpeseAccessorie;
            }
            if (CodaDocumento.AddebitaSpeseIncasso)
            {
                if (CodaDocumento.SpeseIncasso != 0 && !AliquotaSpesaPresente(Enum.TipoSpesa.Incasso, Impostazioni.AliquotaIvaSpeseIncasso, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica))
                {
                    speseAccessorie += CodaDocumento.SpeseIncasso;
                }
            }

            // The uncoded sum is passed to RipartisciSpese before any AggiungiSpesa call and
            // before the first Calcola.
            mCastellettoIvaInternal.RipartisciSpese(speseAccessorie);

            // Every expense is then passed to AggiungiSpesa with its codes, whether or not it was
            // counted above. Shipping and collection are still gated by their flags.
            if (CodaDocumento.AddebitaSpeseSpedizione)
                mCastellettoIvaInternal.AggiungiSpesa(CodaDocumento.SpeseSpedizione, Enum.TipoSpesa.Spedizione, Impostazioni.AliquotaIvaSpedizione, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica);
            mCastellettoIvaInternal.AggiungiSpesa(CodaDocumento.SpeseImballo, Enum.TipoSpesa.Imballo, Impostazioni.AliquotaIvaSpeseImballo, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica);
            mCastellettoIvaInternal.AggiungiSpesa(CodaDocumento.SpeseVarie, Enum.TipoSpesa.Varie, Impostazioni.AliquotaIvaSpeseVarie, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica);
            mCastellettoIvaInternal.AggiungiSpesa(CodaDocumento.SpeseAccessorie, Enum.TipoSpesa.Accessorie, Impostazioni.AliquotaIvaSpeseAccessorie, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica);
            if (CodaDocumento.AddebitaSpeseIncasso)
                mCastellettoIvaInternal.AggiungiSpesa(CodaDocumento.SpeseIncasso, Enum.TipoSpesa.Incasso, Impostazioni.AliquotaIvaSpeseIncasso, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica);

            mCastellettoIvaInternal.Calcola();

            // The stamp-duty base is the imponibile of each summary line whose VAT code
            // LeggiIsIvaBolli reports. It is read after the first Calcola, so expenses are
            // included.
            TotaleImportoperBolli = 0;
            foreach (RigaCastelletto rigaCastelletto in mCastellettoIvaInternal.Castelletto)
            {
                if (mCastellettoIvaInternal.LeggiIsIvaBolli(rigaCastelletto.Iva))
                    TotaleImportoperBolli += rigaCastelletto.Imponibile;
            }

            // Above the threshold, a zero stamp is set to ImportoBolloDocumento converted to
            // document currency; below it, a positive stamp is cleared. Example with threshold
            // 100: a base of 150 sets it, 50 clears it, and exactly 100 leaves it as it was. A
            // stamp that is already set is never replaced.
            if (TotaleImportoperBolli > Impostazioni.SogliaBolloDocumento && CodaDocumento.SpeseBolli == 0)
                CodaDocumento.SpeseBolli = CambioDocumentoEDI.Controvalore(Impostazioni.ImportoBolloDocumento);

            if (TotaleImportoperBolli < Impostazioni.SogliaBolloDocumento && CodaDocumento.SpeseBolli > 0)
                CodaDocumento.SpeseBolli = 0;

            // SpeseBolli is set even when not charged, but it enters the summary only with
            // AddebitaBolli. Calcola then runs again so the totals include it.
            if (CodaDocumento.AddebitaBolli)
                mCastellettoIvaInternal.AggiungiSpesa(CodaDocumento.SpeseBolli, Enum.TipoSpesa.Bolli, Impostazioni.AliquotaIvaSpeseBolli, Impostazioni.AliquotaIvaEsente, Impostazioni.AliquotaIvaAnagrafica);
            mCastellettoIvaInternal.Calcola();
        }

        /// <summary>
        /// The percentage is applied to TotaleImporto through the currency's CalcolaPercentuale.
        /// With Sconto 0, ImportoSconto keeps whatever value it had. The hook may replace the
        /// result either way.
        /// </summary>
        protected virtual void CalcolaScontoCoda()
        {
            if (CodaDocumento.Sconto != 0)
                CodaDocumento.ImportoSconto = ValutaDocumento.CalcolaPercentuale(TotaleImporto(), CodaDocumento.Sconto);

            VBScriptWrapper?.Invoke("CalcolaScontoCoda", (object)this);
        }

        protected virtual void CalcolaMaggiorazioneCoda()
        {
            // Same rule as the discount: with Maggiorazione 0, ImportoMaggiorazione keeps its
            // existing value.
            if (CodaDocumento.Maggiorazione != 0)
                CodaDocumento.ImportoMaggiorazione = ValutaDocumento.CalcolaPercentuale(TotaleImporto(), CodaDocumento.Maggiorazione);

            VBScriptWrapper?.Invoke("CalcolaMaggiorazioneCoda", (object)this);
        }

        protected virtual void SommaRighe()
        {
            // Nota and RigaStampa rows stay out of the summary and the totals. The sums accumulate
            // in locals and are assigned after the loop, so the properties are overwritten and not
            // added to.
            var righeDocumenti = GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(righeDocumento => righeDocumento.TipoRiga != Enum.TipoRigaDocumento.Nota && righeDocumento.TipoRiga != Enum.TipoRigaDocumento.RigaStampa);

            decimal totaleMerce = 0;
            decimal totaleImponibileOmaggi = 0;
            decimal totaleOmaggi = 0;
            foreach (RigaDocumentoOperativo righeDocumento in righeDocumenti.ToList())
            {
                AggiungiRigaCastelletto(righeDocumento);
                // Refreshed after every row, so it ends up holding the summary's state after the
                // last row.
                AliquoteSuperate = mCastellettoIvaInternal.AliquoteSuperate;

                if (righeDocumento.TipoRiga == Enum.TipoRigaDocumento.Articolo)
                {
                    // TotaleMerce counts Articolo rows only. Gift rows always add their imponibile
                    // to TotaleImponibileOmaggi, while TotaleOmaggi takes the imponibile or the
                    // full row total depending on AddebitaIvaSuOmaggi.
                    totaleMerce += Convert.ToDecimal(righeDocumento.Imponibile);
                }
                if (righeDocumento.TipoRiga == Enum.TipoRigaDocumento.Omaggio)
                {
                    totaleImponibileOmaggi += Convert.ToDecimal(righeDocumento.Imponibile);
                    if (Impostazioni.AddebitaIvaSuOmaggi)
                        totaleOmaggi += Convert.ToDecimal(righeDocumento.Imponibile);
                    else
                        totaleOmaggi += Convert.ToDecimal(righeDocumento.Totale);
                }

                // Runs once per counted row, after AzzeraImporti has zeroed the tail packaging
                // totals when ImballaggioAutomatico is on.
                CalcolaImballaggiAutomatici(righeDocumento);

                SommaRigheSpecializzata(righeDocumento);
            }

            TotaleMerce = totaleMerce;
            TotaleImponibileOmaggi = totaleImponibileOmaggi;
            TotaleOmaggi = totaleOmaggi;

            VBScriptWrapper?.Invoke("SommaRighe", (object)this);
        }

        /// <summary>
        /// Empty extension point for derived classes, called for each counted row after its summary
        /// line is added.
        /// </summary>
        protected virtual void SommaRigheSpecializzata(RigaDocumentoOperativo riga)
        {
        }

        protected virtual void AggiungiRigaCastelletto(RigaDocumentoOperativo riga)
        {
            mCastellettoIvaInternal.AggiungiRiga(riga.Iva, riga.Imponibile, riga.Totale);
        }

        /// <summary>
        /// The exchange rate and the expense exemption are set on CastellettoIvaEDI whichever
        /// summary is then selected. A manual summary is kept when rows exist and cleared when
        /// there are none.
        /// </summary>
        protected virtual void AzzeraImporti(bool check)
        {
            CastellettoIvaEDI.CambioDocumento = CambioDocumentoEDI;
            CastellettoIvaEDI.EsenzioneSpeseDiCoda = EsenzioneSpeseCoda;
            if (CodaDocumento.ImballaggioAutomatico)
            {
                CodaDocumento.TotaleNumeroColli = 0;
                CodaDocumento.TotalePesoNetto = 0;
                CodaDocumento.TotalePesoLordo = 0;
                CodaDocumento.TotaleCubaggio = 0;
            }

            if (check)
                mCastellettoIvaInternal = CastellettoIvaCheckEDI;
            else
                mCastellettoIvaInternal = CastellettoIvaEDI;

            if (GetRigheDocumento<RigaDocumentoOperativo>().Count() <= 0)
            {
                mCastellettoIvaInternal.SvuotaCastelletto();
            }
            else
            {
                if (!mCastellettoIvaInternal.CastellettoManuale)
                    mCastellettoIvaInternal.SvuotaCastelletto();
            }
            // Indices 1 to 5 clear the five tail slots CodIva1 to CodIva5 and their amounts in
            // both currencies.
            for (int i = 1; i < 6; i++)
            {
                CodaDocumento.Fields["CodIva" + i.ToString()] = string.Empty;
                CodaDocumento.Fields["Aliquota" + i.ToString()] = (decimal)0;
                CodaDocumento.Fields["Imponibile" + i.ToString()] = (decimal)0;
                CodaDocumento.Fields["Imposta" + i.ToString()] = (decimal)0;
                CodaDocumento.Fields["Totale" + i.ToString()] = (decimal)0;

                CodaDocumento.Fields["ImponibileVB" + i.ToString()] = (decimal)0;
                CodaDocumento.Fields["ImpostaVB" + i.ToString()] = (decimal)0;
                CodaDocumento.Fields["TotaleVB" + i.ToString()] = (decimal)0;
            }
        }

        /// <summary>
        /// Sums colli, weights and volume over every row except Nota and RigaStampa, then
        /// overwrites the tail totals before the hook runs. totaleColli holds only the current
        /// row's count.
        /// </summary>
        public virtual void CalcolaTotaleImballaggio()
        {
            int totaleNumeroColli = 0;
            int totaleColli = 0;
            decimal totalePesoNetto = 0;
            decimal totalePesoLordo = 0;
            decimal totaleCubaggio = 0;

            var righeDocumenti = GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(righeDocumento => righeDocumento.TipoRiga != Enum.TipoRigaDocumento.Nota && righeDocumento.TipoRiga != Enum.TipoRigaDocumento.RigaStampa);
            foreach (RigaDocumentoOperativo riga in righeDocumenti)
            {
                totaleColli = riga.NumeroColli;
                totaleNumeroColli += totaleColli;
                totalePesoNetto += riga.PesoNetto;
                totalePesoLordo += riga.PesoLordo;
                totaleCubaggio += riga.Cubaggio;
            }
            CodaDocumento.TotaleNumeroColli = totaleNumeroColli;
            CodaDocumento.TotalePesoNetto = totalePesoNetto;
            CodaDocumento.TotalePesoLordo = totalePesoLordo;
            CodaDocumento.TotaleCubaggio = totaleCubaggio;

            VBScriptWrapper?.Invoke("CalcolaTotaleImballaggio", (object)this);
        }

        /// <summary>
        /// Replaces the summary lines with the given line objects and sets the manual flag on both
        /// the summary and the tail. With the flag true, AzzeraImporti keeps these lines as long as
        /// the document has rows.
        /// </summary>
        public void RigeneraCastellettoIva(ObservableList<RigaCastelletto> righeCastelletto, bool castellettoIvaManuale)
        {
            if (CastellettoIvaEDI != null)
                CastellettoIvaEDI.SvuotaCastelletto();

            foreach (RigaCastelletto rigaCastellettoManuale in righeCastelletto)
            {
                CastellettoIvaEDI.Castelletto.Add(rigaCastellettoManuale);
            }

            CastellettoIvaEDI.CastellettoManuale = castellettoIvaManuale;
            CodaDocumento.CastellettoManuale = castellettoIvaManuale;
        }
    }
}
