/*
 * Serializable result of an import, carrying the source document type, two reference flags, an
 * entity name and three temp tables: rows only, heads with rows, and pregresso rows.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Vendite;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Importatore
{
    /// <summary>
    /// KnownType lets the DataContract serializer recognize these three result types when they
    /// appear while serializing an ImportatoreResult.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(ControparteResult))]
    [KnownType(typeof(ClienteResult))]
    [KnownType(typeof(FornitoreResult))]
    public class ImportatoreResult : ResultEntity
    {
        [DataMember]
        public Pellarex.Enum.TipologiaDocumento Source { get; set; }

        [DataMember]
        public bool DataDocumentoInRiferimento { get; set; }

        [DataMember]
        public bool CodiceNumerazioneInRiferimento { get; set; }

        [DataMember]
        public string Entity { get; set; }

        [DataMember]
        public TempTable TempTableSoloRighe { get; set; }

        [DataMember]
        public TempTable1N TempTableTesteRighe { get; set; }

        [DataMember]
        public TempTable TempRighePregresso { get; set; }

    }
}
