/*
 * Modal dialog that loads card items in the background, splits them by IsCustom into two sorted,
 * searchable SearchControl lists on separate tabs, and returns the chosen ItemName. Open stores
 * the starting ItemName and shows the dialog. A double-click or Enter in either list, or the OK
 * button, writes the picked name back and closes with DialogResult true. Cancel signals the load's
 * cancellation token and closes with false.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// SelectCardItemWindow.xaml 的互動邏輯
    /// </summary>
    public partial class SelectCardItemWindow : SelectionWindowBase, IUISelectCardItemName
    {
        private ISelectCardService mDal;
        private CancellationTokenSource mToken;

        public SelectCardItemWindow(ISelectCardService dal) 
        {
            mToken = new CancellationTokenSource();
            mDal = dal;
            InitializeComponent();   
        }

        public string ItemName { get; private set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

             // The lists and the OK button stay disabled until the background read has been
             // applied.
             srcStandardCard.IsEnabled = false;
             srcCustomCard.IsEnabled = false;
             btnOk.IsEnabled = false;
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                // Read runs off the UI thread. The lists are filled through the dispatcher because
                // WPF controls may only be touched on the thread that owns them.
                List<CardItemEntity> cardList = mDal.Read();

                this.Dispatcher.SafeInvoke(() =>
                {
                    btnOk.IsEnabled = true;

                    srcStandardCard.IsEnabled = true;
                    srcCustomCard.IsEnabled = true;

                    srcStandardCard.ItemsSource = new ObservableCollection<CardItemEntity>(cardList.Where(a => a.IsCustom == false).OrderBy(a => a.ItemName).ToList());
                    srcStandardCard.FilterItem = FilterItemName;
                    srcStandardCard.ItemSelected += SrcStandardCard_ItemSelected;

                    srcCustomCard.ItemsSource = new ObservableCollection<CardItemEntity>(cardList.Where(a => a.IsCustom).OrderBy(a => a.ItemName).ToList());
                    srcCustomCard.FilterItem = FilterItemName;
                    srcCustomCard.ItemSelected += SrcCustomCard_ItemSelected;

                    // When there are no custom cards, the dialog starts on tab 1, the tab that
                    // BtnOk_Click reads from srcStandardCard.
                    if (srcCustomCard.Items.Count == 0)
                    {
                        tabContrl.SelectedIndex = 1;
                    }

                }, mToken.Token);

            }, mToken.Token);
        }

        public void Open(string itemName)
        {
            this.ItemName = itemName;
            ShowDialog();
        }

        private void SrcCustomCard_ItemSelected(object sender, ItemSelectedArg e)
        {
            // Reads the list's SelectedItem rather than e.Item. Setting DialogResult closes the
            // dialog.
            if(srcCustomCard.SelectedItem is CardItemEntity itemInfo)
            {
                ItemName = itemInfo.ItemName;
                DialogResult = true;
            }
        }

        private void SrcStandardCard_ItemSelected(object sender, ItemSelectedArg e)
        {
            if (srcStandardCard.SelectedItem is CardItemEntity itemInfo)
            {
                ItemName = itemInfo.ItemName;
                DialogResult = true;
            }
        }

        private bool FilterItemName(string text, object item)
        {
            CardItemEntity customItemEntity = item as CardItemEntity;
            // Case-insensitive substring match on Description, not ItemName: the text "GOLD" keeps
            // an item described as "Gold card". Items that are not CardItemEntity always pass.
            return customItemEntity == null || customItemEntity.Description.ToLower().Contains(text.ToLower());
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancels the token handed to the background load and its dispatcher callback before
            // closing.
            mToken.Cancel();
            DialogResult = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Tab 0 holds the custom list and tab 1 the standard list. With no selection, ItemName
            // keeps the value given to Open, and the dialog still closes with true.
            if (tabContrl.SelectedIndex == 0)
            {
                if (srcCustomCard.SelectedItem is CardItemEntity itemInfo)
                {
                    ItemName = itemInfo.ItemName;
                }
            }
            if (tabContrl.SelectedIndex == 1)
            {
                if (srcStandardCard.SelectedItem is CardItemEntity itemInfo2)
                {
                    ItemName = itemInfo2.ItemName;
                }
            }

            DialogResult = true;
        }
    }
}
