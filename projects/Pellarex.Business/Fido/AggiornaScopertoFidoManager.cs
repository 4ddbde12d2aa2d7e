#region File Overview
/* **** CLASSE *****************************************************************
	NOME:			AggiornaScopertoFidoManager.cs
	NAMESPACE:		Pellarex.Fido

	DESCRIZIONE:	UIManager AggiornaScopertoFido

	VERSIONE:		0.1
*******************************************************************************/
#endregion


using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.Fido
{
	/// <summary>
	/// Drives a wizard that recomputes a client's or category's credit exposure. Picking a row in
	/// its result grid opens that client's credit card, and the print action previews the credit
	/// situation report for the highlighted row.
	/// </summary>
	public class AggiornaScopertoFidoManager : UIManagerBase
	{
		protected	WizardCommand			mServerCommand;

		public AggiornaScopertoFidoEntity	Entity
		{
			get { return mEntity as AggiornaScopertoFidoEntity; }
		}

		public CodeControlDescriptor		IdAnagrafica							{	get;protected set; }
		public CodeControlDescriptor		Categoria								{	get;protected set; }
		public OperationResultControlDescriptor	Esito							{	get;protected set; }

		public AggiornaScopertoFidoManager()
		{
		}

		public override void OnInit()
		{
			// The wizard command is created here and later supplies the report entity for the
			// print action, so it must exist before OnAction runs.
			mServerCommand					= CreateCommand<WizardCommand>();

			IdAnagrafica.ViewName			= ItemName.AnagraficaClienti;
			IdAnagrafica.BrowserStart		= UIUtility.BrowserStartAnagrafiche;
			// The filter runs when the client browser opens and limits the list as described in
			// IdAnagrafica_BrowserFilter below.
			IdAnagrafica.BrowserFilter		= IdAnagrafica_BrowserFilter;

			Categoria.ViewName				= ItemName.CategorieClienti;

			Esito.PositiveControlDescriptor.UserSelect	= Esito_PositiveControlDescriptor_UserSelect;
		}

		protected override bool OnAllowAction(string action)
		{
			// The final phase is always permitted, whatever the base class would decide for it.
			if(action=="LastPhase")
			{
				return true;
			}

			return base.OnAllowAction(action);
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			if (action == "CMStampa")
			{
				// Category comes from the wizard entity and the client from the highlighted result
				// row. With no row highlighted the report entity is still filled, but no preview
				// is shown.
				StampaFidoClienteEntity reportEntity = mServerCommand.GetEntity<StampaFidoClienteEntity>("RptSituazioneFidoClienti");
				reportEntity.CategoriaCliente		= Entity.Categoria;
				RigaFidoEntity rigaFidoEntity		= Esito.PositiveControlDescriptor.CurrentItem as RigaFidoEntity;

				if(rigaFidoEntity != null)
				{
					reportEntity.IdAnagrafica		= rigaFidoEntity.IdAnagrafica;
					ClientCommand.ShowReport("RptSituazioneFidoClienti", reportEntity, null, null, PrintAction.Preview);
				}
			}
		}

		private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			if(arg.CurrentItem != null)
			{
				// Keeps the result window open so that several rows can be inspected in turn.
				arg.CloseWindow							= false;
				RigaFidoEntity	currentItem				= arg.CurrentItem as RigaFidoEntity;
				if(currentItem != null)
				{
					ClientCommand.ShowCard(ItemName.FidoClienti, currentItem.IdAnagrafica);
				}
			}
		}

		private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
		{
			// The pattern names the two parameters added below and joins them with OR. A client is
			// listed if FineValidita is on or after the application date or is empty. The first
			// argument of each parameter must stay equal to its token in the pattern.
			arg.Filters.ForceWherePattern			= $"({STDAnagraficaClientiItem.FineValidita} OR {STDAnagraficaClientiItem.FineValiditaNulla})";
			arg.Filters.Add(new DataParameter(STDAnagraficaClientiItem.FineValidita, STDAnagraficaClientiItem.FineValidita, ViewsItemName.STDAnagraficaClienti, DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
			arg.Filters.Add(new DataParameter(STDAnagraficaClientiItem.FineValiditaNulla, STDAnagraficaClientiItem.FineValidita, ViewsItemName.STDAnagraficaClienti, DataType.Date, Operator.Equal, null));
		}
	}
}
