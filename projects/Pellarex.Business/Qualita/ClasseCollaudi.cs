/*
 * Two data-contract entities: ClasseCollaudi and its cycle rows. ClasseCollaudi holds its header
 * columns plus a nested Deposito object and a list of RigaCicliCollaudoEDI rows. Each row carries
 * the same IdClasseCollaudo column name as the header. GetClasseCollaudo returns ClasseCollaudi by
 * that integer id.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[EDICachable(CardItemNames = new string[] { "ClasseCollaudi" })]
	public class ClasseCollaudi : EntityDataInfoBase
	{
		public ClasseCollaudi() : base()
		{ }

		#region Properties

		[DataMember]
		[Column(Name = "IdClasseCollaudo")]
		public int IdClasseCollaudo { get; set; }

		[DataMember]
		[Column(Name = "CodClasse")]
		public string CodClasse { get; set; }

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; set; }

		[DataMember]
		[Column(Name = "DepositoAccettazione")]
		public string DepositoAccettazione { get; set; }

		// Unlike the scalar members, this property and RigheCicliCollaudo carry no Column
		// attribute. DepositoAccettazioneEDI is the Deposito object that sits beside the
		// DepositoAccettazione string.
		[DataMember]
		public Deposito DepositoAccettazioneEDI { get; set; }

		[DataMember]
		public List<RigaCicliCollaudoEDI> RigheCicliCollaudo { get; set; }

		#endregion
	}

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaCicliCollaudoEDI : EntityDataInfoBase
	{
		#region Properties

		[DataMember]
		[Column(Name = "IdClasseCollaudo")]
		public int IdClasseCollaudo { get; set; }

		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga { get; set; }

		[DataMember]
		[Column(Name = "NrRiga")]
		public int NrRiga { get; set; }

		[DataMember]
		[Column(Name = "ModuloFornitura")]
		public string ModuloFornitura { get; set; }

		/// <summary>
		/// Each module appears twice, once as a string and once as an int, which are the two kinds
		/// of key the GetModulo overloads accept.
		/// </summary>
		[DataMember]
		[Column(Name = "IdModuloFornitura")]
		public int IdModuloFornitura { get; set; }

		[DataMember]
		[Column(Name = "ModuloCampione")]
		public string ModuloCampione { get; set; }

		[DataMember]
		[Column(Name = "IdModuloCampione")]
		public int IdModuloCampione { get; set; }

		/// <summary>
		/// The Controllo* and Gestito* flags are plain bools, so they are false when not set.
		/// </summary>
		[DataMember]
		[Column(Name = "ControlloIngresso")]
		public bool ControlloIngresso { get; set; }

		[DataMember]
		[Column(Name = "ControlloProduzione")]
		public bool ControlloProduzione { get; set; }

		[DataMember]
		[Column(Name = "GruppoFase")]
		public string GruppoFase { get; set; }

		[DataMember]
		[Column(Name = "ControlloVersamento")]
		public bool ControlloVersamento { get; set; }

		[DataMember]
		[Column(Name = "ControlloReso")]
		public bool ControlloReso { get; set; }

		[DataMember]
		[Column(Name = "GestitoLotti")]
		public bool GestitoLotti { get; set; }

		[DataMember]
		[Column(Name = "GestitoMatricole")]
		public bool GestitoMatricole { get; set; }

		#endregion
	}
}
