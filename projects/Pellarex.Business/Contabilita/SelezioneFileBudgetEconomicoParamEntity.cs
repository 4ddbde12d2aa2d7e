/*
 * Serializable parameter entity that passes an operation type, a budget id, a description and an
 * exercise code together to a file-selection step.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class SelezioneFileBudgetEconomicoParamEntity : GenericParamEntity
	{
		public SelezioneFileBudgetEconomicoParamEntity()
		{
		}

		/// <summary>
		/// The esercizio argument is stored in CodEsercizio. The parameterless constructor leaves
		/// all four members at their defaults: zero, or null for Descrizione.
		/// </summary>
		public SelezioneFileBudgetEconomicoParamEntity(TipoOperazioneBudgetCdc tipoOperazione, int idBudget, string descrizione, short esercizio)
		{
			TipoOperazione = tipoOperazione;
			IdBudget = idBudget;
			Descrizione = descrizione;
			CodEsercizio = esercizio;
		}
		[DataMember]
		public TipoOperazioneBudgetCdc TipoOperazione { get; set; }

		[DataMember]
		public int IdBudget { get; set; }

		[DataMember]
		public string Descrizione { get; set; }

		[DataMember]
		public short CodEsercizio { get; set; }
	}
}
