/*
 * Adorner that overlays a SearchTextPanel at the top right of an AvalonEdit TextEditor, 20 units
 * in from its right edge. The panel's close action removes it from the adorner's visuals. Show
 * resets the search start to the beginning, sets whether replace is offered, and adds the panel
 * back if it was closed.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Documents;
using ICSharpCode.AvalonEdit;

namespace Pellarex.EstroAF.ScriptEditor
{
	public class SearchLayer : Adorner
	{
		VisualCollection mCollection;
		SearchTextPanel mSearchTextPanel;

		public SearchLayer(UIElement adornedElement) : base(adornedElement)
		{
			mCollection = new VisualCollection(this);

			mSearchTextPanel = new SearchTextPanel()
			{
				CloseAction = () =>
				{
					this.mCollection.Remove(this.mSearchTextPanel);
				},
				TextEditor = this.AdornedElement as TextEditor
			};

			mCollection.Add(mSearchTextPanel);
		}

		protected override Visual GetVisualChild(int index)
		{
			return mCollection[index];
		}

		protected override int VisualChildrenCount
		{
			get
			{
				if (this.mCollection != null)
					return this.mCollection.Count;
				return 0;
			}
		}

		public void Show(bool enableReplace = false)
		{
			this.mSearchTextPanel.StartIndex = 0;
			this.mSearchTextPanel.EnableReplace = enableReplace;
			if (!mCollection.Contains(mSearchTextPanel))
				mCollection.Add(mSearchTextPanel);
			this.InvalidateVisual();
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			base.ArrangeOverride(finalSize);
			// For example, an editor 600 wide with a panel 250 wide places the panel at (330, 0).
			var posizione = new Point(AdornedElement.RenderSize.Width - this.mSearchTextPanel.DesiredSize.Width - 20, 0);
			this.mSearchTextPanel.Arrange(new Rect(posizione, this.mSearchTextPanel.DesiredSize));
			return finalSize;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			base.MeasureOverride(constraint);
			this.mSearchTextPanel.Measure(constraint);
			return constraint;
		}
	}
}
