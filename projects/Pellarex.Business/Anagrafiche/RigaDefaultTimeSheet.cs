/*
 * Updatable entity for one default time-sheet row of an operaio code, mapping nine columns to
 * change-notifying properties. Five properties read columns whose names differ from the property
 * names. The change events carry the property name, not the column name.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// DataContractAttribute has no Namespace here, unlike the modal entities in this folder, so
    /// the default contract namespace derived from the CLR namespace applies.
    /// </summary>
    [DataContractAttribute]
    public class RigaDefaultTimeSheet : AbstractUpdatableEntity
    {
        /// <summary>
        /// One field backs each property, and none is initialised, so the strings start null and
        /// the two ints start at 0.
        /// </summary>
        private string mCodOperaio;
        private int mIdRiga;
        private int mNrRiga;
        private string mCommessa;
        private string mSottoCommessa;
        private string mCentroDiCosto;
        private string mSottoCentroDiCosto;
        private string mLavorazioneInterna;
        private string mDescrizioneLavorazione;

        /// <summary>
        /// CodOperaio is the same key name that GetPersonale sends as a parameter; here it is read
        /// from the column of that name.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodOperaio")]
        public string CodOperaio
        {
            get
            {
                return this.mCodOperaio;
            }
            set
            {
                // String != compares content, so assigning "A01" when "A01" is already stored
                // raises neither event, while going from null to an empty string raises both.
                if ((this.mCodOperaio != value))
                {
                    this.RaiseNotifyPropertyChanging("CodOperaio");
                    this.mCodOperaio = value;
                    this.RaiseNotifyPropertyChanged("CodOperaio");
                }
            }
        }

        /// <summary>
        /// IdRiga and NrRiga are separate int columns. The setters neither relate them nor check
        /// ranges, so zero and negative values are stored as given.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if ((this.mIdRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return this.mNrRiga;
            }
            set
            {
                if ((this.mNrRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// The value is mapped from column CodCommessa, while the property and its events use the
        /// name Commessa. Renaming the property changes the event name but not the column mapping.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return this.mCommessa;
            }
            set
            {
                if ((this.mCommessa != value))
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get
            {
                return this.mSottoCommessa;
            }
            set
            {
                if ((this.mSottoCommessa != value))
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// CentroDiCosto reads column CodCdc and SottoCentroDiCosto reads column CodSottoCdc, so
        /// lookups by column name must use the short forms.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodCdc")]
        public string CentroDiCosto
        {
            get
            {
                return this.mCentroDiCosto;
            }
            set
            {
                if ((this.mCentroDiCosto != value))
                {
                    this.RaiseNotifyPropertyChanging("CentroDiCosto");
                    this.mCentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodSottoCdc")]
        public string SottoCentroDiCosto
        {
            get
            {
                return this.mSottoCentroDiCosto;
            }
            set
            {
                if ((this.mSottoCentroDiCosto != value))
                {
                    this.RaiseNotifyPropertyChanging("SottoCentroDiCosto");
                    this.mSottoCentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged("SottoCentroDiCosto");
                }
            }
        }

        /// <summary>
        /// LavorazioneInterna is read from column CodArt. DescrizioneLavorazione comes from its own
        /// column and is not derived from this code by the entity.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodArt")]
        public string LavorazioneInterna
        {
            get
            {
                return this.mLavorazioneInterna;
            }
            set
            {
                if ((this.mLavorazioneInterna != value))
                {
                    this.RaiseNotifyPropertyChanging("LavorazioneInterna");
                    this.mLavorazioneInterna = value;
                    this.RaiseNotifyPropertyChanged("LavorazioneInterna");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "DescrizioneLavorazione")]
        public string DescrizioneLavorazione
        {
            get
            {
                return this.mDescrizioneLavorazione;
            }
            set
            {
                if ((this.mDescrizioneLavorazione != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneLavorazione");
                    this.mDescrizioneLavorazione = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneLavorazione");
                }
            }
        }
    }    
}
