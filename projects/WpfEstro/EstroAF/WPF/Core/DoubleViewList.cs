/*
 * A selectable list control with two display modes, BigItems and SmallItems, each with its own
 * item template, font size and item height. ViewType and the two template properties go through
 * EnsureViewType to set ItemTemplate. EnsureVisual picks the font size and item height for the
 * current mode, and it restores the Foreground brush captured at initialization. Items are
 * generated as DoubleViewItem containers, or as DoubleViewItemWithCommand containers once an item
 * command is in use. Those containers get the list's command, or the command of an ItemLink item.
 * Containers are passed to DisposeIfPossible when they are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class DoubleViewList : SelectableListBase
    {

        public DoubleViewList()
        {
            // DefaultStyleKey makes WPF look up the default style and template keyed by this type.
            this.DefaultStyleKey = typeof(DoubleViewList);
        }

        /// <summary>
        /// By default the item will be highlight if it is selected. You can set this property to false if you dont want
        /// to show selected state.
        /// </summary>
        public bool ShowSelectionOnItem
        {
            get { return (bool)GetValue(ShowSelectionOnItemProperty); }
            set { SetValue(ShowSelectionOnItemProperty, value); }
        }

        public double BigFontSize
        {
            get { return (double)GetValue(BigFontSizeProperty); }
            set { SetValue(BigFontSizeProperty, value); }
        }

        public double SmallFontSize
        {
            get { return (double)GetValue(SmallFontSizeProperty); }
            set { SetValue(SmallFontSizeProperty, value); }
        }

        /// <summary>
        /// All four size properties share this callback, so any change redraws the item containers.
        /// </summary>
        private static void OnFontSizedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DoubleViewList)d).EnsureVisualStateOnItems();
        }

        /// <summary>
        /// Height of each item in the BigItems view; NaN leaves the item its own size.
        /// </summary>
        public double BigItemSize
        {
            get { return (double)GetValue(BigItemSizeProperty); }
            set { SetValue(BigItemSizeProperty, value); }
        }

        /// <summary>
        /// Height of each item in the SmallItems view; NaN leaves the item its own size.
        /// </summary>
        public double SmallItemSize
        {
            get { return (double)GetValue(SmallItemSizeProperty); }
            set { SetValue(SmallItemSizeProperty, value); }
        }

        /// <summary>
        /// When true, a new ItemsSource selects its first row.
        /// </summary>
        public bool FirstResultRow
        {
            get { return (bool)GetValue(FirstResultRowProperty); }
            set { SetValue(FirstResultRowProperty, value); }
        }

        public ViewType ViewType
        {
            get { return (ViewType)GetValue(ViewTypeProperty); }
            set { SetValue(ViewTypeProperty, value); }
        }

        public DataTemplate BigItemsTemplate
        {
            get { return (DataTemplate)GetValue(BigItemsTemplateProperty); }
            set { SetValue(BigItemsTemplateProperty, value); }
        }

        public DataTemplate SmallItemsTemplate
        {
            get { return (DataTemplate)GetValue(SmallItemsTemplateProperty); }
            set { SetValue(SmallItemsTemplateProperty, value); }
        }

        /// <summary>
        /// ViewType and both templates share this callback, so swapping either template while its
        /// mode is active updates ItemTemplate at once.
        /// </summary>
        private static void OnViewTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DoubleViewList)d).EnsureViewType();
        }

        public IconImages Icon
        {
            get { return (IconImages)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public Brush IconBrush { get => (Brush)GetValue(IconBrushProperty); set => SetValue(IconBrushProperty, value); }

        public ICommand ItemCommand
        {
            get { return (ICommand)GetValue(ItemCommandProperty); }
            set { SetValue(ItemCommandProperty, value); }
        }

        /// <summary>
        /// AddOwner shares the inheriting attached property, so a value set on the list flows down
        /// to its item containers, where DoubleViewItem reads it.
        /// </summary>
        public static readonly DependencyProperty ShowSelectionOnItemProperty = DoubleViewListElement.ShowSelectionOnItemProperty.AddOwner(typeof(DoubleViewList));

        /// <summary>
        /// Defaults are 20 for the big font and 10 for the small font. Both item heights default to
        /// NaN, which leaves each item's Height untouched.
        /// </summary>
        public static readonly DependencyProperty BigFontSizeProperty = DependencyProperty.Register("BigFontSize", typeof(double), typeof(DoubleViewList), new PropertyMetadata(20.0, OnFontSizedPropertyChanged));
        public static readonly DependencyProperty SmallFontSizeProperty = DependencyProperty.Register("SmallFontSize", typeof(double), typeof(DoubleViewList), new PropertyMetadata(10.0, OnFontSizedPropertyChanged));
        public static readonly DependencyProperty BigItemSizeProperty = DependencyProperty.Register("BigItemSize", typeof(double), typeof(DoubleViewList), new PropertyMetadata(double.NaN, OnFontSizedPropertyChanged));
        public static readonly DependencyProperty SmallItemSizeProperty = DependencyProperty.Register("SmallItemSize", typeof(double), typeof(DoubleViewList), new PropertyMetadata(double.NaN, OnFontSizedPropertyChanged));
        public static readonly DependencyProperty FirstResultRowProperty = DependencyProperty.Register("FirstResultRow", typeof(bool), typeof(DoubleViewList), new PropertyMetadata(false));
        public static readonly DependencyProperty ViewTypeProperty = DependencyProperty.Register("ViewType", typeof(ViewType), typeof(DoubleViewList), new PropertyMetadata(ViewType.BigItems, OnViewTypePropertyChanged));
        public static readonly DependencyProperty BigItemsTemplateProperty = DependencyProperty.Register("BigItemsTemplate", typeof(DataTemplate), typeof(DoubleViewList), new PropertyMetadata(null, OnViewTypePropertyChanged));
        public static readonly DependencyProperty SmallItemsTemplateProperty = DependencyProperty.Register("SmallItemsTemplate", typeof(DataTemplate), typeof(DoubleViewList), new PropertyMetadata(null, OnViewTypePropertyChanged));
        public static readonly DependencyProperty IconProperty = ImageIconElement.IconProperty.AddOwner(typeof(DoubleViewList));
        public static readonly DependencyProperty IconBrushProperty = ImageIconElement.IconBrushProperty.AddOwner(typeof(DoubleViewList));
        public static readonly DependencyProperty ItemCommandProperty = DependencyProperty.Register("ItemCommand", typeof(ICommand), typeof(DoubleViewList), new PropertyMetadata(null, OnItemCommandPropertyChanged));

        /// <summary>
        /// Foreground and BorderBrush are captured as they stand after initialization, so
        /// EnsureVisual can put back the brush set in XAML if Foreground later becomes null.
        /// </summary>
        private Brush mXamlForegroud;
        private Brush mXamlBorderBrush;
        /// <summary>
        /// When true, new containers are DoubleViewItemWithCommand. It is set by
        /// UseCommandHandlers, and it follows ItemCommand being null or non-null.
        /// </summary>
        private bool mUseListItemWithCommand;
        protected double mListFontSize = 14;
        /// <summary>
        /// Item height picked by EnsureVisual from BigItemSize or SmallItemSize.
        /// </summary>
        protected double mListItemSize = double.NaN;

        /// <summary>
        /// Setting ItemCommand back to null also turns off a flag that UseCommandHandlers turned
        /// on.
        /// </summary>
        private static void OnItemCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = (DoubleViewList)d;
            list.mUseListItemWithCommand = list.ItemCommand != null;
        }

        public IInputElement ItemCommandTarget { get; set; }

        /// <summary>
        /// The Loaded handler is only attached outside design mode, and it detaches itself on its
        /// first run.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            mXamlForegroud = Foreground;
            mXamlBorderBrush = BorderBrush;

            if (!WpfUtility.IsDesignMode(this))
            {
                this.Loaded += MenuItemListBase_Loaded;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            EnsureVisual();
            EnsureViewType();
        }

        /// <summary>
        /// This runs once on the first Loaded. It skips the visual pass when the list is still
        /// empty.
        /// </summary>
        private void MenuItemListBase_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= MenuItemListBase_Loaded;
            if (Items.Count > 0)
            {
                EnsureVisual();
            }
        }

        /// <summary>
        /// Example: with ViewType BigItems, BigFontSize 20 and BigItemSize NaN, mListFontSize
        /// becomes 20 and mListItemSize stays NaN. In design mode both keep their previous values.
        /// </summary>
        protected void EnsureVisual()
        {
            if (Foreground == null)
            {
                if (WpfUtility.IsDesignMode(this))
                {
                    Foreground = Brushes.Black;
                }
                else
                {
                    Foreground = mXamlForegroud == null ? ControlTheme.ThemedResources.FontColor : mXamlForegroud;
                }
            }

            if (!WpfUtility.IsDesignMode(this))
            {
                mListFontSize = ViewType == ViewType.BigItems ? BigFontSize : SmallFontSize;
                mListItemSize = ViewType == ViewType.BigItems ? BigItemSize : SmallItemSize;
            }

            EnsureVisualStateOnItems();
        }

        /// <summary>
        /// The height is set only when the chosen size is a number, so NaN keeps each item's own
        /// height.
        /// </summary>
        private void EnsureVisualOnListItem(DoubleViewItem uiItem)
        {
            uiItem.FontSize = mListFontSize;
            if (!double.IsNaN(mListItemSize))
            {
                uiItem.Height = mListItemSize;
            }
            uiItem.EnsureVisualState();
        }

        /// <summary>
        /// Call this before containers are generated, because the flag is only read when a
        /// container is created.
        /// </summary>
        public void UseCommandHandlers()
        {
            mUseListItemWithCommand = true;
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Selecting row 0 here happens after base.OnItemsSourceChanged has refilled Items, so
            // Count reflects the new source.
            if (FirstResultRow && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
            EnsureVisualStateOnItems();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // The redraw runs only when something was newly selected, not when items were only
            // deselected.
            if (e.AddedItems.Count > 0)
            {
                EnsureVisualStateOnItems();
            }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // When the list itself gets keyboard focus, focus is passed on to the item that
            // FocusManager reports as focused for this list, if that element is a DoubleViewItem.
            var item = FocusManager.GetFocusedElement(this) as DoubleViewItem;
            if (item != null)
            {
                item.Focus();
            }
        }

        /// <summary>
        /// Containers that already exist keep their type when the command flag changes. Only
        /// containers created later use the new choice.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            if (mUseListItemWithCommand)
            {
                return new DoubleViewItemWithCommand();
            }
            else
            {
                return new DoubleViewItem();
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            if (mUseListItemWithCommand)
            {
                var listItem = element as DoubleViewItemWithCommand;
                if (listItem != null)
                {
                    listItem.Command = ItemCommand;
                    listItem.CommandTarget = ItemCommandTarget;

                    // An ItemLink's own command replaces ItemCommand, even when the link's command
                    // is null. CommandTarget still comes from ItemCommandTarget.
                    var link = item as ItemLink;
                    if (link != null)
                    {
                        listItem.Command = link.Command;
                    }
                }
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            // The cleared container is handed to DisposeIfPossible, which reaches
            // DoubleViewItemWithCommand.OnDispose and its command unsubscription.
            element.DisposeIfPossible();
        }

        /// <summary>
        /// Only SmallItems picks the small template, and every other ViewType value uses
        /// BigItemsTemplate.
        /// </summary>
        private void EnsureViewType()
        {
            if (ViewType == ViewType.SmallItems)
            {
                ItemTemplate = SmallItemsTemplate;
            }
            else
            {
                ItemTemplate = BigItemsTemplate;
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // The Loaded handler is detached here as well, in case the list is disposed before it
            // ever loads.
            Loaded -= MenuItemListBase_Loaded;
            ItemsSource = null;
        }
    }
}
