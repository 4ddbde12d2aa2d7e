/*
 * Holds a category of test phases as a code and a description; each property is a data-contract
 * member mapped to a same-named column, and its setter raises a changing and a changed
 * notification around the store only when the value differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CategoriaFasiCollaudoEntity : AbstractCardEntity
	{
		/// <summary>
		/// Backs CodCategoriaFasiCollaudo despite the shorter field name, and stays null until the
		/// property is set.
		/// </summary>
		private String mCategoriaFasiCollaudo;
		private String mDescrizione;

		public CategoriaFasiCollaudoEntity()
		{

		}

		[DataMember]
		[Column(Name="CodCategoriaFasiCollaudo")]
		public String CodCategoriaFasiCollaudo
		{
			get { return this.mCategoriaFasiCollaudo; }
			set
			{
				if (this.mCategoriaFasiCollaudo != value)
				{
					this.RaiseNotifyPropertyChanging("CodCategoriaFasiCollaudo");
					this.mCategoriaFasiCollaudo = value;
					this.RaiseNotifyPropertyChanged("CodCategoriaFasiCollaudo");
				}
			}
		}

		[DataMember]
		[Required]
		[Column(Name="Descrizione")]
		public String Descrizione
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

		protected override void OnIsValid(MessageList messageList)
		{

		}
	}
}
