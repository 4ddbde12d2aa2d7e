/*
 * Declares two serializable data-contract classes for an ageing analysis. AnalisiAgeingEntity
 * holds the analysis inputs: year and month, a counterparty type and id, cut-off dates, a risk
 * flag, a payment-type list and an output path. It also exposes a TempTable of result rows.
 * RigaAgeingScadenze is one result row: counterparty identity plus decimal amounts split into
 * current-month, following-month and preceding-month buckets. Every property with a backing field
 * uses the same setter: it returns early on an equal value, raises the changing notification
 * before storing and the changed notification after. Observers therefore get the old value and
 * then the new one, and repeated equal assignments raise nothing.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Parameter entity for the ageing analysis, serialized under the shared entity namespace; only
    /// members marked DataMember take part in serialization.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class AnalisiAgeingEntity : AbstractActionViewEntity
        
    {
        /// <summary>
        /// TipoAnagrafica is the only member of this class in the "Refresh" parameter group, and
        /// the attribute gives it the name TipoCliFor rather than the property name.
        /// </summary>
        private TipoAnagraficaOperativa mTipoAnagrafica;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "TipoCliFor")]
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                // The equality guard keeps notifications from firing on no-op writes, so a binding
                // that writes back the value it just read does not start a new change cycle.
                if (mTipoAnagrafica != value)
                {
                    // Changing is raised while the field still holds the old value and Changed
                    // only after the store; swapping the order would show listeners the wrong
                    // value in each event.
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        /// <summary>
        /// Anno and Mese are both Required and NoTemplate and are typed short; a fresh instance
        /// holds 0 for both until they are set.
        /// </summary>
        private short mAnno;
        [DataMember]
        [NoTemplate]
        [Required]
        public short Anno
        {
            get
            {
                return mAnno;
            }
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
        /// The month is stored as a plain short, and no setter shown here checks the range, so any
        /// short value is accepted.
        /// </summary>
        private short mMese;
        [DataMember]
        [NoTemplate]
        [Required]
        public short Mese
        {
            get
            {
                return mMese;
            }
            set
            {
                if (mMese != value)
                {
                    RaiseNotifyPropertyChanging("Mese");
                    mMese = value;
                    RaiseNotifyPropertyChanged("Mese");
                }
            }
        }
        private int mIdAnagrafica;
        [DataMember]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        private DateTime mDocumentiFinoAl;
        [DataMember]
        public DateTime DocumentiFinoAl
        {
            get
            {
                return mDocumentiFinoAl;
            }
            set
            {
                if (mDocumentiFinoAl != value)
                {
                    RaiseNotifyPropertyChanging("DocumentiFinoAl");
                    mDocumentiFinoAl = value;
                    RaiseNotifyPropertyChanged("DocumentiFinoAl");
                }
            }
        }

        /// <summary>
        /// For strings the C# != operator compares contents, so assigning an equal string built
        /// elsewhere raises no notification; null to "" does count as a change.
        /// </summary>
        private string mCategoriaSoggetto;
        [DataMember]
        public string CategoriaSoggetto
        {
            get { return mCategoriaSoggetto; }
            set
            {
                if (mCategoriaSoggetto != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaSoggetto");
                    mCategoriaSoggetto = value;
                    RaiseNotifyPropertyChanged("CategoriaSoggetto");
                }
            }
        }

        /// <summary>
        /// PercorsoNomeFile is the only Required string member in this class and starts as null.
        /// </summary>
        private string mPercorsoNomeFile;
        [DataMember]
        [Required]
        public string PercorsoNomeFile
        {
            get
            {
                return mPercorsoNomeFile;
            }
            set
            {
                if (mPercorsoNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoNomeFile");
                    mPercorsoNomeFile = value;
                    RaiseNotifyPropertyChanged("PercorsoNomeFile");
                }
            }
        }

        /// <summary>
        /// The setter is declared before the getter here, which has no effect; the property behaves
        /// like the others.
        /// </summary>
        private int mBancaDitta;
        [DataMember]
        public int BancaDitta
        {
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
            get
            {
                return mBancaDitta;
            }
        }

        /// <summary>
        /// TipoPrimeNote, ConsideraEffetti and TipoAnalisi are enum-typed, so a fresh instance
        /// holds the enum member whose value is 0, or plain 0 if none is declared.
        /// </summary>
        private TipoPrimaNota mTipoPrimeNote;
        [DataMember]
        public TipoPrimaNota TipoPrimeNote
        {
            get
            {
                return mTipoPrimeNote;
            }
            set
            {
                if (mTipoPrimeNote != value)
                {
                    RaiseNotifyPropertyChanging("TipoPrimeNote");
                    mTipoPrimeNote = value;
                    RaiseNotifyPropertyChanged("TipoPrimeNote");
                }
            }
        }

        private ConsideraEffetti mConsideraEffetti;
        [DataMember]
        public ConsideraEffetti ConsideraEffetti
        {
            get
            {
                return mConsideraEffetti;
            }
            set
            {
                if (mConsideraEffetti != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraEffetti");
                    mConsideraEffetti = value;
                    RaiseNotifyPropertyChanged("ConsideraEffetti");
                }
            }
        }

        private TipologiaAnalisi mTipoAnalisi;
        [DataMember]
        public TipologiaAnalisi TipoAnalisi
        {
            get
            {
                return mTipoAnalisi;
            }
            set
            {
                if (mTipoAnalisi != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnalisi");
                    mTipoAnalisi = value;
                    RaiseNotifyPropertyChanged("TipoAnalisi");
                }
            }
        }

        /// <summary>
        /// ValutaRischio and DataRischio are stored independently; nothing in this class ties the
        /// date to the flag.
        /// </summary>
        private bool mValutaRischio;
        [DataMember]
        public bool ValutaRischio
        {
            get
            {
                return mValutaRischio;
            }
            set
            {
                if (mValutaRischio != value)
                {
                    RaiseNotifyPropertyChanging("ValutaRischio");
                    mValutaRischio = value;
                    RaiseNotifyPropertyChanged("ValutaRischio");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind, so setting a Utc value with the
        /// same ticks as a stored Local value raises nothing and leaves the Local value in place.
        /// </summary>
        private DateTime mDataRischio;
        [DataMember]
        public DateTime DataRischio
        {
            get
            {
                return mDataRischio;
            }
            set
            {
                if (mDataRischio != value)
                {
                    RaiseNotifyPropertyChanging("DataRischio");
                    mDataRischio = value;
                    RaiseNotifyPropertyChanged("DataRischio");
                }
            }
        }
        /// <summary>
        /// The guard applies only when a different list instance is assigned; adding or removing
        /// items on the existing list never goes through this setter and raises no notification
        /// from it.
        /// </summary>
        private ObservableList<RigaTipologiaPagamento> mTipologiePagamentoElenco;
        [DataMember]
        public ObservableList<RigaTipologiaPagamento> TipologiePagamentoElenco
        {
            get
            {
                return mTipologiePagamentoElenco;
            }
            set
            {
                if (mTipologiePagamentoElenco != value)
                {
                    RaiseNotifyPropertyChanging("TipologiePagamentoElenco");
                    mTipologiePagamentoElenco = value;
                    RaiseNotifyPropertyChanged("TipologiePagamentoElenco");
                }
            }
        }
        /// <summary>
        /// Auto-property with no backing field or notifications: replacing the result table is
        /// silent to property-change listeners, unlike every other member of this class.
        /// </summary>
        [DataMember]
        public TempTable RigheAgeingScadenze { get; set; }
    }

    /// <summary>
    /// One result row of the ageing analysis; it derives from AbstractTempTableItem and uses the
    /// same notifying setter pattern for every member.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaAgeingScadenze : AbstractTempTableItem
    {
        /// <summary>
        /// IdRiga and NumeroRiga are the only members of this row carrying a Column attribute; the
        /// rest have only DataMember.
        /// </summary>
        private int mIdRiga;
        [Column(Name = "IdRiga")]
        [DataMember]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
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
        private int mNumeroRiga;
        /// <summary>
        /// The Column name NrRiga differs from the property name, so code that matches columns by
        /// this attribute must use NrRiga, not NumeroRiga.
        /// </summary>
        [Column(Name = "NrRiga")]
        [DataMember]
        public int NumeroRiga
        {
            get
            {
                return mNumeroRiga;
            }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Counterparty id for the row, with the same name as the IdAnagrafica filter on the
        /// parameter entity.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// RagioneSociale and CodiceContoScadenzario start as null on a new row and compare by
        /// string content in their setters.
        /// </summary>
        private string mRagioneSociale;
        [DataMember]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        private string mCodiceContoScadenzario;
        [DataMember]
        public string CodiceContoScadenzario
        {
            get
            {
                return mCodiceContoScadenzario;
            }
            set
            {
                if (mCodiceContoScadenzario != value)
                {
                    RaiseNotifyPropertyChanging("CodiceContoScadenzario");
                    mCodiceContoScadenzario = value;
                    RaiseNotifyPropertyChanged("CodiceContoScadenzario");
                }
            }
        }

        /// <summary>
        /// All amount fields start at 0m, so setting 0 on a new row raises no notification. Decimal
        /// equality ignores scale: with 1.0m stored, assigning 1.00m is treated as unchanged, so
        /// the stored scale stays 1.0m.
        /// </summary>
        private decimal mScaduto;
        [DataMember]
        public decimal Scaduto
        {
            get
            {
                return mScaduto;
            }
            set
            {
                if (mScaduto != value)
                {
                    RaiseNotifyPropertyChanging("Scaduto");
                    mScaduto = value;
                    RaiseNotifyPropertyChanged("Scaduto");
                }
            }
        }

        /// <summary>
        /// InScadenza and InScadenzaNelMese are separate stored values; no member here computes one
        /// from the other or from the bucket fields.
        /// </summary>
        private decimal mInScadenza;
        [DataMember]
        public decimal InScadenza
        {
            get
            {
                return mInScadenza;
            }
            set
            {
                if (mInScadenza != value)
                {
                    RaiseNotifyPropertyChanging("InScadenza");
                    mInScadenza = value;
                    RaiseNotifyPropertyChanged("InScadenza");
                }
            }
        }

        /// <summary>
        /// Like every bucket field, this amount is only ever set from outside; the row holds no
        /// totals of its own.
        /// </summary>
        private decimal mInScadenzaNelMese;
        [DataMember]
        public decimal InScadenzaNelMese
        {
            get
            {
                return mInScadenzaNelMese;
            }
            set
            {
                if (mInScadenzaNelMese != value)
                {
                    RaiseNotifyPropertyChanging("InScadenzaNelMese");
                    mInScadenzaNelMese = value;
                    RaiseNotifyPropertyChanged("InScadenzaNelMese");
                }
            }
        }

        #region MeseSucc

        /// <summary>
        /// Following-period buckets: MeseSucc, MeseSucc2, MeseSucc3 and MeseSucc4, then
        /// MeseSuccOltre for anything beyond them.
        /// </summary>
        private decimal mMeseSucc;
        [DataMember]
        public decimal MeseSucc
        {
            get
            {
                return mMeseSucc;
            }
            set
            {
                if (mMeseSucc != value)
                {
                    RaiseNotifyPropertyChanging("MeseSucc");
                    mMeseSucc = value;
                    RaiseNotifyPropertyChanged("MeseSucc");
                }
            }
        }

        /// <summary>
        /// Numbered suffixes increase by one step each; MeseSucc itself plays the role of step 1.
        /// </summary>
        private decimal mMeseSucc2;
        [DataMember]
        public decimal MeseSucc2
        {
            get
            {
                return mMeseSucc2;
            }
            set
            {
                if (mMeseSucc2 != value)
                {
                    RaiseNotifyPropertyChanging("MeseSucc2");
                    mMeseSucc2 = value;
                    RaiseNotifyPropertyChanged("MeseSucc2");
                }
            }
        }

        private decimal mMeseSucc3;
        [DataMember]
        public decimal MeseSucc3
        {
            get
            {
                return mMeseSucc3;
            }
            set
            {
                if (mMeseSucc3 != value)
                {
                    RaiseNotifyPropertyChanging("MeseSucc3");
                    mMeseSucc3 = value;
                    RaiseNotifyPropertyChanged("MeseSucc3");
                }
            }
        }

        private decimal mMeseSucc4;
        [DataMember]
        public decimal MeseSucc4
        {
            get
            {
                return mMeseSucc4;
            }
            set
            {
                if (mMeseSucc4 != value)
                {
                    RaiseNotifyPropertyChanging("MeseSucc4");
                    mMeseSucc4 = value;
                    RaiseNotifyPropertyChanged("MeseSucc4");
                }
            }
        }

        /// <summary>
        /// Catch-all bucket after MeseSucc4.
        /// </summary>
        private decimal mMeseSuccOltre;
        [DataMember]
        public decimal MeseSuccOltre
        {
            get
            {
                return mMeseSuccOltre;
            }
            set
            {
                if (mMeseSuccOltre != value)
                {
                    RaiseNotifyPropertyChanging("MeseSuccOltre");
                    mMeseSuccOltre = value;
                    RaiseNotifyPropertyChanged("MeseSuccOltre");
                }
            }
        }
        #endregion

        #region MesePrec

        /// <summary>
        /// This region holds ScadutoNelMese alongside MesePrec, MesePrec2, MesePrec3, MesePrec4 and
        /// MesePrecOltre, mirroring the following-period region.
        /// </summary>
        private decimal mScadutoNelMese;
        [DataMember]
        public decimal ScadutoNelMese
        {
            get
            {
                return mScadutoNelMese;
            }
            set
            {
                if (mScadutoNelMese != value)
                {
                    RaiseNotifyPropertyChanging("ScadutoNelMese");
                    mScadutoNelMese = value;
                    RaiseNotifyPropertyChanged("ScadutoNelMese");
                }
            }
        }

        /// <summary>
        /// MesePrec has no numeric suffix and comes before MesePrec2 in the sequence.
        /// </summary>
        private decimal mMesePrec;
        [DataMember]
        public decimal MesePrec
        {
            get
            {
                return mMesePrec;
            }
            set
            {
                if (mMesePrec != value)
                {
                    RaiseNotifyPropertyChanging("MesePrec");
                    mMesePrec = value;
                    RaiseNotifyPropertyChanged("MesePrec");
                }
            }
        }

        private decimal mMesePrec2;
        [DataMember]
        public decimal MesePrec2
        {
            get
            {
                return mMesePrec2;
            }
            set
            {
                if (mMesePrec2 != value)
                {
                    RaiseNotifyPropertyChanging("MesePrec2");
                    mMesePrec2 = value;
                    RaiseNotifyPropertyChanged("MesePrec2");
                }
            }
        }

        private decimal mMesePrec3;
        [DataMember]
        public decimal MesePrec3
        {
            get
            {
                return mMesePrec3;
            }
            set
            {
                if (mMesePrec3 != value)
                {
                    RaiseNotifyPropertyChanging("MesePrec3");
                    mMesePrec3 = value;
                    RaiseNotifyPropertyChanged("MesePrec3");
                }
            }
        }

        private decimal mMesePrec4;
        [DataMember]
        public decimal MesePrec4
        {
            get
            {
                return mMesePrec4;
            }
            set
            {
                if (mMesePrec4 != value)
                {
                    RaiseNotifyPropertyChanging("MesePrec4");
                    mMesePrec4 = value;
                    RaiseNotifyPropertyChanged("MesePrec4");
                }
            }
        }

        /// <summary>
        /// Catch-all bucket after MesePrec4, the counterpart of MeseSuccOltre.
        /// </summary>
        private decimal mMesePrecOltre;
        [DataMember]
        public decimal MesePrecOltre
        {
            get
            {
                return mMesePrecOltre;
            }
            set
            {
                if (mMesePrecOltre != value)
                {
                    RaiseNotifyPropertyChanging("MesePrecOltre");
                    mMesePrecOltre = value;
                    RaiseNotifyPropertyChanged("MesePrecOltre");
                }
            }
        }
        #endregion
    }

}
