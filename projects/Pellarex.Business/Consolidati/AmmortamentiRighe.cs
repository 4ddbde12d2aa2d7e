using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Consolidati;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Righe Ammortamenti
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AmmortamentiRighe : EntityDataInfoBase
    {
        
        #region Properties     

        /// <summary>
        /// Id Cespite
        /// </summary>
        [DataMember]
        [Column(Name = "IdCespite")]
        public int IdCespite
        { get; set; }


        /// <summary>
        /// Id della riga
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        { get; set; }

        /// <summary>
        /// Numero della riga
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        { get; set; }


        /// <summary>
        /// Periodo abbinato alla riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodPeriodo")]
        public string CodPeriodo
        { get; set; }    


        /// <summary>
        /// Costo Storico
        /// </summary>
        [DataMember]
        [Column(Name = "CostoStorico")]
        public decimal CostoStorico
        { get; set; }      

        /// <summary>
        /// Fondo
        /// </summary>
        [DataMember]
        [Column(Name = "Fondo")]
        public decimal Fondo
        { get; set; }        

        /// <summary>
        /// Fondo Fiscale Differito
        /// </summary>
        [DataMember]
        [Column(Name = "FondoFiscaleDifferito")]
        public decimal FondoFiscaleDifferito
        { get; set; }

        /// <summary>
        /// Aliquota ammortamento
        /// </summary>
        [DataMember]
        [Column(Name = "AliquotaAmmortamento")]
        public decimal AliquotaAmmortamento
        { get; set; }

        /// <summary>
        /// Quota annuale
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaAnnuale")]
        public decimal QuotaAnnuale
        { get; set; }   


        /// <summary>
        /// Quota Periodo
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaPeriodo")]
        public decimal QuotaPeriodo
        { get; set; }


        /// <summary>
        /// Quota Fiscale Differita
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaFiscaleDifferita")]
        public decimal QuotaFiscaleDifferita
        { get; set; }

        /// <summary>
        /// Quota Passivita Fiscali Differite
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaPassivitaFiscaliDifferite")]
        public decimal QuotaPassivitaFiscaliDifferite
        { get; set; }
        #endregion Properties

    }
}
