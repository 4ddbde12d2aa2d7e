/*
 * Describes mail attachments in two shapes. TemplateEMailFile is a serialized, column-mapped row
 * tied to a template and a row number. ServiziOnlineEMailFileDTO is a plain object with no data
 * contract that adds a type, a document id and a URL.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Rappresenta un file di posta elettronica temporaneo 
    /// </summary>
    [DataContract()]
    public class TemplateEMailFile : IEMailFile
    {
        #region [ Properties ]

        [DataMember()]
        [Column("IDTemplate")]
        public int IDTemplate { get; set; }

        [DataMember()]
        [Column("IDRiga")]
        public int IDRiga { get; set; }

        [DataMember()]
        [Column("Name")]
        public string Name { get; set; }

        [DataMember()]
        [Column("Size")]
        public decimal Size { get; set; }

        /// <summary>
        /// State is serialized but has no Column, so it travels with the object without being a
        /// mapped field.
        /// </summary>
        [DataMember()]
        public EntityState State { get; set; }        

        #endregion
            
        #region [ Constructors ]

        public TemplateEMailFile()
            : base()
        {
            
        }

        #endregion

    }

    public class ServiziOnlineEMailFileDTO
    {
        public string Name { get; set; }

        public decimal Size { get; set; }

        public ServiziOnlineEMailFileType Type { get; set; }
        
        public int IDDoc { get; set; }

        public int IDTemplate { get; set; }

        public int IDRiga { get; set; }

        public string Url { get; set; }
    }
}
