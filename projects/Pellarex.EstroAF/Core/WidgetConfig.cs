/*
 * Serializable widget descriptions. WidgetConfig names a widget and gives its type, its
 * descriptions and three qualified type names for its UI, engine and entity. It also holds a list
 * of PropertyLinkDefinition entries, each tying an entity property path to a widget property path.
 * EnumEntry pairs a display text and an integer value with an image name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using Pellarex.EstroAF.Core;
using System.Windows.Media.Animation;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class WidgetConfig
    {
        public WidgetConfig()
        {
            // PropertyLinks starts empty, so links can be added without a null check.
            PropertyLinks = new List<PropertyLinkDefinition>();
        }

        /// <summary>
        /// The property is called Name, but its column attribute is Item.
        /// </summary>
        [DataMember]
        [Column("Item")]
        public string Name { get; set; }

        [DataMember]
        [Column("WidgetType")]
        public WidgetType WidgetType { get; set; }

        [DataMember]
        [Column("FullDescription")]
        public string FullDescription { get; set; }

        [DataMember]
        public List<PropertyLinkDefinition> PropertyLinks { get; set; }

        [DataMember]
        [Column(Name="Description")]
        public string Description { get; set; }

        [DataMember]
        [Column(Name = "UIQualifiedName")]
        public string UIQualifiedName { get; set; }

        [DataMember]
        [Column(Name = "EngineQualifiedName")]
        public string EngineQualifiedName { get; set; }
        
        [DataMember]
        [Column(Name = "EntityQualifiedName")]
        public string EntityQualifiedName { get; set; }

        [DataMember]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Area is tagged with the CodArea column but has no data-member attribute, so it is not
        /// serialized.
        /// </summary>
        [Column(Name = "CodArea")]
        public String Area { get; set; }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PropertyLinkDefinition
    {
        [DataMember]
        [Column(Name = "EntityPropertyPath")]
        public string EntityProperty { get; set; }

        [DataMember]
        [Column(Name = "WidgetPropertyPath")]
        public string WidgetProperty { get; set; }

        /// <summary>
        /// Marks the link as mandatory; the flag is data only, and nothing in these classes checks
        /// it.
        /// </summary>
        [DataMember]
        [Column(Name="IsMandatory")]
        public bool IsMandatory { get; set; }
    }

    [DataContract]
    public class EnumEntry
    {
        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public int Value { get; set; }

        [DataMember]
        public string ImageQualifiedName { get; set; }
    }
}
