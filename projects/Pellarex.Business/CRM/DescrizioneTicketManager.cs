/*
 * Shows a ticket's description in a modal window as read-only text, with no actions beyond those
 * of the base class.
 */
using Pellarex.EstroAF;

namespace  Pellarex.CRM;

public class DescrizioneTicketManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public DescrizioneTicketManager()
      : base()
    {
    }


    #region Properties

    public new DescrizioneTicketEntity Entity
    {
        get { return (DescrizioneTicketEntity)this.mEntity; }
    }


    public ControlDescriptor DescrizioneTicket { get; protected set; }
    #endregion

    public override void OnInit()
    {
        this.mServerCommand = this.CreateCommand<ModalCommand>();

        this.DescrizioneTicket.IsReadOnly = true;
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
    }

    protected override void OnAction(string action)
    {
        base.OnAction(action);
    }
}
