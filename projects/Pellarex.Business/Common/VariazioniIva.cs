using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// A VAT variation, cached under "VariazioniIva". Its three properties have protected setters
    /// and are filled by column mapping. Natura is stored as a short.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "VariazioniIva" })]
    public class VariazioniIva : EntityDataInfoBase
    {
        public VariazioniIva()
        { }

        /// <summary>
        /// Codice della Variazione Iva
        /// </summary>
        [DataMember]
        [Column(Name = "CodVariazione")]
        public string CodiceVariazione { get; protected set; }

        /// <summary>
        /// Descrizione della Variazione Iva
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        /// <summary>
        /// Natura della Variazione Iva
        /// </summary>
        [DataMember]
        [Column(Name = "Natura")]
        public short Natura { get; protected set; }
    }
}
