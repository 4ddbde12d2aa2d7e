/*
 * Carries the inputs for a modal confirmation before a document's transport costs are computed.
 * These are the carrier id, services, gross weight, goods total, cubage and document date, plus
 * the parameter set for the carrier-costs subtable.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class CalcolaSpeseTrasportoEntity : AbstractModalEntity
	{
		public CalcolaSpeseTrasportoEntity()
		{
			// Label starts out holding the fixed confirmation question, so the dialog has its text
			// before any caller sets anything.
			this.Label = new TextItem("Sei sicuro di voler procedere con il calcolo delle spese di trasporto del documento?", -1);
		}

		[DataMember]
		public string Servizi { get; set; }

		[DataMember]
		public int IdVettore1 { get; set; }

		[DataMember]
		public decimal TotalePesoLordo { get; set; }

		[DataMember]
		public decimal TotaleMerceVB { get; set; }

		[DataMember]
		public decimal TotaleCubaggio { get; set; }

		[DataMember]
		public DateTime DataDocumento { get; set; }

		#region Navigazione

		[DataMember]
		public TextItem Label { get; set; }

		#endregion //Navigazione

		#region Sottotabelle

		[DataMember]
		public DataParameters SpeseVettoriDataParameters { get; set; }

		#endregion //Sottotabelle
	}
}
