using System;
using System.ComponentModel;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Controller per gestire gli AccordionControl
    /// Oltre alla possibilità di navigare fra i vari accordion non visibili, è possibile definire degli accordion nascosti tali per cui
    /// non sarà possibile selezionarne gli header così da visualizzarli
    /// </summary>
    public class AccordionControlDescriptor : IControlDescriptor, IAccordionControlDescriptorController
    {

        /// <summary>
        /// Created by the constructor and owned here. Items hands this same instance to the
        /// controller interface, and Dispose drops it.
        /// </summary>
        private EnumDyamicContainerCollection mEnumDyamicContainerCollection;

        internal AccordionControlDescriptor()
        {
            this.mEnumDyamicContainerCollection = new EnumDyamicContainerCollection();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ManagerPropertyName { get; set; }

        /// <summary>
        /// Permette di selezionare automaticamente il primo accordion associato al control
        /// </summary>
        public void ShowDefault()
        {
            // Assumes the collection holds at least one container by the time this runs.
            mEnumDyamicContainerCollection[0].IsSelected = true;
        }

        /// <summary>
        /// Permette di selezionare l'accordion identificato dal nome fornito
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

        /// <summary>
        /// Nomi degli accordion che devono rimanere nascosti finchè presenti in collection
        /// </summary>
        public ItemList<string> HiddenContainers
        {
            get { return mEnumDyamicContainerCollection.HiddenContainers; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IDisposable Membri di

        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        protected virtual void Dispose()
        {
            // After this, ShowDefault, Show and HiddenContainers can no longer be used.
            this.mEnumDyamicContainerCollection = null;
        }

        #endregion

        #region IAccordionControlDescriptorController Membri di

        EnumDyamicContainerCollection IAccordionControlDescriptorController.Items
        {
            get { return this.mEnumDyamicContainerCollection; }
        }

        #endregion
    }
}
