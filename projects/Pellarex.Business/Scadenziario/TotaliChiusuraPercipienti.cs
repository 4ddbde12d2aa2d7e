/*
 * Two serializable data carriers for closing payment schedules, with no logic beyond a
 * constructor. TotaliChiusuraPercipienti pairs an account code with totals in document and base
 * currency. ParametriScadenzeChiusura carries the inputs of a closing, including CambioEDI, whose
 * currencies supply the rounding used by ChiusureEntity.ModificaContributi.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;

namespace Pellarex.Scadenziario {
    /// <summary>
    /// ContoEnasarco has no DataMember, so DataContract serialization does not carry it and it
    /// arrives null on the receiving side.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class TotaliChiusuraPercipienti {

        /// <summary>
        /// Only the code and the two totals are set; ContoEnasarco stays null until assigned.
        /// </summary>
        public TotaliChiusuraPercipienti(string conto, decimal totale, decimal totaleVB) {
            Conto = conto;
            Totale = totale;
            TotaleVB = totaleVB;
        }

        /// <summary>
        /// Codice del conto
        /// </summary>
        [DataMember]
        public string Conto { get; set; }

        /// <summary>
        /// Conto dell'Enasarco
        /// </summary>
        public PianoDeiContiSemplificato ContoEnasarco { get; set; }

        /// <summary>
        /// Importo totale in valuta
        /// </summary>
        [DataMember]
        public decimal Totale { get; set; }

        /// <summary>
        /// Importo in valuta base
        /// </summary>
        [DataMember]
        public decimal TotaleVB { get; set; }

    }

    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ParametriScadenzeChiusura : GenericParamEntity {

        /// <summary>
        /// ChiusureEntity.ModificaContributi rounds with this object's ValutaDocumento and
        /// ValutaBase, so it must be set before that call.
        /// </summary>
        [DataMember]
        public Cambio CambioEDI { get; set; }

        [DataMember]
        public decimal Totale { get; set; }

        [DataMember]
        public decimal TotaleVB { get; set; }

        [DataMember]
        public decimal TotaleDaPagare { get; set; }

        [DataMember]
        public decimal TotaleDaPagareVB { get; set; }

        [DataMember]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        public Int32 IdScadenza { get; set; }

        [DataMember]
        public TipoAnagraficaOperativa TipoAnagrafica { get; set; }

        [DataMember]
        public Int32 IdAnagrafica { get; set; }

        [DataMember]
        public Int32 IdRiga { get; set; }

        [DataMember]
        public String Causale { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public Int32 IdDocumento { get; set; }

        /// <summary>
        /// The list properties have no initializer and are null until assigned, unlike the lists in
        /// Scadenze.
        /// </summary>
        [DataMember]
        public List<RigaScadenza> RigheChiusura { get; set; }

        [DataMember]
        public Boolean SoloChiusure { get; set; }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public List<RigaScadenza> ScadenzeApertura { get; set; }

        [DataMember]
        public string CausalePercipiente { get; set; }

        [DataMember]
        public List<RigaScadenza> ScadenzeChiusuraPerAnagrafica { get; set; }

        [DataMember]
        public string CodiceConto { get; set; }

        /// <summary>
        /// Indica se in fase di chiusura tengo conto anche delle scadenze di apertura di documenti provvisori
        /// </summary>
        [DataMember]
        public bool ConsideraProvvisorie { get; set; }
    }

}
