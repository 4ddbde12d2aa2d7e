/*
 * Represents a supplier order whose rows are Base, MateriaPrima or ProdottoFinito lines, built on
 * the purchase document base class. Supplier data flows from SetControparte into
 * ImpostazioneMateriePrime and the header. SetMateriaPrimaDaFatturare copies those settings onto
 * raw-material rows, and SetRigaDocumento fills rows from header dates and server results. The
 * per-row DaFatturare flag runs through most of the class. It clears warehouse causali and
 * deposits, decides which rows reach the VAT summary in SommaRighe, and relaxes the row checks in
 * OnIsValid. CalcolaTotali zeroes amounts first and then rebuilds totals from the rows in a fixed
 * order.
 */
using Pellarex.Acquisti;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Agenti;

namespace Pellarex.Terzisti
{
    /// <summary>
    /// The KnownType attribute lets the data contract serializer handle CodaOrdineDiLavorazione
    /// instances that are reached through more general members, such as the inherited coda that the
    /// CodaDocumento property below casts.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(CodaOrdineDiLavorazione))]
    public class OrdineDiLavorazioneEntity : DocumentoAcquistoEntity
    {
        /// <summary>
        /// Backing fields for the persisted properties. Each setter compares against the stored
        /// value and raises the changing and changed notifications only when the value differs, so
        /// assigning an equal value does nothing.
        /// </summary>
        private string mClasseOrdine;
        private StatoFatturazioneDocumento mStatoFatturazione;
        private DateTime mDataInvioMateriePrime;
        private bool mGeneraAnaliticaComTerz;

        /// <summary>
        /// mCausale and mProtocollo back the overridden CausaleMagazzino and Protocollo. Reads and
        /// writes through those properties use these fields and never call the base
        /// implementations.
        /// </summary>
        private bool mAbilitaGestioneDateValidita;
        private string mCausale;
        private int mProtocollo;

        /// <summary>
        /// Classe Ordine.
        /// </summary>
        [Required]
        [DataMember(Name = "OL1")]
        [Column(Name = "CodClasse")]
        public string ClasseOrdine
        {
            // The class is also returned as CodiceNumerazione. OnIsValid requires it for added or
            // modified orders, and a null, empty or whitespace value produces an error on
            // ClasseOrdine.
            get { return mClasseOrdine; }
            set
            {
                if (mClasseOrdine != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdine");
                    mClasseOrdine = value;
                    RaiseNotifyPropertyChanged("ClasseOrdine");
                }
            }
        }

        /// <summary>
        /// Stato della fatturazione.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "OL2")]
        [Column(Name = "StatoFatturazione")]
        public StatoFatturazioneDocumento StatoFatturazione
        {
            get { return mStatoFatturazione; }
            set
            {
                if (mStatoFatturazione != value)
                {
                    RaiseNotifyPropertyChanging("StatoFatturazione");
                    mStatoFatturazione = value;
                    RaiseNotifyPropertyChanged("StatoFatturazione");
                }
            }
        }

        /// <summary>
        /// Data di invio Materie Prime.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "OL3")]
        [Column(Name = "DataInvioMatPrime")]
        public DateTime DataInvioMateriePrime
        {
            // When this date is not a null date according to DBHelper.IsNullDate, SetRigaDocumento
            // copies it onto each row that is not a ProdottoFinito row.
            get { return mDataInvioMateriePrime; }
            set
            {
                if (mDataInvioMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging("DataInvioMateriePrime");
                    mDataInvioMateriePrime = value;
                    RaiseNotifyPropertyChanged("DataInvioMateriePrime");
                }
            }
        }

        /// <summary>
        /// When true, OnIsValid rejects the order if TipoGenerazioneMovimentoAna is Nessuna.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraAnaliticaComTerz")]
        public bool GeneraAnaliticaComTerz
        {
            get { return mGeneraAnaliticaComTerz; }
            set
            {
                if (mGeneraAnaliticaComTerz != value)
                {
                    RaiseNotifyPropertyChanging("GeneraAnaliticaComTerz");
                    mGeneraAnaliticaComTerz = value;
                    RaiseNotifyPropertyChanged("GeneraAnaliticaComTerz");
                }
            }
        }

        /// <summary>
        /// Unlike the neighbouring properties, this one carries a DataMember attribute but no
        /// Column attribute, so this class declares no column mapping for it.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        /// <summary>
        /// Hides the inherited coda with a typed view. The getter casts and throws
        /// InvalidCastException if the stored coda is of another type. The setter accepts only
        /// CodaOrdineDiLavorazione values. SetControparte and OnIsValid read the carico prodotto
        /// finito fields through this property.
        /// </summary>
        public new CodaOrdineDiLavorazione CodaDocumento
        {
            get { return (CodaOrdineDiLavorazione)base.CodaDocumento; }
            set
            {
                base.CodaDocumento = value;
            }
        }

