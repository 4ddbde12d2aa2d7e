/*
 * Manages a card of default units of measure, where each grid row converts the entity's base unit
 * into a secondary unit through two quantities and a FattoreConversione. On load, rows whose
 * quantities are both zero get them rebuilt from the stored factor. While editing, blank fields
 * get defaults and the factor is recomputed from the quantities. Every load, row edit or grid move
 * refreshes EsempioConversione with a text like "12 KG = 1 CF". The UMPrincipale lookup is locked
 * once rows are edited, and unlocked after deleting the last row of an unchanged entity.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    public class UnitaMisuraDefaultManager : UIManagerBase
    {
        #region Protected

        protected CardCommand mCommand = null;

        #endregion

        #region Properties

        /// <summary>
        /// A direct cast: an entity of another type throws InvalidCastException instead of yielding
        /// null.
        /// </summary>
        public UnitaMisuraDefaultEntity Entity { get { return (UnitaMisuraDefaultEntity)mEntity; } }

        public GridControlDescriptor Righe { get; protected set; }
        public CodeControlDescriptor UMPrincipale { get; protected set; }

        #endregion

        #region Ctor

        public UnitaMisuraDefaultManager()
            : base()
        {
        }

		#endregion

		#region Methods

        private void Righe_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // Assumes every grid item is a RigaUnitaMisuraDefault; the cast throws otherwise.
            RigaUnitaMisuraDefault riga = (RigaUnitaMisuraDefault)arg.CurrentItem;
            
            VisualizzaEsempioConversioneUnita(riga);
        }
        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();

            Righe.CurrentPositionChanged = Righe_CurrentPositionChanged;
            Righe.AfterDelete = Righe_AfterDelete;

            UMPrincipale.ViewName = "UnitaMisura";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // With no rows, the quantity rebuild is skipped and the example is left unchanged.
            // Otherwise the first row seeds the example.
            if (Entity.RigheUnitaMisuraDefault.Count > 0)
            {
                LeggiColonneUnbound();
                RigaUnitaMisuraDefault riga = Entity.RigheUnitaMisuraDefault[0];

                if (riga != null)
                {
                    VisualizzaEsempioConversioneUnita(riga);
                }
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "RigheUnitaMisuraDefault")
            {
                RigaUnitaMisuraDefault riga = e.CurrentItem as RigaUnitaMisuraDefault;

                // The first row edit locks UMPrincipale. Only Righe_AfterDelete unlocks it again.
                if (UMPrincipale.IsReadOnly == false
                    && Entity.RigheUnitaMisuraDefault.Count() > 0)
                {
                    UMPrincipale.IsReadOnly = true;
                }

                // Each default skips the property being edited, so a value the user has just
                // typed, even zero or blank, is not overwritten on that edit. A blank unit takes
                // the entity's base unit, and a zero quantity becomes 1.
                if (e.Property != "UnitaMisuraBase" && string.IsNullOrWhiteSpace(riga.UnitaMisuraBase))
                {
                    riga.UnitaMisuraBase = Entity.UnitaMisuraBase;
                }

                if (e.Property != "QuantitaUnitaMisuraBase" && riga.QuantitaUnitaMisuraBase == 0.0M)
                {
                    riga.QuantitaUnitaMisuraBase = 1.0M;
                }

                if (e.Property != "QuantitaUnitaMisuraSecondaria" && riga.QuantitaUnitaMisuraSecondaria == 0.0M)
                {
                    riga.QuantitaUnitaMisuraSecondaria = 1.0M;
                }

                // The factor is recomputed only when a quantity changes: base / secondary. For
                // example, 12 and 1 give 12, and 1 and 4 give 0.25. A secondary quantity of zero
                // or less gives 1.
                if (e.Property == "QuantitaUnitaMisuraBase" || e.Property == "QuantitaUnitaMisuraSecondaria")
                {
                    if (riga.QuantitaUnitaMisuraSecondaria > 0.0M)
                    {
                        riga.FattoreConversione = riga.QuantitaUnitaMisuraBase / riga.QuantitaUnitaMisuraSecondaria;
                    }
                    else
                    {
                        riga.FattoreConversione = 1.0M;
                    }
                }

                VisualizzaEsempioConversioneUnita(riga);                
            }
        }

        private void Righe_AfterDelete(AfterDeleteArg arg)
        {   
            // Unlocks the main unit only when the last row is gone and the entity state is
            // Unchanged.
            if (UMPrincipale.IsReadOnly
                && Entity.State == EntityState.Unchanged
                && Entity.RigheUnitaMisuraDefault.Count() == 0)
            {
                UMPrincipale.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Formats both quantities with the user's quantity format and pairs them with the entity's
        /// base unit and the row's secondary unit, in the form "{base qty} {base unit} = {secondary
        /// qty} {secondary unit}".
        /// </summary>
        private void VisualizzaEsempioConversioneUnita(RigaUnitaMisuraDefault riga)
        {
            FormatInfo quantita = CurrentUserContext.Quantita(UserContext.Current);

            string quantitaUnitaMisuraBase = riga.QuantitaUnitaMisuraBase.ToString(quantita);
            string quantitaUnitaMisuraSecondaria = riga.QuantitaUnitaMisuraSecondaria.ToString(quantita);

            string unitaMisuraBase = Entity.UnitaMisuraBase;
            string unitaMisuraSecondaria = riga.UnitaMisuraSecondaria;

            TextItem esempio = new TextItem("{0} {1} = {2} {3}", -1, quantitaUnitaMisuraBase, unitaMisuraBase, quantitaUnitaMisuraSecondaria, unitaMisuraSecondaria);

            Entity.EsempioConversione = esempio;
        }

        private void LeggiColonneUnbound()
        {
            // Inverts the stored factor for rows whose quantities are both zero. A factor of 12
            // gives 12 base to 1 secondary, 0.25 gives 1 to 4, and zero or less gives 1 to 1. Rows
            // that already have quantities keep them.
            foreach (RigaUnitaMisuraDefault riga in
                Entity.RigheUnitaMisuraDefault.Where(a => a.QuantitaUnitaMisuraBase == 0.0M && a.QuantitaUnitaMisuraSecondaria == 0.0M))
            {
                if (riga.FattoreConversione >= 1.0M)
                {
                    riga.QuantitaUnitaMisuraBase = riga.FattoreConversione;
                    riga.QuantitaUnitaMisuraSecondaria = 1.0M;
                }
                else
                {
                    riga.QuantitaUnitaMisuraBase = 1.0M;

                    if (riga.FattoreConversione > 0.0M)
                    {
                        riga.QuantitaUnitaMisuraSecondaria = 1.0M / riga.FattoreConversione;
                    }
                    else
                    {
                        riga.QuantitaUnitaMisuraSecondaria = 1.0M;
                    }

                }
            }
        }

        #endregion
    }
}
