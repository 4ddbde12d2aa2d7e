/*
 * Manages a modal form for a document's analytic data: job, cost centre, business unit, product
 * line and analytic accounts. OnInit binds each lookup field to its view and attaches browser
 * filters; the cost-centre and sub-job lookups are set up only when the Analitica module is
 * licensed. OnDataLoaded locks and clears the fields that the entity's flags disable, then hides
 * either the Documenti or the Magazzino container according to document type. Changing the job or
 * the cost centre pulls default values from the server through the command created in OnInit, and
 * Ok returns the entity.
 */
#region using

using System;

using Pellarex.Enum;
using Pellarex.Analitica;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

#endregion

namespace Pellarex.Common
{
	#region DatiAnaliticaManager
	public class DatiAnaliticaManager : UIManagerBase
	{
		#region Fields

		/// <summary>
		/// Created first in OnInit; its AlbeTor is passed to the AlbeTorAnalitica lookups in the
		/// change handlers.
		/// </summary>
		protected ModalCommand mServerCommand;

		#endregion // Fields

		#region Properties
		public CodeControlDescriptor ContoAnalitico { get; protected set; }
		public CodeControlDescriptor CodSottoCommessa { get; protected set; }
		public CodeControlDescriptor CentroDiCosto { get; protected set; }
		public CodeControlDescriptor SottocentroDiCosto { get; protected set; }


		public AccordionControlDescriptor DatiAnalitica { get; protected set; }
		public CodeControlDescriptor UnitaBusiness { get; protected set; }
		public CodeControlDescriptor LineaProdotto { get; protected set; }
		public CodeControlDescriptor ContoAnaliticoCdc { get; protected set; }
		public DatiAnaliticaEntity Entity { get { return (DatiAnaliticaEntity)mEntity; } }
		#endregion // Properties

		#region DatiAnaliticaManager
		public DatiAnaliticaManager()
		{
		}
		#endregion//DatiAnaliticaManager

		#region OnInit
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();

			ContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
			ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			ContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
			// Both analytic account lookups share one filter, so the date-validity rule applies
			// the same way to the job account and the cost-centre account.
			ContoAnalitico.BrowserFilter = ContoAnalitico_BrowserFilter;

			ContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCdc";
			ContoAnaliticoCdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			ContoAnaliticoCdc.BrowserStart = UIUtility.BrowserStartPDCA;
			ContoAnaliticoCdc.BrowserFilter = ContoAnalitico_BrowserFilter;

			UnitaBusiness.ViewName = "UnitaBusiness";
			LineaProdotto.ViewName = "LineeProdotto";

			OnInit_CentriDiCosto();
			OnInit_Commesse();
		}
		#endregion // OnInit

		#region OnDataLoaded
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			if (!Entity.GestisciUnitaBusiness)
			{
				UnitaBusiness.IsReadOnly = true;
				// The value is cleared as well as locked, so a business unit loaded with the
				// record is dropped when the feature is off, not just frozen.
				Entity.UnitaBusiness = String.Empty;
			}

			if (!Entity.GestisciLineaProdotto)
			{
				LineaProdotto.IsReadOnly = true;
				Entity.LineaProdotto = String.Empty;
			}

			// Warehouse movements hide the document section and return early, so the cost-centre
			// lock below applies only to the other document types.
			if (Entity.TipoDocumento == TipologiaDocumento.MovimentoDiMagazzino)
			{
				DynamicContainers.HiddenContainers.Add("Documenti");
				return;
			}

			DynamicContainers.HiddenContainers.Add("Magazzino");

