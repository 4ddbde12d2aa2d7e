/*
 * Manager for a report screen: OnInit creates its report command and binds the Tributi code
 * control to the TributiIva view.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
public class TributiIvaReportManager : UIManagerBase
{
    protected ReportCommand mServerCommand;
    
    public TributiIvaReportEntity Entity {
        get {
          // The cast throws if mEntity holds another entity type.
          return (TributiIvaReportEntity)mEntity;
        }
    }

    public CodeControlDescriptor Tributi { get; protected set; }

    public TributiIvaReportManager()
    {
    }
    
    public override void OnInit()
    {
        mServerCommand = CreateCommand<ReportCommand>();
        Tributi.ViewName = "TributiIva";
    }
}
}
