/*
 * Updatable entity for one hourly-regime row of an operaio, linked to an inquadramento by id and
 * row id. It carries an hourly cost and revenue plus a regime code and description. Properties
 * raise changing and changed notifications only when the new value differs.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContractAttribute]
    public class RigaOperaiRegimeOrario : AbstractUpdatableEntity
    {
        /// <summary>
        /// There are eight backing fields. The decimals start at 0m and the strings at null, so an
        /// unfilled row reports zero cost and zero revenue.
        /// </summary>
        private string mCodOperaio;
        private int mIdRiga;
        private int mIdInquadramento;
        private int mIdRIgaInquadramento;
        private decimal mCostoOrario;
        private decimal mRicavoOrario;
        private string mRegimeOrario;
        private string mDescrizioneRegimeOrario;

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
                if ((this.mCodOperaio != value))
                {
                    this.RaiseNotifyPropertyChanging("CodOperaio");
                    this.mCodOperaio = value;
                    this.RaiseNotifyPropertyChanged("CodOperaio");
                }
            }
        }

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

        /// <summary>
        /// IdInquadramento and IdRigaInquadramento share names with the IdInquadramento and IdRiga
        /// columns of RigaInquadramento. This class does not check that such a row exists.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdInquadramento")]
        public int IdInquadramento
        {
            get
            {
                return this.mIdInquadramento;
            }
            set
            {
                if ((this.mIdInquadramento != value))
                {
                    this.RaiseNotifyPropertyChanging("IdInquadramento");
                    this.mIdInquadramento = value;
                    this.RaiseNotifyPropertyChanged("IdInquadramento");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdRIgaInquadramento")]
        public int IdRigaInquadramento
        {
            get
            {
                return this.mIdRIgaInquadramento;
            }
            set
            {
                if ((this.mIdRIgaInquadramento != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRIgaInquadramento");
                    this.mIdRIgaInquadramento = value;
                    this.RaiseNotifyPropertyChanged("IdRIgaInquadramento");
                }
            }
        }

        /// <summary>
        /// Decimal inequality compares numeric value, not scale. Setting 12.50m when 12.5m is
        /// stored raises no events, and the stored value keeps its scale of 12.5. There is no sign
        /// or range check.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CostoOrario")]
        public decimal CostoOrario
        {
            get
            {
                return this.mCostoOrario;
            }
            set
            {
                if ((this.mCostoOrario != value))
                {
                    this.RaiseNotifyPropertyChanging("CostoOrario");
                    this.mCostoOrario = value;
                    this.RaiseNotifyPropertyChanged("CostoOrario");
                }
            }
        }

        /// <summary>
        /// RicavoOrario is independent of CostoOrario; the entity computes no margin or other
        /// relation between them.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "RicavoOrario")]
        public decimal RicavoOrario
        {
            get
            {
                return this.mRicavoOrario;
            }
            set
            {
                if ((this.mRicavoOrario != value))
                {
                    this.RaiseNotifyPropertyChanging("RicavoOrario");
                    this.mRicavoOrario = value;
                    this.RaiseNotifyPropertyChanged("RicavoOrario");
                }
            }
        }

        /// <summary>
        /// RegimeOrario reads column CodRegimeOrario, while its events use the property name
        /// RegimeOrario.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodRegimeOrario")]
        public string RegimeOrario
        {
            get
            {
                return this.mRegimeOrario;
            }
            set
            {
                if ((this.mRegimeOrario != value))
                {
                    this.RaiseNotifyPropertyChanging("RegimeOrario");
                    this.mRegimeOrario = value;
                    this.RaiseNotifyPropertyChanged("RegimeOrario");
                }
            }
        }

        /// <summary>
        /// As in RigaInquadramento, the description comes from a column named Descrizione; in code,
        /// the property name tells the two apart.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "Descrizione")]
        public string DescrizioneRegimeOrario
        {
            get
            {
                return this.mDescrizioneRegimeOrario;
            }
            set
            {
                if ((this.mDescrizioneRegimeOrario != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneRegimeOrario");
                    this.mDescrizioneRegimeOrario = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneRegimeOrario");
                }
            }
        }
    }    
}
