/*
 * Represents one preservation outcome row for a status-update run as a TempTable item. It holds an
 * outcome id, name, creation date, macro class and preservation state, each mapped to a same-named
 * column. The preservation state uses DMSStatoConservazioneEnum, the same type as the
 * negative-outcome row, so both row kinds carry a state of one type. Setters raise changing,
 * assign and raise changed only on an actual change.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.CompilerServices;
using Pellarex.Enum;

using System.Runtime.Serialization;
using Pellarex.Servizi;


namespace Pellarex.Servizi
{
	/// <summary>
	/// Riga esito conservazione per l'elaborazione dell'aggiornamento dello stato di conservazione
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEsitoConservazioneAggiornamentoStato : AbstractTempTableItem
	{

		/// <summary>
		/// An unset row reads as 0; no uniqueness is enforced in this class.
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


		private string mNome;
		/// <summary>
		/// Nome dell'esito di conservazione
		/// </summary> 
		[DataMember(), Column(Name = "Nome")]
		public string Nome
		{
			get
			{
				return mNome;
			}
			set
			{
				if (mNome != value)
				{
					RaiseNotifyPropertyChanging("Nome");
					mNome = value;
					RaiseNotifyPropertyChanged("Nome");
				}
			}
		}


		/// <summary>
		/// Not nullable: unset, it reads as DateTime.MinValue.
		/// </summary>
		private DateTime mDataCreazione;
		/// <summary>
		/// Data di creazione dell'esito di conservazione
		/// </summary> 
		[DataMember(), Column(Name = "DataCreazione")]
		public DateTime DataCreazione
		{
			get
			{
				return mDataCreazione;
			}
			set
			{
				if (mDataCreazione != value)
				{
					RaiseNotifyPropertyChanging("DataCreazione");
					mDataCreazione = value;
					RaiseNotifyPropertyChanged("DataCreazione");
				}
			}
		}


		/// <summary>
		/// Property and type share the name TipoMacroClasse; unset, the property holds that enum's
		/// zero value.
		/// </summary>
		private TipoMacroClasse mTipoMacroClasse;
		/// <summary>
		/// Macro classe di conservazione
		/// </summary> 
		[DataMember(), Column(Name = "TipoMacroClasse")]
		public TipoMacroClasse TipoMacroClasse
		{
			get
			{
				return mTipoMacroClasse;
			}
			set
			{
				if (mTipoMacroClasse != value)
				{
					RaiseNotifyPropertyChanging("TipoMacroClasse");
					mTipoMacroClasse = value;
					RaiseNotifyPropertyChanged("TipoMacroClasse");
				}
			}
		}


		/// <summary>
		/// Written with its full namespace because that namespace is not imported here; unset, it
		/// holds the enum's zero value.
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
