namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Questa classe rappresenta le istanze di un determinato tenant.
    /// </summary>
    internal class EDIProviderCacheItem
    {
        /// <summary>
        /// Maps each hashed object key to its cached object.
        /// </summary>
        public System.Collections.Hashtable EDICache { get; set; }

        /// <summary>
        /// Maps each card hash to a List&lt;string&gt; of EDICache keys.
        /// </summary>
        public System.Collections.Hashtable KeyMap { get; set; }
    }
}
