/*
 * Prints packing lists. Read fixes the document state to Internazionale, defaults the counterparty
 * type to Cliente, copies it into the operative counterparty type and loads the company sales
 * parameters. GetRecordSelections adds an optional closure-state filter, and GetFormulas passes
 * the weight precision.
 */
using System;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Anagrafiche;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Class FincatoPackingListEngine.
	/// </summary>
	public class FincatoPackingListEngine : FincatoDocumentoVenditaEngine
	{
		#region COSTRUTTORI

		protected FincatoPackingListEngine(String itemName) : base(itemName)
		{
		}
		#endregion
		
		#region PROPRIETA
		
		/// <summary>
		/// Gives null if mEntity is another type.
		/// </summary>
		protected FincatoPackingListEntity Entity
		{
			get { return mEntity as FincatoPackingListEntity;}
		}
		#endregion

		#region METODI : OVERRIDE
		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParameters = base.GetRecordSelections();
			// An empty array adds no filter, and any non-empty one becomes an IN test on
			// ATTDocTeste.StatoChiusura.
			if (Entity.StatoChiusuraArray.Length > 0)
			{
				dataParameters.Add(new DataParameter("StatoChiusura", 
				                                     "StatoChiusura", 
				                                     "ATTDocTeste", 
				                                     DataType.Int,  
				                                     Operator.In, 
				                                     Entity.StatoChiusuraArray));
			}
			return dataParameters;
		}
		
		/// <summary>
		/// Esegue la lettura dei dati dell'entity come  previsto nei metodi override collegati evento
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);
			// The state is overwritten on every read, so the packing-list state loaded from the
			// parameters is never used.
			Entity.StatoDocumentoPackingList = StatoChiusuraDocumento.Internazionale;
			// Only Tutti is replaced; for example Tutti becomes Cliente, while any other choice
			// stays as it is.
			Entity.TipologiaAnagrafica = Entity.TipologiaAnagrafica == TipoAnagrafica.Tutti ? TipoAnagrafica.Cliente : Entity.TipologiaAnagrafica;
			// An enum-to-enum cast goes by numeric value, so it matches the right member only if
			// both enums use the same numbers.
			Entity.TipologiaControparte = (TipoAnagraficaOperativa)Entity.TipologiaAnagrafica;
			Entity.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaVendite(AlbeTor));
			return mEntity;
		}
		
		protected override DataParameters GetFormulas()
		{
			DataParameters formulas = base.GetFormulas();
			ParametriAziendaMagazzino paramAz = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
			// Weight precision comes from the warehouse parameters, not the sales parameters
			// loaded in Read.
			formulas.Add(new DataParameter("PrecisionePeso", DataType.Int, paramAz.PrecisionePeso));
			return formulas;
		}
		#endregion
	}
}
