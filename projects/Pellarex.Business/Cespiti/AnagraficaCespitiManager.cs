/*
 * Drives the fixed-asset master-data form by reacting to data events on the bound entity. OnInit
 * binds the lookup views and filters and creates the command used later for server lookups. After
 * the data loads, and whenever the Intrastat "do not generate" flag changes, AbilitaIntrastat
 * clears and locks the Intrastat fields. A class change resets the subclass, and a category change
 * copies the asset type from the category and re-evaluates the location field. After insert or
 * modify, the read-only states are recomputed from the entity's current values.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Cespiti
{
    public class AnagraficaCespitiManager : UIManagerBase
    {
        /// <summary>
        /// Casts the base mEntity, so the base must hold an AnagraficaCespitiEntity or every access
        /// throws an invalid cast.
        /// </summary>
        public AnagraficaCespitiEntity Entity { get { return (AnagraficaCespitiEntity)mEntity; } }

        public CodeControlDescriptor SottoClasse { get; protected set; }

        public ControlDescriptor Ubicazione { get; protected set; }

        public CodeControlDescriptor Iva { get; protected set; }

        public CodeControlDescriptor CodNomenclatura { get; protected set; }

        public CodeControlDescriptor CodPaeseOrigine { get; protected set; }

        public CodeControlDescriptor CodUMSupplementare { get; protected set; }

        public ControlDescriptor AltriDatiInstrastat { get; protected set; }

        /// <summary>
        /// Created in OnInit and used by OnDataChanged for the category lookup, so OnInit must run
        /// before any data change is handled.
        /// </summary>
        protected CardCommand mServerCommand;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
            SottoClasse.ViewName = "SottoClasseCespiti";

            Iva.ViewName = "AliquoteIva";
            Iva.BrowserFilter = Iva_BrowserFilter;

            CodUMSupplementare.ViewName = "UnitaMisura";

            CodPaeseOrigine.ViewName = "Nazioni";

            CodNomenclatura.ViewName = "NomenclatureIntra";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            AbilitaIntrastat();
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits the subclass lookup to rows whose CodClasseCespite equals the current class,
            // which is why a class change must also clear the selected subclass.
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.ClasseCespite));
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (e.DataSlave == "DatiIntrastatCespiti")
            {
                if (e.Property == Constants.PropertyNames.NON_GENERARE_DATI_INTRASTAT)
                {
                    AbilitaIntrastat();
                }
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            CategorieCespiti categoria;

            switch (e.Property)
            {
                case Constants.PropertyNames.CLASSE_CESPITE:
                    // The subclass stays locked while the class is blank. The old subclass is
                    // cleared on every class change because it was chosen under the previous
                    // class's filter.
                    SottoClasse.IsReadOnly = String.IsNullOrWhiteSpace(Entity.ClasseCespite);
                    Entity.SottoClasseCespite = String.Empty;
                    break;
                case Constants.PropertyNames.CATEGORIA:

                    categoria = AlbeTorCommon.GetCategorieCespiti(mServerCommand.AlbeTor, Entity.Categoria);

                    // An invalid category leaves TipoCespite at its previous value, but the
                    // location state is still re-evaluated against it.
                    if (categoria.IsValid)
                    {
                        Entity.TipoCespite = categoria.TipoCespite;
                    }

                    // The same check also runs after insert and modify, so loaded and edited
                    // records follow the same rule.
                    AbilitaUbicazione();

                    break;
            };
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == Constants.Actions.INSERT || action == Constants.Actions.MODIFY)
            {
                AbilitaUbicazione();
                SottoClasse.IsReadOnly = String.IsNullOrWhiteSpace(Entity.ClasseCespite);
            }
        }

        private void AbilitaUbicazione()
        {
            // With a blank category neither the read-only state nor the location value is touched,
            // so both keep whatever they held before.
            if (!String.IsNullOrWhiteSpace(Entity.Categoria))
            {
                if (Entity.TipoCespite == TipologiaCespite.CESPITE)
                {
                    Ubicazione.IsReadOnly = false;
                }
                else
                {
                    // Any type other than CESPITE cannot carry a location, so the field is both
                    // locked and emptied. Example: switching to a category whose type is not
                    // CESPITE wipes a location typed earlier.
                    Ubicazione.IsReadOnly = true;
                    Entity.Ubicazione = String.Empty;
                }
            }
        }

        private void Iva_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The names in this pattern must match the two parameter names added below. It
                // lists VAT codes whose FineValidita is on or after the application date or is
                // null; with validity dates disabled, no filter is added.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
        }

        private void AbilitaIntrastat()
        {
            // The Intrastat values are wiped only when the flag is set. Clearing the flag leaves
            // the fields empty but editable again.
            if (Entity.DatiIntrastatCespiti.NonGenerareDatiIntrastat == true)
            {
                Entity.DatiIntrastatCespiti.Nomenclatura = string.Empty;
                Entity.DatiIntrastatCespiti.PaeseOrigine = string.Empty;
                Entity.DatiIntrastatCespiti.ProvinciaOrigine = string.Empty;
                Entity.DatiIntrastatCespiti.UnitaMisuraSupplementareDogana = string.Empty;
            }

            // The lock state follows the flag in both directions, so one call handles both loading
            // and toggling.
            AltriDatiInstrastat.IsReadOnly = Entity.DatiIntrastatCespiti.NonGenerareDatiIntrastat;
            CodNomenclatura.IsReadOnly = Entity.DatiIntrastatCespiti.NonGenerareDatiIntrastat;
            CodPaeseOrigine.IsReadOnly = Entity.DatiIntrastatCespiti.NonGenerareDatiIntrastat;
            CodUMSupplementare.IsReadOnly = Entity.DatiIntrastatCespiti.NonGenerareDatiIntrastat;
        }
    }
}
