/*
 * Manager for a second report screen: OnInit creates a ReportCommand and binds the Variazioni code
 * control to the VariazioniIva view.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
public class VariazioniIvaReportManager : UIManagerBase
{
    protected ReportCommand mServerCommand;
    
    public VariazioniIvaReportEntity Entity {
        get {
          return (VariazioniIvaReportEntity)mEntity;
        }
    }

    public CodeControlDescriptor Variazioni { get; protected set; }

    public VariazioniIvaReportManager()
    {
    }
    
    public override void OnInit()
    {
        mServerCommand = CreateCommand<ReportCommand>();
        // Variazioni must already be assigned when OnInit runs, since it is dereferenced here.
        Variazioni.ViewName = "VariazioniIva";
    }
}
}
