/*
 * Extension methods on EDIAbstractFactoryBase that each fill a DataParameters list, or hand over a
 * parameter entity, and ask the factory for one typed entity under a fixed name. The three
 * GetIntrastat overloads all request the "Intrastat" entity and differ only in the keys they send:
 * document type and id, the Intrastat id, or a whole generation request. The parameter names are
 * the only link between each call and the factory, so they must keep matching whatever the factory
 * reads.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Intrastat
{
	public static class AlbeTorIntrastat
	{
		/// <summary>
		/// Restituisce il DatiIntrastat relativo al documento
		/// </summary>
		/// <param name="instance"> The edi abstract factory base.</param>
		/// <param name="tipoDocumento">Tipo del documento</param>
		/// <param name="idDocumento">Chiave del documento</param>
		public static DatiIntrastat GetIntrastat(this EDIAbstractFactoryBase instance, TipologiaDocumento tipoDocumento, int idDocumento)
		{
			// Sends the document type and document id together as the two keys of the "Intrastat"
			// request.
			DataParameters testaParms = new DataParameters();
			// The enum value is passed with DataType.Int.
			testaParms.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
			testaParms.Add(new DataParameter("IdDocumento", DataType.Int, idDocumento));
			return instance.GetEntityDataInfo<DatiIntrastat>("Intrastat", testaParms);			
		}

		/// <summary>
		/// Restituisce il DatiIntrastat corrispondente
		/// </summary>
		/// <param name="instance"> The edi abstract factory base.</param>
		/// <param name="idIntrastat">The id intrastat.</param>
		public static DatiIntrastat GetIntrastat(this EDIAbstractFactoryBase instance, int idIntrastat)
		{
			DataParameters parms = new DataParameters();
			parms.Add(new DataParameter("IdIntrastat", DataType.Int, idIntrastat));
			return instance.GetEntityDataInfo<DatiIntrastat>("Intrastat", parms);
		}		

		/// <summary>
		/// The caller's parametri object is changed here: Rigenera is set to the argument before
		/// the request and stays set after this method returns.
		/// </summary>
		public static DatiIntrastat GetIntrastat(this EDIAbstractFactoryBase instance, ParametriGenerazioneIntrastat parametri, bool rigenera)
		{
            parametri.Rigenera = rigenera;
			// The whole request object is passed as a GenericParamEntity instead of a
			// DataParameters list.
			return instance.GetEntityDataInfo<DatiIntrastat>("Intrastat", (GenericParamEntity)parametri);
		}

		/// <summary>
		/// The year arrives as an int, while ParametriIntrastat.Anno is a short.
		/// </summary>
		public static ParametriIntrastat GetParametriIntrastat(this EDIAbstractFactoryBase instance, int anno)
		{
			DataParameters parms = new DataParameters();
			parms.Add(new DataParameter("Anno", DataType.Int, anno));
			return instance.GetEntityDataInfo<ParametriIntrastat>("ParametriIntrastat", parms);
		}

		public static CausaliIntrastat GetCausaliIntrastat(this EDIAbstractFactoryBase instance, string causale)
		{
			DataParameters parms = new DataParameters();
			// This key is spelled in lower case, unlike the other keys in this class.
			parms.Add(new DataParameter("causale", DataType.String, causale));
			return instance.GetEntityDataInfo<CausaliIntrastat>("CausaliIntrastat", parms);
		}
		public static ElenchiIntrastat GetElenchiIntrastat(this EDIAbstractFactoryBase instance, TipoElencoIntrastat tipoElenco, int anno, int periodo)
		{
			// The list type, year and period are the three keys of the "ElenchiIntrastat" request.
			DataParameters parms = new DataParameters();
			parms.Add(new DataParameter("TipoElenco", DataType.Int, tipoElenco));
			parms.Add(new DataParameter("Anno", DataType.Int, anno));
			parms.Add(new DataParameter("Periodo", DataType.Int, periodo));
			return instance.GetEntityDataInfo<ElenchiIntrastat>("ElenchiIntrastat", parms);
		}

    }
}
