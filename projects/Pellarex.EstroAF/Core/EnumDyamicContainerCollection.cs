namespace Pellarex.EstroAF.Core
{
    public class EnumDyamicContainerCollection : EnumCollection<DynamicContentItem>
    {
        /// <summary>
        /// Looks up by SearchName and returns null when no item has that name.
        /// </summary>
        public DynamicContentItem this[string name]
        {
            get
            {
                return FindByName(name);
            }
        }

        public DynamicContentItem SelectedItem
        {
            get
            {
                // Null when nothing is selected or when AllowMultipleSelection is true.
                return ((ITrustedCollectionAccessor<DynamicContentItem>)this).SelectedItem;
            }
        }


        /// <summary>
        /// Elenco dei nomi dei controlli aggregati nascosti e nell'ordine di come sono nella griglia
        /// </summary>
        public Pellarex.EstroAF.Items.ItemList<string> HiddenContainers
        {
            get
            {
                // Always the same instance, created with the collection, so callers edit it in
                // place.
                return mHiddenContainers;
            }
        }
        
        /// <summary>
        /// Elenco dei nomi dei controlli aggregati nascosti e nell'ordine di come sono nella griglia
        /// </summary>
        /// <seealso cref="HiddenContainers"/>
        private Pellarex.EstroAF.Items.ItemList<string> mHiddenContainers = new Pellarex.EstroAF.Items.ItemList<string>();
    }   
}
