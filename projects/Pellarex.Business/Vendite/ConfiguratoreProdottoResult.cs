/*
 * Carries one product configuration: its id, description, registration date, article and
 * base-variant codes, customer id, three price amounts and the list of selected variant option
 * values.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract]
	public class ConfiguratoreProdottoResult : ResultEntity
	{
		public ConfiguratoreProdottoResult()
		{
			// Starts the list empty so code can add to it without a null check.
			// DataContractSerializer does not run constructors, so a deserialized instance holds
			// whatever list the data carried.
			RigheValoriVariantiSelezionateList = new List<RigaRiepilogoValoriVarianteOpzione>();
		}

		[DataMember]
		public int IdConfigurazione { get; set; }

		[DataMember]
		public string Descrizione { get; set; }

		[DataMember]
		public DateTime DataRegistrazione { get; set; }

		[DataMember]
		public string Articolo { get; set; }

		[DataMember]
		public string ArticoloBaseVariante { get; set; }

		[DataMember]
		public int IdAnagrafica { get; set; }

		[DataMember]
		public decimal PrezzoVendita { get; set; }

		[DataMember]
		public decimal PrezzoMaggiorazioneTotale { get; set; }

		[DataMember]
		public decimal PrezzoVenditaTotale { get; set; }

		[DataMember]
		public List<RigaRiepilogoValoriVarianteOpzione> RigheValoriVariantiSelezionateList { get; set; }
	}
}
