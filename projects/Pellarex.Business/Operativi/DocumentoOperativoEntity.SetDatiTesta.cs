/*
 * Fills in the header, footer and rows of an operational document from reference data: accrual
 * periods, analytic flags, promotional free-goods rows, payment terms, warehouse causals, document
 * properties, exchange rate, counterparty defaults, transport costs and the VAT breakdown. These
 * methods share state through CodaDocumento (the footer), ProprietaEDI, CausaleMagazzinoEDI,
 * CambioDocumentoEDI and Impostazioni, and several of them call each other. Call order matters:
 * SetControparte reads ProprietaEDI.CausaleContabileEDI, so SetProprieta must run first. The
 * transport-cost methods convert through CambioDocumentoEDI, which SetCambio sets. Most setters
 * take applicaDefault, which decides whether reference values overwrite what is already on the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;

namespace Pellarex.Operativi
{
    [KnownType(typeof (ProprietaDocumentoVendita))]
    [KnownType(typeof (ProprietaDocumentoAcquisto))]
    [KnownType(typeof (CodaDocumentoOperativo))]
    [KnownType(typeof (OpzioniDocumento))]
    public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
    {
        /// <summary>
        /// Sets the accrual/deferral period of a row. When enabled, the period starts on the date
        /// chosen by ImpostaDataInizioRateiRisconti and runs for NrGiorniRateiRisconti days, end
        /// date included.
        /// </summary>
        public void ImpostaRateiRisconti(RigaDocumentoOperativo riga, bool generaRateiRisconti,short numeroGiorniRateiRisconti)
        {
            // Rows without a ledger account, or whose type does not take accruals, are left
            // completely untouched, including their GeneraRateiRisconti flag.
            if (string.IsNullOrWhiteSpace(riga.ContoContabile) ||!riga.TipoRigaRateiRisconti)
                return;
            riga.GeneraRateiRisconti = generaRateiRisconti;

            if (generaRateiRisconti)
            {
                riga.NrGiorniRateiRisconti = numeroGiorniRateiRisconti;
                riga.DataInizioRateiRisconti = ImpostaDataInizioRateiRisconti(Impostazioni.CompetenzaDaDataDocumento);
                // The minus one makes the range inclusive: with 30 days the end is start plus 29,
                // so start and end together cover 30 calendar days.
                riga.DataFineRateiRisconti = riga.DataInizioRateiRisconti.AddDays((riga.NrGiorniRateiRisconti - 1));
            }
            else
            {
                // When disabled, the day count is cleared and both dates are set to the database
                // null-date sentinel, so no stale period survives.
                riga.NrGiorniRateiRisconti = 0;
                riga.DataInizioRateiRisconti = DBHelper.NullDateValue;
                riga.DataFineRateiRisconti = DBHelper.NullDateValue;
            }
        }


        /// <summary>
        /// Cost-centre analytics need both the chart-of-accounts flag and the row causal's flag.
        /// The causal can only switch generation off, never on.
        /// </summary>
        public virtual void ImpostaAnaliticaCDC(RigaDocumentoOperativo riga, PianoDeiConti pianoDeiConti, bool causaleRigaGeneraCDC)
        {
            // The two-argument overload runs first so that its account-derived flag is then
            // narrowed by the causal flag; reversing the steps would lose the account setting.
            ImpostaAnaliticaCDC(riga, pianoDeiConti);
            riga.GeneraMovimentoAnaliticoCDC = riga.GeneraMovimentoAnaliticoCDC && causaleRigaGeneraCDC;
        }

        /// <summary>
        /// Copies the cost-centre generation flag and the allocation model from the account,
        /// overwriting whatever the row had.
        /// </summary>
        public virtual void ImpostaAnaliticaCDC(RigaDocumentoOperativo riga, PianoDeiConti pianoDeiConti)
        {
            riga.GeneraMovimentoAnaliticoCDC = pianoDeiConti.GeneraMovimentoAnaliticoCDC;
            riga.ModelloRiparto = pianoDeiConti.ModelloRiparto;
        }

        /// <summary>
        /// Same pattern as the cost-centre overload: the account's job-order flag is ANDed with the
        /// causal flag, so either one can disable generation.
        /// </summary>
        public void ImpostaAnaliticaCOM(RigaDocumentoOperativo riga, PianoDeiConti pianoDeiConti, bool causaleRigaGeneraCOM)
        {
            ImpostaAnaliticaCOM(riga, pianoDeiConti);
            riga.GeneraMovimentoAnaliticoCom = riga.GeneraMovimentoAnaliticoCom && causaleRigaGeneraCOM;
        }
        public void ImpostaAnaliticaCOM(RigaDocumentoOperativo riga, PianoDeiConti pianoDeiConti)
        {
            riga.GeneraMovimentoAnaliticoCom = pianoDeiConti.GeneraMovimentoAnaliticoCom;
        }

        /// <summary>
        /// Builds a free-goods row from its parent row. It copies every property except the
        /// identity and state fields, so the new row keeps its own number, id and change state. It
        /// then links the row to the parent and splits the quantity between the two.
        /// </summary>
        public void InserisciRigaOmaggio(RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaOmaggio)
        {
            var ignoraPropieta = new List<string>();
            ignoraPropieta.Add("NumeroRiga");
            ignoraPropieta.Add("IdRiga");
            ignoraPropieta.Add("State");
            // In discount-as-goods mode the free quantity is an ordinary item row with a 100%
            // first discount, and none of the parent's discounts are copied onto it.
            if (Impostazioni.PromozioniScontoMerce)
            {
                ignoraPropieta.Add("Sconto1");
                ignoraPropieta.Add("Sconto2");
                ignoraPropieta.Add("Sconto3");
                ignoraPropieta.Add("Sconto4");
                ignoraPropieta.Add("ScontoAValore");
                ignoraPropieta.Add("ImportoSconto");
                EntityMapper.Copy(riga,rigaOmaggio,ignoraPropieta);
                rigaOmaggio.TipoRiga = TipoRigaDocumento.Articolo;
                rigaOmaggio.Sconto1 = 100;
            }
            else
            {
                // In gift-row mode, discounts are left out only when NoScontoSuOmaggio is set. On
                // active-cycle documents (sales side) the agent discount and commission amounts
                // are also left out.
                if (Impostazioni.NoScontoSuOmaggio)
                {
                    ignoraPropieta.Add("Sconto1");
                    ignoraPropieta.Add("Sconto2");
                    ignoraPropieta.Add("Sconto3");
                    ignoraPropieta.Add("Sconto4");
                    ignoraPropieta.Add("ScontoAValore");
                    ignoraPropieta.Add("ImportoSconto");
                    if (TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                    {
                        ignoraPropieta.Add("ImportoScontoAgenti");
                        ignoraPropieta.Add("ImportoProvvigioneAgenti");
                    }
                }
                EntityMapper.Copy(riga, rigaOmaggio, ignoraPropieta);
                rigaOmaggio.TipoRiga = TipoRigaDocumento.Omaggio;
            }
            // The link uses the parent's IdRiga, so the parent should already have its id when
            // this runs.
            rigaOmaggio.RigaCollegata = riga.IdRiga;

            ImpostaValoriRighePromozione(riga, rigaOmaggio);
        }

        /// <summary>
        /// Splits the parent's quantity into a paid part and a free part by the promotion ratio
        /// QuantitaPagata/QuantitaTotale. Only whole promotion blocks are split, and any remainder
        /// stays paid. QuantitaTotale must be non-zero, because decimal modulo by zero throws
        /// DivideByZeroException.
        /// </summary>
        public void ImpostaValoriRighePromozione(RigaDocumentoOperativo rigaPadre, RigaDocumentoOperativo rigaOmaggio)
        {
            decimal valoreUnitarioRetto = 0;
            decimal valoreUnitarioOmaggio = 0;
            var qtaTot = rigaPadre.Quantita;
            // Worked example: Quantita 10, QuantitaTotale 3, QuantitaPagata 2 gives resto 1 and a
            // rounded quantity of 9, so the paid part is 9*2/3 = 6 and the free part is 3. The
            // parent ends with 7 (6 + 1) and the gift row with 3.
            var resto = qtaTot % ((rigaPadre.QuantitaTotale));
            var qtaTotaleArrotondata = qtaTot - resto;
            valoreUnitarioRetto = (qtaTotaleArrotondata) * (rigaPadre.QuantitaPagata) / (rigaPadre.QuantitaTotale);
            valoreUnitarioOmaggio = (qtaTotaleArrotondata) - (valoreUnitarioRetto);
            rigaPadre.Quantita = valoreUnitarioRetto + resto;
            // Base quantities are recomputed from each row's own conversion factor, so both rows
            // stay consistent with their unit of measure.
            rigaPadre.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaPadre.Quantita * rigaPadre.FattoreConversione);
            rigaOmaggio.Quantita = valoreUnitarioOmaggio;
            rigaOmaggio.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaOmaggio.Quantita*rigaOmaggio.FattoreConversione);
            // If the quantity is too small to form one full block, the free part is 0 and the gift
            // row is taken out of the document's rows.
            if(rigaOmaggio.Quantita == 0)
                GetRigheDocumento<RigaDocumentoOperativo>().Remove(rigaOmaggio);
        }

        /// <summary>
        /// Turns an item row into a note row by clearing every item, stock, price, tax, Intrastat,
        /// lot/serial, packaging and accrual field. Properties not assigned here keep their current
        /// values.
        /// </summary>
        public void TrasformaArticoloInNota(RigaDocumentoOperativo rigaArticolo)
        {
            rigaArticolo.TipoRiga = TipoRigaDocumento.Nota;
            rigaArticolo.Articolo = string.Empty;
            rigaArticolo.Causale1 = string.Empty;
            rigaArticolo.Causale2 = string.Empty;
            rigaArticolo.Deposito1 = string.Empty;
            rigaArticolo.Deposito2 = string.Empty;
            rigaArticolo.UnitaMisura = string.Empty;
            rigaArticolo.UnitaMisuraBase = string.Empty;
            rigaArticolo.Quantita = 0;
            rigaArticolo.QuantitaBase = 0;
            rigaArticolo.Causale1_FlagQtaDisponibile = Segno.Nessuno;
            rigaArticolo.Causale1_MovimentoDaDepositoADeposito = false;
            rigaArticolo.Causale2_FlagQtaDisponibile = Segno.Nessuno;
            rigaArticolo.Causale2_MovimentoDaDepositoADeposito = false;
            rigaArticolo.ClasseNumerazioneLotti = string.Empty;
            rigaArticolo.ClasseNumerazioneMatricole = string.Empty;
            rigaArticolo.ContoContabile = string.Empty;
            rigaArticolo.Cubaggio = 0;
            // These dates are reset to DateTime.MinValue directly, not to DBHelper.NullDateValue
            // as ImpostaRateiRisconti does.
            rigaArticolo.DataConsegna = DateTime.MinValue;
            rigaArticolo.DataFineRateiRisconti = DateTime.MinValue;
            rigaArticolo.DataInizioRateiRisconti = DateTime.MinValue;
            rigaArticolo.DataPresConsegnaConfermata = DateTime.MinValue;
            rigaArticolo.DataPresConsegnaRichiesta = DateTime.MinValue;
            rigaArticolo.DescrizioneListino = string.Empty;
            // The conversion factor is reset to 1 rather than 0, so any later quantity times
            // factor gives 0 instead of depending on a leftover factor.
            rigaArticolo.FattoreConversione = 1;
            rigaArticolo.FattoreConversioneVariabile = false;
            rigaArticolo.GeneraCodiceLottoPreSalvataggio = false;
            rigaArticolo.GeneraCodiceMatricolaPreSalvataggio = false;
            rigaArticolo.GeneraRateiRisconti = false;
            rigaArticolo.GestitoLotti = false;
            rigaArticolo.GestitoMatricole = false;
            rigaArticolo.IdListino = 0;
            rigaArticolo.IdPromozione = 0;
            rigaArticolo.Imponibile = 0;
            rigaArticolo.ImponibileVB = 0;
            rigaArticolo.ImportoConai = 0;
            rigaArticolo.ImportoConaiVB = 0;
            rigaArticolo.ImportoContributoConaiTONEURO = 0;
            rigaArticolo.ImportoNettoRiga = 0;
            rigaArticolo.ImportoNettoRigaVB = 0;
            rigaArticolo.ImportoSconto = 0;
            rigaArticolo.Imposta = 0;
            rigaArticolo.ImpostaVB = 0;
            rigaArticolo.IsContributoRAEE = false;
            rigaArticolo.IsDistintaBase = false;
            rigaArticolo.IsRigaDiMagazzino = false;
            rigaArticolo.Iva = string.Empty;
            rigaArticolo.LottiAutomatici = false;
            rigaArticolo.LottiCaricoAutomatico = false;
            rigaArticolo.LottiScaricoAutomatico = false;
            rigaArticolo.MatricoleAutomatiche = false;
            rigaArticolo.MatricoleCaricoAutomatico = false;
            rigaArticolo.MatricoleScaricoAutomatico = false;
            // The flag is set to true, not cleared, so that the note row is kept out of Intrastat
            // data.
            rigaArticolo.NonGenerareDatiIntrastat = true;
            rigaArticolo.NonStampa = false;
            rigaArticolo.NotaCollegata = 0;
            rigaArticolo.NrGiorniRateiRisconti = 0;
            rigaArticolo.NumeroColli = 0;
            rigaArticolo.PercentualeEsenzioneConai = 0;
            rigaArticolo.PesoLordo = 0;
            rigaArticolo.PesoNetto = 0;
            rigaArticolo.QuantitaConai = 0;
            rigaArticolo.QuantitaDaEvadere = 0;
            rigaArticolo.QuantitaEvasa = 0;
            rigaArticolo.QuantitaPagata = 0;
            rigaArticolo.QuantitaTotale = 0;
            rigaArticolo.Sconto1 = 0;
            rigaArticolo.Sconto2 = 0;
            rigaArticolo.Sconto3 = 0;
            rigaArticolo.Sconto4 = 0;
            rigaArticolo.ScontoAValore = 0;
            rigaArticolo.SoggettoRAEE = false;
            rigaArticolo.TipoArticoloProduzione = TipoArticoloProduzione.NoProduzione;
            rigaArticolo.TipoDistinta = TipoDistintaBase.Nessuno;
            rigaArticolo.TipoListino = TipoListino.Nessuno;
            rigaArticolo.Totale = 0;
            rigaArticolo.TotaleVB = 0;
            rigaArticolo.ValoreUnitario = 0;
            rigaArticolo.ValoreUnitarioNetto = 0;
        }

        /// <summary>
        /// The base implementation has no defaults to apply and returns an empty string. Derived
        /// document types may override it.
        /// </summary>
        public virtual string ImpostaProprietaDefault()
        {
            return string.Empty;
        }

        /// <summary>
        /// Applies payment-term defaults to the footer: collection charges, discount and surcharge
        /// percentages, then the settings hook. It returns without changes if the terms or the
        /// document currency are missing or invalid.
        /// </summary>
        public virtual void SetDefaultPagamento(CondizionePagamento condizioniPagamento)
        {
            if(condizioniPagamento ==null ||!condizioniPagamento.IsValid || ValutaDocumento == null || !ValutaDocumento.IsValid)
                return;
            // Collection charges apply only when they are positive and expressed in the document's
            // currency, compared as text against the enum's ToString(). In every other case they
            // become 0.
            if (condizioniPagamento.SpeseIncasso > 0 &&
                ValutaDocumento.Divisa == condizioniPagamento.DivisaSpeseIncasso.ToString())
            {
                // Even with matching charges, the footer's AddebitaSpeseIncasso flag decides
                // whether they are charged, so that flag must be set before this call.
                if (CodaDocumento.AddebitaSpeseIncasso)
                    CodaDocumento.SpeseIncasso = condizioniPagamento.SpeseIncasso;
                else
                    CodaDocumento.SpeseIncasso = 0;
            }
            else
            {
                CodaDocumento.SpeseIncasso = 0;
            }
            
            CodaDocumento.Sconto = condizioniPagamento.PercentualeSconto;
            // A zero percentage also clears the matching amount, so no stale discount or surcharge
            // amount stays on the footer.
            if (CodaDocumento.Sconto == 0)
                CodaDocumento.ImportoSconto = 0;
            CodaDocumento.Maggiorazione = condizioniPagamento.PercentualeMaggiorazione;
            if (CodaDocumento.Maggiorazione == 0)
                CodaDocumento.ImportoMaggiorazione = 0;

            Impostazioni.SetDefaultPagamento(this,condizioniPagamento);

            // Unless installments are managed manually, any existing opening installments are
            // discarded after the payment terms change.
            if(!ScadenzeManuali && ScadenzeApertura.Count() != 0)
                ScadenzeApertura = new List<RigaScadenza>();
        }

        /// <summary>
        /// Initialises a new row from its type. Stock-moving types get quantity 1, unless the
        /// NuovaRigaQtaZero setting asks for 0. Most types inherit the header's warehouse causals
        /// and deposit.
        /// </summary>
        public void SetCausaliDepositoDaTipoRiga(RigaDocumentoOperativo riga)
        {
            if (riga.TipoRiga != TipoRigaDocumento.Nota &&riga.TipoRiga != TipoRigaDocumento.Nessuno 
                && !Impostazioni.NuovaRigaQtaZero)
                riga.Quantita = 1;
            else
                riga.Quantita = 0;

            // Notes, processing rows and packaging rows carry no stock movement, so all four
            // causal and deposit fields are blanked. In the other branch Deposito2 is not
            // assigned.
            if (riga.TipoRiga != TipoRigaDocumento.Nota && riga.TipoRiga != TipoRigaDocumento.Lavorazione && riga.TipoRiga != TipoRigaDocumento.Imballo)
            {
                riga.Causale1 = CausaleMagazzino;
                riga.Deposito1 = Deposito;
                riga.Causale2 = ProprietaEDI.CausaleMagazzino2;
            }
            else
            {
                riga.Causale1 = string.Empty;
                riga.Deposito1 = string.Empty;
                riga.Causale2 = string.Empty;
                riga.Deposito2 = string.Empty;
            }

            // Gift rows use the properties' dedicated gift causal in place of the header causal,
            // when one is configured.
            if (riga.TipoRiga == TipoRigaDocumento.Omaggio && ProprietaEDI != null && !string.IsNullOrEmpty(ProprietaEDI.CausaleOmaggi))
            {
                riga.Causale1 = ProprietaEDI.CausaleOmaggi;
            }
        }

        /// <summary>
        /// Copies weights, volume and package count from the product lookup. With modificaQta, only
        /// positive values overwrite the row, so a zero from the lookup keeps the current figure.
        /// Without it, every value is copied, zeros included.
        /// </summary>
        public virtual void SetPesoColliArticolo(RigaDocumentoOperativo riga, ProdottiPesiColliResult prodottiPesiColliResult, bool modificaQta)
        {
            if (modificaQta)
            {
                if(prodottiPesiColliResult.PesoNetto > 0)
                    riga.PesoNetto = prodottiPesiColliResult.PesoNetto;
                if(prodottiPesiColliResult.PesoLordo > 0)
                    riga.PesoLordo = prodottiPesiColliResult.PesoLordo;
                if(prodottiPesiColliResult.Cubaggio > 0)
                    riga.Cubaggio = prodottiPesiColliResult.Cubaggio;
            }
            else
            {
                riga.PesoNetto = prodottiPesiColliResult.PesoNetto;
                riga.PesoLordo = prodottiPesiColliResult.PesoLordo;
                riga.Cubaggio = prodottiPesiColliResult.Cubaggio;
            }
            if (prodottiPesiColliResult.PezziPerCollo > 0)
            {
                // Package count is the ceiling of base quantity over pieces per package. For
                // example, 25 pieces at 12 per package gives a floor of 2 and a remainder of 1, so
                // 3 packages.
                var numeroColli = System.Convert.ToInt32(Math.Floor(prodottiPesiColliResult.QuantitaBase/prodottiPesiColliResult.PezziPerCollo));
                if (prodottiPesiColliResult.QuantitaBase%(decimal) prodottiPesiColliResult.PezziPerCollo != 0)
                    numeroColli++;
                riga.NumeroColli = numeroColli;
            }
            else
            {
                // Without a pieces-per-package figure, the lookup's own package count is used,
                // following the same positive-only rule when modificaQta is set.
                if (modificaQta)
                {
                    if(prodottiPesiColliResult.NumeroColli > 0)
                        riga.NumeroColli = prodottiPesiColliResult.NumeroColli;
                }
                else
                {
                    riga.NumeroColli = prodottiPesiColliResult.NumeroColli;
                }
            }
        }

        /// <summary>
        /// Runs the base header-causal logic and then, only when applicaDefault is set, fills
        /// related header fields from CausaleMagazzinoEDI.
        /// </summary>
        public override void SetCausaleMagazzinoTesta(CausaliMagazzino causaleMagazzino, bool applicaDefault)
        {
            base.SetCausaleMagazzinoTesta(causaleMagazzino, applicaDefault);

            if (applicaDefault)
            {
                // The Intrastat causal is filled only on Intrastat documents that do not have one
                // yet, so a value chosen earlier is kept.
                if(Intrastat && string.IsNullOrWhiteSpace(CausaleIntrastat))
                    CausaleIntrastat = CausaleMagazzinoEDI.CausaleIntrastat;

                // SegueFattura is taken from the causal only for the listed document types. Other
                // types keep their current value.
                if (TipoDocumento == TipologiaDocumento.Fattura || TipoDocumento == TipologiaDocumento.MovimentizzataInDDT 
                    || TipoDocumento == TipologiaDocumento.NotaDiCredito || TipoDocumento == TipologiaDocumento.DDT 
                    || TipoDocumento == TipologiaDocumento.Preventivo || TipoDocumento == TipologiaDocumento.NotaDiDebito
                    || TipoDocumento == TipologiaDocumento.OrdinatoFornitore || TipoDocumento == TipologiaDocumento.LottoProduzioneCarico)
                    SegueFattura = CausaleMagazzinoEDI.SegueFattura;

                // Deposit, second causal and second deposit are defaults only: each is filled when
                // blank and never overwrites an existing value.
                if (string.IsNullOrWhiteSpace(Deposito) && CausaleMagazzinoEDI != null)
                    Deposito = CausaleMagazzinoEDI.Deposito1;

                if (string.IsNullOrWhiteSpace(CausaleMagazzino2) && CausaleMagazzinoEDI != null)
                    CausaleMagazzino2 = CausaleMagazzinoEDI.Causale2;

                if (string.IsNullOrWhiteSpace(Deposito2) && CausaleMagazzinoEDI != null)
                    Deposito2 = CausaleMagazzinoEDI.Deposito2;
            }
        }

        /// <summary>
        /// Stores the second warehouse causal. When applicaDefault is set, the causal's first
        /// deposit becomes the header's second deposit, overwriting any existing value.
        /// </summary>
        public virtual void SetCausaleMagazzino2Testa(CausaliMagazzino causaleMagazzino, bool applicaDefault)
        {
            CausaleMagazzino2EDI = causaleMagazzino;
            if(applicaDefault)
                Deposito2 = causaleMagazzino.Deposito1;
        }

        /// <summary>
        /// Stores the document properties and copies settings from them in three tiers. Some
        /// settings are copied on every call. Some are copied only on new documents. Header
        /// defaults are copied only when applicaDefault is set.
        /// </summary>
        public virtual void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            // ProprietaEDI is assigned first because the lines below, and methods such as
            // SetControparte and SetCausaliDepositoDaTipoRiga, read it.
            ProprietaEDI = proprietaDocumento;

            DataListinoDaDataConsegna = ProprietaEDI.DataListinoDaDataConsegna;
            TipoControlloDisponibilita = ProprietaEDI.TipoControllo;
            ControlloSottoscortaSalvataggio = ProprietaEDI.ControlloSottoscortaSalvataggio;

            Impostazioni.SetDettagliMovimentazione(ProprietaEDI.DettagliMovimentazioneObbligatori, ProprietaEDI.ScaricaDettagliAutomatici, ProprietaEDI.CaricaDettagliAutomatici);
            Impostazioni.SetParametriDisponibileDettagli(ProprietaEDI);

            // Pricing mode, calculation basis and row recalculation are fixed only while the
            // document is still being added, so changing properties on a saved document does not
            // alter how its values were computed.
            if (EntityState == CardEntityState.Added)
            {
                ValoreUnitarioIvato = proprietaDocumento.TipoValoreUnitario == TipoValoreUnitario.Ivato;
                CalcoliSuImponibile = proprietaDocumento.CalcoliSuImponibile;
                RicalcolaValoriRigheImportate = proprietaDocumento.RicalcolaValoriRighe;

                // The job-order causal is copied only with the job-order module licensed, a
                // non-blank value in the properties, applicaDefault set, and no causal already on
                // the document.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse) 
                    && !string.IsNullOrWhiteSpace(proprietaDocumento.CodCausaleCommessa) & applicaDefault && string.IsNullOrWhiteSpace(CodCausaleCommessa))
                    CodCausaleCommessa = proprietaDocumento.CodCausaleCommessa;

                Impostazioni.SetProprieta(proprietaDocumento);
            }

            if (applicaDefault)
            {
                Accompagnatoria = proprietaDocumento.Accompagnatoria;
                if(!string.IsNullOrWhiteSpace(proprietaDocumento.SezionaleIva))
                    SezionaleIva = proprietaDocumento.SezionaleIva;
                if(!string.IsNullOrWhiteSpace(proprietaDocumento.CausaleMagazzino1))
                    CausaleMagazzino = proprietaDocumento.CausaleMagazzino1;
                // An explicit deposit in the properties wins. Otherwise the deposit derived from
                // the warehouse setting is used, and if both are blank the current deposit stays.
                if (!string.IsNullOrWhiteSpace(proprietaDocumento.Deposito1))
                    Deposito = proprietaDocumento.Deposito1;
                else if (!string.IsNullOrWhiteSpace(proprietaDocumento.DepositoDaMagazzino))
                    Deposito = proprietaDocumento.DepositoDaMagazzino;

                // On Intrastat documents the causal follows the same fallback: explicit value
                // first, then the one derived from the warehouse setting.
                if (Intrastat)
                {
                    if(!string.IsNullOrWhiteSpace(proprietaDocumento.CausaleIntrastat))
                        CausaleIntrastat = proprietaDocumento.CausaleIntrastat;
                    else if(!string.IsNullOrWhiteSpace(proprietaDocumento.CausaleIntraDaMagazzino))
                        CausaleIntrastat = proprietaDocumento.CausaleIntraDaMagazzino;
                }
            }
        }

        /// <summary>
        /// Sets the document exchange. Null clears it and resets Fixing to 1. A non-null but
        /// invalid exchange leaves the current exchange, currency and fixing unchanged.
        /// </summary>
        public virtual void SetCambio(Cambio cambio, bool applicaDefault)
        {
            if (cambio != null)
            {
                if (cambio.IsValid)
                {
                    CambioDocumentoEDI = cambio;
                    Divisa = cambio.ValutaDocumento.Divisa;

                    // The rate is taken from the exchange only with applicaDefault, so a manually
                    // entered fixing survives a currency refresh.
                    if(applicaDefault)
                        Fixing = CambioDocumentoEDI.Fixing;
                }
            }
            else
            {
                CambioDocumentoEDI = null;
                Fixing = 1;
            }
        }

        /// <summary>
        /// Applies counterparty defaults to header, footer and numbering. All of that runs only
        /// when there is no blocking message and applicaDefault is set. The final settings call at
        /// the end runs in every case. ProprietaEDI and its CausaleContabileEDI must already be
        /// set.
        /// </summary>
        public virtual void SetControparte(ControparteResult controparteResult, bool applicaDefault)
        {
            if (controparteResult.MessaggioBlocco == null && applicaDefault)
            {
                if(ProprietaEDI.CausaleContabileEDI.TipoAnagrafica != TipoAnagraficaOperativa.SoggettoValuta)
                    ContoClienteFornitore = controparteResult.CodiceConto;

                // The exchange is switched before Divisa is overwritten below, because the
                // comparison needs the document's old currency.
                if (Divisa != controparteResult.Divisa && !string.IsNullOrWhiteSpace(controparteResult.Divisa))
                    SetCambio(controparteResult.CambioControparte, true);

                // The currency falls back to the user context's base currency when the
                // counterparty has none. If both are blank, Divisa keeps its value.
                if (!string.IsNullOrWhiteSpace(controparteResult.Divisa))
                {
                    Divisa = controparteResult.Divisa;
                }
                else if (!string.IsNullOrWhiteSpace(CurrentUserContext.DivisaBase(UserContext.Current)))
                {
                    Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
                }
                        

                if (!string.IsNullOrWhiteSpace(controparteResult.Area))
                    Area = controparteResult.Area;

                // The Intrastat flag comes from the counterparty only with the module licensed,
                // and orders keep their own flag.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Intrastat))
                {
                    if(TipoDocumento != TipologiaDocumento.Ordinato)
                        Intrastat = controparteResult.Intrastat;
                    if (Intrastat)
                    {
                        if(!string.IsNullOrWhiteSpace(controparteResult.CausaleIntrastat))
                            CausaleIntrastat = controparteResult.CausaleIntrastat;
                        // When the counterparty gives no Intrastat causal, the header warehouse
                        // causal's one is used if present.
                        if (string.IsNullOrWhiteSpace(CausaleIntrastat) && CausaleMagazzinoEDI != null &&!string.IsNullOrWhiteSpace(CausaleMagazzinoEDI.CausaleIntrastat))
                            CausaleIntrastat = CausaleMagazzinoEDI.CausaleIntrastat;
                    }
                }

                // Payment terms are applied only when installments are not manual.
                if (!string.IsNullOrWhiteSpace(controparteResult.CondizionePagamento) && !ScadenzeManuali)
                {
                    CondizionePagamento = controparteResult.CondizionePagamento;
                    SetDefaultPagamento(controparteResult.CondizionePagamentoEDI);
                    // The percentages are copied again here because SetDefaultPagamento returns
                    // early when the document currency is invalid. This keeps them set from valid
                    // terms even in that case.
                    if (controparteResult.CondizionePagamentoEDI.IsValid)
                    {
                        CodaDocumento.Sconto = controparteResult.CondizionePagamentoEDI.PercentualeSconto;
                        CodaDocumento.Maggiorazione = controparteResult.CondizionePagamentoEDI.PercentualeMaggiorazione;
                    }
                }

                // Carrier, transport, bank and charge settings are not applied when the
                // counterparty type is a bank.
                if (TipologiaAnagrafica != TipoAnagrafica.Banca)
                {
                    if(!string.IsNullOrWhiteSpace(controparteResult.Porto))
                        CodaDocumento.Porto = controparteResult.Porto;
                    if (controparteResult.IdVettore1 != 0)
                    {
                        CodaDocumento.Vettore1 = controparteResult.IdVettore1;
                        IdCategoriaVettore = controparteResult.IdCategoriaVettore;
                    }
                    if (controparteResult.IdVettore2 != 0)
                        CodaDocumento.Vettore2 = controparteResult.IdVettore2;
                    if (controparteResult.IdVettore3 != 0)
                        CodaDocumento.Vettore3 = controparteResult.IdVettore3;
                    // The company bank is not taken on delivery-note documents.
                    if((TipoDocumento != TipologiaDocumento.DDT &&
                        TipoDocumento != TipologiaDocumento.MovimentizzataInDDT) && controparteResult.IdBancaDitta != 0)
                        BancaDitta = controparteResult.IdBancaDitta;
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
                    {
                        CodaDocumento.TipologiaTariffario = controparteResult.TipologiaTariffario;
                        CodaDocumento.Network = controparteResult.Network;
                    }

                    // Fixed carrier charges apply only when shipping is charged and cost
                    // categories are not in use. They are converted through CambioDocumentoEDI, so
                    // the exchange must already be set.
                    if(controparteResult.AddebitaSpeseSpedizione && !controparteResult.UsaCategorieCostoTrasporto)
                        SetSpeseTrasporto(controparteResult.SpeseVettore1, controparteResult.SpeseVettore2, controparteResult.SpeseVettore3);

                    // These flags are set before the second SetDefaultPagamento call, so
                    // collection charges now follow this counterparty's AddebitaSpeseIncasso. The
                    // call at 443 still saw the previous value.
                    CodaDocumento.AddebitaSpeseIncasso = controparteResult.AddebitaSpeseIncasso;
                    CodaDocumento.AddebitaBolli = controparteResult.AddebitaBolli;
                    SetDefaultPagamento(controparteResult.CondizionePagamentoEDI);
                }

                CodaDocumento.AddebitaSpeseSpedizione = controparteResult.AddebitaSpeseSpedizione;
                CodaDocumento.UsaCategorieCostoTrasporto = controparteResult.UsaCategorieCostoTrasporto;

                SoggettoDichiarazioneIntento = controparteResult.SoggettoDichiarazioneIntento;
                // Footer charges become exempt for declaration-of-intent counterparties, non-EU
                // ones, and EU ones on active-cycle documents. The flag is only ever set to true
                // here, never cleared.
                if(SoggettoDichiarazioneIntento || 
                    (controparteResult.TipoNazioneControparte == TipoNazione.ExtraCee)
                    || (controparteResult.TipoNazioneControparte ==TipoNazione.Cee && TipoFamiglia == TipoFamigliaDocumento.CicloAttivo))
                    EsenzioneSpeseCoda = true;

                IdDichiarazione = controparteResult.IdDichiarazione;
                IvaEsigibilitaDifferita = controparteResult.IvaEsigibilitaDifferita;
                ImpostaIvaEsigibilitaDifferita();

                // Accounting documents take the counterparty's numbering, and its VAT register if
                // given, only when no number has been assigned yet. Other documents take just the
                // register, except delivery notes.
                if (DocumentoContabile)
                {
                    if (!NumerazioneGiaAssegnata &&
                        ProprietaEDI.CausaleContabileEDI.TipoAnagrafica != TipoAnagraficaOperativa.SoggettoValuta  && controparteResult.NumerazioneDocumentoEDI != null && controparteResult.NumerazioneDocumentoEDI.IsValid)
                    {
                        if(!string.IsNullOrWhiteSpace(controparteResult.SezionaleIva) )
                            SezionaleIva = controparteResult.SezionaleIva;
                        SetNumerazioneDocumento(controparteResult.NumerazioneDocumentoEDI, true, true);
                    }
                }
                else
                {
                    if(!string.IsNullOrWhiteSpace(controparteResult.SezionaleIva) && 
                        TipoDocumento != TipologiaDocumento.DDT && TipoDocumento != TipologiaDocumento.MovimentizzataInDDT)
                        SezionaleIva = controparteResult.SezionaleIva;
                }

                // Counterparty notes are inserted automatically only when the counterparty asks
                // for it and has notes.
                if (controparteResult.EsplodiNoteInAutomatico && controparteResult.Note != null)
                {
                    InserisciNoteControparte(controparteResult.Note.ToList());
                }

                FiscalitaAgevolata = controparteResult.FiscalitaAgevolata;
            }

            // Runs even when the block above was skipped, so settings-level counterparty data such
            // as VAT on gifts and the default VAT rate are always refreshed.
            Impostazioni.SetControparte(this, controparteResult.AddebitaIvaSuOmaggi, controparteResult.PosizioneNoteImportatore, controparteResult.AliquotaIva, controparteResult.Categoria, controparteResult.TipoNazioneControparte);
        }

        /// <summary>
        /// The base implementation does nothing with the VAT register.
        /// </summary>
        public virtual void SetSezionaleIva(SezionaliIVA sezionale)
        {

        }

        /// <summary>
        /// Shipping charges are the sum of the three carrier amounts, each converted by the current
        /// exchange.
        /// </summary>
        public void SetSpeseTrasporto(decimal speseVettore1, decimal speseVettore2, decimal speseVettore3)
        {
            CodaDocumento.SpeseSpedizione = CambioDocumentoEDI.Controvalore(speseVettore1) +
                                            CambioDocumentoEDI.Controvalore(speseVettore2) +
                                            CambioDocumentoEDI.Controvalore(speseVettore3);
        }

        /// <summary>
        /// Updates the expected cost of transport-service rows that match a priced service, taking
        /// the first row with the same service code. Priced services with no matching row are
        /// ignored.
        /// </summary>
        public void SetCostiServiziTrasporto(List<RigaServizioTrasportoEdi> serviziValorizzati)
        {
            foreach (RigaServizioTrasportoEdi servizio in serviziValorizzati)
            {
                var rigaTrasporto = RigheServiziTrasporto.FirstOrDefault(p => p.Servizio == servizio.Servizio);
                if (rigaTrasporto != null)
                {
                    rigaTrasporto.CostoAtteso = servizio.CostoAtteso;
                    // Unchanged rows are marked Modified so the change is persisted. Rows already
                    // Added or Modified keep their state.
                    rigaTrasporto.State = rigaTrasporto.State == Pellarex.EstroAF.EntityState.Unchanged
                                              ? Pellarex.EstroAF.EntityState.Modified
                                              : rigaTrasporto.State;
                }
            }
        }

        /// <summary>
        /// Total shipping is the given amount plus the expected costs of all transport-service
        /// rows, including rows not in the priced list. The base-currency amount is then derived
        /// through the exchange.
        /// </summary>
        public void SetSpeseTrasporto(decimal speseTrasporto, List<RigaServizioTrasportoEdi> serviziValorizzati)
        {
            SetCostiServiziTrasporto(serviziValorizzati);
            CodaDocumento.SpeseSpedizione = speseTrasporto + 
                                            RigheServiziTrasporto.Sum(p => p.CostoAtteso);
            CodaDocumento.SpeseSpedizioneVB = CambioDocumentoEDI.ControvaloreVB(CodaDocumento.SpeseSpedizione);
        }

        /// <summary>
        /// Stores the VAT breakdown and pushes the document's tax-rounding and calculation-basis
        /// flags into it. Later changes to those flags reach it only if this is called again.
        /// </summary>
        public virtual void SetCastellettoIva(CastellettoIva castelletto)
        {
            CastellettoIvaEDI = castelletto;
            CastellettoIvaEDI.QuadraImpostaInValuta = QuadraImpostaInValuta;
            CastellettoIvaEDI.CalcoliSuImponibile = CalcoliSuImponibile;
        }
    }
}
