/*
 * Holds one row of a temporary table: integer identifiers, string codes, decimal amounts (most
 * with a VB-suffixed twin) and boolean flags. Column attributes map the properties to named
 * columns, and DataContract serialization works through the properties. Nearly every property has
 * a private backing field and a setter that returns when the new value equals the stored one.
 * Otherwise the setter raises the changing notification, stores the value and then raises the
 * changed notification. No property reads or adjusts another, so totals, withholdings,
 * contributions and VB amounts agree only if callers set them so. ImportoNetto and ImportoNettoVB
 * are auto-properties that raise no notifications.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Agenti
{
    [DataContract]
    public class DatiParcelleTemp : AbstractTempTableItem
    {
        /// <summary>
        /// Integer identifiers start at 0, and nothing in this class checks their range or
        /// existence.
        /// </summary>
        private int mIdParcella;
        private int mIdPrimaNota;
        private int mIdAnagrafica;
        /// <summary>
        /// String codes start as null. The setters compare with string !=, which compares content
        /// ordinally and case-sensitively, so null, empty and differently cased codes all count as
        /// distinct values.
        /// </summary>
        private string mCausale;
        private string mScaglione;
        /// <summary>
        /// Decimal amounts start at 0 and accept any value, including negatives. They are stored
        /// exactly as given, with no rounding.
        /// </summary>
        private decimal mImponibile;
        private decimal mSpeseAnticipate;
        private decimal mNonImponibile;
        private decimal mRivalsa;
        private decimal mCassa;
        private decimal mBolli;
        private decimal mImposta;
        private decimal mTotaleDocumento;
        private string mCodiceIvaRivalsa;
        private string mCodiceIvaCassa;
        /// <summary>
        /// Flags start as false. Changing a flag does not touch any amount field in this class.
        /// </summary>
        private bool mImponibileSoggettoRitenutaAcconto;
        private bool mNonImponibileSoggettoRitenutaAcconto;
        private bool mRivalsaSoggettaRitenutaAcconto;
        private bool mBolliSoggettiRitenutaAcconto;
        private bool mImponibileSoggettoInps;
        private bool mNonImponibileSoggettoInps;
        private bool mBolliSoggettiInps;
        /// <summary>
        /// These amounts are stored, not computed: the class never derives CompensoLordo, Ritenuta
        /// or the contribution amounts from the components and flags above.
        /// </summary>
        private decimal mCompensoLordo;
        private decimal mCompensoNonSoggettoRitenutaAcconto;
        private decimal mCompensoSoggettoRitenutaAcconto;
        private decimal mRitenuta;
        private decimal mImponibileContributo;
        private decimal mContributoInps;
        private decimal mContributoAzienda;
        private decimal mContributoInpsPercipiente;
        /// <summary>
        /// No code in this class reads CalcoliManuali, so its value does not stop any setter here
        /// from overwriting an amount.
        /// </summary>
        private bool mCalcoliManuali;
        private decimal mImportoDaPagare;
        /// <summary>
        /// Each VB-suffixed field mirrors the field of the same name without the suffix, but the
        /// setters keep no link between the two, so updating one leaves its twin unchanged.
        /// </summary>
        private decimal mImponibileVB;
        private decimal mSpeseAnticipateVB;
        private decimal mNonImponibileVB;
        private decimal mRivalsaVB;
        private decimal mCassaVB;
        private decimal mBolliVB;
        private decimal mImpostaVB;
        private decimal mTotaleDocumentoVB;
        private decimal mCompensoLordoVB;
        private decimal mCompensoNonSoggettoRitenutaAccontoVB;
        private decimal mCompensoSoggettoRitenutaAccontoVB;
        private decimal mRitenutaVB;
        private decimal mImponibileContributoVB;
        private decimal mContributoInpsVB;
        private decimal mContributoAziendaVB;
        private decimal mContributoInpsPercipienteVB;
        private decimal mImportoDaPagareVB;

        /// <summary>
        /// Inail fields follow the same pattern: one string code plus decimal base and contribution
        /// amounts, each amount with a VB twin, starting at null or 0.
        /// </summary>
        private string mCodiceScaglioneInail;
        private decimal mImponibileContributoInail;
        private decimal mImponibileContributoInailVB;
        private decimal mContributoInail;
        private decimal mContributoInailVB;
        private decimal mContributoInailAzienda;
        private decimal mContributoInailAziendaVB;
        private decimal mContributoInailPercipiente;
        private decimal mContributoInailPercipienteVB;
        private decimal mContributoEnasarcoTotale;
        private decimal mContributoEnasarcoTotaleVB;

        /// <summary>
        /// IdRigaContabile is the only identifier whose property carries no Column attribute.
        /// </summary>
        private int mIdRigaContabile;

        /// <summary>
        /// Enasarco fields: one code, four flags and EnasarcoAzienda and EnasarcoPercipienti with
        /// VB twins.
        /// </summary>
        private string mCodiceCompensi;
        private bool mImponibileSoggettoEnasarco;
        private bool mNonImponibileSoggettoEnasarco;
        private bool mRivalsaSoggettaEnasarco;
        private bool mBolliSoggettoEnasarco;
        private decimal mEnasarcoAzienda;
        private decimal mEnasarcoAziendaVB;
        private decimal mEnasarcoPercipienti;
        private decimal mEnasarcoPercipientiVB;

        /// <summary>
        /// These three decimals have no VB twin, unlike most amounts above.
        /// </summary>
        private decimal mCompensoNonSoggettoEnasarco;
        private decimal mCompensoSoggettoEnasarco;
        private decimal mPercentualeEnasarco;



        /// <summary>
        /// Every guarded setter follows this pattern. Assigning an equal value returns silently, so
        /// setting 5 on an IdParcella of 5 raises nothing. Otherwise Changing is raised while the
        /// getter still returns the old value, and Changed is raised after the new value is stored.
        /// </summary>
        [DataMember]
        [Column(Name = "IdParcella")]
        public int IdParcella
        {
            get { return mIdParcella; }
            set
            {
                if (mIdParcella != value)
                {
                    // The literal must match the property name exactly. It is a plain string, so
                    // renaming the property without editing it leaves listeners receiving the old
                    // name.
                    this.RaiseNotifyPropertyChanging("IdParcella");
                    mIdParcella = value;
                    this.RaiseNotifyPropertyChanged("IdParcella");
                }
            }
        }

        /// <summary>
        /// On a new instance, assigning 0 raises no events, because 0 already equals the default.
        /// Setting IdPrimaNota never changes IdParcella or any other identifier.
        /// </summary>
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        /// <summary>
        /// Accepts any int, including negatives and 0. No lookup or validation happens in the
        /// setter.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// As far as this class goes, Required is only metadata: the setter still stores null or
        /// empty text, so any enforcement depends on whatever reads the attribute.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                // Comparison is by content. Assigning a different string instance with the same
                // characters raises nothing, while changing "A" to "a" counts as a change and
                // raises both notifications.
                if (mCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// Unlike Causale, Scaglione carries no Required attribute. A new row holds null here, and
        /// the setter accepts null.
        /// </summary>
        [DataMember]        
        [Column(Name = "CodScaglione")]
        public string Scaglione
        {
            get { return mScaglione; }
            set
            {
                if (mScaglione != value)
                {
                    this.RaiseNotifyPropertyChanging("Scaglione");
                    mScaglione = value;
                    this.RaiseNotifyPropertyChanged("Scaglione");
                }
            }
        }
                
        /// <summary>
        /// Decimal equality ignores scale. If 100.00 is stored, setting 100.0 counts as no change:
        /// no events fire and the stored value keeps its two decimals.
        /// </summary>
        [DataMember]
        [Column(Name = "Imponibile")]
        public decimal Imponibile
        {
            get { return mImponibile; }
            set
            {
                if (mImponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("Imponibile");
                    mImponibile = value;
                    this.RaiseNotifyPropertyChanged("Imponibile");
                }
            }
        }

        /// <summary>
        /// Changing SpeseAnticipate does not alter TotaleDocumento, ImportoDaPagare or
        /// CompensoLordo. Those must be set separately by the caller.
        /// </summary>
        [DataMember]
        [Column(Name = "SpAnticipate")]
        public decimal SpeseAnticipate
        {
            get { return mSpeseAnticipate; }
            set
            {
                if (mSpeseAnticipate != value)
                {
                    this.RaiseNotifyPropertyChanging("SpeseAnticipate");
                    mSpeseAnticipate = value;
                    this.RaiseNotifyPropertyChanged("SpeseAnticipate");
                }
            }
        }

        /// <summary>
        /// The flags NonImponibileSoggettoRitenutaAcconto, NonImponibileSoggettoInps and
        /// NonImponibileSoggettoEnasarco are stored separately, and nothing here combines them with
        /// this amount.
        /// </summary>
        [DataMember]
        [Column(Name = "NonImponibile")]
        public decimal NonImponibile
        {
            get { return mNonImponibile; }
            set
            {
                if (mNonImponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("NonImponibile");
                    mNonImponibile = value;
                    this.RaiseNotifyPropertyChanged("NonImponibile");
                }
            }
        }

        /// <summary>
        /// Rivalsa has companion flags RivalsaSoggettaRitenutaAcconto and RivalsaSoggettaEnasarco,
        /// plus the code CodiceIvaRivalsa. None of them is read when it changes.
        /// </summary>
        [DataMember]
        [Column(Name = "Rivalsa")]
        public decimal Rivalsa
        {
            get { return mRivalsa; }
            set
            {
                if (mRivalsa != value)
                {
                    this.RaiseNotifyPropertyChanging("Rivalsa");
                    mRivalsa = value;
                    this.RaiseNotifyPropertyChanged("Rivalsa");
                }
            }
        }

        /// <summary>
        /// Cassa is paired only with CodiceIvaCassa: no flag among these properties mentions Cassa.
        /// </summary>
        [DataMember]
        [Column(Name = "Cassa")]
        public decimal Cassa
        {
            get { return mCassa; }
            set
            {
                if (mCassa != value)
                {
                    this.RaiseNotifyPropertyChanging("Cassa");
                    mCassa = value;
                    this.RaiseNotifyPropertyChanged("Cassa");
                }
            }
        }

        /// <summary>
        /// Bolli has three companion flags: BolliSoggettiRitenutaAcconto, BolliSoggettiInps and
        /// BolliSoggettoEnasarco, the last spelled in the singular. Code that refers to them by
        /// name must use each spelling as it stands.
        /// </summary>
        [DataMember]
        [Column(Name = "Bolli")]
        public decimal Bolli
        {
            get { return mBolli; }
            set
            {
                if (mBolli != value)
                {
                    this.RaiseNotifyPropertyChanging("Bolli");
                    mBolli = value;
                    this.RaiseNotifyPropertyChanged("Bolli");
                }
            }
        }

        /// <summary>
        /// Stored independently of CodiceIvaRivalsa and CodiceIvaCassa. No rate is looked up or
        /// applied when either code or any component amount changes.
        /// </summary>
        [DataMember]
        [Column(Name = "Imposta")]
        public decimal Imposta
        {
            get { return mImposta; }
            set
            {
                if (mImposta != value)
                {
                    this.RaiseNotifyPropertyChanging("Imposta");
                    mImposta = value;
                    this.RaiseNotifyPropertyChanged("Imposta");
                }
            }
        }

        /// <summary>
        /// Not checked against the component amounts. For example, Imponibile 100 and Imposta 22
        /// can sit beside a TotaleDocumento of 0 until a caller sets 122.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDocumento")]
        public decimal TotaleDocumento
        {
            get { return mTotaleDocumento; }
            set
            {
                if (mTotaleDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    this.RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }

        /// <summary>
        /// Nullable text with no Required attribute. Switching between null and an empty string
        /// counts as a change and raises both notifications.
        /// </summary>
        [DataMember]        
        [Column(Name = "CodIvaRivalsa")]
        public string CodiceIvaRivalsa
        {
            get { return mCodiceIvaRivalsa; }
            set
            {
                if (mCodiceIvaRivalsa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceIvaRivalsa");
                    mCodiceIvaRivalsa = value;
                    this.RaiseNotifyPropertyChanged("CodiceIvaRivalsa");
                }
            }
        }

        /// <summary>
        /// Independent of Cassa: clearing the code does not zero the amount, and zeroing the amount
        /// does not clear the code.
        /// </summary>
        [DataMember]        
        [Column(Name = "CodIvaCassa")]
        public string CodiceIvaCassa
        {
            get { return mCodiceIvaCassa; }
            set
            {
                if (mCodiceIvaCassa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceIvaCassa");
                    mCodiceIvaCassa = value;
                    this.RaiseNotifyPropertyChanged("CodiceIvaCassa");
                }
            }
        }

        /// <summary>
        /// Flipping this flag from false to true raises the two notifications once; setting true
        /// again returns without raising anything.
        /// </summary>
        [DataMember]
        [Column(Name = "ImponibileSoggRa")]
        public bool ImponibileSoggettoRitenutaAcconto
        {
            get { return mImponibileSoggettoRitenutaAcconto; }
            set
            {
                if (mImponibileSoggettoRitenutaAcconto != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileSoggettoRitenutaAcconto");
                    mImponibileSoggettoRitenutaAcconto = value;
                    this.RaiseNotifyPropertyChanged("ImponibileSoggettoRitenutaAcconto");
                }
            }
        }

        /// <summary>
        /// Changing this flag moves nothing between CompensoSoggettoRitenutaAcconto and
        /// CompensoNonSoggettoRitenutaAcconto. Those two amounts are set directly.
        /// </summary>
        [DataMember]
        [Column(Name = "NonImponibileSoggRa")]
        public bool NonImponibileSoggettoRitenutaAcconto
        {
            get { return mNonImponibileSoggettoRitenutaAcconto; }
            set
            {
                if (mNonImponibileSoggettoRitenutaAcconto != value)
                {
                    this.RaiseNotifyPropertyChanging("NonImponibileSoggettoRitenutaAcconto");
                    mNonImponibileSoggettoRitenutaAcconto = value;
                    this.RaiseNotifyPropertyChanged("NonImponibileSoggettoRitenutaAcconto");
                }
            }
        }

        /// <summary>
        /// The field has no initializer, so a new instance holds false. A deserialized payload that
        /// omits this member also leaves it false.
        /// </summary>
        [DataMember]
        [Column(Name = "RivalsaSoggRa")]
        public bool RivalsaSoggettaRitenutaAcconto
        {
            get { return mRivalsaSoggettaRitenutaAcconto; }
            set
            {
                if (mRivalsaSoggettaRitenutaAcconto != value)
                {
                    this.RaiseNotifyPropertyChanging("RivalsaSoggettaRitenutaAcconto");
                    mRivalsaSoggettaRitenutaAcconto = value;
                    this.RaiseNotifyPropertyChanged("RivalsaSoggettaRitenutaAcconto");
                }
            }
        }

        /// <summary>
        /// The notification carries "BolliSoggettiRitenutaAcconto" with "Soggetti" in the plural,
        /// which listeners matching on names must use exactly.
        /// </summary>
        [DataMember]
        [Column(Name = "BolliSoggRa")]
        public bool BolliSoggettiRitenutaAcconto
        {
            get { return mBolliSoggettiRitenutaAcconto; }
            set
            {
                if (mBolliSoggettiRitenutaAcconto != value)
                {
                    this.RaiseNotifyPropertyChanging("BolliSoggettiRitenutaAcconto");
                    mBolliSoggettiRitenutaAcconto = value;
                    this.RaiseNotifyPropertyChanged("BolliSoggettiRitenutaAcconto");
                }
            }
        }

        /// <summary>
        /// Only three Inps flags exist among these properties: for Imponibile, NonImponibile and
        /// Bolli. There is none for Rivalsa or Cassa.
        /// </summary>
        [DataMember]
        [Column(Name = "ImponibileSoggInps")]
        public bool ImponibileSoggettoInps
        {
            get { return mImponibileSoggettoInps; }
            set
            {
                if (mImponibileSoggettoInps != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileSoggettoInps");
                    mImponibileSoggettoInps = value;
                    this.RaiseNotifyPropertyChanged("ImponibileSoggettoInps");
                }
            }
        }

        /// <summary>
        /// Typed as plain bool, so a source that can be missing or null has to become true or false
        /// before it reaches this setter.
        /// </summary>
        [DataMember]
        [Column(Name = "NonImponibileSoggInps")]
        public bool NonImponibileSoggettoInps
        {
            get { return mNonImponibileSoggettoInps; }
            set
            {
                if (mNonImponibileSoggettoInps != value)
                {
                    this.RaiseNotifyPropertyChanging("NonImponibileSoggettoInps");
                    mNonImponibileSoggettoInps = value;
                    this.RaiseNotifyPropertyChanged("NonImponibileSoggettoInps");
                }
            }
        }

        /// <summary>
        /// Setting this flag changes neither Bolli nor ImponibileContributo; the Inps base is
        /// whatever a caller last assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "BolliSoggInps")]
        public bool BolliSoggettiInps
        {
            get { return mBolliSoggettiInps; }
            set
            {
                if (mBolliSoggettiInps != value)
                {
                    this.RaiseNotifyPropertyChanging("BolliSoggettiInps");
                    mBolliSoggettiInps = value;
                    this.RaiseNotifyPropertyChanged("BolliSoggettiInps");
                }
            }
        }

        /// <summary>
        /// Not derived from Imponibile, NonImponibile, Rivalsa or the other components. A caller
        /// that changes any of those must also set CompensoLordo.
        /// </summary>
        [DataMember]
        [Column(Name = "CompensoLordo")]
        public decimal CompensoLordo
        {
            get { return mCompensoLordo; }
            set
            {
                if (mCompensoLordo != value)
                {
                    this.RaiseNotifyPropertyChanging("CompensoLordo");
                    mCompensoLordo = value;
                    this.RaiseNotifyPropertyChanged("CompensoLordo");
                }
            }
        }

        /// <summary>
        /// No invariant ties this amount to CompensoSoggettoRitenutaAcconto and CompensoLordo. For
        /// example, 60 and 40 beside a CompensoLordo of 100 agree only because a caller chose those
        /// numbers.
        /// </summary>
        [DataMember]
        [Column(Name = "CompensoNonSoggRa")]
        public decimal CompensoNonSoggettoRitenutaAcconto
        {
            get { return mCompensoNonSoggettoRitenutaAcconto; }
            set
            {
                if (mCompensoNonSoggettoRitenutaAcconto != value)
                {
                    this.RaiseNotifyPropertyChanging("CompensoNonSoggettoRitenutaAcconto");
                    mCompensoNonSoggettoRitenutaAcconto = value;
                    this.RaiseNotifyPropertyChanged("CompensoNonSoggettoRitenutaAcconto");
                }
            }
        }

        /// <summary>
        /// Ritenuta is a separate stored value, and setting this base does not recompute it.
        /// </summary>
        [DataMember]
        [Column(Name = "CompensoSoggRa")]
        public decimal CompensoSoggettoRitenutaAcconto
        {
            get { return mCompensoSoggettoRitenutaAcconto; }
            set
            {
                if (mCompensoSoggettoRitenutaAcconto != value)
                {
                    this.RaiseNotifyPropertyChanging("CompensoSoggettoRitenutaAcconto");
                    mCompensoSoggettoRitenutaAcconto = value;
                    this.RaiseNotifyPropertyChanged("CompensoSoggettoRitenutaAcconto");
                }
            }
        }

        /// <summary>
        /// Any sign is accepted. The setter neither rounds Ritenuta nor caps it against
        /// CompensoSoggettoRitenutaAcconto.
        /// </summary>
        [DataMember]
        [Column(Name = "Ritenuta")]
        public decimal Ritenuta
        {
            get { return mRitenuta; }
            set
            {
                if (mRitenuta != value)
                {
                    this.RaiseNotifyPropertyChanging("Ritenuta");
                    mRitenuta = value;
                    this.RaiseNotifyPropertyChanged("Ritenuta");
                }
            }
        }

        /// <summary>
        /// ContributoInps, ContributoAzienda and ContributoInpsPercipiente are not recomputed when
        /// this base changes.
        /// </summary>
        [DataMember]
        [Column(Name = "ImponibileContrib")]
        public decimal ImponibileContributo
        {
            get { return mImponibileContributo; }
            set
            {
                if (mImponibileContributo != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileContributo");
                    mImponibileContributo = value;
                    this.RaiseNotifyPropertyChanged("ImponibileContributo");
                }
            }
        }

        /// <summary>
        /// Reads and writes the column Contributo, without Inps in its name. The Inail amounts use
        /// their own columns, such as ContributoInail.
        /// </summary>
        [DataMember]
        [Column(Name = "Contributo")]
        public decimal ContributoInps
        {
            get { return mContributoInps; }
            set
            {
                if (mContributoInps != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInps");
                    mContributoInps = value;
                    this.RaiseNotifyPropertyChanged("ContributoInps");
                }
            }
        }

        /// <summary>
        /// Nothing enforces that ContributoAzienda plus ContributoInpsPercipiente equals
        /// ContributoInps. For example, 30 and 15 can be stored beside a ContributoInps of 0.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoAz")]
        public decimal ContributoAzienda
        {
            get { return mContributoAzienda; }
            set
            {
                if (mContributoAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoAzienda");
                    mContributoAzienda = value;
                    this.RaiseNotifyPropertyChanged("ContributoAzienda");
                }
            }
        }

        /// <summary>
        /// Events are raised only after the equality check, so writing back the value already held,
        /// for example during a refresh, produces no notification traffic.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoPerc")]
        public decimal ContributoInpsPercipiente
        {
            get { return mContributoInpsPercipiente; }
            set
            {
                if (mContributoInpsPercipiente != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInpsPercipiente");
                    mContributoInpsPercipiente = value;
                    this.RaiseNotifyPropertyChanged("ContributoInpsPercipiente");
                }
            }
        }

        /// <summary>
        /// Toggling CalcoliManuali raises notifications like any other property but changes no
        /// amount. Any behaviour tied to it happens outside this class.
        /// </summary>
        [DataMember]
        [Column(Name = "CalcoliManuali")]
        public bool CalcoliManuali
        {
            get { return mCalcoliManuali; }
            set
            {
                if (mCalcoliManuali != value)
                {
                    this.RaiseNotifyPropertyChanging("CalcoliManuali");
                    mCalcoliManuali = value;
                    this.RaiseNotifyPropertyChanged("CalcoliManuali");
                }
            }
        }

        /// <summary>
        /// Stored as set. No formula here links ImportoDaPagare to TotaleDocumento, Ritenuta or the
        /// contribution amounts.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDaPagare")]
        public decimal ImportoDaPagare
        {
            get { return mImportoDaPagare; }
            set
            {
                if (mImportoDaPagare != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDaPagare");
                    mImportoDaPagare = value;
                    this.RaiseNotifyPropertyChanged("ImportoDaPagare");
                }
            }
        }

        /// <summary>
        /// Auto-property: every assignment, equal or not, overwrites the value without raising
        /// either notification. Listeners relying on RaiseNotifyPropertyChanged therefore never
        /// observe changes to ImportoNetto.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoNetto")]
        public decimal ImportoNetto
        {
            get; set;
        }

        /// <summary>
        /// Holds its own value beside Imponibile. For example, setting Imponibile to 100 leaves
        /// ImponibileVB at whatever it held, which is 0 on a new instance.
        /// </summary>
        [DataMember]
        [Column(Name = "ImponibileVB")]
        public decimal ImponibileVB
        {
            get { return mImponibileVB; }
            set
            {
                if (mImponibileVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileVB");
                    mImponibileVB = value;
                    this.RaiseNotifyPropertyChanged("ImponibileVB");
                }
            }
        }

        /// <summary>
        /// Raises its own property name, so handlers watching SpeseAnticipate see nothing when only
        /// this twin changes.
        /// </summary>
        [DataMember]
        [Column(Name = "SpAnticipateVB")]
        public decimal SpeseAnticipateVB
        {
            get { return mSpeseAnticipateVB; }
            set
            {
                if (mSpeseAnticipateVB != value)
                {
                    this.RaiseNotifyPropertyChanging("SpeseAnticipateVB");
                    mSpeseAnticipateVB = value;
                    this.RaiseNotifyPropertyChanged("SpeseAnticipateVB");
                }
            }
        }

        /// <summary>
        /// There are no VB-suffixed flags: each bool property is a single copy standing beside both
        /// the plain and the VB amounts.
        /// </summary>
        [DataMember]
        [Column(Name = "NonImponibileVB")]
        public decimal NonImponibileVB
        {
            get { return mNonImponibileVB; }
            set
            {
                if (mNonImponibileVB != value)
                {
                    this.RaiseNotifyPropertyChanging("NonImponibileVB");
                    mNonImponibileVB = value;
                    this.RaiseNotifyPropertyChanged("NonImponibileVB");
                }
            }
        }

        /// <summary>
        /// A handler that writes back to RivalsaVB from inside its Changed notification re-enters
        /// this setter. The setter returns early only if the written value equals the stored one.
        /// </summary>
        [DataMember]
        [Column(Name = "RivalsaVB")]
        public decimal RivalsaVB
        {
            get { return mRivalsaVB; }
            set
            {
                if (mRivalsaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("RivalsaVB");
                    mRivalsaVB = value;
                    this.RaiseNotifyPropertyChanged("RivalsaVB");
                }
            }
        }

        /// <summary>
        /// CodiceIvaCassa has no VB twin, so one code stands beside both Cassa and CassaVB, and
        /// likewise CodiceIvaRivalsa for Rivalsa and RivalsaVB.
        /// </summary>
        [DataMember]
        [Column(Name = "CassaVB")]
        public decimal CassaVB
        {
            get { return mCassaVB; }
            set
            {
                if (mCassaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("CassaVB");
                    mCassaVB = value;
                    this.RaiseNotifyPropertyChanged("CassaVB");
                }
            }
        }

        /// <summary>
        /// No range check is made, so negative values are stored as given, just as for Bolli.
        /// </summary>
        [DataMember]
        [Column(Name = "BolliVB")]
        public decimal BolliVB
        {
            get { return mBolliVB; }
            set
            {
                if (mBolliVB != value)
                {
                    this.RaiseNotifyPropertyChanging("BolliVB");
                    mBolliVB = value;
                    this.RaiseNotifyPropertyChanged("BolliVB");
                }
            }
        }

        /// <summary>
        /// Not recomputed when ImponibileVB, RivalsaVB or CassaVB change; the caller must set it.
        /// </summary>
        [DataMember]
        [Column(Name = "ImpostaVB")]
        public decimal ImpostaVB
        {
            get { return mImpostaVB; }
            set
            {
                if (mImpostaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImpostaVB");
                    mImpostaVB = value;
                    this.RaiseNotifyPropertyChanged("ImpostaVB");
                }
            }
        }

        /// <summary>
        /// TotaleDocumento 122 beside TotaleDocumentoVB 0 is an acceptable state for this class,
        /// because no setter compares the twins.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDocumentoVB")]
        public decimal TotaleDocumentoVB
        {
            get { return mTotaleDocumentoVB; }
            set
            {
                if (mTotaleDocumentoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleDocumentoVB");
                    mTotaleDocumentoVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleDocumentoVB");
                }
            }
        }

        /// <summary>
        /// DataMember is given no Name, so the serialized member is called CompensoLordoVB, while
        /// storage uses the Column name.
        /// </summary>
        [DataMember]
        [Column(Name = "CompensoLordoVB")]
        public decimal CompensoLordoVB
        {
            get { return mCompensoLordoVB; }
            set
            {
                if (mCompensoLordoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("CompensoLordoVB");
                    mCompensoLordoVB = value;
                    this.RaiseNotifyPropertyChanged("CompensoLordoVB");
                }
            }
        }

        /// <summary>
        /// Like the non-VB pair, the two VB compensation splits are not kept summing to
        /// CompensoLordoVB.
        /// </summary>
        [DataMember]
        [Column(Name = "CompensoNonSoggRaVB")]
        public decimal CompensoNonSoggettoRitenutaAccontoVB
        {
            get { return mCompensoNonSoggettoRitenutaAccontoVB; }
            set
            {
                if (mCompensoNonSoggettoRitenutaAccontoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("CompensoNonSoggettoRitenutaAccontoVB");
                    mCompensoNonSoggettoRitenutaAccontoVB = value;
                    this.RaiseNotifyPropertyChanged("CompensoNonSoggettoRitenutaAccontoVB");
                }
            }
        }

        /// <summary>
        /// Setting this does not update RitenutaVB; the caller must assign both.
        /// </summary>
        [DataMember]
        [Column(Name = "CompensoSoggRaVB")]
        public decimal CompensoSoggettoRitenutaAccontoVB
        {
            get { return mCompensoSoggettoRitenutaAccontoVB; }
            set
            {
                if (mCompensoSoggettoRitenutaAccontoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("CompensoSoggettoRitenutaAccontoVB");
                    mCompensoSoggettoRitenutaAccontoVB = value;
                    this.RaiseNotifyPropertyChanged("CompensoSoggettoRitenutaAccontoVB");
                }
            }
        }

        /// <summary>
        /// Stored independently of Ritenuta. Setting one leaves the other at its previous value.
        /// </summary>
        [DataMember]
        [Column(Name = "RitenutaVB")]
        public decimal RitenutaVB
        {
            get { return mRitenutaVB; }
            set
            {
                if (mRitenutaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("RitenutaVB");
                    mRitenutaVB = value;
                    this.RaiseNotifyPropertyChanged("RitenutaVB");
                }
            }
        }

        /// <summary>
        /// Changing this base does not recompute ContributoInpsVB, ContributoAziendaVB or
        /// ContributoInpsPercipienteVB.
        /// </summary>
        [DataMember]
        [Column(Name = "ImponibileContribVB")]
        public decimal ImponibileContributoVB
        {
            get { return mImponibileContributoVB; }
            set
            {
                if (mImponibileContributoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileContributoVB");
                    mImponibileContributoVB = value;
                    this.RaiseNotifyPropertyChanged("ImponibileContributoVB");
                }
            }
        }

        /// <summary>
        /// The column is ContributoVB, the short form without Inps, matching the non-VB
        /// ContributoInps mapping.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoVB")]
        public decimal ContributoInpsVB
        {
            get { return mContributoInpsVB; }
            set
            {
                if (mContributoInpsVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInpsVB");
                    mContributoInpsVB = value;
                    this.RaiseNotifyPropertyChanged("ContributoInpsVB");
                }
            }
        }

        /// <summary>
        /// No rule links ContributoAziendaVB and ContributoInpsPercipienteVB to ContributoInpsVB.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoAzVB")]
        public decimal ContributoAziendaVB
        {
            get { return mContributoAziendaVB; }
            set
            {
                if (mContributoAziendaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoAziendaVB");
                    mContributoAziendaVB = value;
                    this.RaiseNotifyPropertyChanged("ContributoAziendaVB");
                }
            }
        }

        /// <summary>
        /// Raises the name "ContributoInpsPercipienteVB", which differs from its column
        /// ContributoPercVB. Listeners must match the property name, not the column.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoPercVB")]
        public decimal ContributoInpsPercipienteVB
        {
            get { return mContributoInpsPercipienteVB; }
            set
            {
                if (mContributoInpsPercipienteVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInpsPercipienteVB");
                    mContributoInpsPercipienteVB = value;
                    this.RaiseNotifyPropertyChanged("ContributoInpsPercipienteVB");
                }
            }
        }

        /// <summary>
        /// Set independently of TotaleDocumentoVB, RitenutaVB and the VB contribution amounts.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDaPagareVB")]
        public decimal ImportoDaPagareVB
        {
            get { return mImportoDaPagareVB; }
            set
            {
                if (mImportoDaPagareVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDaPagareVB");
                    mImportoDaPagareVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoDaPagareVB");
                }
            }
        }

        /// <summary>
        /// Like ImportoNetto, an auto-property with no equality guard and no change notification.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoNettoVB")]
        public decimal ImportoNettoVB
        {
            get; set;
        }

        /// <summary>
        /// Independent of Scaglione: changing one code leaves the other as it was.
        /// </summary>
        [DataMember]
        [Column(Name = "CodScaglioneInail")]
        public string CodiceScaglioneInail
        {
            get { return mCodiceScaglioneInail; }
            set
            {
                if (mCodiceScaglioneInail != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceScaglioneInail");
                    mCodiceScaglioneInail = value;
                    this.RaiseNotifyPropertyChanged("CodiceScaglioneInail");
                }
            }
        }

        /// <summary>
        /// The Inail base is stored separately from ImponibileContributo. Neither one is copied
        /// into the other.
        /// </summary>
        [DataMember]
        [Column(Name = "ImponibileContribInail")]
        public decimal ImponibileContributoInail
        {
            get { return mImponibileContributoInail; }
            set
            {
                if (mImponibileContributoInail != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileContributoInail");
                    mImponibileContributoInail = value;
                    this.RaiseNotifyPropertyChanged("ImponibileContributoInail");
                }
            }
        }

        /// <summary>
        /// Not linked to ImponibileContributoInail; each twin is set by its own caller.
        /// </summary>
        [DataMember]
        [Column(Name = "ImponibileContribInailVB")]
        public decimal ImponibileContributoInailVB
        {
            get { return mImponibileContributoInailVB; }
            set
            {
                if (mImponibileContributoInailVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileContributoInailVB");
                    mImponibileContributoInailVB = value;
                    this.RaiseNotifyPropertyChanged("ImponibileContributoInailVB");
                }
            }
        }

        /// <summary>
        /// Not recomputed from ImponibileContributoInail or CodiceScaglioneInail when either
        /// changes.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoInail")]
        public decimal ContributoInail
        {
            get { return mContributoInail; }
            set
            {
                if (mContributoInail != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInail");
                    mContributoInail = value;
                    this.RaiseNotifyPropertyChanged("ContributoInail");
                }
            }
        }

        /// <summary>
        /// Independent of ContributoInail; setting one never updates the other.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoInailVB")]
        public decimal ContributoInailVB
        {
            get { return mContributoInailVB; }
            set
            {
                if (mContributoInailVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInailVB");
                    mContributoInailVB = value;
                    this.RaiseNotifyPropertyChanged("ContributoInailVB");
                }
            }
        }

        /// <summary>
        /// No check ties ContributoInailAzienda plus ContributoInailPercipiente to ContributoInail.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoInailAz")]
        public decimal ContributoInailAzienda
        {
            get { return mContributoInailAzienda; }
            set
            {
                if (mContributoInailAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInailAzienda");
                    mContributoInailAzienda = value;
                    this.RaiseNotifyPropertyChanged("ContributoInailAzienda");
                }
            }
        }

        /// <summary>
        /// The VB company share of the Inail split is stored as given, like the other VB amounts.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoInailAzVB")]
        public decimal ContributoInailAziendaVB
        {
            get { return mContributoInailAziendaVB; }
            set
            {
                if (mContributoInailAziendaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInailAziendaVB");
                    mContributoInailAziendaVB = value;
                    this.RaiseNotifyPropertyChanged("ContributoInailAziendaVB");
                }
            }
        }

        /// <summary>
        /// Has its own column, ContributoInailPerc, separate from the Inps column ContributoPerc.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoInailPerc")]
        public decimal ContributoInailPercipiente
        {
            get { return mContributoInailPercipiente; }
            set
            {
                if (mContributoInailPercipiente != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInailPercipiente");
                    mContributoInailPercipiente = value;
                    this.RaiseNotifyPropertyChanged("ContributoInailPercipiente");
                }
            }
        }

        /// <summary>
        /// The VB counterpart of ContributoInailPercipiente, kept apart from it.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoInailPercVB")]
        public decimal ContributoInailPercipienteVB
        {
            get { return mContributoInailPercipienteVB; }
            set
            {
                if (mContributoInailPercipienteVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoInailPercipienteVB");
                    mContributoInailPercipienteVB = value;
                    this.RaiseNotifyPropertyChanged("ContributoInailPercipienteVB");
                }
            }
        }

        /// <summary>
        /// The column is named ContributoEnasarcoPerc, while EnasarcoPercipienti uses EnasarcoPerc.
        /// Code that maps by column must use these exact names rather than the property names.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoEnasarcoPerc")]
        public decimal ContributoEnasarcoTotale
        {
            get { return mContributoEnasarcoTotale; }
            set
            {
                if (mContributoEnasarcoTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoEnasarcoTotale");
                    mContributoEnasarcoTotale = value;
                    this.RaiseNotifyPropertyChanged("ContributoEnasarcoTotale");
                }
            }
        }

        /// <summary>
        /// Maps to ContributoEnasarcoPercVB. Not checked against EnasarcoAziendaVB or
        /// EnasarcoPercipientiVB.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoEnasarcoPercVB")]
        public decimal ContributoEnasarcoTotaleVB
        {
            get { return mContributoEnasarcoTotaleVB; }
            set
            {
                if (mContributoEnasarcoTotaleVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoEnasarcoTotaleVB");
                    mContributoEnasarcoTotaleVB = value;
                    this.RaiseNotifyPropertyChanged("ContributoEnasarcoTotaleVB");
                }
            }
        }

        /// <summary>
        /// String code compared by content like the others, and nullable because no Required
        /// attribute is present.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCompensi")]
        public string CodiceCompensi
        {
            get { return mCodiceCompensi; }
            set
            {
                if (mCodiceCompensi != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCompensi");
                    mCodiceCompensi = value;
                    this.RaiseNotifyPropertyChanged("CodiceCompensi");
                }
            }
        }

        /// <summary>
        /// Changing this flag does not update CompensoSoggettoEnasarco or
        /// CompensoNonSoggettoEnasarco.
        /// </summary>
        [DataMember]
        [Column(Name = "ImponibileSoggEnasarco")]
        public bool ImponibileSoggettoEnasarco
        {
            get { return mImponibileSoggettoEnasarco; }
            set
            {
                if (mImponibileSoggettoEnasarco != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileSoggettoEnasarco");
                    mImponibileSoggettoEnasarco = value;
                    this.RaiseNotifyPropertyChanged("ImponibileSoggettoEnasarco");
                }
            }
        }

        /// <summary>
        /// Stored alone; the class never combines it with NonImponibile.
        /// </summary>
        [DataMember]
        [Column(Name = "NonImponibileSoggEnasarco")]
        public bool NonImponibileSoggettoEnasarco
        {
            get { return mNonImponibileSoggettoEnasarco; }
            set
            {
                if (mNonImponibileSoggettoEnasarco != value)
                {
                    this.RaiseNotifyPropertyChanging("NonImponibileSoggettoEnasarco");
                    mNonImponibileSoggettoEnasarco = value;
                    this.RaiseNotifyPropertyChanged("NonImponibileSoggettoEnasarco");
                }
            }
        }

        /// <summary>
        /// Rivalsa has an Enasarco flag here but no Inps flag among these properties.
        /// </summary>
        [DataMember]
        [Column(Name = "RivalsaSoggEnasarco")]
        public bool RivalsaSoggettaEnasarco
        {
            get { return mRivalsaSoggettaEnasarco; }
            set
            {
                if (mRivalsaSoggettaEnasarco != value)
                {
                    this.RaiseNotifyPropertyChanging("RivalsaSoggettaEnasarco");
                    mRivalsaSoggettaEnasarco = value;
                    this.RaiseNotifyPropertyChanged("RivalsaSoggettaEnasarco");
                }
            }
        }

        /// <summary>
        /// Singular "Soggetto", unlike BolliSoggettiRitenutaAcconto and BolliSoggettiInps.
        /// Notifications carry this exact spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "BolliSoggEnasarco")]
        public bool BolliSoggettoEnasarco
        {
            get { return mBolliSoggettoEnasarco; }
            set
            {
                if (mBolliSoggettoEnasarco != value)
                {
                    this.RaiseNotifyPropertyChanging("BolliSoggettoEnasarco");
                    mBolliSoggettoEnasarco = value;
                    this.RaiseNotifyPropertyChanged("BolliSoggettoEnasarco");
                }
            }
        }

        /// <summary>
        /// No rule here requires EnasarcoAzienda plus EnasarcoPercipienti to equal
        /// ContributoEnasarcoTotale. For example, 50 and 50 beside a total of 0 is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "EnasarcoAz")]
        public decimal EnasarcoAzienda
        {
            get { return mEnasarcoAzienda; }
            set
            {
                if (mEnasarcoAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoAzienda");
                    mEnasarcoAzienda = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoAzienda");
                }
            }
        }

        /// <summary>
        /// Stored independently of EnasarcoAzienda and of ContributoEnasarcoTotaleVB.
        /// </summary>
        [DataMember]
        [Column(Name = "EnasarcoAzVB")]
        public decimal EnasarcoAziendaVB
        {
            get { return mEnasarcoAziendaVB; }
            set
            {
                if (mEnasarcoAziendaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoAziendaVB");
                    mEnasarcoAziendaVB = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoAziendaVB");
                }
            }
        }

        /// <summary>
        /// Plural "Percipienti", unlike ContributoInpsPercipiente and ContributoInailPercipiente.
        /// Listeners matching names must use this spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "EnasarcoPerc")]
        public decimal EnasarcoPercipienti
        {
            get { return mEnasarcoPercipienti; }
            set
            {
                if (mEnasarcoPercipienti != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoPercipienti");
                    mEnasarcoPercipienti = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoPercipienti");
                }
            }
        }

        /// <summary>
        /// The VB twin of EnasarcoPercipienti, with column EnasarcoPercVB.
        /// </summary>
        [DataMember]
        [Column(Name = "EnasarcoPercVB")]
        public decimal EnasarcoPercipientiVB
        {
            get { return mEnasarcoPercipientiVB; }
            set
            {
                if (mEnasarcoPercipientiVB != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoPercipientiVB");
                    mEnasarcoPercipientiVB = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoPercipientiVB");
                }
            }
        }

        /// <summary>
        /// Not derived from the Enasarco flags: setting ImponibileSoggettoEnasarco to false leaves
        /// this amount as it was.
        /// </summary>
        [DataMember]
        [Column(Name = "CompensoNonSoggEnasarco")]
        public decimal CompensoNonSoggettoEnasarco
        {
            get { return mCompensoNonSoggettoEnasarco; }
            set
            {
                if (mCompensoNonSoggettoEnasarco != value)
                {
                    this.RaiseNotifyPropertyChanging("CompensoNonSoggettoEnasarco");
                    mCompensoNonSoggettoEnasarco = value;
                    this.RaiseNotifyPropertyChanged("CompensoNonSoggettoEnasarco");
                }
            }
        }

        /// <summary>
        /// Has no VB twin. A caller working with VB amounts has no matching field for this base.
        /// </summary>
        [DataMember]
        [Column(Name = "CompensoSoggEnasarco")]
        public decimal CompensoSoggettoEnasarco
        {
            get { return mCompensoSoggettoEnasarco; }
            set
            {
                if (mCompensoSoggettoEnasarco != value)
                {
                    this.RaiseNotifyPropertyChanging("CompensoSoggettoEnasarco");
                    mCompensoSoggettoEnasarco = value;
                    this.RaiseNotifyPropertyChanged("CompensoSoggettoEnasarco");
                }
            }
        }

        /// <summary>
        /// Only stored: no amount in this class is multiplied by it, so changing it leaves
        /// EnasarcoAzienda, EnasarcoPercipienti and ContributoEnasarcoTotale untouched.
        /// </summary>
        [DataMember]
        [Column(Name = "PercEnasarco")]
        public decimal PercentualeEnasarco
        {
            get { return mPercentualeEnasarco; }
            set
            {
                if (mPercentualeEnasarco != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeEnasarco");
                    mPercentualeEnasarco = value;
                    this.RaiseNotifyPropertyChanged("PercentualeEnasarco");
                }
            }
        }


        /// <summary>
        /// Has DataMember but no Column attribute, so it is serialized but this class assigns it no
        /// column name.
        /// </summary>
        [DataMember]
        public int IdRigaContabile
        {
            get { return mIdRigaContabile; }
            set
            {
                if (mIdRigaContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaContabile");
                    mIdRigaContabile = value;
                    this.RaiseNotifyPropertyChanged("IdRigaContabile");
                }
            }
        }




        /// <summary>
        /// Declared next to its property rather than in the field list above. It starts at the
        /// default value of TipologiaDocumento.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                // The guard compares with !=, so whether an assignment counts as a change depends
                // on how TipologiaDocumento defines inequality.
                if (mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// The explicit 0 equals the int default. Construction and DataContract deserialization,
        /// which does not run field initializers, therefore both leave 0 here.
        /// </summary>
        private int mIdDocumento = 0;
        /// <summary>
        /// On a fresh instance, assigning 0 raises no events. Any other value raises Changing and
        /// Changed in that order.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocumento")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }



    }
}
