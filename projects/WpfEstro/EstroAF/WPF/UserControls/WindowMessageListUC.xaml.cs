/*
 * Shows the window's message history, newest first, in a list view and focuses the first row once
 * its container exists. Init turns each BadgeMessageItem into a WindowMessageEntity and hooks
 * Loaded. Close and Clear Messages both report false to ParentContainer, and Clear Messages also
 * raises the Clear event so the owner can empty its own store.
 */
namespace Pellarex.EstroAF.WPF.UserControls {
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.WPF.Core;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;

	public partial class WindowMessageListUC : UserControl, IDialogControl, IDisposable
	{
		public WindowMessageListUC()
		{
			InitializeComponent();
		}

		#region IDialogControl Membri di

		public IResult ParentContainer { get; set; }

		#endregion

		public TextItem Caption { get { return new TextItem("Storico dei messaggi di finestra"); } }

		public void Init(IList<BadgeMessageItem> messages)
		{
			// The cast requires every MessageItem to be a TextItem; any other type throws
			// InvalidCastException here.
			var items = from a in messages.ToList() select new WindowMessageEntity { Message = ((TextItem)a.MessageItem).Text, Time = a.Time };
			// Descending order on the integer Time puts larger values first, so times 10, 30, 20
			// are listed as 30, 20, 10.
			this.lstMessages.ItemsSource = new ObservableList<WindowMessageEntity>(items.OrderByDescending(a => a.Time).ToList());
			ESListView lst = this.lstMessages;
			lst.IsDataBindingInitialized = true;
			lst.IsFilterOperatorPanelVisibile = false;
			this.Loaded += WindowMessageListUC_Loaded;
		}

		private void WindowMessageListUC_Loaded(object sender, RoutedEventArgs e)
		{
			this.Loaded -= WindowMessageListUC_Loaded;
			// If the containers already exist, the row is focused now. Otherwise the StatusChanged
			// handler waits for generation and then removes itself.
			if (lstMessages.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
			{
				FocusFirstRow();
			}
			else
			{
				lstMessages.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
			}
		}

		private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			if (lstMessages.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
			{
				lstMessages.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
				FocusFirstRow();
			}
		}

		private void FocusFirstRow()
		{
			if (lstMessages.Items.Count > 0)
			{
				// ContainerFromItem returns null when no container exists for that item, and then
				// no row is selected.
				ListViewItem lsi = this.lstMessages.ItemContainerGenerator.ContainerFromItem(this.lstMessages.Items[0]) as ListViewItem;
				if (lsi != null)
				{
					lsi.IsSelected = true;
					lsi.Focus();
				}
			}
		}

		#region IDisposable Membri di

		public void Dispose()
		{
			lstMessages.ItemsSource = null;
		}

		#endregion

		public event EventHandler Clear;

		private void ESButton_Click(object sender, RoutedEventArgs e)
		{
			this.ParentContainer.ChildResult = false;
		}

		private void btnClearMessages_Click(object sender, RoutedEventArgs e)
		{
			lstMessages.ItemsSource = null;
			// The event is raised with null arguments after the list is detached, and then the
			// dialog closes.
			if (Clear != null) Clear(this, null);
			this.ParentContainer.ChildResult = false;
		}

	}

	public class WindowMessageEntity
	{
		public string ShortMessage
		{
			get
			{
				if (string.IsNullOrEmpty(this.Message)) return string.Empty;
				// Messages longer than 65 characters are cut to their first 65 plus "...", so a
				// 70-character message is shown as 68 characters.
				if (this.Message.Length > 65)
				{
					return this.Message.Substring(0, 65) + "...";
				}
				else
				{
					return this.Message;
				}
			}
		}

		public string Message { get; set; }

		public int Time { get; set; }
	}
}
