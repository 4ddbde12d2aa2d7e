/*
 * Hands the widget the manager's entity, cast to ImageWidgetEntity, both when data loads and when
 * an entity is set. A change to the CodArt property makes the widget reload its scaled image for
 * the new code.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF
{
	public class ImageWidgetManager : UIWidgetManagerBase
	{
		#region Private data

		private ImageWidgetBase mWidget;

		#endregion

		#region .ctor

		public ImageWidgetManager(ImageWidgetBase widget)
		{
			mWidget = widget;
		}

		#endregion

		#region Public interface

		/// <summary>
		/// Uses "as", so this is null when the stored entity is of another type.
		/// </summary>
		public ImageWidgetEntity Entity { get { return mEntity as ImageWidgetEntity; } }

		#endregion

		#region Protected methods

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			mWidget.SetEntity(Entity);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			if (e.Property == "CodArt")
			{
				mWidget.LoadScaledImage(Entity.CodArt);
			}
		}

		protected override void SetEntity(AbstractWidgetEntity entity)
		{
			base.SetEntity(entity);

			mWidget.SetEntity(Entity);
		}

		#endregion

	}
}
