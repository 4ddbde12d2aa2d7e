/*
 * Describes an analytic movement cause: its code, description, split type, prefill sign and two
 * flags that choose whether cost-centre and job movements are generated. All setters are
 * protected, so other classes can only read these values.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "CausaliAnaMovCommesse" })]
    public class CausaleMovimentoAnalitico : EntityDataInfoBase
    {
        // The short DataMember names CMA1 to CMA6 fix the wire names. Renaming a property keeps
        // existing serialized data readable, but changing one of these Name strings breaks it.
        [DataMember(Name = "CMA1")]
        [Column(Name = nameof(CodCausale))]
        public string CodCausale { get; protected set; }

        [DataMember(Name = "CMA2")]
        [Column(Name = nameof(Descrizione))]
        public string Descrizione { get; protected set; }

        [DataMember(Name = "CMA3")]
        [Column(Name = nameof(TipoRipartizione))]
        public TipoRipartoAnalitico TipoRipartizione { get; protected set; }

        // Segno is bound to the column SegnoPrecompilazione rather than to its own name.
        [DataMember(Name = "CMA4")]
        [Column(Name = "SegnoPrecompilazione")]
        public Segno Segno { get; protected set; }

        [DataMember(Name = "CMA5")]
        [Column(Name = "GeneraMovCdc")]
        public bool GeneraMovimentoCentroDiCosto {  get; protected set; }

        [DataMember(Name = "CMA6")]
        [Column(Name = "GeneraMovCom")]
        public bool GeneraMovimentoCommessa { get; protected set; }
    }
}
