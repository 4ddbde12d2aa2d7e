/*
 * Holds one row of due-date data as a plain data object: many private fields, each exposed through
 * a property that DataContractSerializer writes under a short member name and that also carries a
 * Column name. Every setter follows the same path. It compares the incoming value with the stored
 * one and acts only when they differ: it calls RaiseNotifyPropertyChanging, writes the field, then
 * calls RaiseNotifyPropertyChanged with the property's name. The closing-amount setters also
 * announce the matching Saldo property around their own notifications, without changing its stored
 * value. No property derives its value from another, so current, Old, Netto and VB amounts must be
 * kept consistent by callers.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    #region RigaScadenzaAgenti
    /// <summary>
    /// The contract name and namespace together form the identity that DataContractSerializer
    /// writes and expects. If either string changes, data written before, or peers still using the
    /// old pair, no longer match this type. Every public property carries DataMember and no field
    /// does, so the serializer reads and writes through the property accessors. The setters'
    /// comparison and notification logic therefore also runs while an instance is being
    /// deserialized.
    /// </summary>
    [DataContract(Name = "RigaScadenzaAgenti", Namespace = "http://contracts.example/entity")]
    public class RigaScadenzaAgenti:AbstractTempTableItem, ICloneable, IUpdatableEntity
    {
        #region Membri privati

        /// <summary>
        /// No field has an initializer and the constructor body is empty, so a new instance starts
        /// with CLR defaults: null strings, zero numbers, false flags, DateTime.MinValue dates and
        /// enums at underlying value 0. DataContractSerializer does not run constructors when it
        /// rebuilds an object, so deserialized instances start from the same defaults. An incoming
        /// value equal to a default fails the setter comparison and raises nothing.
        /// </summary>
        private string mAnnotazioni;
        /// <summary>
        /// Each amount has a twin with the VB suffix, kept in its own field. Nothing in this class
        /// converts one into the other, so writing Arrotondamento leaves ArrotondamentoVB
        /// unchanged, and callers must set both.
        /// </summary>
        private decimal mArrotondamento;
        private decimal mArrotondamentoVB;
        private string mDivisa;
        /// <summary>
        /// A DateTime field defaults to DateTime.MinValue, so a row whose date was never assigned
        /// reads back as that minimum rather than as a missing value. Code testing for an unset
        /// date has to compare against MinValue.
        /// </summary>
        private DateTime mDataDocumento;
        private Boolean mDataModificata;
        private DateTime mDataScadenza;
        private int mIdAnagrafica;
        /// <summary>
        /// Only the integer identifiers of the two banks are kept here. Their text lives in
        /// DescrizioneBancaCliente and DescrizioneBancaDitta, which no setter in this class
        /// refreshes when an identifier changes.
        /// </summary>
        private int mBancaCliente;
        private int mBancaDitta;
        private int mIdDistinta;
        private int mIdDocumento;
        private int mIdScadenza;
        /// <summary>
        /// TipologiaPagamento, NumeroRata, LinkRataOriginale and RataApertura are short while the
        /// other identifiers are int, so a caller holding an int must cast. In an unchecked context
        /// 40000 becomes 40000 - 65536 = -25536 and is stored without complaint.
        /// </summary>
        private short mTipologiaPagamento;
        private decimal mImportoAvere;
        private decimal mImportoAvereVB;
        private decimal mImportoDare;
        private decimal mImportoDareVB;
        private decimal mImportoEnasarco;
        private decimal mImportoEnasarcoVB;
        private decimal mImportoInail;
        private decimal mImportoInailVB;
        private decimal mImportoInps;
        private decimal mImportoInpsVB;
        private decimal mImportoIrpef;
        private decimal mImportoIrpefVB;
        /// <summary>
        /// DataModificata and ImportoModificato are ordinary stored booleans. No setter in this
        /// class raises them when a date or amount is written, so whatever marks a row as modified
        /// has to set them explicitly.
        /// </summary>
        private Boolean mImportoModificato;
        private int mLinkApertura;
        private short mLinkRataOriginale;
        private int mLinkScadenzaOriginale;
        private short mNumeroRata;
        private string mNumeroDocumento;
        private string mPartita;
        private short mRataApertura;
        private Boolean mRataDaInsoluto;
        /// <summary>
        /// Enum-typed fields accept any value of their underlying type, including an integer cast
        /// that names no member. The setters compare the raw values and store them without
        /// validation.
        /// </summary>
        private StatoEffetto mStatoEffetto;
        private TipoAnagraficaOperativa mTipoAnagrafica;
        private TipologiaDocumento mTipoDocumento;
        private TipoRata mTipoRata;
        private DateTime mUltimaModifica;
        private string mUtente;
        private int mIdRiga;
        private bool mEffetto;
        private decimal mImportoChiusura;
        private decimal mImportoChiusuraVB;
        private decimal mImportoChiusuraNoProvv;
        private decimal mImportoChiusuraNoProvvVB;
        private string mCausale;
        private string mDescrizioneTipoPagamento;
        private string mDescrizioneBancaCliente;
        private string mDescrizioneBancaDitta;
        /// <summary>
        /// The Old fields are a separate set of slots next to the current values. Assigning
        /// DataScadenza, TipoDocumento or any amount never copies the previous value here, so these
        /// fields hold only what a caller has stored in them.
        /// </summary>
        private DateTime mOldDataScadenza;
        private TipologiaDocumento mOldTipoDocumento;
        private decimal mOldImportoDare;
        private decimal mOldImportoDareVB;
        private decimal mOldImportoAvere;
        private decimal mOldImportoAvereVB;
        /// <summary>
        /// SaldoChiusura and its variants are stored values too, not computed from ImportoChiusura.
        /// The closing-amount setters only raise notifications under these names and leave these
        /// fields alone.
        /// </summary>
        private decimal mSaldoChiusura;
        private decimal mSaldoChiusuraVB;
        private decimal mSaldoChiusuraNoProvv;
        private decimal mSaldoChiusuraNoProvvVB;
        private decimal mEnasarcoPercipienti;
        private decimal mEnasarcoPercipientiVB;
        private decimal mEnasarcoAzienda;
        private decimal mEnasarcoAziendaVB;
        private decimal mSaldoNetto;
        private decimal mSaldoNettoVB;
        private decimal mOldImportoIrpef;
        private decimal mOldImportoIrpefVB;
        private decimal mOldImportoEnasarco;
        private decimal mOldImportoEnasarcoVB;
        private decimal mOldEnasarcoPercipienti;
        private decimal mOldEnasarcoPercipientiVB;
        private decimal mOldEnasarcoAzienda;
        private decimal mOldEnasarcoAziendaVB;
        private decimal mOldImportoInps;
        private decimal mOldImportoInpsVB;
        private decimal mOldImportoInail;
        private decimal mOldImportoInailVB;
        /// <summary>
        /// ChiusuraIdDistinta is kept apart from IdDistinta; setting one leaves the other
        /// untouched.
        /// </summary>
        private int mChiusuraIdDistinta;
        /// <summary>
        /// The Netto amounts are stored separately from ImportoIrpef, ImportoInps, ImportoInail and
        /// the Enasarco amounts, and no code here derives one from the other.
        /// </summary>
        private decimal mImportoIrpefNetto;
        private decimal mImportoIrpefNettoVB;
        private decimal mImportoInpsNetto;
        private decimal mImportoInpsNettoVB;
        private decimal mImportoInailNetto;
        private decimal mImportoInailNettoVB;
        private decimal mImportoEnasarcoNetto;
        private decimal mImportoEnasarcoNettoVB;
        private decimal mImportoEnasarcoPercNetto;
        private decimal mImportoEnasarcoPercNettoVB;
        private decimal mImportoEnasarcoAzNetto;
        private decimal mImportoEnasarcoAzNettoVB;
        /// <summary>
        /// The field and property are spelled InsolutoNoSopensione, while the Column attribute says
        /// InsolutoNoSosp. The notification strings in its setter repeat the property spelling
        /// verbatim, so a rename must change them too.
        /// </summary>
        private bool mInsolutoNoSopensione;
        private TipologiaDocumento mTipoDocumentoOriginale;
        private string mCodiceContoRigaContabile;
        private Segno mSegnoChiusura;
        private StatoAutorizzazioneScadenze mStatoAutorizzScad;
        private TipoRegistro mTipoRegIva;
        #endregion

        #region Costruttori
        /// <summary>
        /// Costruttore
        /// </summary>
        public RigaScadenzaAgenti ()
        {
            
        }
        #endregion
        #region
        /// <summary>
        /// Annotazioni
        /// </summary>
        [DataMember(Name = "SP1")]
        [Column(Name = "Annotazioni")]
        [StringLen(50)]
        public String Annotazioni
        { 
            // Returns the stored reference directly. The value is null until something assigns it,
            // because the field has no initializer.
            get 
            { 
                return mAnnotazioni; 
            } 
            // The StringLen(50) attribute is only metadata at this point. The setter does not
            // measure the string, so a 60-character value is stored and notified like any other.
            set 
            { 
                // String inequality compares content ordinally. Null and the empty string count as
                // different, as do values that differ only in case. Assigning the same text in a
                // new string instance raises nothing.
                if (mAnnotazioni != value)
                {
                    // The Changing notification is raised while mAnnotazioni still holds the old
                    // value, so anything reading the property from that call sees the previous
                    // text.
                    RaiseNotifyPropertyChanging("Annotazioni");
                    mAnnotazioni = value;
                    // The Changed notification follows the write, so a reader at this point sees
                    // the new text. The name passed is the property name, not the column name, and
                    // must be edited along with any rename of the property.
                    RaiseNotifyPropertyChanged("Annotazioni");
                }
            }
        }

	    /// <summary>
        /// Arrotondamento
        /// </summary>
        [DataMember(Name = "SP2")]
        [Column(Name = "Arrotondamento")]
        public Decimal Arrotondamento
        { 
            get 
            { 
                return mArrotondamento; 
            } 
            set 
            { 
                // Decimal equality ignores scale. With 1.0 stored, assigning 1.00 compares equal,
                // so no notification fires and the field keeps 1.0 with its single decimal place.
                if (mArrotondamento != value)
                {
                    // Every setter in this class raises its notifications only after a real
                    // change. Writing the same value twice in a row therefore produces a single
                    // pair of Changing and Changed calls.
                    RaiseNotifyPropertyChanging("Arrotondamento");
                    mArrotondamento = value;
                    RaiseNotifyPropertyChanged("Arrotondamento");
                }
            }
        }

	    /// <summary>
        /// ArrotondamentoVB
        /// </summary>
        [DataMember(Name = "SP3")]
        [Column(Name = "ArrotondamentoVB")]
        public Decimal ArrotondamentoVB
        { 
            get 
            { 
                return mArrotondamentoVB; 
            } 
            set 
            { 
                // Uses the same comparison as Arrotondamento. This twin is independent and is not
                // updated when Arrotondamento changes.
                if (mArrotondamentoVB != value)
                {
                    RaiseNotifyPropertyChanging("ArrotondamentoVB");
                    mArrotondamentoVB = value;
                    RaiseNotifyPropertyChanged("ArrotondamentoVB");
                }
            }
        }

	    /// <summary>
        /// CodDivisa
        /// </summary>
        [DataMember(Name = "SP4")]
        [Column(Name = "CodDivisa")]
        public String Divisa
        { 
            get 
            { 
                // The property is named Divisa, but the data member name SP4 and the Column name
                // CodDivisa are independent strings. Renaming the property leaves both the
                // serialized name and the column name as they are.
                return mDivisa; 
            } 
            set 
            { 
                // A null currency code and an empty one are distinct under this comparison, so
                // switching between them raises both notifications.
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

	    /// <summary>
        /// DataDoc
        /// </summary>
        [DataMember(Name = "SP5")]
        [Column(Name = "DataDoc")]
        public DateTime DataDocumento
        { 
            get 
            { 
                return mDataDocumento; 
            } 
            set 
            { 
                // DateTime inequality compares ticks only and ignores Kind. Assigning a Utc value
                // over a Local value with identical ticks counts as equal, so the field keeps its
                // old Kind and nothing is raised.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

	    /// <summary>
        /// DataModificata
        /// </summary>
        [DataMember(Name = "SP6")]
        [Column(Name = "DataModificata")]
        public Boolean DataModificata
        { 
            get 
            { 
                return mDataModificata; 
            } 
            set 
            { 
                // Writing this flag is the only way it changes; the DataScadenza setter does not
                // touch it.
                if (mDataModificata != value)
                {
                    RaiseNotifyPropertyChanging("DataModificata");
                    mDataModificata = value;
                    RaiseNotifyPropertyChanged("DataModificata");
                }
            }
        }

	    /// <summary>
        /// DataScadenza
        /// </summary>
        [DataMember(Name = "SP7")]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        { 
            get 
            { 
                return mDataScadenza; 
            } 
            set 
            { 
                // Changing the due date does not store the previous date in OldDataScadenza. A
                // caller that wants the old date kept must assign OldDataScadenza itself before
                // this write.
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

	    /// <summary>
        /// IdAnagrafica
        /// </summary>
        [DataMember(Name = "SP10")]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        { 
            get 
            { 
                return mIdAnagrafica; 
            } 
            set 
            { 
                // The data member names are not contiguous; this one jumps from SP7 to SP10.
                // DataContractSerializer does not need contiguous names, but each must stay unique
                // within the contract and unchanged to keep serialized data readable.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

	    /// <summary>
        /// IdBancaCliente
        /// </summary>
        [DataMember(Name = "SP11")]
        [Column(Name = "IdBancaCliente")]
        public int BancaCliente
        { 
            get 
            { 
                return mBancaCliente; 
            } 
            set 
            { 
                // Only the identifier is compared. Changing it does not clear or reload
                // DescrizioneBancaCliente, so the description can still describe the previous bank
                // until a caller updates it.
                if (mBancaCliente != value)
                {
                    RaiseNotifyPropertyChanging("BancaCliente");
                    mBancaCliente = value;
                    RaiseNotifyPropertyChanged("BancaCliente");
                }
            }
        }

	    /// <summary>
        /// IdBancaDitta
        /// </summary>
        [DataMember(Name = "SP12")]
        [Column(Name = "IdBancaDitta")]
        public int BancaDitta
        { 
            get 
            { 
                return mBancaDitta; 
            } 
            set 
            { 
                // Follows the same pattern as BancaCliente, with the same separation from
                // DescrizioneBancaDitta.
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

	    /// <summary>
        /// IdDistinta
        /// </summary>
        [DataMember(Name = "SP13")]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        { 
            get 
            { 
                return mIdDistinta; 
            } 
            set 
            { 
                // IdDistinta and ChiusuraIdDistinta are separate values; assigning one does not
                // affect the other.
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

	    /// <summary>
        /// IdDoc
        /// </summary>
        [DataMember(Name = "SP14")]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        { 
            get 
            { 
                return mIdDocumento; 
            } 
            set 
            { 
                // Zero is the default. With no Nullable type here, an unset identifier and an
                // explicit zero cannot be told apart.
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

	    /// <summary>
        /// IdScadenza
        /// </summary>
        [DataMember(Name = "SP15")]
        [Column(Name = "IdScadenza")]
        public int IdScadenza
        { 
            get 
            { 
                return mIdScadenza; 
            } 
            set 
            { 
                if (mIdScadenza != value)
                {
                    RaiseNotifyPropertyChanging("IdScadenza");
                    mIdScadenza = value;
                    RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

	    /// <summary>
        /// IdTipologiaPagamento
        /// </summary>
        [DataMember(Name = "SP16")]
        [Column(Name = "IdTipologiaPagamento")]
        public short TipologiaPagamento
        { 
            get 
            { 
                return mTipologiaPagamento; 
            } 
            set 
            { 
                // The short type bounds this value to the range -32768 through 32767. The matching
                // text in DescrizioneTipoPagamento is not refreshed when the code changes.
                if (mTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamento");
                    mTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamento");
                }
            }
        }

	    /// <summary>
        /// ImportoAvere
        /// </summary>
        [DataMember(Name = "SP17")]
        [Column(Name = "ImportoAvere")]
        public Decimal ImportoAvere
        { 
            get 
            { 
                return mImportoAvere; 
            } 
            set 
            { 
                // No sign or range check is applied. Negative amounts are stored as given, and
                // nothing stops ImportoDare and ImportoAvere from both being non-zero at the same
                // time.
                if (mImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvere");
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

	    /// <summary>
        /// ImportoAvereVB
        /// </summary>
        [DataMember(Name = "SP18")]
        [Column(Name = "ImportoAvereVB")]
        public Decimal ImportoAvereVB
        { 
            get 
            { 
                return mImportoAvereVB; 
            } 
            set 
            { 
                if (mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVB");
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

	    /// <summary>
        /// ImportoDare
        /// </summary>
        [DataMember(Name = "SP19")]
        [Column(Name = "ImportoDare")]
        public Decimal ImportoDare
        { 
            get 
            { 
                return mImportoDare; 
            } 
            set 
            { 
                // Writing ImportoDare does not move the old amount into OldImportoDare, and it
                // does not adjust ImportoAvere, ImportoChiusura or any saldo.
                if (mImportoDare != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDare");
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

	    /// <summary>
        /// ImportoDareVB
        /// </summary>
        [DataMember(Name = "SP20")]
        [Column(Name = "ImportoDareVB")]
        public Decimal ImportoDareVB
        { 
            get 
            { 
                return mImportoDareVB; 
            } 
            set 
            { 
                // The VB twin of ImportoDare, compared and stored on its own.
                if (mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVB");
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

	    /// <summary>
        /// ImportoEnasarco
        /// </summary>
        [DataMember(Name = "SP21")]
        [Column(Name = "ImportoEnasarco")]
        public Decimal ImportoEnasarco
        { 
            get 
            { 
                return mImportoEnasarco; 
            } 
            set 
            { 
                // ImportoEnasarco is not summed from EnasarcoPercipienti and EnasarcoAzienda.
                // Setting those to 10 and 5 leaves this value at whatever was last assigned to it.
                if (mImportoEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarco");
                    mImportoEnasarco = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarco");
                }
            }
        }

	    /// <summary>
        /// ImportoEnasarcoVB
        /// </summary>
        [DataMember(Name = "SP22")]
        [Column(Name = "ImportoEnasarcoVB")]
        public Decimal ImportoEnasarcoVB
        { 
            get 
            { 
                return mImportoEnasarcoVB; 
            } 
            set 
            { 
                if (mImportoEnasarcoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoVB");
                    mImportoEnasarcoVB = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoVB");
                }
            }
        }

	    /// <summary>
        /// ImportoInail
        /// </summary>
        [DataMember(Name = "SP23")]
        [Column(Name = "ImportoInail")]
        public Decimal ImportoInail
        { 
            get 
            { 
                return mImportoInail; 
            } 
            set 
            { 
                // As with the other contribution amounts, this gross value and ImportoInailNetto
                // are unrelated in this code.
                if (mImportoInail != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInail");
                    mImportoInail = value;
                    RaiseNotifyPropertyChanged("ImportoInail");
                }
            }
        }

	    /// <summary>
        /// ImportoInailVB
        /// </summary>
        [DataMember(Name = "SP24")]
        [Column(Name = "ImportoInailVB")]
        public Decimal ImportoInailVB
        { 
            get 
            { 
                return mImportoInailVB; 
            } 
            set 
            { 
                if (mImportoInailVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInailVB");
                    mImportoInailVB = value;
                    RaiseNotifyPropertyChanged("ImportoInailVB");
                }
            }
        }

	    /// <summary>
        /// ImportoInps
        /// </summary>
        [DataMember(Name = "SP25")]
        [Column(Name = "ImportoInps")]
        public Decimal ImportoInps
        { 
            get 
            { 
                return mImportoInps; 
            } 
            set 
            { 
                if (mImportoInps != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInps");
                    mImportoInps = value;
                    RaiseNotifyPropertyChanged("ImportoInps");
                }
            }
        }

	    /// <summary>
        /// ImportoInpsVB
        /// </summary>
        [DataMember(Name = "SP26")]
        [Column(Name = "ImportoInpsVB")]
        public Decimal ImportoInpsVB
        { 
            get 
            { 
                return mImportoInpsVB; 
            } 
            set 
            { 
                if (mImportoInpsVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInpsVB");
                    mImportoInpsVB = value;
                    RaiseNotifyPropertyChanged("ImportoInpsVB");
                }
            }
        }

	    /// <summary>
        /// ImportoIrpef
        /// </summary>
        [DataMember(Name = "SP27")]
        [Column(Name = "ImportoIrpef")]
        public Decimal ImportoIrpef
        { 
            get 
            { 
                return mImportoIrpef; 
            } 
            set 
            { 
                // Compared by decimal value, so 0 and 0.00 are equal, and reassigning either over
                // the other raises nothing.
                if (mImportoIrpef != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIrpef");
                    mImportoIrpef = value;
                    RaiseNotifyPropertyChanged("ImportoIrpef");
                }
            }
        }

	    /// <summary>
        /// ImportoIrpefVB
        /// </summary>
        [DataMember(Name = "SP28")]
        [Column(Name = "ImportoIrpefVB")]
        public Decimal ImportoIrpefVB
        { 
            get 
            { 
                return mImportoIrpefVB; 
            } 
            set 
            { 
                if (mImportoIrpefVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIrpefVB");
                    mImportoIrpefVB = value;
                    RaiseNotifyPropertyChanged("ImportoIrpefVB");
                }
            }
        }

	    /// <summary>
        /// ImportoModificato
        /// </summary>
        [DataMember(Name = "SP29")]
        [Column(Name = "ImportoModificato")]
        public Boolean ImportoModificato
        { 
            get 
            { 
                return mImportoModificato; 
            } 
            set 
            { 
                // This flag does not change automatically when any Importo property changes; it
                // reflects only what callers assign.
                if (mImportoModificato != value)
                {
                    RaiseNotifyPropertyChanging("ImportoModificato");
                    mImportoModificato = value;
                    RaiseNotifyPropertyChanged("ImportoModificato");
                }
            }
        }

	    /// <summary>
        /// LinkApertura
        /// </summary>
        [DataMember(Name = "SP30")]
        [Column(Name = "LinkApertura")]
        public int LinkApertura
        { 
            get 
            { 
                return mLinkApertura; 
            } 
            set 
            { 
                // LinkApertura is int while RataApertura is short, so callers copying between them
                // need the cast described for the short fields.
                if (mLinkApertura != value)
                {
                    RaiseNotifyPropertyChanging("LinkApertura");
                    mLinkApertura = value;
                    RaiseNotifyPropertyChanged("LinkApertura");
                }
            }
        }

	    /// <summary>
        /// LinkRataOriginale
        /// </summary>
        [DataMember(Name = "SP31")]
        [Column(Name = "LinkRataOriginale")]
        public short LinkRataOriginale
        { 
            get 
            { 
                return mLinkRataOriginale; 
            } 
            set 
            { 
                // A short. Assigning an int larger than 32767 requires a cast, and in an unchecked
                // context the value wraps rather than failing.
                if (mLinkRataOriginale != value)
                {
                    RaiseNotifyPropertyChanging("LinkRataOriginale");
                    mLinkRataOriginale = value;
                    RaiseNotifyPropertyChanged("LinkRataOriginale");
                }
            }
        }

	    /// <summary>
        /// LinkScadenzaOriginale
        /// </summary>
        [DataMember(Name = "SP32")]
        [Column(Name = "LinkScadenzaOriginale")]
        public int LinkScadenzaOriginale
        { 
            get 
            { 
                return mLinkScadenzaOriginale; 
            } 
            set 
            { 
                // LinkScadenzaOriginale is int even though LinkRataOriginale is short, so the two
                // parts are compared and stored with different ranges.
                if (mLinkScadenzaOriginale != value)
                {
                    RaiseNotifyPropertyChanging("LinkScadenzaOriginale");
                    mLinkScadenzaOriginale = value;
                    RaiseNotifyPropertyChanged("LinkScadenzaOriginale");
                }
            }
        }

	    /// <summary>
        /// NrRata
        /// </summary>
        [DataMember(Name = "SP33")]
        [Column(Name = "NrRata")]
        public short NumeroRata
        { 
            get 
            { 
                return mNumeroRata; 
            } 
            set 
            { 
                // NumeroRata starts at 0 on a new instance, and nothing here enforces that the
                // value is positive.
                if (mNumeroRata != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRata");
                    mNumeroRata = value;
                    RaiseNotifyPropertyChanged("NumeroRata");
                }
            }
        }

	    /// <summary>
        /// NumeroDocumento
        /// </summary>
        [DataMember(Name = "SP34")]
        [Column(Name = "NumeroDocumento")]
        public String NumeroDocumento
        { 
            get 
            { 
                return mNumeroDocumento; 
            } 
            set 
            { 
                // NumeroDocumento is a string, so leading zeros and letters survive. "007" and "7"
                // compare as different, and each assignment between them raises notifications.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

	    /// <summary>
        /// Partita
        /// </summary>
        [DataMember(Name = "SP37")]
        [Column(Name = "Partita")]
        public String Partita
        { 
            get 
            { 
                return mPartita; 
            } 
            set 
            { 
                // Partita is compared as text, with the same null and case rules as Annotazioni.
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

	    /// <summary>
        /// RataApertura
        /// </summary>
        [DataMember(Name = "SP38")]
        [Column(Name = "RataApertura")]
        public short RataApertura
        { 
            get 
            { 
                return mRataApertura; 
            } 
            set 
            { 
                if (mRataApertura != value)
                {
                    RaiseNotifyPropertyChanging("RataApertura");
                    mRataApertura = value;
                    RaiseNotifyPropertyChanged("RataApertura");
                }
            }
        }

	    /// <summary>
        /// RataDaInsoluto
        /// </summary>
        [DataMember(Name = "SP39")]
        [Column(Name = "RataDaInsoluto")]
        public Boolean RataDaInsoluto
        { 
            get 
            { 
                return mRataDaInsoluto; 
            } 
            set 
            { 
                if (mRataDaInsoluto != value)
                {
                    RaiseNotifyPropertyChanging("RataDaInsoluto");
                    mRataDaInsoluto = value;
                    RaiseNotifyPropertyChanged("RataDaInsoluto");
                }
            }
        }

	    /// <summary>
        /// SPtatoEffetto
        /// </summary>
        [DataMember(Name = "SP40")]
        [Column(Name = "SPtatoEffetto")]
        public StatoEffetto StatoEffetto
        { 
            get 
            { 
                // Returns the raw enum value. A freshly created or deserialized row with no value
                // for this member holds underlying 0.
                return mStatoEffetto; 
            } 
            set 
            { 
                // Enum inequality compares underlying integers, so two enum names that share a
                // numeric value count as equal here.
                if (mStatoEffetto != value)
                {
                    RaiseNotifyPropertyChanging("StatoEffetto");
                    mStatoEffetto = value;
                    RaiseNotifyPropertyChanged("StatoEffetto");
                }
            }
        }

	    /// <summary>
        /// TipoAnagrafica
        /// </summary>
        [DataMember(Name = "SP41")]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagraficaOperativa TipoAnagrafica
        { 
            get 
            { 
                return mTipoAnagrafica; 
            } 
            set 
            { 
                // Uses TipoAnagraficaOperativa, compared on its underlying value like every enum
                // property in this class.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

	    /// <summary>
        /// TipoDocumento
        /// </summary>
        [DataMember(Name = "SP42")]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        { 
            get 
            { 
                return mTipoDocumento; 
            } 
            set 
            { 
                // Assigning TipoDocumento does not update OldTipoDocumento or
                // TipoDocumentoOriginale; all three are independent slots.
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

	    /// <summary>
        /// TipoRata
        /// </summary>
        [DataMember(Name = "SP43")]
        [Column(Name = "TipoRata")]
        public TipoRata TipoRata
        { 
            get 
            { 
                return mTipoRata; 
            } 
            set 
            { 
                if (mTipoRata != value)
                {
                    RaiseNotifyPropertyChanging("TipoRata");
                    mTipoRata = value;
                    RaiseNotifyPropertyChanged("TipoRata");
                }
            }
        }

	    /// <summary>
        /// UltimaModifica
        /// </summary>
        [DataMember(Name = "SP45")]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica
        { 
            get 
            { 
                return mUltimaModifica; 
            } 
            set 
            { 
                // UltimaModifica is an ordinary stored DateTime. No setter in this class stamps it
                // when another property changes, so it holds only what was last assigned.
                if (mUltimaModifica != value)
                {
                    RaiseNotifyPropertyChanging("UltimaModifica");
                    mUltimaModifica = value;
                    RaiseNotifyPropertyChanged("UltimaModifica");
                }
            }
        }

	    /// <summary>
        /// Utente
        /// </summary>
        [DataMember(Name = "SP46")]
        [Column(Name = "Utente")]
        public String Utente
        { 
            get 
            { 
                return mUtente; 
            } 
            set 
            { 
                // Utente is free text compared ordinally, and no setter here fills it in when
                // other values change.
                if (mUtente != value)
                {
                    RaiseNotifyPropertyChanging("Utente");
                    mUtente = value;
                    RaiseNotifyPropertyChanged("Utente");
                }
            }
        }

	    /// <summary>
        /// IdRiga
        /// </summary>
        [DataMember(Name = "SP47")]
        [Column(Name = "IdRiga")]
        public int IdRiga
        { 
            get 
            { 
                return mIdRiga; 
            } 
            set 
            { 
                // IdRiga defaults to 0, and this class applies no uniqueness check to it.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

	    /// <summary>
        /// Effetto
        /// </summary>
        [DataMember(Name = "SP48")]
        [Column(Name = "Effetto")]
        public bool Effetto
        { 
            get 
            { 
                return mEffetto; 
            } 
            set 
            { 
                // Effetto is a plain flag independent of StatoEffetto; changing one does not
                // change the other.
                if (mEffetto != value)
                {
                    RaiseNotifyPropertyChanging("Effetto");
                    mEffetto = value;
                    RaiseNotifyPropertyChanged("Effetto");
                }
            }
        }

	    /// <summary>
        /// ImportoChiusura
        /// </summary>
        [DataMember(Name = "SP49")]
        [Column(Name = "ImportoChiusura")]
        public decimal ImportoChiusura
        { 
            get 
            { 
                return mImportoChiusura; 
            } 
            set 
            { 
                // Besides its own name, this setter announces SaldoChiusura but does not touch its
                // stored value. Listeners for SaldoChiusura are told it may have changed, yet its
                // getter still returns mSaldoChiusura.
                if (mImportoChiusura != value)
                {
                    // Order matters for listeners. Changing for SaldoChiusura comes first and
                    // Changed for SaldoChiusura comes last, so the ImportoChiusura pair is nested
                    // inside the SaldoChiusura pair.
                    RaiseNotifyPropertyChanging("SaldoChiusura");
                    RaiseNotifyPropertyChanging("ImportoChiusura");
                    // The write sits between the two Changing calls and the two Changed calls, so
                    // a listener on either Changing call reads the old ImportoChiusura.
                    mImportoChiusura = value;
                    RaiseNotifyPropertyChanged("ImportoChiusura");
                    RaiseNotifyPropertyChanged("SaldoChiusura");
                }
            }
        }

	    /// <summary>
        /// ImportoChiusuraVB
        /// </summary>
        [DataMember(Name = "SP50")]
        [Column(Name = "ImportoChiusuraVB")]
        public decimal ImportoChiusuraVB
        { 
            get 
            { 
                return mImportoChiusuraVB; 
            } 
            set 
            { 
                if (mImportoChiusuraVB != value)
                {
                    // Applies the same nesting as ImportoChiusura to the VB pair: SaldoChiusuraVB
                    // brackets ImportoChiusuraVB, and mSaldoChiusuraVB is not modified.
                    RaiseNotifyPropertyChanging("SaldoChiusuraVB");
                    RaiseNotifyPropertyChanging("ImportoChiusuraVB");
                    mImportoChiusuraVB = value;
                    RaiseNotifyPropertyChanged("ImportoChiusuraVB");
                    RaiseNotifyPropertyChanged("SaldoChiusuraVB");
                }
            }
        }

	    /// <summary>
        /// ImportoChiusuraNoProvv
        /// </summary>
        [DataMember(Name = "SP51")]
        [Column(Name = "ImportoChiusuraNoProvv")]
        public decimal ImportoChiusuraNoProvv
        { 
            get 
            { 
                return mImportoChiusuraNoProvv; 
            } 
            set 
            { 
                if (mImportoChiusuraNoProvv != value)
                {
                    // Changing is raised for SaldoChiusuraNoProvv before ImportoChiusuraNoProvv,
                    // as in the other closing setters, and mSaldoChiusuraNoProvv itself is left as
                    // it was.
                    RaiseNotifyPropertyChanging("SaldoChiusuraNoProvv");
                    RaiseNotifyPropertyChanging("ImportoChiusuraNoProvv");
                    mImportoChiusuraNoProvv = value;
                    // Unlike ImportoChiusura, the Changed calls here come in the same order as the
                    // Changing calls, SaldoChiusuraNoProvv first, so the pairs are not nested. A
                    // listener that depends on order sees the saldo Changed before the importo
                    // Changed.
                    RaiseNotifyPropertyChanged("SaldoChiusuraNoProvv");
                    RaiseNotifyPropertyChanged("ImportoChiusuraNoProvv");
                }
            }
        }

	    /// <summary>
        /// ImportoChiusuraNoProvvVB
        /// </summary>
        [DataMember(Name = "SP52")]
        [Column(Name = "ImportoChiusuraNoProvvVB")]
        public decimal ImportoChiusuraNoProvvVB
        { 
            get 
            { 
                return mImportoChiusuraNoProvvVB; 
            } 
            set 
            { 
                if (mImportoChiusuraNoProvvVB != value)
                {
                    // Uses the same ordering as ImportoChiusuraNoProvv, with the Saldo name first
                    // on both sides, and mSaldoChiusuraNoProvvVB stays unchanged.
                    RaiseNotifyPropertyChanging("SaldoChiusuraNoProvvVB");
                    RaiseNotifyPropertyChanging("ImportoChiusuraNoProvvVB");
                    mImportoChiusuraNoProvvVB = value;
                    RaiseNotifyPropertyChanged("SaldoChiusuraNoProvvVB");
                    RaiseNotifyPropertyChanged("ImportoChiusuraNoProvvVB");
                }
            }
        }

	    /// <summary>
        /// Causale
        /// </summary>
        [DataMember(Name = "SP53")]
        [Column(Name = "CodCausale")]
        public string Causale
        { 
            get 
            { 
                return mCausale; 
            } 
            set 
            { 
                // Causale maps to the Column name CodCausale. The code is compared as text and not
                // validated here.
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

	    /// <summary>
        /// DescrTipoPagamento
        /// </summary>
        [DataMember(Name = "SP54")]
        [Column(Name = "DescrTipoPagamento")]
        public string DescrizioneTipoPagamento
        { 
            get 
            { 
                return mDescrizioneTipoPagamento; 
            } 
            set 
            { 
                // The description is stored text only. It is not looked up from
                // TipologiaPagamento, so the two can disagree until a caller sets both.
                if (mDescrizioneTipoPagamento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipoPagamento");
                    mDescrizioneTipoPagamento = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipoPagamento");
                }
            }
        }

	    /// <summary>
        /// DescrBancaCliente
        /// </summary>
        [DataMember(Name = "SP55")]
        [Column(Name = "DescrBancaCliente")]
        public string DescrizioneBancaCliente
        { 
            get 
            { 
                return mDescrizioneBancaCliente; 
            } 
            set 
            { 
                if (mDescrizioneBancaCliente != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBancaCliente");
                    mDescrizioneBancaCliente = value;
                    RaiseNotifyPropertyChanged("DescrizioneBancaCliente");
                }
            }
        }

	    /// <summary>
        /// DescrBancaDitta
        /// </summary>
        [DataMember(Name = "SP56")]
        [Column(Name = "DescrBancaDitta")]
        public string DescrizioneBancaDitta
        { 
            get 
            { 
                return mDescrizioneBancaDitta; 
            } 
            set 
            { 
                if (mDescrizioneBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBancaDitta");
                    mDescrizioneBancaDitta = value;
                    RaiseNotifyPropertyChanged("DescrizioneBancaDitta");
                }
            }
        }

	    /// <summary>
        /// OldDataScadenza
        /// </summary>
        [DataMember(Name = "SP58")]
        [Column(Name = "OldDataScadenza")]
        public DateTime OldDataScadenza
        { 
            get 
            { 
                // No data member sets IsRequired, so when serialized input omits an element such
                // as SP58, the field keeps its default, here DateTime.MinValue.
                return mOldDataScadenza; 
            } 
            set 
            { 
                if (mOldDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("OldDataScadenza");
                    mOldDataScadenza = value;
                    RaiseNotifyPropertyChanged("OldDataScadenza");
                }
            }
        }

	    /// <summary>
        /// OldTipoDocumento
        /// </summary>
        [DataMember(Name = "SP59")]
        [Column(Name = "OldTipoDocumento")]
        public TipologiaDocumento OldTipoDocumento
        { 
            get 
            { 
                return mOldTipoDocumento; 
            } 
            set 
            { 
                if (mOldTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("OldTipoDocumento");
                    mOldTipoDocumento = value;
                    RaiseNotifyPropertyChanged("OldTipoDocumento");
                }
            }
        }

	    /// <summary>
        /// OldImportoDare
        /// </summary>
        [DataMember(Name = "SP63")]
        [Column(Name = "OldImportoDare")]
        public decimal OldImportoDare
        { 
            get 
            { 
                return mOldImportoDare; 
            } 
            set 
            { 
                // OldImportoDare is assigned only through this setter; the ImportoDare setter
                // never writes it.
                if (mOldImportoDare != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoDare");
                    mOldImportoDare = value;
                    RaiseNotifyPropertyChanged("OldImportoDare");
                }
            }
        }

	    /// <summary>
        /// OldImportoDareVB
        /// </summary>
        [DataMember(Name = "SP64")]
        [Column(Name = "OldImportoDareVB")]
        public decimal OldImportoDareVB
        { 
            get 
            { 
                return mOldImportoDareVB; 
            } 
            set 
            { 
                if (mOldImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoDareVB");
                    mOldImportoDareVB = value;
                    RaiseNotifyPropertyChanged("OldImportoDareVB");
                }
            }
        }

	    /// <summary>
        /// OldImportoAvere
        /// </summary>
        [DataMember(Name = "SP65")]
        [Column(Name = "OldImportoAvere")]
        public decimal OldImportoAvere
        { 
            get 
            { 
                return mOldImportoAvere; 
            } 
            set 
            { 
                if (mOldImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoAvere");
                    mOldImportoAvere = value;
                    RaiseNotifyPropertyChanged("OldImportoAvere");
                }
            }
        }

	    /// <summary>
        /// OldImportoAvereVB
        /// </summary>
        [DataMember(Name = "SP66")]
        [Column(Name = "OldImportoAvereVB")]
        public decimal OldImportoAvereVB
        { 
            get 
            { 
                return mOldImportoAvereVB; 
            } 
            set 
            { 
                if (mOldImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoAvereVB");
                    mOldImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("OldImportoAvereVB");
                }
            }
        }
        /// <summary>
        /// SaldoChiusura
        /// </summary>
        [DataMember(Name = "SP67")]
        [Column(Name = "SPaldoChiusura")]
        public decimal SaldoChiusura
        { 
            // The Column name is SPaldoChiusura as written. It is a separate string from both the
            // property name and the data member name SP67.
            get 
            { 
                return mSaldoChiusura; 
            } 
            set 
            { 
                // The SaldoChiusura setter raises only its own name and does not announce
                // ImportoChiusura. The notification link between the two exists only in the
                // ImportoChiusura direction.
                if (mSaldoChiusura != value)
                {
                    RaiseNotifyPropertyChanging("SaldoChiusura");
                    mSaldoChiusura = value;
                    RaiseNotifyPropertyChanged("SaldoChiusura");
                }
            }
        }

	    /// <summary>
        /// SaldoChiusuraVB
        /// </summary>
        [DataMember(Name = "SP68")]
        [Column(Name = "SPaldoChiusuraVB")]
        public decimal SaldoChiusuraVB
        { 
            get 
            { 
                return mSaldoChiusuraVB; 
            } 
            set 
            { 
                if (mSaldoChiusuraVB != value)
                {
                    RaiseNotifyPropertyChanging("SaldoChiusuraVB");
                    mSaldoChiusuraVB = value;
                    RaiseNotifyPropertyChanged("SaldoChiusuraVB");
                }
            }
        }

	    /// <summary>
        /// SaldoChiusuraNoProvv
        /// </summary>
        [DataMember(Name = "SP69")]
        [Column(Name = "SPaldoChiusuraNoProvv")]
        public decimal SaldoChiusuraNoProvv
        { 
            get 
            { 
                return mSaldoChiusuraNoProvv; 
            } 
            set 
            { 
                // When written directly, this setter notifies only SaldoChiusuraNoProvv, even
                // though ImportoChiusuraNoProvv announces this name when it changes.
                if (mSaldoChiusuraNoProvv != value)
                {
                    RaiseNotifyPropertyChanging("SaldoChiusuraNoProvv");
                    mSaldoChiusuraNoProvv = value;
                    RaiseNotifyPropertyChanged("SaldoChiusuraNoProvv");
                }
            }
        }

	    /// <summary>
        /// SaldoChiusuraNoProvvVB
        /// </summary>
        [DataMember(Name = "SP70")]
        [Column(Name = "SPaldoChiusuraNoProvvVB")]
        public decimal SaldoChiusuraNoProvvVB
        { 
            get 
            { 
                return mSaldoChiusuraNoProvvVB; 
            } 
            set 
            { 
                if (mSaldoChiusuraNoProvvVB != value)
                {
                    RaiseNotifyPropertyChanging("SaldoChiusuraNoProvvVB");
                    mSaldoChiusuraNoProvvVB = value;
                    RaiseNotifyPropertyChanged("SaldoChiusuraNoProvvVB");
                }
            }
        }

	    /// <summary>
        /// EnasarcoPercipienti
        /// </summary>
        [DataMember(Name = "SP71")]
        [Column(Name = "EnasarcoPerc")]
        public decimal EnasarcoPercipienti
        { 
            get 
            { 
                return mEnasarcoPercipienti; 
            } 
            set 
            { 
                // EnasarcoPercipienti and EnasarcoAzienda are independent of each other and of
                // ImportoEnasarco.
                if (mEnasarcoPercipienti != value)
                {
                    RaiseNotifyPropertyChanging("EnasarcoPercipienti");
                    mEnasarcoPercipienti = value;
                    RaiseNotifyPropertyChanged("EnasarcoPercipienti");
                }
            }
        }

	    /// <summary>
        /// EnasarcoPercipientiVB
        /// </summary>
        [DataMember(Name = "SP72")]
        [Column(Name = "EnasarcoPercVB")]
        public decimal EnasarcoPercipientiVB
        { 
            get 
            { 
                return mEnasarcoPercipientiVB; 
            } 
            set 
            { 
                if (mEnasarcoPercipientiVB != value)
                {
                    RaiseNotifyPropertyChanging("EnasarcoPercipientiVB");
                    mEnasarcoPercipientiVB = value;
                    RaiseNotifyPropertyChanged("EnasarcoPercipientiVB");
                }
            }
        }

	    /// <summary>
        /// EnasarcoAzienda
        /// </summary>
        [DataMember(Name = "SP73")]
        [Column(Name = "EnasarcoAz")]
        public decimal EnasarcoAzienda
        { 
            get 
            { 
                return mEnasarcoAzienda; 
            } 
            set 
            { 
                // Compared and stored on its own. A change here does not raise any notification
                // for ImportoEnasarco or EnasarcoPercipienti.
                if (mEnasarcoAzienda != value)
                {
                    RaiseNotifyPropertyChanging("EnasarcoAzienda");
                    mEnasarcoAzienda = value;
                    RaiseNotifyPropertyChanged("EnasarcoAzienda");
                }
            }
        }

	    /// <summary>
        /// EnasarcoAziendaVB
        /// </summary>
        [DataMember(Name = "SP74")]
        [Column(Name = "EnasarcoAzVB")]
        public decimal EnasarcoAziendaVB
        { 
            get 
            { 
                return mEnasarcoAziendaVB; 
            } 
            set 
            { 
                if (mEnasarcoAziendaVB != value)
                {
                    RaiseNotifyPropertyChanging("EnasarcoAziendaVB");
                    mEnasarcoAziendaVB = value;
                    RaiseNotifyPropertyChanged("EnasarcoAziendaVB");
                }
            }
        }

	    /// <summary>
        /// SaldoNetto
        /// </summary>
        [DataMember(Name = "SP75")]
        [Column(Name = "SPaldoNetto")]
        public decimal SaldoNetto
        { 
            get 
            { 
                return mSaldoNetto; 
            } 
            set 
            { 
                // SaldoNetto is stored, not computed from the Netto amounts, so setting those
                // leaves it as it was.
                if (mSaldoNetto != value)
                {
                    RaiseNotifyPropertyChanging("SaldoNetto");
                    mSaldoNetto = value;
                    RaiseNotifyPropertyChanged("SaldoNetto");
                }
            }
        }

	    /// <summary>
        /// SaldoNettoVB
        /// </summary>
        [DataMember(Name = "SP76")]
        [Column(Name = "SPaldoNettoVB")]
        public decimal SaldoNettoVB
        { 
            get 
            { 
                return mSaldoNettoVB; 
            } 
            set 
            { 
                if (mSaldoNettoVB != value)
                {
                    RaiseNotifyPropertyChanging("SaldoNettoVB");
                    mSaldoNettoVB = value;
                    RaiseNotifyPropertyChanged("SaldoNettoVB");
                }
            }
        }

	    /// <summary>
        /// OldImportoIrpef
        /// </summary>
        [DataMember(Name = "SP77")]
        [Column(Name = "OldImportoIrpef")]
        public decimal OldImportoIrpef
        { 
            get 
            { 
                return mOldImportoIrpef; 
            } 
            set 
            { 
                // The Old contribution amounts pair with the current ones by name only; nothing
                // copies ImportoIrpef into OldImportoIrpef.
                if (mOldImportoIrpef != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoIrpef");
                    mOldImportoIrpef = value;
                    RaiseNotifyPropertyChanged("OldImportoIrpef");
                }
            }
        }

	    /// <summary>
        /// OldImportoIrpefVB
        /// </summary>
        [DataMember(Name = "SP78")]
        [Column(Name = "OldImportoIrpefVB")]
        public decimal OldImportoIrpefVB
        { 
            get 
            { 
                return mOldImportoIrpefVB; 
            } 
            set 
            { 
                if (mOldImportoIrpefVB != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoIrpefVB");
                    mOldImportoIrpefVB = value;
                    RaiseNotifyPropertyChanged("OldImportoIrpefVB");
                }
            }
        }

	    /// <summary>
        /// OldImportoEnasarco
        /// </summary>
        [DataMember(Name = "SP79")]
        [Column(Name = "OldImportoEnasarco")]
        public decimal OldImportoEnasarco
        { 
            get 
            { 
                return mOldImportoEnasarco; 
            } 
            set 
            { 
                // Holds whatever a caller assigns. Changing ImportoEnasarco leaves this value and
                // its VB twin untouched.
                if (mOldImportoEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoEnasarco");
                    mOldImportoEnasarco = value;
                    RaiseNotifyPropertyChanged("OldImportoEnasarco");
                }
            }
        }

	    /// <summary>
        /// OldImportoEnasarcoVB
        /// </summary>
        [DataMember(Name = "SP80")]
        [Column(Name = "OldImportoEnasarcoVB")]
        public decimal OldImportoEnasarcoVB
        { 
            get 
            { 
                return mOldImportoEnasarcoVB; 
            } 
            set 
            { 
                if (mOldImportoEnasarcoVB != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoEnasarcoVB");
                    mOldImportoEnasarcoVB = value;
                    RaiseNotifyPropertyChanged("OldImportoEnasarcoVB");
                }
            }
        }

	    /// <summary>
        /// OldEnasarcoPercipienti
        /// </summary>
        [DataMember(Name = "SP81")]
        [Column(Name = "OldEnasarcoPerc")]
        public decimal OldEnasarcoPercipienti
        { 
            get 
            { 
                return mOldEnasarcoPercipienti; 
            } 
            set 
            { 
                if (mOldEnasarcoPercipienti != value)
                {
                    RaiseNotifyPropertyChanging("OldEnasarcoPercipienti");
                    mOldEnasarcoPercipienti = value;
                    RaiseNotifyPropertyChanged("OldEnasarcoPercipienti");
                }
            }
        }

	    /// <summary>
        /// OldEnasarcoPercipientiVB
        /// </summary>
        [DataMember(Name = "SP82")]
        [Column(Name = "OldEnasarcoPercVB")]
        public decimal OldEnasarcoPercipientiVB
        { 
            get 
            { 
                return mOldEnasarcoPercipientiVB; 
            } 
            set 
            { 
                if (mOldEnasarcoPercipientiVB != value)
                {
                    RaiseNotifyPropertyChanging("OldEnasarcoPercipientiVB");
                    mOldEnasarcoPercipientiVB = value;
                    RaiseNotifyPropertyChanged("OldEnasarcoPercipientiVB");
                }
            }
        }

	    /// <summary>
        /// OldEnasarcoAzienda
        /// </summary>
        [DataMember(Name = "SP83")]
        [Column(Name = "OldEnasarcoAz")]
        public decimal OldEnasarcoAzienda
        { 
            get 
            { 
                return mOldEnasarcoAzienda; 
            } 
            set 
            { 
                if (mOldEnasarcoAzienda != value)
                {
                    RaiseNotifyPropertyChanging("OldEnasarcoAzienda");
                    mOldEnasarcoAzienda = value;
                    RaiseNotifyPropertyChanged("OldEnasarcoAzienda");
                }
            }
        }

	    /// <summary>
        /// OldEnasarcoAziendaVB
        /// </summary>
        [DataMember(Name = "SP84")]
        [Column(Name = "OldEnasarcoAzVB")]
        public decimal OldEnasarcoAziendaVB
        { 
            get 
            { 
                return mOldEnasarcoAziendaVB; 
            } 
            set 
            { 
                if (mOldEnasarcoAziendaVB != value)
                {
                    RaiseNotifyPropertyChanging("OldEnasarcoAziendaVB");
                    mOldEnasarcoAziendaVB = value;
                    RaiseNotifyPropertyChanged("OldEnasarcoAziendaVB");
                }
            }
        }

	    /// <summary>
        /// OldImportoInps
        /// </summary>
        [DataMember(Name = "SP85")]
        [Column(Name = "OldImportoInps")]
        public decimal OldImportoInps
        { 
            get 
            { 
                return mOldImportoInps; 
            } 
            set 
            { 
                // Separate from ImportoInps and ImportoInpsNetto, with its own field, data member
                // SP85 and column.
                if (mOldImportoInps != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoInps");
                    mOldImportoInps = value;
                    RaiseNotifyPropertyChanged("OldImportoInps");
                }
            }
        }

	    /// <summary>
        /// OldImportoInpsVB
        /// </summary>
        [DataMember(Name = "SP86")]
        [Column(Name = "OldImportoInpsVB")]
        public decimal OldImportoInpsVB
        { 
            get 
            { 
                return mOldImportoInpsVB; 
            } 
            set 
            { 
                if (mOldImportoInpsVB != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoInpsVB");
                    mOldImportoInpsVB = value;
                    RaiseNotifyPropertyChanged("OldImportoInpsVB");
                }
            }
        }

	    /// <summary>
        /// OldImportoInail
        /// </summary>
        [DataMember(Name = "SP87")]
        [Column(Name = "OldImportoInail")]
        public decimal OldImportoInail
        { 
            get 
            { 
                return mOldImportoInail; 
            } 
            set 
            { 
                if (mOldImportoInail != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoInail");
                    mOldImportoInail = value;
                    RaiseNotifyPropertyChanged("OldImportoInail");
                }
            }
        }

	    /// <summary>
        /// OldImportoInailVB
        /// </summary>
        [DataMember(Name = "SP88")]
        [Column(Name = "OldImportoInailVB")]
        public decimal OldImportoInailVB
        { 
            get 
            { 
                return mOldImportoInailVB; 
            } 
            set 
            { 
                if (mOldImportoInailVB != value)
                {
                    RaiseNotifyPropertyChanging("OldImportoInailVB");
                    mOldImportoInailVB = value;
                    RaiseNotifyPropertyChanged("OldImportoInailVB");
                }
            }
        }

	    /// <summary>
        /// ChiusuraIdDistinta
        /// </summary>
        [DataMember(Name = "SP94")]
        [Column(Name = "ChiusuraIdDistinta")]
        public int ChiusuraIdDistinta
        { 
            get 
            { 
                return mChiusuraIdDistinta; 
            } 
            set 
            { 
                // Defaults to 0 like every int identifier here, and is independent of IdDistinta.
                if (mChiusuraIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("ChiusuraIdDistinta");
                    mChiusuraIdDistinta = value;
                    RaiseNotifyPropertyChanged("ChiusuraIdDistinta");
                }
            }
        }

	    /// <summary>
        /// ImportoIrpefNetto
        /// </summary>
        [DataMember(Name = "SP95")]
        [Column(Name = "ImportoIrpefNetto")]
        public decimal ImportoIrpefNetto
        { 
            get 
            { 
                return mImportoIrpefNetto; 
            } 
            set 
            { 
                // ImportoIrpefNetto is not derived from ImportoIrpef; each has its own field, data
                // member and column.
                if (mImportoIrpefNetto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIrpefNetto");
                    mImportoIrpefNetto = value;
                    RaiseNotifyPropertyChanged("ImportoIrpefNetto");
                }
            }
        }

	    /// <summary>
        /// ImportoIrpefNettoVB
        /// </summary>
        [DataMember(Name = "SP96")]
        [Column(Name = "ImportoIrpefNettoVB")]
        public decimal ImportoIrpefNettoVB
        { 
            get 
            { 
                return mImportoIrpefNettoVB; 
            } 
            set 
            { 
                if (mImportoIrpefNettoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIrpefNettoVB");
                    mImportoIrpefNettoVB = value;
                    RaiseNotifyPropertyChanged("ImportoIrpefNettoVB");
                }
            }
        }

	    /// <summary>
        /// ImportoInpsNetto
        /// </summary>
        [DataMember(Name = "SP97")]
        [Column(Name = "ImportoInpsNetto")]
        public decimal ImportoInpsNetto
        { 
            get 
            { 
                return mImportoInpsNetto; 
            } 
            set 
            { 
                if (mImportoInpsNetto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInpsNetto");
                    mImportoInpsNetto = value;
                    RaiseNotifyPropertyChanged("ImportoInpsNetto");
                }
            }
        }

	    /// <summary>
        /// ImportoInpsNettoVB
        /// </summary>
        [DataMember(Name = "SP98")]
        [Column(Name = "ImportoInpsNettoVB")]
        public decimal ImportoInpsNettoVB
        { 
            get 
            { 
                return mImportoInpsNettoVB; 
            } 
            set 
            { 
                if (mImportoInpsNettoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInpsNettoVB");
                    mImportoInpsNettoVB = value;
                    RaiseNotifyPropertyChanged("ImportoInpsNettoVB");
                }
            }
        }

	    /// <summary>
        /// ImportoInailNetto
        /// </summary>
        [DataMember(Name = "SP99")]
        [Column(Name = "ImportoInailNetto")]
        public decimal ImportoInailNetto
        { 
            get 
            { 
                return mImportoInailNetto; 
            } 
            set 
            { 
                if (mImportoInailNetto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInailNetto");
                    mImportoInailNetto = value;
                    RaiseNotifyPropertyChanged("ImportoInailNetto");
                }
            }
        }

	    /// <summary>
        /// ImportoInailNettoVB
        /// </summary>
        [DataMember(Name = "SP100")]
        [Column(Name = "ImportoInailNettoVB")]
        public decimal ImportoInailNettoVB
        { 
            get 
            { 
                return mImportoInailNettoVB; 
            } 
            set 
            { 
                // Data member names are plain strings, and without an Order value
                // DataContractSerializer writes members in ordinal name order. SP100 therefore
                // comes before SP11 and SP2, because '0' sorts before '1' at the fourth character
                // and '1' before '2' at the third.
                if (mImportoInailNettoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInailNettoVB");
                    mImportoInailNettoVB = value;
                    RaiseNotifyPropertyChanged("ImportoInailNettoVB");
                }
            }
        }

	    /// <summary>
        /// ImportoEnasarcoNetto
        /// </summary>
        [DataMember(Name = "SP101")]
        [Column(Name = "ImportoEnasarcoNetto")]
        public decimal ImportoEnasarcoNetto
        { 
            get 
            { 
                return mImportoEnasarcoNetto; 
            } 
            set 
            { 
                // ImportoEnasarcoNetto is stored apart from ImportoEnasarcoPercNetto and
                // ImportoEnasarcoAzNetto, and no code here sums those two into it.
                if (mImportoEnasarcoNetto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoNetto");
                    mImportoEnasarcoNetto = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoNetto");
                }
            }
        }

	    /// <summary>
        /// ImportoEnasarcoNettoVB
        /// </summary>
        [DataMember(Name = "SP102")]
        [Column(Name = "ImportoEnasarcoNettoVB")]
        public decimal ImportoEnasarcoNettoVB
        { 
            get 
            { 
                return mImportoEnasarcoNettoVB; 
            } 
            set 
            { 
                if (mImportoEnasarcoNettoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoNettoVB");
                    mImportoEnasarcoNettoVB = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoNettoVB");
                }
            }
        }

	    /// <summary>
        /// ImportoEnasarcoPercNetto
        /// </summary>
        [DataMember(Name = "SP103")]
        [Column(Name = "ImportoEnasarcoPercNetto")]
        public decimal ImportoEnasarcoPercNetto
        { 
            get 
            { 
                return mImportoEnasarcoPercNetto; 
            } 
            set 
            { 
                // Compared and stored on its own, so it can differ from EnasarcoPercipienti
                // without any setter reconciling them.
                if (mImportoEnasarcoPercNetto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoPercNetto");
                    mImportoEnasarcoPercNetto = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoPercNetto");
                }
            }
        }

	    /// <summary>
        /// ImportoEnasarcoPercNettoVB
        /// </summary>
        [DataMember(Name = "SP104")]
        [Column(Name = "ImportoEnasarcoPercNettoVB")]
        public decimal ImportoEnasarcoPercNettoVB
        { 
            get 
            { 
                return mImportoEnasarcoPercNettoVB; 
            } 
            set 
            { 
                if (mImportoEnasarcoPercNettoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoPercNettoVB");
                    mImportoEnasarcoPercNettoVB = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoPercNettoVB");
                }
            }
        }

	    /// <summary>
        /// ImportoEnasarcoAzNetto
        /// </summary>
        [DataMember(Name = "SP105")]
        [Column(Name = "ImportoEnasarcoAzNetto")]
        public decimal ImportoEnasarcoAzNetto
        { 
            get 
            { 
                return mImportoEnasarcoAzNetto; 
            } 
            set 
            { 
                if (mImportoEnasarcoAzNetto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoAzNetto");
                    mImportoEnasarcoAzNetto = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoAzNetto");
                }
            }
        }

	    /// <summary>
        /// ImportoEnasarcoAzNettoVB
        /// </summary>
        [DataMember(Name = "SP106")]
        [Column(Name = "ImportoEnasarcoAzNettoVB")]
        public decimal ImportoEnasarcoAzNettoVB
        { 
            get 
            { 
                return mImportoEnasarcoAzNettoVB; 
            } 
            set 
            { 
                // Same compare, notify, write, notify sequence as its non-VB twin, with no link
                // between the two.
                if (mImportoEnasarcoAzNettoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoAzNettoVB");
                    mImportoEnasarcoAzNettoVB = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoAzNettoVB");
                }
            }
        }

	    /// <summary>
        /// InsolutoNoSopensione
        /// </summary>
        [DataMember(Name = "SP107")]
        [Column(Name = "InsolutoNoSosp")]
        public bool InsolutoNoSopensione
        { 
            get 
            { 
                return mInsolutoNoSopensione; 
            } 
            set 
            { 
                // Compared and stored like any flag. The Column name InsolutoNoSosp differs from
                // the property name used in the notifications.
                if (mInsolutoNoSopensione != value)
                {
                    RaiseNotifyPropertyChanging("InsolutoNoSopensione");
                    mInsolutoNoSopensione = value;
                    RaiseNotifyPropertyChanged("InsolutoNoSopensione");
                }
            }
        }

	    /// <summary>
        /// TipoDocOriginale
        /// </summary>
        [DataMember(Name = "SP109")]
        [Column(Name = "TipoDocOriginale")]
        public TipologiaDocumento TipoDocumentoOriginale
        { 
            get 
            { 
                return mTipoDocumentoOriginale; 
            } 
            set 
            { 
                // TipoDocumentoOriginale is independent of TipoDocumento and OldTipoDocumento, and
                // no setter copies between them.
                if (mTipoDocumentoOriginale != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoOriginale");
                    mTipoDocumentoOriginale = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoOriginale");
                }
            }
        }

	    /// <summary>
        /// CodConto
        /// </summary>
        [DataMember(Name = "SP110")]
        [Column(Name = "CodConto")]
        public string CodiceContoRigaContabile
        { 
            get 
            { 
                return mCodiceContoRigaContabile; 
            } 
            set 
            { 
                // The property name CodiceContoRigaContabile and the Column name CodConto differ,
                // and only the property name appears in the notifications.
                if (mCodiceContoRigaContabile != value)
                {
                    RaiseNotifyPropertyChanging("CodiceContoRigaContabile");
                    mCodiceContoRigaContabile = value;
                    RaiseNotifyPropertyChanged("CodiceContoRigaContabile");
                }
            }
        }

	    /// <summary>
        /// SegnoChiusura
        /// </summary>
        [DataMember(Name = "SP111")]
        [Column(Name = "SPegnoChiusura")]
        public Segno SegnoChiusura
        { 
            get 
            { 
                return mSegnoChiusura; 
            } 
            set 
            { 
                // SegnoChiusura is an enum stored on its own. Writing ImportoChiusura does not set
                // it, so a closing amount and its sign can be out of step until a caller assigns
                // both.
                if (mSegnoChiusura != value)
                {
                    RaiseNotifyPropertyChanging("SegnoChiusura");
                    mSegnoChiusura = value;
                    RaiseNotifyPropertyChanged("SegnoChiusura");
                }
            }
        }

	    /// <summary>
        /// StatoAutorizzScad
        /// </summary>
        [DataMember(Name = "SP114")]
        [Column(Name = "SPtatoAutorizzScad")]
        public StatoAutorizzazioneScadenze StatoAutorizzScad
        { 
            get 
            { 
                return mStatoAutorizzScad; 
            } 
            set 
            { 
                // Uses the enum StatoAutorizzazioneScadenze, compared by its underlying value,
                // with no check that the value is a defined member.
                if (mStatoAutorizzScad != value)
                {
                    RaiseNotifyPropertyChanging("StatoAutorizzScad");
                    mStatoAutorizzScad = value;
                    RaiseNotifyPropertyChanged("StatoAutorizzScad");
                }
            }
        }

	    /// <summary>
        /// TipoRegIva
        /// </summary>
        [DataMember(Name = "SP115")]
        [Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegIva
        { 
            get 
            { 
                return mTipoRegIva; 
            } 
            set 
            { 
                // The last member, SP115, follows the same compare, notify, write, notify sequence
                // as every other property in the class.
                if (mTipoRegIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegIva");
                    mTipoRegIva = value;
                    RaiseNotifyPropertyChanged("TipoRegIva");
                }
            }
        }

        #endregion
    }
    #endregion
}
