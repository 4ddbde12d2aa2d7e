/*
 * Holds the company's chart-of-accounts settings as properties layered on ParametriAzienda, each
 * bound to a stored column by [Column] and to the serialized contract by [DataMember]. Several
 * accounts share one shape: a code string followed by GeneraCdc and GeneraCom flags, a
 * SezioneBilancio and a ModelloRiparto string, so a new account of that kind should follow the
 * same grouping. Until the properties are populated, strings are null, flags false, amounts and
 * counts zero, and enums hold their zero value.
 */
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	/// <summary>
	/// The DataContract namespace is part of the wire contract, so changing it breaks exchange with
	/// any peer that expects the current one; EDICachable carries the single card item name
	/// PianoDeiConti.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[EDICachable(CardItemNames = new string[] { "PianoDeiConti" })]
	public class ParametriAziendaConti : ParametriAzienda
	{
		// Forwards the base currency to ParametriAzienda and assigns nothing of its own, so every
		// property here starts at its type default.
		public ParametriAziendaConti(Valuta valutaBase) : base(valutaBase)
		{
		}

		// Same as the other constructor but passes no currency to the base class; the properties
		// again stay at their defaults.
		public ParametriAziendaConti() : base()
		{
		}

		// Each property pairs a [DataMember], whose contract name is the C# property name, with a
		// [Column] whose Name is the stored name. The two often differ, so renaming a property
		// changes the serialized element but not the column, and editing Name changes only the
		// column mapping.
		[DataMember]
		[Column(Name = "IdAnagraficaManuale")]
		public bool IdAnagraficaManuale { get; protected set; }

		[DataMember]
		[Column(Name = "UtilizzaFormattazioneCampiTelefonici")]
		public bool UtilizzaFormattazioneCampiTelefonici { get; protected set; }

		// The property and column names differ here (ControlloCFBloccante), and the Column Name,
		// not the property name, must match storage.
		[DataMember]
		[Column(Name = "ControlloCFBloccante")]
		public bool ControlloCodiceFiscaleBloccante { get; protected set; }

		[DataMember]
		[Column(Name = "CodContoAbbuoniSuperBonus")]
		public string ContoAbbuoniSuperBonus { get; protected set; }

		// Column CreaAutomPC backs this flag even though the property has a different name.
		[DataMember]
		[Column(Name = "CreaAutomPC")]
		public bool CreaContoAnagrafiche { get; protected set; }

		// First of the grouped accounts: a code followed by GeneraCdc, GeneraCom, SezioneBilancio
		// and ModelloRiparto members that apply to that same account. The same five-member block
		// repeats for the active and passive exchange differences, the passive abbuoni account and
		// the cash account.
		[DataMember]
		[Column(Name = "AcqCodContoAbbuoni")]
		public string ContoAbbuoniAttivo { get; protected set; }

		[DataMember]
		[Column(Name = "ContoAbbuoniAttGeneraCdc")]
		public bool ContoAbbuoniAttivoGeneraCdc { get; protected set; }

		[DataMember]
		[Column(Name = "ContoAbbuoniAttGeneraCom")]
		public bool ContoAbbuoniAttivoGeneraCom { get; protected set; }

		[DataMember]
		[Column(Name = "ContoAbbuoniAttSezBil")]
		public Pellarex.Enum.SezioneBilancio ContoAbbuoniAttivoSezioneBilancio { get; protected set; }

		[DataMember]
		[Column(Name = "ContoAbbuoniAttRiparto")]
		public string ContoAbbuoniAttivoModelloRiparto { get; protected set; }

		// A standalone code with no companion flags, unlike the accounts on either side of it.
		[DataMember]
		[Column(Name = "AcqCodContoOmaggi")]
		public string ContoOmaggiAttivo { get; protected set; }

		[DataMember]
		[Column(Name = "CodContDiffCambiAttiva")]
		public string ContoDifferenzaCambiAttiva { get; protected set; }

		[DataMember]
		[Column(Name = "ContoDiffCambiAttGeneraCdc")]
		public bool ContoDifferenzaCambiAttivaGeneraCdc { get; protected set; }

		[DataMember]
		[Column(Name = "ContoDiffCambiAttGeneraCom")]
		public bool ContoDifferenzaCambiAttivaGeneraCom { get; protected set; }

		[DataMember]
		[Column(Name = "ContoDiffCambiAttSezBil")]
		public Pellarex.Enum.SezioneBilancio ContoDifferenzaCambiAttivaSezioneBilancio { get; protected set; }

		[DataMember]
		[Column(Name = "ContoDiffCambiAttRiparto")]
		public string ContoDifferenzaCambiAttivaModelloRiparto { get; protected set; }

		[DataMember]
		[Column(Name = "CodContDiffCambiPassiva")]
		public string ContoDifferenzaCambiPassiva { get; protected set; }

		[DataMember]
		[Column(Name = "ContoDiffCambiPassGeneraCdc")]
		public bool ContoDifferenzaCambiPassivaGeneraCdc { get; protected set; }

		[DataMember]
		[Column(Name = "ContoDiffCambiPassGeneraCom")]
		public bool ContoDifferenzaCambiPassivaGeneraCom { get; protected set; }

		[DataMember]
		[Column(Name = "ContoDiffCambiPassSezBil")]
		public Pellarex.Enum.SezioneBilancio ContoDifferenzaCambiPassivaSezioneBilancio { get; protected set; }

		[DataMember]
		[Column(Name = "ContoDiffCambiPassRiparto")]
		public string ContoDifferenzaCambiPassivaModelloRiparto { get; protected set; }

		// The passive abbuoni code reads column CodContoAbbuoni with no Acq marker, while the
		// active one reads AcqCodContoAbbuoni, so the column prefixes do not follow the property
		// suffixes.
		[DataMember]
		[Column(Name = "CodContoAbbuoni")]
		public string ContoAbbuoniPassivo { get; protected set; }

		[DataMember]
		[Column(Name = "ContoAbbuoniPassGeneraCdc")]
		public bool ContoAbbuoniPassivoGeneraCdc { get; protected set; }

		[DataMember]
		[Column(Name = "ContoAbbuoniPassGeneraCom")]
		public bool ContoAbbuoniPassivoGeneraCom { get; protected set; }

		[DataMember]
		[Column(Name = "ContoAbbuoniPassSezBil")]
		public Pellarex.Enum.SezioneBilancio ContoAbbuoniPassivoSezioneBilancio { get; protected set; }

		[DataMember]
		[Column(Name = "ContoAbbuoniPassRiparto")]
		public string ContoAbbuoniPassivoModelloRiparto { get; protected set; }

		[DataMember]
		[Column(Name = "CodContoCassa")]
		public string ContoCassa { get; protected set; }

		[DataMember]
		[Column(Name = "ContoCassaGeneraCdc")]
		public bool ContoCassaGeneraCdc { get; protected set; }

		[DataMember]
		[Column(Name = "ContoCassaGeneraCom")]
		public bool ContoCassaGeneraCom { get; protected set; }

		[DataMember]
		[Column(Name = "ContoCassaSezioneBil")]
		public Pellarex.Enum.SezioneBilancio ContoCassaSezioneBilancio { get; protected set; }

		[DataMember]
		[Column(Name = "ContoCassaRiparto")]
		public string ContoCassaModelloRiparto { get; protected set; }

		// From here on the codes are plain strings without companion flags, and each stays null
		// while unset.
		[DataMember]
		[Column(Name = "CodContoClienti")]
		public string ContoClienti { get; protected set; }

		[DataMember]
		[Column(Name = "CodContoFornitori")]
		public string ContoFornitori { get; protected set; }

		[DataMember]
		[Column(Name = "CodContoIvaCorrispettivi")]
		public string ContoIvaCorrispettivi { get; protected set; }

		// Unlike its neighbours, this property keeps the Cod prefix of its column name.
		[DataMember]
		[Column(Name = "CodContoIndetraibile")]
		public string CodContoIndetraibile { get; protected set; }

		[DataMember]
		[Column(Name = "CodContoIvaCredito")]
		public string ContoIvaCredito { get; protected set; }

		[DataMember]
		[Column(Name = "CodContoIvaDebito")]
		public string ContoIvaDebito { get; protected set; }

		[DataMember]
		[Column(Name = "CodContoIvaOmaggi")]
		public string ContoIvaOmaggi { get; protected set; }

		// Reads column CodContoOmaggi, the counterpart of ContoOmaggiAttivo's AcqCodContoOmaggi.
		[DataMember]
		[Column(Name = "CodContoOmaggi")]
		public string ContoOmaggiPassivo { get; protected set; }

		[DataMember]
		[Column(Name = "CodContropartitaCli")]
		public string ContropartitaClienti { get; protected set; }

		[DataMember]
		[Column(Name = "CodContropartitaCorrispettivi")]
		public string ContropartitaCorrispettivi { get; protected set; }

		[DataMember]
		[Column(Name = "CodContropartitaFor")]
		public string ContropartitaFornitori { get; protected set; }

		// A decimal amount read from column BolloEsente, whose name does not match the property.
		// It sits beside SogliaBolloDocumento, another decimal that has its own column.
		[DataMember]
		[Column(Name = "BolloEsente")]
		public decimal ImportoBolloDocumento { get; protected set; }

		[DataMember]
		[Column(Name = "SogliaBollo")]
		public decimal SogliaBolloDocumento { get; protected set; }

		[DataMember]
		[Column(Name = "CodIvaEsente")]
		public string IvaEsente { get; protected set; }

		[DataMember]
		[Column(Name = "CodContoCostoBolli")]
		public string ContoBolliAcquisti { get; protected set; }

		[DataMember]
		[Column(Name = "CodContoCostoBolliVen")]
		public string ContoBolliVendite { get; protected set; }

		[DataMember]
		[Column(Name = "DataDocumentoInRiferimento")]
		public bool DataDocumentoInRiferimento { get; protected set; }

		[DataMember]
		[Column(Name = "CodiceNumerazioneInRiferimento")]
		public bool CodiceNumerazioneInRiferimento { get; protected set; }

		[DataMember]
		[Column(Name = "CompetenzaDaDocumento")]
		public bool DataCompetenzaDaDataDocumento { get; protected set; }

		// Twelve flags follow, one Cdc flag and one Com flag for each of six expense kinds
		// (accessorie, bolli, imballo, incasso, spedizione, varie), and each property name matches
		// its column name.
		[DataMember]
		[Column(Name = "SpeseAccessorieGeneraMovAnaCdc")]
		public bool SpeseAccessorieGeneraMovAnaCdc { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseBolliGeneraMovAnaCdc")]
		public bool SpeseBolliGeneraMovAnaCdc { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseImballoGeneraMovAnaCdc")]
		public bool SpeseImballoGeneraMovAnaCdc { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseIncassoGeneraMovAnaCdc")]
		public bool SpeseIncassoGeneraMovAnaCdc { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseSpedizioneGeneraMovAnaCdc")]
		public bool SpeseSpedizioneGeneraMovAnaCdc { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseVarieGeneraMovAnaCdc")]
		public bool SpeseVarieGeneraMovAnaCdc { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseAccessorieGeneraMovAnaCom")]
		public bool SpeseAccessorieGeneraMovAnaCom { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseBolliGeneraMovAnaCom")]
		public bool SpeseBolliGeneraMovAnaCom { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseImballoGeneraMovAnaCom")]
		public bool SpeseImballoGeneraMovAnaCom { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseIncassoGeneraMovAnaCom")]
		public bool SpeseIncassoGeneraMovAnaCom { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseSpedizioneGeneraMovAnaCom")]
		public bool SpeseSpedizioneGeneraMovAnaCom { get; protected set; }

		[DataMember]
		[Column(Name = "SpeseVarieGeneraMovAnaCom")]
		public bool SpeseVarieGeneraMovAnaCom { get; protected set; }

		// Stored as a short, so the month count is limited to that type's range.
		[DataMember]
		[Column(Name = "NumeroMesiStoricoPrezzi")]
		public short NumeroMesiStoricoPrezzi { get; protected set; }

	}

}
