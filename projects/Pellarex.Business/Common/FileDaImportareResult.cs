/*
 * Serializable result of a file import: the rows imported, the rows not read, temp tables for
 * discards, imported articles, details and unread articles, and two strings. The KnownType
 * attributes let the named row classes travel through the lists typed as the base row.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [KnownType(typeof(RigaArticoloImportatoBase))]
    [KnownType(typeof(RigaArticoloImportatoListini))]
	[KnownType(typeof(RigaScritturaConsolidatiImportata))]
    public class FileDaImportareResult : ResultEntity
    {
        /// <summary>
        /// Only the two row lists start empty; the tables and strings stay null until set.
        /// </summary>
        public FileDaImportareResult() : base()
        {
            RigheImportate = new List<RigaImportataBase>();
            RigheNonLette = new List<RigaImportataBase>();
        }

        [DataMember]
        public TempTable1N Scarti { get; set; }
        [DataMember]
        public List<RigaImportataBase> RigheImportate { get; set; }
        [DataMember]
        public List<RigaImportataBase> RigheNonLette { get; set; }

        [DataMember]
        public TempTable ArticoliImportatiTable { get; set; }
        [DataMember]
        public TempTable DettagliImportatiTable { get; set; }

        [DataMember]
        public TempTable ArticoliNonLettiTable { get; set; }
        [DataMember]
        public string HeaderFileXlsLeads { get; set; }
        [DataMember]
        public string WorsheetDes { get; set; }
    }
}
