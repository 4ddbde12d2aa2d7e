using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Entry of the shared documents list. Its NavigatorContextMenu offers open, modify and delete
    /// for a folder, open, delete and send for a file, and only open for a locked entry; in the
    /// small layout the menu belongs to the options button.
    /// </summary>
    public class FreeDocumentListItem : ItemListItemBase<FreeDocumentBaseEntity>
    {
        public FreeDocumentListItem()
        {
            DefaultStyleKey = typeof(FreeDocumentListItem);
        }

        public ListTypeEnum ListType { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this) && DataContext is FreeDocumentBaseEntity)
            {
                NavigatorContextMenu ctxItem = new NavigatorContextMenu();
                ItemClickedEventManager.AddListener(ctxItem, this);

                if (ListType == ListTypeEnum.Small)
                {
                    ContextMenuOpenedEventManager.AddListener(ctxItem, this);
                    ContextMenuClosedEventManager.AddListener(ctxItem, this);
                    if (mPart_BtnOptions is not null)
                        mPart_BtnOptions.ContextMenu = ctxItem;
                }
                else
                {
                    ContextMenu = ctxItem;
                }
            }
        }

        protected override void EnsureIcon(FreeDocumentBaseEntity item)
        {
            if (mIcon is not null)
            {
                mIcon.Icon = item.DocumentType == FreeDocumentType.Folder ? IconImages.Folder : IconImages.File;
                mIcon.IconBrush = WpfUtility.IsDesignMode(this) ? System.Windows.Media.Brushes.Gray : NavigatorTheme.ThemedResources.IconColorGray;
            }
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);
            if (ListType != ListTypeEnum.Small && ContextMenu != null && ContextMenu.Items.Count == 0)
            {
                ContextMenu.ItemsSource = BuildContextMenuSource((FreeDocumentBaseEntity)DataContext);
            }
        }

        private List<ItemAction> BuildContextMenuSource(FreeDocumentBaseEntity item)
        {
            List<ItemAction> ctxItems = new List<ItemAction> { ItemAction.View };
            if (!item.IsLocked)
            {
                if (item.DocumentType == FreeDocumentType.Folder)
                {
                    ctxItems.Add(ItemAction.Modify);
                    ctxItems.Add(ItemAction.Delete);
                }
                else
                {
                    ctxItems.Add(ItemAction.Delete);
                    ctxItems.Add(ItemAction.SendMail);
                }
            }
            return ctxItems;
        }

        protected override bool OnReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The options button was checked: fill its menu on first use and open it.
            if (managerType == typeof(CheckedEventManager))
            {
                if (mPart_BtnOptions?.ContextMenu is not null)
                {
                    if (mPart_BtnOptions.ContextMenu.Items.Count == 0)
                    {
                        mPart_BtnOptions.ContextMenu.ItemsSource = BuildContextMenuSource((FreeDocumentBaseEntity)DataContext);
                    }
                    mPart_BtnOptions.ContextMenu.IsOpen = true;
                }
                return true;
            }
            return base.OnReceiveWeakEvent(managerType, sender, e);
        }
    }
}
