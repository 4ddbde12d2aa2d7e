/*
 * Extends FincatoDocumentoAcquistoEntity with an emission state exposed as a location parameter.
 * The constructor fixes the document type and presets the document and emission states, and DMS
 * attachments point to the RichiesteAcquisto report item.
 */
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
namespace Pellarex.Acquisti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FincatoRichiestaDiAcquistoEntity : FincatoDocumentoAcquistoEntity
	{
		#region Nuove Proprietà

		/// <summary>
		/// Stored as a plain int so it can hold the cast value of StatoEmissioneRDAInfo.Stato.
		/// </summary>
		private int mStatoEmissione;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "StatoEmissione")]
		public int StatoEmissione { get { return mStatoEmissione; }
			set { if (mStatoEmissione != value) { RaiseNotifyPropertyChanging("StatoEmissione"); mStatoEmissione = value; RaiseNotifyPropertyChanged("StatoEmissione"); } } }
		#endregion

		#region Costruttore
		public FincatoRichiestaDiAcquistoEntity()
			: base()
		{
            // Runs after the base constructor, so these three assignments replace any values the
            // base set.
            TipoDocumento = TipologiaDocumento.RichiestaDiAcquisto;
            // Both states are stored as int casts of their enum values.
            StatoDocumento = (int)StatoDocumentoInfo.Stato.Trasferito;
            StatoEmissione = (int)StatoEmissioneRDAInfo.Stato.Confermata;
		}
		#endregion

		#region Funzioni
		/// <summary>
		/// Each call returns a new attachment for the RichiesteAcquisto item, keyed by the string
		/// form of IdDocumento.
		/// </summary>
		public override DmsReportAttachment DmsReportAttachment()
		{
			return new DmsReportAttachment()
			{
				ItemName = "RichiesteAcquisto",
				PkLink = IdDocumento.ToString()
			};
		}
		#endregion
	}
}
