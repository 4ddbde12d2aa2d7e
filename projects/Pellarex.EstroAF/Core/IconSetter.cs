/*
 * An icon setter is a condition setter that identifies an image by assembly and name, with an
 * optional target property. Type always reports ConditionSetterType.Icon.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class IconSetter : IConditionSetter
    {
        /// <summary>
        /// Leaves TargetProperty null. Both image arguments must be non-empty, or the chained
        /// constructor throws ArgumentNullException.
        /// </summary>
        internal IconSetter(string imageAssembly, string imageName)
            :this(imageAssembly,imageName,null)
        {
        }

        internal IconSetter(string imageAssembly, string imageName, string targetProperty)
           
        {
            if (string.IsNullOrEmpty(imageAssembly))
                throw new ArgumentNullException("imageAssembly");
            if (string.IsNullOrEmpty(imageName))
                throw new ArgumentNullException("imageName");
            ImageAssembly = imageAssembly;
            ImageName = imageName;
            TargetProperty = targetProperty;
        }

        public ConditionSetterType Type
        {
            get { return ConditionSetterType.Icon; }
        }

        public string ImageAssembly { get; set; }

        public string ImageName { get; set; }

        public Uri ImageUri { get; private set; }

        public string TargetProperty { get; private set; }

        public bool EntireRow { get; set; }
    }
}
