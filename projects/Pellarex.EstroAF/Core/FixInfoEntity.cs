/*
 * Release record for a product fix holding version, release date, description and a test flag tied
 * to columns. Url and LicenseError are data members without a Column attribute, and the
 * constructor sets State to Added for new instances.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class FixInfoEntity : AbstractUpdatableEntity
    {
        public FixInfoEntity()
        {
            State = EntityState.Added;
        }

        [DataMember]
        [Column(Name = "Id")]
        public int Id { get; set; }

        [DataMember]
        [Column(Name = "Product")]
        public string Product { get; set; }

        [DataMember]
        [Column(Name = "Version")]
        public string Version { get; set; }

        [DataMember]
        [Column(Name = "ReleaseDate")]
        public DateTime ReleaseDate { get; set; }

        [DataMember]
        [Column(Name = "Description")]
        public string Description { get; set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        [Column(Name = "InTest")]
        public bool InTest { get; set; }

        [DataMember]
        public string LicenseError { get; set; }
    }
}
