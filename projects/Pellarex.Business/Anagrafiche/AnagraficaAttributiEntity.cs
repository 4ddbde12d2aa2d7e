/*
 * Defines a data-contract entity for an attribute category and its rows of attribute values, with
 * properties mapped to columns by the Column attribute. Each mapped property keeps a private
 * backing field and raises a changing notification before a real change and a changed notification
 * after it. Validation reads TipoDato and the RigheAttributi rows, so the row list must be
 * populated before the entity is checked.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Attribute category with a data type and a list of attribute values.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AnagraficaAttributiEntity : AbstractCardEntity
	{
		/// <summary>
		/// Both checks always run, so a single save can report a missing type and duplicate values
		/// together. Nullo counts as no type chosen.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if(TipoDato == TipoDatoAttributo.Nessuno)
			{
				messageList.Add(new MessageItem("Impostare il tipo di dato"));
			}

			// nameof keeps the checked property name in step with any rename of
			// RigaAttributi.Attributo.
			RigheAttributi.CheckDuplicatedValueRule(nameof(RigaAttributi.Attributo), new MessageItem("Valori duplicati non sono ammessi"), messageList);
		}


		private string mCategoriaAttributo;
		[DataMember]
		[Column(Name = "CodCategoriaAttributo")]
		[Required]
		public string CategoriaAttributo
		{
			get { return this.mCategoriaAttributo; }
			set
			{
				// Assigning the value already held raises no notifications. String comparison here
				// is by content, so an equal but distinct string counts as no change.
				if (this.mCategoriaAttributo != value)
				{
					this.RaiseNotifyPropertyChanging("CategoriaAttributo");
					this.mCategoriaAttributo = value;
					this.RaiseNotifyPropertyChanged("CategoriaAttributo");
				}
			}
		}

		private string mDescrizione;
		[DataMember]
		[Column(Name = "Descrizione")]
		[StringLen(50)]
		[Required]
		public string Descrizione
		{
			get { return this.mDescrizione; }
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// OnIsValid rejects Nessuno, so this must hold another value for the entity to pass
		/// validation.
		/// </summary>
		private TipoDatoAttributo mTipoDato;
		[DataMember]
		[Column(Name = "TipoDato")]
		[Required]
		public TipoDatoAttributo TipoDato
		{
			get { return this.mTipoDato; }
			set
			{
				if (this.mTipoDato != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDato");
					this.mTipoDato = value;
					this.RaiseNotifyPropertyChanged("TipoDato");
				}
			}
		}

		/// <summary>
		/// Unlike the other scalar properties of the category, ViewName carries no Required
		/// attribute.
		/// </summary>
		private string mViewName;
		[DataMember]
		[Column(Name = "ViewName")]
		public string ViewName
		{
			get { return this.mViewName; }
			set
			{
				if (this.mViewName != value)
				{
					this.RaiseNotifyPropertyChanging("ViewName");
					this.mViewName = value;
					this.RaiseNotifyPropertyChanged("ViewName");
				}
			}
		}


		/// <summary>
		/// OnIsValid calls into this list, so it must be set before validation; this class never
		/// assigns it.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<RigaAttributi> RigheAttributi { get; set; }

		/// <summary>
		/// Has no Column attribute, unlike the mapped properties.
		/// </summary>
		[DataMember]
		public bool AttributoUtilizzato { get; set; }

	}

	/// <summary>
	/// One value row of a category. The owner's OnIsValid compares Attributo across all of its rows
	/// and flags repeated codes.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaAttributi : AbstractUpdatableEntity
	{
		/// <summary>
		/// Mapped to the same column name as the category's CategoriaAttributo. Nothing in this
		/// file copies the category's code into the row.
		/// </summary>
		private string mCategoriaAttributo;
		[DataMember]
		[Column(Name = "CodCategoriaAttributo")]
		public string CategoriaAttributo
		{
			get { return this.mCategoriaAttributo; }
			set
			{
				if (this.mCategoriaAttributo != value)
				{
					this.RaiseNotifyPropertyChanging("CategoriaAttributo");
					this.mCategoriaAttributo = value;
					this.RaiseNotifyPropertyChanged("CategoriaAttributo");
				}
			}
		}

		/// <summary>
		/// IdRiga and NrRiga are plain integers that nothing here assigns. They stay 0 until set by
		/// a caller or by deserialization.
		/// </summary>
		private int mIdRiga;
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return this.mIdRiga; }
			set
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		private int mNrRiga;
		[DataMember]
		[Column(Name = "NrRiga")]
		public int NrRiga
		{
			get { return this.mNrRiga; }
			set
			{
				if (this.mNrRiga != value)
				{
					this.RaiseNotifyPropertyChanging("NrRiga");
					this.mNrRiga = value;
					this.RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}

		/// <summary>
		/// This is the property named by nameof in the owner's duplicate check, and it is mapped to
		/// column CodAttributo.
		/// </summary>
		private string mAttributo;
		[DataMember]
		[Column(Name = "CodAttributo")]
		public string Attributo
		{
			get { return this.mAttributo; }
			set
			{
				if (this.mAttributo != value)
				{
					this.RaiseNotifyPropertyChanging("Attributo");
					this.mAttributo = value;
					this.RaiseNotifyPropertyChanged("Attributo");
				}
			}
		}

		/// <summary>
		/// Unlike the category's Descrizione, this one carries no Required or StringLen(50)
		/// attribute.
		/// </summary>
		private string mDescrizione;
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return this.mDescrizione; }
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
	}
}
