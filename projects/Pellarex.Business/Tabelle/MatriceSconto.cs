/*
 * Maps a discount matrix row that links CategoriaAnagrafica and CategoriaArticolo to a discount
 * category code. It holds four percentages and a value discount, each paired with a
 * TipoAzioneSconto action type. The fields mirror CategoriaSconto but take their column constants
 * from ETableDefinition.MatriceSconti, and all setters are protected.
 */
namespace Pellarex.Tabelle
{
    using System.Runtime.Serialization;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { ETableName.MatriceScontiFornitori, ETableName.CategorieScontiFornitori, ETableName.MatriceScontiClienti, ETableName.CategorieSconti })]
    public class MatriceSconto : EntityDataInfoBase
    {
        #region Constructors

        public MatriceSconto() : base() { }

        #endregion




        #region Properties

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.CategoriaAnagrafica)]
        public string CategoriaAnagrafica { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.CodCatScontoArt)]
        public string CategoriaArticolo { get; protected set; }

        // This string property shares its name with the CategoriaSconto class, so inside this
        // class the simple name resolves to the property and the type must be written as
        // Pellarex.Tabelle.CategoriaSconto.
        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.CodCatSconto)]
        public string CategoriaSconto { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.Descrizione)]
        public string Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.PercSconto1)]
        public decimal Sconto1 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.PercSconto2)]
        public decimal Sconto2 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.PercSconto3)]
        public decimal Sconto3 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.PercSconto4)]
        public decimal Sconto4 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.ScontoAValore)]
        public decimal ScontoAValore { get; protected set; }

        // These properties are named TipoAzioneSconto1 to TipoAzioneSconto4, whereas
        // CategoriaSconto uses TipoSconto1 to TipoSconto4. With default DataMember names, the
        // serialized elements therefore differ between the two classes even though the column
        // constants are named alike.
        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.TipoSconto1)]
        public TipoAzioneSconto TipoAzioneSconto1 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.TipoSconto2)]
        public TipoAzioneSconto TipoAzioneSconto2 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.TipoSconto3)]
        public TipoAzioneSconto TipoAzioneSconto3 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.TipoSconto4)]
        public TipoAzioneSconto TipoAzioneSconto4 { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.MatriceSconti.TipoScontoAValore)]
        public TipoAzioneSconto TipoScontoAValore { get; protected set; }

        #endregion
    }
}
