/*
 * Edits the account rows attached to one note-table line and hands them back on "Ok". OnInit sets
 * up the server command and the account lookup. OnDataSlaveChanged keys new rows and resolves
 * account descriptions as codes are typed. OnAction copies the rows into Entity.Result.
 */
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Entity;

namespace Pellarex.Consolidati;

public class NotaIntegrativaDettaglioContiManager : UIManagerBase
{
    private ModalCommand mServerCommand;

    public NotaIntegrativaDettaglioContiEntity Entity => mEntity as NotaIntegrativaDettaglioContiEntity;
    public GridControlDescriptor GridRigheConti { get; protected set; }
    public CodeControlDescriptor RigheConti_Conto { get; protected set; }
    public NotaIntegrativaDettaglioContiManager()
    {
        
    }

    /// <summary>
    /// ToList copies the current rows into a new list, so later additions or removals in the grid
    /// leave the returned list unchanged. Messaggi starts empty.
    /// </summary>
    protected override void OnAction(string action)
    {
        base.OnAction(action);
        if(action == "Ok")
        {
            NotaIntegrativaDettaglioContiOutput m = new NotaIntegrativaDettaglioContiOutput
            {
                RigheContiSelezionati = Entity.RigheNotaIntegrativaDettaglioConti.ToList(),
                Messaggi = new MessageList()
            };
            Entity.Result = m;
        }
	}


    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
	    base.OnDataSlaveChanged(e);
		if(e.DataSlave == nameof(Entity.RigheNotaIntegrativaDettaglioConti))
		{
			RigaNotaIntegrativaTabelleConti m = e.CurrentItem as RigaNotaIntegrativaTabelleConti;
			// An IdRiga of 0 marks a row not yet keyed; it takes IdTabella and IdRiga from
			// ParametriGenerazioneConti.
			if(m.IdRiga == 0)
			{
				m.IdTabella = Entity.ParametriGenerazioneConti.IdTabella;
				m.IdRiga = Entity.ParametriGenerazioneConti.IdRiga;
				// IdConto and NrConto each become the current maximum plus one, so rows with
				// IdConto 3 and 7 give 8. The value passes through short, so in an unchecked
				// context a maximum of 32767 yields -32768. An empty collection starts both at 1.
				if(Entity.RigheNotaIntegrativaDettaglioConti.Count != 0)
				{
					m.IdConto = (int)(short) (Entity.RigheNotaIntegrativaDettaglioConti.Max(a => a.IdConto) + 1);	
					m.NrConto = (int)(short) (Entity.RigheNotaIntegrativaDettaglioConti.Max(a => a.NrConto) + 1);		
				}
				else
				{
					m.IdConto = 1;
					m.NrConto = 1;	
				}

			}

			// A valid account copies its description, and a cleared code clears it. An unknown
			// code is put back to the previous value, or to null when there was none. The lookup
			// uses mServerCommand, so OnInit must have run first.
			if(e.Property == nameof(m.Conto))
			{
                PianoDeiContiAggregato p = AlbeTorConsolidati.GetPianoDeiContiAggregato(mServerCommand.AlbeTor, m.Conto);
                if (p.IsValid)
                {
                    m.Descrizione = p.Descrizione;
                }
                else
                {
	                if(string.IsNullOrEmpty(m.Conto))
	                {
		                m.Descrizione = string.Empty;
	                }
	                else
	                {
		                m.Conto = e.OldValue?.ToString();
	                }
                }
            }

		}
	}

	public override void OnInit()
    {
        base.OnInit();
        mServerCommand = CreateCommand<ModalCommand>();
        RigheConti_Conto.ViewName = "PianoDeiContiAggregato";
        RigheConti_Conto.BrowserFilter = RigheConti_Conto_BrowserFilter;
        RigheConti_Conto.BrowserStart = UIUtility.BrowserStartPDCAggregato;
        // The account mask comes from the current user context, and the grid is allowed to add
        // rows.
        RigheConti_Conto.Mask = CurrentUserContext.MaskContoConsolidato(UserContext.Current);
		GridRigheConti.AllowAddNew = true;
	}
    
    /// <summary>
    /// Offers only entries whose TipoConto equals Conto; ForceWherePattern is set to that same
    /// field name.
    /// </summary>
    private void RigheConti_Conto_BrowserFilter(BrowserFilterArg arg)
    {
        arg.Filters.Add(new DataParameter("TipoConto", "TipoConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, TipologiaContoAggregato.Conto));
        arg.Filters.ForceWherePattern = "TipoConto";
    }
}
