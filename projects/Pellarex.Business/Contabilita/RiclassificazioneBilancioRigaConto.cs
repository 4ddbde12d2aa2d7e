/*
 * Row shape for balance reclassification data. Each property maps through Column to a source
 * column, often with a different name, and through DataMember to a short serialized name from RB1
 * to RB13. Setters are protected, so only this class or a subclass can assign values.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Security;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	[EDICachable(CardItemNames = new [] { "PianoDeiConti", "RiclassificazioneBilancio" })]
	public class RiclassificazioneBilancioRigaConto : EntityDataInfoBase
	{
		public RiclassificazioneBilancioRigaConto()
		{
		}

		// The short DataMember names fix the serialized element names: renaming a property keeps
		// them, but changing a Name changes what the other side of the exchange must expect.
		[DataMember(Name = "RB1")]
		[Column(Name = "IdBilancio")]
		public short IdBilancio {get; protected set;}

		[DataMember(Name = "RB2")]
		[Column(Name = "IdRigaBilancio")]
		public short IdRigaBilancio {get; protected set;}

		[DataMember(Name = "RB3")]
		[Column(Name = "NrRiga")]
		public short NumeroRiga {get; protected set;}

		// The Conto1 and Conto2 columns map to the current-year and previous-year account
		// properties, with their descriptions in DescrizioneConto1 and DescrizioneConto2.
		[DataMember(Name = "RB4")]
		[Column(Name = "Conto1")]
		public string ContoEsercizioCorrente {get; protected set;}

		[DataMember(Name = "RB5")]
		[Column(Name = "DescrizioneConto1")]
		public string DescrizioneContoEsercizioCorrente {get; protected set;}

		[DataMember(Name = "RB6")]
		[Column(Name = "Conto2")]
		public string ContoEsercizioPrecedente {get; protected set;}

		[DataMember(Name = "RB7")]
		[Column(Name = "DescrizioneConto2")]
		public string DescrizioneContoEsercizioPrecedente {get; protected set;}

		[DataMember(Name = "RB8")]
		[Column(Name = "Segno")]
		public Segno Segno {get; protected set;}

		[DataMember(Name = "RB9")]
		[Column(Name = "TipoValore")]
		public SezioneBilancio TipoValore {get; protected set;}

		[DataMember(Name = "RB10")]
		[Column(Name = "SommaConti")]
		public TipoBilancioRiclassificatoSommaConto SommaConti {get; protected set;}

		[DataMember(Name = "RB11")]
		[Column(Name = "CodiceTree")]		
		public string CodiceTree {get; protected set;}

		[DataMember(Name = "RB12")]
		[Column(Name = "IsSelected")]		
		public TempTableColumnIsSelected IsSelected {get; protected set;}
		
		[DataMember(Name = "RB13")]
		[Column(Name = "RigaNonPiuAttiva")]		
		public bool RigaNonPiuAttiva {get; protected set;}
	}
}
