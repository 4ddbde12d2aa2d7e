/*
 * A serializable parameter set for maintaining the packages of an existing packing list.
 * IsReadOnly lets the caller open it without editing, and no logic lives here.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ManutenzioneColliPackingListParamEntity : GenericParamEntity
	{
		public ManutenzioneColliPackingListParamEntity()
		{
		}

		#region Properties
		[DataMember] public string NumeroPackingList { get; set; }
		[DataMember] public int NumeroColliPackingList { get; set; }
		[DataMember] public DateTime DataRegistrazione { get; set; }
		[DataMember] public int IdDocumentoPackingList { get; set; }
		[DataMember] public bool IsReadOnly { get; set; }
		[DataMember] public bool ControlloRiempimentoColloSuNumeroConfezioni { get; set; }
		/// <summary>
		/// The empty constructor leaves this list null until the caller supplies the detail rows.
		/// </summary>
		[DataMember] public List<RigaDettaglioMovimentazionePackingListAssegnazione> RigheDettagliPackingList { get; set; }
		#endregion
	}
}
