/*
 * Shows WizardState items so the user can pick one for the operation passed to Init, which must be
 * called before display. OK and the list's user-select weak event both end in
 * ManageSelectedStateAndClose. That method records LastSelected, removes the item from the list
 * for a Delete operation, and sets ChildResult true. Cancel clears LastSelected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.CommandPattern;
using System.ComponentModel;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.UserControls
    {
	public partial class WizardStateList : UserControl, IDialogControl, IDisposable, IWeakEventListener
		{
		TextItem mCaption = new TextItem("Selezionare uno stato");

		public WizardState LastSelected 
			{ 
			get; 
			private set; 
			}
        internal IUICommandReceiver OwnerCommandReceiver { get; set; }

		WizardStateOperation mOperation;
		public WizardStateOperation Operation
			{
			get { return mOperation; }
			}

		public WizardStateList()
			{
			InitializeComponent();
			}

		public void Init(List<WizardState> stateList, WizardStateOperation operation)
			{
			lstStates.ItemsSource = new ObservableList<WizardState>(stateList);
			lstStates.IsDataBindingInitialized = true;
			lstStates.EnabledColumnConfiguration = false;
			// Clears any earlier pick, so reusing the control does not carry over a previous
			// LastSelected.
			LastSelected = null;
			mOperation = operation;
			}

		public override void OnApplyTemplate()
			{
			base.OnApplyTemplate();
			if (!WpfUtility.IsDesignMode(this))
				{				
				// Subscribes weakly to user-select events on the list, so selecting an item closes
				// the dialog just as OK does.
				UserSelectEventManager.AddListener(this.lstStates, this);
				}
			}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
            {
			ManageSelectedStateAndClose();            
			}	

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
			{
			LastSelected = null;
			ParentContainer.ChildResult = false;
			}

		public bool HasWizardStates
			{
			// True only after Init has bound a list that has at least one item.
			get { return lstStates.ItemsSource != null && lstStates.Items.Count != 0; }
			}		

		TextItem IDialogControl.Caption
			{
			get { return mCaption; }
			}

		#region IWeakEventListener Members
		/// <summary>
		/// Returns true for every event; only UserSelectEventManager events act on the selection.
		/// </summary>
		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
			{
			if(managerType == typeof(UserSelectEventManager))
				{
				ManageSelectedStateAndClose();
				return true;
				}
			return true;
			}
		#endregion

		private void ManageSelectedStateAndClose()
			{
			// With nothing selected, LastSelected is null but ChildResult is still set to true.
			WizardState selected = lstStates.SelectedItem as WizardState;
			LastSelected = selected;

			if (Operation == WizardStateOperation.Delete)
				{
				// Removal happens only when ItemsSource implements IListSource. Otherwise a Delete
				// still records LastSelected but leaves the list unchanged.
				IListSource list = lstStates.ItemsSource as IListSource;
				if (list != null)
					list.GetList().Remove(selected);
				}

			ParentContainer.ChildResult = true;
			}

		#region IDisposable Members
		void IDisposable.Dispose()
			{
			// Clears LastSelected and OwnerCommandReceiver before detaching bindings, handlers and
			// the template.
			LastSelected = null;
            OwnerCommandReceiver = null;
			BindingOperations.ClearAllBindings(this);
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            Template = null;
			}
		#endregion

		#region IDialogControl Members

		public IResult ParentContainer
			{
			get;
			set;
			}
		#endregion
		}
	}
