/*
 * Container for one folder element that colours its icon by file extension and offers a context
 * menu of actions built on first opening. In the small layout the menu hangs on the options button
 * and opens when a CheckedEventManager event arrives. In other layouts it is the item's own
 * context menu and opens normally. Menu clicks, openings and closings reach this item through weak
 * event managers, with the item registered as listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using ContextMenu = System.Windows.Controls.ContextMenu;

namespace Pellarex.EstroAF.WPF
{
    public class DocumentListItem : ItemListItemBase<FolderElement>
    {
        public DocumentListItem()
        {
            DefaultStyleKey = typeof(DocumentListItem);
        }


        /// <summary>
        /// Set by DocumentList when it creates the container. It is read when the template is
        /// applied to decide where the menu is attached.
        /// </summary>
        public ListTypeEnum ListType { get; set; }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // No menu is built in the designer or when the item is not bound to a FolderElement. A
            // new menu is created on each template application.
            if (!WpfUtility.IsDesignMode(this) &&  DataContext is FolderElement)
            {
                NavigatorContextMenu ctxItem = new NavigatorContextMenu();
                ItemClickedEventManager.AddListener(ctxItem, this);

                if (ListType == ListTypeEnum.Small)
                {
                    ContextMenuOpenedEventManager.AddListener(ctxItem, this);
                    ContextMenuClosedEventManager.AddListener(ctxItem, this);

                    // If the template has no options button, the small layout gets no menu.
                    if (mPart_BtnOptions is not null)
                        mPart_BtnOptions.ContextMenu = ctxItem;
                }
                else
                {

                    ContextMenu = ctxItem;
                }

            }

        }

        /// <summary>
        /// Replaces the base icon logic, since base.EnsureIcon is not called. Directories get the
        /// File glyph in gray. Files get the Copy glyph coloured by lower-cased extension:
        /// "Report.XLSX" gives ".xlsx" and dark green, and a name with no extension gives an empty
        /// string and gray.
        /// </summary>
        protected override void EnsureIcon(FolderElement folderElement)
        {

            if (mIcon is not null)
            {
                if (WpfUtility.IsDesignMode(this))
                {
                    mIcon.IconBrush = Brushes.Gray;
                    mIcon.Icon = IconImages.File;
                }
                else
                {

                    if (folderElement.IsDirectory)
                    {
                        mIcon.Icon = IconImages.File;
                        mIcon.IconBrush = NavigatorTheme.ThemedResources.IconColorGray;
                    }
                    else
                    {

                        string cExt = Path.GetExtension(folderElement.Name).ToLower();

                        switch (cExt)
                        {
                            case ".xls":
                            case ".xlsx":
                                mIcon.IconBrush = NavigatorTheme.ThemedResources.IconColorDarkGreen;
                                break;

                            case ".pdf":
                                mIcon.IconBrush = NavigatorTheme.ThemedResources.IconColorRed;
                                break;
                            case ".doc":
                            case ".docx":
                                mIcon.IconBrush = NavigatorTheme.ThemedResources.IconColorLightBlue;
                                break;

                            case ".rpt":
                                mIcon.IconBrush = NavigatorTheme.ThemedResources.IconColorOrange;
                                break;

                            default:
                                mIcon.IconBrush = NavigatorTheme.ThemedResources.IconColorGray;
                                break;
                        }

                        mIcon.Icon = IconImages.Copy;

                    }

                }

            }
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);

            // Only the big layout fills its menu here, and only while the menu is empty, so the
            // item list is built once and reused.
            if (ListType != ListTypeEnum.Small)
            {
                FolderElement item = (FolderElement)DataContext;

                if (this.ContextMenu.Items.Count == 0)
                {
                    this.ContextMenu.ItemsSource = BuildContextMenuSource(item);
                }
            }
        }

        /// <summary>
        /// Directories get View only; files get View followed by OpenWith.
        /// </summary>
        private List<ItemAction> BuildContextMenuSource(FolderElement item)
        {
            List<ItemAction> ctxItems = new List<ItemAction>();



            if (item.IsDirectory)
            {
                ctxItems.Add(ItemAction.View);
            }
            else
            {
                ctxItems.Add(ItemAction.View);
                ctxItems.Add(ItemAction.OpenWith);
            }

            return ctxItems;
        }

        protected override bool OnReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Handles the options button event for the small layout: fills the menu on first use,
            // then opens it. The event counts as handled even when no menu exists.
            if (managerType == typeof(CheckedEventManager))
            {
                if (mPart_BtnOptions?.ContextMenu is not null)
                {
                    if (mPart_BtnOptions.ContextMenu.Items.Count == 0)
                    {
                        mPart_BtnOptions.ContextMenu.ItemsSource = BuildContextMenuSource((FolderElement)DataContext);
                    }

                    mPart_BtnOptions.ContextMenu.IsOpen = true;
                }

                return true;
            }
            else
            {
                return base.OnReceiveWeakEvent(managerType, sender, e);
            }
        }
    }
}
