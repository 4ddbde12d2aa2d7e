/*
 * Describes one solicitation type as a card entity: its numeric code and description, both marked
 * required, subject and body texts, a blocking flag with a block number, and a message text item.
 * Properties are data members that raise notifications around each effective assignment, and all
 * of them except MessaggioTipoBlocco map to same-named columns. SetTipoBlocco copies the blocking
 * flag from a TipoBlocco into this entity.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Solleciti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TipologieSollecitiEntity : AbstractCardEntity
	{
		private short mTipoSollecito;
		
		private string mDescrizione;
		
		private string mTestoOggetto;
		
		private string mTestoSollecito;
		
		private bool mBloccante;
		
		private short mNumeroBlocco;

		/// <summary>
		/// Backing field of MessaggioTipoBlocco; that property has no Column attribute, so it
		/// travels in the data contract without a column mapping.
		/// </summary>
		private TextItem mMessaggioTipoBloccoTipoBlocco;

		[DataMember]
		[Required(Title = "Tipo Sollecito")]
		[Column(Name = "TipoSollecito")]
		public short TipoSollecito
		{
			get { return mTipoSollecito; }
			set
			{
				if (mTipoSollecito != value)
				{
					RaiseNotifyPropertyChanging("TipoSollecito");
					mTipoSollecito = value;
					RaiseNotifyPropertyChanged("TipoSollecito");
				}
			}
		}

		[DataMember]
		[Required(Title = "Descrizione")]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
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

		[DataMember]
		[Column(Name = "TestoOggetto")]
		public string TestoOggetto
		{
			get { return mTestoOggetto; }
			set
			{
				if (mTestoOggetto != value)
				{
					RaiseNotifyPropertyChanging("TestoOggetto");
					mTestoOggetto = value;
					RaiseNotifyPropertyChanged("TestoOggetto");
				}
			}
		}

		[DataMember]
		[Column(Name = "TestoSollecito")]
		public string TestoSollecito
		{
			get { return mTestoSollecito; }
			set
			{
				if (mTestoSollecito != value)
				{
					RaiseNotifyPropertyChanging("TestoSollecito");
					mTestoSollecito = value;
					RaiseNotifyPropertyChanged("TestoSollecito");
				}
			}
		}


		[DataMember]
		public TextItem MessaggioTipoBlocco
		{
			get { return mMessaggioTipoBloccoTipoBlocco; }
			set
			{
				if (mMessaggioTipoBloccoTipoBlocco != value)
				{
					RaiseNotifyPropertyChanging("MessaggioTipoBlocco");
					mMessaggioTipoBloccoTipoBlocco = value;
					RaiseNotifyPropertyChanged("MessaggioTipoBlocco");
				}
			}
		}

		[DataMember]
		[Column(Name = "NumeroBlocco")]
		public short NumeroBlocco
		{
			get { return mNumeroBlocco; }
			set
			{
				if (mNumeroBlocco != value)
				{
					RaiseNotifyPropertyChanging("NumeroBlocco");
					mNumeroBlocco = value;
					RaiseNotifyPropertyChanged("NumeroBlocco");
				}
			}
		}

		[DataMember]
		[Column(Name = "Bloccante")]
		public bool Bloccante
		{
			get { return mBloccante; }
			set
			{
				if (mBloccante != value)
				{
					RaiseNotifyPropertyChanging("Bloccante");
					mBloccante = value;
					RaiseNotifyPropertyChanged("Bloccante");
				}
			}
		}
		#region Override Methods
		/// <summary>
		/// Consente di apportare ulteriori validazioni su questa entità.
		/// </summary>
		/// <param name="messageList"> messaggi di errore risultanti dalle validazioni.</param>
		protected override void OnIsValid(MessageList messageList)
		{
			// Adds no messages of its own, so messageList is left as received and the Required
			// attributes are the only checks declared here.
			return;
		}
		#endregion

		public void SetTipoBlocco(TipoBlocco tipoBlocco)
		{
			// Only Bloccante is copied, so NumeroBlocco and MessaggioTipoBlocco keep their values.
			// A null tipoBlocco throws NullReferenceException before anything changes. Going
			// through the property raises notifications only if the flag actually flips.
			this.Bloccante = tipoBlocco.Bloccante;
		}

	}
}
