using ICSharpCode.WpfDesign;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF.Designer
{
  /// <summary>
  /// The designer's warning service, registered in each design context the script editor loads.
  /// A warning is a tooltip opened below the element it is attached to, and stays open until
  /// CloseIfVisibile is called for that element or another warning replaces it.
  /// </summary>
  public class DefaultEstroAFDesignerErrorService : IEstroAFDesignerErrorService
  {
    private readonly DesignContext mContext;
    private readonly Dictionary<FrameworkElement, ToolTip> mWarnings = new Dictionary<FrameworkElement, ToolTip>();

    public DefaultEstroAFDesignerErrorService(DesignContext context)
    {
      mContext = context;
    }

    /// <summary>
    /// Without an element the warning is attached to the design panel of the context.
    /// </summary>
    public void ShowWarning(FrameworkElement attachTo, TextItem textItem)
    {
      var target = attachTo ?? mContext?.Services.GetService(typeof(IDesignPanel)) as FrameworkElement;
      if (target == null)
        return;

      CloseIfVisibile(target);
      var toolTip = new ToolTip()
      {
        Content = textItem != null ? textItem.Text : null,
        PlacementTarget = target,
        Placement = PlacementMode.Bottom,
        StaysOpen = true
      };
      mWarnings[target] = toolTip;
      toolTip.IsOpen = true;
    }

    public void CloseIfVisibile(FrameworkElement attached)
    {
      ToolTip toolTip;
      if (attached != null && mWarnings.TryGetValue(attached, out toolTip))
      {
        mWarnings.Remove(attached);
        if (toolTip.IsOpen)
          toolTip.IsOpen = false;
      }
    }
  }
}
