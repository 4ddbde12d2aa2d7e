/*
 * Builds the parameter entity for the attivo schedule analysis. The constructor presets the
 * counterpart type and print mode through their setters, and the override fixes the report kind.
 * TipoEffetti adds one flag that raises change notifications only when its value actually differs.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
	/// <summary>
	/// Entità che implementa l'analisi dello scadenziario attivo WIN
	/// </summary>
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class AnalisiScadenziarioAttivoEntity : AnalisiScadenziariEntity
	{
		public AnalisiScadenziarioAttivoEntity()
		{
			TipoClienteFornitore = 1; // Clienti
			TipoStampaAnalisi = 0;    // Come Standard
		}

		public override TipoStampaScadenziari TipoStampaScadenziari => TipoStampaScadenziari.AnalisiScadenziarioAttivo;

		private Boolean mTipoEffetti;
		[DataMember]
		public Boolean TipoEffetti
		{
			get { return mTipoEffetti; }
			set
			{
				if (mTipoEffetti != value)
				{
					RaiseNotifyPropertyChanging(nameof(TipoEffetti));
					mTipoEffetti = value;
					RaiseNotifyPropertyChanged(nameof(TipoEffetti));
				}
			}
		}
	}
}
