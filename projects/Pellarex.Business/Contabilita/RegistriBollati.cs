/*
 * Serializable set of boolean flags, integer counts, decimal amounts and one string, all plain
 * auto-properties with no change notifications or validation, so any value, including negative
 * counts, is stored as given.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
[DataContract(Namespace = EntityHelper.NAMESPACE)]
public class RegistriBollati : EntityDataInfoBase
{

	[DataMember]
	public bool PeriodoCorrenteDefinitivo { get; set; }
	[DataMember]
	public bool PeriodoPrecedenteDefinitivo { get; set; }

	[DataMember]
	public bool RegistriIvaPeriodoStampati { get; set; }
	[DataMember]
	public bool LibroGiornaleStampatoCorrente { get; set; }
	[DataMember]
	public bool LibroGiornaleStampatoPrecedente { get; set; }
	[DataMember]
	public bool LibroGiornaleStampatoCorrenteSuccessivo { get; set; }
	[DataMember]
	public bool GiornaleMagazzinoStampatoCorrente { get; set; }
	[DataMember]
	public bool GiornaleMagazzinoStampatoPrecedente { get; set; }
	[DataMember]
	public bool GiornaleMagazzinoStampatoCorrenteSuccessivo { get; set; }
	[DataMember]
	public bool AbilitaStampaDefinitiva { get; set; }
	/// <summary>
	/// Row and page counts are plain ints; nothing here ties them to each other or to the flags.
	/// </summary>
	[DataMember]
	public int NumeroRighePeriodoPrecedente { get; set; }
	[DataMember]
	public int NumeroRighePeriodoAttuale { get; set; }
	/// <summary>
	/// Dare and avere amounts are kept as separate decimals; no balance between them is computed or
	/// checked here.
	/// </summary>
	[DataMember]
	public decimal ImportoDareVBPeriodoPrecedente { get; set; }
	[DataMember]
	public decimal ImportoAvereVBPeriodoPrecedente { get; set; }
	[DataMember]
	public bool IntrastatCessioniStampato { get; set; }
	[DataMember]
	public bool IntrastatAcquistiStampato { get; set; }
	[DataMember]
	public int PagineGiornalePeriodoPrec { get; set; }
	[DataMember]
	public int PagineRegIVAPeriodoPrec { get; set; }
	/// <summary>
	/// SezionaleIVA is null until assigned.
	/// </summary>
	[DataMember]
	public string SezionaleIVA { get; set; }

	[DataMember]
	public bool RegIvaAlMargineStampatoCorrente { get; set; }
	[DataMember]
	public bool RegIvaAlMargineStampatoPrecedente { get; set; }
	[DataMember]
	public bool RegIvaAlMargineStampatoCorrenteSuccessivo { get; set; }
	[DataMember]
	public int PagineRiepRegIVAPeriodoPrec { get; set; }

	[DataMember]
	public bool ScrittureContabiliBloccate { get; set; }
}
}
