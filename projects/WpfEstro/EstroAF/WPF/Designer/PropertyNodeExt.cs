/*
 * Extension methods that let property-grid editors reach the settings of the designer editor
 * hosting them. Each lookup gets the DesignPanel from the node's services, takes the visual
 * ancestor of its DesignSurface that is an IDesignerEditorComponent, and reads that component's
 * Settings. Most helpers fall back to null, false or doing nothing when either step finds nothing.
 */
using System.Windows;
using System.Collections.Generic;
using ICSharpCode.WpfDesign.PropertyGrid;
using ICSharpCode.WpfDesign;
using ICSharpCode.WpfDesign.Designer;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Services;
using System;

namespace Pellarex.EstroAF.WPF.Designer
{
  public static class PropertyNodeExt
  {
    public static string GetResolveComponentKey(this PropertyNode instance)
    {
      return instance.GetDesignerEditorSettings()?.ResolveComponentKey ?? null;
    }
    public static Type GetEntityType(this PropertyNode instance)
    {
      return instance.GetDesignerEditorSettings()?.EntityType;
    }
    public static void ShowNotification(this PropertyNode instance, TextItem message, NotificationIcons icon = NotificationIcons.Info)
    {
      instance.GetDesignerEditorSettings()?.ShowNotificationDelegate?.Invoke(message, icon);
    }
    /// <summary>
    /// Returns the settings' IsCard flag, or false when no editor component is found.
    /// </summary>
    public static bool HasDBField(this PropertyNode instance)
    {
      return instance.GetDesignerEditorSettings()?.IsCard ?? false;
    }
    /// <summary>
    /// Hands the property name and flag to the hosting component to apply to that other property's
    /// editor; nothing happens when no component is found.
    /// </summary>
    public static void SetIsEnableOnOtherEditor(this PropertyNode node, string otherProperty, bool disabled)
    {
      if (node.Services.GetService<IDesignPanel>() is DesignPanel designPanel)
      {
        if (designPanel.DesignSurface.GetVisualParent<DependencyObject>(a => a is IDesignerEditorComponent) is IDesignerEditorComponent component)
          component.SetIsEnableOnEditor(otherProperty, disabled);
      }
    }
    static DesignerEditorSettings GetDesignerEditorSettings(this PropertyNode node)
    {
      if (node.Services.GetService<IDesignPanel>() is DesignPanel designPanel)
      {
        if (designPanel.DesignSurface.GetVisualParent<DependencyObject>(a => a is IDesignerEditorComponent) is IDesignerEditorComponent component)
        {
          return component.Settings;
        };
      }
      return null;
    }
    /// <summary>
    /// These two dereference the settings directly, so they must only be called while a hosting
    /// editor component is reachable.
    /// </summary>
    public static List<ScriptFieldParameter> GetScriptFieldParameters(this PropertyNode instance)
    {
      return instance.GetDesignerEditorSettings().GetScriptFieldParameters();
    }
    public static void SetScriptFieldParameters(this PropertyNode instance, List<ScriptFieldParameter> fieldParameters)
    {
      instance.GetDesignerEditorSettings().SetScriptFieldParameters(fieldParameters);
    }

  }
}
