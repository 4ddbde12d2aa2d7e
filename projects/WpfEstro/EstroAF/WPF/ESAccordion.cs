/*
 * Hosts a set of ESAccordionItem panels and shows one at a time, with a separate header list
 * (PART_Headers) of their DynamicContentItem entries used to pick the shown panel. ItemsSource
 * values that are XML node collections are coerced into ESAccordionItem lists. OnApplyTemplate
 * merges the current list, containers declared in XAML and extension items, then mirrors the
 * result into the headers. The descriptor's hidden-container names set each entry's IsVisible,
 * re-applied through a 200 ms timer that batches list changes and returns to the dispatcher. Weak
 * PropertyChanged listeners keep header selection and visibility in step with the items until
 * Dispose detaches them.
 */
using ICSharpCode.AvalonEdit.Document;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Timer = System.Timers.Timer;
using Border = System.Windows.Controls.Border;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Implementing IWeakEventListener lets PropertyChangedEventManager deliver item changes
    /// without each DynamicContentItem holding a strong reference to the accordion.
    /// </summary>
    public class ESAccordion : ItemsControl, IDisposable, IWeakEventListener
    {
        #region variables
        /// <summary>
        /// Set once by Dispose(bool); the timer callback checks it so no hidden-value refresh runs
        /// after disposal.
        /// </summary>
        protected bool disposedValue;
        /// <summary>
        /// The three XAML brushes are captured in OnInitialized and take priority in
        /// EnsureVisualState and EnsureForeground; null means the themed or design-mode fallback is
        /// used.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlForeground;
        protected Brush mXamlBorderBrush;
        /// <summary>
        /// Template parts looked up in OnApplyTemplate; they stay null when the template does not
        /// define them.
        /// </summary>
        protected Border mPartBorder;
        protected TabHeaders mPartHeaders;
        /// <summary>
        /// Stored by SetAddExtensionItems and invoked only in OnApplyTemplate, so it must be set
        /// before the template is applied to take effect.
        /// </summary>
        private Action<List<ESAccordionItem>> mAddExtensionItems;
        /// <summary>
        /// Obtained from the behaviour in OnApplyTemplate; until then CancellationToken falls back
        /// to CancellationToken.None.
        /// </summary>
        private ContainerSettings mContainerSettings;
        /// <summary>
        /// Get UI dispatcher thread cancellation token.
        /// </summary>
        private CancellationToken CancellationToken => mContainerSettings?.CancellationToken ?? CancellationToken.None;
        #endregion

        #region ControlDescription Property
        public static readonly DependencyProperty ControlDescriptorProperty;

        protected AccordionBehaviour mBehaviour = new AccordionBehaviour();
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the handler
        /// marshals back to the dispatcher.
        /// </summary>
        private Timer mHiddenValuesTimer = new Timer(200);

        /// <summary>
        /// Containers declared in markup; they are turned into items only once, in OnApplyTemplate.
        /// </summary>
        public List<AccordionContainer> DynamicContainers { get; set; } = new List<AccordionContainer>();

        public ESAccordion()
        {
            DefaultStyleKey = typeof(ESAccordion);
        }

        public AccordionControlDescriptor ControlDescriptor
        {
            get { return (AccordionControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }

        /// <summary>
        /// Hooks the new descriptor's hidden list when the new value implements the controller
        /// interface, and unhooks the old descriptor's list.
        /// </summary>
        private static void OnControlDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESAccordion control = d as ESAccordion;
            IAccordionControlDescriptorController _ = e.NewValue as IAccordionControlDescriptorController;

            // EnsureControlDescriptor reads the ControlDescriptor property, which already holds
            // the new value when this callback runs.
            if (control != null && _ != null)
                control.EnsureControlDescriptor();

            if (e.OldValue != null)
            {
                _ = e.OldValue as AccordionControlDescriptor;
                if (_ != null)
                    _.Items.HiddenContainers.ListChanged -= control.HiddenValues_ListChanged;
            }
        }

        void EnsureControlDescriptor()
        {
            if (ControlDescriptor != null)
            {
                (ControlDescriptor as IAccordionControlDescriptorController).Items.HiddenContainers.ListChanged += HiddenValues_ListChanged;

                EnsureDynamicContainers();
                EnsureHiddenValues();
            }
        }

        /// <summary>
        /// Stop then Start restarts the 200 ms countdown, so a burst of changes gives one refresh;
        /// for example three changes 50 ms apart trigger EnsureHiddenValues once, 200 ms after the
        /// last.
        /// </summary>
        private void HiddenValues_ListChanged(object sender, Items.ListChangedEventArg<string> e)
        {
            mHiddenValuesTimer.Stop();
            mHiddenValuesTimer.Start();
        }

        public Items.ItemList<string> HiddenValues
        {
            get
            {
                // Read through Dispatcher.SafeInvoke because ControlDescriptor is a dependency
                // property of this control and the getter can be reached from EnsureHiddenValues
                // on each loop pass.
                return Dispatcher.SafeInvoke(() =>
                {
                    if (ControlDescriptor != null)
                        return ControlDescriptor.HiddenContainers;
                    return null;
                });
            }
        }

        /// <summary>
        /// Seeds the descriptor's items from the accordion only when the descriptor has none, so an
        /// already filled descriptor is left as is; the Contains check skips duplicate DynamicInfo
        /// entries. Nothing happens unless ItemsSource is a List&lt;ESAccordionItem&gt;.
        /// </summary>
        void EnsureDynamicContainers()
        {
            var items = ItemsSource as List<ESAccordionItem>;
            IAccordionControlDescriptorController _ = ControlDescriptor;
            if (items != null && _ != null && _.Items.Count == 0)
            {
                Pellarex.EstroAF.Core.ITrustedCollectionAccessor<DynamicContentItem> items_ = _.Items;
                foreach (ESAccordionItem item in items)
                {
                    if (!_.Items.Contains(item.DynamicInfo))
                        items_.Add(item.DynamicInfo);
                }
            }
        }

        /// <summary>
        /// Skipped in design mode and when there is no descriptor; otherwise each entry whose Name
        /// is in the hidden list gets IsVisible false and every other entry gets true, and then the
        /// first visible entry is selected.
        /// </summary>
        void EnsureHiddenValues()
        {
            if (HiddenValues != null && !WpfUtility.IsDesignMode(this))
            {
                var items = ItemsSource as List<ESAccordionItem>;
                if (items != null)
                {
                    foreach (ESAccordionItem item in items)
                    {
                        if (HiddenValues.Contains(item.DynamicInfo.Name))
                            ((IEnumItem)item.DynamicInfo).Set(nameof(DynamicContentItem.IsVisible), false);
                        else
                            ((IEnumItem)item.DynamicInfo).Set(nameof(DynamicContentItem.IsVisible), true);
                    }

                    ShowFirstVisibleItem(items);
                }
            }
        }

        /// <summary>
        /// Picks the first item whose DynamicInfo is visible; with A hidden and B visible, B
        /// becomes the header's SelectedItem. When none is visible, dynamicInfo is null and the
        /// header selection is cleared.
        /// </summary>
        private void ShowFirstVisibleItem(List<ESAccordionItem> items)
        {
            DynamicContentItem dynamicInfo = items.FirstOrDefault(a => a.DynamicInfo.IsVisible)?.DynamicInfo;
            if (mPartHeaders != null)
            {
                DependencyObject container = mPartHeaders.ItemContainerGenerator.ContainerFromItem(dynamicInfo);
                mPartHeaders.SelectedItem = dynamicInfo;

                // Marking the entry selected fires the IsSelected weak event, which sets the
                // header's SelectedItem again on the dispatcher.
                if (dynamicInfo != null && !dynamicInfo.IsSelected)
                    dynamicInfo.IsSelected = true;
            }
        }
        #endregion

        #region Generate ItemSource List
        /// <summary>
        /// Coerces XML node collections into an item list, using the parent of the first node as
        /// the root that holds the entries and the Default attribute; empty collections and any
        /// other value pass through unchanged.
        /// </summary>
        private static object OnItemsSourcePropertyCoerce(DependencyObject d, object value)
        {
            ESAccordion control = d as ESAccordion;
            if (value != null && value is System.Collections.ObjectModel.ReadOnlyObservableCollection<XmlNode>)
            {
                var _ = value as System.Collections.ObjectModel.ReadOnlyObservableCollection<XmlNode>;
                if (_.Count > 0)
                {
                    var items = EnumCollectionBuilder.ConvertTo<DynamicContentItem>(_[0].ParentNode, true);
                    return control.ConvertToESAccordionItemList(_[0].ParentNode, items);
                }
            }
            if (value != null && value is XmlNodeList)
            {
                var _ = (XmlNodeList)value;
                if (_.Count > 0)
                {
                    var items = EnumCollectionBuilder.ConvertTo<DynamicContentItem>(_[0].ParentNode, true);
                    return control.ConvertToESAccordionItemList(_[0].ParentNode, items);
                }
            }
            return value;
        }

        /// <summary>
        /// Builds one ESAccordionItem per entry. Accordion is assigned before IsSelected, so when
        /// the Default item is selected its change callback can reach RegisterContent. A missing
        /// Default attribute or an unmatched name leaves no item selected.
        /// </summary>
        private List<ESAccordionItem> ConvertToESAccordionItemList(XmlNode rootNode, Pellarex.EstroAF.Core.EnumCollection<DynamicContentItem> items)
        {
            var result = new List<ESAccordionItem>();
            ESAccordionItem esitem = null;
            foreach (DynamicContentItem item in items)
            {
                esitem = new ESAccordionItem();
                esitem.DynamicInfo = item;
                esitem.Name = item.Name;
                esitem.Accordion = this;
                result.Add(esitem);
            }

            // Select default
            string defaultItem = XmlDocumentHelper.GetOptionalAttributeValue<string>(rootNode, "Default");
            if (!string.IsNullOrEmpty(defaultItem))
            {
                ESAccordionItem defaultAccordionItem = result.Where(a => a.Name == defaultItem).FirstOrDefault();
                if (defaultAccordionItem != null) defaultAccordionItem.IsSelected = true;
            }

            return result;
        }

        /// <summary>
        /// Runs after each change, including a coerced value: seeds the descriptor, applies hidden
        /// values, then rebuilds the header list from the new items.
        /// </summary>
        static private void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESAccordion control = d as ESAccordion;
            control.EnsureDynamicContainers();
            control.EnsureHiddenValues();
            control.EnsureHeaders();
        }

        static ESAccordion()
        {
            ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor",
              typeof(AccordionControlDescriptor), typeof(ESAccordion),
              new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnControlDescriptorPropertyChanged)));

            // AddOwner with new metadata gives this type its own coerce and change callbacks for
            // the inherited ItemsSource property.
            ItemsControl.ItemsSourceProperty.AddOwner(typeof(ESAccordion),
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourcePropertyChanged), new CoerceValueCallback(OnItemsSourcePropertyCoerce)));
        }
        #endregion

        #region Control Override
        protected override void OnInitialized(EventArgs e)
        {
            // Brushes are taken before the base call and InitResources so the values set in markup
            // are kept apart from later themed values.
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            mXamlBorderBrush = BorderBrush;

            base.OnInitialized(e);

            InitResources();

            if (!WpfUtility.IsDesignMode(this))
            {
                // The timer handler is attached only outside design mode, so hidden-list changes
                // have no effect in the designer.
                mHiddenValuesTimer.Elapsed += HiddenValuesTimer_Elapsed;
            }
        }

        public override void OnApplyTemplate()
        {
            mPartBorder = Template.FindName("PART_Border", this) as Border;
            mPartHeaders = Template.FindName("PART_Headers", this) as TabHeaders;
            base.OnApplyTemplate();

            // The merged list is ordered as the existing ItemsSource entries, then XAML
            // containers, then extension items; an ItemsSource of any other type is replaced by
            // this list.
            if (!WpfUtility.IsDesignMode(this))
            {
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                mContainerSettings = mBehaviour.GetContainerSettings();

                var items = new List<ESAccordionItem>();
                ReadDynamicContainerFromXAML(items);

                // radCanvas내의 물리적 extension control은 생성된 item리스트가 Accordion이 OnApplyTemplate전에 기동하는 경우를 방지하니 직접실행
                if (mAddExtensionItems != null) mAddExtensionItems(items);

                if (ItemsSource != null)
                {
                    var ItemsSource2 = ItemsSource as List<ESAccordionItem>;

                    if (ItemsSource2 != null)
                    {
                        items.InsertRange(0, ItemsSource2);
                    }
                }

                // Assigning runs the coerce callback (a List passes unchanged) and
                // OnItemsSourcePropertyChanged, which fills the headers when PART_Headers exists.
                ItemsSource = items;
                // The headers are filled here if they are still empty.
                if (mPartHeaders != null && mPartHeaders.ItemsSource == null)
                    EnsureHeaders();
                if (mPartHeaders != null)
                    mPartHeaders.SelectionChanged += PartHeaders_SelectionChanged;
            }
            // Visual state is applied in design mode too, so the designer shows the border
            // brushes.
            EnsureVisualState();
        }

        /// <summary>
        /// Maps the newly selected header entry to the item with the same DynamicInfo, selecting it
        /// and deselecting the rest. The handler is detached during the loop because each
        /// IsSelected change flows back to the header's SelectedItem and would re-enter here. The
        /// first-show flag is cleared before the routine runs, so it runs once per item.
        /// </summary>
        private void PartHeaders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var dynamicInfo = e.AddedItems[0] as DynamicContentItem;
                if (dynamicInfo != null)
                {
                    mPartHeaders.SelectionChanged -= PartHeaders_SelectionChanged;
                    foreach (var item in Items.OfType<ESAccordionItem>().ToList())
                    {
                        item.IsSelected = item.DynamicInfo == dynamicInfo;
                        if (item.IsSelected)
                        {
                            if (ESAccordionElement.GetRunBindingActionRoutineOnFirstShow(item))
                            {
                                ESAccordionElement.SetRunBindingActionRoutineOnFirstShow(item, false);
                                RunBindingActionRoutine(item);
                            }
                        }
                    }
                    mPartHeaders.SelectionChanged += PartHeaders_SelectionChanged;
                }
            }
        }

        /// <summary>
        /// StatusChanged is hooked before ItemsSource is set so the container generation started by
        /// the new source is observed; the headers get a new list of the items' DynamicInfo
        /// entries.
        /// </summary>
        private void EnsureHeaders()
        {
            if (mPartHeaders != null && ItemsSource != null)
            {
                mPartHeaders.ItemContainerGenerator.StatusChanged += Headers_ItemContainerGenerator_StatusChanged;
                mPartHeaders.ItemsSource = ItemsSource.OfType<ESAccordionItem>().Select(a => a.DynamicInfo).ToList();
            }
        }

        /// <summary>
        /// One-shot: it unhooks itself once containers exist. Entries not visible become Hidden
        /// here, keeping their space, while later IsVisible changes in ReceiveWeakEvent use
        /// Collapsed.
        /// </summary>
        private void Headers_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (mPartHeaders.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                mPartHeaders.ItemContainerGenerator.StatusChanged -= Headers_ItemContainerGenerator_StatusChanged;
                foreach (var item in mPartHeaders.Items.OfType<DynamicContentItem>())
                {
                    UIElement container = mPartHeaders.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                    if (container != null)
                    {
                        FrameworkElement element = (FrameworkElement)container;
                        element.Visibility = item.IsVisible ? Visibility.Visible : Visibility.Hidden;
                    }
                }
            }
        }

        private void ReadDynamicContainerFromXAML(List<ESAccordionItem> collection)
        {
            if (DynamicContainers.Count > 0)
            {
                // Only containers that pass IsLicenseOk and have a name become items; each gets a
                // fresh DynamicContentItem built from the container.
                foreach (var container in DynamicContainers.Where(a => a.IsLicenseOk() && !string.IsNullOrEmpty(a.Name)))
                {
                    var item = new ESAccordionItem();
                    item.DynamicInfo = new DynamicContentItem
                    {
                        Name = container.Name,
                        Text = container.Title,
                        QualifiedAssemblyName = container.AssemblyQualifiedName
                    };
                    item.Name = container.Name;
                    item.Accordion = this;
                    collection.Add(item);
                }

                // The first item in the list is selected, which in OnApplyTemplate is the first
                // qualifying XAML container because the list starts empty; with no qualifying
                // containers nothing is selected here.
                if (collection.Count > 0)
                    collection.ElementAt(0).IsSelected = true;
            }
        }

        public void SetAddExtensionItems(Action<List<ESAccordionItem>> list)
        {
            mAddExtensionItems = list;
        }
        #endregion

        #region Visual State
        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// Does nothing before initialization. A disabled control is drawn at half opacity; border
        /// colours fall back to transparent and the themed panel background, or dark gray in the
        /// designer; each item then updates its own state.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!IsInitialized)
                return;

            Opacity = IsEnabled ? 1 : 0.5;

            if (mPartBorder != null)
            {
                mPartBorder.Background = mXamlBackground ?? Brushes.Transparent;
                if (!WpfUtility.IsDesignMode(this))
                    mPartBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.PanelBackground;
                else
                    mPartBorder.BorderBrush = mXamlBorderBrush ?? Brushes.DarkGray;
            }

            foreach (var item in Items.OfType<ESAccordionItem>())
            {
                item.EnsureVisualState();
            }
        }

        /// <summary>
        /// Sets the inherited TextElement foreground to the XAML brush or the themed font colour,
        /// or black in the designer.
        /// </summary>
        private void EnsureForeground()
        {
            if (!WpfUtility.IsDesignMode(this))
                TextElement.SetForeground(this, mXamlForeground ?? ControlTheme.ThemedResources.FontColor);
            else
                TextElement.SetForeground(this, Brushes.Black);
        }
        #endregion

        /// <summary>
        /// Stopping makes one refresh per restart; the work runs on the dispatcher with the
        /// settings' cancellation token and is skipped once disposed.
        /// </summary>
        private void HiddenValuesTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mHiddenValuesTimer.Stop();
            Dispatcher.SafeInvoke(() => { if (!disposedValue) EnsureHiddenValues(); }, CancellationToken);
        }

        /// <summary>
        /// ESAccordionItem is a UIElement, so ItemsControl uses each item as its own container and
        /// element is the item itself; weak listeners on IsVisible and IsSelected are added per
        /// item and removed in ClearContainerForItemOverride.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            ESAccordionItem elementItem = element as ESAccordionItem;
            if (elementItem != null)
            {
                elementItem.Accordion = this;
                PropertyChangedEventManager.AddListener(elementItem.DynamicInfo, this, nameof(elementItem.DynamicInfo.IsVisible));
                PropertyChangedEventManager.AddListener(elementItem.DynamicInfo, this, nameof(elementItem.DynamicInfo.IsSelected));
            }

            base.PrepareContainerForItemOverride(element, item);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            ESAccordionItem elementItem = element as ESAccordionItem;
            if (elementItem != null)
            {
                elementItem.Accordion = null;
                PropertyChangedEventManager.RemoveListener(elementItem.DynamicInfo, this, nameof(elementItem.DynamicInfo.IsVisible));
                PropertyChangedEventManager.RemoveListener(elementItem.DynamicInfo, this, nameof(elementItem.DynamicInfo.IsSelected));
            }

            base.ClearContainerForItemOverride(element, item);
        }

        internal void RegisterContent(ESAccordionItem item)
        {
            mBehaviour?.RegisterContent(item);
        }

        internal void RunBindingActionRoutine(ESAccordionItem item)
        {
            // Skipped until the behaviour has a command receiver.
            if (mBehaviour?.CommandReceiver != null)
                mBehaviour?.RunBindingActionRoutine(item);
        }

        /// <summary>
        /// Handles DynamicInfo changes. IsSelected becoming true selects that entry in the headers
        /// on the dispatcher; false is ignored. Every call returns true.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                var item = sender as DynamicContentItem;
                PropertyChangedEventArgs args = e as PropertyChangedEventArgs;
                switch (args.PropertyName)
                {
                    case nameof(DynamicContentItem.IsSelected):
                        {
                            if (mPartHeaders != null && item.IsSelected)
                            {
                                Dispatcher.SafeInvoke(() =>
                                {
                                    mPartHeaders.SelectedItem = item;
                                }, CancellationToken);
                            }
                            break;
                        }
                    case nameof(DynamicContentItem.IsVisible):
                        {
                            // The header for the entry is shown or collapsed to match IsVisible.
                            FrameworkElement container = mPartHeaders?.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                            if (container != null)
                                container.Visibility = item.IsVisible ? Visibility.Visible : Visibility.Collapsed;

                            List<ESAccordionItem> ItemsSource2 = ItemsSource as List<ESAccordionItem>;

                            var uiItem = ItemsSource2.FirstOrDefault(a => a.DynamicInfo == item);
                            if (uiItem != null)
                            {
                                // Uses each panel's rendered IsVisible; a hidden entry always
                                // collapses its panel, but a newly visible one is shown only when
                                // no other panel is showing. For example, with A selected and
                                // shown, B becoming visible leaves B collapsed.
                                bool thereIsAnotherEntryVisible = ItemsSource2.Any(i => i != uiItem && i.IsVisible);
                                if (!item.IsVisible || !thereIsAnotherEntryVisible)
                                    uiItem.Visibility = item.IsVisible ? Visibility.Visible : Visibility.Collapsed;

                                // When the selected entry changes visibility, selection moves to
                                // the first visible entry.
                                if (uiItem.IsSelected)
                                    ShowFirstVisibleItem(ItemsSource2);
                            }

                            break;
                        }
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Runs once: unhooks the header selection handler, detaches each item, removes its weak
        /// listeners and disposes it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mPartHeaders != null)
                        mPartHeaders.SelectionChanged -= PartHeaders_SelectionChanged;
                    mPartHeaders = null;

                    if (ItemsSource != null)
                    {
                        foreach (var item in ItemsSource.OfType<ESAccordionItem>().ToList())
                        {
                            item.Accordion = null;
                            if (item.DynamicInfo != null)
                            {
                                PropertyChangedEventManager.RemoveListener(item.DynamicInfo, this, nameof(item.DynamicInfo.IsVisible));
                                PropertyChangedEventManager.RemoveListener(item.DynamicInfo, this, nameof(item.DynamicInfo.IsSelected));
                            }

                            ((IDisposable)item)?.Dispose();
                        }
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
