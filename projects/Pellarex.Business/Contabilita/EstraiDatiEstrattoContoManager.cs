/*
 * Drives the screen that launches the cash-flow statement data extraction. It locks or unlocks the
 * include options and resets defaults as the delete-data flag changes, and asks the user to
 * confirm before Execute is sent through mServerCommand. OnBeforeAction runs CheckDati first, so a
 * declined prompt yields a message and OnAction's Execute is expected not to follow. When the
 * CashFlow module is licensed, loading the data locks the processing date and may warn about banks
 * without a main bank.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Contabilita
{
  public class EstraiDatiEstrattoContoManager : UIManagerBase
  {
    protected ActionViewCommand mServerCommand;

    public EstraiDatiEstrattoContoEntity Entity
    {
      get
      {
        return (EstraiDatiEstrattoContoEntity)mEntity;
      }
    }

    public ChecklistControlDescriptor Opzioni { get; protected set; }
    public ControlDescriptor DataElaborazione { get; protected set; }

    public ControlDescriptor OpzioniAnticipi { get; protected set; }
    public override void OnInit()
    {
      base.OnInit();
      mServerCommand = CreateCommand<ActionViewCommand>();
    }



    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // The processing date is locked, and the main-bank warning is shown, only when the CashFlow
      // module is enabled; otherwise both stay untouched.
      if(LicenseHelper.IsEnabled(ModuliGestionali.CashFlow))
      {
        DataElaborazione.IsReadOnly = true;
        if(Entity.WarningBanchePrincipali)
        {
          ClientCommand.ShowUserMessage(new TextItem("Attenzione, sono presenti banche a cui non è stata collegata la banca principale. I dati potrebbero presentare delle incongruenze"));
        }
      }
    }

    protected override void OnAction(string action)
    {
      DataParameters parameters = new DataParameters();
      switch(action)
      {

        case "Execute":
          // The whole entity, with its options and flags, goes to mServerCommand under the same
          // action name.
          mServerCommand.ExecuteAction("Execute", Entity);
          break;

      }
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);
      switch(e.Property)
      {
        // Checking EliminaDati locks all four include checkboxes and the advance options, clears
        // DatiPowerBI and reinitialises defaults with false; unchecking removes the same four
        // locks and reinitialises with true, so both branches must list the same values.
        case "EliminaDati":
          if(Entity.EliminaDati)
          {
            Opzioni.ReadonlyValues.Add("IncludiDefinitive");
            Opzioni.ReadonlyValues.Add("IncludiProvvisorie");
            Opzioni.ReadonlyValues.Add("IncludiPrevisionali");
            Opzioni.ReadonlyValues.Add("IncludiNonRegistrati");
            OpzioniAnticipi.IsReadOnly = true;
            Entity.DatiPowerBI = false;
            Entity.InizializzaDefault(false);
          }
          else
          {
            Opzioni.ReadonlyValues.Remove("IncludiDefinitive");
            Opzioni.ReadonlyValues.Remove("IncludiProvvisorie");
            Opzioni.ReadonlyValues.Remove("IncludiPrevisionali");
            Opzioni.ReadonlyValues.Remove("IncludiNonRegistrati");
            OpzioniAnticipi.IsReadOnly = false;
            Entity.InizializzaDefault(true);
          }
          break;
        case "IncludiDefinitive":
          // Turning off IncludiDefinitive also clears DatiPowerBI, matching what EliminaDati does.
          if(!Entity.IncludiDefinitive)
            Entity.DatiPowerBI = false;
          break;
      }

    }

    protected override MessageList OnBeforeAction(string action)
    {
      switch(action)
      {
        case "Execute":
          // Execute is validated only by CheckDati; base.OnBeforeAction is not consulted for it.
          return CheckDati();
      }
      return base.OnBeforeAction(action);
    }

    /// <summary>
    /// Returns an empty list when nothing was declined; each declined confirmation adds one
    /// "interrupted by user" message.
    /// </summary>
    private MessageList CheckDati()
    {
      MessageList ret = new MessageList();
      if(Entity.EliminaDati)
      {       
        if(ClientCommand.ShowUserMessage(new TextItem("Procedendo verranno eliminati tutti i dati relativi all'analisi Finanziaria. Si desidera continuare?"), UserMessageButton.YesNo) != UserMessageResult.Yes)
        {
          ret.Add(new MessageItem("Operazione interrotta dall'utente"));
        }
      }
      else
      {
        // Short-circuit order matters: the prompt appears only when forecast documents without
        // payment terms exist and no default PagamentoCashFlow is set, so most runs never ask.
        if(Entity.EsistonoDoCPrevisionaliNoCondizionePagamento && string.IsNullOrWhiteSpace(Entity.PagamentoCashFlow) && ClientCommand.ShowUserMessage(new TextItem("Esistono Documenti previsionali senza condizione di pagamento e non è stato definito un default nei Parametri Azienda. Tali documenti non verranno considerati nell'elaborazione. Si desidera continuare?"), UserMessageButton.YesNo) != UserMessageResult.Yes)
        {
          ret.Add(new MessageItem("Operazione interrotta dall'utente"));
        }
      }
      return ret;
    }

  }
}
