/*
 * Drives the card for commission categories, showing or hiding parts of the form according to the
 * selected scale type. AbilitaDynamicContainers turns the entity's TipoScalaProvvigione into a set
 * of hidden containers. It runs after data loads and again whenever that property changes, so the
 * layout follows both the stored value and the edited one. After Modify the scale-type radio list
 * is locked and after Insert it is editable, so the type can be chosen on new records only.
 */
namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Enum;

    /// <summary>
    /// CategorieProvvigioni (Manager component of CategorieProvvigioni)
    ///</summary>
    public class CategorieProvvigioniManager : UIManagerBase
    {
        /// <summary>
        /// Entity (Main entity)
        ///</summary>
        public CategorieProvvigioniEntity Entity => (CategorieProvvigioniEntity)this.mEntity;
        
        /// <summary>
        /// TipoScalaProvvigioni 
        ///</summary>
        public RadiolistControlDescriptor TipoScalaProvvigioni 
        { 
            get;
            protected set;
        }

        /// <summary>
        /// mServerCommand
        ///</summary>
        protected CardCommand mServerCommand;
        
        /// <summary>
        /// OnInit (AF internal method)
        ///</summary>
        public override void OnInit()
        {
            // mServerCommand is automatic created
            mServerCommand = CreateCommand<CardCommand>();
        }
    
        /// <summary>
        /// OnDataLoaded 
        ///</summary>
        protected override void OnDataLoaded()
        {
            // Please, don't remove the call to base.OnDataLoaded();
            base.OnDataLoaded();
            // Runs after the base load so the hidden containers match the freshly loaded scale
            // type.
            this.AbilitaDynamicContainers();
        }
		
        /// <summary>
        /// OnDataChanged (AF internal method)
        ///</summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The property name is compared as a string and must match the entity property
            // TipoScalaProvvigione, not the descriptor name TipoScalaProvvigioni.
            if (e.Property == "TipoScalaProvvigione")
            {
                this.AbilitaDynamicContainers();
            }
        }

        /// <summary>
        /// OnAfterAction (AF internal method)
        ///</summary>
        protected override void OnAfterAction(string action)
        {
            switch (action)
            {
                case "Modify":
                    // An existing category keeps its scale type; any other action leaves the
                    // read-only state as it was.
                    this.TipoScalaProvvigioni.IsReadOnly = true;
                    break;
                case "Insert":
                    this.TipoScalaProvvigioni.IsReadOnly = false;
                    break;
            }
            base.OnAfterAction(action);
        }

        /// <summary>
        /// AbilitaDynamicContainers
        ///</summary>
        private void AbilitaDynamicContainers()
        {
            // The list is cleared first so containers hidden for a previous type don't stay hidden
            // after the type changes.
            this.DynamicContainers.HiddenContainers.Clear();
            switch (this.Entity.TipoScalaProvvigione)
            {
                // Each case hides the two containers its type doesn't use: Nessuna leaves only
                // PercentualeFissa visible, ValoreUnitario only ScalaValori, PercentualeSconto
                // only ScalaSconti.
                case TipoScalaProvvigione.Nessuna:
                    this.DynamicContainers.HiddenContainers.Add("ScalaSconti");
                    this.DynamicContainers.HiddenContainers.Add("ScalaValori");
                    break;
                case TipoScalaProvvigione.ValoreUnitario:
                    this.DynamicContainers.HiddenContainers.Add("ScalaSconti");
                    this.DynamicContainers.HiddenContainers.Add("PercentualeFissa");
                    break;
                case TipoScalaProvvigione.PercentualeSconto:
                    this.DynamicContainers.HiddenContainers.Add("ScalaValori");
                    this.DynamicContainers.HiddenContainers.Add("PercentualeFissa");
                    break;
                // Any other value leaves every container visible.
                default:
                    break;
            }
            
        }
    }}
