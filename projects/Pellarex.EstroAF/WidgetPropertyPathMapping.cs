/*
 * Maps an entity property path to a widget property path for one widget controller, and provides
 * queries over lists of these mappings. Setting either path also caches its last dot-separated
 * segment as the property name, and setting the entity path decides whether the mapping is a row
 * widget. The extension methods filter a list by row or non-row kind, by a case-insensitive entity
 * path prefix, or by controller, and return each matching controller once where controllers are
 * asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    internal class WidgetPropertyPathMapping
    {
        string mEntityPropertyPath;
        string mWidgetPropertyPath;
        bool mIsRowWidget;

        public string EntityPropertyPath {
            get { return mEntityPropertyPath; }
            set  {
                // A null or empty path sets both the path and the name to that value and clears
                // the row flag.
                if (string.IsNullOrEmpty(value)) {
                    mEntityPropertyPath = value;
                    EntityPropertyName = value;
                    mIsRowWidget = false;
                } else {
                    mEntityPropertyPath = value;
                    EntityPropertyName = value.Split('.').Last();
                    // More than two segments marks a row widget: "Order.Lines.Qty" has three parts
                    // and is one, with the name "Qty", while "Order.Total" is not.
                    this.mIsRowWidget = this.EntityPropertyPath.Split('.').Length > 2;
                }
            }
        }

        public string WidgetPropertyPath {
            get { return mWidgetPropertyPath; }
            set {
                if (string.IsNullOrEmpty(value)) {
                    mWidgetPropertyPath = value;
                    WidgetPropertyName = value;
                } else {
                    mWidgetPropertyPath = value;
                    WidgetPropertyName = value.Split('.').Last();
                }
            }
        }
        public bool IsMandatory { get; set; }
        public IUIWidgetController WidgetModelView { get; set; }
        public PropertyLinkDefinition Definition { get; set; }
        public string EntityPropertyName { get; private set; }
        public string WidgetPropertyName { get; private set; }
        public bool IsRowWidget { get { return mIsRowWidget; } }
    }

    static class WidgetPropertyPathMappingExt
    {
        public static IEnumerable<IUIWidgetController> GetWidgetController(this List<WidgetPropertyPathMapping> instance, string propertyPath)
        {
            // The prefix match is case-insensitive through ToLower, and grouping by controller
            // yields each controller once. A null propertyPath throws; row mappings always have a
            // non-empty entity path, so those paths are safe to lower-case.
            return instance.Where(c => c.IsRowWidget && c.EntityPropertyPath.ToLower().StartsWith(propertyPath.ToLower())).GroupBy(a => a.WidgetModelView).Select(b => b.Key);
        }
        public static IEnumerable<IUIWidgetController> GetWidgetController(this List<WidgetPropertyPathMapping> instance)
        {
            // Returns each controller that has at least one non-row mapping, once per controller.
            return instance.Where(c => !c.IsRowWidget).GroupBy(a => a.WidgetModelView).Select(b => b.Key);
        }
        
    
        public static IEnumerable<WidgetPropertyPathMapping> GetProperties(this List<WidgetPropertyPathMapping> instance, IUIWidgetController uiManager)
        {
            // Interface == compares references, so only the same controller instance matches.
            return instance.Where(a => a.WidgetModelView == uiManager);
        }

        public static IEnumerable<WidgetPropertyPathMapping> GetWidgetMappingOnEntity(this List<WidgetPropertyPathMapping> instance, string propertyPath = null)
        {
            if (string.IsNullOrEmpty(propertyPath))
            {
                return instance.Where(a => !a.IsRowWidget);
            }
            else
            {
                // The prefix test runs before the row check, so every mapping's entity path is
                // dereferenced and must be non-null when a prefix is given.
                return instance.Where(a => a.EntityPropertyPath.ToLower().StartsWith(propertyPath.ToLower()) && !a.IsRowWidget);
            }
        }
    }
}
