/*
 * Base for imported rows: each row carries its own message list and a list of extra fields, each
 * with a name, a type name and an untyped value.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaImportataBase : EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// Both lists start empty, so callers can add messages and fields without null checks.
        /// </summary>
        public RigaImportataBase() : base()
        {
            MessageList = new EstroAF.MessageList();
            CampiNCPRiga = new List<CampiNCPRigaImportata>();
        }

        [DataMember]
        public EstroAF.MessageList MessageList { get; set; }
        [DataMember]
        public List<CampiNCPRigaImportata> CampiNCPRiga {get;set;}
    }

    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CampiNCPRigaImportata
    {
        [DataMember]
        public string NomeCampo { get; set; }
        [DataMember]
        public string TipoCampo { get; set; }
        [DataMember]
        public object ValoreCampo { get; set; }
    }
}
