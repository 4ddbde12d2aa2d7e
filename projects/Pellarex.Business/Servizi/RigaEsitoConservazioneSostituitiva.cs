/*
 * Holds one row keyed by IdEsito, with a zip file name, a TipoMacroClasse, a name, a creation
 * timestamp and a StatoConservazione value, as a serializable, column-mapped item built on
 * AbstractTempTableItem. Each setter stores and notifies only when the value differs. It calls
 * RaiseNotifyPropertyChanging before the write and RaiseNotifyPropertyChanged after it, passing
 * the property name.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{

	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class RigaEsitoConservazioneSostituitiva : AbstractTempTableItem
	{
		private int mIdEsito;
		private string mNomeFileZip;
		private TipoMacroClasse mTipoMacroClasse;
		private string mNome;
		private DateTime mDataCreazione;
		private Pellarex.EstroAF.Core.DMSStatoConservazioneEnum mStatoConservazione;

		[DataMember]
		[Column(Name = "IdEsito")]
		public int IdEsito
		{
			get => mIdEsito;
			set
			{
				// Assigning the current IdEsito again is a no-op; a different value is announced
				// as changing, stored, then announced as changed.
				if (mIdEsito != value)
				{
					RaiseNotifyPropertyChanging("IdEsito");
					mIdEsito = value;
					RaiseNotifyPropertyChanged("IdEsito");
				}
			}
		}

		[DataMember]
		[Column(Name = "NomeFileZip")]
		public string NomeFileZip
		{
			get => mNomeFileZip;
			set
			{
				if (mNomeFileZip != value)
				{
					RaiseNotifyPropertyChanging("NomeFileZip");
					mNomeFileZip = value;
					RaiseNotifyPropertyChanged("NomeFileZip");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoMacroClasse")]
		public TipoMacroClasse TipoMacroClasse
		{
			get => mTipoMacroClasse;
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

		[DataMember]
		[Column(Name = "Nome")]
		public string Nome
		{
			get => mNome;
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

		[DataMember]
		[Column(Name = "DataCreazione")]
		public DateTime DataCreazione
		{
			get => mDataCreazione;
			set
			{
				// As in every DateTime setter here, values equal in ticks but differing in Kind
				// count as unchanged. A creation time switched from local to UTC with the same
				// ticks is therefore kept as it was.
				if (mDataCreazione != value)
				{
					RaiseNotifyPropertyChanging("DataCreazione");
					mDataCreazione = value;
					RaiseNotifyPropertyChanged("DataCreazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "StatoConservazione")]
		public Pellarex.EstroAF.Core.DMSStatoConservazioneEnum StatoConservazione
		{
			get => mStatoConservazione;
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
