/*
 * Serializable receipt row that extends RigaMovimentoResult with VAT code, row type, department,
 * purchase value and a barcode-variant flag, each under a fixed RS wire name. The constructor sets
 * IsValid to true, so a new row starts out valid.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [KnownType(typeof(Pellarex.Common.RigaDettaglioMovimentazioneBase))]
    public class RigaScontrinoResult : Pellarex.Common.RigaMovimentoResult
    {
        public RigaScontrinoResult()
        {
            IsValid = true;
        }

        [DataMember(Name = "RS01")]
        public string Iva { get; set; }

        /// <summary>
        /// TipoRiga uses the TipoRigaDocumento enum from Pellarex.Enum, so its wire form follows
        /// that enum's members.
        /// </summary>
        [DataMember(Name = "RS02")]
        public Pellarex.Enum.TipoRigaDocumento TipoRiga { get; set; }

        [DataMember(Name = "RS03")]
        public string Reparto { get; set; }

        [DataMember(Name = "RS04")]
        public decimal ValoreAcquisto { get; set; }

        /// <summary>
        /// The RS05 wire name stays fixed even if the property is renamed.
        /// </summary>
        [DataMember(Name = "RS05")]
        public bool GestitoneBarCodeVarianti { get; set; }
    }
}
