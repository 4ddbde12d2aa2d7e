/*
 * Manages the nature-to-rate association card. OnInit creates a CardCommand, and action
 * permissions refuse Insert and Delete.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class AssociaNatureAliquoteManager : UIManagerBase
    {
        protected CardCommand mCommand;

        public AssociaNatureAliquoteManager()
        {
        }

        public AssociaNatureAliquoteEntity Entity { get { return mEntity as AssociaNatureAliquoteEntity; } }

        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();
        }

        /// <summary>
        /// Names are compared exactly and case-sensitively. Insert and Delete are refused without
        /// asking the base, and every other action gets the base answer.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if (action == "Insert" || action == "Delete")
                return false;

            return base.OnAllowAction(action);
        }
    }
}
