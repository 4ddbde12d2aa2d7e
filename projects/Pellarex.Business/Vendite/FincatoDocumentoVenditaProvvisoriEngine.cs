/*
 * Prints provisional sales documents. The check step completes a partial date range from the month
 * of the application date, then rejects a range whose two ends fall in different fiscal years.
 * GetFormulas passes the report the fiscal year of the start date.
 */
using System;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Anagrafiche;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Class FincatoDocumentoVenditaProvvisoriEngine.
	/// </summary>
	public class FincatoDocumentoVenditaProvvisoriEngine : FincatoDocumentoVenditaEngine
	{
		#region COSTRUTTORI
		protected FincatoDocumentoVenditaProvvisoriEngine(String itemName) : base(itemName)
		{
		}
		#endregion

		#region PROPRIETA'
		/// <summary>
		/// Proprieta' che restituisce l'entita' di tipo FincatoDocumentiVenditaEntity
		/// </summary>
		protected FincatoDocumentiVenditaEntity Entity
		{
			// Gives null when mEntity is another type, which makes the code below throw.
			get { return mEntity as FincatoDocumentiVenditaEntity;}
		}
		#endregion
		
		#region METODI :  OVERRIDE
		protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
		{
			// Base checks run first, so any messages they add come before the fiscal-year error.
			base.CheckEntity(entity, messageList);

			// The dates are filled inside a check, so this method changes the entity as well as
			// validating it.
			if (DBHelper.IsNullDate(Entity.DaDataDocumento) && DBHelper.IsNullDate(Entity.ADataDocumento))
			{
				//Se nessuna data valorizzata le riempio con l'ultimo periodo
				Entity.DaDataDocumento = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
				// Both ends come from the same month and year of DataApplicazione, so a range that
				// was fully empty covers exactly that month.
				Entity.ADataDocumento = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
			}
			else if (DBHelper.IsNullDate(Entity.DaDataDocumento) && !(DBHelper.IsNullDate(Entity.ADataDocumento)))
			{
				//Se una data e' nulla la riempio con l'ultimo periodo
				Entity.DaDataDocumento = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
			}
			else if (!(DBHelper.IsNullDate(Entity.DaDataDocumento)) && DBHelper.IsNullDate(Entity.ADataDocumento))
			{
				// With only the start date set, the end becomes the last day of the application
				// month, which can come before a later start date.
				Entity.ADataDocumento = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
			}
			// These run after the filling, so a start date completed from the application month
			// can fall in a different year than an end date the user gave.
			Esercizio esDa = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DaDataDocumento);
			Esercizio esA = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.ADataDocumento);
			// Years are compared by CodiceEsercizio.
			if (esDa.CodiceEsercizio != esA.CodiceEsercizio)
			{
				messageList.Add(new MessageItem("Le date documento indicate sono riferite a due esercizi differenti", -1, MessageType.Error));
			}
		}
		
		protected override DataParameters GetFormulas()
		{
			DataParameters formulas = base.GetFormulas();
			// Uses only DaDataDocumento; the check above makes the end date fall in the same year
			// when it passes.
			Esercizio es = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DaDataDocumento);
			formulas.Add(new DataParameter("Esercizio", DataType.Int, es.CodiceEsercizio));
			return formulas;
		}
		#endregion
	}
}
