namespace Pellarex.EstroAF.WPF.Core
{
   using System.Windows;

   /// <summary>
   /// Attached properties for collapsible elements. Both are registered with Inherits, so a value
   /// set on a container reaches every descendant that has no value of its own.
   /// </summary>
   public static class CollapsibleElement
   {
      /// <summary>
      /// Identifies the IsExpanded attached property.
      /// </summary>
      public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.RegisterAttached("IsExpanded", typeof(bool), typeof(CollapsibleElement), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
      /// <summary>
      /// Identifies the CollapsedItemTemplate attached property.
      /// </summary>
      public static readonly DependencyProperty CollapsedItemTemplateProperty = DependencyProperty.RegisterAttached("CollapsedItemTemplate", typeof(DataTemplate), typeof(CollapsibleElement), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

      /// <summary>
      /// Retrieves the value of the IsExpanded attached property.
      /// </summary>
      /// <param name="d">
      /// The object whose dependency property value you would like to obtain.
      /// </param>
      /// <returns>
      /// Returns true if the IsExpanded attached property is set; otherwise false.
      /// </returns>
      public static bool GetIsExpanded(DependencyObject d)
      {
         // An element with no local or inherited value reads the default true, so elements start
         // expanded.
         return (bool)d.GetValue(IsExpandedProperty);
      }

      /// <summary>
      /// Sets the value of the IsExpanded attached property.
      /// </summary>
      /// <param name="d">
      /// The object whose dependency property value you would like to set.
      /// </param>
      /// <param name="value">
      ///  Indicates whether the element is expanded.
      /// </param>
      public static void SetIsExpanded(DependencyObject d, bool value)
      {
         // A local value overrides the inherited one for this element, and it flows on to this
         // element's descendants.
         d.SetValue(IsExpandedProperty, value);
      }

      /// <summary>
      /// Retrieves the value of the CollapsedItemTemplate attached property.
      /// </summary>
      /// <param name="d">
      /// The object whose dependency property value you would like to obtain.
      /// </param>
      /// <returns>
      /// Returns true if the CollapsedItemTemplate attached property is set; otherwise false.
      /// </returns>
      public static bool GetCollapsedItemTemplate(DependencyObject d)
      {
         return d.GetValue(CollapsedItemTemplateProperty) != null;
      }

      /// <summary>
      /// Sets the value of the CollapsedItemTemplate attached property.
      /// </summary>
      /// <param name="d">
      /// The object whose dependency property value you would like to set.
      /// </param>
      /// <param name="value">
      ///  Indicates whether the element is CollapsedItemTemplate.
      /// </param>
      public static void SetCollapsedItemTemplate(DependencyObject d, bool value)
      {
         d.SetValue(IsExpandedProperty, value);
      }
   }
}
