/*
 * Modal preview window that, after the base class handles the "Verify" action, binds the entity's
 * result table to the result list; the async override only forwards to the base.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Configurator
{
	/// <summary>
	/// Interaction logic for DatalistPreview.xaml
	/// </summary>
	public partial class DatalistPreview : WindowModalBase
	{
		#region Constructors
		public DatalistPreview()
		{
			InitializeComponent();
		}
		#endregion

		#region Manager event handling
		protected override void ExecuteActionOnManagerAsync(string action, Action callback)
		{
			base.ExecuteActionOnManagerAsync(action, callback);
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);

			if (action == "Verify")
			{
				DatalistPreviewEntity entity = GetEntity<DatalistPreviewEntity>();
				// Without a result table the list keeps its previous data context.
				if (entity.ResultTable != null)
					this.lstResult.DataContext = entity.ResultTable.DefaultView;
			}
		}
		#endregion

	}
}
