/*
 * Holds, for DataContract serialization, a list of document rows with the id and code of a lot,
 * the id and code of a serial, an external serial and a year.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BarCodeRigaResult : ResultEntity
    {
        /// <summary>
        /// The list is created here, so RigheDocumento is not null on an instance built in code.
        /// DataContractSerializer does not run this constructor when deserializing, so there the
        /// list comes only from the payload.
        /// </summary>
        public BarCodeRigaResult()
        {
            this.RigheDocumento = new List<RigaDocumentoCommonResult>();
        }

        [DataMember]
        public List<RigaDocumentoCommonResult> RigheDocumento { get; set; }

        [DataMember]
        public int IdLotto { get; set;}

        [DataMember]
        public string Lotto { get; set; }

        [DataMember]
        public int IdMatricola { get; set;}

        [DataMember]
        public string Matricola { get; set; }

        [DataMember]
        public string MatricolaEsterna { get; set; }

        [DataMember]
        public int Anno { get; set; }
    }
}
