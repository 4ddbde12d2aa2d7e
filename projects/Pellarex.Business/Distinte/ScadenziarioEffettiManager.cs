using System.Collections.Generic;

using Pellarex.EstroAF;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Manager dello scadenziario effetti
    /// </summary>
    public class ScadenziarioEffettiManager : PortafoglioEffettiManager
    {
        #region Propietà

        /// <summary>
        /// Riferimento all'Entity
        /// </summary>
        public new ScadenziarioEffettiEntity Entity
        {
            // This hides the base Entity. Both read the same mEntity, and code in the base class
            // keeps its own typed view.
            get
            {
                return mEntity as ScadenziarioEffettiEntity;
            }
        }

        /// <summary>
        /// Riferimento ai radioButton per gli stati dell'effetto
        /// </summary>
        public RadiolistControlDescriptor ControlliStato
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento ai radioButton per gli effetti da considerare
        /// </summary>
        public RadiolistControlDescriptor ControlliConsideraEffetti
        {
            get;
            protected set;
        }

        #endregion Propietà


        #region Eventi overridati

        /// <summary>
        /// Scatta dopo il caricamento dati del modal
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The radio states must match the loaded check values before the user touches
            // anything.
            AbilitaControlli();
        }

        /// <summary>
        /// Scatta al cambio di un dato
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler fills the client, bank and payment type descriptions.
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Emesso":
                case "DaEmettere":

                    AbilitaControlli();

                    break;
            }
        }
        #endregion Eventi overridati


        #region Metodi Privati

        /// <summary>
        /// Cambia lo stato dei radioButton in base ai valori presenti sui check
        /// </summary>
        private void AbilitaControlli()
        {
            // Both lists are rebuilt from scratch on every call, so the result depends only on the
            // current Emesso and DaEmettere values.
            this.ControlliStato.ReadonlyValues.Clear();
            this.ControlliConsideraEffetti.ReadonlyValues.Clear();

            // The effect states are selectable only with Emesso checked and DaEmettere not. Emesso
            // with DaEmettere leaves the states locked and the consider options free. Both
            // unchecked locks both groups.
            if (this.Entity.Emesso && !this.Entity.DaEmettere)
            {
                this.ControlliStato.ReadonlyValues.Remove((int)Enum.StatoEffetto.Effetto);
                this.ControlliStato.ReadonlyValues.Remove((int)Enum.StatoEffetto.Insoluto);
                this.ControlliStato.ReadonlyValues.Remove((int)Enum.StatoEffetto.EffettoProtestato);
                this.ControlliStato.ReadonlyValues.Remove((int)Enum.StatoEffetto.PagatoInContanti);
            }
            else
            {
                this.ControlliStato.ReadonlyValues.Add((int)Enum.StatoEffetto.Effetto);
                this.ControlliStato.ReadonlyValues.Add((int)Enum.StatoEffetto.Insoluto);
                this.ControlliStato.ReadonlyValues.Add((int)Enum.StatoEffetto.EffettoProtestato);
                this.ControlliStato.ReadonlyValues.Add((int)Enum.StatoEffetto.PagatoInContanti);
            }

            // The consider-effects options apply only when DaEmettere is checked.
            if (!this.Entity.DaEmettere)
            {
                this.ControlliConsideraEffetti.ReadonlyValues.Add((int)EffettidaEmettere.SoloEffetti);
                this.ControlliConsideraEffetti.ReadonlyValues.Add((int)EffettidaEmettere.EscludiEffetti);
                this.ControlliConsideraEffetti.ReadonlyValues.Add((int)EffettidaEmettere.TuttoIlPortafoglioEffetti);
            }
            else
            {
                this.ControlliConsideraEffetti.ReadonlyValues.Remove((int)EffettidaEmettere.SoloEffetti);
                this.ControlliConsideraEffetti.ReadonlyValues.Remove((int)EffettidaEmettere.EscludiEffetti);
                this.ControlliConsideraEffetti.ReadonlyValues.Remove((int)EffettidaEmettere.TuttoIlPortafoglioEffetti);
            }
        }

        #endregion Metodi Privati
    }
}
