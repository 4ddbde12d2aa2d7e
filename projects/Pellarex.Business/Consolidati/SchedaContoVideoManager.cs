/*
 * Sets up a searchable list of movements for one account, with read-only Dare, Avere and Saldo
 * fields. OnInit configures the account, causal, period and company lookups and the movement list.
 * "Refresh" sends the entity to the server command's "Refresh" action. TipoStampa decides, on load
 * and whenever it changes, which of two result containers is hidden. Selecting a movement opens
 * its ScrittureBilanci card.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;

namespace Pellarex.Consolidati;

/// <summary>
/// Esegue l’impostazione iniziale dell’Entity, dei descrittori dei controlli e delle risorse.
/// </summary>
public class SchedaContoVideoManager : UIManagerBase
{
    /// <summary>
    /// Created in OnInit; EseguiRicerca calls it, so a refresh before OnInit would fail.
    /// </summary>
    protected DataViewCommand mServerCommand;
    public SchedaContoVideoEntity Entity => mEntity as SchedaContoVideoEntity;
    public CodeControlDescriptor CodCausale { get; protected set; }
    public CodeControlDescriptor Periodo { get; protected set; }
    public CodeControlDescriptor Azienda { get; protected set; }
    public ListViewControlDescriptor ListMovimenti { get; protected set; }
    public ListViewControlDescriptor ListContropartite { get; protected set; }
    public ControlDescriptor DareScheda { get; protected set; }
    public ControlDescriptor AvereScheda { get; protected set; }
    public ControlDescriptor SaldoScheda { get; protected set; }
    public CodeControlDescriptor CodConto { get; protected set; }
    protected bool mInValuta = false;

    public SchedaContoVideoManager()
    {
    }

    public override void OnInit()
    {
        base.OnInit();
        this.mServerCommand = this.CreateCommand<DataViewCommand>();
        // This mask is replaced a few lines below by the consolidated-account mask, which is the
        // one the control keeps.
        this.CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
        this.DareScheda.IsReadOnly = true;
        this.AvereScheda.IsReadOnly = true;
        this.SaldoScheda.IsReadOnly = true;
        this.CodConto.BrowserStart = UIUtility.BrowserStartPDCAggregato;
        this.CodConto.Mask = CurrentUserContext.MaskContoConsolidato(UserContext.Current);
        this.CodConto.ViewName = "PianoDeiContiAggregato";
        this.CodConto.BrowserFilter = this.Conto_BrowserFilter;

        this.CodCausale.ViewName = "CausaliScritture";
        this.Periodo.ViewName = "PeriodiBilanci";
        this.Azienda.ViewName = "PerimetroConsolidamento";
        this.ListMovimenti.UserSelect = this.ListMovimenti_UserSelect;
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        this.AbilitaSchedaRisultato();
    }

    /// <summary>
    /// Only "Modify" is checked. If ListMovimenti has no current item, it returns an error tied to
    /// "GridTeste"; every other case returns null.
    /// </summary>
    protected override MessageList OnBeforeAction(string action)
    {
        string str = action;
        if (str != "Modify" || this.RigaSelezionata())
            return (MessageList)null;
        return new MessageList()
        {
            new MessageItem("Selezionare una registrazione", -1, "GridTeste")
        };
    }

    /// <summary>
    /// "Modify" is never allowed, and every other action is allowed without consulting the base
    /// class.
    /// </summary>
    protected override bool OnAllowAction(string action)
    {
        return action != "Modify";
    }

    /// <summary>
    /// Only "Refresh" reaches EseguiRicerca. "NuovaPNC" and every other action return at once, and
    /// the base class is not called.
    /// </summary>
    protected override void OnAction(string action)
    {
        if (action == "NuovaPNC" || action != "Refresh")
            return;
        this.EseguiRicerca();
    }

    /// <summary>
    /// A TipoStampa change only swaps the result containers and skips the base handling; any other
    /// property goes to the base class.
    /// </summary>
    protected override void OnDataChanged(DataChangedEventArgs e)
    {
        if (e.Property == "TipoStampa")
        {
            this.AbilitaSchedaRisultato();
        }
        else
        {
            base.OnDataChanged(e);
        }
    }

    private bool RigaSelezionata()
    {
        return this.ListMovimenti.CurrentItem != null;
    }

    private void EseguiRicerca()
    {
        this.mServerCommand.ExecuteAction("Refresh", (AbstractDataViewEntity)this.Entity);
    }

    private void Conto_BrowserFilter(BrowserFilterArg arg)
    {
        arg.Filters.Add(new DataParameter("TipoConto", "TipoConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, (object)TipologiaContoAggregato.Conto));
    }
    /// <summary>
    /// Keeps one of "Risultati" and "RisultatiSintetica" hidden. With Sintetica, "Risultati" is
    /// hidden and "RisultatiSintetica" shown; any other TipoStampa does the reverse. The Contains
    /// checks stop a name from being added twice or removed when absent.
    /// </summary>
    private void AbilitaSchedaRisultato()
    {
        if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
        {
            if (this.DynamicContainers.HiddenContainers.Contains("RisultatiSintetica"))
                this.DynamicContainers.HiddenContainers.Remove("RisultatiSintetica");
            if (!this.DynamicContainers.HiddenContainers.Contains("Risultati"))
                this.DynamicContainers.HiddenContainers.Add("Risultati");
        }
        else
        {
            if (this.DynamicContainers.HiddenContainers.Contains("Risultati"))
                this.DynamicContainers.HiddenContainers.Remove("Risultati");
            if (!this.DynamicContainers.HiddenContainers.Contains("RisultatiSintetica"))
                this.DynamicContainers.HiddenContainers.Add("RisultatiSintetica");
        }
    }

    /// <summary>
    /// Opens the ScrittureBilanci card for the selected movement's IdScrittura and leaves this
    /// window open.
    /// </summary>
    private void ListMovimenti_UserSelect(UserSelectArg arg)
    {
        arg.CloseWindow = false;
        RigaMovimentiSchedaContoVideo currentItem = arg.CurrentItem as RigaMovimentiSchedaContoVideo;
        this.ClientCommand.ShowCard("ScrittureBilanci", (object)currentItem.IdScrittura);
    }
}
