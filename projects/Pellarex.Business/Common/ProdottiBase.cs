/*
 * Base data contract for the product kinds: it holds a product's code, description, base unit, Iva
 * codes, validity end and TipoArticolo, and translates that TipoArticolo into a TipoRigaDocumento.
 * Three static helpers round a quantity, a conversion factor or a weight to a number of decimals
 * read from the current user's settings through UserContext.Current. Their result therefore
 * depends on the calling user rather than on any product. ProdottiCespiti and ProdottiCosti derive
 * from it directly.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Common
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottiBase : EntityDataInfoBase
    {
        /// <summary>
        /// Does no initialization, so until set each string is null, IvaAlMargine is false,
        /// FineValidita is DateTime.MinValue and TipoProdotto is 0.
        /// </summary>
        public ProdottiBase()
        {
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodArt")]
        public string CodiceProdotto { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "Descrizione")]
        public string Descrizione { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodUnMisBase")]
        public string UnitaMisuraBase { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodIva")]
        public string AliquotaIva { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "FineValidita")]
        public DateTime FineValidita { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "TipoArticolo")]
        public TipoArticolo TipoProdotto { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "IvaAlMargine")]
        public bool IvaAlMargine { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodIvaAlMargineAcq")]
        public string CodIvaAlMargineAcq { get; protected set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodIvaAlMargineVen")]
        public string CodIvaAlMargineVen { get; protected set; }

        /// <summary>
        /// Maps the five TipoArticolo members Articolo, Servizio, ProdottoFinito, Semilavorato and
        /// Fantasma to the TipoRigaDocumento of the same name, and any other value gives Nessuno.
        /// For example, a Servizio product yields TipoRigaDocumento.Servizio.
        /// </summary>
        public TipoRigaDocumento ToTipoRigaDocumento()
        {
            switch (TipoProdotto)
            {
                case TipoArticolo.Articolo: return TipoRigaDocumento.Articolo;
                case TipoArticolo.Servizio: return TipoRigaDocumento.Servizio;
                case TipoArticolo.ProdottoFinito: return TipoRigaDocumento.ProdottoFinito;
                case TipoArticolo.Semilavorato: return TipoRigaDocumento.Semilavorato;
                case TipoArticolo.Fantasma: return TipoRigaDocumento.Fantasma;
                default: return TipoRigaDocumento.Nessuno;
            }
        }

        /// <summary>
        /// decimal.Round with a decimals count uses banker's rounding, so with 2 decimals 1.005
        /// becomes 1.00 and 1.015 becomes 1.02. The count is read from the user context on every
        /// call, and a count outside 0 to 28 makes decimal.Round throw ArgumentOutOfRangeException.
        /// </summary>
        public static decimal ArrotondaQuantita(decimal quantita)
        {
            return decimal.Round(quantita, CurrentUserContext.Quantita(UserContext.Current).DecimalNumber);
        }

        /// <summary>
        /// Same rounding, but with the decimals from CurrentUserContext.FattoreConversione.
        /// </summary>
        public static decimal ArrotondaFattoreConversione(decimal quantita)
        {
            return decimal.Round(quantita, CurrentUserContext.FattoreConversione(UserContext.Current).DecimalNumber);
        }

        /// <summary>
        /// Same rounding, but with the decimals from CurrentUserContext.Peso.
        /// </summary>
        public static decimal ArrotondaPeso(decimal peso)
        {
            return decimal.Round(peso, CurrentUserContext.Peso(UserContext.Current).DecimalNumber);
        }
    }
}
