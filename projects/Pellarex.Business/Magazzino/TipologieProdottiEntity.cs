/*
 * Describes one product type as a card entity: a code and a description, each mapped to a database
 * column and exposed in the data contract. The setters raise changing and changed notifications,
 * but only when the new value differs from the current one.
 */
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	using Pellarex.Common;
	using Pellarex.EstroAF;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TipologieProdottiEntity : AbstractCardEntity
	{
		/// <summary>
		/// Left empty, so this entity adds no rules of its own; Descrizione's Required attribute is
		/// the only constraint declared here.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		#region [ Variabili Locali ]

		private String mTipologiaProdotto;
		private String mDescrizione;

		#endregion

		/// <summary>
		/// The code is stored in the column CodTipologiaProdotto.
		/// </summary>
		[DataMember]
		[Column(Name = "CodTipologiaProdotto")]
		public String TipologiaProdotto
        {
			get { return mTipologiaProdotto; }
			set
            {
				if(mTipologiaProdotto != value)
                {
					this.RaiseNotifyPropertyChanging("TipologiaProdotto");
					mTipologiaProdotto = value;
					this.RaiseNotifyPropertyChanged("TipologiaProdotto");
				}
            }
		}

		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
		public String Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if(mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione" );
				}
			}
		}
	}
}

#pragma warning restore 1591
