/*
 * Parameter entity that mirrors the fields of the validity-duplication form: list and validity
 * ids, new start and end dates, the quantity and list tables and MaxIdRigaProdotti. All are plain
 * auto-properties with no notifications or validation.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
	public class ListinoDuplicaValiditaParamEntity : GenericParamEntity
	{
		[DataMember]
		public int IdListino { get; set; }

		[DataMember]
		public int IdValidita { get; set; }

		[DataMember]
		public DateTime DataInizioValidita { get; set; }

		[DataMember]
		public DateTime DataFineValidita { get; set; }

		[DataMember]
		public AbstractPagedData TabellaQuantita { get; set; }

		[DataMember]
		public AbstractPagedData1N TabellaListino { get; set; }

		[DataMember]
		public int MaxIdRigaProdotti { get; set; }
	}
}
