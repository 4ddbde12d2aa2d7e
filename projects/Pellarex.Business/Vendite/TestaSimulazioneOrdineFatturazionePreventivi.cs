/*
 * Holds header values for an order simulation as a data-contract object, each property serialized
 * by DataContractSerializer and tagged with a Column name that often differs from the property
 * name. Setters write and notify only on a real change, raising RaiseNotifyPropertyChanging before
 * the assignment and RaiseNotifyPropertyChanged after it. Two string properties carry a StringLen
 * attribute, but the setters themselves accept any length.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class TestaSimulazioneOrdineFatturazionePreventivi : AbstractTempTableItem
	{
		/// <summary>
		/// The empty constructor leaves the ints at 0, DataDocumento at DateTime.MinValue,
		/// PreventivoIvato false and the strings null until they are set.
		/// </summary>
		public TestaSimulazioneOrdineFatturazionePreventivi()
		{
		}

        #region Localized attributes

        /// <summary>
        /// Backing fields for the properties below; only the setters raise change notifications, so
        /// values are meant to be written through the properties.
        /// </summary>
        private int mIdDocRelationInfo;
        private string mRagioneSociale;
        private int mIdAnagrafica;
        private DateTime mDataDocumento;
        private string mDivisa;
        private int mIdDocumento;
        private string mCodCausaleCommessa;
        private string mCommessa;
        private string mCondizionePagamento;
        private bool mPreventivoIvato;
        private string mNote;

        #endregion

        #region Entity attributes
        /// <summary>
        /// IdDocRelationInfo and IdDocumento are separate ints mapped to the columns
        /// IdDocRelationInfo and IdDoc, and setting one does not affect the other.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get
            {
                return this.mIdDocRelationInfo;
            }
            set
            {
                if (this.mIdDocRelationInfo != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    this.mIdDocRelationInfo = value;
                    this.RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }
        /// <summary>
        /// StringLen(80) is declared on RagioneSociale, but the setter itself neither checks nor
        /// truncates, so a 100-character name is stored whole.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public string RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// DataDocumento reads and writes the column DataDocumentoInput, so the serialized member
        /// name and the column name differ.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumentoInput")]
        public DateTime DataDocumento
        {
            get
            {
                return this.mDataDocumento;
            }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        /// <summary>
        /// Divisa carries StringLen(4) and maps to CodDivisa; as with RagioneSociale, the setter
        /// stores whatever string it is given.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        [StringLen(4)]
        public string Divisa
        {
            get
            {
                return this.mDivisa;
            }
            set
            {
                if (this.mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get
            {
                return this.mIdDocumento;
            }
            set
            {
                if (this.mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        /// <summary>
        /// CodCausaleCommessa maps to the column CodCausaleAnaCom, a different name from the
        /// CodCausaleCosto and CodCausaleRicavo columns of the quote header.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleAnaCom")]
        public string CodCausaleCommessa
        {
            get
            {
                return this.mCodCausaleCommessa;
            }
            set
            {
                if (this.mCodCausaleCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleCommessa");
                    this.mCodCausaleCommessa = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleCommessa");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return this.mCommessa;
            }
            set
            {
                if (this.mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            get
            {
                return this.mCondizionePagamento;
            }
            set
            {
                if (this.mCondizionePagamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CondizionePagamento");
                    this.mCondizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }
        [DataMember]
        [Column(Name = "PreventivoIvato")]
        public bool PreventivoIvato
        {
            get
            {
                return this.mPreventivoIvato;
            }
            set
            {
                // Because the comparison is on a bool, only a flip from false to true or back
                // raises notifications; reassigning the same flag is silent.
                if (this.mPreventivoIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("PreventivoIvato");
                    this.mPreventivoIvato = value;
                    this.RaiseNotifyPropertyChanged("PreventivoIvato");
                }
            }
        }
        /// <summary>
        /// Note is an unrestricted string: null, empty or long text is stored without checks, and
        /// only a change in content raises the two events.
        /// </summary>
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get
            {
                return this.mNote;
            }
            set
            {
                if (this.mNote != value)
                {
                    this.RaiseNotifyPropertyChanging("Note");
                    this.mNote = value;
                    this.RaiseNotifyPropertyChanged("Note");
                }
            }
        }
        #endregion
	}

}
