/*
 * Holds one row of the suspended-VAT summary for each document. Each row has the party id, the
 * document date and number, and three groups of taxable, tax and total amounts: for the document,
 * for what has been paid, and for what remains to be paid. Every property is a plain auto-property
 * with a DataMember for serialization and a Column attribute naming its column, with no logic or
 * checks of its own.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Classe che rappresenta il business object per i dati del riepilogo iva in sospensione
    /// </summary>
    /// <remarks>
    /// Classe generata tramite Templates, modificare con cautela.
    /// </remarks>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RiepilogoIvaSospEntity : AbstractTempTableItem
    {
        #region Proprietà

        /// <summary>
        /// Column names match the property names one to one, so renaming a property does not rename
        /// its column; the Column Name must be kept in step by hand.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "DataDocumento")]
        public System.DateTime DataDocumento
        {
            get;
            set;

        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "ImponibileDoc")]
        public decimal ImponibileDoc
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "ImpostaDoc")]
        public decimal ImpostaDoc
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "TotaleDoc")]
        public decimal TotaleDoc
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "ImponibilePag")]
        public decimal ImponibilePag
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "ImpostaPag")]
        public decimal ImpostaPag
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "TotalePag")]
        public decimal TotalePag
        {
            get;
            set;
        }

        /// <summary>
        /// The three DaPagare amounts are stored as given; nothing in this class derives them from
        /// the Doc and Pag amounts.
        /// </summary>
        [DataMember]
        [Column(Name = "ImponibileDaPagare")]
        public decimal ImponibileDaPagare
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "ImpostaDaPagare")]
        public decimal ImpostaDaPagare
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "TotaleDaPagare")]
        public decimal TotaleDaPagare
        {
            get;
            set;
        }

        #endregion
    }
}
