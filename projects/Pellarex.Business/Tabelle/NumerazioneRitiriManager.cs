using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Manager per la gestione delle NumerazioneRitiri
    /// </summary>
    public class NumerazioneRitiriManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public NumerazioneRitiriManager()
            : base()
        {

        }

        /// <summary>
        /// Entity gestito
        /// </summary>
        public NumerazioneRitiriEntity Entity
        {
            get { return (NumerazioneRitiriEntity)mEntity; }
        }

        /// <summary>
        /// Combo del tipo di famiglia documento
        /// </summary>
        public ComboControlDescriptor TipoFamigliaDocumento { get; protected set; }

        /// <summary>
        /// Descritore per l'anno
        /// </summary>
        public NumericControlDescriptor Anno { get; protected set; }

        /// <summary>
        ///Descrittore per la Numerazione
        /// </summary>
        public ControlDescriptor Numerazione { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            // Limits the year to the range 1900 to 2100.
            Anno.MaxValue = new decimal(2100);
            Anno.MinValue = new decimal(1900);
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "NumerazioneRitiriUtilizzata":
                    break;
                default:
                    break;
            }
        }
        protected override void OnAfterAction(string action)
        {

            // Read-only states are set only after Insert, Modify or Duplicate. Other actions leave
            // them as they are.
            if (action == "Insert" || action == "Modify" || action == "Duplicate")
            {
                AbilitaControlli(action);
            }
        }

        /// <summary>
        /// Abilita e disabilita i controlli in base all'action eseguita
        /// </summary>
        /// <param name="action">Indica l'action corrente</param>
        private void AbilitaControlli(string action)
        {
            // The year is editable only on a new or duplicated card and is locked on Modify.
            if (action == "Insert" || action == "Duplicate")
            {
                Anno.IsReadOnly = false;
            }
            else
            {
                Anno.IsReadOnly = true;
            }       

            AbilitaNumerazione();
        }

        /// <summary>
        /// Abilita o disabilita i controlli relativi alla Numerazione a seconda se la numerazione è già utilizzata
        /// </summary>
        private void AbilitaNumerazione()
        {
            // Once the numbering has been used it is locked, whatever the action.
            if (Entity.NumerazioneRitiriUtilizzata)
            {
                Numerazione.IsReadOnly = true;
            }
            else
            {
                Numerazione.IsReadOnly = false;
            }
        }
    }
}
