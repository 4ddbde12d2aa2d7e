/*
 * Holds only IdEsito, NomeFileZip and TipoMacroClasse, a subset of the members of
 * RigaEsitoConservazioneSostituitiva. It is a serializable, column-mapped item on
 * AbstractTempTableItem with the same change-checked, notifying setters.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class RigaEsitoConservazioneSostituitivaInvio : AbstractTempTableItem
	{
		private int mIdEsito;
		private string mNomeFileZip;
		private TipoMacroClasse mTipoMacroClasse;

		[DataMember]
		[Column(Name = "IdEsito")]
		public int IdEsito
		{
			get => mIdEsito;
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

		[DataMember]
		[Column(Name = "NomeFileZip")]
		public string NomeFileZip
		{
			get => mNomeFileZip;
			set
			{
				// A null file name and an empty one differ, so switching between them raises both
				// notifications.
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
	}
}
