/*
 * Print engine for purchase documents, on the operational document print engine. Read loads the
 * entity, sets the send and print states to 2, and marks the document family as CicloPassivo.
 * GetFormulas adds a logo path formula only for supplier orders, supplier offer requests, supplier
 * offers and purchase requests.
 */
using System;
using System.IO;
using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Enum;


namespace Pellarex.Acquisti
{
	/// <summary>
	/// Report Engine per la stampa dei documenti di acquisto
	/// </summary>
	/// <creation date="23/02/2006"></creation>
	public class FincatoDocumentoAcquistoEngine : FincatoDocumentoOperativoEngine
	{
		// constructors
		protected FincatoDocumentoAcquistoEngine(string itemName) : base(itemName) { }

		// override
		protected override DataParameters GetFormulas()
		{
			// declare
            DataParameters parameters = base.GetFormulas();

			// check tipodoc
            if (((FincatoDocumentoOperativoEntity)Entity).TipoDocumento == TipologiaDocumento.OrdineAFornitore || ((FincatoDocumentoOperativoEntity)Entity).TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore || ((FincatoDocumentoOperativoEntity)Entity).TipoDocumento == TipologiaDocumento.OffertaFornitore || ((FincatoDocumentoOperativoEntity)Entity).TipoDocumento == TipologiaDocumento.RichiestaDiAcquisto)
			{
				// Other document types get no PercorsoLogo parameter at all. The value comes from
				// ServerSettings.LogoPath.
				parameters.Add(new DataParameter("PercorsoLogo", DataType.String, Path.Combine(ServerSettings.LogoPath)));
			} 

            // save
			return parameters;	
		}
		/// <summary>
		/// Typed view of mEntity for this engine. The FincatoDocumentoOperativoEntity casts
		/// elsewhere in the class read the document type and states through that type instead.
		/// </summary>
		protected FincatoDocumentoAcquistoEntity Entity
		{
			get
			{
				return this.mEntity as FincatoDocumentoAcquistoEntity;
			}
		}
		protected override AbstractReportEntity Read (GenericParamEntity param)
		{
			// get
			base.Read (param);
            ((FincatoDocumentoOperativoEntity)Entity).StatoInvio = 2;
            ((FincatoDocumentoOperativoEntity)Entity).StatoStampa = 2;
			// TipoFamiglia is set after base.Read, so it replaces whatever value the base read
			// produced.
			Entity.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;

			// save

			return Entity;
		}
	}
}
