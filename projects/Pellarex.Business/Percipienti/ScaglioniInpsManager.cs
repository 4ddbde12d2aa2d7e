/*
 * Manages the INPS bracket card. OnDataLoaded and ModificaPercentualeRiduzione lock the
 * PercRiduzione control while PercentualeInps is zero, so a reduction goes only with a nonzero
 * INPS percentage.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Percipienti
{
    public class ScaglioniInpsManager : UIManagerBase
    {
        #region fields
        protected CardCommand mServerCommand;
        #endregion

        #region properties

        public ScaglioniInpsEntity Entity
        {
            get { return (ScaglioniInpsEntity)mEntity; }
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
            PercRiduzione.IsReadOnly = Entity.PercentualeInps == 0;
        }

        /// <summary>
        /// Reacts only to PercentualeInps; a change to any other property leads to no action here.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            if (e.Property == "PercentualeInps")
            {
                ModificaPercentualeRiduzione();
            }
        }

        /// <summary>
        /// Zero locks PercRiduzione and resets PercentualeRiduzione to 0. A nonzero value unlocks
        /// it and keeps any earlier reduction.
        /// </summary>
        private void ModificaPercentualeRiduzione()
        {
            if (Entity.PercentualeInps == 0)
            {
                PercRiduzione.IsReadOnly = true;
                Entity.PercentualeRiduzione = 0;
            }
            else
            {
                PercRiduzione.IsReadOnly = false;
            }
        }

        #endregion
    }
}
