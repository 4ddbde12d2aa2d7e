/*
 * Data-contract entity for a financial-statement model, with every serialized property bound to a
 * column through ColumnAttribute; GetModelloBilancio loads one by id.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class ModelliBilanci : EntityDataInfoBase
    {
        public ModelliBilanci()
        { }
        /// <summary>
        /// The property is named IdModello but is bound to the column IdSchema, so queries must use
        /// IdSchema.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdSchema")]
        public int IdModello { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Tipo")]
        public TipologiaBilancioConsolidato Tipo { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "FoglioXLS")]
        public string FoglioXLS { get; set; }

    }
}
