/*
 * Manager for the scritture-bilanci detail window. OnInit creates the modal server command, data
 * loading defers to the base class, and OnBeforeAction adds no messages of its own.
 */
using Pellarex.EstroAF;

namespace Pellarex.Consolidati;

public class DettaglioScrittureBilanciManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public DettaglioScrittureBilanciEntity Entity => mEntity as DettaglioScrittureBilanciEntity;
    public DettaglioScrittureBilanciManager()
    {
        
    }

    public override void OnInit()
    {
        base.OnInit();
        mServerCommand = CreateCommand<ModalCommand>();
    }
    
    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
    }
    /// <summary>
    /// Returns null for every action, "Generate" included.
    /// </summary>
    protected override MessageList OnBeforeAction(string action)
    {
        MessageList m = null;
        if (action == "Generate")
        {
            return m;
        }
        return null;
    }
}
