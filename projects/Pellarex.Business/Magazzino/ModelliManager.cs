/*
 * Manages the model card form: OnInit creates its card command and binds the brand code lookup to
 * the Marche view, and Entity returns the bound data as ModelliEntity, or null otherwise.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;


namespace Pellarex.Magazzino
{
    public class ModelliManager : UIManagerBase
    {
        protected CardCommand mCommand;
        public ModelliManager()
        {

        }
        public CodeControlDescriptor CodMarca { get; protected set; }
        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();
            CodMarca.ViewName = "Marche";
        }

        public ModelliEntity Entity { get { return mEntity as ModelliEntity; } }
    }
}
