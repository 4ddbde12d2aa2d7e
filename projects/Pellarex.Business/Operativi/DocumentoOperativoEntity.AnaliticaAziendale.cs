/*
 * Builds the parameter objects used to generate analytic movements for cost centres (CDC) and for
 * commesse (COM) from the document, and keeps a document row's analytic data in line when its
 * analytic causale changes. The two Genera methods read the document header, the company analytic
 * settings, the VAT summary and the rows into a fresh parameter object. SetCausaleAnaliticaRiga
 * re-signs the linked movement rows, fills or clears the row's analytic dimensions and accounts
 * through ImpostaContiAnalitici, and drops movement rows the new causale no longer generates. When
 * a linked movement is left empty, its header id goes into IdMovCommessaDaCancellare or
 * IdMovCdcDettagliDaCancellare and the movement is detached from the document, so the id stays
 * available after the object is gone.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Operativi
{
    public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
    {
        #region [ ANALITICA AZIENDALE ]

        /// <summary>
        /// Metodo per la generazione dei parametri della analitica per il CDC
        /// </summary>
        public virtual ParametriMovimentiAnaliticiCDCEntity GeneraParametriMovimentiAnaliticiCDC(CausaleMovimentoAnalitico causaleAnalitica)
        {
            // A cost repartition posts to prima nota, no VAT register (Nessuno); every other repartition type, revenue
            // included, posts to Corrispettivi.
            TipoRegistro tipoRegistro = causaleAnalitica.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRegistro.Nessuno : TipoRegistro.Corrispettivi;
            // The object is built fresh on every call, so nothing is cached between calls.
            // Collections such as mMovimentiAnaliticiCDC are assigned as references, not copied.
            ParametriMovimentiAnaliticiCDCEntity analiticaCDC = new ParametriMovimentiAnaliticiCDCEntity();

            analiticaCDC.IdDocumento = this.IdDocumento;
            analiticaCDC.IdMovCDC = this.LinkMovimentoANACdcDettagli;
            analiticaCDC.RiferimentoLinkMovSpeseCdcEntity = this.RiferimentoLinkMovSpeseCdcEntity;
            analiticaCDC.TipoDocumento = this.TipoDocumento;
            analiticaCDC.IdPrimaNota = this.IdPrimaNota;
            analiticaCDC.TipoFamiglia = this.TipoFamiglia;
            analiticaCDC.TipoRegistro = tipoRegistro;
            analiticaCDC.IdAnagrafica = this.IdAnagrafica;
            analiticaCDC.TipoAnagrafica = this.TipologiaControparte;
            analiticaCDC.CategoriaCliFor = this.Impostazioni.Categoria;
            // The parameters are flagged as browse-only when the document's entity state is None.
            analiticaCDC.OnlyBrowsing = this.EntityState == CardEntityState.None;
            analiticaCDC.DataRegistrazione = this.DataRegistrazione;
            analiticaCDC.DataCompetenza = this.DataCompetenza;
            analiticaCDC.CentroDiCosto = this.CentroDiCosto;
            analiticaCDC.SottocentroDiCosto = this.SottocentroDiCosto;
            analiticaCDC.AttivaDettagliAnaliticaCdC = this.DettagliCdc;
            analiticaCDC.MovimentiAnaliticiCDC = this.mMovimentiAnaliticiCDC;
            analiticaCDC.TipoPianoContiAnalitica = this.Impostazioni.ParametriAziendaAnaliticaEDI.TipoPianoContiAnalitica;
            analiticaCDC.ForzaContoAnaliticoSeNonValorizzatoCdc = this.Impostazioni.ParametriAziendaAnaliticaEDI.ForzaContoAnaliticoSeNonValorizzatoCdc;
            // Active-cycle and collection documents (CicloAttivo, GestIncassi) take the sales
            // expense settings (Ven/VEN). Every other family takes the purchase ones (Acq/ACQ).
            // The next line applies the same rule to the specific expense account.
            analiticaCDC.TipoContoSpesa = this.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || this.TipoFamiglia == TipoFamigliaDocumento.GestIncassi ?this.Impostazioni.ParametriAziendaAnaliticaEDI.TipoContoSpeseAnaCdcVen : this.Impostazioni.ParametriAziendaAnaliticaEDI.TipoContoSpeseAnaCdcAcq;
            analiticaCDC.ContoSpeseSpecifico = this.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || this.TipoFamiglia == TipoFamigliaDocumento.GestIncassi ? this.Impostazioni.ParametriAziendaAnaliticaEDI.CodContoAnaCdcSpeseVEN : this.Impostazioni.ParametriAziendaAnaliticaEDI.CodContoAnaCdcSpeseACQ;
            analiticaCDC.MovimentiAnaliticiCDCSpese = this.mMovimentiAnaliticiCDCSpese;
            analiticaCDC.MovimentoAnaliticoDettagliatoCDC = this.mMovimentoAnaliticoCdcDettagli;
            analiticaCDC.CausaleAnalitica = this.CodCausaleCommessa;
            // Only rows flagged GeneraMovimentoAnaliticoCDC feed the default rows. The
            // non-deductible sum and the last-account flag below read all rows, flagged or not.
            analiticaCDC.DefaultRighe = this.CreateDefaultRighePerCdc(from r in this.GetRigheDocumento<RigaDocumentoOperativo>() where r.GeneraMovimentoAnaliticoCDC select r);
            analiticaCDC.DefaultRigheSpese = this.CreateDefaultRigheSpesePerCdc();
            // Expenses are considered only when both conditions hold: the document enables CDC
            // expense movements and at least one default expense row exists. An empty expense list
            // gives false even if expenses are enabled.
            analiticaCDC.ConsideraSpese = GeneraMovAnaCdcSpese() && analiticaCDC.DefaultRigheSpese.Count() > 0;
            analiticaCDC.ImportoScontoVB = this.CodaDocumento.ImportoScontoVB;
            analiticaCDC.ImportoMaggiorazioneVB = this.CodaDocumento.ImportoMaggiorazioneVB;
            analiticaCDC.TotaleIndetraibileVB = this.CastellettoIvaEDI.TotaleIndetraibileVB;
            analiticaCDC.TotaleIndetraibileVBRigheDocumento = this.GetRigheDocumento<RigaDocumentoOperativo>().Sum(r => r.IndetraibileVB);
            // Rows are sorted by ContoContabile and the flag of the last one is taken. With no
            // rows, LastOrDefault returns false.
            analiticaCDC.UltimoContoGeneraAnalitica = this.GetRigheDocumento<RigaDocumentoOperativo>().OrderBy(r => r.ContoContabile).Select(r => r.GeneraMovimentoAnaliticoCDC).LastOrDefault();
            analiticaCDC.ANASegueCOGE = this.Impostazioni.ParametriAziendaAnaliticaEDI.ANASegueCOGE;
            analiticaCDC.TipoDocumentoCollegato = this.TipoDocumentoCollegato;

            // The delta is the rows' net amount less CONAI, minus the VAT-summary taxable and
            // non-taxable totals less every expense taxable amount. For example, rows netting 500
            // and 300 with no CONAI give 800. A summary with 820 taxable and 20 of shipping
            // expense also gives 800, so the delta is 0. A taxable total of 819.99 would instead
            // leave a delta of 0.01.
            analiticaCDC.DeltaImponibileVB = GetRigheDocumento<RigaDocumentoOperativo>().Sum(rd => rd.ImportoNettoRigaVB - rd.ImportoConaiVB) 
                - (CastellettoIvaEDI.TotaleImponibileVB +
                CastellettoIvaEDI.TotaleNonImponibileVB -
                   CastellettoIvaEDI.ImponibileSpeseAccessorieVB -
                   CastellettoIvaEDI.ImponibileSpeseBolliVB -
                   CastellettoIvaEDI.ImponibileSpeseImballoVB -
                   CastellettoIvaEDI.ImponibileSpeseIncassoVB -
                   CastellettoIvaEDI.ImponibileSpeseSpedizioneVB -
                   CastellettoIvaEDI.ImponibileSpeseVarieVB);

            return analiticaCDC;
        }

        /// <summary>
        /// The base implementation supplies no data parameters and returns null. Because it is
        /// virtual, a derived document can return its own.
        /// </summary>
        public virtual DataParameters GetSpeseVettoriDataParameters()
        {
            return null;
        }

        /// <summary>
        /// Metodo per la generazione dei parametri della analitica per la Commessa
        /// </summary>
        public virtual ParametriMovimentiAnaliticiComEntity GeneraParametriMovimentoAnaliticoCom(CausaleMovimentoAnalitico causaleAnalitica)
        {
            // The commessa parameters mirror the CDC ones but carry no delta, last-account flag or
            // browse flag, and they add the document date.
            ParametriMovimentiAnaliticiComEntity parametri = new ParametriMovimentiAnaliticiComEntity();
            // Same register rule as the cost-centre parameters: cost goes to prima nota (Nessuno), anything
            // else to Corrispettivi.
            TipoRegistro tipoRegistro = causaleAnalitica.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRegistro.Nessuno : TipoRegistro.Corrispettivi;
            parametri.IdDocumento = this.IdDocumento;
            parametri.TipoDocumento = this.TipoDocumento;
            parametri.DataRegistrazione = this.DataRegistrazione;
            parametri.DataCompetenza = this.DataCompetenza;
            parametri.CodCausaleCommessa = this.CodCausaleCommessa;
            parametri.Commessa = this.Commessa;
            parametri.Sottocommessa = this.Sottocommessa;
            parametri.MovimentoAnaliticoCom = this.mMovimentoAnaliticoCom;
            parametri.TipoRegistro = tipoRegistro;
            parametri.IdAnagrafica = this.IdAnagrafica;
            parametri.TipoAnagrafica = this.TipologiaControparte;
            parametri.CategoriaCliFor = this.Impostazioni.Categoria;
            parametri.TipoPianoContiAnalitica = this.Impostazioni.ParametriAziendaAnaliticaEDI.TipoPianoContiAnalitica;
            parametri.ForzaContoAnaliticoSeNonValorizzatoCom = this.Impostazioni.ParametriAziendaAnaliticaEDI.ForzaContoAnaliticoSeNonValorizzatoCom;
            parametri.TipoContoSpesa = this.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || this.TipoFamiglia == TipoFamigliaDocumento.GestIncassi ? this.Impostazioni.ParametriAziendaAnaliticaEDI.TipoContoSpeseAnaComVen : this.Impostazioni.ParametriAziendaAnaliticaEDI.TipoContoSpeseAnaComAcq;
            parametri.ContoSpeseSpecifico = this.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || this.TipoFamiglia == TipoFamigliaDocumento.GestIncassi ? this.Impostazioni.ParametriAziendaAnaliticaEDI.CodContoAnaComSpeseVEN : this.Impostazioni.ParametriAziendaAnaliticaEDI.CodContoAnaComSpeseACQ;
            // Only rows flagged GeneraMovimentoAnaliticoCom become default rows. The
            // non-deductible sum below reads all rows.
            parametri.DefaultRighe = this.CreateDefaultRighePerCom(from r in this.GetRigheDocumento<RigaDocumentoOperativo>() where r.GeneraMovimentoAnaliticoCom select r);
            parametri.DefaultRigheSpese = this.CreateDefaultRigheSpesePerCom();
            // As in the CDC case, expenses count only when COM expense movements are enabled and
            // at least one default expense row exists.
            parametri.ConsideraSpese = GeneraMovAnaComSpese() && parametri.DefaultRigheSpese.Count() > 0;
            parametri.ImportoScontoVB = this.CodaDocumento.ImportoScontoVB;
            parametri.ImportoMaggiorazioneVB = this.CodaDocumento.ImportoMaggiorazioneVB;
            parametri.TotaleIndetraibileVB = this.CastellettoIvaEDI.TotaleIndetraibileVB;
            parametri.TotaleIndetraibileVBRigheDocumento = this.GetRigheDocumento<RigaDocumentoOperativo>().Sum(r => r.IndetraibileVB);
            parametri.DataDocumento = DataDocumento;

            return parametri;
        }

        /// <summary>
        /// Il metodo viene richiamato per cancellare le righe del movimento della commessa collegate alla riga
        /// </summary>
        public void DeleteRigheMovimentoAnaliticoCom(RigaDocumentoOperativo rigaDocumentoOperativo, MessageList messageList)
        {
            // mMovimentoAnaliticoCom must be set before this is called. The matches are copied
            // with ToList first, so removing them does not alter the collection being enumerated.
            foreach (var riga in this.mMovimentoAnaliticoCom.Righe.Where(r => r.LinkIdRiga == rigaDocumentoOperativo.IdRiga).ToList())
            {
                this.mMovimentoAnaliticoCom.Righe.Remove(riga);
            }
            // A movement is treated as empty when no row remains outside the Deleted state,
            // whether or not Deleted rows are still present in the collection.
            if (this.mMovimentoAnaliticoCom.Righe.Where(r => r.State != Pellarex.EstroAF.EntityState.Deleted).Count() == 0)
            {
                // The header id is recorded only when the movement has one (greater than 0) and no
                // id is already pending, so an earlier pending id is never overwritten.
                if (this.mMovimentoAnaliticoCom.Testa.IdMovCommessa > 0 && IdMovCommessaDaCancellare == 0)
                {
                    IdMovCommessaDaCancellare = this.mMovimentoAnaliticoCom.Testa.IdMovCommessa;
                }
                // Detaching the emptied movement leaves only the recorded id to identify it.
                this.SetMovimentoAnaliticoCom(null);
            }
            // The message list is optional. With null, the rows are still removed but nothing is
            // reported.
            if (messageList != null)
            {
                messageList.Add(new MessageItem("Le righe del movimento analitico per Commessa collegate sono state eliminate", -1, MessageType.Info));
            }
        }

        /// <summary>
        /// Uses the document's TipoRipartoCausaleAnalitica, not the row's, to decide whether
        /// CostoVB or RicavoVB is re-signed. Any other repartition type leaves the row untouched.
        /// </summary>
        public void RicalcolaSegniCDCDaCambioCausale(Segno segnoCausaleAnaliticaRigaOriginale, Segno segnoCausaleRigaNuova, RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimento)
        {
            Segno segnoNewValue = Segno.Nessuno;
            switch (this.TipoRipartoCausaleAnalitica)
            {
                case TipoRipartoAnalitico.Costo:
                    // The Segno is taken from the amount's current sign, and zero counts as
                    // Positivo. The magnitude is then multiplied by that Segno's numeric value,
                    // and additionally by -1 when the old and new causale signs differ.
                    segnoNewValue = rigaMovimento.CostoVB < 0 ? Segno.Negativo : Segno.Positivo;

                    if (segnoCausaleRigaNuova == segnoCausaleAnaliticaRigaOriginale)
                    {
                        rigaMovimento.CostoVB = Math.Abs(rigaMovimento.CostoVB) * (Decimal)segnoNewValue;
                    }
                    else
                    {
                        rigaMovimento.CostoVB = Math.Abs(rigaMovimento.CostoVB) * (Decimal)segnoNewValue * (-1);
                    }
                    break;
                case TipoRipartoAnalitico.Ricavo:
                    // Same rule applied to the revenue amount: its current sign picks the Segno,
                    // and a change of causale sign adds the extra -1 factor.
                    segnoNewValue = rigaMovimento.RicavoVB < 0 ? Segno.Negativo : Segno.Positivo;

                    if (segnoCausaleRigaNuova == segnoCausaleAnaliticaRigaOriginale)
                    {
                        rigaMovimento.RicavoVB = Math.Abs(rigaMovimento.RicavoVB) * (Decimal)segnoNewValue;
                    }
                    else
                    {
                        rigaMovimento.RicavoVB = Math.Abs(rigaMovimento.RicavoVB) * (Decimal)segnoNewValue * (-1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Commessa counterpart of RicalcolaSegniCDCDaCambioCausale, with the same rule applied to
        /// a COM movement row.
        /// </summary>
        public void RicalcolaSegniCOMDaCambioCausale(Segno segnoCausaleAnaliticaRigaOriginale, Segno segnoCausaleRigaNuova, RigaMovimentoAnaliticoComCollegatoEntity rigaMovimento)
        {
            Segno segnoNewValue = Segno.Nessuno;
            switch (this.TipoRipartoCausaleAnalitica)
            {
                case TipoRipartoAnalitico.Costo:
                    // The current sign of CostoVB selects the Segno, with zero counted as
                    // Positivo. The -1 factor is applied only when the causale signs differ.
                    segnoNewValue = rigaMovimento.CostoVB < 0 ? Segno.Negativo : Segno.Positivo;

                    if (segnoCausaleRigaNuova == segnoCausaleAnaliticaRigaOriginale)
                    {
                        rigaMovimento.CostoVB = Math.Abs(rigaMovimento.CostoVB) * (Decimal)segnoNewValue;
                    }
                    else
                    {
                        rigaMovimento.CostoVB = Math.Abs(rigaMovimento.CostoVB) * (Decimal)segnoNewValue * (-1);
                    }
                    break;
                case TipoRipartoAnalitico.Ricavo:
                    // The current sign of RicavoVB selects the Segno, and a different causale sign
                    // adds the -1 factor as in the cost branch.
                    segnoNewValue = rigaMovimento.RicavoVB < 0 ? Segno.Negativo : Segno.Positivo;

                    if (segnoCausaleRigaNuova == segnoCausaleAnaliticaRigaOriginale)
                    {
                        rigaMovimento.RicavoVB = Math.Abs(rigaMovimento.RicavoVB) * (Decimal)segnoNewValue;
                    }
                    else
                    {
                        rigaMovimento.RicavoVB = Math.Abs(rigaMovimento.RicavoVB) * (Decimal)segnoNewValue * (-1);
                    }
                    break;
            }

        }

        /// <summary>
        /// Imposta la causale analitica correttamente, ripulendo i dati relativi al riaprto analiticoCOM e AnalticoCDC
        /// </summary>
        public void SetCausaleAnaliticaRiga(RigaDocumentoOperativo riga, ProdottiArticoli prodottoArticolo, DefaultContoAnalitico defaultContoAnaliticoCDC, DefaultContoAnalitico defaultContoAnaliticoCOM, CausaleMovimentoAnalitico causaleRiga, PianoDeiConti pianoDeiConti, CausaleMovimentoAnalitico causale, DefaultAnaliticaCdcCom analitica, Segno segnoCausaleAnaliticaRigaOriginale, String oldValue)
        {
            // Both generate flags stay false when the row has no causale. This makes
            // ImpostaAnaliticaCOM and ImpostaAnaliticaCDC at the end receive false in that case.
            Boolean causaleRigaGeneraCOM = false;
            Boolean causaleRigaGeneraCDC = false;
            MovimentoAnaliticoCdc analiticaValores = this.GetMovimentoAnaliticoCdc();
            MovimentoAnaliticoCom analiticaCommessa = this.GetMovimentoAnaliticoCom();
            Segno segnoCausaleAnaliticaRiga = Segno.Nessuno;

            // The new sign always comes from causaleRiga. The original sign arrives from the
            // caller, so the caller must read it before the row's causale is replaced.
            segnoCausaleAnaliticaRiga = causaleRiga.Segno;

            // The linked commessa row is updated only when exactly one movement row points at this
            // document row and the movement was not entered manually. With zero or several
            // matches, nothing is changed here.
            if (analiticaCommessa != null && analiticaCommessa.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).Count() == 1 && !analiticaCommessa.Testa.MovimentoManuale
                && analiticaCommessa.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).Count() == 1)
            {
                RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoCom = analiticaCommessa.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).First();
                rigaMovimentoCom.CausaleAnalitica = riga.CausaleAnalitica;
                this.RicalcolaSegniCOMDaCambioCausale(segnoCausaleAnaliticaRigaOriginale, segnoCausaleAnaliticaRiga, rigaMovimentoCom);
            }

            // Same single-match and non-manual rule applied to the cost-centre movement.
            if (analiticaValores != null && analiticaValores.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).Count() == 1 && !analiticaValores.Testa.MovimentoManuale
                && analiticaValores.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).Count() == 1)
            {
                RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoCdc = analiticaValores.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).First();
                rigaMovimentoCdc.CausaleAnalitica = riga.CausaleAnalitica;
                this.RicalcolaSegniCDCDaCambioCausale(segnoCausaleAnaliticaRigaOriginale, segnoCausaleAnaliticaRiga, rigaMovimentoCdc);
            }

            // A row with a causale keeps any dimension it already has and takes only the missing
            // ones from the analitica defaults. The accounts are then recomputed for the new
            // causale.
            if (!String.IsNullOrWhiteSpace(riga.CausaleAnalitica))
            {
                // The generate flags come from causaleRiga, the same causale the cleanup below tests.
                causaleRigaGeneraCOM = causaleRiga.GeneraMovimentoCommessa;
                causaleRigaGeneraCDC = causaleRiga.GeneraMovimentoCentroDiCosto;
                riga.Commessa = String.IsNullOrEmpty(riga.Commessa) ? analitica.Commessa : riga.Commessa;
                riga.Sottocommessa = String.IsNullOrEmpty(riga.Sottocommessa) ? analitica.Sottocommessa : riga.Sottocommessa;
                riga.CentroDiCosto = String.IsNullOrEmpty(riga.CentroDiCosto) ? analitica.CentroDiCosto : riga.CentroDiCosto;
                riga.Sottocentro = String.IsNullOrEmpty(riga.Sottocentro) ? analitica.Sottocentro : riga.Sottocentro;

                //Aggiorno i conti analitici alla nuova causale che ho selezionato
                ImpostaContiAnalitici(riga, causaleRigaGeneraCOM, causaleRigaGeneraCDC, pianoDeiConti, prodottoArticolo, defaultContoAnaliticoCDC, defaultContoAnaliticoCOM);
            }
            else
            {
                // A row without a causale loses every dimension and both analytic accounts.
                riga.CentroDiCosto = String.Empty;
                riga.Sottocentro = String.Empty;
                riga.Commessa = String.Empty;
                riga.Sottocommessa = String.Empty;
                riga.ContoAnaliticoCDC = String.Empty;
                riga.ContoAnaliticoCOM = String.Empty;
            }

            // This cleanup tests causaleRiga even when the row's causale is empty. The linked row
            // is removed only from a non-manual movement whose causale no longer generates
            // commessa movements.
            if (GetMovimentoAnaliticoCom() != null && GetMovimentoAnaliticoCom().Righe.Count() > 0 && !causaleRiga.GeneraMovimentoCommessa  //Cancello le righe del movimento elementi di COM  perche la causale selezionata non lo prevede
                && !GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
            {
                var rigaDaCancellare = GetMovimentoAnaliticoCom().Righe.Where(a => a.LinkIdRiga == riga.IdRiga).FirstOrDefault();
                GetMovimentoAnaliticoCom().Righe.Remove(rigaDaCancellare);
                // Unlike DeleteRigheMovimentoAnaliticoCom, this counts every remaining row
                // regardless of state. It also records the header id without checking for an
                // earlier pending id or a positive value.
                if (GetMovimentoAnaliticoCom().Righe.Count() == 0)
                {
                    IdMovCommessaDaCancellare = GetMovimentoAnaliticoCom().Testa.IdMovCommessa;
                    this.SetMovimentoAnaliticoCom(null);
                }
            }
            if (GetMovimentoAnaliticoCdc() != null && GetMovimentoAnaliticoCdc().Righe.Count() > 0 && !causaleRiga.GeneraMovimentoCentroDiCosto  //Cancello le righe del movimento elementi di CDC  perche la causale selezionata non lo prevede
                && !GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
            {
                // Cost-centre counterpart of the commessa cleanup above, gated on the causale's
                // GeneraMovimentoCentroDiCosto.
                var rigaDaCancellare = GetMovimentoAnaliticoCdc().Righe.Where(a => a.LinkIdRiga == riga.IdRiga).FirstOrDefault();
                GetMovimentoAnaliticoCdc().Righe.Remove(rigaDaCancellare);
                if (GetMovimentoAnaliticoCdc().Righe.Count() == 0)
                {
                    // An emptied CDC movement records its IdMovCDC and is detached through
                    // SetMovimentoAnaliticoCdcDettagli.
                    IdMovCdcDettagliDaCancellare = GetMovimentoAnaliticoCdc().Testa.IdMovCDC;
                    this.SetMovimentoAnaliticoCdcDettagli(null);
                }
            }

            // Imposto i flag che indicano se ho valorizzato i conti analitici sull document e se ho dei conti analitici di testa
            ImpostaAnaliticaCOM(riga, pianoDeiConti, causaleRigaGeneraCOM);
            ImpostaAnaliticaCDC(riga, pianoDeiConti, causaleRigaGeneraCDC);
        }

        /// <summary>
        /// Metodo che imposta i valori dei conti analitici COM e CDC, considerando la causale selezionata per la riga, il piano dei conti e i conti analitici di default
        /// </summary>
        public void ImpostaContiAnalitici(RigaDocumentoOperativo riga, Boolean causaleRigaGeneraCOM, Boolean causaleRigaGeneraCDC, PianoDeiConti pianoDeiConti, ProdottiArticoli prodottoArticolo, DefaultContoAnalitico defaultContoAnaliticoCDC, DefaultContoAnalitico defaultContoAnaliticoCOM)
        {
            // The CDC account is set before the COM account, and the two are independent. Each is
            // filled only when both the causale and the chart of accounts enable that kind of
            // movement.
            ImpostaContoAnaliticoCDC(riga, causaleRigaGeneraCDC, pianoDeiConti, defaultContoAnaliticoCDC);
            ImpostaContoAnaliticoCom(riga, causaleRigaGeneraCOM, pianoDeiConti, defaultContoAnaliticoCOM);
        }

        public void ImpostaContoAnaliticoCom(RigaDocumentoOperativo riga, Boolean causaleRigaGeneraCOM, PianoDeiConti pianoDeiConti, DefaultContoAnalitico defaultContoAnaliticoCOM)
        {
            // Either switch being off clears the account. When both are on,
            // defaultContoAnaliticoCOM must not be null, because its Conto is read.
            if (!causaleRigaGeneraCOM || !pianoDeiConti.GeneraMovimentoAnaliticoCom)
            {
                riga.ContoAnaliticoCOM = String.Empty;
            }
            else
            {
                riga.ContoAnaliticoCOM = defaultContoAnaliticoCOM.Conto;
            }
        }

        protected void ImpostaContoAnaliticoCDC(RigaDocumentoOperativo riga, Boolean causaleRigaGeneraCDC, PianoDeiConti pianoDeiConti, DefaultContoAnalitico defaultContoAnaliticoCDC)
        {
            // Either switch being off clears the CDC account. Otherwise the default CDC account's
            // Conto is copied, so that default must be supplied.
            if (!causaleRigaGeneraCDC || !pianoDeiConti.GeneraMovimentoAnaliticoCDC)
            {
                riga.ContoAnaliticoCDC = String.Empty;
            }
            else
            {
                riga.ContoAnaliticoCDC = defaultContoAnaliticoCDC.Conto;
            }
        }
        #endregion
    }
}
