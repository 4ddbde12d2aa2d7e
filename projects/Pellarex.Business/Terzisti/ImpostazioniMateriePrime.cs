/*
 * A plain data contract with settings for two Causale/Deposito pairs. Each Causale has a Segno
 * flag and a deposit-to-deposit switch. Each Deposito has location handling, a coordinate count
 * and an optional-location switch. Its auto-properties raise no change notifications and run no
 * checks, so callers must supply values that agree with one another.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Terzisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpostazioniMateriePrime
    {
        [DataMember]
        public string Causale1 { get; set; }

        [DataMember]
        public Segno Causale1_FlagQtaDisponibile { get; set; }

        [DataMember]
        public bool Causale1_MovimentoDaDepositoADeposito { get; set; }

        [DataMember]
        public string Causale2 { get; set; }

        [DataMember]
        public Segno Causale2_FlagQtaDisponibile { get; set; }

        [DataMember]
        public bool Causale2_MovimentoDaDepositoADeposito { get; set; }

        /// <summary>
        /// Nothing here ties the Deposito flags to the code: Deposito1_NumeroCoordinate can hold
        /// any short, including 0 or a negative value, even while Deposito1_GestisceUbicazioni is
        /// true.
        /// </summary>
        [DataMember]
        public string Deposito1 { get; set; }

        [DataMember]
        public bool Deposito1_GestisceUbicazioni { get; set; }

        [DataMember]
        public short Deposito1_NumeroCoordinate { get; set; }

        [DataMember]
        public bool Deposito1_UbicazioniFacoltative { get; set; }

        [DataMember]
        public string Deposito2 { get; set; }

        [DataMember]
        public bool Deposito2_GestisceUbicazioni { get; set; }

        [DataMember]
        public short Deposito2_NumeroCoordinate { get; set; }

        [DataMember]
        public bool Deposito2_UbicazioniFacoltative { get; set; }
    }
}
