/*
 * A ListBox that creates SelectableListItem containers and seeds each one's selection from a bool
 * property on the bound item, found by reflection. The property type comes from the first generic
 * argument of ItemsSource, or of an ICollectionView's source collection, and is looked up again
 * whenever ItemsSource changes. MaxWidth is forwarded to the template's items presenter. Outside
 * the designer, applying the template creates a GenericBehaviour whose container settings supply
 * the cancellation token. Dispose tears down the behaviour, bindings, source and template.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class SelectableList : ListBox, IDisposable
    {
        GenericBehaviour mBehaviour;
        ContainerSettings mContainerSettings;
        /// <summary>
        /// Set from the template part in OnApplyTemplate; null when the template has no
        /// PART_ItemsPresenter.
        /// </summary>
        ItemsPresenter mItemsPresenters;
        /// <summary>
        /// Null whenever the item type cannot be found or has no matching property, which turns off
        /// selection seeding.
        /// </summary>
        PropertyInfo mIsSelectedPropertyInfo;

        static SelectableList()
        {
            var t = typeof(SelectableList);

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(t));
            // MaxWidth and ItemsSource get change callbacks, so a width change reaches the
            // presenter and a new source re-resolves the selection property.
            FrameworkElement.MaxWidthProperty.AddOwner(t, new FrameworkPropertyMetadata(FrameworkElement.MaxWidthProperty.DefaultMetadata.DefaultValue, MaxWidthPropertyChanged));
            ItemsControl.ItemsSourceProperty.AddOwner(t, new FrameworkPropertyMetadata(ItemsControl.ItemsSourceProperty.DefaultMetadata.DefaultValue, ItemsSourcePropertyChanged));
        }

        public SelectableList() 
            : base()
        {
            // Clearing the panel lets OnInitialized pull the themed panel template, unless markup
            // sets ItemsPanel during initialization.
            ItemsPanel = null;
        }

        internal CancellationToken CancellationToken
        {
            get
            {
                // Without container settings the token is CancellationToken.None. This is the case
                // in the designer or before the template is applied.
                return mContainerSettings != null ? mContainerSettings.CancellationToken : CancellationToken.None;
            }
        }

        /// <summary>
        /// Defaults to "IsSelected" at initialization when left empty. Changing it afterwards has
        /// no effect until ItemsSource changes again.
        /// </summary>
        public string IsSelectedPropertyName { get; set; }

        internal PropertyInfo IsSelectedPropertyInfo
        {
            get { return mIsSelectedPropertyInfo; }
        }

        private static void MaxWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SelectableList)d).EnsureMaxWidth();
        }
        private static void ItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SelectableList)d).EnsureIsSelectedAndOrderNumberProperty();
        }
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SelectableListItem() { Owner = this };
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            SelectableListItem tb = element as SelectableListItem;
            if (tb != null)
            {
                if (this.mIsSelectedPropertyInfo != null)
                {
                    // The selection is read once, when the container is prepared, and the property
                    // must return a bool.
                    tb.IsSelected = (bool)this.mIsSelectedPropertyInfo.GetValue(item);
                }
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            SelectableListItem devel = item as SelectableListItem;
            if (devel != null)
            {
                devel.Dispose();
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (String.IsNullOrEmpty(this.IsSelectedPropertyName))
            {
                this.IsSelectedPropertyName = "IsSelected";
                // Resolution runs right away because ItemsSource may already have been set before
                // initialization finished.
                EnsureIsSelectedAndOrderNumberProperty();
            }
            if (this.ItemsPanel == null)
            {
                this.ItemsPanel = WpfUtility.SafeFindResource<ItemsPanelTemplate>(this, "SelectableList.ItemsPanelTemplate");
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mItemsPresenters = Template.FindName("PART_ItemsPresenter", this) as ItemsPresenter;

            // In the designer no behaviour is created, the token stays None and MaxWidth is not
            // pushed here.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.mBehaviour = new GenericBehaviour();
                WpfUtility.InitCommandReceiver(this, this.mBehaviour);

                mContainerSettings = this.mBehaviour.GetContainerSettings();

                EnsureMaxWidth();
            }
        }

        /// <summary>
        /// Only the first generic argument is used: ObservableCollection&lt;Order&gt; gives Order.
        /// A non-generic source such as Order[] or a DataView gives no type, so the property info
        /// is cleared.
        /// </summary>
        private void EnsureIsSelectedAndOrderNumberProperty()
        {
            Type genericType = null;

            ICollectionView collectionView = ItemsSource as ICollectionView;
            if (collectionView != null && collectionView.SourceCollection != null &&
                collectionView.SourceCollection.GetType().IsGenericType)
            {
                genericType = collectionView.SourceCollection.GetType().GetGenericArguments()[0];
            }
            else if (this.ItemsSource != null && this.ItemsSource.GetType().IsGenericType)
            {
                genericType = this.ItemsSource.GetType().GetGenericArguments()[0];
            }

            if (genericType == null)
            {
                mIsSelectedPropertyInfo = null;
                return;
            }

            // With an empty name, any previously resolved property info is kept.
            if (!String.IsNullOrEmpty(this.IsSelectedPropertyName))
            {
                mIsSelectedPropertyInfo = ReflectionHelper.GetProperty(genericType, this.IsSelectedPropertyName);
            }
        }

        private void EnsureMaxWidth()
        {
            if (mItemsPresenters != null)
            {
                mItemsPresenters.MaxWidth = this.MaxWidth;
            }
        }

        /// <summary>
        /// The behaviour and settings are released first. Setting ItemsSource to null then fires
        /// the source callback, which clears the selection property info before the template is
        /// removed.
        /// </summary>
        public void Dispose()
        {
            if (this.mBehaviour != null)
            {
                ((IDisposable)this.mBehaviour).Dispose();
            }
            this.mBehaviour = null;
            this.mContainerSettings = null;

            BindingOperations.ClearAllBindings(this);
            this.ItemsSource = null;
            this.Template = null;
        }
    }
}
