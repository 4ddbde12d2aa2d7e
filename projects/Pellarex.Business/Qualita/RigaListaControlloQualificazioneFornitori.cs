/*
 * Holds one row of the supplier qualification control list. It extends the selection row with a
 * supply count, first and last supply dates, a proposed class, four scores, three indices and a
 * total. Each property maps through Column to a named column and is exchanged through DataMember.
 * Getters return the stored field unchanged. Setters compare with the current value and, only on a
 * change, raise Changing, write the field, then raise Changed. No property here reads or computes
 * another, so every value comes from whatever fills the row.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Control list row. It inherits all the selection columns and adds supply counts, dates,
    /// scores and indices.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaListaControlloQualificazioneFornitori : RigaSelezioneQualificazioneFornitori
    {
        /// <summary>
        /// Unassigned numeric fields read as zero, so a zero count or score looks the same as a
        /// value that was never filled.
        /// </summary>
        private int mNumeroForniture;
        /// <summary>
        /// The first and last supply dates are independent fields, and nothing here keeps
        /// DataPrimaFornitura on or before DataUltimaFornitura, so a row may hold them in either
        /// order.
        /// </summary>
        private System.DateTime mDataPrimaFornitura;
        private System.DateTime mDataUltimaFornitura;
        private string mClasseQualificazioneProposta;
        /// <summary>
        /// The scores, indices and total are decimal, so values such as 0.1 are held exactly,
        /// without the binary rounding a double would add.
        /// </summary>
        private decimal mPunteggioQuestionari;
        private decimal mPunteggioPuntualita;
        private decimal mPunteggioPrezzo;
        private decimal mPunteggioQualita;
        private decimal mIndicePuntualita;
        private decimal mIndicePrezzo;
        private decimal mIndiceQualita;



        /// <summary>
        /// Kept apart from the three index fields, so setting an index raises no notification for
        /// PunteggioTotale, and a view bound to the total is not told of index changes.
        /// </summary>
        private decimal mPunteggioTotale;

        /// <summary>
        /// DataMember without a Name sends the property name, so renaming a property changes the
        /// serialized member, while the Column attribute keeps the stored column name.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroForniture")]
        public int NumeroForniture
        {
            get
            {
                return mNumeroForniture;
            }
            set
            {
                // The guard makes assigning the current count a no-op. For example, setting 5 over
                // 5 raises neither event, while setting 5 over 4 raises Changing then Changed.
                if (mNumeroForniture != value)
                {
                    // Changing is raised before the write so listeners still read the old value,
                    // and Changed follows the write so they read the new one.
                    RaiseNotifyPropertyChanging("NumeroForniture");
                    mNumeroForniture = value;
                    RaiseNotifyPropertyChanged("NumeroForniture");
                }
            }
        }


        /// <summary>
        /// An unassigned date reads as DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPrimaFornitura")]
        public System.DateTime DataPrimaFornitura
        {
            get { return mDataPrimaFornitura; }
            set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind counts as equal and raises nothing.
                if (mDataPrimaFornitura != value)
                {
                    RaiseNotifyPropertyChanging("DataPrimaFornitura");
                    mDataPrimaFornitura = value;
                    RaiseNotifyPropertyChanged("DataPrimaFornitura");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataUltimaFornitura")]
        public System.DateTime DataUltimaFornitura
        {
            get
            {
                return mDataUltimaFornitura;
            }
            set
            {
                if (mDataUltimaFornitura != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaFornitura");
                    mDataUltimaFornitura = value;
                    RaiseNotifyPropertyChanged("DataUltimaFornitura");
                }
            }
        }

        /// <summary>
        /// The proposed class sits beside the inherited ClasseQualificazioneAttuale, so both the
        /// current and the proposed class are present on the same row.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseQualificazioneProposta")]
        public string ClasseQualificazioneProposta
        {
            get { return mClasseQualificazioneProposta; }
            set
            {
                // String inequality here is ordinal and case-sensitive: replacing "A" with "a"
                // raises both notifications, while assigning null over null raises none.
                if (mClasseQualificazioneProposta != value)
                {
                    RaiseNotifyPropertyChanging("ClasseQualificazioneProposta");
                    mClasseQualificazioneProposta = value;
                    RaiseNotifyPropertyChanged("ClasseQualificazioneProposta");
                }
            }
        }

        /// <summary>
        /// Decimal equality is by numeric value, so 1.0 and 1.00 count as equal and assigning one
        /// over the other raises no notification.
        /// </summary>
        [DataMember]
        [Column(Name = "PunteggioQuestionari")]
        public decimal PunteggioQuestionari
        {
            get { return mPunteggioQuestionari; }
            set
            {
                if (mPunteggioQuestionari != value)
                {
                    RaiseNotifyPropertyChanging("PunteggioQuestionari");
                    mPunteggioQuestionari = value;
                    RaiseNotifyPropertyChanged("PunteggioQuestionari");
                }
            }
        }

        [DataMember]
        [Column(Name = "PunteggioPuntualita")]
        public decimal PunteggioPuntualita
        {
            get { return mPunteggioPuntualita; }
            set
            {
                if (mPunteggioPuntualita != value)
                {
                    RaiseNotifyPropertyChanging("PunteggioPuntualita");
                    mPunteggioPuntualita = value;
                    RaiseNotifyPropertyChanged("PunteggioPuntualita");
                }
            }
        }
        [DataMember]
        [Column(Name = "PunteggioPrezzo")]
        public decimal PunteggioPrezzo
        {
            get { return mPunteggioPrezzo; }
            set
            {
                if (mPunteggioPrezzo != value)
                {
                    RaiseNotifyPropertyChanging("PunteggioPrezzo");
                    mPunteggioPrezzo = value;
                    RaiseNotifyPropertyChanged("PunteggioPrezzo");
                }
            }
        }
        [DataMember]
        [Column(Name = "PunteggioQualita")]
        public decimal PunteggioQualita
        {
            get { return mPunteggioQualita; }
            set
            {
                if (mPunteggioQualita != value)
                {
                    RaiseNotifyPropertyChanging("PunteggioQualita");
                    mPunteggioQualita = value;
                    RaiseNotifyPropertyChanged("PunteggioQualita");
                }
            }
        }

        /// <summary>
        /// Each index is a separate column next to its matching score, Puntualita, Prezzo and
        /// Qualita, and is not derived from it here.
        /// </summary>
        [DataMember]
        [Column(Name = "IndicePuntualita")]
        public decimal IndicePuntualita
        {
            get { return mIndicePuntualita; }
            set
            {
                if (mIndicePuntualita != value)
                {
                    RaiseNotifyPropertyChanging("IndicePuntualita");
                    mIndicePuntualita = value;
                    RaiseNotifyPropertyChanged("IndicePuntualita");
                }
            }
        }
        [DataMember]
        [Column(Name = "IndicePrezzo")]
        public decimal IndicePrezzo
        {
            get { return mIndicePrezzo; }
            set
            {
                if (mIndicePrezzo != value)
                {
                    RaiseNotifyPropertyChanging("IndicePrezzo");
                    mIndicePrezzo = value;
                    RaiseNotifyPropertyChanged("IndicePrezzo");
                }
            }
        }
        [DataMember]
        [Column(Name = "IndiceQualita")]
        public decimal IndiceQualita
        {
            get { return mIndiceQualita; }
            set
            {
                if (mIndiceQualita != value)
                {
                    RaiseNotifyPropertyChanging("IndiceQualita");
                    mIndiceQualita = value;
                    RaiseNotifyPropertyChanged("IndiceQualita");
                }
            }
        }

        /// <summary>
        /// This property binds to the TotaleIndici column, whatever the property is named. Nothing
        /// in this class computes it from the indices.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleIndici")]
        public decimal PunteggioTotale
        {
            get { return mPunteggioTotale; }
            set
            {
                if (mPunteggioTotale != value)
                {
                    // Notifications carry the property name PunteggioTotale, not the column name,
                    // so listeners must match on the property name.
                    RaiseNotifyPropertyChanging("PunteggioTotale");
                    mPunteggioTotale = value;
                    RaiseNotifyPropertyChanged("PunteggioTotale");
                }
            }
        }
    }
}
