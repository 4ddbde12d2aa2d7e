using Pellarex.EstroAF;
using System.Runtime.CompilerServices;
using Pellarex.Enum;

using System.Runtime.Serialization;
using Pellarex.Servizi;


namespace Pellarex.Servizi
{
	/// <summary>
	/// Riga esito conservazione negativo per l'elaborazione dell'aggiornamento dello stato di conservazione
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEsitoNegativoConservazioneAggiornamentoStato : AbstractTempTableItem
	{

		/// <summary>
		/// As in the positive outcome row, notifications fire only on a real change. Changing fires
		/// before the write and Changed after, each named after the property.
		/// </summary>
		private int mIdEsito;
		/// <summary>
		/// Identificativo univoco di esito
		/// </summary> 
		[DataMember(), Column(Name = "IdEsito")]
		public int IdEsito
		{
			get
			{
				return mIdEsito;
			}
			set
			{
				if (mIdEsito != value)
				{
					RaiseNotifyPropertyChanging("IdEsito");
					mIdEsito = value;
					RaiseNotifyPropertyChanged("IdEsito");
				}
			}
		}


		/// <summary>
		/// Held as a short, so error codes must fit between -32768 and 32767.
		/// </summary>
		private short mTipoErrore;
		/// <summary>
		/// Tipo di errore restituito dal metodo CF_GetEsitoNegativoStream
		/// </summary> 
		[DataMember(), Column(Name = "TipoErrore")]
		public short TipoErrore
		{
			get
			{
				return mTipoErrore;
			}
			set
			{
				if (mTipoErrore != value)
				{
					RaiseNotifyPropertyChanging("TipoErrore");
					mTipoErrore = value;
					RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}


		private string mMessaggio;
		/// <summary>
		/// Messaggio di errore restituito dal metodo CF_GetEsitoNegativoStream
		/// </summary> 
		[DataMember(), Column(Name = "Messaggio")]
		public string Messaggio
		{
			get
			{
				return mMessaggio;
			}
			set
			{
				if (mMessaggio != value)
				{
					RaiseNotifyPropertyChanging("Messaggio");
					mMessaggio = value;
					RaiseNotifyPropertyChanged("Messaggio");
				}
			}
		}


		/// <summary>
		/// Nothing here picks a default, so until set this holds the enum value 0.
		/// </summary>
		private Pellarex.EstroAF.Core.DMSStatoConservazioneEnum mStatoConservazione;
		/// <summary>
		/// Stato nel processo di conservazione
		/// </summary> 
		[DataMember(), Column(Name = "StatoConservazione")]
		public Pellarex.EstroAF.Core.DMSStatoConservazioneEnum StatoConservazione
		{
			get
			{
				return mStatoConservazione;
			}
			set
			{
				if (mStatoConservazione != value)
				{
					RaiseNotifyPropertyChanging("StatoConservazione");
					mStatoConservazione = value;
					RaiseNotifyPropertyChanged("StatoConservazione");
				}
			}
		}



	}
}
