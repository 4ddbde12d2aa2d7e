/*
 * Carries the input for closing the balance of OLT documents: a registration date and a list of
 * RigaMPOLT entries. Each entry links one row of a received DDT to the OLT document and row it
 * closes, with the quantity involved. Both types are data contracts in EntityHelper.NAMESPACE, so
 * only members marked DataMember are serialized.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ChiusuraSaldoOLTParamEntity : GenericParamEntity
    {
        public ChiusuraSaldoOLTParamEntity ()
        {
        }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public List<RigaMPOLT> RigheMP { get; set; }
    }

    /// <summary>
    /// Collega una riga di un ddt (chi-uso per chiudere un ordine) con il relativo ordine
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaMPOLT
    {
        public RigaMPOLT (int idRigaDdt, int idDocOlt, int idRigaOlt, decimal quantita)
        {
            IdRigaDdt = idRigaDdt;
            IdDocOlt = idDocOlt;
            IdRigaOlt = idRigaOlt;
            Quantita = quantita;
        }

        [DataMember]
        public int IdRigaDdt { get; set; }

        [DataMember]
        public int IdDocOlt { get; set; }

        [DataMember]
        public int IdRigaOlt { get; set; }

        [DataMember]
        public decimal Quantita { get; set; }
    }
}
