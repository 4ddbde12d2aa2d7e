/*
 * Declares header values of an operational document entity as properties that raise change
 * notifications and carry a serialized name and, for all but two of them, a column name. Every
 * notifying setter follows one sequence: compare the incoming value with its backing field, and
 * only when they differ raise the changing notification, write the field, then raise the changed
 * notification, each time passing the property name as a string. CodiceCUP and CodiceCIG also
 * strip spaces from both ends before storing. The trailing members are auto-properties, plus a
 * cast-backed Impostazioni accessor, that hold linked objects, identifiers and option flags
 * without raising any notification.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Operativi {
    public abstract partial class DocumentoOperativoEntity : Pellarex.Common.DocumentoCommonEntity
    {
        /// <summary>
        /// The serialized name in DataMemberAttribute and the name in Column are fixed strings,
        /// separate from the property name, and here both differ from it. Renaming the property
        /// leaves them unchanged, while the notifications below pass the property name rather than
        /// the column name.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO36")]
        [Column(Name = "InSospensione")]
        public bool IvaEsigibilitaDifferita {
            get {
                return mIvaEsigibilitaDifferita;
            }
            set {
                // The guard keeps repeated assignment silent: setting true over a stored true
                // raises neither notification and performs no write.
                if ( mIvaEsigibilitaDifferita != value ) {
                    // Changing is raised while the field still holds the old value, so a handler
                    // that reads the property at this point gets the value about to be replaced.
                    RaiseNotifyPropertyChanging("IvaEsigibilitaDifferita");
                    mIvaEsigibilitaDifferita = value;
                    // Changed is raised only after the write, with the same literal name; that
                    // string must match the property name exactly, because listeners receive only
                    // the string.
                    RaiseNotifyPropertyChanged("IvaEsigibilitaDifferita");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO37")]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva {
            get {
                return mSezionaleIva;
            }
            set {
                // String != compares by value and is case-sensitive, so 'abc' replacing 'ABC'
                // counts as a change, as does null replacing an empty string. Unlike CodiceCUP,
                // this setter does no trimming or other normalization.
                if ( mSezionaleIva != value ) {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        /// <summary>
        /// Decimal != compares numeric value and ignores scale. With 10.0 stored, assigning 10.00
        /// fails the guard, raises nothing and keeps 10.0, so the extra trailing zero is lost.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO38")]
        [Column(Name = "Abbuono")]
        public decimal Abbuono {
            get {
                return mAbbuono;
            }
            set {
                if ( mAbbuono != value ) {
                    RaiseNotifyPropertyChanging("Abbuono");
                    mAbbuono = value;
                    RaiseNotifyPropertyChanged("Abbuono");
                }
            }
        }

        /// <summary>
        /// Abbuono and AbbuonoVB are held in separate fields: assigning one never touches the
        /// other, so code that needs them to agree must set each one.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO39")]
        [Column(Name = "AbbuonoVB")]
        public decimal AbbuonoVB {
            get {
                return mAbbuonoVB;
            }
            set {
                if ( mAbbuonoVB != value ) {
                    RaiseNotifyPropertyChanging("AbbuonoVB");
                    mAbbuonoVB = value;
                    RaiseNotifyPropertyChanged("AbbuonoVB");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO40")]
        [Column(Name = "Acconto")]
        public decimal Acconto {
            get {
                return mAcconto;
            }
            set {
                if ( mAcconto != value ) {
                    RaiseNotifyPropertyChanging("Acconto");
                    mAcconto = value;
                    RaiseNotifyPropertyChanged("Acconto");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO41")]
        [Column(Name = "AccontoInCassa")]
        public bool AccontoInCassa {
            get {
                return mAccontoInCassa;
            }
            set {
                if ( mAccontoInCassa != value ) {
                    RaiseNotifyPropertyChanging("AccontoInCassa");
                    mAccontoInCassa = value;
                    RaiseNotifyPropertyChanged("AccontoInCassa");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO42")]
        [Column(Name = "AccontoVB")]
        public decimal AccontoVB {
            get {
                return mAccontoVB;
            }
            set {
                if ( mAccontoVB != value ) {
                    RaiseNotifyPropertyChanging("AccontoVB");
                    mAccontoVB = value;
                    RaiseNotifyPropertyChanged("AccontoVB");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO44")]
        [Column(Name = "Contrassegno")]
        public decimal Contrassegno {
            get {
                return mContrassegno;
            }
            set {
                if ( mContrassegno != value ) {
                    RaiseNotifyPropertyChanging("Contrassegno");
                    mContrassegno = value;
                    RaiseNotifyPropertyChanged("Contrassegno");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO45")]
        [Column(Name = "ContrassegnoVB")]
        public decimal ContrassegnoVB {
            get {
                return mContrassegnoVB;
            }
            set {
                if ( mContrassegnoVB != value ) {
                    RaiseNotifyPropertyChanging("ContrassegnoVB");
                    mContrassegnoVB = value;
                    RaiseNotifyPropertyChanged("ContrassegnoVB");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO46")]
        [Column(Name = "EsenzioneSpeseCoda")]
        public bool EsenzioneSpeseCoda {
            get {
                return mEsenzioneSpeseCoda;
            }
            set {
                if ( mEsenzioneSpeseCoda != value ) {
                    RaiseNotifyPropertyChanging("EsenzioneSpeseCoda");
                    mEsenzioneSpeseCoda = value;
                    RaiseNotifyPropertyChanged("EsenzioneSpeseCoda");
                }
            }
        }

        /// <summary>
        /// Carries NoTemplate in addition to DataMember and Column, like the other members so
        /// marked below; its setter works exactly like the unmarked ones.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO47")]
        [Column(Name = "Inviato")]
        [NoTemplate]
        public bool Inviato {
            get {
                return mInviato;
            }
            set {
                if ( mInviato != value ) {
                    RaiseNotifyPropertyChanging("Inviato");
                    mInviato = value;
                    RaiseNotifyPropertyChanged("Inviato");
                }
            }
        }

        /// <summary>
        /// NoIntraBis and NoIntraQuater are separate flags. Neither setter looks at the other, so
        /// both can be true at once.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO48")]
        [Column(Name = "NoIntraBis")]
        public bool NoIntraBis {
            get {
                return mNoIntraBis;
            }
            set {
                if ( mNoIntraBis != value ) {
                    RaiseNotifyPropertyChanging("NoIntraBis");
                    mNoIntraBis = value;
                    RaiseNotifyPropertyChanged("NoIntraBis");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO49")]
        [Column(Name = "NoIntraQuater")]
        public bool NoIntraQuater {
            get {
                return mNoIntraQuater;
            }
            set {
                if ( mNoIntraQuater != value ) {
                    RaiseNotifyPropertyChanging("NoIntraQuater");
                    mNoIntraQuater = value;
                    RaiseNotifyPropertyChanged("NoIntraQuater");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO50")]
        [Column(Name = "NostroRif")]
        public string NostroRiferimento {
            get {
                return mNostroRiferimento;
            }
            set {
                if ( mNostroRiferimento != value ) {
                    RaiseNotifyPropertyChanging("NostroRiferimento");
                    mNostroRiferimento = value;
                    RaiseNotifyPropertyChanged("NostroRiferimento");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO51")]
        [Column(Name = "RicValRigheImp")]
        [NoTemplate]
        public bool RicalcolaValoriRigheImportate {
            get {
                return mRicalcolaValoriRigheImportate;
            }
            set {
                if ( mRicalcolaValoriRigheImportate != value ) {
                    RaiseNotifyPropertyChanging("RicalcolaValoriRigheImportate");
                    mRicalcolaValoriRigheImportate = value;
                    RaiseNotifyPropertyChanged("RicalcolaValoriRigheImportate");
                }
            }
        }

        /// <summary>
        /// This flag changes only when it is assigned directly; no setter shown here sets or clears
        /// it when DataManualeCalcoloScadenze or another field changes.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO52")]
        [Column(Name = "ScadenzeModificate")]
        [NoTemplate]
        public bool ScadenzeModificate {
            get {
                return mScadenzeModificate;
            }
            set {
                if ( mScadenzeModificate != value ) {
                    RaiseNotifyPropertyChanging("ScadenzeModificate");
                    mScadenzeModificate = value;
                    RaiseNotifyPropertyChanged("ScadenzeModificate");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO53")]
        [Column(Name = "Stampato")]
        [NoTemplate]
        public bool Stampato {
            get {
                return mStampato;
            }
            set {
                if ( mStampato != value ) {
                    RaiseNotifyPropertyChanging("Stampato");
                    mStampato = value;
                    RaiseNotifyPropertyChanged("Stampato");
                }
            }
        }

        /// <summary>
        /// Held as a short, so only codes from -32768 to 32767 fit. Assigning the same code twice
        /// raises nothing the second time.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO54")]
        [Column(Name = "StatoOrdine")]
        public short StatoOrdine {
            get {
                return mStatoOrdine;
            }
            set {
                if ( mStatoOrdine != value ) {
                    RaiseNotifyPropertyChanging("StatoOrdine");
                    mStatoOrdine = value;
                    RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }

        /// <summary>
        /// None of these totals is computed from another in these setters. TotaleMerce,
        /// TotaleOmaggi and the imponibile totals, with their VB counterparts, are only stored and
        /// notified, so whatever assigns them is responsible for keeping them consistent.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO55")]
        [Column(Name = "TotImpOmaggi")]
        public decimal TotaleImponibileOmaggi {
            get {
                return mTotaleImponibileOmaggi;
            }
            set {
                if ( mTotaleImponibileOmaggi != value ) {
                    RaiseNotifyPropertyChanging("TotaleImponibileOmaggi");
                    mTotaleImponibileOmaggi = value;
                    RaiseNotifyPropertyChanged("TotaleImponibileOmaggi");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO56")]
        [Column(Name = "TotImpOmaggiVB")]
        public decimal TotaleImponibileOmaggiVB {
            get {
                return mTotaleImponibileOmaggiVB;
            }
            set {
                if ( mTotaleImponibileOmaggiVB != value ) {
                    RaiseNotifyPropertyChanging("TotaleImponibileOmaggiVB");
                    mTotaleImponibileOmaggiVB = value;
                    RaiseNotifyPropertyChanged("TotaleImponibileOmaggiVB");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO57")]
        [Column(Name = "TotImpSpeseCoda")]
        public decimal TotaleImponibileSpeseCoda {
            get {
                return mTotaleImponibileSpeseCoda;
            }
            set {
                if ( mTotaleImponibileSpeseCoda != value ) {
                    RaiseNotifyPropertyChanging("TotaleImponibileSpeseCoda");
                    mTotaleImponibileSpeseCoda = value;
                    RaiseNotifyPropertyChanged("TotaleImponibileSpeseCoda");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO58")]
        [Column(Name = "TotImpSpeseCodaVb")]
        public decimal TotaleImponibileSpeseCodaVb {
            get {
                return mTotaleImponibileSpeseCodaVb;
            }
            set {
                if ( mTotaleImponibileSpeseCodaVb != value ) {
                    RaiseNotifyPropertyChanging("TotaleImponibileSpeseCodaVb");
                    mTotaleImponibileSpeseCodaVb = value;
                    RaiseNotifyPropertyChanged("TotaleImponibileSpeseCodaVb");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO59")]
        [Column(Name = "TotMerce")]
        public decimal TotaleMerce {
            get {
                return mTotaleMerce;
            }
            set {
                if ( mTotaleMerce != value ) {
                    RaiseNotifyPropertyChanging("TotaleMerce");
                    mTotaleMerce = value;
                    RaiseNotifyPropertyChanged("TotaleMerce");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO60")]
        [Column(Name = "TotMerceVB")]
        public decimal TotaleMerceVB {
            get {
                return mTotaleMerceVB;
            }
            set {
                if ( mTotaleMerceVB != value ) {
                    RaiseNotifyPropertyChanging("TotaleMerceVB");
                    mTotaleMerceVB = value;
                    RaiseNotifyPropertyChanged("TotaleMerceVB");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO61")]
        [Column(Name = "TotOmaggi")]
        public decimal TotaleOmaggi {
            get {
                return mTotaleOmaggi;
            }
            set {
                if ( mTotaleOmaggi != value ) {
                    RaiseNotifyPropertyChanging("TotaleOmaggi");
                    mTotaleOmaggi = value;
                    RaiseNotifyPropertyChanged("TotaleOmaggi");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO62")]
        [Column(Name = "TotOmaggiVB")]
        public decimal TotaleOmaggiVB {
            get {
                return mTotaleOmaggiVB;
            }
            set {
                if ( mTotaleOmaggiVB != value ) {
                    RaiseNotifyPropertyChanging("TotaleOmaggiVB");
                    mTotaleOmaggiVB = value;
                    RaiseNotifyPropertyChanged("TotaleOmaggiVB");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO63")]
        [Column(Name = "VostroRif")]
        public string VostroRiferimento {
            get {
                return mVostroRiferimento;
            }
            set {
                if ( mVostroRiferimento != value ) {
                    RaiseNotifyPropertyChanging("VostroRiferimento");
                    mVostroRiferimento = value;
                    RaiseNotifyPropertyChanged("VostroRiferimento");
                }
            }
        }

        /// <summary>
        /// The column name FiscalitaBL differs from the property name, so FiscalitaAgevolata is the
        /// name passed to listeners, not the column name.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO64")]
        [Column(Name = "FiscalitaBL")]
        public bool FiscalitaAgevolata {
            get {
                return mFiscalitaAgevolata;
            }
            set {
                if ( mFiscalitaAgevolata != value ) {
                    RaiseNotifyPropertyChanging("FiscalitaAgevolata");
                    mFiscalitaAgevolata = value;
                    RaiseNotifyPropertyChanged("FiscalitaAgevolata");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO65")]
        [Column(Name = "CodiceCUP")]
        public string CodiceCUP {
            get {
                return mCodiceCUP;
            }
            set {
                if ( mCodiceCUP != value ) {
                    RaiseNotifyPropertyChanging("CodiceCUP");
                    // Trimming happens only after the guard, and the guard compares the raw value.
                    // With 'AB12' stored, assigning ' AB12 ' passes the guard, raises both
                    // notifications and stores 'AB12' again. Only the space character is removed,
                    // so a leading tab stays; null stays null and an empty string stays empty.
                    mCodiceCUP = value == null ? null : value.ToString().TrimStart(' ').TrimEnd(' ');
                    RaiseNotifyPropertyChanged("CodiceCUP");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO66")]
        [Column(Name = "CodiceCIG")]
        public string CodiceCIG {
            get {
                return mCodiceCIG;
            }
            set {
                if ( mCodiceCIG != value ) {
                    RaiseNotifyPropertyChanging("CodiceCIG");
                    // Normalized the same way as CodiceCUP: only spaces at either end are removed,
                    // so '  Z9  ' becomes 'Z9', and null passes through as null.
                    mCodiceCIG = value == null ? null : value.ToString().TrimStart(' ').TrimEnd(' ');
                    RaiseNotifyPropertyChanged("CodiceCIG");
                }
            }
        }

        /// <summary>
        /// Enum comparison is by underlying value, so an undefined number cast to TipoRata is
        /// stored and notified like any defined member; nothing here validates it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO67")]
        [Column(Name = "TipoScadenzaCollegata")]
        public TipoRata TipoScadenzaCollegata {
            get {
                return mTipoScadenzaCollegata;
            }
            set {
                if ( mTipoScadenzaCollegata != value ) {
                    RaiseNotifyPropertyChanging("TipoScadenzaCollegata");
                    mTipoScadenzaCollegata = value;
                    RaiseNotifyPropertyChanged("TipoScadenzaCollegata");
                }
            }
        }

        /// <summary>
        /// The property is stored under column DocInEsenzione. It is set independently of
        /// IdDichiarazione, IdDichiarazione2 and TotaleDichiarazioneIntento, and no setter here
        /// ties them together.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO68")]
        [Column(Name = "DocInEsenzione")]
        public bool SoggettoDichiarazioneIntento {
            get {
                return mSoggettoDichiarazioneIntento;
            }
            set {
                if ( mSoggettoDichiarazioneIntento != value ) {
                    RaiseNotifyPropertyChanging("SoggettoDichiarazioneIntento");
                    mSoggettoDichiarazioneIntento = value;
                    RaiseNotifyPropertyChanged("SoggettoDichiarazioneIntento");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO69")]
        [Column(Name = "Accompagnatoria")]
        public bool Accompagnatoria {
            get {
                return mAccompagnatoria;
            }
            set {
                if ( mAccompagnatoria != value ) {
                    RaiseNotifyPropertyChanging("Accompagnatoria");
                    mAccompagnatoria = value;
                    RaiseNotifyPropertyChanged("Accompagnatoria");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks and ignores Kind. Assigning a UTC value with the same ticks
        /// as a stored local one raises nothing and keeps the original Kind.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO70")]
        [Column(Name = "DataManualeCalcoloScadenze")]
        public DateTime DataManualeCalcoloScadenze {
            get {
                return mDataManualeCalcoloScadenze;
            }
            set {
                if ( mDataManualeCalcoloScadenze != value ) {
                    RaiseNotifyPropertyChanging("DataManualeCalcoloScadenze");
                    mDataManualeCalcoloScadenze = value;
                    RaiseNotifyPropertyChanged("DataManualeCalcoloScadenze");
                }
            }
        }

        /// <summary>
        /// The serializer matches the DataMember name literally, so this name must stay as written
        /// for serialized data to keep matching. The column name is unrelated to the property name
        /// EscludiDaElenco.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="T109")]
        [Column(Name = "NonConsiderareAncheSeSopraLaSoglia")]
        public bool EscludiDaElenco {
            get {
                return mEscludiDaElenco;
            }
            set {
                if ( mEscludiDaElenco != value ) {
                    RaiseNotifyPropertyChanging("EscludiDaElenco");
                    mEscludiDaElenco = value;
                    RaiseNotifyPropertyChanged("EscludiDaElenco");
                }
            }
        }

        /// <summary>
        /// CentroDiCosto and SottocentroDiCosto are stored independently: setting one neither
        /// clears nor checks the other, and neither value is trimmed.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO120")]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto {
            get {
                return mCentroDiCosto;
            }
            set {
                if ( mCentroDiCosto != value ) {
                    RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO121")]
        [Column(Name = "CodSottoCDC")]
        public string SottocentroDiCosto {
            get {
                return mSottocentroDiCosto;
            }
            set {
                if ( mSottocentroDiCosto != value ) {
                    RaiseNotifyPropertyChanging("SottocentroDiCosto");
                    mSottocentroDiCosto = value;
                    RaiseNotifyPropertyChanged("SottocentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Property DettagliCdc maps to column ANADettaglio; handlers see DettagliCdc as the name.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO126")]
        [Column(Name = "ANADettaglio")]
        public bool DettagliCdc {
            get {
                return mDettagliCdc;
            }
            set {
                if ( mDettagliCdc != value ) {
                    RaiseNotifyPropertyChanging("DettagliCdc");
                    mDettagliCdc = value;
                    RaiseNotifyPropertyChanged("DettagliCdc");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO122")]
        [Column(Name = "CodCausaleAnaCom")]
        public string CodCausaleCommessa {
            get {
                return mCodCausaleCommessa;
            }
            set {
                if ( mCodCausaleCommessa != value ) {
                    RaiseNotifyPropertyChanging("CodCausaleCommessa");
                    mCodCausaleCommessa = value;
                    RaiseNotifyPropertyChanged("CodCausaleCommessa");
                }
            }
        }

        /// <summary>
        /// Commessa, Sottocommessa and CodCausaleCommessa are plain codes with no trimming, unlike
        /// CodiceCUP and CodiceCIG, so any surrounding spaces are stored as given.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO123")]
        [Column(Name = "CodCommessa")]
        public string Commessa {
            get {
                return mCommessa;
            }
            set {
                if ( mCommessa != value ) {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO124")]
        [Column(Name = "CodSottoCommessa")]
        public string Sottocommessa {
            get {
                return mSottocommessa;
            }
            set {
                if ( mSottocommessa != value ) {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// An int marked NoTemplate. The setter treats zero as an ordinary value and stores and
        /// notifies it like any other number.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO125")]
        [Column(Name = "LinkMovimentoANACommesse")]
        [NoTemplate]
        public int LinkMovimentoANACommesse {
            get {
                return mLinkMovimentoANACommesse;
            }
            set {
                if ( mLinkMovimentoANACommesse != value ) {
                    RaiseNotifyPropertyChanging("LinkMovimentoANACommesse");
                    mLinkMovimentoANACommesse = value;
                    RaiseNotifyPropertyChanged("LinkMovimentoANACommesse");
                }
            }
        }

        /// <summary>
        /// The property name LinkMovimentoANACdcDettagli maps to column LinkMovimentoANACdc, and
        /// the notifications use the longer property name.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO127")]
        [Column(Name = "LinkMovimentoANACdc")]
        [NoTemplate]
        public int LinkMovimentoANACdcDettagli {
            get {
                return mLinkMovimentoANACdcDettagli;
            }
            set {
                if ( mLinkMovimentoANACdcDettagli != value ) {
                    RaiseNotifyPropertyChanging("LinkMovimentoANACdcDettagli");
                    mLinkMovimentoANACdcDettagli = value;
                    RaiseNotifyPropertyChanged("LinkMovimentoANACdcDettagli");
                }
            }
        }

        /// <summary>
        /// IdDichiarazione and IdDichiarazione2 are separate columns with no check between them, so
        /// the same id can be held in both.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO134")]
        [Column(Name = "IdDichiarazione")]
        public int IdDichiarazione {
            get {
                return mIdDichiarazione;
            }
            set {
                if ( mIdDichiarazione != value ) {
                    RaiseNotifyPropertyChanging("IdDichiarazione");
                    mIdDichiarazione = value;
                    RaiseNotifyPropertyChanged("IdDichiarazione");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO163")]
        [Column(Name = "IdDichiarazione2")]
        public int IdDichiarazione2 {
            get {
                return mIdDichiarazione2;
            }
            set {
                if ( mIdDichiarazione2 != value ) {
                    RaiseNotifyPropertyChanging("IdDichiarazione2");
                    mIdDichiarazione2 = value;
                    RaiseNotifyPropertyChanged("IdDichiarazione2");
                }
            }
        }

        /// <summary>
        /// Unlike the properties around it, this one has no Column attribute: it is serialized and
        /// notified but carries no column mapping.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO135")]
        [NoTemplate]
        public decimal TotaleDichiarazioneIntento {
            get {
                return mTotaleDichiarazioneIntento;
            }
            set {
                if ( mTotaleDichiarazioneIntento != value ) {
                    RaiseNotifyPropertyChanging("TotaleDichiarazioneIntento");
                    mTotaleDichiarazioneIntento = value;
                    RaiseNotifyPropertyChanged("TotaleDichiarazioneIntento");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO136")]
        [Column(Name = "GeneraAutofattura")]
        public bool GeneraAutofattura {
            get {
                return mGeneraAutofattura;
            }
            set {
                if ( mGeneraAutofattura != value ) {
                    RaiseNotifyPropertyChanging("GeneraAutofattura");
                    mGeneraAutofattura = value;
                    RaiseNotifyPropertyChanged("GeneraAutofattura");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO138")]
        [Column(Name = "RegIvaMargineGlobaleManuali")]
        public bool RegIvaMargineGlobaleManuali {
            get {
                return mRegIvaMargineGlobaleManuali;
            }
            set {
                if ( mRegIvaMargineGlobaleManuali != value ) {
                    RaiseNotifyPropertyChanging("RegIvaMargineGlobaleManuali");
                    mRegIvaMargineGlobaleManuali = value;
                    RaiseNotifyPropertyChanged("RegIvaMargineGlobaleManuali");
                }
            }
        }

        /// <summary>
        /// Placing NoTemplate before Column has no effect, since attribute order doesn't matter in
        /// C#. The enum is compared by value, like TipoScadenzaCollegata.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO139")]
        [NoTemplate]
        [Column(Name = "StatoAutorizzazione")]
        public StatoAutorizzazione StatoAutorizzazione {
            get {
                return mStatoAutorizzazione;
            }
            set {
                if ( mStatoAutorizzazione != value ) {
                    RaiseNotifyPropertyChanging("StatoAutorizzazione");
                    mStatoAutorizzazione = value;
                    RaiseNotifyPropertyChanged("StatoAutorizzazione");
                }
            }
        }

        /// <summary>
        /// The setter replaces the whole list object and notifies only for that replacement. Adding
        /// or removing rows in the current list goes through the list itself and raises nothing
        /// from this property. Assigning the instance already held raises nothing at all.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO162")]
        [NoTemplate]
        public ObservableList<RigaAutorizzazione> RigheAutorizzazione {
            get {
                return mRigheAutorizzazione;
            }
            set {
                if ( mRigheAutorizzazione != value ) {
                    RaiseNotifyPropertyChanging("RigheAutorizzazione");
                    mRigheAutorizzazione = value;
                    RaiseNotifyPropertyChanged("RigheAutorizzazione");
                }
            }
        }

        /// <summary>
        /// DataMember without a name serializes this flag under its property name. As an
        /// auto-property it raises no change notifications, and the same holds for every
        /// auto-property that follows.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public bool DisabilitaControlloBDGEconomico { get; set; }


        /// <summary>
        /// Returns false here; only an override in a derived class can make it report true.
        /// </summary>
        public virtual bool CanCheckBudgetEconomici() { return false; }

        /// <summary>
        /// Held by reference with a public setter; nothing here creates the list.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember] 
        public List<Pellarex.Common.RigaCheckCapienza> RettificheBDGEconomico { get; set; }

        /// <summary>
        /// DataMemberAttribute() with empty parentheses sets no name, so the member is serialized
        /// as CodaDocumento.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public CodaDocumentoOperativo CodaDocumento { get; set; }

        [global::System.Runtime.Serialization.DataMember] 
        public ObservableSlave1N<RigaDocumentoServizioTrasporto> RigheServiziTrasporto { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO71")]
        public OpzioniDocumento OpzioniDocumento { get; set; }

        /// <summary>
        /// A typed view over mImpostazioni with no DataMember attribute, unlike most of its
        /// neighbors.
        /// </summary>
        public Impostazioni Impostazioni { 
            get {
                // The as cast returns null, rather than throwing, when the field is null or holds
                // an object of another type.
                return mImpostazioni as Impostazioni;
            }
            // Only code inside this class can use this setter, and the write raises no
            // notification.
            private set {
                mImpostazioni = value;
            }
        } 

        /// <summary>
        /// IdPrimaNota and IdMovimentoMagazzino are plain int holders; nothing here treats zero
        /// specially.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO73")]
        public int IdPrimaNota { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO74")]
        public int IdMovimentoMagazzino { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO75")]
        public bool IncludiAnagraficheBloccate { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO76")]
        public bool AggiornaBancaScadenzeAnagrafica { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO77")]
        public bool AggiornaBancaScadenzeDitta { get; set; }

        /// <summary>
        /// Any code can read CategoriaListino, but only this class and classes derived from it can
        /// assign it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO79")]
        public string CategoriaListino { get; protected set; }

        /// <summary>
        /// The MessageList is held by reference and marked NoTemplate, like the flags above.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO80")]
        [NoTemplate]
        public MessageList ErroriAnagraficaDaDuplicazione { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO81")]
        public bool TestaImportata { get; set; }

        /// <summary>
        /// IdDocumentoProvvisoria and TipoDocumentoProvvisoria are assigned independently, so one
        /// can change without the other.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO97")]
        public int IdDocumentoProvvisoria { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="TO98")]
        public TipologiaDocumento TipoDocumentoProvvisoria { get; set; }

        /// <summary>
        /// Private, yet marked DataMember, so it is part of the serialized contract under its given
        /// name even though outside code cannot reach it through this member.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="T126")] 
        private MovimentoAnaliticoCom mMovimentoAnaliticoCom { get; set; }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="T127")] 
        public int IdMovCommessaDaCancellare { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(Name="T129")]
        public RiferimentoLinkMovSpeseCdcEntity RiferimentoLinkMovSpeseCdcEntity { get; set; }

        /// <summary>
        /// LineaBusinessDaCliente and LineaBusinessDaCommessa are held side by side, and nothing
        /// here chooses between them or keeps them in step.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="T130")]
        public string LineaBusinessDaCliente { get; set; }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Name="T131")]
        public string LineaBusinessDaCommessa { get; set; }       
    }
}
