/*
 * Describes one discount category row for data-contract serialization. Each property is a
 * DataMember and is tied by its Column attribute to a constant under
 * ETableDefinition.CategorieSconti. Unlike most entities beside it, it carries no EDICachable
 * attribute. Every setter is protected, so outside code can read the values but cannot assign
 * them.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    /// <summary>
    /// This shares the entity namespace with the other table classes, and changing it changes the
    /// XML namespace that serialized peers expect.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategoriaSconto : EntityDataInfoBase
    {
        #region Constructors

        public CategoriaSconto() : base() { }

        #endregion




        #region Properties

        /// <summary>
        /// Categoria holds the category code, but its column is CodCatSconto, so a search by column
        /// name will not find the property name.
        /// </summary>
        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.CodCatSconto)]
        public string Categoria { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.Descrizione)]
        public string Descrizione { get; protected set; }

        /// <summary>
        /// The four percentages pair by number with TipoSconto1 to TipoSconto4 below; for example,
        /// Sconto2 goes with TipoSconto2.
        /// </summary>
        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.PercSconto1)]
        public decimal Sconto1 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.PercSconto2)]
        public decimal Sconto2 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.PercSconto3)]
        public decimal Sconto3 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.PercSconto4)]
        public decimal Sconto4 { get; protected set; }

        /// <summary>
        /// ScontoAValore is a separate amount with its own action type, TipoScontoAValore.
        /// </summary>
        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.ScontoAValore)]
        public decimal ScontoAValore { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.TipoSconto1)]
        public TipoAzioneSconto TipoSconto1 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.TipoSconto2)]
        public TipoAzioneSconto TipoSconto2 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.TipoSconto3)]
        public TipoAzioneSconto TipoSconto3 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.TipoSconto4)]
        public TipoAzioneSconto TipoSconto4 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CategorieSconti.TipoScontoAValore)]
        public TipoAzioneSconto TipoScontoAValore { get; protected set; }

        #endregion
    }
}
