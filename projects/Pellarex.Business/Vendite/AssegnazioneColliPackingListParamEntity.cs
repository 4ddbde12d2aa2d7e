/*
 * A serializable parameter set with no logic of its own for assigning packages to a packing list.
 * Each value is a DataMember auto-property, so it arrives exactly as the caller set it and nothing
 * is checked here.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AssegnazioneColliPackingListParamEntity : GenericParamEntity
	{
		public AssegnazioneColliPackingListParamEntity()
		{
		}

		#region Properties
		[DataMember] public bool UtilizzaBarCodePerColli { get; set; }
		[DataMember] public string NumeroPackingList { get; set; }
		[DataMember] public int NumeroColliPackingList { get; set; }
		[DataMember] public bool AbilitaGestioneDateValidita { get; set; }
		/// <summary>
		/// Left unset, this is DateTime.MinValue rather than the current date.
		/// </summary>
		[DataMember] public DateTime DataRegistrazione { get; set; }
		[DataMember] public int IdDocumentoPackingList { get; set; }
		[DataMember] public bool ControlloRiempimentoColloSuNumeroConfezioni { get; set; }
		[DataMember] public TipoAnagrafica TipoAnagrafica { get; set; }
		/// <summary>
		/// The empty constructor leaves this list null, so a caller that never assigns it passes no
		/// rows at all rather than an empty list.
		/// </summary>
		[DataMember] public List<RigaDettaglioMovimentazionePackingListAssegnazione> RigheDettagliPackingList { get; set; }
		#endregion
	}
}
