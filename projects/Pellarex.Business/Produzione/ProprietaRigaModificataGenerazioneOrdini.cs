/*
 * Carries the values of one modified row for order generation as a data-contract entity with no
 * logic of its own. Every DataMember property is serialized, and callers set and read each value
 * themselves.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The namespace is part of the serialized contract, so changing it breaks exchange with peers
    /// using the old one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProprietaRigaModificataGenerazioneOrdini : AbstractParamEntity
    {
        [DataMember]
        public Int32 NumeroDistinta { get; set; }
        [DataMember]
        public String RelationInfo { get; set; }
        [DataMember]
        public String OrdNode { get; set; }
        /// <summary>
        /// Stored on its own and never derived from OldQta and NewQta here, so it matches them only
        /// if the caller sets all three together.
        /// </summary>
        [DataMember]
        public Decimal RapportoNewQtaOldQta { get; set; }
        [DataMember]
        public Decimal OldQta { get; set; }
        [DataMember]
        public Decimal NewQta { get; set; }
        [DataMember]
        public TempTableColumnIsSelected IsSelected { get; set; }

    }
}
