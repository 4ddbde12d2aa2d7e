/*
 * Drives a wizard whose states include "Simulazione" and "Esito". OnInit wires the period and
 * causal lookups, stops the selection grids from adding rows and hooks the result grids.
 * OnAllowAction gates phase moves on Entity.CurrentState and on whether Entity.EsitoNegativo holds
 * rows. After a move, OnAfterAction uses the same test to decide whether a grid shows the negative
 * result. A null EsitoNegativo and one whose Master is empty are both treated as no errors.
 */
using Pellarex.EstroAF;

namespace Pellarex.Consolidati;

public class EliminazioneIntercompanyManager : UIManagerBase
{
    protected WizardCommand mServerCommand;
    public CodeControlDescriptor Periodo { get; protected set; }

    public CodeControlDescriptor Causale { get; protected set; }

    public GridControlDescriptor GridSelezioneEliminazioneIntercompanyTeste { get; set; }
    public GridControlDescriptor GridSelezioneEliminazioneIntercompanyRighe { get; set; }

    public OperationResultControlDescriptor GridEsito { get; protected set; }

    public OperationResultControlDescriptor GridSimulazione { get; protected set; }

    public ListViewControlDescriptor GridGenerazioneScrittureTeste { get; set; }
    
    public ListViewControlDescriptor GridGenerazioneScrittureRighe { get; set; }
    
    public EliminazioneIntercompanyEntity Entity => mEntity as EliminazioneIntercompanyEntity;

    public EliminazioneIntercompanyManager()
    {
        
    }
	/// <summary>
	/// Periodo, Causale and the grids are dereferenced without being assigned here, so they must
	/// already be set when OnInit runs.
	/// </summary>
	public override void OnInit()
	{
		base.OnInit();
        mServerCommand = CreateCommand<WizardCommand>();
        
        Periodo.ViewName = "PeriodiBilanci";
        Periodo.BrowserFilter = Periodo_BrowserFilter;
        
        Causale.ViewName = "CausaliScritture";

        GridSelezioneEliminazioneIntercompanyTeste.AllowAddNew = false;
        GridSelezioneEliminazioneIntercompanyRighe.AllowAddNew = false;


        // Causale is shown on screen but cannot be edited.
        Causale.IsReadOnly = true;
		
        GridEsito.PositiveControlDescriptor.UserSelect = GridEsito_PositiveControlDescriptor_UserSelect;

        GridGenerazioneScrittureTeste.CurrentPositionChanged = Teste_CurrentPositionChanged;
	}
	
	protected override void OnDataLoaded()
	{
		base.OnDataLoaded();
	}

	/// <summary>
	/// Only "LastPhase" and "NextPhase" are handled. In "Simulazione", no negative rows shows an
	/// info message and hides the negative result on GridSimulazione. In "Esito", only GridEsito's
	/// flag is set. Other states change nothing.
	/// </summary>
	protected override void OnAfterAction(string action)
	{
		base.OnAfterAction(action);
		MessageList messages = new MessageList();
		if(action == "LastPhase" || action == "NextPhase")
		{
			switch (Entity.CurrentState)
			{
				case "Simulazione":
					if ((Entity.EsitoNegativo is null || Entity.EsitoNegativo.Master.IsEmpty))
					{
						messages.Add(new MessageItem("Simulazione eseguita senza errori.", -1, MessageType.Info));
						ClientCommand.ShowUserMessage(new TextItem("Compensazione", -1), messages);
						GridSimulazione.ShowNegativeResult = false;
					}
					else
					{
						GridSimulazione.ShowNegativeResult = true;
					}
					break;
				case "Esito":
					if ((Entity.EsitoNegativo is null || Entity.EsitoNegativo.Master.IsEmpty))
					{
						GridEsito.ShowNegativeResult = false;
					}
					else
					{
						GridEsito.ShowNegativeResult = true;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Example: in "Simulazione" with an EsitoNegativo whose Master has rows, both "LastPhase" and
	/// "NextPhase" return false, so the wizard stays put until the negative rows are gone. A null
	/// EsitoNegativo allows both. "Esito" blocks "PreviousPhase" and "LastPhase" but not
	/// "NextPhase", and other actions go to the base class.
	/// </summary>
	protected override bool OnAllowAction(string action)
	{
		switch (action)
		{
			case "PreviousPhase":
				return Entity.CurrentState != "Esito";
			case "LastPhase":
				switch (Entity.CurrentState)
				{
					case "Esito":
						return false;
					case "Simulazione" when Entity.EsitoNegativo is not null:
						return Entity.EsitoNegativo.Master.IsEmpty;
					default: 
						return true;
				}
				case "NextPhase":
					if (Entity.CurrentState == "Simulazione" && Entity.EsitoNegativo is not null)
						return Entity.EsitoNegativo.Master.IsEmpty;
					return true;
            default:
                return base.OnAllowAction(action);
		}
	}

    /// <summary>
    /// Limits the period lookup to CNSPeriodi rows whose Chiuso flag is false.
    /// </summary>
    private void Periodo_BrowserFilter(BrowserFilterArg arg)
    {
        arg.Filters.Add(new DataParameter("Chiuso", "Chiuso", "CNSPeriodi", DataType.Boolean, Operator.Equal, false));
    }

    /// <summary>
    /// Selecting a positive result row opens the ScrittureBilanci card for its IdScrittura and
    /// keeps the wizard window open.
    /// </summary>
    private void GridEsito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
    {
        arg.CloseWindow = false;

        TestaEsitoEliminazioneIntercompany currentitem = arg.CurrentItem as TestaEsitoEliminazioneIntercompany;

        ClientCommand.ShowCard("ScrittureBilanci", currentitem.IdScrittura);
    }

    private void Teste_CurrentPositionChanged(CurrentPositionArg arg)
    {
	    _ = arg.CurrentItem;
    }
}
