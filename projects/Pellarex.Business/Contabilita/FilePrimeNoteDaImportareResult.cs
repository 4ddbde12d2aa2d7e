/*
 * Holds the result of reading a prime-note import. Rows read and rows not read appear both as
 * RigaPrimaNotaImportata lists and as TempTable forms, alongside a TempTable1N of discards.
 */
namespace Pellarex.Contabilita
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaPrimaNotaImportata))]
    public class FilePrimeNoteDaImportareResult : ResultEntity
    {
        #region Ctor

        public FilePrimeNoteDaImportareResult() : base()
        {
            // Only the two lists start out non-null and empty; Scarti and both TempTable
            // properties stay null until something assigns them.
            RighePrimeNoteImportate = new List<RigaPrimaNotaImportata>();
            RighePrimeNoteNonLette = new List<RigaPrimaNotaImportata>();
        }

        #endregion Ctor

        #region Properties

        [DataMember]
        public TempTable1N Scarti { get; set; }

        [DataMember]
        public List<RigaPrimaNotaImportata> RighePrimeNoteImportate { get; set; }

        [DataMember]
        public List<RigaPrimaNotaImportata> RighePrimeNoteNonLette { get; set; }

        [DataMember]
        public TempTable RighePrimeNoteImportateTable { get; set; }

        [DataMember]
        public TempTable RighePrimeNoteNonLetteTable { get; set; }

        #endregion Properties
    }
}
