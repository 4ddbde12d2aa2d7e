/*
 * Holds one DichiarazioneIntento record as a read-only data contract: ids, year and protocol, the
 * TipoAnagrafica and IdAnagrafica pair, VAT fields, a validity window, two amounts, state flags
 * and user/date stamps. Every setter is protected, so values come only from this class, subclasses
 * or a serializer able to reach non-public setters. No DataMember here gives a Name, so each
 * member is serialized under its property name.
 */
using System;

using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DichiarazioneIntento : EntityDataInfoBase
    {
        public DichiarazioneIntento()
        { }

        /// <summary>
        /// Renaming a property changes its serialized member name, while the Column name stays as
        /// written.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDichiarazione")]
        public Int32 IdDichiarazione
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Anno")]
        public Int16 Anno
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Protocollo")]
        public Int32 Protocollo
        {
            get;
            protected set;
        }

        /// <summary>
        /// DateTime is a value type, so any date here that was never assigned reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public System.DateTime DataRegistrazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// TipoAnagrafica and IdAnagrafica are stored separately, and nothing here checks that they
        /// agree.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "DataDichiarazione")]
        public System.DateTime DataDichiarazione
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "NumeroDichiarazione")]
        public System.String NumeroDichiarazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// The property name Iva differs from its column name CodIva.
        /// </summary>
        [DataMember]
        [Column(Name = "CodIva")]
        public System.String Iva
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "ArticoloIva")]
        public System.String ArticoloIva
        {
            get;
            protected set;
        }

        /// <summary>
        /// Nothing here enforces DataInizioValidita &lt;= DataFineValidita, and an unset end
        /// (DateTime.MinValue) falls before any real start.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioValidita")]
        public System.DateTime DataInizioValidita
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "DataFineValidita")]
        public System.DateTime DataFineValidita
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "TipoDichiarazione")]
        public TipoDichiarazioneIntento TipoDichiarazione
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "TipoOperazione")]
        public TipoOperazioneDichiarazioneIntento TipoOperazione
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Importo")]
        public System.Decimal Importo
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "ImportoPlafond")]
        public System.Decimal ImportoPlafond
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Note")]
        public System.String Note
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Definitiva")]
        public bool Definitiva
        {
            get;
            protected set;
        }

        /// <summary>
        /// Annullata and DataAnnullamento are independent: with Annullata false, the date keeps
        /// whatever was assigned, DateTime.MinValue by default.
        /// </summary>
        [DataMember]
        [Column(Name = "Annullata")]
        public bool Annullata
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "DataAnnullamento")]
        public System.DateTime DataAnnullamento
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "NumeroOrdine")]
        public System.String NumeroOrdine
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Dogana")]
        public System.Boolean Dogana
        {
            get;
            protected set;
        }

        /// <summary>
        /// No code in this class updates these user and date stamps when other values change.
        /// </summary>
        [DataMember]
        [Column(Name = "UtenteInserimento")]
        public System.String UtenteInserimento
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "DataInserimento")]
        public System.DateTime DataInserimento
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Utente")]
        public System.String Utente
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "UltimaModifica")]
        public System.DateTime UltimaModifica
        {
            get;
            protected set;
        }

    }
}
