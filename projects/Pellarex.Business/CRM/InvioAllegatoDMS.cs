/*
 * Describes a DMS document offered as a mail attachment: its id, name, size, selection flag and a
 * display label built from name and size.
 */
namespace Pellarex.CRM
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioAllegatoDMS : AbstractUpdatableEntity
    {
        #region Field Members

        #endregion

        #region
        
        [DataMember]
        public int IDDoc { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public decimal Size { get; set; }
        [IgnoreDataMember]
        public string DisplayName
        {
            get
            {
                // Size is shown as KB without conversion; zero or negative gives "0 KB", so Name
                // "a.pdf" with Size 0 yields "a.pdf (0 KB)", and a positive size uses the current
                // user's "Numerico" format.
                string dimensioneFile = "0 KB";
                if (Size > 0)
                    dimensioneFile = Size.ToString(UserContext.Current.FormatInfoList["Numerico"]) + " KB";
                return Name + " (" + dimensioneFile + ")";
            }
        }
        [DataMember]
        public bool IsSelected { get; set; }

        #endregion
    }
}
