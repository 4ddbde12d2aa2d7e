/*
 * Serializable attachment entry with an id, a name, a size and a selection flag, plus a display
 * label that is built each time it is read.
 */
namespace Pellarex.Common
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [Serializable()]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioAllegatoDMS: AbstractUpdatableEntity
    {
        [DataMember()]
        public int IDDoc { get; set; }

        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        public decimal Size { get; set; }

        [IgnoreDataMember()]
        public string DisplayName
        {
            get
            {
                // A zero or negative Size shows as "0 KB", so a name of "a.pdf" gives "a.pdf (0
                // KB)"; a positive Size uses the current user's "Numerico" format.
                var size = this.Size > 0
                    ? this.Size.ToString(UserContext.Current.FormatInfoList["Numerico"]) + " KB"
                    : "0 KB";
                return this.Name + " (" + size + ")";
            }
        }

        [DataMember()]
        public bool IsSelected { get; set; }
    }
}
