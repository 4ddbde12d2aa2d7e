/*
 * Manages a deposit card by locking or unlocking the warehouse code and the coordinate settings
 * according to the deposit's fiscal and location-management flags. Whenever a control is locked,
 * the values that depend on it are cleared. On load only the warehouse code rule runs; both rules
 * run when their flag changes and after Modify.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class DepositiManager : UIManagerBase
    {
        #region Fields
        protected CardCommand mCommand;
        #endregion

        #region ControlDescriptors
        public CodeControlDescriptor CodMag { get; protected set; }
        public ControlDescriptor AbilitazioneCoordinate { get; protected set; }
        public RadiolistControlDescriptor Tipologia { get; protected set; }
        #endregion

        #region Constructor

        public DepositiManager()
        {

        }
        #endregion

        #region Properties
        public DepositiEntity Entity => (DepositiEntity)mEntity;
        #endregion

        #region Methods

        public override void OnInit()
        {
            base.OnInit();

            mCommand = CreateCommand<CardCommand>();

            CodMag.ViewName = "Magazzini";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            SetCodMag(Entity.Fiscale);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {

            switch (e.Property)
            {
                case "Fiscale":
                    SetCodMag(Entity.Fiscale);
                    break;
                case "GestisceUbicazioni":
                    SetNumeroCoordinate(Entity.GestisceUbicazioni);
                    break;
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // After Modify both rules are applied again, so the card's locks match the stored
            // flags.
            if (action == "Modify")
            {
                SetCodMag(Entity.Fiscale);
                SetNumeroCoordinate(Entity.GestisceUbicazioni);
            }
        }

        /// <summary>
        /// Without location management the coordinate switch is locked and optional locations are
        /// turned off. The coordinate count is reset to zero whenever the control ends up locked.
        /// </summary>
        protected void SetNumeroCoordinate(bool GestisceUbicazioni)
        {
            if (GestisceUbicazioni)
            {
                AbilitazioneCoordinate.IsReadOnly = false;
            }
            else
            {
                AbilitazioneCoordinate.IsReadOnly = true;
                Entity.UbicazioniFacoltative = false;
            }

            if (AbilitazioneCoordinate.IsReadOnly)
            {
                Entity.NumeroCoordinate = 0;
            }
        }


        /// <summary>
        /// A non-fiscal deposit locks the warehouse code and clears it to an empty string. A fiscal
        /// deposit unlocks the code and keeps its value.
        /// </summary>
        protected void SetCodMag(bool fiscale)
        {
            CodMag.IsReadOnly = !fiscale;
            if (!fiscale)
            {
                Entity.Magazzino = string.Empty;
            }
        }

        #endregion
    }
}
