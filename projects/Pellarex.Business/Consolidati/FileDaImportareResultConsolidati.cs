/*
 * Extends the common import result with the company, period, currency, file name and sheet name of
 * one imported file.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaScritturaConsolidatiImportata))]
    public class FileDaImportareResultConsolidati : Common.FileDaImportareResult
    {
        [DataMember]
        public string Azienda { get; set; }

        [DataMember]
        public string Periodo { get; set; }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public string NomeFile { get; set; }

        [DataMember]
        public string NomeFoglio {get; set;}

        /// <summary>
        /// Both row lists start empty rather than null, so imported and unread rows can be added
        /// without a null check. The class's KnownType attribute lets
        /// RigaScritturaConsolidatiImportata instances travel inside these base-typed lists.
        /// </summary>
        public FileDaImportareResultConsolidati() : base()
        {
            RigheImportate = new List<RigaImportataBase>();
            RigheNonLette = new List<RigaImportataBase>();
        }
    }
}
