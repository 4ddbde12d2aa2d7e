/*
 * Holds an asset class made of a code, a required description and a list of subclass rows. Each
 * scalar setter raises change notifications around the assignment. Validation adds one error for
 * every subclass row that has no subclass code.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class ClasseCespitiEntity : AbstractCardEntity 
	{
		private string mClasseCespite;
		private string mDescrizione;

		[DataMember]
		public ObservableSlave1N<SottoClasseCespitiRiga> SottoClasseRighe { get;set;}


		[DataMember]
		[Column(Name = "CodClasseCespite")]
		public string ClasseCespite 
		{ 
			get { return mClasseCespite;} 
			set
			{
				if (mClasseCespite != value)
				{
					// The changing event fires before the field is written and the changed event
					// after it. Neither fires when the new value equals the current one.
					RaiseNotifyPropertyChanging("ClasseCespite");
					mClasseCespite = value;
					RaiseNotifyPropertyChanged("ClasseCespite");
				}
			}
		}
	
		[DataMember]
		[Required(Title = "Descrizione")]
		[Column(Name = "Descrizione")]
		public string Descrizione 
		{ 
			get { return mDescrizione;} 
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// Only the subclass rows are checked here. IsNullOrWhiteSpace treats null, empty and
		/// spaces-only codes alike, and each failure is reported against SottoClasseRighe with that
		/// row's position.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			RowValidations rules = new RowValidations();
			rules.Add(new RowValidation<SottoClasseCespitiRiga>
			{
				Predicate = a => String.IsNullOrWhiteSpace(a.SottoClasseCespite),
				Message = (row, pos) => new MessageItem("Riga: {0} - Inserire un Codice Sottoclasse", -1, "SottoClasseRighe", MessageType.Error, pos)
			});

			this.SottoClasseRighe.CheckValidationRules(rules, messageList);
		}


	}
}
