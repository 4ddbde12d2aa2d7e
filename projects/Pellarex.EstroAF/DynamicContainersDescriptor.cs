using System;
using System.ComponentModel;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Controller generico per gestire contenitori gestiti da controlli che implementano la logica esposta nell'interfaccia IDynamicContainers
    /// Oltre alla possibilità di navigare fra i vari pannelli non visibili, è possibile definire delle pannelli nascosti tali per cui
    /// non sarà possibile visualizzarli
    /// </summary>
    public class DynamicContainersDescriptor : IControlDescriptor
    {
        /// <summary>
        /// Starts as an empty string, while AccordionControlDescriptor leaves its
        /// ManagerPropertyName null.
        /// </summary>
        private string mManagerPropertyName = "";
        /// <summary>
        /// Comes from Init instead of being created here. It stays null until then, so
        /// HiddenContainers, ShowDefault and Show all require Init first.
        /// </summary>
        private EnumDyamicContainerCollection mEnumDyamicContainerCollection;

        internal DynamicContainersDescriptor()
        {
            
        }

        /// <summary>
        /// Nomi dei pannelli che devono rimanere nascosti finchè presenti in collection
        /// </summary>
        public ItemList<string> HiddenContainers
        {
            get { return mEnumDyamicContainerCollection.HiddenContainers; }
        }

        /// <summary>
        /// Permette di selezionare automaticamente il primo pannello associato al control
        /// </summary>
        public void ShowDefault()
        {
            // Assumes at least one panel is present.
            mEnumDyamicContainerCollection[0].IsSelected = true;
        }

        /// <summary>
        /// Permette di selezionare il pannello identificato dal nome fornito
        /// </summary>
        public void Show(string name)
        {
            // An unknown name leaves the current selection unchanged.
            var result = mEnumDyamicContainerCollection.FindByName(name);
            if (result != null)
            {
                result.IsSelected = true;
            }
        }

        string IControlDescriptor.ManagerPropertyName
        {
            get { return this.mManagerPropertyName; }
            set { mManagerPropertyName = value; }
        }

        #region INotifyPropertyChanged Membri di

        [EditorBrowsable(EditorBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        
        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IDisposable Membri di

        void IDisposable.Dispose()
        {
            // Only the collection reference is dropped; after this, the members that use it cannot
            // be called.
            this.mEnumDyamicContainerCollection = null;
        }

        #endregion
        internal void Init(EnumDyamicContainerCollection collection)
        {
            mEnumDyamicContainerCollection = collection;
        }
    }
}
