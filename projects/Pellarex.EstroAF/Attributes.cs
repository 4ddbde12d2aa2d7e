/*
 * Declares three marker attributes that do nothing themselves: one marks cachable properties and
 * can list card item names, one marks template inclusion, and one marks properties to skip in JSON
 * output.
 */
using System;
using Newtonsoft.Json;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Marcatore di proprietà che sono cachable lato query e cachable lato client
    /// </summary>
    public class EDICachableAttribute : Attribute
    {
        public EDICachableAttribute() {
            // Starts as an empty array, so code reading CardItemNames can enumerate it without a
            // null check.
            CardItemNames = new string[0];
        }
        /// <summary>
        /// Proprietà secondarie del card del oggetto legato alla FK è utile per cachare gli elementi di una foreign
        /// </summary>
        public string[] CardItemNames { get; set; }
    }

    /// <summary>
    /// Permette di includere l'istance del database nella query del web service
    /// </summary>
    public class IncludeTemplateAttribute: Attribute
    {
        public IncludeTemplateAttribute() { 
        }
    }

    /// <summary>
    /// Proprietà che verrano ignorate durante la serializzazione in json
    /// </summary>
    public class EstroJsonIgnoreAttribute : Attribute
    {
        public EstroJsonIgnoreAttribute()
        {
        }
    }
}
