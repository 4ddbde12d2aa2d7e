/*
 * An auto control descriptor storage keeps one control descriptor per entity property path, keyed
 * by the lowercased path, so lookups ignore case. Descriptors come either from definitions, which
 * choose a descriptor type by ControlType, or from instances handed in directly. Keys from
 * definitions carry the "Entity." prefix, while the string-based members lowercase their argument
 * but add no prefix, so callers must pass the full path to reach entries added from definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    public class AutoControDescriptionDefinition
    {
        public string Property { get; set; }

        public string PropertyPath
        {
            get
            {
                // The check is case-sensitive. "Name" becomes "Entity.Name", "Entity.Name" stays
                // as it is, and "entity.Name" becomes "Entity.entity.Name".
                return Property.StartsWith("Entity.") ? Property : "Entity." + Property;
            }
        }

        public ControlType Type { get; set; }
    }
    
    public class AutoControlDescriptorStorage
    {
        /// <summary>
        /// This public field is the only state. Every member reads or writes it through lowercased
        /// keys.
        /// </summary>
        public Dictionary<string, ControlDescriptor> mStorage = new Dictionary<string, ControlDescriptor>();

        public AutoControlDescriptorStorage()
        {
        }

        internal AutoControlDescriptorStorage(List<AutoControDescriptionDefinition> definitions)
        {
            foreach (AutoControDescriptionDefinition definition in definitions)
            {
                // Dictionary.Add throws ArgumentException on a duplicate path. The same applies in
                // Add with a list of definitions.
                mStorage.Add(definition.PropertyPath.ToLower(), CreateAutoControlDescriptor(definition));
            }
        }

        public void Add(List<AutoControDescriptionDefinition> definitions)
        {
            foreach (AutoControDescriptionDefinition definition in definitions)
            {
                mStorage.Add(definition.PropertyPath.ToLower(), CreateAutoControlDescriptor(definition));
            }
        }

        public bool Contains(string propertyPath)
        {
            // A null path throws at ToLower. The indexer and Remove behave the same way.
            return mStorage.ContainsKey(propertyPath.ToLower());
        }

        public int Count
        {
            get { return mStorage.Count; }
        }

        public ControlDescriptor this[String propertyPath]
        {
            get
            {
              return mStorage[propertyPath.ToLower()];
            }
        }

        /// <summary>
        /// Integer, double and decimal types share NumericControlDescriptor. Label, none and
        /// binding types use the plain ControlDescriptor.
        /// </summary>
        private ControlDescriptor CreateAutoControlDescriptor(AutoControDescriptionDefinition definition)
        {
            switch (definition.Type)
            {
                case ControlType.ESLabel:
                case ControlType.None:
                case ControlType.ODataBinding:
                case ControlType.UserControlBinding:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(ControlDescriptor));
                case ControlType.ESCheckBoxList:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(ChecklistControlDescriptor));
                case ControlType.ESCode:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(CodeControlDescriptor));
                case ControlType.ESComboBox:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(ComboControlDescriptor));
                case ControlType.ESDate:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(DateControlDescriptor));
                case ControlType.ESInteger:
                case ControlType.ESDouble:
                case ControlType.ESDecimal:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(NumericControlDescriptor));
                case ControlType.ESRadioButtonList:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(RadiolistControlDescriptor));
                case ControlType.ESText:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(TextControlDescriptor));
                case ControlType.ESModal:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(ModalControlDescriptor));
                case ControlType.ESTime:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(TimeControlDescriptor));
                case ControlType.ESGrid:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(GridControlDescriptor));
                case ControlType.ESListView:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(ListViewControlDescriptor));
                case ControlType.ESListBox:
                    return Builder.BuilderUtil.ControlDescriptorFactory(typeof(ListBoxControlDescriptor));
            }

            // Any ControlType not listed above falls back to the plain ControlDescriptor.
            return Builder.BuilderUtil.ControlDescriptorFactory(typeof(ControlDescriptor));
        }

        /// <summary>
        /// This is get-or-add: an existing entry is returned unchanged even if it was created with
        /// a different control type.
        /// </summary>
        public ControlDescriptor Add(string property, ControlType controlType)
        {
            var propertyPath = property.ToLower();
            if (mStorage.ContainsKey(propertyPath))
                return mStorage[propertyPath];

            var result = CreateAutoControlDescriptor(new AutoControDescriptionDefinition()
            {
                Property = property,
                Type = controlType
            });

            mStorage.Add(propertyPath, result);

            return result;
        }

        /// <summary>
        /// Unlike the other Add overloads, this one overwrites an existing entry without throwing.
        /// </summary>
        public void Add(string property, ControlDescriptor cdInstance)
        {
            mStorage[property.ToLower()] = cdInstance;
        }

        /// <summary>
        /// Removing a path that is not present does nothing.
        /// </summary>
        public void Remove(string cdName)
        {
            var key = cdName.ToLower();
            if (mStorage.ContainsKey(key))
            {
                mStorage.Remove(key);
            }
        }

        public IEnumerable<T> OfType<T>()
        {
            return mStorage.Values.OfType<T>();
        }
    }
}
