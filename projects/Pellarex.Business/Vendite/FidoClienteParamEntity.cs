/*
 * Carries Fido values for a customer document: a previous total, the current document total, an
 * Emesso flag and a list of imported document rows.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class FidoClienteParamEntity : GenericParamEntity
    {
        public FidoClienteParamEntity()
        {
        }

        /// <summary>
        /// Assigns the four values as passed. The list reference is stored, not copied, so later
        /// changes the caller makes to it show through here.
        /// </summary>
        public FidoClienteParamEntity(decimal precedenteTotaleVB, decimal totaleDocumentoVB, bool emesso, List<RigheDocumentoImportateFido> righeDocumentoFido)
        {
            PrecedenteTotaleVB = precedenteTotaleVB;
            TotaleDocumentoVB = totaleDocumentoVB;
            Emesso = emesso;
            RigheDocumentoFido = righeDocumentoFido;
        }
        [DataMember]
        public decimal PrecedenteTotaleVB { get; set; }
        [DataMember]
        public decimal TotaleDocumentoVB { get; set; }
        [DataMember]
        public bool Emesso { get; set; }
        [DataMember]
        public List<RigheDocumentoImportateFido> RigheDocumentoFido { get; set; }
    }
}
