/*
 * Represents one row of a movement-detail listing. It holds document keys and dates, a company
 * name, a deposit, the moved quantity, and the lot, serial, coordinate, variant, attribute and
 * commessa identifiers of the movement. Each mapped property is backed by a private field and
 * carries both DataMember and a Column name. Every such setter does nothing when the value is
 * unchanged; otherwise it raises the base class's changing notification, assigns the field, then
 * raises the changed notification under the property's own name. RelationInfo is the only member
 * outside this pattern.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class RigaMovimentiDettagli : AbstractUpdatableEntity
	{
        #region Campi
        /// <summary>
        /// The backing fields are written only through the property setters, which keeps the change
        /// notifications in step with the stored values. Before any set, ints and the short are 0,
        /// decimals are 0, DateTimes are DateTime.MinValue and strings are null.
        /// </summary>
        private System.Int16 mTRD;
        private System.Int32 mIdDoc;
        private System.Int32 mIdRiga;
        private System.DateTime mDataProgressivo;
        private System.DateTime mDataPresConsegna;
        private System.DateTime mDataRegistrazione;
        private System.String mNumeroDocumento;
        private System.DateTime mDataDocumento;
        private System.String mRagioneSociale;
        private System.String mDeposito;
        private System.Decimal mQtaMovimento;
        private System.Int32 mIdMatricola;
        private System.Int32 mIdLotto;
        private System.Int32 mIdCoordinataX;
        private System.Int32 mIdCoordinataY;
        private System.Int32 mIdCoordinataZ;
        private System.Int32 mIdCoordinataW;
        private System.Int32 mIdVariante1;
        private System.Int32 mIdVariante2;
        private System.Int32 mIdVariante3;
        private System.Int32 mIdVariante4;
        private System.Int32 mIdVariante5;
        private System.String mAttributo;
        private System.String mCommessa;
        private System.String mSottoCommessa;
        #endregion
        #region Proprieta'
        /// <summary>
        /// The Column attribute gives the column name and the DataMember attribute marks the
        /// property for data-contract serialization. Both are needed for a property to be mapped
        /// and also serialized.
        /// </summary>
        [DataMember]
        [Column(Name = @"TRD")]
		public System.Int16 TRD
		{
			get 
			{
				return this.mTRD;
			}
			set 
			{
				// The equality guard means assigning the current value raises no notifications.
				// Setting TRD to 5 twice fires the changing/changed pair only once.
				if (this.mTRD != value) 
				{
					// Changing is raised before the assignment and changed after it. A listener on
					// the first event therefore still reads the old value, and a listener on the
					// second reads the new one.
					RaiseNotifyPropertyChanging("TRD");
					this.mTRD = value;
					RaiseNotifyPropertyChanged("TRD");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdDoc")]
		public System.Int32 IdDoc
		{
			get 
			{
				return this.mIdDoc;
			}
			set 
			{
				if (this.mIdDoc != value) 
				{
					RaiseNotifyPropertyChanging("IdDoc");
					this.mIdDoc = value;
					RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdRiga")]
		public System.Int32 IdRiga
		{
			get 
			{
				return this.mIdRiga;
			}
			set 
			{
				if (this.mIdRiga != value) 
				{
					RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
        [DataMember]
        [Column(Name = @"DataProgressivo")]
		public System.DateTime DataProgressivo
		{
			get 
			{
				return this.mDataProgressivo;
			}
			set 
			{
				// DateTime equality compares ticks only and ignores Kind. Assigning a Utc value
				// with the same ticks as a stored Local value is treated as no change, and the
				// stored Kind stays as it was.
				if (this.mDataProgressivo != value) 
				{
					RaiseNotifyPropertyChanging("DataProgressivo");
					this.mDataProgressivo = value;
					RaiseNotifyPropertyChanged("DataProgressivo");
				}
			}
		}
        [DataMember]
        [Column(Name = @"DataPresConsegna")]
		public System.DateTime DataPresConsegna
		{
			get 
			{
				return this.mDataPresConsegna;
			}
			set 
			{
				if (this.mDataPresConsegna != value) 
				{
					RaiseNotifyPropertyChanging("DataPresConsegna");
					this.mDataPresConsegna = value;
					RaiseNotifyPropertyChanged("DataPresConsegna");
				}
			}
		}
        [DataMember]
        [Column(Name = @"DataRegistrazione")]
		public System.DateTime DataRegistrazione
		{
			get 
			{
				return this.mDataRegistrazione;
			}
			set 
			{
				if (this.mDataRegistrazione != value) 
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					this.mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}
        [DataMember]
        [Column(Name = @"NumeroDocumento")]
		public System.String NumeroDocumento
		{
			get 
			{
				return this.mNumeroDocumento;
			}
			set 
			{
				// For strings, != compares text, not references. Assigning an equal string built
				// elsewhere is a no-op, while null versus an empty string counts as a change.
				if (this.mNumeroDocumento != value) 
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					this.mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}
        [DataMember]
        [Column(Name = @"DataDocumento")]
		public System.DateTime DataDocumento
		{
			get 
			{
				return this.mDataDocumento;
			}
			set 
			{
				if (this.mDataDocumento != value) 
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					this.mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}
        [DataMember]
        [Column(Name = @"RagioneSociale")]
		public System.String RagioneSociale
		{
			get 
			{
				return this.mRagioneSociale;
			}
			set 
			{
				if (this.mRagioneSociale != value) 
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
        [DataMember]
        [Column(Name = @"Deposito")]
		public System.String Deposito
		{
			get 
			{
				return this.mDeposito;
			}
			set 
			{
				if (this.mDeposito != value) 
				{
					RaiseNotifyPropertyChanging("Deposito");
					this.mDeposito = value;
					RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}
        [DataMember]
        [Column(Name = @"QtaMovimento")]
		public System.Decimal QtaMovimento
		{
			get 
			{
				return this.mQtaMovimento;
			}
			set 
			{
				// Decimal equality ignores scale, so 1.0m == 1.00m. Setting 1.00m over a stored
				// 1.0m raises nothing and keeps the old scale of 1.0m.
				if (this.mQtaMovimento != value) 
				{
					RaiseNotifyPropertyChanging("QtaMovimento");
					this.mQtaMovimento = value;
					RaiseNotifyPropertyChanged("QtaMovimento");
				}
			}
		}
        /// <summary>
        /// IdMatricola and IdLotto are separate ints with no rule here tying them together. Both
        /// can be non-zero, or both can be 0.
        /// </summary>
        [DataMember]
        [Column(Name = @"IdMatricola")]
		public System.Int32 IdMatricola
		{
			get 
			{
				return this.mIdMatricola;
			}
			set 
			{
				if (this.mIdMatricola != value) 
				{
					RaiseNotifyPropertyChanging("IdMatricola");
					this.mIdMatricola = value;
					RaiseNotifyPropertyChanged("IdMatricola");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdLotto")]
		public System.Int32 IdLotto
		{
			get 
			{
				return this.mIdLotto;
			}
			set 
			{
				if (this.mIdLotto != value) 
				{
					RaiseNotifyPropertyChanging("IdLotto");
					this.mIdLotto = value;
					RaiseNotifyPropertyChanged("IdLotto");
				}
			}
		}
        /// <summary>
        /// The four coordinate ids X, Y, Z and W follow the same guarded pattern, each notifying
        /// under its own name.
        /// </summary>
        [DataMember]
        [Column(Name = @"IdCoordinataX")]
		public System.Int32 IdCoordinataX
		{
			get 
			{
				return this.mIdCoordinataX;
			}
			set 
			{
				if (this.mIdCoordinataX != value) 
				{
					RaiseNotifyPropertyChanging("IdCoordinataX");
					this.mIdCoordinataX = value;
					RaiseNotifyPropertyChanged("IdCoordinataX");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdCoordinataY")]
		public System.Int32 IdCoordinataY
		{
			get 
			{
				return this.mIdCoordinataY;
			}
			set 
			{
				if (this.mIdCoordinataY != value) 
				{
					RaiseNotifyPropertyChanging("IdCoordinataY");
					this.mIdCoordinataY = value;
					RaiseNotifyPropertyChanged("IdCoordinataY");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdCoordinataZ")]
		public System.Int32 IdCoordinataZ
		{
			get 
			{
				return this.mIdCoordinataZ;
			}
			set 
			{
				if (this.mIdCoordinataZ != value) 
				{
					RaiseNotifyPropertyChanging("IdCoordinataZ");
					this.mIdCoordinataZ = value;
					RaiseNotifyPropertyChanged("IdCoordinataZ");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdCoordinataW")]
		public System.Int32 IdCoordinataW
		{
			get 
			{
				return this.mIdCoordinataW;
			}
			set 
			{
				if (this.mIdCoordinataW != value) 
				{
					RaiseNotifyPropertyChanging("IdCoordinataW");
					this.mIdCoordinataW = value;
					RaiseNotifyPropertyChanged("IdCoordinataW");
				}
			}
		}
        /// <summary>
        /// The five variant ids are independent slots with no check on which ones are filled. An
        /// unset slot reads 0.
        /// </summary>
        [DataMember]
        [Column(Name = @"IdVariante1")]
		public System.Int32 IdVariante1
		{
			get 
			{
				return this.mIdVariante1;
			}
			set 
			{
				if (this.mIdVariante1 != value) 
				{
					RaiseNotifyPropertyChanging("IdVariante1");
					this.mIdVariante1 = value;
					RaiseNotifyPropertyChanged("IdVariante1");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdVariante2")]
		public System.Int32 IdVariante2
		{
			get 
			{
				return this.mIdVariante2;
			}
			set 
			{
				if (this.mIdVariante2 != value) 
				{
					RaiseNotifyPropertyChanging("IdVariante2");
					this.mIdVariante2 = value;
					RaiseNotifyPropertyChanged("IdVariante2");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdVariante3")]
		public System.Int32 IdVariante3
		{
			get 
			{
				return this.mIdVariante3;
			}
			set 
			{
				if (this.mIdVariante3 != value) 
				{
					RaiseNotifyPropertyChanging("IdVariante3");
					this.mIdVariante3 = value;
					RaiseNotifyPropertyChanged("IdVariante3");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdVariante4")]
		public System.Int32 IdVariante4
		{
			get 
			{
				return this.mIdVariante4;
			}
			set 
			{
				if (this.mIdVariante4 != value) 
				{
					RaiseNotifyPropertyChanging("IdVariante4");
					this.mIdVariante4 = value;
					RaiseNotifyPropertyChanged("IdVariante4");
				}
			}
		}
        [DataMember]
        [Column(Name = @"IdVariante5")]
		public System.Int32 IdVariante5
		{
			get 
			{
				return this.mIdVariante5;
			}
			set 
			{
				if (this.mIdVariante5 != value) 
				{
					RaiseNotifyPropertyChanging("IdVariante5");
					this.mIdVariante5 = value;
					RaiseNotifyPropertyChanged("IdVariante5");
				}
			}
		}
        /// <summary>
        /// Attributo maps to a column of the same name, unlike Commessa and SottoCommessa below.
        /// </summary>
        [DataMember]
        [Column(Name = @"Attributo")]
		public System.String Attributo
		{
			get 
			{
				return this.mAttributo;
			}
			set 
			{
				if (this.mAttributo != value) 
				{
					RaiseNotifyPropertyChanging("Attributo");
					this.mAttributo = value;
					RaiseNotifyPropertyChanged("Attributo");
				}
			}
		}
        /// <summary>
        /// The column is CodCommessa, but notifications use the property name Commessa. Listeners
        /// must subscribe by property name, not by column name.
        /// </summary>
        [DataMember]
        [Column(Name = @"CodCommessa")]
		public System.String Commessa
		{
			get 
			{
				return this.mCommessa;
			}
			set 
			{
				if (this.mCommessa != value) 
				{
					RaiseNotifyPropertyChanging("Commessa");
					this.mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}
        /// <summary>
        /// Same split as Commessa: the column is CodSottoCommessa and the notifications say
        /// SottoCommessa.
        /// </summary>
        [DataMember]
        [Column(Name = @"CodSottoCommessa")]
		public System.String SottoCommessa
		{
			get 
			{
				return this.mSottoCommessa;
			}
			set 
			{
				if (this.mSottoCommessa != value) 
				{
					RaiseNotifyPropertyChanging("SottoCommessa");
					this.mSottoCommessa = value;
					RaiseNotifyPropertyChanged("SottoCommessa");
				}
			}
		}
		/// <summary>
		/// RelationInfo has no Column attribute and no notification logic. It is serialized, but
		/// changing it raises no changing or changed events.
		/// </summary>
		[DataMember]
		public System.String RelationInfo { get; set; }
		#endregion
		#region Costruttori
		/// <summary>
		/// The constructor sets nothing, so a new row starts with all the defaults of its backing
		/// fields.
		/// </summary>
		public RigaMovimentiDettagli()
		{
		}
		#endregion
	}
}
