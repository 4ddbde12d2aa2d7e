#region File Overview
/* **** CLASSE *****************************************************************
	NOME:			StampaFidoClientiManager.cs
	NAMESPACE:		Pellarex.Fido

	DESCRIZIONE:	UIManager di StampaFidoClientiManager

	VERSIONE:		0.1
*******************************************************************************/
#endregion

using Pellarex.EstroAF;

namespace Pellarex.Fido
{
	/// <summary>
	/// Manager for the parameter screen of the client credit report, with client and category
	/// pickers and a report-type combo.
	/// </summary>
	public class StampaFidoClientiManager : UIManagerBase
	{
		protected ReportCommand mServerCommand;

		public StampaFidoClientiManager()
		{
		}

		public CodeControlDescriptor		IdAnagrafica							{	get; protected set; }
		public CodeControlDescriptor		CategorieClienti						{	get; protected set; }
		public ComboControlDescriptor		TipoStampa								{	get; protected set; }

		public override void OnInit()
		{
			mServerCommand						= CreateCommand<ReportCommand>();

			IdAnagrafica.ViewName				= ItemName.AnagraficaClienti;
			// The client picker starts from the shared client browser and is filtered by validity
			// below. The category picker only gets a view name.
			IdAnagrafica.BrowserStart			= Common.UIUtility.BrowserStartAnagrafiche;
			IdAnagrafica.BrowserFilter			= IdAnagrafica_BrowserFilter;

			CategorieClienti.ViewName			= ItemName.CategorieClienti;
		}

		/// <summary>
		/// The as cast gives null if the loaded entity has another type.
		/// </summary>
		public StampaFidoClienteEntity Entity
		{
			get { return mEntity as StampaFidoClienteEntity; }
		}

		protected override void OnDataLoaded()
		{
			// Base loading runs first, and value 0 of TipoStampa is hidden again on every load.
			base.OnDataLoaded();
			// Lascio il solo Dettagli in quanto non esiste nella stampa il riassuntivo
			TipoStampa.HiddenValues.Add(0);
		}

		private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
		{
			// Shows clients whose FineValidita is on or after the application date, or is empty.
			// The OR pattern refers to the two parameters by name, so the first argument of each
			// must match it.
			arg.Filters.ForceWherePattern			= $"({STDAnagraficaClientiItem.FineValidita} OR {STDAnagraficaClientiItem.FineValiditaNulla})";
			arg.Filters.Add(new DataParameter(STDAnagraficaClientiItem.FineValidita, STDAnagraficaClientiItem.FineValidita, ViewsItemName.STDAnagraficaClienti, DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
			arg.Filters.Add(new DataParameter(STDAnagraficaClientiItem.FineValiditaNulla, STDAnagraficaClientiItem.FineValidita, ViewsItemName.STDAnagraficaClienti, DataType.Date, Operator.Equal, null));
		}
	}
}
