/*
 * Card screen for an order numbering record that keeps manual and automatic numbering consistent.
 * When NumerazioneManuale changes to manual, the automatic counters are cleared, and
 * AbilitaNumerazione runs after any change of that flag. After Insert, Modify or Duplicate,
 * AbilitaControlli sets the key-field locks and then calls the same method. AbilitaNumerazione
 * therefore decides the Numerazione lock on both paths, and ClasseOrdineUtilizzata can lock it
 * whatever the manual flag says. Anno is bounded at init.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    public class NumerazioneOrdiniManager : UIManagerBase
    {
        #region Member Variables

        protected CardCommand mServerCommand;

        #endregion

        #region Constructors and Destructors

        #endregion

        #region Properties
        public NumerazioneOrdiniEntity Entity
        {
            // Direct cast, so an entity of another type throws rather than returning null.
            get { return (NumerazioneOrdiniEntity)mEntity; }
        }

        public NumerazioneOrdiniManager() { }

        public ComboControlDescriptor TipoOrdine
        {
            get;
            protected set;
        }

        public NumericControlDescriptor Anno
        {
            get;
            protected set;
        }

        public ControlDescriptor Numerazione
        {
            get;
            protected set;
        }

        public ControlDescriptor NumerazioneManuale
        {
            get;
            protected set;
        }
        
        public ControlDescriptor CodClasse
        {
            get;
            protected set;
        }
        #endregion

        #region Methods

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<CardCommand>();

            // The Anno control accepts only 1900 to 2100.
            Anno.MaxValue = 2100;
            // These bounds constrain the control only; the entity's year is not checked in this
            // class.
            Anno.MinValue = 1900;
        }

        /// <summary>
        /// Only NumerazioneManuale is handled; a change to any other property has no effect here.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "NumerazioneManuale":
                    // Switching to manual numbering wipes prefix, suffix, last date and last
                    // number. Switching back does not restore them.
                    if (Entity.NumerazioneManuale)
                    {
                        this.Entity.Prefisso = string.Empty;
                        this.Entity.Suffisso = string.Empty;
                        this.Entity.UltimaData = DBHelper.NullDateValue;
                        this.Entity.UltimoNumero = 0;
                    }
                    this.AbilitaNumerazione();
                    break;
                default:
                    break;
            }

        }

        protected override void OnAfterAction(string action)
        {
            if (action == "Insert" || action == "Modify" || action == "Duplicate")
            {
                this.AbilitaControlli(action);
            }
        }

        private void AbilitaControlli(string action)
        {
            // Duplicate counts as a new record, so the copy can take a different TipoOrdine,
            // CodClasse or Anno.
            if (action == "Insert" || action=="Duplicate")
            {
                TipoOrdine.IsReadOnly = false;
                CodClasse.IsReadOnly = false;
                Anno.IsReadOnly = false;
            }
            else
            {
                TipoOrdine.IsReadOnly = true;
                CodClasse.IsReadOnly = true;
                Anno.IsReadOnly = true;
            }

            // Runs after the key locks, and also from the NumerazioneManuale change, so both paths
            // share one rule.
            this.AbilitaNumerazione();

        }

        /// <summary>
        /// Numerazione is editable only for automatic numbering. ClasseOrdineUtilizzata then
        /// overrides and locks both it and NumerazioneManuale, and NumerazioneManuale is never
        /// unlocked here.
        /// </summary>
        private void AbilitaNumerazione()
        {
            // Example: manual on and ClasseOrdineUtilizzata off locks Numerazione and leaves
            // NumerazioneManuale as it was. Both off opens Numerazione. ClasseOrdineUtilizzata on
            // locks both controls whatever the manual flag.
            if (this.Entity.NumerazioneManuale)
            {
                Numerazione.IsReadOnly = true;
            }
            else
            {
                Numerazione.IsReadOnly = false;
            }

            if (this.Entity.ClasseOrdineUtilizzata)
            {
                this.NumerazioneManuale.IsReadOnly = true;
                Numerazione.IsReadOnly = true;
            }

        }
        #endregion
    }
}
