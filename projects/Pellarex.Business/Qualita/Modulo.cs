/*
 * Data-contract entity for a module, with its header fields and a list of RigaModuloEDI rows. The
 * GetModulo overloads return it by int id or by string code, either one optionally combined with
 * an inspection level. One overload also sends a NoRighe flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class Modulo : EntityDataInfoBase
	{
		public Modulo() : base()
		{ }

		[DataMember]
		[Column(Name = "IdModulo")]
		public int IdModulo { get; set; }

		[DataMember]
		[Column(Name = "CodModulo")]
		public string CodModulo { get; set; }

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; set; }

		[DataMember]
		[Column(Name = "TipoModulo")]
		public TipoModulo TipoModulo { get; set; }

		[DataMember]
		[Column(Name = "IdRevisione")]
		public int IdRevisione { get; set; }

		[DataMember]
		[Column(Name = "Semplificato")]
		public bool Semplificato { get; set; }

		[DataMember]
		[Column(Name = "Procedimento")]
		public string Procedimento { get; set; }

		/// <summary>
		/// This is a non-nullable DateTime, so it holds DateTime.MinValue when left unset.
		/// </summary>
		[DataMember]
		[Column(Name = "FineValidita")]
		public DateTime FineValidita { get; set; }

		[DataMember]
		[Column(Name = "PunteggioMassimo")]
		public int PunteggioMassimo { get; set; }

		[DataMember]
		[Column(Name = "MesiValidita")]
		public int MesiValidita { get; set; }

		[DataMember]
		[Column(Name = "CalcoloPunteggio")]
		public bool CalcoloPunteggio { get; set; }

		/// <summary>
		/// PuntiMinVerde and PuntiMinGiallo are separate int thresholds, and nothing here checks
		/// their order against each other or against PunteggioMassimo.
		/// </summary>
		[DataMember]
		[Column(Name = "PuntiMinVerde")]
		public int PuntiMinVerde { get; set; }

		[DataMember]
		[Column(Name = "PuntiMinGiallo")]
		public int PuntiMinGiallo { get; set; }

		[DataMember]
		[Column(Name = "DecimaliMisure")]
		public int DecimaliMisure { get; set; }

		[DataMember]
		[Column(Name = "NrGialliAmmessi")]
		public int NrGialliAmmessi { get; set; }

		[DataMember]
		[Column(Name = "TestDistruttivo")]
		public bool TestDistruttivo { get; set; }

		/// <summary>
		/// Righe has no Column attribute. The GetModulo overload with noRighe sends that flag next
		/// to the id when the caller asks for it.
		/// </summary>
		[DataMember]
		public List<RigaModuloEDI> Righe { get; set; }
	}
}