			// When cost-centre details are off, the centre, the sub-centre and the CDC analytic
			// account are all locked and emptied together.
			if (!Entity.AttivaDettagliAnaliticaCDC)
			{
				CentroDiCosto.IsReadOnly = true;
				Entity.CentroDiCosto = string.Empty;

				SottocentroDiCosto.IsReadOnly = true;
				Entity.Sottocentro = string.Empty;

				ContoAnaliticoCdc.IsReadOnly = true;
				Entity.ContoAnaliticoCdc = string.Empty;
			}
		}
		#endregion // OnDataLoaded

		#region OnDataChanged
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "Commessa":
					OnDataChanged_Commessa();
					break;
				case "CentroDiCosto":
					OnDataChanged_CentroDiCosto();
					break;
			}
		}
		#endregion // OnDataChanged

		#region OnAction
		protected override void OnAction(string action)
		{
			base.OnAction(action);

			switch (action)
			{
				case "Ok":
					Entity.Result = Entity;
					break;
			}
		}
		#endregion OnAction

		#region Private
		#region CodiceAnalitica
		#region CodSottoCommessa_BrowserFilter
		private void CodSottoCommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// With no job chosen, no filter is added and the sub-job browser lists sub-jobs of
			// every job.
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
				arg.Filters.Add(new DataParameter(
					"CodCommessa",
					"CodCommessa",
					"ANAMatriceCommesse",
					DataType.String,
					Operator.Equal,
					Entity.Commessa));
		}
		#endregion // CodSottoCommessa_BrowserFilter
		#region SottocentroDiCosto_BrowserFilter
		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
				arg.Filters.Add(new DataParameter(
					"CodCdc",
					"CodCdc",
					"ANAMatriceCentriCosto",
					DataType.String,
					Operator.Equal,
					Entity.CentroDiCosto));
		}
		#endregion // SottocentroDiCosto_BrowserFilter
		#region ContoAnalitico_BrowserFilter
		private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			//Filtri sulle date di validità dei conti analitici
			if (Entity.AbilitaGestioneDateValidita)
			{
				// The pattern ORs the two named parameters. An account passes if its validity ends
				// on or after DataApplicazione, or if it has no end date. For example, an account
				// that ended before the application date is hidden, while one with a null end
				// stays visible.
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}
		#endregion
		#endregion // CodiceAnalitica

		#region OnInit
		private void OnInit_CentriDiCosto()
		{
			// Without the Analitica licence, the cost-centre fields get no view and no filter
			// here.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				CentroDiCosto.ViewName = "CentriCosto";

				SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
				SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;
			}
		}

		private void OnInit_Commesse()
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				CodSottoCommessa.ViewName = "SottoCommesse";
				CodSottoCommessa.BrowserFilter = CodSottoCommessa_BrowserFilter;
			}
		}
		#endregion // OnInit

		#region OnDataChanged
		private void OnDataChanged_Commessa()
		{
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				// The server is queried on every change to a non-blank job. The job's default
				// sub-job replaces the current one, or the sub-job is emptied if the job has no
				// default.
				Commessa lCommessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);

				if (!string.IsNullOrWhiteSpace(lCommessa.SottoCommessaDefault))
					Entity.SottoCommessa = lCommessa.SottoCommessaDefault;
				else
					Entity.SottoCommessa = string.Empty;

				TipologiaDocumento lTipoDocumento = Entity.TipoDocumento;

				// Only for these document types is the business unit taken from the job, and only
				// when business units are managed; other types keep the current value.
				if (lTipoDocumento == TipologiaDocumento.FatturaImmediata ||
					lTipoDocumento == TipologiaDocumento.NotaDiCredito ||
					lTipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa ||
					lTipoDocumento == TipologiaDocumento.ProformaDaCommessa ||
					lTipoDocumento == TipologiaDocumento.Commessa ||
					lTipoDocumento == TipologiaDocumento.ScontrinoCorrispondente ||
					lTipoDocumento == TipologiaDocumento.ScontrinoDettagliato)
				{
					if (Entity.GestisciUnitaBusiness)
						Entity.UnitaBusiness = lCommessa.UnitaBusinessDaCliente;
				}
			}
			else
				Entity.SottoCommessa = string.Empty;
		}
		private void OnDataChanged_CentroDiCosto()
		{
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
			{
				// Mirrors the job handler: the centre's default sub-centre is written, or an empty
				// string, and a blank centre also empties the sub-centre.
				CentroDiCosto lCentroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCosto);

				if (!string.IsNullOrWhiteSpace(lCentroDiCosto.SottoCentroDefault))
					Entity.Sottocentro = lCentroDiCosto.SottoCentroDefault;
				else
					Entity.Sottocentro = string.Empty;
			}
			else
				Entity.Sottocentro = string.Empty;
		}
		#endregion // OnDataChanged

		#endregion // Private
	}
	#endregion // DatiAnaliticaManager
}
