/*
 * Collects a layout name and a default flag for saving a pivot layout and returns them in
 * ResultData. Send checks the name, fills ResultData and reports true to ParentContainer. Cancel
 * reports false.
 */
namespace Pellarex.EstroAF.WPF.UserControls {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
using Pellarex.EstroAF.WPF.Core;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;

	[DesignerVisibility(DesignerVisibility.Always)]
	public partial class SavePivotLayout : UserControl, IDialogControl, IDisposable {
        
        public UserMessageResult Result = UserMessageResult.None;
        public SaveLayoutResult ResultData;

        public SavePivotLayout() {
            InitializeComponent();
            ResultData = new SaveLayoutResult();
        }

        private void BtnSend_Click(object sender, RoutedEventArgs e) {
            // An empty name is rejected only when the text box is marked required. The error text
            // is shown on the box, and the dialog stays open with Result unchanged.
            if (TxtLayoutName.IsRequired && string.IsNullOrEmpty(TxtLayoutName.Text))
            {
                TxtLayoutName.ErrorMessage = new TextItem("Inserire Il nome della visualizzazione!").Text;
                return;
            }
            // IsChecked is a nullable bool, so checked and indeterminate (null) both give
            // IsDefault true; only an explicit false gives false.
            ResultData.IsDefault = !(CkbDefault.IsChecked == false);
            ResultData.LayoutName = TxtLayoutName.Text;
            this.Result = UserMessageResult.OK;
            this.ParentContainer.ChildResult = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e) {
            this.ParentContainer.ChildResult = false;
            this.Result = UserMessageResult.Cancel;
        }

		#region IDialogControl Membri di

		public TextItem Caption { get { return new TextItem("Salva layout pivot"); } }

		public IResult ParentContainer { get; set; }

		#endregion

		#region IDisposable Membri di

		/// <summary>
		/// Detaches handlers, bindings, command bindings and the template, so the control keeps
		/// none of these references after the host discards it.
		/// </summary>
		public void Dispose()
		{
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			BindingOperations.ClearAllBindings(this);
			CommandBindings.Clear();
			Template = null;
		}

		#endregion
	}

	public class SaveLayoutResult
	{
		public string LayoutName { get; set; }
		public bool IsDefault { get; set; }
	}
}
