/*
 * A dialog control for editing a detail SQL text, shown with a warning that its where clause may
 * use @ColumnName variables from the main query. OK and Cancel cancel the token source and report
 * true or false to the parent container; the caller reads the Sql property afterwards.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF.Core
{

	/// <summary>
	///     Interaction logic for DataListViewSqlDetailConfigurator.xaml
	/// </summary>
	public partial class DataListViewSqlDetailConfigurator : UserControl, IDialogControl
	{
		/// <summary>
		/// Registered with a null default, so Sql is null until bound or set.
		/// </summary>
		public static readonly DependencyProperty SqlProperty = DependencyProperty.Register("Sql", typeof(string), typeof(DataListViewSqlDetailConfigurator),
			new FrameworkPropertyMetadata(null));

		#region IDisposable Support

		private bool mDisposedValue;
		private CancellationTokenSource mCancellationTokenSource = new CancellationTokenSource();

		public DataListViewSqlDetailConfigurator()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Sql detail
		/// </summary>
		public string Sql
		{
			get { return (string)GetValue(SqlProperty); }
			set { SetValue(SqlProperty, value); }
		}

		/// <summary>
		///     imposto l'etichetta e aggancio gli event handler</summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			lblDetail.DataValue = new TextItem("ATTENZIONE: la condizione 'where' di 'SQL dettaglio' puo' contenere delle variabili @NomeColonna appartenenti alla query principale", -1);
			// Handlers are attached only at run time, so in the designer the buttons do nothing.
			if (!WpfUtility.IsDesignMode(this))
			{
				BtnOk.Click += BtnOk_Click;
				BtnCancel.Click += BtnCancel_Click;
			}
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			mCancellationTokenSource.Cancel();
			// Reports true without checking Sql, which may still be null or empty.
			iDialogControl.ParentContainer.ChildResult = true;
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			mCancellationTokenSource.Cancel();
			iDialogControl.ParentContainer.ChildResult = false;
		}


		private IDialogControl iDialogControl
		{
			get { return this; }
		}

		IResult IDialogControl.ParentContainer { get; set; }

		TextItem IDialogControl.Caption
		{
			get { return new TextItem("Configurazione Sql di dettaglio", -1); }
		}

		/// <summary>
		/// Teardown runs once: the flag is set even when disposing is false, and only the managed
		/// path unhooks handlers and clears bindings.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!mDisposedValue)
			{
				if (disposing)
				{
					BtnOk.Click -= BtnOk_Click;
					BtnCancel.Click -= BtnCancel_Click;
					BindingOperations.ClearAllBindings(this);
					WpfUtility.VisualTreeRemoveAllEventHandlers(this);
				}

				mDisposedValue = true;
			}
		}

		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		#endregion
	}
}
