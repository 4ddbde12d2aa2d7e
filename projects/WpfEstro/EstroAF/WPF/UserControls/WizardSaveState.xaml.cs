/*
 * Edits the Description of the WizardState held in DataContext and reports the outcome through
 * SaveState and ParentContainer.ChildResult. OnApplyTemplate copies the description into the text
 * box and subscribes to its text changes through a weak event, so OK is enabled only while the
 * text is non-empty. OK flags the entity as changed and writes the text back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.UserControls
    {
	public partial class WizardSaveState : UserControl, IDialogControl, IDisposable, IWeakEventListener
		{
		public WizardSaveState()
			{
			InitializeComponent();
			Loaded += new RoutedEventHandler(WizardSaveState_Loaded);
			}         
		
		void WizardSaveState_Loaded(object sender, RoutedEventArgs e)
			{
			// The handler removes itself, so focus is set only on the first Loaded.
			Loaded -= new RoutedEventHandler(WizardSaveState_Loaded);            
			txtDescription.Focus();
			}

		public override void OnApplyTemplate()
			{
			base.OnApplyTemplate();
			if (!WpfUtility.IsDesignMode(this))
				{				
				// DataContext must already hold the WizardState when the template is applied. A
				// null description is shown as empty.
				WizardState entState = DataContext as WizardState;
				if (entState != null)				
					txtDescription.Text = entState.Description ?? string.Empty;						
				
				EnsureBtnOk();								                        								
				TextChangedEventManager.AddListener(txtDescription, this);
				}
			}

		public bool SaveState
			{
			get;
			set;
			}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
            {
			WizardState entState = DataContext as WizardState;
            // An Unchanged entity becomes Modified; any other state, such as Added, is kept as is.
            if (entState.State == EntityState.Unchanged)
                entState.State = EntityState.Modified;

			// The description is read from DataValue rather than Text.
			entState.Description = txtDescription.DataValue;
			SaveState = true;
			ParentContainer.ChildResult = true;
			}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
			{
			SaveState = false;
			ParentContainer.ChildResult = false;
			}

		TextItem mCaption = new TextItem("Definire descrizione");
		public TextItem Caption
			{
			get { return mCaption; }
			}

		#region IWeakEventListener Members
		/// <summary>
		/// Returns true for every event, but only text changes of txtDescription recheck the OK
		/// button.
		/// </summary>
		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
			{
			if (managerType == typeof(TextChangedEventManager))
				{
				if (sender == txtDescription) 
					{
					EnsureBtnOk();
					}
				}
			return true;
			}
		#endregion

		void EnsureBtnOk()
			{          
			BtnOk.IsEnabled = !string.IsNullOrEmpty(txtDescription.Text);
			}

		#region IDisposable Members
		void IDisposable.Dispose()
			{
			Loaded -= new RoutedEventHandler(WizardSaveState_Loaded);
			// Removes the weak listener added in OnApplyTemplate before clearing bindings and
			// DataContext.
			TextChangedEventManager.RemoveListener(txtDescription, this);                        
			BindingOperations.ClearAllBindings(this);
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            DataContext = null;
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
