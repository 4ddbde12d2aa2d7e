/*
 * Carries, on top of RigaDocumentoBaseParamEntity, the data of one document row for serialization.
 * It holds a row number, registry id, document date and price list, the codes and flags of two
 * causali and two deposits, and four numbered discounts with a value discount and a discount
 * amount. It also holds the ValoreUnitarioIvato flag, a category, and analytic commessa and
 * account codes.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoCommonParamEntity : RigaDocumentoBaseParamEntity
    {
        /// <summary>
        /// Empty constructor; values come from assignment or from deserialization.
        /// </summary>
        public RigaDocumentoCommonParamEntity()
        {
        }

        [DataMember]
        public int NumeroRiga { get; set;}

        [DataMember]
        public int IdAnagrafica { get; set;}

        [DataMember]
        public DateTime DataDocumento { get; set;}

        [DataMember]
        public int IdListino { get; set;}

        [DataMember]
        public string Causale1 { get; set;}

        [DataMember]
        public string Causale2 { get; set;}

        [DataMember]
        public string Deposito1 { get; set;}

        [DataMember]
        public string Deposito2 { get; set;}

        /// <summary>
        /// Unlike ParametriDettagli, this class has Causale1_MovimentoAValore but no
        /// Causale1_ResoCliente, and it has no deposit location flags.
        /// </summary>
        [DataMember]
        public bool Causale1_MovimentoDaDepositoADeposito { get; set;}

        [DataMember]
        public Segno Causale1_FlagQtaDisponibile { get; set;}

        [DataMember]
        public bool Causale1_MovimentoAValore { get; set;}

        [DataMember]
        public bool Causale2_MovimentoDaDepositoADeposito { get; set;}

        [DataMember]
        public Segno Causale2_FlagQtaDisponibile { get; set;}

        /// <summary>
        /// Sconto1 to Sconto4 are four separate fields and NumeroSconti is stored apart; nothing
        /// here ties the count to how many are filled.
        /// </summary>
        [DataMember]
        public decimal Sconto1 { get; set;}

        [DataMember]
        public decimal Sconto2 { get; set;}

        [DataMember]
        public decimal Sconto3 { get; set;}

        [DataMember]
        public decimal Sconto4 { get; set;}

        [DataMember]
        public decimal ScontoAValore { get; set;}

        [DataMember]
        public decimal ImportoSconto { get; set;}

        [DataMember]
        public bool ValoreUnitarioIvato { get; set;}

        [DataMember]
        public string Categoria { get; set;}

        [DataMember]
        public short NumeroSconti { get; set; }

        [DataMember]
        public string Commessa { get; set; }

        [DataMember]
        public string Sottocommessa { get; set; }

        [DataMember]
        public string CausaleAnalitica { get; set; }

        [DataMember]
        public string CodContoAnaliticoCOM { get; set; }
    }
}
