/*
 * Binary result for exporting a RiclassificazioneBilancio structure. The file name goes to the
 * BinaryResultEntity base, while the rows, worksheet name, four title cell strings and file path
 * are plain serialized properties left null until set.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;


namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RiclassificazioneBilancioEsportaStrutturaResult : BinaryResultEntity
    {
        /// <summary>
        /// Sets nothing beyond what the base constructor does with fileName.
        /// </summary>
        public RiclassificazioneBilancioEsportaStrutturaResult(string fileName)
            : base(fileName)
        {
        }

        [DataMember]
        public List<RigaRiclassificazioneBilancio> RigheRiclassificazioneBilancio { get; set; }

        [DataMember]
        public string XLSWorkSheet { get; set; }

        [DataMember]
        public string CellaTitolo1 { get; set; }

        [DataMember]
        public string CellaTitolo2 { get; set; }

        [DataMember]
        public string CellaTitolo3 { get; set; }

        [DataMember]
        public string CellaTitolo4 { get; set; }

        [DataMember]
        public string PercorsoFile { get; set; }
    }
}
