/*
 * Declares three serializable data shapes, each a DataContract in the same XML namespace.
 * RigaAllegatiSignBook and BarCodeVarianteResult map each property to a named column through
 * Column attributes. SelezioneModelloRipartoParamEntity only groups three parameters and has no
 * column mapping. None of the three holds logic, and every member is an auto-property.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System.Runtime.Serialization;
    using System;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAllegatiSignBook: AbstractTempTableItem
    {
        /// <summary>
        /// The Column name IdDoc differs from the property name IdDocDMS; every other property in
        /// this class uses its own name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocDMS { get; set; }

        [DataMember]
        [Column(Name = "Nome")]
        public string Nome { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "ClasseDocumentale")]
        public string ClasseDocumentale { get; set; }

        [DataMember]
        [Column(Name = "IdLink")]
        public string IdLink { get; set; }

        /// <summary>
        /// Typed as the StatoPraticaSignBook enum, while the other columns of this row are an int
        /// and strings.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoFirmaSignBook")]
        public StatoPraticaSignBook StatoFirmaSignBook { get; set; }

    }
}

namespace Pellarex.Common
{
    using System;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneModelloRipartoParamEntity : GenericParamEntity
    {
        [DataMember]
        public string CodRiparto { get; set; }
        [DataMember]
        public ModelloDiRiparto ModelloRiparto { get; set; }
        [DataMember]
        public Pellarex.Enum.TipoRipartoAnalitico TipoRiparto { get; set; }
    }

}

namespace Pellarex.Common
{
    using System;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BarCodeVarianteResult : EntityDataInfoBase
    {
        #region Id Variante
        /// <summary>
        /// IdVariante1 to IdVariante5 pair with Variante1 to Variante5 by number; if a slot is
        /// never set, its int stays zero and its string stays null.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante3")]
        public int IdVariante3 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante4")]
        public int IdVariante4 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante5")]
        public int IdVariante5 { get; set; }
        #endregion

        #region Variante

        [DataMember]
        [Column(Name = "Variante1")]
        public string Variante1 { get; set; }
        [DataMember]
        [Column(Name = "Variante2")]
        public string Variante2 { get; set; }
        [DataMember]
        [Column(Name = "Variante3")]
        public string Variante3 { get; set; }
        [DataMember]
        [Column(Name = "Variante4")]
        public string Variante4 { get; set; }
        [DataMember]
        [Column(Name = "Variante5")]
        public string Variante5 { get; set; }
        #endregion

        /// <summary>
        /// The only member here whose property name, Articolo, differs from its column name,
        /// CodArt.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo { get; set; }
    }
}
