using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// A detail row whose property set depends on its extension definitions.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AutoCardRowEntity : AbstractUpdatableEntity
    {
        protected override PropertyDescriptorCollection GetCacheProperties()
        {
            // The cache key is the hash of the joined definition names, so rows with the same
            // names in the same order share one descriptor set per type. For example, names A and
            // B hash the string "A|B".
            string key = "GetProperties" + string.Join("|", Extensions.Definitions.Select(a => a.Name).ToArray()).GetHashCode().ToString();
            if (CacheManager.ContainsKey(this.GetType(), key))
            {
                return CacheManager.Get<PropertyDescriptorCollection>(this.GetType(), key);
            }

            PropertyDescriptorCollection pdc = GetPropertiesCore();

            CacheManager.Add(this.GetType(), key, pdc);

            return pdc;
        }
    }

    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AutoCardSlave11 : AbstractUpdatableEntity
    {
        /// <summary>
        /// A newly built one-to-one slave always starts in the Inserted state.
        /// </summary>
        public AutoCardSlave11()
        {
            this.State = EntityState.Added;
        }

        /// <summary>
        /// Uses the same per-definition-set caching as AutoCardRowEntity.
        /// </summary>
        protected override PropertyDescriptorCollection GetCacheProperties()
        {
            string key = "GetProperties" + string.Join("|", Extensions.Definitions.Select(a => a.Name).ToArray()).GetHashCode().ToString();
            if (CacheManager.ContainsKey(this.GetType(), key))
            {
                return CacheManager.Get<PropertyDescriptorCollection>(this.GetType(), key);
            }

            PropertyDescriptorCollection pdc = GetPropertiesCore();

            CacheManager.Add(this.GetType(), key, pdc);

            return pdc;
        }
    }
}
