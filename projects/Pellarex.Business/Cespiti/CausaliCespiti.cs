using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Classe enitita che contiene i parametri delle causali cespiti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliCespiti : Pellarex.EstroAF.EntityDataInfoBase
    {
        /// <summary>
        /// Codice della causale cespite
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale { get; set; }

        /// <summary>
        /// Descrizione della causale cespiti
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// Operatore di aggiornamento del VALORE DISMESSO del cespite
        /// </summary>
        [DataMember]
        [Column(Name = "OpeValoreDismesso")]
        public Segno AzioneQuotaDismessa { get; set; }


        /// <summary>
        /// Operatore di aggiornamento del VALORE ACQUISTO del cespite
        /// </summary>
        [DataMember]
        [Column(Name = "QtaAcquisizione")]
        public Segno AzioneQtaAcquisto { get; set; }

        /// <summary>
        /// Operatore di aggiornamento del VALORE PERSO
        /// </summary>
        [DataMember]
        [Column(Name = "OpeQuotaPersaPost2003")]
        public Segno AzioneQuotaPersa { get; set; }

        /// <summary>
        /// Operatore di aggiornamento del VALORE CONCESSIONE
        /// </summary>
        [DataMember]
        [Column(Name = "OpeDurataConcessione")]
        public Segno AzioneDurataConcessione { get; set; }

        /// <summary>
        /// Operatore di aggiornamento del VALORE NON AMMORTIZZABILE
        /// </summary>
        [DataMember]
        [Column(Name = "OpeCSNonAmmortizzabile")]
        public Segno AzioneCSNonAmmortizzabile { get; set; }

        /// <summary>
        /// Operatore di aggiornamento del COSTO STORICO
        /// </summary>
        [DataMember]
        [Column(Name = "OpeCostoStorico")]
        public Segno AzioneCostoStorico { get; set; }

        /// <summary>
        /// Operatore di aggiornamento del COSTO STORICO ACQUISTO
        /// </summary>
        [DataMember]
        [Column(Name = "OpeCostoStoricoAcquisto")]
        public Segno AzioneCostoStoricoAcquisto { get; set; }
    }
}
