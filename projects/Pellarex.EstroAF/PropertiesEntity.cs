using System;
using System.Collections.Generic;
namespace Pellarex.EstroAF
{
    /// <summary>
    /// Two lists of name and type pairs, one for database properties and one for entity properties.
    /// Being lists, they keep order and allow duplicate names.
    /// </summary>
    public class PropertiesEntity
    {
        public List<KeyValuePair<string, Type>> LstDBProperties { get; set; } = new List<KeyValuePair<string, Type>>();
        public List<KeyValuePair<string, Type>> LstEntityProperties { get; set; } = new List<KeyValuePair<string, Type>>();
    }

    public class PropertieEntity
    {
        /// <summary>
        /// Nome della proprietà
        /// </summary>
        public string PropertyName { get; set; }
        /// <summary>
        /// Indica se stiamo gestendo un extension dell'entity o è una classe custom
        /// </summary>
        public bool IsEntityExtension { get; set; }
    }
}
