/*
 * Prints sales offers. The base selection gets an optional filter on the closure states of the
 * document header, and after reading parameters the counterparty is marked as a lead when the
 * chosen record id matches a valid lead.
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
	/// Class FincatoOffertaDiVenditaEngine.
	/// </summary>
	public class FincatoOffertaDiVenditaEngine : FincatoDocumentoVenditaEngine
	{
		#region COSTRUTTORI
		protected FincatoOffertaDiVenditaEngine(String itemName) : base(itemName)
		{
		}
		#endregion

		#region PROPRIETA'
		/// <summary>
		/// Proprienta' che contiene l'entita' di tipo FincatoOffertaDiVenditaEntity
		/// </summary>
		protected FincatoOffertaDiVenditaEntity Entity
		{
			// Gives null if mEntity is another type.
			get { return mEntity as FincatoOffertaDiVenditaEntity;}
		}
		#endregion
		
		#region METODI : OVERRIDE
		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParameters = base.GetRecordSelections();
			// An empty array means no filter, so all closure states are printed.
			if (Entity.StatoChiusuraArray.Length > 0)
			{
				// The whole array is passed with Operator.In against ATTDocTeste.StatoChiusura.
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
			// The base result is stored in mEntity so that Entity below reads the freshly loaded
			// object.
			mEntity = base.Read(param);

			// An id of 0 means no record was chosen, so the lead lookup is skipped.
			if (Entity.IdAnagrafica != 0)
			{
				AnagraficaLeads anagLead = AlbeTorCommon.GetAnagraficaLeads(AlbeTor, Entity.IdAnagrafica);
				// When no valid lead matches, TipologiaAnagrafica keeps the value the base read
				// gave it.
				if (anagLead.IsValid)
				{
					Entity.TipologiaAnagrafica = TipoAnagrafica.Lead;
				}
			}
			
			return mEntity;
		}
		#endregion
	}
}
