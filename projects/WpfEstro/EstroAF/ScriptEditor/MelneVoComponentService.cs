/*
 * Tells the WPF designer's property grid which properties and events to offer for selected
 * components. Controls that implement the design interface found by name in the given assembly
 * report their allowed property names through GetDesignProperties, which is called by reflection.
 * Panels are limited to a fixed list of size and layout properties, and other components get the
 * designer's full list. No events are offered for any component.
 */
using ICSharpCode.WpfDesign;
using ICSharpCode.WpfDesign.PropertyGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;

namespace Pellarex.EstroAF.ScriptEditor
{
    public class EstroAFComponentService : IComponentPropertyService
    {
        /// <summary>
        /// Also the type on which GetDesignProperties is looked up, so that lookup is reached only
        /// after IsMelneVoControl has confirmed this field is non-null.
        /// </summary>
        private Type mDesignType;
        /// <summary>
        /// Only these size, margin and alignment properties are shown for panels.
        /// </summary>
        private List<string> mPanelProperties=new List<string>(new string[] {
            "MaxHeight",
"Margin",
"HorizontalAlignment",
"VerticalAlignment",
"MinHeight",
"Height",
"MinWidth",
"MaxWidth",
"Width"
        });
        public EstroAFComponentService(Assembly assembly)
        {
            // If the lookup fails, mDesignType stays null and no component counts as a MelneVo
            // control.
            try
            {
                mDesignType = assembly.GetType("Pellarex.EstroAF.WPF.IControlDesign");
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Returns an empty list, so the property grid shows no events for any component.
        /// </summary>
        public IEnumerable<System.ComponentModel.MemberDescriptor> GetAvailableEvents(DesignItem designItem)
        {
            return new List<EventDescriptor>();
        }

        public IEnumerable<System.ComponentModel.MemberDescriptor> GetAvailableProperties(DesignItem designItem)
        {
            // The design-interface check comes before the Panel check, so a panel that implements
            // the interface uses its own list.
            if (IsMelneVoControl(designItem.ComponentType))
            {
                MethodInfo mi = mDesignType.GetMethod("GetDesignProperties");
                // The method's result must be a List<string>, or the cast throws.
                List<string> designProperties = (List<string>)mi.Invoke(designItem.Component, null);
                // Uses TypeDescriptor descriptors of the instance and keeps only the names the
                // control reported.
                return GetProp(designItem.Component).Where(property => designProperties.Contains(property.Name)).ToList();
                
            }
            if (designItem.Component is Panel)
            {
                return TypeHelper.GetAvailableProperties(designItem.Component).Where(property => IsPanelProperty(property));

            }
            return TypeHelper.GetAvailableProperties(designItem.Component);
        }

        private bool IsPanelProperty(PropertyDescriptor property)
        {
            return mPanelProperties.Contains(property.Name);
        }

        /// <summary>
        /// For a multi-selection, MelneVo controls intersect their own lists and panels use the
        /// first panel's layout list. If both kinds are present, the two sets are intersected;
        /// otherwise the non-empty one is returned. Other components are ignored.
        /// </summary>
        public IEnumerable<System.ComponentModel.MemberDescriptor> GetCommonAvailableProperties(IEnumerable<DesignItem> designItems)
        {
            var panelItems = designItems.Where(item => item.Component is Panel);
            var melneVoItems = designItems.Where(item => IsMelneVoControl(item.ComponentType));
            IEnumerable<PropertyDescriptor> panelProps = new List<PropertyDescriptor>();
            if (panelItems.Count() > 0)
            {
               // Only the first panel is queried, because the result depends only on the names in
               // mPanelProperties.
               panelProps = TypeHelper.GetAvailableProperties(panelItems.First().Component).Where(property => IsPanelProperty(property));

            }
            IEnumerable<PropertyDescriptor> commonProps = null;
            if (melneVoItems.Count() > 0)
            {
                 MethodInfo mi = mDesignType.GetMethod("GetDesignProperties");
                var firstDesignItem = melneVoItems.First();
                List<string> designProperties = (List<string>)mi.Invoke(firstDesignItem.Component, null);
                 commonProps = GetProp(firstDesignItem.Component).Where(property => designProperties.Contains(property.Name)).ToList();

                // Each further control narrows the set. Intersect keeps a descriptor only if an
                // equal one exists in every control's list.
                foreach (var item in melneVoItems.Skip(1))
                {
                    designProperties = (List<string>)mi.Invoke(item.Component, null);
                    var curProps = GetProp(item.Component).Where(property => designProperties.Contains(property.Name)).ToList();
                    commonProps = commonProps.Intersect(curProps);
                }
            }

            // Makes sure neither set is null before Count() is called below.
            panelProps = panelProps ?? new List<PropertyDescriptor>();
            commonProps = commonProps ?? new List<PropertyDescriptor>();
            if (panelProps.Count() == 0)
            {
                return commonProps;
            }
            if (commonProps.Count() == 0)
            {
                return panelProps;
            }
            return panelProps.Intersect(commonProps);
        }

        /// <summary>
        /// True only when the interface was found and the type implements or derives from it.
        /// </summary>
        private bool IsMelneVoControl(Type controlType)
        {
            return mDesignType != null && mDesignType.IsAssignableFrom(controlType);

        }

        /// <summary>
        /// Yields the instance's TypeDescriptor properties lazily, so each enumeration reads them
        /// again.
        /// </summary>
        private IEnumerable<PropertyDescriptor> GetProp(object element)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(element)) { yield return property; }

        }
         
    }
}
