/*
 * Carries a feature code and a TempTable1N for an active-card entity, serialized as a data
 * contract. Each property setter raises a changing notification, stores the value and raises a
 * changed notification. It skips all three when the new value equals the current one under the !=
 * operator.
 */
using Pellarex.EstroAF;
using Pellarex.Servizi;
using Pellarex.Enum;
using System.Runtime.CompilerServices;

using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Attivazione delle funzionalità
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AttivazioneFunzionalitaEntity : AbstractActiveCardEntity
	{
		public AttivazioneFunzionalitaEntity()
		{
		}

		/// <summary>
		/// Adds nothing to the message list, so this class contributes no validation rules of its
		/// own.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		private string mCodiceFunzionalita;
		/// <summary>
		/// Codice funzionalità
		/// </summary>
		[DataMember(), Column(Name = "CodFunzionalita")]
		public string CodiceFunzionalita
		{
			get
			{
				return mCodiceFunzionalita;
			}
			set
			{
				if (mCodiceFunzionalita != value)
				{
					RaiseNotifyPropertyChanging("CodiceFunzionalita");
					mCodiceFunzionalita = value;
					RaiseNotifyPropertyChanged("CodiceFunzionalita");
				}
			}
		}

		private TempTable1N mFunzionalita;
		/// <summary>
		/// Aree gestionali di appartenenza
		/// </summary>
		[DataMember()]
		public TempTable1N Funzionalita
		{
			get
			{
				return mFunzionalita;
			}
			set
			{
				if (mFunzionalita != value)
				{
					RaiseNotifyPropertyChanging("Funzionalita");
					mFunzionalita = value;
					RaiseNotifyPropertyChanged("Funzionalita");
				}
			}
		}
	}
}
