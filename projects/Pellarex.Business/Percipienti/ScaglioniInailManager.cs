/*
 * Manages the INAIL bracket card. After loading, and whenever PercentualeInail changes, the
 * PercRiduzione control is locked while the INAIL percentage is zero.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Percipienti
{
    public class ScaglioniInailManager : UIManagerBase
    {
        #region fields
        protected CardCommand mServerCommand;
        #endregion

        #region properties

        public ScaglioniInailEntity Entity
        {
            get { return (ScaglioniInailEntity)mEntity; }
        }
        public ControlDescriptor PercRiduzione { get; protected set; }
        #endregion

        #region methods

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            PercRiduzione.IsReadOnly = Entity.PercentualeInail == 0;
        }

        /// <summary>
        /// A PercentualeInail change is handled only here and is not passed to base.OnDataChanged.
        /// Zero also resets PercentualeRiduzione to 0, while a nonzero value unlocks it and keeps
        /// its value. Other properties go to the base handler.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            if (e.Property == "PercentualeInail")
            {
                if (Entity.PercentualeInail == 0)
                {
                    Entity.PercentualeRiduzione = 0;
                    PercRiduzione.IsReadOnly = true;
                }
                else
                {
                    PercRiduzione.IsReadOnly = false;
                }
            }
            else
            {
                base.OnDataChanged(e);
            }
        }
        #endregion
    }
}
