/*
 * A themed context menu whose entries are ItemAction values and BookmarkItem objects. Each entry
 * is shown in a NavigatorContextMenuItem that gets an icon and an Italian label chosen by the
 * entry's value. Menu colours come from NavigatorTheme and are applied again on every theme
 * change. Entry colours can only be set once containers exist, so the menu waits on the container
 * generator's StatusChanged event when needed. A click on an entry comes back through a callback
 * on its container and is raised as the bubbling ItemClicked routed event, flagged as an action or
 * a bookmark change.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    public class NavigatorContextMenu : ContextMenu, IWeakEventListener
    {
        /// <summary>
        /// The colour of the menu's drop shadow, set from the theme; its default is opaque black.
        /// </summary>
        public static readonly DependencyProperty ShadowColorProperty = DependencyProperty.Register(nameof(ShadowColor), typeof(Color), typeof(NavigatorContextMenu), new FrameworkPropertyMetadata(Color.FromRgb(0, 0, 0)));
        /// <summary>
        /// A bubbling event, so handlers on the menu or on any of its ancestors receive clicks on
        /// entries.
        /// </summary>
        public static readonly RoutedEvent ItemClickedEvent = EventManager.RegisterRoutedEvent("ItemClicked", RoutingStrategy.Bubble, typeof(RoutedItemClickedEventHandler), typeof(NavigatorContextMenu));

        public NavigatorContextMenu()
        {
            DefaultStyleKey = typeof(NavigatorContextMenu);
        }

        /// <summary>
        /// Passed to the dispatcher when a theme change refreshes the menu.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }

        public Color ShadowColor
        {
            get => (Color)GetValue(ShadowColorProperty);
            set => SetValue(ShadowColorProperty, value);
        }

        public event RoutedItemClickedEventHandler ItemClicked
        {
            add => AddHandler(ItemClickedEvent, value);
            remove => RemoveHandler(ItemClickedEvent, value);
        }

        /// <summary>
        /// Applies the theme when the template is applied, then subscribes to later theme changes,
        /// but not in the designer.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            EnsureVisual();
            if(!WpfUtility.IsDesignMode(this))
            {
                ThemeChangedEventManager.AddListener(NavigatorTheme.Instance, this);
            }
        }

        /// <summary>
        /// Sets the menu-level theme brushes and font size, then styles the entries if their
        /// containers can exist yet.
        /// </summary>
        private void EnsureVisual()
        {
            Background = NavigatorTheme.ThemedResources.ContextMenuBackground;
            BorderBrush = NavigatorTheme.ThemedResources.ContextMenuBorder;
            Foreground = NavigatorTheme.ThemedResources.ContextMenuFontColor;
            FontSize = NavigatorTheme.ThemedResources.ContextMenuFontSize;
            ShadowColor = NavigatorTheme.ThemedResources.ContextMenuShadown;

            // Before generation starts there are no containers to style. Unsubscribing first keeps
            // the handler attached only once however often this runs.
            if (ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.NotStarted) 
            {
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            }
            else
            {
                EnsureVisualOnItems();
            }
        }

        /// <summary>
        /// Waits until containers are generated, detaches itself, then styles the entries once.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if(ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                EnsureVisualOnItems();
            }
        }

        /// <summary>
        /// Gives each generated container the hover background and icon colour from the theme.
        /// </summary>
        private void EnsureVisualOnItems()
        {
            if (Items.Count > 0)
            {
                foreach (var item in Items)
                {
                    // A null container means that entry is not generated yet; re-subscribing lets
                    // the next ContainersGenerated status style it.
                    NavigatorContextMenuItem? container = ItemContainerGenerator.ContainerFromItem(item) as NavigatorContextMenuItem;
                    if (container != null)
                    {
                        container.IsOverBackground = NavigatorTheme.ThemedResources.ContextMenuBackgroundSelected;
                        container.IconBrush = NavigatorTheme.ThemedResources.ContextMenuFontColor;
                    }
                    else
                    {
                        ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                        ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                    }
                }
            }
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // A new ItemsSource brings new entries, so they are styled again.
            EnsureVisualOnItems();
        }

        /// <summary>
        /// Every entry, whether ItemAction or BookmarkItem, is shown in a NavigatorContextMenuItem.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new NavigatorContextMenuItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            NavigatorContextMenuItem? lContainer = element as NavigatorContextMenuItem;
            if (lContainer != null)
            {
                // An ItemAction entry gets an icon and label by value; an unlisted value gets no
                // icon and an empty header.
                if(item is ItemAction)
                {
                    switch ((ItemAction)item)
                    {
                        case ItemAction.New:
                            lContainer.Icon = IconImages.Plus;
                            lContainer.Header = new TextItem("Nuovo");
                            break;
                        case ItemAction.NewFromModel:
                            lContainer.Icon = IconImages.Copy;
                            lContainer.Header = new TextItem("Nuovo da Modello");
                            break;
                        case ItemAction.View:
                            lContainer.Icon = IconImages.FolderOpen;
                            lContainer.Header = new TextItem("Apri");
                            break;
                        case ItemAction.Execute:
                            lContainer.Icon = IconImages.Bolt;
                            lContainer.Header = new TextItem("Esegui");
                            break;
                        case ItemAction.Delete:
                            lContainer.Icon = IconImages.TrashAlt;
                            lContainer.Header = new TextItem("Elimina");
                            break;
                        case ItemAction.Modify:
                            lContainer.Icon = IconImages.Edit;
                            lContainer.Header = new TextItem("Modifica");
                            break;
                        case ItemAction.SendMail:
                            lContainer.Icon = IconImages.Envelope;
                            lContainer.Header = new TextItem("Invia mail");
                            break;
                        default:
                            lContainer.Icon = IconImages.None;
                            lContainer.Header = "";
                            break;
                    }
                }
                // Both bookmark types use the star icon. Any other type keeps the header set by
                // the base preparation.
                if(item is BookmarkItem)
                {
                    switch (((BookmarkItem)item).Type)
                    {
                        case BookmarkItemType.Add:
                            lContainer.Icon = IconImages.Star;
                            lContainer.Header = new TextItem("Aggiungi ai Preferiti");
                            break;
                        case BookmarkItemType.Remove:
                            lContainer.Icon = IconImages.Star;
                            lContainer.Header = new TextItem("Rimuovi dai Preferiti");
                            break;
                        default:
                            break;
                    }
                }
                // The container reports clicks through this delegate, which is cleared again when
                // the container is released.
                lContainer.ItemClicked = ItemClickedDelegate;
            }
        }

        /// <summary>
        /// Detaching the callback stops a released container from raising events for this menu.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            NavigatorContextMenuItem? lContainer = element as NavigatorContextMenuItem;
            if (lContainer != null)
            {
                lContainer.ItemClicked = null;
            }
        }

        /// <summary>
        /// The context is the container's DataContext, which for generated entries is the entry
        /// itself.
        /// </summary>
        private void ItemClickedDelegate(object? context)
        {
            if (context is BookmarkItem itemBookmark)
            {
                // A bookmark click is not an item option; exactly one of the two bookmark flags
                // follows from the entry's type.
                this.RaiseEvent(new RoutedItemClickedArg(NavigatorContextMenu.ItemClickedEvent)
                {
                    Item = context,
                    IsItemOption = false,
                    IsAddBookmark = itemBookmark.Type == BookmarkItemType.Add,
                    IsRemoveBookmark = itemBookmark.Type == BookmarkItemType.Remove
                });
            }

            if (context.GetType() == typeof(ItemAction))
            {
                // An action click is flagged as an item option, with both bookmark flags false.
                this.RaiseEvent(new RoutedItemClickedArg(NavigatorContextMenu.ItemClickedEvent)
                {
                    Item = context,
                    IsItemOption = true,
                    IsAddBookmark = false,
                    IsRemoveBookmark = false
                });
            }
        }

        #region Implementing of IWeakEventListener
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object? sender, EventArgs e)
        {
            if (managerType == typeof(ThemeChangedEventManager))
            {
                // Refreshes through the dispatcher with CancellationToken; the return value
                // reports every weak event as handled.
                DispatcherExt.SafeInvoke(this.Dispatcher, EnsureVisual, CancellationToken);
            }
            return true;
        }

        #endregion
    }
}
