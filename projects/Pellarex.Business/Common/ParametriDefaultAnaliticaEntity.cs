/*
 * Parameter bag for analytic-accounting defaults of a document row. It is looked up by document
 * type, row type, item and date and holds commessa, account, purchase and sales cost centres, the
 * row cost centre, the analytic causale and a detail switch. It has no logic; callers fill and
 * read it.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Unlike the sibling classes, no Namespace is given, so the contract namespace comes from the
    /// CLR namespace and moving the class to another namespace changes it.
    /// </summary>
    [DataContract]
    public class ParametriDefaultAnaliticaEntity : GenericParamEntity
    {
        /// <summary>
        /// Not run when an instance is deserialized, so nothing placed here reaches received
        /// objects.
        /// </summary>
        public ParametriDefaultAnaliticaEntity() : base()
        {
        }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }

        [DataMember]
        public String Commessa { get; set; }

        [DataMember]
        public String SottoCommessa { get; set; }

        [DataMember]
        public String ContoContabile { get; set; }

        [DataMember]
        public String CDCAcq { get; set; }

        [DataMember]
        public String SottoCDCAcq { get; set; }

        [DataMember]
        public String CDCVen { get; set; }

        [DataMember]
        public String SottoCDCVen { get; set; }

        [DataMember]
        public bool DettagliCdc { get; set; }

        [DataMember]
        public String CausaleAnalitica { get; set; }

        [DataMember]
        public String CdcRiga { get; set; }

        [DataMember]
        public String SottoCdcRiga { get; set; }

        [DataMember]
        public string Articolo { get; set; }

        /// <summary>
        /// A DateTime left unset holds DateTime.MinValue, not null.
        /// </summary>
        [DataMember]
        public DateTime DataDocumento { get; set; }

        /// <summary>
        /// The property shares its type's name. Inside this class, ProdottiBase resolves to the
        /// property or the type depending on how it is used.
        /// </summary>
        [DataMember]
        public ProdottiBase ProdottiBase { get; set; }

        [DataMember]
        public bool DaPrimaNota { get; set; } // se il costruttore viene richiamato da prima nota
    }
}
