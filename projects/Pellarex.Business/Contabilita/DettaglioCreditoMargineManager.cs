/*
 * Holds a detail entity for a margin credit and only creates the modal server command at startup;
 * it adds no action or data handling.
 */
using Pellarex.EstroAF;
namespace Pellarex.Contabilita;

public class DettaglioCreditoMargineManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public DettaglioCreditoMargineEntity Entity => (DettaglioCreditoMargineEntity)mEntity;

    public DettaglioCreditoMargineManager()
    {
    }

    public override void OnInit()
    {
        mServerCommand = CreateCommand<ModalCommand>();
    }
}