        /// <summary>
        /// L'Ordine non genera il movimento di prima nota.
        /// </summary>
        public override bool GeneraPrimaNota
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gli ordini non generano scadenze
        /// </summary>
        public override bool GeneraScadenze
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Fixed to false, like GeneraPrimaNota and GeneraScadenze, regardless of row contents.
        /// </summary>
        public override bool GeneraIntrastat
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Per gli ordini la causale non è ereditata dalle impostazioni e il campo «Causale» standard diventa la Causale Principale (Causale Magazzino).
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        [Required]
        public override string CausaleMagazzino
        {
            get
            {
                return mCausale;
            }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino");
                }
            }
        }

        [DataMember]
        [Column(Name = "Protocollo")]
        public override int Protocollo
        {
            get
            {
                return mProtocollo;
            }
            set
            {
                if (mProtocollo != value)
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        /// <summary>
        /// Numbering is keyed on the order class, so changing ClasseOrdine changes the code this
        /// document is numbered under.
        /// </summary>
        public override string CodiceNumerazione
        {
            get { return this.ClasseOrdine; }
        }

        /// <summary>
        /// Family, document type and counterparty type are constants here. The two that carry
        /// Column attributes report OrdineLavorazione and Fornitore for every instance.
        /// </summary>
        public override TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.Ordine; }
        }

        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.OrdineLavorazione; }
        }

        /// <summary>
        /// The constant Fornitore matches SetControparte, which casts every counterparty result to
        /// FornitoreResult.
        /// </summary>
        [Column(Name = "TipoAnagrafica")]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get { return TipoAnagrafica.Fornitore; }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so it is null until assigned.
        /// SetControparte and SetMateriaPrimaDaFatturare dereference it without a check, so it must
        /// be set before either of them runs.
        /// </summary>
        [DataMember]
        public ImpostazioniMateriePrime ImpostazioneMateriePrime { get; set; }
    

        /// <summary>
        /// Starts from the base detail list and adjusts entries whose parent row is marked
        /// DaFatturare. For those entries, lot, serial and variant management is switched off and
        /// DaFatturare is set. Other detail entries are returned unchanged.
        /// </summary>
        public override List<RigaDocumentoDettagliata> GetRigheDettagliate()
        {
            List<RigaDocumentoDettagliata> righeDettaglio = base.GetRigheDettagliate();

            //Se l'ordine è da fatturare devo gestire il flag da fatturare presente sugli ordini
            foreach(var riga in GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(a => a.DaFatturare))
            {
                   // Several detail entries can share one IdRiga, and every matching entry is
                   // updated, not only the first.
                   righeDettaglio.Where(a => a.IdRiga == riga.IdRiga).ToList().ForEach(a =>
                   {
                       a.GestitoLotti = false;
                       a.GestitoMatricole = false;
                       a.GestitoVarianti = false;
                       a.DaFatturare = true;
                   });
            }
            

            return righeDettaglio;
        }

        /// <summary>
        /// Modifica una coda della testata in base ad un controparte e ne propaga le modifiche a tutte le righe.
        /// </summary>
        /// <param name="controparteResult">controparteResult</param>
        /// <param name="applicaDefault">Indica se vanno recuperate le impostazioni di default da anagrafica</param>
        public override void SetControparte(ControparteResult controparteResult, bool applicaDefault)
        {
            // The base call runs first, so the supplier-specific values below take precedence over
            // anything the base assigned to the same properties.
            base.SetControparte(controparteResult, applicaDefault);

            // The cast assumes the counterparty is a FornitoreResult; any other type throws
            // InvalidCastException. Deposito1 receives the company deposit and Deposito2 the
            // subcontractor deposit. This happens whether or not applicaDefault is set, so the
            // raw-material settings always follow the current supplier.
            ImpostazioneMateriePrime.Deposito1 = ((FornitoreResult)controparteResult).DepositoAzienda;
            ImpostazioneMateriePrime.Deposito1_GestisceUbicazioni = ((FornitoreResult)controparteResult).DepositoAzienda_GestisceUbicazioni;
            ImpostazioneMateriePrime.Deposito1_NumeroCoordinate = ((FornitoreResult)controparteResult).DepositoAzienda_NumeroCoordinate;
            ImpostazioneMateriePrime.Deposito1_UbicazioniFacoltative = ((FornitoreResult)controparteResult).DepositoAzienda_UbicazioniFacoltative;

            ImpostazioneMateriePrime.Deposito2 = ((FornitoreResult)controparteResult).DepositoTerzista;
            ImpostazioneMateriePrime.Deposito2_GestisceUbicazioni = ((FornitoreResult)controparteResult).DepositoTerzista_GestisceUbicazioni;
            ImpostazioneMateriePrime.Deposito2_NumeroCoordinate = ((FornitoreResult)controparteResult).DepositoTerzista_NumeroCoordinate;
            ImpostazioneMateriePrime.Deposito2_UbicazioniFacoltative = ((FornitoreResult)controparteResult).DepositoTerzista_UbicazioniFacoltative;

            // Header deposit and carico prodotto finito fields are overwritten only when defaults
            // are requested. Without defaults, values the user already chose stay in place.
            if (applicaDefault)
            {
                this.Deposito = ((FornitoreResult)controparteResult).DepositoAzienda;

                CodaDocumento.IdIndirizzoCaricoProdottoFinito = ((FornitoreResult)controparteResult).IdIndirizzoCaricoPF;
                CodaDocumento.TerzistaCaricoProdottoFinito = ((FornitoreResult)controparteResult).TerzistaCaricoProdottoFinito;
                CodaDocumento.IndirizzoTerzistaCaricoProdottoFinito = ((FornitoreResult)controparteResult).IndirizzoTerzistaCaricoProdottoFinito;
            }
        }

        /// <summary>
        /// Modifica una coda della testata in base alle proprietà documento e ne propaga le modifiche a tutte le righe.
        /// </summary>
        /// <param name="proprietaDocumento">elemento della proprietà documento da applicare alla testata ed eventualmente alle righe.</param>
        /// <param name="applicaDefault">true se si vuole applicare il valore di default di proprietà documento alla testata e alle righe</param>
        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);

            // The order class comes from the document properties only when defaults are applied.
            // Otherwise the current ClasseOrdine is kept.
            if (applicaDefault)
            {
                ClasseOrdine = proprietaDocumento.ClasseOrdine;
            }
        }

        /// <summary>
        /// Si assicura della presenza della riga sulla collection delle righe passata come parametro. Se la riga non è presente aggiunge la riga
        /// </summary>
        /// <param name="rigaBase">Valori da inserire nella riga</param>
        /// <param name="rigaDocumentoBaseResult">Valori provenienti dall'estrazione dal server</param>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            // The code below dereferences this cast result without a check. It relies on rigaBase
            // being a RigaDocumentoOrdineDiLavorazione.
            RigaDocumentoOrdineDiLavorazione rigaOrdineLavoro = rigaBase as RigaDocumentoOrdineDiLavorazione;

            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);


            // ProdottoFinito rows take the requested and confirmed delivery dates from the header,
            // and every other row type takes DataInvioMateriePrime. A header date is copied only
            // when it is not a null date, so an empty header date leaves the row's own value
            // untouched.
            if (rigaBase.TipoRiga == TipoRigaDocumento.ProdottoFinito)
            {
                if (!DBHelper.IsNullDate(this.DataPresConsConfermata))
                {
                    rigaOrdineLavoro.DataPresConsegnaConfermata = this.DataPresConsConfermata;
                }

                if (!DBHelper.IsNullDate(this.DataPresConsRichiesta))
                {
                    rigaOrdineLavoro.DataPresConsegnaRichiesta = this.DataPresConsRichiesta;
                }
            }
            else
            {
                if (!DBHelper.IsNullDate(this.DataInvioMateriePrime))
                {
                    rigaOrdineLavoro.DataInvioMateriePrime = DataInvioMateriePrime;
                }
            }

            // With a null result only the date copying above happens, and causali, deposits and
            // costing fields stay as they are.
            if (rigaDocumentoBaseResult != null)
            {
                // Casting to RigaDocumentoAcquistoResult assumes the server result is of that
                // type. DaFatturare is read before the branch below because the branch depends on
                // it.
                rigaOrdineLavoro.DaFatturare = ((RigaDocumentoAcquistoResult)rigaDocumentoBaseResult).DaFatturare;

                // Base rows, and any row marked DaFatturare, get Causale1 and Deposito1 cleared.
                // Deposito1_UbicazioniFacoltative is set to true. The early return skips the
                // costing fields below, so a DaFatturare MateriaPrima row never receives
                // TipoValorizzazioneCosto or revision ids here.
                if (rigaOrdineLavoro.TipoRiga == TipoRigaDocumento.Base || rigaOrdineLavoro.DaFatturare)
                {
                    rigaOrdineLavoro.Causale1 = string.Empty;
                    rigaOrdineLavoro.Causale1_FlagQtaDisponibile = Segno.Nessuno;
                    rigaOrdineLavoro.Causale1_MovimentoDaDepositoADeposito = false;
                    rigaOrdineLavoro.Deposito1 = string.Empty;
                    rigaOrdineLavoro.Deposito1_GestisceUbicazioni = false;
                    rigaOrdineLavoro.Deposito1_NumeroCoordinate = 0;
                    rigaOrdineLavoro.Deposito1_UbicazioniFacoltative = true;
                    return;
                }
                else if (rigaOrdineLavoro.TipoRiga == TipoRigaDocumento.MateriaPrima)
                {
                    rigaOrdineLavoro.Causale1 = rigaDocumentoBaseResult.Causale1;
                    rigaOrdineLavoro.Causale1_FlagQtaDisponibile = rigaDocumentoBaseResult.Causale1_FlagQtaDisponibile;
                    rigaOrdineLavoro.Causale1_MovimentoDaDepositoADeposito = rigaDocumentoBaseResult.Causale1_MovimentoDaDepositoADeposito;
                    rigaOrdineLavoro.Causale2 = rigaDocumentoBaseResult.Causale2;
                    rigaOrdineLavoro.Causale2_FlagQtaDisponibile = rigaDocumentoBaseResult.Causale2_FlagQtaDisponibile;
                    rigaOrdineLavoro.Causale2_MovimentoDaDepositoADeposito = rigaDocumentoBaseResult.Causale2_MovimentoDaDepositoADeposito;

                    rigaOrdineLavoro.Deposito1 = rigaDocumentoBaseResult.Deposito1;
                    rigaOrdineLavoro.Deposito1_GestisceUbicazioni = rigaDocumentoBaseResult.Deposito1_GestisceUbicazioni;
                    rigaOrdineLavoro.Deposito1_NumeroCoordinate = rigaDocumentoBaseResult.Deposito1_NumeroCoordinate;
                    rigaOrdineLavoro.Deposito1_UbicazioniFacoltative = rigaDocumentoBaseResult.Deposito1_UbicazioniFacoltative;
                    rigaOrdineLavoro.Deposito2 = rigaDocumentoBaseResult.Deposito2;
                    rigaOrdineLavoro.Deposito2_GestisceUbicazioni = rigaDocumentoBaseResult.Deposito2_GestisceUbicazioni;
                    rigaOrdineLavoro.Deposito2_NumeroCoordinate = rigaDocumentoBaseResult.Deposito2_NumeroCoordinate;
                    rigaOrdineLavoro.Deposito2_UbicazioniFacoltative = rigaDocumentoBaseResult.Deposito2_UbicazioniFacoltative;
                }

                // Because of the earlier return, only MateriaPrima and ProdottoFinito rows that
                // are not DaFatturare reach this block. They take the costing type and the
                // bill-of-materials and semi-finished revision ids from the result.
                if (rigaOrdineLavoro.TipoRiga == TipoRigaDocumento.MateriaPrima || rigaOrdineLavoro.TipoRiga == TipoRigaDocumento.ProdottoFinito)
                {
                    rigaOrdineLavoro.TipoValorizzazioneCosto = ((RigaDocumentoAcquistoResult)rigaDocumentoBaseResult).TipoValorizzazioneCosto;
                    rigaOrdineLavoro.IdRevisioneDistintaBase = ((RigaDocumentoAcquistoResult)rigaDocumentoBaseResult).IdRevisioneDistintaBase;
                    rigaOrdineLavoro.IdRevisioneSemilavorato = ((RigaDocumentoAcquistoResult)rigaDocumentoBaseResult).IdRevisioneSemilavorato;
                }
            }


        

        }

        /// <summary>
        /// Clears analytic job data on a row when the row type does not fit the header's
        /// TipoGenerazioneMovimentoAna. Rows that fit are left as they are, and other row types are
        /// ignored.
        /// </summary>
        public void ImpostaCausaleAnaliticaRigaDaTipoMovimentazione(RigaDocumentoOrdineDiLavorazione rigaOrdineLavorazione)
        {
            switch (rigaOrdineLavorazione.TipoRiga)
            {
                // ProdottoFinito rows keep analytic data only under
                // ComponenteConsegnatoEProdottoConcordato. Base rows lose it only under that same
                // mode.
                case (TipoRigaDocumento.ProdottoFinito):
                    {
                        if (TipoGenerazioneMovimentoAna != TipoGenerazioneMovimentoAna.ComponenteConsegnatoEProdottoConcordato)
                        { 
                            EliminaInfoAnaliticaComRiga(rigaOrdineLavorazione);
                        }
                        break;
                    }
                    case (TipoRigaDocumento.Base):
                    {
                        if (TipoGenerazioneMovimentoAna == TipoGenerazioneMovimentoAna.ComponenteConsegnatoEProdottoConcordato)
                        {
                            EliminaInfoAnaliticaComRiga(rigaOrdineLavorazione);
                        }
                        break;
                    }
                case (TipoRigaDocumento.MateriaPrima):
                    {
                        // MateriaPrima rows are always cleared under
                        // ComponenteConsegnatoEProdottoConcordato. Under ProdottoConsegnato, a row
                        // with DaFatturare false is cleared and one with DaFatturare true keeps
                        // its data. Under any other mode nothing is cleared.
                        if (TipoGenerazioneMovimentoAna == TipoGenerazioneMovimentoAna.ComponenteConsegnatoEProdottoConcordato
                                || (TipoGenerazioneMovimentoAna == TipoGenerazioneMovimentoAna.ProdottoConsegnato && ! rigaOrdineLavorazione.DaFatturare))
                        {
                            EliminaInfoAnaliticaComRiga(rigaOrdineLavorazione);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Blanks the causale, commessa, sottocommessa and analytic account, and turns off the
        /// analytic movement flag, so the row no longer generates an analytic job movement.
        /// </summary>
        public void EliminaInfoAnaliticaComRiga(RigaDocumentoOrdineDiLavorazione riga)
        {
            riga.CausaleAnalitica = string.Empty;
            riga.GeneraMovimentoAnaliticoCom = false;
            riga.Commessa = string.Empty;
            riga.Sottocommessa = string.Empty;
            riga.ContoAnaliticoCOM = string.Empty;
        }

        /// <summary>
        /// Si assicura della presenza della riga sulla collection delle righe passata come parametro. Se la riga non è presente aggiunge la riga
        /// </summary>
        /// <param name="rigaBase">Valori da inserire nella riga</param>
        /// <param name="rigaDocumentoBaseResult">Valori provenienti dall'estrazione dal server</param>
        /// <param name="numeroRigaCorrente">La numerazione della riga corrente viene passata per poter aggiungere una riga che abbia numero riga finale successivo.</param>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            // The base call runs first. Afterwards, when the result is a
            // RigaDocumentoAcquistoResult, a ProdottoFinito row takes GeneraMovimentoAnaliticoCom
            // from it. Other row types, and results of other types, leave the flag unchanged.
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);

            // The ProdottoFinito branch dereferences riga, so rigaBase is expected to be a
            // RigaDocumentoAcquisto whenever the result is non-null.
            var riga = rigaBase as RigaDocumentoAcquisto;
            var risultato = rigaDocumentoBaseResult as RigaDocumentoAcquistoResult;
            if (risultato != null)
            {
                if(riga.TipoRiga == TipoRigaDocumento.ProdottoFinito)
                {
                    riga.GeneraMovimentoAnaliticoCom = risultato.GeneraMovimentoAnaliticoCom;
                }
            }
        }

        public override void CalcolaTotaliRiga(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, bool noScontoSuOmaggio, TipologiaDocumento tipoDocumento, AliquotaIva aliquotaIva, bool valoreUnitarioIvato, bool quadraImpostaInValuta, List<RigaDettaglioAgenti> dettaglioAgenti, TipoScontoListino tipoSconto, bool scontoAValoreUnitario)
        {
            base.CalcolaTotaliRiga(riga, cambioDocumentoEDI, noScontoSuOmaggio, tipoDocumento, aliquotaIva, valoreUnitarioIvato, quadraImpostaInValuta, dettaglioAgenti, tipoSconto, scontoAValoreUnitario);
            // After the base row calculation, the net row amount is overwritten with the taxable
            // amount, in both the document and VB values. A row's net therefore equals its
            // imponibile.
            riga.ImportoNettoRiga = riga.Imponibile;
            riga.ImportoNettoRigaVB = riga.ImponibileVB;
        }

        /// <summary>
        /// Calcola i totali del documento (su esplicita richiesta del client - per qualunque ragione sia richiesta.
        /// NB Se chiamo calcola totali oltre a RecalcolaTotali e alla somma delle righe devo aggiungere il calcola sconti per calcolare anche sconti e abbuoni.
        /// </summary>
        /// <param name="check">true se si vuole effettuare il calcolo anche in presenza di errori di validazione nei totali (per esempio aliquota e %corr_val nielm cas)</param>
        public override void CalcolaTotali(bool check)
        {
            // Amounts are zeroed first. An order with no rows ends with zeroed totals and skips
            // the rebuild below.
            this.AzzeraImporti(check);

            if (this.RigheDocumento.Count > 0)
            {
                // The order matters. SommaRighe passes the eligible rows to
                // AggiungiRigaCastelletto before mCastellettoIvaInternal.Calcola runs, then the
                // document totals and VB totals are set, and only then are the coda rates updated.
                this.SommaRighe();
                mCastellettoIvaInternal.Calcola();
                this.ImpostaTotali();
                this.ImpostaTotaliValutaBase();

                this.AggiornaAliquoteCoda();
            }
        }

        /// <summary>
        /// Somma il totale importi di tutte le righe del documento a seconda del flag CalcoloEffettuato, ImporometroEffettuato, ValidazioneEffettuata e ValutaEffettuata.
        /// </summary>
        protected override void SommaRighe()
        {
            // Only Base and MateriaPrima rows are considered, so ProdottoFinito rows never
            // contribute to document totals. ToList takes a snapshot before the loop.
            var righeProcessabili = from righeDocumento in this.RigheDocumento.Cast<RigaDocumentoOrdineDiLavorazione>() where righeDocumento.TipoRiga == TipoRigaDocumento.Base || righeDocumento.TipoRiga == TipoRigaDocumento.MateriaPrima select righeDocumento;

            //Vanno calcolati solo il totale netto e quello da pagare ed è presente solo per le righe e null l'importo netto merce.
            foreach (RigaDocumentoOrdineDiLavorazione riga in righeProcessabili.ToList())
            {
                // Automatic packaging is computed for every MateriaPrima row, including rows not
                // marked DaFatturare that will not reach the VAT summary.
                if (riga.TipoRiga == TipoRigaDocumento.MateriaPrima)
                {
                    this.CalcolaImballaggiAutomatici(riga);
                }
               
                if (riga.TipoRiga == TipoRigaDocumento.MateriaPrima || riga.TipoRiga == TipoRigaDocumento.Base)
                {

                    // Only rows marked DaFatturare are added to the VAT summary. AliquoteSuperate
                    // is copied after each addition, so it ends with the value read after the last
                    // row added. With no DaFatturare rows it is not assigned here.
                    if (riga.DaFatturare)
                    {
                        this.AggiungiRigaCastelletto(riga);
                        AliquoteSuperate = mCastellettoIvaInternal.AliquoteSuperate;
                    }

                }
            }
        }

        /// <summary>
        /// Picks the quantity-availability sign for a detail entry from its parent row. The parent
        /// must exist in this order, because First throws InvalidOperationException when no row has
        /// the detail's IdRiga.
        /// </summary>
        protected override Segno DeterminaSegnoCausaleControlloDettagli(RigaDocumentoDettagliata riga)
        {
            var rigaOrdineLavorazione = this.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(a => a.IdRiga == riga.IdRiga).First();

            // Automatic picking rows always use the Causale1 sign, even when that causale moves
            // stock between deposits.
            if (rigaOrdineLavorazione.RigaAutomaticaPicking)
            {
                return rigaOrdineLavorazione.Causale1_FlagQtaDisponibile;
            }
            else
            {
                // For a deposit-to-deposit causale, detail number 1 takes the Causale1 sign, and
                // any other detail number, for example 2, takes the Causale2 sign. Otherwise every
                // detail uses Causale1.
                if (rigaOrdineLavorazione.Causale1_MovimentoDaDepositoADeposito)
                {
                    if (riga.NrDettaglio == 1)
                    {
                        return rigaOrdineLavorazione.Causale1_FlagQtaDisponibile;
                    }
                    else
                    {
                        return rigaOrdineLavorazione.Causale2_FlagQtaDisponibile;
                    }
                }
                else
                {

                    return rigaOrdineLavorazione.Causale1_FlagQtaDisponibile;
                }
            }
        }

        //Particolare logica non prevista perché in primo livello gli ordini di lavorazione devono contenere delle righe.
        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first. The checks below apply only to added or modified orders,
            // so unchanged or deleted entities get only the base messages.
            base.OnIsValid(messageList);

            if (EntityState == CardEntityState.Added || EntityState == CardEntityState.Modified)
            {
                if (string.IsNullOrWhiteSpace(this.ClasseOrdine))
                {
                    messageList.Add(new MessageItem("Impostare la Classe Ordine", -1, "ClasseOrdine", MessageType.Error));
                }

                // ProdottoFinito rows always need Causale1 and Deposito1. MateriaPrima rows need
                // them only when not DaFatturare. Causale2 and Deposito2 are also required for
                // MateriaPrima rows that are neither DaFatturare nor automatic picking. Each
                // predicate that matches a row produces an error message built with that row's
                // position.
                RowValidations rowValidations = new RowValidations();
                rowValidations.Add(new RowValidation<RigaDocumentoOrdineDiLavorazione>()
                {
                    Predicate = (a => { return a.TipoRiga == TipoRigaDocumento.ProdottoFinito && string.IsNullOrWhiteSpace(a.Causale1); }),
                    Message = (row, pos) => { return new MessageItem("Riga: {0} - Impostare la causale", -1, MessageType.Error, pos); }
                });

                rowValidations.Add(new RowValidation<RigaDocumentoOrdineDiLavorazione>()
                {
                    Predicate = (a => { return a.TipoRiga == TipoRigaDocumento.ProdottoFinito && string.IsNullOrWhiteSpace(a.Deposito1); }),
                    Message = (row, pos) => { return new MessageItem("Riga: {0} - Impostare il deposito", -1, MessageType.Error, pos); }
                });

                rowValidations.Add(new RowValidation<RigaDocumentoOrdineDiLavorazione>()
                {
                    Predicate = (a => { return a.TipoRiga == TipoRigaDocumento.MateriaPrima && string.IsNullOrWhiteSpace(a.Causale1) && !a.DaFatturare; }),
                    Message = (row, pos) => { return new MessageItem("Riga: {0} - Impostare la causale principale", -1, MessageType.Error, pos); }
                });

                rowValidations.Add(new RowValidation<RigaDocumentoOrdineDiLavorazione>()
                {
                    Predicate = (a => { return a.TipoRiga == TipoRigaDocumento.MateriaPrima && string.IsNullOrWhiteSpace(a.Deposito1) && !a.DaFatturare; }),
                    Message = (row, pos) => { return new MessageItem("Riga: {0} - Impostare il deposito di partenza", -1, MessageType.Error, pos); }
                });


                rowValidations.Add(new RowValidation<RigaDocumentoOrdineDiLavorazione>()
                {
                    Predicate = (a => { return a.TipoRiga == TipoRigaDocumento.MateriaPrima && string.IsNullOrWhiteSpace(a.Causale2) && !a.DaFatturare && !a.RigaAutomaticaPicking; }),
                    Message = (row, pos) => { return new MessageItem("Riga: {0} - Impostare la causale secondaria", -1, MessageType.Error, pos); }
                });

                rowValidations.Add(new RowValidation<RigaDocumentoOrdineDiLavorazione>()
                {
                    Predicate = (a => { return a.TipoRiga == TipoRigaDocumento.MateriaPrima && string.IsNullOrWhiteSpace(a.Deposito2) && !a.DaFatturare && !a.RigaAutomaticaPicking; }),
                    Message = (row, pos) => { return new MessageItem("Riga: {0} - Impostare il deposito di destinazione", -1, MessageType.Error, pos); }
                });

                // All row rules are evaluated against the typed row collection, and their messages
                // are appended to the same list as the header errors.
                this.RigheDocumento.CheckValidationRules(rowValidations, messageList);

                //Non deve avere sia il magazzino che il terzista
                if (this.CodaDocumento.IdIndirizzoCaricoProdottoFinito != 0 && this.CodaDocumento.TerzistaCaricoProdottoFinito != 0)
                {
                    messageList.Add(new MessageItem("Non è possibile impostare sia un Indirizzo Aziendale di Carico Prodotti Finiti che un Terzista di Carico Prodotti Finiti", -1, "CodaDocumento.IdIndirizzoCaricoProdottoFinito", MessageType.Error));
                }

                if (this.GeneraAnaliticaComTerz)
                {
                    if (TipoGenerazioneMovimentoAna == TipoGenerazioneMovimentoAna.Nessuna)
                    {
                        messageList.Add(new MessageItem("Indicare il tipo di generazione del movimento analitico per commessa", -1, "TipoGenerazioneMovimentoAna", MessageType.Error));
                    }
                }
            }
        }

        /// <summary>
        /// Extends the base parameters with order data. The casts assume the row is a
        /// RigaDocumentoOrdineDiLavorazione.
        /// </summary>
        public override RigaDocumentoAcquistiParamEntity GeneraParametriRigaAcquistoResultList(RigaDocumentoBase rigaDocumentoBase)
        {
            var aRiturnare = base.GeneraParametriRigaAcquistoResultList(rigaDocumentoBase);
            aRiturnare.TerzistaCaricoProdottoFinito = this.CodaDocumento.TerzistaCaricoProdottoFinito;
            // IdRevisione and IdRevisioneDistintaBase both receive the row's bill-of-materials
            // revision id.
            aRiturnare.IdRevisione= ((RigaDocumentoOrdineDiLavorazione)rigaDocumentoBase).IdRevisioneDistintaBase;
            aRiturnare.IdRevisioneDistintaBase = ((RigaDocumentoOrdineDiLavorazione)rigaDocumentoBase).IdRevisioneDistintaBase;
            aRiturnare.IdRevisioneSemilavorato = ((RigaDocumentoAcquisto)rigaDocumentoBase).IdRevisioneSemilavorato;
            aRiturnare.TipoGenerazioneAnaComTerz =this.TipoGenerazioneMovimentoAna;
            return aRiturnare;
        }

        /// <summary>
        /// Ricalcola i prodotti finiti presenti nel documento sulla base di una collezione di nuovi valori unitari passati come parametro.<br/>
        /// Il valore unitario viene passato funzionalmente dalla repository del prodotto finito che ri-determina il valore unitario per ogni riga restituendo un elenco di risultati { IdRiga, Causale, ValoreUnitario } con essa.
        /// </summary>
        /// <param name="ricalcolo">Il risultato del ricalcolo da parte della repository proveniente dal database.</param>
        public virtual void RicalcolaProdottoFinito(RicalcoloProdottoFinitoResult ricalcolo)
        {
            // Each result entry updates the unit value of the row with the same IdRiga and
            // recalculates that row with the document's current settings. Document totals are
            // rebuilt once after the loop.
            foreach (ValoreUnitarioRiga valoreUnitario in ricalcolo.ValoriUnitariRighe)//Aggiorno il valore unitario di tutte le righe.
            {
                // The result is used without a null check, so every IdRiga in the result must
                // belong to an order row of this type.
                RigaDocumentoOrdineDiLavorazione riga = this.RigheDocumento.Where(a => a.IdRiga == valoreUnitario.IdRiga).FirstOrDefault() as RigaDocumentoOrdineDiLavorazione;
                riga.ValoreUnitario = valoreUnitario.ValoreUnitario;

                this.CalcolaTotaliRiga(riga, CambioDocumentoEDI, this.Impostazioni.NoScontoSuOmaggio, TipoDocumento, CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), ValoreUnitarioIvato, QuadraImpostaInValuta, DettaglioAgentiEDI, this.Impostazioni.TipoScontoListino, this.Impostazioni.ScontoAValoreUnitario);
            }

            // Passes false as check to CalcolaTotali, which zeroes amounts and then rebuilds them
            // from all rows, not only the repriced ones.
            this.CalcolaTotali(false);// Ricalcolo i totali documento.
        }

        /// <summary>
        /// Resets a row's warehouse data to match its DaFatturare flag and then cancels its
        /// movement details. A row to be invoiced loses both causali and both deposit codes. Any
        /// other row is reloaded from ImpostazioneMateriePrime, whose deposits SetControparte took
        /// from the supplier.
        /// </summary>
        public void SetMateriaPrimaDaFatturare(RigaDocumentoOrdineDiLavorazione riga)
        {
            // This matches the validation rules: DaFatturare rows are exempt from the causale and
            // deposit checks, so blank values here do not produce errors.
            if (riga.DaFatturare)
            {

                riga.Causale1 = string.Empty;
                riga.Causale1_FlagQtaDisponibile = Segno.Nessuno;
                riga.Causale1_MovimentoDaDepositoADeposito = false;
                riga.Causale2 = string.Empty;
                riga.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                riga.Causale2_MovimentoDaDepositoADeposito = false;
                riga.Deposito1 = string.Empty;
                riga.Deposito2 = string.Empty;

            }
            else
            {
                riga.Causale1 = ImpostazioneMateriePrime.Causale1;
                riga.Causale1_FlagQtaDisponibile = ImpostazioneMateriePrime.Causale1_FlagQtaDisponibile;
                riga.Causale1_MovimentoDaDepositoADeposito = ImpostazioneMateriePrime.Causale1_MovimentoDaDepositoADeposito;
                riga.Causale2 = ImpostazioneMateriePrime.Causale2;
                riga.Causale2_FlagQtaDisponibile = ImpostazioneMateriePrime.Causale2_FlagQtaDisponibile;
                riga.Causale2_MovimentoDaDepositoADeposito = ImpostazioneMateriePrime.Causale2_MovimentoDaDepositoADeposito;

                riga.Deposito1 = ImpostazioneMateriePrime.Deposito1;
                riga.Deposito1_GestisceUbicazioni = ImpostazioneMateriePrime.Deposito1_GestisceUbicazioni;
                riga.Deposito1_NumeroCoordinate = ImpostazioneMateriePrime.Deposito1_NumeroCoordinate;
                riga.Deposito1_UbicazioniFacoltative = ImpostazioneMateriePrime.Deposito1_UbicazioniFacoltative;
                riga.Deposito2 = ImpostazioneMateriePrime.Deposito2;
                riga.Deposito2_GestisceUbicazioni = ImpostazioneMateriePrime.Deposito2_GestisceUbicazioni;
                riga.Deposito2_NumeroCoordinate = ImpostazioneMateriePrime.Deposito2_NumeroCoordinate;
                riga.Deposito2_UbicazioniFacoltative = ImpostazioneMateriePrime.Deposito2_UbicazioniFacoltative;

            }

            // Movement details are cancelled in both branches, because the causali and deposits
            // they were built on have just changed.
            this.CancellaDettagliMovimentazione(riga);
        }

        /// <summary>
        /// Hides the inherited row collection with a typed one. It is serialized as a data member
        /// and is the collection that SommaRighe, OnIsValid and RicalcolaProdottoFinito iterate.
        /// </summary>
        [DataMember]
        public new ObservableSlave1N<RigaDocumentoOrdineDiLavorazione> RigheDocumento { get; set; }

        /// <summary>
        /// Returns the typed collection, so callers using the untyped accessor see the same rows as
        /// the typed property.
        /// </summary>
        public override System.Collections.IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }
    }
}
