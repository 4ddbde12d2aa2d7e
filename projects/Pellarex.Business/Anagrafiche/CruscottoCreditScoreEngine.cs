/*
 * Drives the credit-score cockpit grid. Reading the entity, directly or from a template, loads
 * from AlbeTorCommon the authorised Anticipay user, the Anticipay parameters and the company's VAT
 * number and tax code. Refresh builds the cockpit query through Anticipay and stores its rows in
 * the RigheAnagrafiche temp table. When customers and suppliers are shown together, it then
 * appends the CRM leads to that same table.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{	
	public class CruscottoCreditScoreEngine : DataViewEngineBase
	{
		#region Properties

		protected CruscottoCreditScoreEntity Entity { get { return mEntity as CruscottoCreditScoreEntity; } }

		#endregion

		#region Ctor

		protected CruscottoCreditScoreEngine(string itemName)
			: base(itemName)
		{ 

		}

		#endregion

		#region Read
		protected override AbstractDataViewEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);
			// Parameters are loaded after base.Read so that they are set on the entity just read.
			ImpostaParametriAnticipay();

			return mEntity;
		}

		protected override AbstractDataViewEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);
			ImpostaParametriAnticipay();
			return mEntity;
		}
		#endregion

		#region Action

		protected override ResultEntity Action(string actionName)
		{
			ResultEntity result = new ResultEntity();

			// Any other action returns an empty result.
			if (actionName == "Refresh")
			{
				// ad ogni refresh aggiorno i parametri anticipay
				// visto che il refresh puo' andare in errore nel caso 
				// di rapporto di aggiornamento scaduto, lo faccio solo se necessario
				// non lo eseguo se non quando la data e' valorizzata 
				// altrimenti perdo un riferimento
				if (!DBHelper.IsNullDate(Entity.ParametriAnticipay.DataFineTryAndBuy))
				{
					ImpostaParametriAnticipay(); 
				}
				RiempiGrigliaAnagrafiche(result);
			}
			return result;
		}

		#endregion

		#region Private

	
		private void RiempiGrigliaAnagrafiche(ResultEntity result)
		{			
			DataParameters param = Entity.GetDataParameters("Refresh");
			Anticipay anticipay = new Anticipay(); 
			// Passing true selects the cockpit column set and severity ordering;
			// TempTablePlaceHolder is the name the INTO clause targets.
			StringBuilder sqlRefresh = anticipay.GetSQLRefresh(
				Entity.TipoAnagrafica, 
				Entity.DataUltimoAggiornamento, 
				Entity.ParametriAnticipay.DataFineTryAndBuy, 
				Entity.CategoriaClienti, 
				Entity.CategoriaFornitori, 
				TempTablePlaceHolder, 
				true
				);

			Entity.RigheAnagrafiche = CreateTempTable<RigaAnagraficaAnticipay>
				(
					"RigheAnagrafiche",
					sqlRefresh.ToString(),
					param
				);

			// The shared query reads only STD master data, so leads must be appended separately.
			// AggiungiLeads clears sqlRefresh, so it must run after the temp table has been
			// created from it.
			if (Entity.TipoAnagrafica == TipoAnagrafica.ClientiEFornitori)
			{
				// aggiungo alla tabella temporanea i leads del crm
				anticipay.AggiungiLeads(sqlRefresh, Entity.RigheAnagrafiche.TableName, Entity.DataUltimoAggiornamento, Entity.ParametriAnticipay.DataFineTryAndBuy, true);
			}
			result.Data.Add(Entity.RigheAnagrafiche);
		}

		/// <summary>
		/// Overwrites the entity's Anticipay settings and company identifiers on every call.
		/// </summary>
		private void ImpostaParametriAnticipay()
		{
			Entity.UtenteAnticipay = AlbeTorCommon.GetUtenteAutorizzatoAnticipay(AlbeTor);
			Entity.ParametriAnticipay = AlbeTorCommon.GetParametriAnticipay(AlbeTor);
			ParametriAziendaIntegrazioni parametriAzienda = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);
			Entity.PartitaIva = parametriAzienda.PartitaIva;
			Entity.CodiceFiscale = parametriAzienda.CodiceFiscale;
		}

		#endregion
	}
}
