/*
 * Adorner that floats a ModulesPanel just below the adorned element, aligned to its right edge, so
 * the user can pick active modules. When the panel closes, it removes itself from the adorner's
 * visuals. It then overwrites the caller's activeModules list in place with the user's choice, and
 * if the adorned element is a Button, it shows the new count in its content. Show adds the panel
 * back after it has been closed.
 */
using System.Windows.Media;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Controls;

namespace Pellarex.EstroAF.ScriptEditor
{
	public class ModulesLayer : Adorner
	{
		VisualCollection mCollection;
		ModulesPanel mModulesPanel;

		public ModulesLayer(UIElement adornedElement, string itemName, List<string> activeModules) : base(adornedElement)
		{
			mCollection = new VisualCollection(this);
			mModulesPanel = new ModulesPanel(itemName, activeModules)
			{
				CloseAction = (List<string> userSelectedModules) =>
				{
					this.mCollection.Remove(this.mModulesPanel);
					// Clear plus AddRange keeps the same list instance, so the caller's reference
					// sees the new selection.
					activeModules.Clear();
					activeModules.AddRange(userSelectedModules);
					var btn = adornedElement as Button;
					if (btn != null)
					{
						btn.Content = $"Moduli ({activeModules.Count})";
					}
				}
			};
			mCollection.Add(mModulesPanel);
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

		public void Show()
		{
			if (!mCollection.Contains(mModulesPanel))
				mCollection.Add(mModulesPanel);

			this.InvalidateVisual();
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			base.ArrangeOverride(finalSize);
			// Right edges are aligned and the panel sits one unit below the element. For example,
			// an element 200x30 with a panel 150 wide places the panel at (50, 31).
			var posizione = new Point(AdornedElement.RenderSize.Width - mModulesPanel.DesiredSize.Width, AdornedElement.RenderSize.Height + 1);
			this.mModulesPanel.Arrange(new Rect(posizione, this.mModulesPanel.DesiredSize));
			return finalSize;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			base.MeasureOverride(constraint);
			this.mModulesPanel.Measure(constraint);
			return constraint;
		}
	}
}
