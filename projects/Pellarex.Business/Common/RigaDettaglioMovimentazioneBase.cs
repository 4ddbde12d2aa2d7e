/*
 * Holds one detail line of a stock movement as an entity that carries both data-contract members
 * and column mappings. Most properties wrap a private field and go through the base class's
 * Changing and Changed helpers, and they do so only when the value differs. The setters of
 * QtaDettaglio, QtaNonFatturata and FattoreConversione also announce the quantities computed from
 * them. Three pairs of properties share one backing field and differ only in which names they
 * notify. IsDettaglioFittizio, AttributiPresenti, DatiAnagraficiPresenti and GetKey keep no state
 * of their own and read the current values on every call, so they need no particular call order.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Detail line of a stock movement, exchanged as a data contract. Most properties raise change
    /// notifications through the base class. QtaNetta and QtaNonFatturataBase are computed from
    /// other quantities rather than read from their own fields.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaDettaglioMovimentazioneBase : AbstractUpdatableEntity
    {
        #region campi

        /// <summary>
        /// Backing field of TipoDocumento. As an enum field it starts at the value zero, whichever
        /// member that is. No setter here checks that a later value is a defined member.
        /// </summary>
        private TipologiaDocumento tipoDocumento;
        private int mIdDocumento;
        private int mIdRiga;
        private int mNrDettaglio;
        private int mNrRigaDettaglioFiltrato;
        private int mNrDettaglioMovimentazione;
        private int mNrDettaglioMovimentazioneLink;
        private string mArticolo;
        private decimal mQtaGiacenza;
        private decimal mQtaGiacenzaBase;
        private decimal mQtaPresuntoDisponibile;
        private decimal mQtaPresuntoDisponibileBase;
        private decimal mQtaVendibile;
        private decimal mQtaVendibileBase;
        /// <summary>
        /// Only the QtaDettaglio setter writes this field, and that setter also announces QtaNetta.
        /// Any direct write added elsewhere would have to raise that notification itself, or bound
        /// QtaNetta values would go stale.
        /// </summary>
        private decimal mQtaDettaglio;
        private decimal mQtaDettaglioBase;
        /// <summary>
        /// Read by the QtaNonFatturataBase getter on every call. Writing it anywhere other than
        /// through FattoreConversione would skip the QtaNonFatturataBase notification that the
        /// setter raises.
        /// </summary>
        private decimal mFattoreConversione;
        /// <summary>
        /// Feeds both computed quantities. It is subtracted in QtaNetta and multiplied in
        /// QtaNonFatturataBase, which is why its setter raises three Changed notifications instead
        /// of one.
        /// </summary>
        private decimal mQtaNonFatturata;
        private decimal mQtaNonFatturataBase;
        private decimal mQtaDisponibileNonFatturata;
        private decimal mQtaDisponibileNonFatturataBase;
        private decimal mQtaNetta;
        private int mIdMatricola;
        /// <summary>
        /// Shared by Matricola and MatricolaAuto. Whichever setter runs, both getters return the
        /// new value; only the notifications raised differ between the two setters.
        /// </summary>
        private string mMatricola;
        private int mIdLotto;
        /// <summary>
        /// Shared by Lotto and LottoAuto, and read by IsDettaglioFittizio through Lotto. A
        /// non-blank value set through LottoAuto therefore makes the detail non-fictitious even
        /// though no Lotto notification is raised.
        /// </summary>
        private string mLotto;
        /// <summary>
        /// Shared by MatricolaEsterna and MatricolaEsternaAuto. DatiAnagraficiPresenti reads it
        /// through MatricolaEsterna, so a value set through the alias counts there as well.
        /// </summary>
        private string mMatricolaEsterna;
        private int mAnno;
        private int mIdCoordinataX;
        private string mCoordinataX;
        private int mIdCoordinataY;
        private string mCoordinataY;
        private int mIdCoordinataZ;
        private string mCoordinataZ;
        private int mIdCoordinataW;
        private string mCoordinataW;
        private int mIdVariante1;
        private int mIdVariante2;
        private int mIdVariante3;
        private int mIdVariante4;
        private int mIdVariante5;
        private string mAttributo;
        private string mCommessa;
        private string mSottoCommessa;
        private string mVariante1;
        private string mVariante2;
        private string mVariante3;
        private string mVariante4;
        private string mVariante5;
        private Segno mFlagQtaDisponibile;
        private CriterioScarico mCriterioScarico;
        private int mDettaglioSostituzione;
        private int mIdDocDettaglioSostituzione;
        private int mIdRigaDettaglioSostituzione;
        private int mNrDettaglioMovSostituzione;
        private int mIdFabbisognoProposta;
        private bool mEseguiCollaudo;
        private int mNumeroCampioni;

        private int mNrDettaglioMovimentazioneInScaricoAVideo;

        private string mAttributoText1;
        private string mAttributoText2;
        private string mAttributoText3;
        private string mAttributoText4;
        private string mAttributoText5;
        private string mAttributoText6;
        private string mAttributoText7;
        private string mAttributoText8;
        private string mAttributoText9;
        private string mAttributoText10;
        private decimal mAttributoNum1;
        private decimal mAttributoNum2;
        private decimal mAttributoNum3;
        private decimal mAttributoNum4;
        private decimal mAttributoNum5;
        /// <summary>
        /// The five date attributes start at DateTime.MinValue. Whether that default counts as
        /// empty in AttributiPresenti is decided by DBHelper.IsNullDate, not by this class.
        /// </summary>
        private DateTime mAttributoDate1;
        private DateTime mAttributoDate2;
        private DateTime mAttributoDate3;
        private DateTime mAttributoDate4;
        private DateTime mAttributoDate5;
        private Boolean mAttributoBool1;
        private Boolean mAttributoBool2;
        private Boolean mAttributoBool3;
        private Boolean mAttributoBool4;
        private Boolean mAttributoBool5;
        private Boolean mAttributoBool6;
        private Boolean mAttributoBool7;
        private Boolean mAttributoBool8;
        private Boolean mAttributoBool9;
        private Boolean mAttributoBool10;

        private string mColloFiglio;
        private string mColloPadre;

        private TipologiaDocumento mTipoDocumentoCollegato;
        private decimal mQtaResidua;
		private decimal mQtaResiduaBase;
		private bool mRilavorazione;


        #endregion

        /// <summary>
        /// Every field keeps its type default: ids and quantities 0, strings null, dates
        /// DateTime.MinValue, and enums their zero value. FattoreConversione therefore starts at 0,
        /// which keeps QtaNonFatturataBase at 0 until a factor is set.
        /// </summary>
        public RigaDettaglioMovimentazioneBase() : base()
        {
        }

		#region proprietà

		/// <summary>
		/// Because DataMember sits on a property, a serializer that honours the contract reads this
		/// getter on write and calls this setter on read. Deserializing a value that differs from
		/// the field's default therefore runs the equality test and both Raise calls, just as an
		/// assignment would.
		/// </summary>
		[DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return tipoDocumento; }
            set
            {
                // Every notifying setter in this class follows the same rule. It does nothing when
                // the value is equal. Otherwise it raises Changing before writing the field and
                // Changed after it, so Changing handlers still read the old value. Strings compare
                // ordinally by value, so null and an empty string count as different, and
                // switching between them raises both events.
                if (tipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    tipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Ids are stored as given. Zero and negative values are accepted, because this setter,
        /// like every id setter in the class, only checks for a change.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// IdDocumento, IdRiga and NrDettaglio take no part in GetKey, which uses only the lot,
        /// serial, coordinate and variant ids. Details from different documents can therefore
        /// produce the same key.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglio")]
        public int NrDettaglio
        {
            get { return mNrDettaglio; }
            set
            {
                if (mNrDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglio");
                    mNrDettaglio = value;
                    RaiseNotifyPropertyChanged("NrDettaglio");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRigaDettaglioFiltrato")]
        public int NrRigaDettaglioFiltrato
        {
            get { return mNrRigaDettaglioFiltrato; }
            set
            {
                if (mNrRigaDettaglioFiltrato != value)
                {
                    RaiseNotifyPropertyChanging("NrRigaDettaglioFiltrato");
                    mNrRigaDettaglioFiltrato = value;
                    RaiseNotifyPropertyChanged("NrRigaDettaglioFiltrato");
                }
            }
        }

        /// <summary>
        /// Mapped to column NrDettaglioMov, so the column name differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMovimentazione
        {
            get { return mNrDettaglioMovimentazione; }
            set
            {
                if (mNrDettaglioMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovimentazione");
                    mNrDettaglioMovimentazione = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovimentazione");
                }
            }
        }

        /// <summary>
        /// Mapped to column NrDettaglioMovLink. Nothing here ties it to NrDettaglioMovimentazione,
        /// so each is set and notified on its own.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMovLink")]
        public int NrDettaglioMovimentazioneLink
        {
            get { return mNrDettaglioMovimentazioneLink; }
            set
            {
                if (mNrDettaglioMovimentazioneLink != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovimentazioneLink");
                    mNrDettaglioMovimentazioneLink = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovimentazioneLink");
                }
            }
        }
        /// <summary>
        /// The string comparison in the setter is case-sensitive. Changing only the letter case of
        /// the code, for example from "ab" to "AB", counts as a change and raises both
        /// notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "Articolo")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros. Assigning 5.00 while the field holds 5.0 counts
        /// as no change, so no event is raised and the stored value keeps its old scale. The same
        /// holds for every decimal setter in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaGiacenza")]
        public decimal QtaGiacenza
        {
            get { return mQtaGiacenza; }
            set
            {
                if (mQtaGiacenza != value)
                {
                    RaiseNotifyPropertyChanging("QtaGiacenza");
                    mQtaGiacenza = value;
                    RaiseNotifyPropertyChanged("QtaGiacenza");
                }
            }
        }

        /// <summary>
        /// Stored as given. Unlike QtaNonFatturataBase, it is not derived from FattoreConversione.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaGiacenzaBase")]
        public decimal QtaGiacenzaBase
        {
            get { return mQtaGiacenzaBase; }
            set
            {
                if (mQtaGiacenzaBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaGiacenzaBase");
                    mQtaGiacenzaBase = value;
                    RaiseNotifyPropertyChanged("QtaGiacenzaBase");
                }
            }
        }

        /// <summary>
        /// Negative values are accepted here and in the other stored quantities, since these
        /// setters only test for a change and apply no range rule.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaPresuntoDisponibile")]
        public decimal QtaPresuntoDisponibile
        {
            get { return mQtaPresuntoDisponibile; }
            set
            {
                if (mQtaPresuntoDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("QtaPresuntoDisponibile");
                    mQtaPresuntoDisponibile = value;
                    RaiseNotifyPropertyChanged("QtaPresuntoDisponibile");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaPresuntoDisponibileBase")]
        public decimal QtaPresuntoDisponibileBase
        {
            get { return mQtaPresuntoDisponibileBase; }
            set
            {
                if (mQtaPresuntoDisponibileBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaPresuntoDisponibileBase");
                    mQtaPresuntoDisponibileBase = value;
                    RaiseNotifyPropertyChanged("QtaPresuntoDisponibileBase");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaVendibile")]
        public decimal QtaVendibile
        {
            get { return mQtaVendibile; }
            set
            {
                if (mQtaVendibile != value)
                {
                    RaiseNotifyPropertyChanging("QtaVendibile");
                    mQtaVendibile = value;
                    RaiseNotifyPropertyChanged("QtaVendibile");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaVendibileBase")]
        public decimal QtaVendibileBase
        {
            get { return mQtaVendibileBase; }
            set
            {
                if (mQtaVendibileBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaVendibileBase");
                    mQtaVendibileBase = value;
                    RaiseNotifyPropertyChanged("QtaVendibileBase");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDettaglio")]
        public decimal QtaDettaglio
        {
            get { return mQtaDettaglio; }
            set
            {
                if (mQtaDettaglio != value)
                {
                    // Only QtaDettaglio gets a Changing notification. QtaNetta receives a Changed
                    // notification with no matching Changing one, so a Changing handler cannot
                    // capture the old QtaNetta from this call. For example, raising QtaDettaglio
                    // from 10 to 12 while QtaNonFatturata is 4 moves QtaNetta from 6 to 8.
                    RaiseNotifyPropertyChanging("QtaDettaglio");
                    mQtaDettaglio = value;
                    RaiseNotifyPropertyChanged("QtaDettaglio");
                    // QtaNetta is computed from this quantity and has no field to refresh, so its
                    // listeners are told here. Without this line, bound QtaNetta values would keep
                    // showing the old difference.
                    RaiseNotifyPropertyChanged("QtaNetta");
                }
            }
        }

        /// <summary>
        /// Stored independently of QtaDettaglio and FattoreConversione. Nothing in this class
        /// recomputes it when either of them changes.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDettaglioBase")]
        public decimal QtaDettaglioBase
        {
            get { return mQtaDettaglioBase; }
            set
            {
                if (mQtaDettaglioBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglioBase");
                    mQtaDettaglioBase = value;
                    RaiseNotifyPropertyChanged("QtaDettaglioBase");
                }
            }
        }

        /// <summary>
        /// The factor has no range check. For 3 unbilled units, factors of 0, -2 and 0.5 make
        /// QtaNonFatturataBase read 0, -6 and 1.5.
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return mFattoreConversione; }
            set
            {
                if (mFattoreConversione != value)
                {
                    // QtaNonFatturataBase multiplies by this factor, so its listeners are notified
                    // here too, after the field is written.
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                    // QtaNetta does not depend on the factor, so it is not announced here.
                    // QtaNonFatturataBase gets only a Changed notification, with no preceding
                    // Changing one.
                    RaiseNotifyPropertyChanged("QtaNonFatturataBase");
                }
            }
        }


        [DataMember]
        [Column(Name = "QtaNonFatturata")]
        public decimal QtaNonFatturata
        {
            get { return mQtaNonFatturata; }
            set
            {
                // For example, with QtaDettaglio 10 and a factor of 2, changing this value from 4
                // to 5 moves QtaNetta from 6 to 5 and QtaNonFatturataBase from 8 to 10.
                if (mQtaNonFatturata != value)
                {
                    RaiseNotifyPropertyChanging("QtaNonFatturata");
                    mQtaNonFatturata = value;
                    RaiseNotifyPropertyChanged("QtaNonFatturata");
                    // QtaNetta and QtaNonFatturataBase are both computed from this value. Both
                    // notifications are raised after the field is written, so handlers read the
                    // new derived values.
                    RaiseNotifyPropertyChanged("QtaNetta");
                    // As in the FattoreConversione setter, the derived QtaNonFatturataBase gets a
                    // Changed notification only, with no preceding Changing one.
                    RaiseNotifyPropertyChanged("QtaNonFatturataBase");
                }
            }
        }

        /// <summary>
        /// Decimal multiplication throws OverflowException when the product falls outside the
        /// decimal range. A read of this property, including the read serialization makes, can
        /// therefore throw for extreme operands even though both of them were stored without error.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaNonFatturataBase")]
        public decimal QtaNonFatturataBase
        {
            // The getter never reads mQtaNonFatturataBase and always returns QtaNonFatturata times
            // FattoreConversione. For example, 3 unbilled units with a factor of 12 read as 36.
            // With the default factor of 0 the result is 0 whatever the unbilled quantity is.
            // Serialization also writes this product, not the stored field.
            get { return QtaNonFatturata * FattoreConversione; }
            // Assigning here changes only the stored field and raises its notifications. The next
            // read still returns the product computed above, so a value set here, including one
            // received on deserialization, is not what callers get back.
            set
            {
                // The test compares the value against the stored field, not against the product
                // the getter returns. For example, with the field at 0 and a product of 36,
                // assigning 36 still raises both notifications, although reads return 36 before
                // and after.
                if (mQtaNonFatturataBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaNonFatturataBase");
                    mQtaNonFatturataBase = value;
                    RaiseNotifyPropertyChanged("QtaNonFatturataBase");
                }
            }
        }
        
        /// <summary>
        /// Stored independently. Unlike QtaNonFatturata, changing it announces no derived quantity,
        /// and QtaDisponibileNonFatturataBase is not computed from it.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDisponibileNonFatturata")]
        public decimal QtaDisponibileNonFatturata
        {
            get { return mQtaDisponibileNonFatturata; }
            set
            {
                if (mQtaDisponibileNonFatturata != value)
                {
                    RaiseNotifyPropertyChanging("QtaDisponibileNonFatturata");
                    mQtaDisponibileNonFatturata = value;
                    RaiseNotifyPropertyChanged("QtaDisponibileNonFatturata");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDisponibileNonFatturataBase")]
        public decimal QtaDisponibileNonFatturataBase
        {
            get { return mQtaDisponibileNonFatturataBase; }
            set
            {
                if (mQtaDisponibileNonFatturataBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaDisponibileNonFatturataBase");
                    mQtaDisponibileNonFatturataBase = value;
                    RaiseNotifyPropertyChanged("QtaDisponibileNonFatturataBase");
                }
            }
        }

        /// <summary>
        /// For ordinary quantities the decimal difference is exact, with no rounding.
        /// OverflowException is possible only when the operands lie near the ends of the decimal
        /// range.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaNetta")]
        public decimal QtaNetta
        {
            get
            {
                // The value is always recomputed as QtaDettaglio minus QtaNonFatturata and never
                // taken from mQtaNetta. For example, 10 detailed and 4 unbilled give 6. When the
                // unbilled quantity is larger the result goes negative: 4 - 10 = -6.
                return QtaDettaglio - QtaNonFatturata;
            }
            // Assigning only updates mQtaNetta and raises its notifications. The next read still
            // returns the difference computed above.
            set
            {
                // The test compares against mQtaNetta, not against the computed difference. With
                // QtaDettaglio 10, QtaNonFatturata 4 and mQtaNetta 0, assigning 6 raises both
                // events even though reads already return 6.
                if (mQtaNetta != value)
                {
                    RaiseNotifyPropertyChanging("QtaNetta");
                    mQtaNetta = value;
                    RaiseNotifyPropertyChanged("QtaNetta");
                }
            }
        }

        /// <summary>
        /// IdMatricola and Matricola are set separately. A non-zero id or a non-blank code is each
        /// enough on its own to make IsDettaglioFittizio false.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola
        {
            get { return mIdMatricola; }
            set
            {
                if (mIdMatricola != value)
                {
                    RaiseNotifyPropertyChanging("IdMatricola");
                    mIdMatricola = value;
                    RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }

        [DataMember]
        [Column(Name = "Matricola")]
        public string Matricola
        {
            get { return mMatricola; }
            set
            {
                // MatricolaAuto is told of the change through a Changed notification only. Its
                // Changing event is raised only when the change goes through the MatricolaAuto
                // setter.
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("Matricola");
                    // MatricolaAuto reads this same field, so its listeners are notified here too.
                    RaiseNotifyPropertyChanged("MatricolaAuto");
                }
            }
        }

        /// <summary>
        /// Comes first in GetKey. A lot id of 12, with every other id 0, gives
        /// "12_0_0_0_0_0_0_0_0_0_0".
        /// </summary>
        [DataMember]
        [Column(Name = "IdLotto")]
        public int IdLotto
        {
            get { return mIdLotto; }
            set
            {
                if (mIdLotto != value)
                {
                    RaiseNotifyPropertyChanging("IdLotto");
                    mIdLotto = value;
                    RaiseNotifyPropertyChanged("IdLotto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Lotto")]
        public string Lotto
        {
            get { return mLotto; }
            set
            {
                if (mLotto != value)
                {
                    RaiseNotifyPropertyChanging("Lotto");
                    mLotto = value;
                    RaiseNotifyPropertyChanged("Lotto");
                    // LottoAuto reads this same field, so its listeners are notified here too.
                    // Dropping this line would leave a LottoAuto binding showing the old lot.
                    RaiseNotifyPropertyChanged("LottoAuto");
                }
            }
        }
      
        /// <summary>
        /// Second view of mLotto alongside Lotto. It has no DataMember, so it is not serialized.
        /// Its setter writes the shared field but notifies only LottoAuto, so Lotto listeners are
        /// not told of changes made through it.
        /// </summary>
        public string LottoAuto
        {
            // Returns whatever either setter stored last. A value written through Lotto is read
            // back here, and a value written here is read back through Lotto.
            get { return mLotto; }
            set
            {
                if (mLotto != value)
                {
                    RaiseNotifyPropertyChanging("LottoAuto");
                    mLotto = value;
                    RaiseNotifyPropertyChanged("LottoAuto");
                }
            }
        }

        /// <summary>
        /// Second view of mMatricola alongside Matricola. It is not serialized, and its setter
        /// notifies only MatricolaAuto, not Matricola.
        /// </summary>
        public string MatricolaAuto
        {
            // A non-blank value assigned through MatricolaAuto also makes IsDettaglioFittizio
            // false, because that check reads Matricola, which returns this same field.
            get { return mMatricola; }
            set
            {
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaAuto");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("MatricolaAuto");
                }
            }
        }

        /// <summary>
        /// Mapped to column CodMatricolaEsterna. Its field is shared with MatricolaEsternaAuto, but
        /// this setter notifies only MatricolaEsterna. A non-blank value makes
        /// DatiAnagraficiPresenti true.
        /// </summary>
        [DataMember]
        [Column(Name = "CodMatricolaEsterna")]
        public string MatricolaEsterna
        {
            // Not part of IsDettaglioFittizio or GetKey. A detail whose only data is an external
            // serial number is still fictitious, and its key is all zeros.
            get { return mMatricolaEsterna; }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsterna");
                    mMatricolaEsterna = value;
                    RaiseNotifyPropertyChanged("MatricolaEsterna");
                }
            }
        }

        /// <summary>
        /// A year greater than zero makes DatiAnagraficiPresenti true.
        /// </summary>
        [DataMember]
        [Column(Name = "Anno")]
        public int Anno
        {
            // Stored without a range check. Zero and negative years are accepted here even though
            // DatiAnagraficiPresenti ignores them.
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
        /// <summary>
        /// Shares mMatricolaEsterna with MatricolaEsterna but, unlike the other two aliases, is a
        /// data member without a Column attribute. Both members are written on serialization and
        /// both assign the same field when read back, so whichever is read later sets the value.
        /// The setter notifies only MatricolaEsternaAuto.
        /// </summary>
        [DataMember]
        public string MatricolaEsternaAuto
        {
            // When an instance is written out, both members carry the same text, because both
            // getters read one field. The two can disagree only in a payload that was built
            // elsewhere.
            get { return mMatricolaEsterna; }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsternaAuto");
                    mMatricolaEsterna = value;
                    RaiseNotifyPropertyChanged("MatricolaEsternaAuto");
                }
            }
        }

        /// <summary>
        /// Third slot of GetKey. The coordinate ids appear in the key in the order X, Y, Z, W,
        /// while IsDettaglioFittizio tests W first. The order of the &amp;&amp; terms has no effect
        /// on that result.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCoordinataX")]
        public int IdCoordinataX
        {
            get { return mIdCoordinataX; }
            set
            {
                if (mIdCoordinataX != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataX");
                    mIdCoordinataX = value;
                    RaiseNotifyPropertyChanged("IdCoordinataX");
                }
            }
        }

        /// <summary>
        /// Coordinate codes are not checked by IsDettaglioFittizio. A code set with id 0 leaves the
        /// detail fictitious and adds nothing to GetKey.
        /// </summary>
        [DataMember]
        [Column(Name = "CoordinataX")]
        public string CoordinataX
        {
            get { return mCoordinataX; }
            set
            {
                if (mCoordinataX != value)
                {
                    RaiseNotifyPropertyChanging("CoordinataX");
                    mCoordinataX = value;
                    RaiseNotifyPropertyChanged("CoordinataX");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataY")]
        public int IdCoordinataY
        {
            get { return mIdCoordinataY; }
            set
            {
                if (mIdCoordinataY != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataY");
                    mIdCoordinataY = value;
                    RaiseNotifyPropertyChanged("IdCoordinataY");
                }
            }
        }

        [DataMember]
        [Column(Name = "CoordinataY")]
        public string CoordinataY
        {
            get { return mCoordinataY; }
            set
            {
                if (mCoordinataY != value)
                {
                    RaiseNotifyPropertyChanging("CoordinataY");
                    mCoordinataY = value;
                    RaiseNotifyPropertyChanged("CoordinataY");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ
        {
            get { return mIdCoordinataZ; }
            set
            {
                if (mIdCoordinataZ != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataZ");
                    mIdCoordinataZ = value;
                    RaiseNotifyPropertyChanged("IdCoordinataZ");
                }
            }
        }

        [DataMember]
        [Column(Name = "CoordinataZ")]
        public string CoordinataZ
        {
            get { return mCoordinataZ; }
            set
            {
                if (mCoordinataZ != value)
                {
                    RaiseNotifyPropertyChanging("CoordinataZ");
                    mCoordinataZ = value;
                    RaiseNotifyPropertyChanged("CoordinataZ");
                }
            }
        }

        /// <summary>
        /// Sixth slot of GetKey, after X, Y and Z. The position in the key is fixed by GetKey, not
        /// by the order in which the fields are declared.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCoordinataW")]
        public int IdCoordinataW
        {
            get { return mIdCoordinataW; }
            set
            {
                if (mIdCoordinataW != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataW");
                    mIdCoordinataW = value;
                    RaiseNotifyPropertyChanged("IdCoordinataW");
                }
            }
        }

        [DataMember]
        [Column(Name = "CoordinataW")]
        public string CoordinataW
        {
            get { return mCoordinataW; }
            set
            {
                if (mCoordinataW != value)
                {
                    RaiseNotifyPropertyChanging("CoordinataW");
                    mCoordinataW = value;
                    RaiseNotifyPropertyChanged("CoordinataW");
                }
            }
        }

        /// <summary>
        /// Variant ids fill key slots seven to eleven in number order. IdVariante1 = 4, with every
        /// other id 0, gives "0_0_0_0_0_0_4_0_0_0_0".
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1
        {
            get { return mIdVariante1; }
            set
            {
                if (mIdVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante1");
                    mIdVariante1 = value;
                    RaiseNotifyPropertyChanged("IdVariante1");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2
        {
            get { return mIdVariante2; }
            set
            {
                if (mIdVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante2");
                    mIdVariante2 = value;
                    RaiseNotifyPropertyChanged("IdVariante2");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante3")]
        public int IdVariante3
        {
            get { return mIdVariante3; }
            set
            {
                if (mIdVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante3");
                    mIdVariante3 = value;
                    RaiseNotifyPropertyChanged("IdVariante3");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante4")]
        public int IdVariante4
        {
            get { return mIdVariante4; }
            set
            {
                if (mIdVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante4");
                    mIdVariante4 = value;
                    RaiseNotifyPropertyChanged("IdVariante4");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante5")]
        public int IdVariante5
        {
            get { return mIdVariante5; }
            set
            {
                if (mIdVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante5");
                    mIdVariante5 = value;
                    RaiseNotifyPropertyChanged("IdVariante5");
                }
            }
        }

        /// <summary>
        /// Declared maximum length of 80 characters. A non-blank value makes the detail
        /// non-fictitious.
        /// </summary>
        [DataMember]
        [StringLen(80)]
        [Column(Name = "Attributo")]
        public string Attributo
        {
            get { return mAttributo; }
            set
            {
                // The setter does not check the declared length. An 81-character value is stored
                // and notified like any other.
                if (mAttributo != value)
                {
                    RaiseNotifyPropertyChanging("Attributo");
                    mAttributo = value;
                    RaiseNotifyPropertyChanged("Attributo");
                }
            }
        }

        /// <summary>
        /// Declared maximum length of 20 characters. Mapped to column CodCommessa.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                // The declared 20-character length is not enforced by this setter either. A
                // non-blank order code alone makes IsDettaglioFittizio false, even when every id
                // is 0.
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Declared maximum length of 20 characters. Mapped to column CodSottoCommessa.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                // Checked by IsDettaglioFittizio independently of Commessa. A sub-order code with
                // a blank order code still makes the detail non-fictitious.
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// Unlike the variant ids, the variant codes enter neither GetKey nor IsDettaglioFittizio.
        /// Two details with codes "A" and "B" but equal ids therefore share a key.
        /// </summary>
        [DataMember]
        [Column(Name = "Variante1")]
        public string Variante1
        {
            get { return mVariante1; }
            set
            {
                if (mVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("Variante1");
                    mVariante1 = value;
                    RaiseNotifyPropertyChanged("Variante1");
                }
            }
        }

        [DataMember]
        [Column(Name = "Variante2")]
        public string Variante2
        {
            get { return mVariante2; }
            set
            {
                if (mVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("Variante2");
                    mVariante2 = value;
                    RaiseNotifyPropertyChanged("Variante2");
                }
            }
        }


        [DataMember]
        [Column(Name = "Variante3")]
        public string Variante3
        {
            get { return mVariante3; }
            set
            {
                if (mVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("Variante3");
                    mVariante3 = value;
                    RaiseNotifyPropertyChanged("Variante3");
                }
            }
        }

        [DataMember]
        [Column(Name = "Variante4")]
        public string Variante4
        {
            get { return mVariante4; }
            set
            {
                if (mVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("Variante4");
                    mVariante4 = value;
                    RaiseNotifyPropertyChanged("Variante4");
                }
            }
        }

        [DataMember]
        [Column(Name = "Variante5")]
        public string Variante5
        {
            get { return mVariante5; }
            set
            {
                if (mVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("Variante5");
                    mVariante5 = value;
                    RaiseNotifyPropertyChanged("Variante5");
                }
            }
        }


        /// <summary>
        /// Enum comparison uses the underlying integer. A value cast from an integer that names no
        /// member is stored and notified like a defined one.
        /// </summary>
        [DataMember]
        [Column(Name = "FlagQtaDisponibile")]
        public Segno FlagQtaDisponibile
        {
            get { return mFlagQtaDisponibile; }
            set
            {
                if (mFlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("FlagQtaDisponibile");
                    mFlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("FlagQtaDisponibile");
                }
            }
        }

        [DataMember]
        [Column(Name = "CriterioScarico")]
        public CriterioScarico CriterioScarico
        {
            get { return mCriterioScarico; }
            set
            {
                if (mCriterioScarico != value)
                {
                    RaiseNotifyPropertyChanging("CriterioScarico");
                    mCriterioScarico = value;
                    RaiseNotifyPropertyChanged("CriterioScarico");
                }
            }
        }

        /// <summary>
        /// This field and the three substitution numbers after it are separate ints. No setter here
        /// keeps them consistent with each other or with RigaSostituita.
        /// </summary>
        [DataMember]
        [Column(Name = "DettaglioSostituzione")]
        public int DettaglioSostituzione
        {
            get { return mDettaglioSostituzione; }
            set
            {
                if (mDettaglioSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioSostituzione");
                    mDettaglioSostituzione = value;
                    RaiseNotifyPropertyChanged("DettaglioSostituzione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDocDettaglioSostituzione")]
        public int IdDocDettaglioSostituzione
        {
            get { return mIdDocDettaglioSostituzione; }
            set
            {
                if (mIdDocDettaglioSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("IdDocDettaglioSostituzione");
                    mIdDocDettaglioSostituzione = value;
                    RaiseNotifyPropertyChanged("IdDocDettaglioSostituzione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRigaDettaglioSostituzione")]
        public int IdRigaDettaglioSostituzione
        {
            get { return mIdRigaDettaglioSostituzione; }
            set
            {
                if (mIdRigaDettaglioSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaDettaglioSostituzione");
                    mIdRigaDettaglioSostituzione = value;
                    RaiseNotifyPropertyChanged("IdRigaDettaglioSostituzione");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglioMovSostituzione")]
        public int NrDettaglioMovSostituzione
        {
            get { return mNrDettaglioMovSostituzione; }
            set
            {
                if (mNrDettaglioMovSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovSostituzione");
                    mNrDettaglioMovSostituzione = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovSostituzione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdFabbisognoProposta")]
        public int IdFabbisognoProposta
        {
            get { return mIdFabbisognoProposta; }
            set
            {
                if (mIdFabbisognoProposta != value)
                {
                    RaiseNotifyPropertyChanging("IdFabbisognoProposta");
                    mIdFabbisognoProposta = value;
                    RaiseNotifyPropertyChanged("IdFabbisognoProposta");
                }
            }
        }

        [DataMember]
        [Column(Name = "EseguiCollaudo")]
        public bool EseguiCollaudo
        {
            get { return mEseguiCollaudo; }
            set
            {
                if (mEseguiCollaudo != value)
                {
                    RaiseNotifyPropertyChanging("EseguiCollaudo");
                    mEseguiCollaudo = value;
                    RaiseNotifyPropertyChanged("EseguiCollaudo");
                }
            }
        }

        /// <summary>
        /// Accepts any int, including zero and negative counts, since the setter only tests for a
        /// change.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroCampioni")]
        public int NumeroCampioni
        {
            get { return mNumeroCampioni; }
            set
            {
                if (mNumeroCampioni != value)
                {
                    RaiseNotifyPropertyChanging("NumeroCampioni");
                    mNumeroCampioni = value;
                    RaiseNotifyPropertyChanged("NumeroCampioni");
                }
            }
        }

        /// <summary>
        /// Data member without a Column attribute, unlike most properties of this class.
        /// </summary>
        [DataMember]
        public int NrDettaglioMovimentazioneInScaricoAVideo
        {
            get { return mNrDettaglioMovimentazioneInScaricoAVideo; }
            set
            {
                if (mNrDettaglioMovimentazioneInScaricoAVideo != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovimentazioneInScaricoAVideo");
                    mNrDettaglioMovimentazioneInScaricoAVideo = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovimentazioneInScaricoAVideo");
                }
            }
        }

        /// <summary>
        /// The ten text attributes map to columns AttText1 to AttText10 in the same pattern. Any
        /// one of them holding a non-space character makes AttributiPresenti true.
        /// </summary>
        [DataMember]
        [Column(Name = "AttText1")]
        public string AttributoText1
        {
            get { return mAttributoText1; }
            set
            {
                if (mAttributoText1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText1");
                    mAttributoText1 = value;
                    RaiseNotifyPropertyChanged("AttributoText1");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttText2")]
        public string AttributoText2
        {
            get { return mAttributoText2; }
            set
            {
                if (mAttributoText2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText2");
                    mAttributoText2 = value;
                    RaiseNotifyPropertyChanged("AttributoText2");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttText3")]
        public string AttributoText3
        {
            get { return mAttributoText3; }
            set
            {
                if (mAttributoText3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText3");
                    mAttributoText3 = value;
                    RaiseNotifyPropertyChanged("AttributoText3");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttText4")]
        public string AttributoText4
        {
            get { return mAttributoText4; }
            set
            {
                if (mAttributoText4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText4");
                    mAttributoText4 = value;
                    RaiseNotifyPropertyChanged("AttributoText4");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttText5")]
        public string AttributoText5
        {
            get { return mAttributoText5; }
            set
            {
                if (mAttributoText5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText5");
                    mAttributoText5 = value;
                    RaiseNotifyPropertyChanged("AttributoText5");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttText6")]
        public string AttributoText6
        {
            get { return mAttributoText6; }
            set
            {
                if (mAttributoText6 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText6");
                    mAttributoText6 = value;
                    RaiseNotifyPropertyChanged("AttributoText6");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttText7")]
        public string AttributoText7
        {
            get { return mAttributoText7; }
            set
            {
                if (mAttributoText7 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText7");
                    mAttributoText7 = value;
                    RaiseNotifyPropertyChanged("AttributoText7");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttText8")]
        public string AttributoText8
        {
            get { return mAttributoText8; }
            set
            {
                if (mAttributoText8 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText8");
                    mAttributoText8 = value;
                    RaiseNotifyPropertyChanged("AttributoText8");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttText9")]
        public string AttributoText9
        {
            get { return mAttributoText9; }
            set
            {
                if (mAttributoText9 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText9");
                    mAttributoText9 = value;
                    RaiseNotifyPropertyChanged("AttributoText9");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttText10")]
        public string AttributoText10
        {
            get { return mAttributoText10; }
            set
            {
                if (mAttributoText10 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText10");
                    mAttributoText10 = value;
                    RaiseNotifyPropertyChanged("AttributoText10");
                }
            }
        }

        /// <summary>
        /// The value 0.00 equals decimal.Zero, so a numeric attribute set to 0.00 still counts as
        /// absent in AttributiPresenti.
        /// </summary>
        [DataMember]
        [Column(Name = "AttNum1")]
        public decimal AttributoNum1
        {
            get { return mAttributoNum1; }
            set
            {
                if (mAttributoNum1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum1");
                    mAttributoNum1 = value;
                    RaiseNotifyPropertyChanged("AttributoNum1");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttNum2")]
        public decimal AttributoNum2
        {
            get { return mAttributoNum2; }
            set
            {
                if (mAttributoNum2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum2");
                    mAttributoNum2 = value;
                    RaiseNotifyPropertyChanged("AttributoNum2");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttNum3")]
        public decimal AttributoNum3
        {
            get { return mAttributoNum3; }
            set
            {
                if (mAttributoNum3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum3");
                    mAttributoNum3 = value;
                    RaiseNotifyPropertyChanged("AttributoNum3");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttNum4")]
        public decimal AttributoNum4
        {
            get { return mAttributoNum4; }
            set
            {
                if (mAttributoNum4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum4");
                    mAttributoNum4 = value;
                    RaiseNotifyPropertyChanged("AttributoNum4");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttNum5")]
        public decimal AttributoNum5
        {
            get { return mAttributoNum5; }
            set
            {
                if (mAttributoNum5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum5");
                    mAttributoNum5 = value;
                    RaiseNotifyPropertyChanged("AttributoNum5");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttDate1")]
        public DateTime AttributoDate1
        {
            get { return mAttributoDate1; }
            set
            {
                // DateTime equality compares ticks only. Assigning the same instant with a
                // different Kind is treated as no change, so the previous Kind is kept and no
                // event is raised.
                if (mAttributoDate1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate1");
                    mAttributoDate1 = value;
                    RaiseNotifyPropertyChanged("AttributoDate1");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttDate2")]
        public DateTime AttributoDate2
        {
            get { return mAttributoDate2; }
            set
            {
                if (mAttributoDate2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate2");
                    mAttributoDate2 = value;
                    RaiseNotifyPropertyChanged("AttributoDate2");
                }
            }
        }


        [DataMember]
        [Column(Name = "AttDate3")]
        public DateTime AttributoDate3
        {
            get { return mAttributoDate3; }
            set
            {
                if (mAttributoDate3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate3");
                    mAttributoDate3 = value;
                    RaiseNotifyPropertyChanged("AttributoDate3");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttDate4")]
        public DateTime AttributoDate4
        {
            get { return mAttributoDate4; }
            set
            {
                if (mAttributoDate4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate4");
                    mAttributoDate4 = value;
                    RaiseNotifyPropertyChanged("AttributoDate4");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttDate5")]
        public DateTime AttributoDate5
        {
            get { return mAttributoDate5; }
            set
            {
                if (mAttributoDate5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate5");
                    mAttributoDate5 = value;
                    RaiseNotifyPropertyChanged("AttributoDate5");
                }
            }
        }

        /// <summary>
        /// Only true counts toward AttributiPresenti. Setting the flag back to false makes it
        /// absent again, because no separate record is kept that it was ever set.
        /// </summary>
        [DataMember]
        [Column(Name = "AttBool1")]
        public Boolean AttributoBool1
        {
            get { return mAttributoBool1; }
            set
            {
                if (mAttributoBool1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool1");
                    mAttributoBool1 = value;
                    RaiseNotifyPropertyChanged("AttributoBool1");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttBool2")]
        public Boolean AttributoBool2
        {
            get { return mAttributoBool2; }
            set
            {
                if (mAttributoBool2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool2");
                    mAttributoBool2 = value;
                    RaiseNotifyPropertyChanged("AttributoBool2");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttBool3")]
        public Boolean AttributoBool3
        {
            get { return mAttributoBool3; }
            set
            {
                if (mAttributoBool3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool3");
                    mAttributoBool3 = value;
                    RaiseNotifyPropertyChanged("AttributoBool3");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttBool4")]
        public Boolean AttributoBool4
        {
            get { return mAttributoBool4; }
            set
            {
                if (mAttributoBool4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool4");
                    mAttributoBool4 = value;
                    RaiseNotifyPropertyChanged("AttributoBool4");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttBool5")]
        public Boolean AttributoBool5
        {
            get { return mAttributoBool5; }
            set
            {
                if (mAttributoBool5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool5");
                    mAttributoBool5 = value;
                    RaiseNotifyPropertyChanged("AttributoBool5");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttBool6")]
        public Boolean AttributoBool6
        {
            get { return mAttributoBool6; }
            set
            {
                if (mAttributoBool6 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool6");
                    mAttributoBool6 = value;
                    RaiseNotifyPropertyChanged("AttributoBool6");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttBool7")]
        public Boolean AttributoBool7
        {
            get { return mAttributoBool7; }
            set
            {
                if (mAttributoBool7 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool7");
                    mAttributoBool7 = value;
                    RaiseNotifyPropertyChanged("AttributoBool7");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttBool8")]
        public Boolean AttributoBool8
        {
            get { return mAttributoBool8; }
            set
            {
                if (mAttributoBool8 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool8");
                    mAttributoBool8 = value;
                    RaiseNotifyPropertyChanged("AttributoBool8");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttBool9")]
        public Boolean AttributoBool9
        {
            get { return mAttributoBool9; }
            set
            {
                if (mAttributoBool9 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool9");
                    mAttributoBool9 = value;
                    RaiseNotifyPropertyChanged("AttributoBool9");
                }
            }
        }

        [DataMember]
        [Column(Name = "AttBool10")]
        public Boolean AttributoBool10
        {
            get { return mAttributoBool10; }
            set
            {
                if (mAttributoBool10 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool10");
                    mAttributoBool10 = value;
                    RaiseNotifyPropertyChanged("AttributoBool10");
                }
            }
        }

        /// <summary>
        /// Mapped to column ColloF, so the column name differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "ColloF")]
        public string ColloFiglio
        {
            get { return mColloFiglio; }
            set
            {
                if (mColloFiglio != value)
                {
                    RaiseNotifyPropertyChanging("ColloFiglio");
                    mColloFiglio = value;
                    RaiseNotifyPropertyChanged("ColloFiglio");
                }
            }
        }

        /// <summary>
        /// Mapped to column ColloP, so the column name differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "ColloP")]
        public string ColloPadre
        {
            // ColloFiglio and ColloPadre are independent strings. Setting one neither changes nor
            // notifies the other.
            get { return mColloPadre; }
            set
            {
                if (mColloPadre != value)
                {
                    RaiseNotifyPropertyChanging("ColloPadre");
                    mColloPadre = value;
                    RaiseNotifyPropertyChanged("ColloPadre");
                }
            }
        }

        /// <summary>
        /// The auto-implemented properties from here on raise no change notifications. Views bound
        /// to them are not told when they are assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocumentoCollegato")]
        public int IdDocumentoCollegato { get; set; }

        /// <summary>
        /// An assignment to this auto-property stores the value at once, with no equality test and
        /// no event. Assigning the same value twice leaves no trace either time.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaDocumentoCollegata")]
        public int IdRigaDocumentoCollegata { get; set; }

        [DataMember]
        [Column(Name = "NrDettaglioCollegato")]
        public int NrDettaglioCollegato { get; set; }

        [DataMember]
        [Column(Name = "NrDettaglioMovCollegato")]
        public int NrDettaglioMovCollegato { get; set; }
       
        /// <summary>
        /// Unlike the linked-document properties around it, this one is backed by a field and
        /// raises change notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumentoCollegato")]
        public TipologiaDocumento TipoDocumentoCollegato
        {
            // Independent of TipoDocumento. Nothing here copies one into the other, and each
            // notifies only its own name.
            get { return mTipoDocumentoCollegato; }
            set
            {
                if (mTipoDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    mTipoDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }

        /// <summary>
        /// Plain auto-property, so it starts at DateTime.MinValue and its changes are not notified.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumentoCollegato")]
        public DateTime DataDocumentoCollegato { get; set; }

        /// <summary>
        /// Starts as null. No length or format rule is applied, and changes are not notified.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumentoCollegato")]
        public string NumeroDocumentoCollegato { get; set; }

        /// <summary>
        /// A plain flag. Setting it neither reads nor alters the DettaglioSostituzione numbers
        /// above.
        /// </summary>
        [DataMember]
        [Column(Name = "RigaSostituita")]
        public Boolean RigaSostituita { get; set; }

        [DataMember]
        [Column(Name = "Importato")]
        public Boolean Importato { get; set; }

        [DataMember]
        [Column(Name = "Precompilato")]
        public Boolean Precompilato { get; set; }
        [DataMember]
        [Column(Name = "NrDettaglioMovOriginale")]
        public int NrDettaglioMovOriginale { get; set; }

        /// <summary>
        /// Plain auto-property with no notification. IsDettaglioFittizio does not read it; that
        /// property computes its own result from the ids and codes.
        /// </summary>
        [DataMember]
        [Column(Name = "DettaglioFittizioDaImportazione")]
        public Boolean DettaglioFittizioDaImportazione { get; set; }

        /// <summary>
        /// Restituisce vero se il dettaglio è fittizio, ovvero tutti i campi che identificano
        /// il dettaglio sono vuoti.
        /// </summary>
        public bool IsDettaglioFittizio
        {
            // Computed from current values on every read. No setter raises a notification for
            // IsDettaglioFittizio, so a listener must re-read it when one of its inputs reports a
            // change. For example, all ids 0 with Lotto "L1" gives false, while all ids 0 with
            // Lotto "   " gives true.
            get
            {
                // Only the eleven ids also used by GetKey are tested, together with the Lotto,
                // Matricola, Attributo, Commessa and SottoCommessa texts. Strings made only of
                // spaces count as empty. Variant and coordinate codes, MatricolaEsterna, the free
                // attributes and all quantities are ignored. A newly constructed instance, with
                // every id 0 and every string null, is therefore fictitious.
                return (
                   IdLotto == 0 &&
                   IdMatricola == 0 &&
                   IdCoordinataW == 0 &&
                   IdCoordinataX == 0 &&
                   IdCoordinataY == 0 &&
                   IdCoordinataZ == 0 &&
                   IdVariante1 == 0 &&
                   IdVariante2 == 0 &&
                   IdVariante3 == 0 &&
                   IdVariante4 == 0 &&
                   IdVariante5 == 0 &&
                   string.IsNullOrWhiteSpace(Lotto) &&
                   string.IsNullOrWhiteSpace(Matricola) &&
                   string.IsNullOrWhiteSpace(Attributo) &&
                   string.IsNullOrWhiteSpace(Commessa) &&
                   string.IsNullOrWhiteSpace(SottoCommessa)
                   );
            }

        }

        /// <summary>
        /// Data member without a Column attribute, and as an auto-property it raises no
        /// notification.
        /// </summary>
        [DataMember]
        public Boolean MovimentoAValore { get; set; }

        /// <summary>
        /// Data member without a Column attribute. It is stored as given and is not derived from
        /// any other quantity.
        /// </summary>
        [DataMember]
        public decimal QtaResidua
        {
            get { return mQtaResidua; }
            set
            {
                // Negative residual quantities are accepted, since the setter only tests for a
                // change.
                if (mQtaResidua != value)
                {
                    RaiseNotifyPropertyChanging("QtaResidua");
                    mQtaResidua = value;
                    RaiseNotifyPropertyChanged("QtaResidua");
                }
            }
        }

        /// <summary>
        /// Data member without a Column attribute. Nothing here keeps it in step with QtaResidua or
        /// FattoreConversione.
        /// </summary>
        [DataMember]
        public decimal QtaResiduaBase
        {
            // With QtaResidua 3 and a factor of 12, this value stays at whatever was last
            // assigned, 0 by default, until a caller sets it explicitly.
            get { return mQtaResiduaBase; }
            set
            {
                if (mQtaResiduaBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaResiduaBase");
                    mQtaResiduaBase = value;
                    RaiseNotifyPropertyChanged("QtaResiduaBase");
                }
            }
        }
        /// <summary>
        /// Data member without a Column attribute.
        /// </summary>
        [DataMember]
		public bool Rilavorazione
        {
            // A plain notifying flag. It plays no part in IsDettaglioFittizio, AttributiPresenti,
            // DatiAnagraficiPresenti or GetKey.
            get { return mRilavorazione; }
            set
            {
                if (mRilavorazione != value)
                {
                    RaiseNotifyPropertyChanging("Rilavorazione");
                    mRilavorazione = value;
                    RaiseNotifyPropertyChanged("Rilavorazione");
                }
            }
        }


		/// <summary>
		/// True as soon as any one free attribute holds a value. That means non-blank text, a
		/// non-zero number (negative numbers count), a date that DBHelper.IsNullDate does not treat
		/// as null, or a flag set to true. Only all thirty fields being empty gives false.
		/// </summary>
		public bool AttributiPresenti
		{
			// Evaluation stops at the first term found present. When a text attribute is filled,
			// the numbers are not examined and DBHelper.IsNullDate is never called. With only
			// AttributoBool10 true, all twenty-nine terms before it are evaluated before the
			// result comes out true.
			get
			{
				// Text attributes made only of spaces count as absent, the same as null or empty.
				if (!string.IsNullOrWhiteSpace(AttributoText1) ||
					!string.IsNullOrWhiteSpace(AttributoText2) ||
					!string.IsNullOrWhiteSpace(AttributoText3) ||
					!string.IsNullOrWhiteSpace(AttributoText4) ||
					!string.IsNullOrWhiteSpace(AttributoText5) ||
					!string.IsNullOrWhiteSpace(AttributoText6) ||
					!string.IsNullOrWhiteSpace(AttributoText7) ||
					!string.IsNullOrWhiteSpace(AttributoText8) ||
					!string.IsNullOrWhiteSpace(AttributoText9) ||
					!string.IsNullOrWhiteSpace(AttributoText10) ||
					AttributoNum1 != decimal.Zero ||
					AttributoNum2 != decimal.Zero ||
					AttributoNum3 != decimal.Zero ||
					AttributoNum4 != decimal.Zero ||
					AttributoNum5 != decimal.Zero ||
					!DBHelper.IsNullDate(AttributoDate1) ||
					!DBHelper.IsNullDate(AttributoDate2) ||
					!DBHelper.IsNullDate(AttributoDate3) ||
					!DBHelper.IsNullDate(AttributoDate4) ||
					!DBHelper.IsNullDate(AttributoDate5) ||
					AttributoBool1 == true ||
					AttributoBool2 == true ||
					AttributoBool3 == true ||
					AttributoBool4 == true ||
					AttributoBool5 == true ||
					AttributoBool6 == true ||
					AttributoBool7 == true ||
					AttributoBool8 == true ||
					AttributoBool9 == true ||
					AttributoBool10 == true)
				{
					return true;
				}
				return false;
			}
			
		}

		/// <summary>
		/// True when any lot or serial master data is filled in: description, any of the three
		/// dates, supplier, reference, external serial number or year. StatoQualita is not
		/// considered.
		/// </summary>
		public bool DatiAnagraficiPresenti
		{
			// No setter announces this property. Most of its inputs are auto-properties that raise
			// no notification of their own, so a change to DataScadenza, for example, reaches no
			// listener until the property is read again.
			get
			{
				// Supplier id and year count only when greater than zero, so zero and negative
				// values are treated as absent. Dates count according to DBHelper.IsNullDate.
				if (!string.IsNullOrWhiteSpace(DescrizioneLottoMatricola) ||
					!DBHelper.IsNullDate(DataScadenza) ||
					IdFornitoreLottoMatricola > 0 ||
					!DBHelper.IsNullDate(DataProduzione) ||
					!string.IsNullOrWhiteSpace(Riferimento) ||
					!DBHelper.IsNullDate(DataCarico) ||
					!string.IsNullOrWhiteSpace(MatricolaEsterna) ||
					Anno > 0)
				{
					return true;
				}
				return false;
			}

		}


		/// <summary>
		/// Mapped to column DescrizioneDettaglio. A non-blank value makes DatiAnagraficiPresenti
		/// true.
		/// </summary>
		[DataMember]
        [Column(Name = "DescrizioneDettaglio")]
        public string DescrizioneLottoMatricola { get; set; }

        /// <summary>
        /// Mapped to column IdAnagrafica. DatiAnagraficiPresenti counts it only when it is greater
        /// than zero.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdFornitoreLottoMatricola { get; set; }

        /// <summary>
        /// An auto-property that starts at DateTime.MinValue. DatiAnagraficiPresenti treats it as
        /// present unless DBHelper.IsNullDate reports it as null.
        /// </summary>
        [DataMember]
        [Column(Name = "DataProduzione")]
        public DateTime DataProduzione { get; set; }

        [DataMember]
        [Column(Name = "DataCarico")]
        public DateTime DataCarico { get; set; }

        /// <summary>
        /// A date that DBHelper.IsNullDate does not treat as null makes DatiAnagraficiPresenti
        /// true.
        /// </summary>
        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza { get; set; }

        /// <summary>
        /// Text made only of spaces counts as absent in DatiAnagraficiPresenti, in the same way as
        /// a blank description.
        /// </summary>
        [DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento { get; set; }

        /// <summary>
        /// StatoQualita is neither notified nor considered by DatiAnagraficiPresenti.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoQualita")]
        public StatoQualita StatoQualita { get; set; }

        /// <summary>
        /// Builds the identity key of the detail from its numeric ids only. Lot, serial and variant
        /// codes, free attributes and quantities play no part, so two details that differ only in
        /// those produce the same key.
        /// </summary>
        public string GetKey()
        {
            // The order is lot, serial number, coordinates X, Y, Z, W, then variants 1 to 5,
            // joined by underscores with no trailing separator. Lot 5 and variant 5 equal to 7,
            // with every other id 0, give "5_0_0_0_0_0_0_0_0_0_7". Changing this order or
            // separator changes every key produced, so keys built before and after would no longer
            // match.
            return string.Format("{0}_", IdLotto) +
            string.Format("{0}_", IdMatricola) +
            string.Format("{0}_", IdCoordinataX) +
            string.Format("{0}_", IdCoordinataY) +
            string.Format("{0}_", IdCoordinataZ) +
            string.Format("{0}_", IdCoordinataW) +
            string.Format("{0}_", IdVariante1) +
            string.Format("{0}_", IdVariante2) +
            string.Format("{0}_", IdVariante3) +
            string.Format("{0}_", IdVariante4) +
            string.Format("{0}", IdVariante5);
        }

        /// <summary>
        /// Whether the detail's serial numbers are managed; only Si details are offered for serial
        /// assignment.
        /// </summary>
        [DataMember]
        public DitteMagazzinoGestioneMatricole GestioneMatricola { get; set; }

        #endregion

    }
}
