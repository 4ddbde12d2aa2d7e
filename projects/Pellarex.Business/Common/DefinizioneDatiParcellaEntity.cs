/*
 * Holds the data behind one parcella (DatiParcella amounts, ImpostazioniPercipienti settings and
 * ParametriDatiParcelle parameters) and runs its recalculations, defaults and validation. Each
 * Ricalcola method hands DatiParcella and Impostazioni to a Parametri calculator, writes the
 * returned figures back, recomputes document totals with Parametri.CambioEDI and then calls
 * Parametri's matching ImpostaValoriVB step, so the order of those three steps matters. Other
 * methods pick default accounts and VAT codes through fallback chains, copy the amounts onto a
 * proforma selection row, keep accrual start, end and day count consistent, and check the entity
 * in OnIsValid. The constructor builds Impostazioni and DatiParcella, but Parametri must be
 * assigned before any method that reads it.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Serialized through data contracts. Only the properties that carry Column attributes also
    /// declare a column name.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class DefinizioneDatiParcellaEntity : AbstractModalEntity
    {

        /// <summary>
        /// Holds the amounts and flags of the parcella that every Ricalcola method reads and
        /// overwrites.
        /// </summary>
        private DatiParcelle mDatiParcella;
        /// <summary>
        /// Holds the amount that OnIsValid compares against the Enasarco and service totals.
        /// </summary>
        private decimal mCompensoAgente;
        private decimal mSpeseAnticipate;
        private ImpostazioniPercipienti mImpostazioni;
        private bool mAbilitaGestioneDateValidita;


        /// <summary>
        /// Parametri is left null here. Calling SetImpostazioni, GetContropartita, any Ricalcola
        /// method or OnIsValid before it is set throws a NullReferenceException.
        /// </summary>
        public DefinizioneDatiParcellaEntity()
        {
            Impostazioni = new ImpostazioniPercipienti();
            DatiParcella = new DatiParcelle();
        }

        /// <summary>
        /// The setter raises the changing and changed notifications only when the new value differs
        /// from the current one under !=, so assigning the same value again is silent.
        /// </summary>
        [DataMember()]
        public DatiParcelle DatiParcella
        {
            get { return mDatiParcella; }
            set
            {
                if (mDatiParcella != value)
                {
                     RaiseNotifyPropertyChanging("DatiParcella");
                    mDatiParcella = value;
                     RaiseNotifyPropertyChanged("DatiParcella");
                }
            }
        }

        /// <summary>
        /// OnIsValid compares this value with CompensoSoggettoEnasarco and with the sum of the
        /// service rows.
        /// </summary>
        [DataMember(), Column(Name = "CompensoAgente")]
        public decimal CompensoAgente
        {
            get { return mCompensoAgente; }
            set
            {
                if (mCompensoAgente != value )
                {
                     RaiseNotifyPropertyChanging("CompensoAgente");
                    mCompensoAgente = value;
                     RaiseNotifyPropertyChanged("CompensoAgente");
                }
            }
        }
        [DataMember(), Column(Name = "SpeseAnticipate")]
        public decimal SpeseAnticipate
        {
            get { return mSpeseAnticipate; }
            set
            {
                if (mSpeseAnticipate != value)
                {
                    RaiseNotifyPropertyChanging("SpeseAnticipate");
                    mSpeseAnticipate = value;
                    RaiseNotifyPropertyChanged("SpeseAnticipate");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises no change notification, so replacing the
        /// settings object through SetImpostazioni is not announced to listeners.
        /// </summary>
        [DataMember()]
        public ImpostazioniPercipienti Impostazioni
        {
            get { return mImpostazioni; }
            set
            {
                mImpostazioni = value;
            }
        }

        [DataMember(), Column(Name = "AbilitaGestioneDateValidita")]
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
        /// Supplies the calculators, exchange rate, dates, default-account types and the Parameters
        /// collection used throughout. Nothing in this class creates it.
        /// </summary>
        [DataMember()]
        public ParametriDatiParcelle Parametri { get; set; }
        /// <summary>
        /// This is the only public property without DataMember, so data-contract serialization
        /// leaves it out.
        /// </summary>
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        /// <summary>
        /// The setter is protected, so outside code replaces the castelletto only through
        /// SetCastellettoIva.
        /// </summary>
        [DataMember()]
        public CastellettoIva CastellettoIvaEDI { get; protected set; }

        [DataMember()]
        public bool CausaleGeneraCommesse { get; set; }

        [DataMember()]
        public bool CausaleGeneraCdc { get; set; }

        
        /// <summary>
        /// Finds the first AliquotaIva in Parametri.AliquoteIvaEDI whose Iva code equals
        /// aliquotaRiga. When there is no match, both ref arguments keep the values the caller
        /// passed in, so callers should preset their defaults. For example, a caller that passes 0
        /// and an empty natura still has 0 and an empty string after asking for a code that is not
        /// listed.
        /// </summary>
        public void GetDatiAliquotaIva(string aliquotaRiga,ref decimal percentuale, ref string natura)
        {
            AliquotaIva aliquota = this.Parametri.AliquoteIvaEDI.FirstOrDefault(a => a.Iva == aliquotaRiga);
            if (aliquota != null)
            {
                percentuale = aliquota.Aliquota;
                natura = aliquota.Natura;
            }

        }

        /// <summary>
        /// Forces CalcoliSuImponibile to true on whatever castelletto is stored. A null argument
        /// throws when that flag is set.
        /// </summary>
        public virtual void SetCastellettoIva(CastellettoIva castelletto)
        {
            this.CastellettoIvaEDI = castelletto;
            this.CastellettoIvaEDI.CalcoliSuImponibile = true;
        }

        /// <summary>
        /// Assigns through the property, so change notifications fire only when the reference
        /// differs.
        /// </summary>
        public void SetDatiParcella(DatiParcelle dati)
        {
            DatiParcella = dati;
        }

        /// <summary>
        /// When Parametri.PrimaNotaIva is false, IvaBolli on the new settings is blanked. This
        /// requires Parametri to be set and the argument to be non-null.
        /// </summary>
        public void SetImpostazioni(ImpostazioniPercipienti impostazioni)
        {
            Impostazioni = impostazioni;
            if (!Parametri.PrimaNotaIva)
                Impostazioni.IvaBolli = string.Empty;
        }

        /// <summary>
        /// Applies the causale without overwriting the DatiParcella defaults.
        /// </summary>
        public void SetCausalePercipienti(CausaliPercipienti causale)
        {
            SetCausalePercipienti(causale, false);
        }
        /// <summary>
        /// Always copies the causale into Impostazioni and always sets CassaSoggIva and
        /// ContoCassaAlbo. Only when impostaDefault is true does it also overwrite the rivalsa
        /// flags, the two Enasarco flags, the VAT codes and, if blank, CodiceCompensi. Both
        /// Enasarco flags become true exactly when causale.PercentualeEnasarco is nonzero.
        /// </summary>
        public void SetCausalePercipienti(CausaliPercipienti causale,bool impostaDefault)
        {
            Impostazioni.SetCausalePercipienti(causale);
            if (impostaDefault)
            {
                DatiParcella.RivalsaSoggettaRitenutaAcconto = causale.RivalsaSoggettaRitenuta;
                DatiParcella.RivalsaSoggettaEnasarco = causale.RivalsaSoggettaEnasarco;
                DatiParcella.ImponibileSoggettoEnasarco = causale.PercentualeEnasarco != 0;
                DatiParcella.NonImponibileSoggettoEnasarco = causale.PercentualeEnasarco != 0;
                // An existing CodiceCompensi is kept. GetContropartita gets no services record
                // here, so a Servizi default type yields an empty string and the chain moves to
                // the next type.
                if (string.IsNullOrWhiteSpace(DatiParcella.CodiceCompensi))
                    DatiParcella.CodiceCompensi = GetContropartita();
                DatiParcella.CodiceIvaRivalsa = causale.CodIvaParcella;
                // The cassa VAT code follows CassaSoggettaIva: CodIvaParcella when true,
                // CodIvaParcellaNonImponibile when false.
                if (causale.CassaSoggettaIva)
                    DatiParcella.CodiceIvaCassa = causale.CodIvaParcella;
                else
                    DatiParcella.CodiceIvaCassa = causale.CodIvaParcellaNonImponibile;
            }
            // These two fields are refreshed whether or not defaults are applied.
            DatiParcella.CassaSoggIva = causale.CassaSoggettaIva;
            DatiParcella.ContoCassaAlbo = causale.ContoCassaAlbo;
        }
        /// <summary>
        /// Parametri.CalcolaRitenuta fills three locals by ref. The method then stores them,
        /// rebuilds CompensoLordo as the sum of six components, and splits it into the part subject
        /// to ritenuta and the remainder. Totals are recomputed only after Ritenuta is stored, and
        /// the VB values are set last.
        /// </summary>
        public void RicalcolaDatiIrpef()
        {
            decimal imponibileSoggettoRitenuta = 0, ritenuta = 0, compensoLordoIRPEF = 0;
            Parametri.CalcolaRitenuta(DatiParcella, Impostazioni, ref imponibileSoggettoRitenuta, ref ritenuta, ref compensoLordoIRPEF);

            // For example, Imponibile 1000, SpeseAnticipate 50, NonImponibile 0, Rivalsa 40, Cassa
            // 40 and Bolli 2 give a CompensoLordo of 1132.
            DatiParcella.CompensoLordo = DatiParcella.Imponibile + DatiParcella.SpeseAnticipate + DatiParcella.NonImponibile + DatiParcella.Rivalsa + DatiParcella.Cassa + DatiParcella.Bolli;

            Impostazioni.CompensoLordoIrpef = compensoLordoIRPEF;

            DatiParcella.CompensoSoggettoRitenutaAcconto = imponibileSoggettoRitenuta;
            // The remainder is taken from the freshly summed CompensoLordo. With 1132 gross and
            // 1040 subject to ritenuta, 92 is stored as not subject.
            DatiParcella.CompensoNonSoggettoRitenutaAcconto = DatiParcella.CompensoLordo - DatiParcella.CompensoSoggettoRitenutaAcconto;

            DatiParcella.Ritenuta = ritenuta;
            DatiParcella.CalcolaTotaliDocumento(Parametri.CambioEDI);
            Parametri.ImpostaValoriVBRitenuta(DatiParcella);            
        }

        /// <summary>
        /// Parametri.CalcolaContributoInps returns the taxable base and the contribution by ref.
        /// Both are stored before the contribution is split, then totals and VB values are
        /// refreshed in that order.
        /// </summary>
        public void RicalcolaDatiInps()
        {
            decimal imponibileContributoInps = 0, contributoInps = 0;
            Parametri.CalcolaContributoInps(DatiParcella, Impostazioni, ref imponibileContributoInps, ref contributoInps);

            DatiParcella.ImponibileContributo = imponibileContributoInps;
            DatiParcella.ContributoInps = contributoInps;

            // The third argument is true here and false in RicalcolaDatiInail. The same proportion
            // routine serves both contributions.
            Parametri.CalcolaProporzioneContributo(DatiParcella, contributoInps,true);
            DatiParcella.CalcolaTotaliDocumento(Parametri.CambioEDI);
            Parametri.ImpostaValoriVBInps(DatiParcella);           
        }

        /// <summary>
        /// The INAIL contribution comes from ImponibileContributoInail and the two INAIL
        /// percentages in Impostazioni. It is split and then stored, followed by totals and VB
        /// values.
        /// </summary>
        public void RicalcolaDatiInail()
        {
            decimal contributoInail = Parametri.CalcolaContributoInail(DatiParcella.ImponibileContributoInail, Impostazioni.PercentualeRiduzioneInail, Impostazioni.PercentualeInail);
            Parametri.CalcolaProporzioneContributo(DatiParcella, contributoInail, false);
            DatiParcella.ContributoInail = contributoInail;

            DatiParcella.CalcolaTotaliDocumento(Parametri.CambioEDI);
            Parametri.ImpostaValoriVBInail(DatiParcella);
           
        }

        /// <summary>
        /// Parametri.CalcolaEnasarco fills the base, the total contribution and the gross by ref.
        /// CompensoNonSoggettoEnasarco is taken from the CompensoLordo already stored in
        /// DatiParcella, which is the value RicalcolaDatiIrpef last computed, because this method
        /// does not rebuild it.
        /// </summary>
        public void RicalcolaDatiEnasarco()
        {
            decimal imponibileContributoEnasarco = 0, contributoEnasarco = 0, compensoLordoEnasarco = 0;
            Parametri.CalcolaEnasarco(DatiParcella, Impostazioni, ref imponibileContributoEnasarco, ref contributoEnasarco, ref compensoLordoEnasarco);

            Impostazioni.CompensoLordoEnasarco = compensoLordoEnasarco;
            DatiParcella.CompensoSoggettoEnasarco = imponibileContributoEnasarco;
            DatiParcella.CompensoNonSoggettoEnasarco = DatiParcella.CompensoLordo - DatiParcella.CompensoSoggettoEnasarco;

            DatiParcella.ContributoEnasarcoTotale = contributoEnasarco;
            // The split between company and percipiente runs after ContributoEnasarcoTotale is
            // stored, so it can read the new total. Totals follow the split.
            Parametri.CalcolaProporzioneEnasarco(DatiParcella, Impostazioni);
            DatiParcella.CalcolaTotaliDocumento(Parametri.CambioEDI);

            Parametri.ImpostaValoriVBEnasarco(DatiParcella);            
        }

        /// <summary>
        /// Tries up to four default types from Parametri in order and stops at the first non-blank
        /// result. For example, if type 1 is Fornitore with no account on the supplier and type 2
        /// is Proprieta with an account configured, the Proprieta account is returned. If all four
        /// are blank, an empty string is returned.
        /// </summary>
        public string GetContropartita(ProdottiServizi anagraficaServizi = null)
        {
            string contropartita = string.Empty;
            // Without a services record, a Servizi default type resolves to an empty string.
            string contropartitaPercipienteServizi = anagraficaServizi == null ? string.Empty : anagraficaServizi.ContropartitaAcquisto;

            contropartita = DefaultContropartita(Parametri.TipoContropartitaPercipiente, contropartitaPercipienteServizi);

            if (string.IsNullOrWhiteSpace(contropartita))
                contropartita = DefaultContropartita(Parametri.TipoContropartitaPercipiente2, contropartitaPercipienteServizi);
            if (string.IsNullOrWhiteSpace(contropartita))
                contropartita = DefaultContropartita(Parametri.TipoContropartitaPercipiente3, contropartitaPercipienteServizi);
            if (string.IsNullOrWhiteSpace(contropartita))
                contropartita = DefaultContropartita(Parametri.TipoContropartitaPercipiente4, contropartitaPercipienteServizi);
            return contropartita;
        }
        /// <summary>
        /// Priority order: the supplier's VAT code (only for Servizio and SpeseAnticipate rows),
        /// then the services record's code, then the settings code for the row type. A Sconto row
        /// falls back to IvaNonImponibile. Other row types return an empty string when the services
        /// record gives nothing.
        /// </summary>
        public string GetAliquotaIva(TipoRigaParcella tipoRiga, ProdottiServizi anagraficaServizi = null)
        {
            string aliquotaIva = string.Empty;

            if (tipoRiga == TipoRigaParcella.Servizio || tipoRiga == TipoRigaParcella.SpeseAnticipate)
                aliquotaIva = Impostazioni.IvaAnagraficaFornitore;

            if (string.IsNullOrWhiteSpace(aliquotaIva) && anagraficaServizi != null)
                aliquotaIva = anagraficaServizi.AliquotaIva;

            if (string.IsNullOrWhiteSpace(aliquotaIva))
                switch (tipoRiga)
                {
                    case TipoRigaParcella.Servizio:
                        aliquotaIva = Impostazioni.IvaImponibile;
                        break;
                    case TipoRigaParcella.SpeseAnticipate:
                        aliquotaIva = Impostazioni.IvaSpeseAnticipate;
                        break;
                    case TipoRigaParcella.Sconto:
                        aliquotaIva = Impostazioni.IvaNonImponibile;
                        break;
                }

            return aliquotaIva;
        }

        /// <summary>
        /// Marks the passed row as Modified, overwrites its amounts, codes and flags from
        /// DatiParcella, and returns the same instance. Fields of the row that are not listed keep
        /// their earlier values.
        /// </summary>
        public RigaSelezioneProformaAgentiDatiParcella GetDatiParcelle(RigaSelezioneProformaAgentiDatiParcella rigaSelezioneProformaAgentiDatiParcella)
        {
            rigaSelezioneProformaAgentiDatiParcella.State = EntityState.Modified;
            rigaSelezioneProformaAgentiDatiParcella.Bolli = DatiParcella.Bolli;
            rigaSelezioneProformaAgentiDatiParcella.BolliSoggInps = DatiParcella.BolliSoggettiInps;
            rigaSelezioneProformaAgentiDatiParcella.BolliSoggRa = DatiParcella.BolliSoggettiRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.BolliSoggEnasarco = DatiParcella.BolliSoggettoEnasarco;

            rigaSelezioneProformaAgentiDatiParcella.BolliVB = DatiParcella.BolliVB;
            rigaSelezioneProformaAgentiDatiParcella.CalcoliManuali = DatiParcella.CalcoliManuali;
            rigaSelezioneProformaAgentiDatiParcella.Cassa = DatiParcella.Cassa;
            rigaSelezioneProformaAgentiDatiParcella.CassaVB = DatiParcella.CassaVB;
            rigaSelezioneProformaAgentiDatiParcella.CodCausale = DatiParcella.Causale;
            rigaSelezioneProformaAgentiDatiParcella.CodCompensi = DatiParcella.CodiceCompensi;
            rigaSelezioneProformaAgentiDatiParcella.CodIvaCassa = DatiParcella.CodiceIvaCassa;
            rigaSelezioneProformaAgentiDatiParcella.CodIvaRivalsa = DatiParcella.CodiceIvaRivalsa;
            rigaSelezioneProformaAgentiDatiParcella.CodScaglioneInail = DatiParcella.CodiceScaglioneInail;
            rigaSelezioneProformaAgentiDatiParcella.CompensoLordo = DatiParcella.CompensoLordo;
            rigaSelezioneProformaAgentiDatiParcella.CompensoLordoVB = DatiParcella.CompensoLordoVB;
            rigaSelezioneProformaAgentiDatiParcella.CompensoNonSoggEnasarco = DatiParcella.CompensoNonSoggettoEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.CompensoNonSoggRa = DatiParcella.CompensoNonSoggettoRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.CompensoNonSoggRaVB = DatiParcella.CompensoNonSoggettoRitenutaAccontoVB;
            rigaSelezioneProformaAgentiDatiParcella.CompensoSoggEnasarco = DatiParcella.CompensoSoggettoEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.CompensoSoggRa = DatiParcella.CompensoSoggettoRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.CompensoSoggRaVB = DatiParcella.CompensoSoggettoRitenutaAccontoVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoAz = DatiParcella.ContributoAzienda;
            rigaSelezioneProformaAgentiDatiParcella.ContributoAzVB = DatiParcella.ContributoAziendaVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPerc = DatiParcella.ContributoEnasarcoTotale;
            rigaSelezioneProformaAgentiDatiParcella.ContributoEnasarcoPercVB = DatiParcella.ContributoEnasarcoTotaleVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInail = DatiParcella.ContributoInail;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailAz = DatiParcella.ContributoInailAzienda;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailAzVB = DatiParcella.ContributoInailAziendaVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailPerc = DatiParcella.ContributoInailPercipiente;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailPercVB = DatiParcella.ContributoInailPercipienteVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoInailVB = DatiParcella.ContributoInailVB;
            rigaSelezioneProformaAgentiDatiParcella.Contributo = DatiParcella.ContributoInps;
            rigaSelezioneProformaAgentiDatiParcella.ContributoPerc = DatiParcella.ContributoInpsPercipiente;
            rigaSelezioneProformaAgentiDatiParcella.ContributoPercVB = DatiParcella.ContributoInpsPercipienteVB;
            rigaSelezioneProformaAgentiDatiParcella.ContributoVB = DatiParcella.ContributoInpsVB;
            rigaSelezioneProformaAgentiDatiParcella.EnasarcoAz = DatiParcella.EnasarcoAzienda;
            rigaSelezioneProformaAgentiDatiParcella.EnasarcoAzVB = DatiParcella.EnasarcoAziendaVB;
            rigaSelezioneProformaAgentiDatiParcella.EnasarcoPerc = DatiParcella.EnasarcoPercipienti;
            rigaSelezioneProformaAgentiDatiParcella.EnasarcoPercVB = DatiParcella.EnasarcoPercipientiVB;
            rigaSelezioneProformaAgentiDatiParcella.IdAnagrafica = DatiParcella.IdAnagrafica;
            rigaSelezioneProformaAgentiDatiParcella.Imponibile = DatiParcella.Imponibile;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileContrib = DatiParcella.ImponibileContributo;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileContribInail = DatiParcella.ImponibileContributoInail;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileContribInailVB = DatiParcella.ImponibileContributoInailVB;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileContribVB = DatiParcella.ImponibileContributoVB;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileSoggEnasarco = DatiParcella.ImponibileSoggettoEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileSoggInps = DatiParcella.ImponibileSoggettoInps;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileSoggRa = DatiParcella.ImponibileSoggettoRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.ImponibileVB = DatiParcella.ImponibileVB;
            rigaSelezioneProformaAgentiDatiParcella.ImportoDaPagare = DatiParcella.ImportoDaPagare;
            rigaSelezioneProformaAgentiDatiParcella.ImportoDaPagareVB = DatiParcella.ImportoDaPagareVB;
            rigaSelezioneProformaAgentiDatiParcella.ImportoNetto = DatiParcella.ImportoNetto;
            rigaSelezioneProformaAgentiDatiParcella.ImportoNettoVB = DatiParcella.ImportoNettoVB;
            rigaSelezioneProformaAgentiDatiParcella.Imposta = DatiParcella.Imposta;
            rigaSelezioneProformaAgentiDatiParcella.ImpostaVB = DatiParcella.ImpostaVB;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibile = DatiParcella.NonImponibile;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibileSoggEnasarco = DatiParcella.NonImponibileSoggettoEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibileSoggInps = DatiParcella.NonImponibileSoggettoInps;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibileSoggRa = DatiParcella.NonImponibileSoggettoRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.NonImponibileVB = DatiParcella.NonImponibileVB;
            rigaSelezioneProformaAgentiDatiParcella.PercEnasarco = DatiParcella.PercentualeEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.Ritenuta = DatiParcella.Ritenuta;
            rigaSelezioneProformaAgentiDatiParcella.RitenutaVB = DatiParcella.RitenutaVB;
            rigaSelezioneProformaAgentiDatiParcella.Rivalsa = DatiParcella.Rivalsa;
            rigaSelezioneProformaAgentiDatiParcella.RivalsaSoggEnasarco = DatiParcella.RivalsaSoggettaEnasarco;
            rigaSelezioneProformaAgentiDatiParcella.RivalsaSoggRa = DatiParcella.RivalsaSoggettaRitenutaAcconto;
            rigaSelezioneProformaAgentiDatiParcella.RivalsaVB = DatiParcella.RivalsaVB;
            rigaSelezioneProformaAgentiDatiParcella.CodScaglione = DatiParcella.Scaglione;
            rigaSelezioneProformaAgentiDatiParcella.SpAnticipate = DatiParcella.SpeseAnticipate;
            rigaSelezioneProformaAgentiDatiParcella.SpAnticipateVB = DatiParcella.SpeseAnticipateVB;
            // The row stores the document type as its integer value.
            rigaSelezioneProformaAgentiDatiParcella.TipoDocumento = (int)DatiParcella.TipoDocumento;
            rigaSelezioneProformaAgentiDatiParcella.TotaleDocumento = DatiParcella.TotaleDocumento;
            rigaSelezioneProformaAgentiDatiParcella.TotaleDocumentoVB = DatiParcella.TotaleDocumentoVB;

            rigaSelezioneProformaAgentiDatiParcella.ContoCassaAlbo = DatiParcella.ContoCassaAlbo;

            return rigaSelezioneProformaAgentiDatiParcella;
        }

        /// <summary>
        /// The account record is not looked up here. The caller must pass the PianoDeiConti that
        /// matches riga.CodiceConto. An empty code resets the description, the CliFor flag and the
        /// anagrafica type.
        /// </summary>
        public void AggiornaDatiContoContabile(RigaParcellaEntity riga, PianoDeiConti pdc)
        {
            if (!string.IsNullOrEmpty(riga.CodiceConto))
            {
                riga.DescrizioneConto = pdc.Descrizione;
                // The account counts as handled for customers or suppliers whenever its
                // TipoAnagrafica is anything other than Nessuna.
                riga.CodiceContoGestitoCliFor = pdc.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna;
                riga.CodiceContoTipoAnagrafica = pdc.TipoAnagrafica;
            }
            else
            {
                riga.DescrizioneConto = string.Empty;
                riga.CodiceContoGestitoCliFor = false;
                riga.CodiceContoTipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            }
        }
        /// <summary>
        /// Same as the overload above for the simplified chart of accounts, except that
        /// CodiceContoTipoAnagrafica is never touched.
        /// </summary>
        public void AggiornaDatiContoContabile(RigaParcellaEntity riga, PianoDeiContiSemplificato pdc)
        {
            if (!string.IsNullOrEmpty(riga.CodiceConto))
            {
                riga.DescrizioneConto = pdc.Descrizione;
                riga.CodiceContoGestitoCliFor = pdc.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna;                
            }
            else
            {
                riga.DescrizioneConto = string.Empty;
                riga.CodiceContoGestitoCliFor = false;
            }
        }

        /// <summary>
        /// Does nothing for rows without an account. When enabled, the end date is start plus days
        /// minus one, so the range counts both ends: 30 days starting on day 1 end on day 30. When
        /// disabled, the days are zeroed and both dates get the null date.
        /// </summary>
        public void ImpostaRateiRisconti(RigaParcellaEntity riga, bool generaRateiRisconti, Int16 numeroGiorniRateiRisconti)
        {
            if (!string.IsNullOrWhiteSpace(riga.CodiceConto))
            {
                riga.GeneraRateiRisconti = generaRateiRisconti;
                if (generaRateiRisconti)
                {
                    riga.NrGiorniRateiRisconti = numeroGiorniRateiRisconti;
                    // The start date uses the CompetenzaDaDataDocumento setting from Parametri.
                    riga.DataInizioRateiRisconti = ImpostaDataInizioRateiRisconti(this.Parametri.CompetenzaDaDataDocumento);
                    riga.DataFineRateiRisconti = riga.DataInizioRateiRisconti.AddDays(riga.NrGiorniRateiRisconti - 1);
                }
                else
                {
                    riga.NrGiorniRateiRisconti = 0;
                    riga.DataInizioRateiRisconti = DBHelper.NullDateValue;
                    riga.DataFineRateiRisconti = DBHelper.NullDateValue;
                }
            }
        }
        
        /// <summary>
        /// dataField names the field the user just edited, and the other values are derived from it
        /// to keep start, end and day count consistent. Any other field name leaves the row
        /// unchanged.
        /// </summary>
        public void CalcolaCompetenzeRisconti(string dataField, bool competenzaDaDocumento, RigaParcellaEntity riga)
        {

            switch (dataField)
            {
                case "NrGiorniRateiRisconti":
                    {
                        // A missing start date is filled in before the end is derived, using the
                        // competenzaDaDocumento argument.
                        if (DBHelper.IsNullDate(riga.DataInizioRateiRisconti))
                            riga.DataInizioRateiRisconti = ImpostaDataInizioRateiRisconti(competenzaDaDocumento);

                        // With 0 days the end date equals the start date. Otherwise the range
                        // counts both ends.
                        if (riga.NrGiorniRateiRisconti != 0)
                            riga.DataFineRateiRisconti = riga.DataInizioRateiRisconti.AddDays(riga.NrGiorniRateiRisconti - 1);
                        else
                            riga.DataFineRateiRisconti = riga.DataInizioRateiRisconti;

                        break;
                    }
                case "DataInizioRateiRisconti":
                    {                        
                        // When the day count is set, the end date follows the new start. When
                        // there is no day count but both dates exist, the count is derived from
                        // them instead.
                        if (!DBHelper.IsNullDate(riga.DataInizioRateiRisconti) && riga.NrGiorniRateiRisconti != 0)
                            riga.DataFineRateiRisconti = riga.DataInizioRateiRisconti.AddDays(riga.NrGiorniRateiRisconti - 1);                                                   
                        else if (!DBHelper.IsNullDate(riga.DataInizioRateiRisconti) && !DBHelper.IsNullDate(riga.DataFineRateiRisconti))
                            riga.NrGiorniRateiRisconti = (Int16) ((riga.DataFineRateiRisconti - riga.DataInizioRateiRisconti).Days + 1);
                        break;
                    }
                case "DataFineRateiRisconti":
                    {
                        // Editing the end date only recalculates the day count, and only when both
                        // dates are set.
                        if (!DBHelper.IsNullDate(riga.DataInizioRateiRisconti) && !DBHelper.IsNullDate(riga.DataFineRateiRisconti))
                            riga.NrGiorniRateiRisconti = (Int16)(riga.DataFineRateiRisconti.Subtract(riga.DataInizioRateiRisconti).Days + 1);
                        break;
                    }
            }
        }

        /// <summary>
        /// DataCompetenza wins when set. Otherwise, with competenzaDaDocumento true, DataDocumento
        /// is used if set, else DataRegistrazione. With competenzaDaDocumento false,
        /// DataRegistrazione is used.
        /// </summary>
        private DateTime ImpostaDataInizioRateiRisconti(bool competenzaDaDocumento)
        {
            if (DBHelper.IsNullDate(this.Parametri.DataCompetenza))
                return competenzaDaDocumento ? DBHelper.IsNullDate(this.Parametri.DataDocumento) ? this.Parametri.DataRegistrazione : this.Parametri.DataDocumento : this.Parametri.DataRegistrazione;
            else return this.Parametri.DataCompetenza;
        }

        /// <summary>
        /// Maps a default type to its source. Any value not listed falls back to the causale's
        /// ContoCompensi, the same as CausalePercipiente, so Impostazioni.CausalePercipientiEDI
        /// must be non-null in both cases.
        /// </summary>
        private string DefaultContropartita(TipoDefaultContropartitaPercipiente tipoDefaultContropartita, string contropartitaPercipienteServizi = "")
        {
            string contropartita = string.Empty;
            switch (tipoDefaultContropartita)
            {
                case TipoDefaultContropartitaPercipiente.Fornitore:
                    contropartita = Impostazioni.ContoCompensiAnagraficaFornitore;
                    break;
                case TipoDefaultContropartitaPercipiente.CausalePercipiente:
                    contropartita = Impostazioni.CausalePercipientiEDI.ContoCompensi;
                    break;
                case TipoDefaultContropartitaPercipiente.Proprieta:
                    contropartita = Parametri.ContropartitaPercipienteProprieta;
                    break;
                case TipoDefaultContropartitaPercipiente.Servizi:
                    contropartita = contropartitaPercipienteServizi;
                    break;
                default:
                    contropartita = Impostazioni.CausalePercipientiEDI.ContoCompensi;
                    break;
            }

            return contropartita;

        }

        /// <summary>
        /// Runs the base checks first, then requires at least one row. When the DistintaTrimestrale
        /// parameter is present and true, a positive CompensoAgente must equal both
        /// CompensoSoggettoEnasarco and the sum of ValoreUnitarioVB over Servizio rows. For
        /// example, 500 against an Enasarco base of 500 but services summing to 480 adds the
        /// message. The second message passes no MessageType, unlike the first.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (DatiParcella.Righe.Count == 0)
                messageList.Add(new MessageItem("Inserire almeno una riga Parcella", -1, MessageType.Error));
            // The parameter's Value is unboxed with a cast, so it must hold a bool whenever the
            // key is present, or the cast throws.
            if (Parametri.Parameters.Contains("DistintaTrimestrale") && (bool)Parametri.Parameters["DistintaTrimestrale"].Value)
                if (CompensoAgente > 0
                     && (CompensoAgente != DatiParcella.CompensoSoggettoEnasarco || CompensoAgente != (DatiParcella.Righe.Where(p => p.TipoRiga == TipoRigaParcella.Servizio).Sum(p => p.ValoreUnitarioVB))))
                    messageList.Add(new MessageItem("Compenso Lordo non conforme all'imponibile ENASARCO", -1));
        }
    }
}
