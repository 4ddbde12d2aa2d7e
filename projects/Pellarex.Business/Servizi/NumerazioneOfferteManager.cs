/*
 * Card screen for an offer numbering record that locks its identifying fields according to the
 * edit action. OnAfterAction forwards Insert, Duplicate and Modify to AbilitaControlli. The first
 * two open TipoOfferta, CodClasse, Anno and PrefissoSuffisso, while Modify freezes the first three
 * and ties PrefissoSuffisso to ClasseOffertaUtilizzata. Descrizione is never locked or unlocked
 * here, and OnDataLoaded adds nothing beyond the base behaviour.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    public class NumerazioneOfferteManager : UIManagerBase
    {
        #region Member Variables

        protected CardCommand mServerCommand;

        #endregion

        #region Constructors and Destructors

        public NumerazioneOfferteManager() { }

        #endregion

        #region Properties
        public NumerazioneOfferteEntity Entity
        {
            // Direct cast, so an entity of another type throws InvalidCastException.
            get { return (NumerazioneOfferteEntity)mEntity; }
        }

        public ComboControlDescriptor TipoOfferta
        {
            get;
            protected set;
        }

        public ControlDescriptor CodClasse
        {
            get;
            protected set;
        }

        /// <summary>
        /// Numeric year control; unlike the order numbering screens, this class sets no range on
        /// it.
        /// </summary>
        public NumericControlDescriptor Anno
        {
            get;
            protected set;
        }

        public ControlDescriptor Descrizione
        {
            get;
            protected set;
        }

        public ControlDescriptor PrefissoSuffisso
        {
            get;
            protected set;
        }
        #endregion

        #region Methods

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();              
        }

        protected override void OnAfterAction(string action)
        {
            // Duplicate unlocks the key fields like Insert.
            if (action == "Insert" || action == "Duplicate" || action == "Modify")
            {
                this.AbilitaControlli(action);
            }
        }

        private void AbilitaControlli(string action)
        {
            // Duplicate opens PrefissoSuffisso even when the copied record has
            // ClasseOffertaUtilizzata set; only Modify looks at that flag.
            if (action == "Insert" || action == "Duplicate")
            {
                TipoOfferta.IsReadOnly = false;
                CodClasse.IsReadOnly = false;
                Anno.IsReadOnly = false;
                PrefissoSuffisso.IsReadOnly = false;
            }
            else
            {
                // On Modify, type, class and year are frozen.
                TipoOfferta.IsReadOnly = true; ;
                CodClasse.IsReadOnly = true;
                Anno.IsReadOnly = true;
                // PrefissoSuffisso stays editable only while ClasseOffertaUtilizzata is false.
                PrefissoSuffisso.IsReadOnly = this.Entity.ClasseOffertaUtilizzata;
            }

        }
        

        #endregion
    }
}
