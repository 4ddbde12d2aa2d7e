/*
 * Carries customer output as a serializable data contract on top of ControparteResult, parallel to
 * FornitoreResult for suppliers. Most members are flags, ids and percentages with no logic behind
 * them. ServiziSpedizione is the one collection, and ErroriFido is the one message list.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Classe entità che contiene gli output relativi al cliente
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ClienteResult : Pellarex.Common.ControparteResult
    {
        /// <summary>
        /// Starts ServiziSpedizione as an empty list, so code that builds a ClienteResult directly
        /// can add to it without a null check. DataContractSerializer does not run constructors
        /// when deserializing, so on the receiving side the list holds only what the message
        /// carries.
        /// </summary>
        public ClienteResult()
        {
            ServiziSpedizione = new List<Pellarex.Common.ServizioSpedizioneAnagraficaCliente>();
        }

        #region Gestioni Opzionali
        [DataMember]
        public bool IsLeads { get; set; }
        #endregion

        [DataMember]
        public int IdAgente { get; set; }
        [DataMember]
        public int IdAgente2 { get; set; }
        [DataMember]
        public Int16 Priorita { get; set; }

        [DataMember]
        public int IdBancaCliente { get; set; }


        #region Gestione Fidi
        [DataMember]
        public bool FidoGestito { get; set; }//Parametro
        [DataMember]
        public bool FidoBloccante { get; set; }
        /// <summary>
        /// Left null unless assigned; unlike ServiziSpedizione, the constructor does not create it.
        /// </summary>
        [DataMember]
        public EstroAF.MessageList ErroriFido { get; set; }
        #endregion

        [DataMember]
        public string RagioneSociale { get; set; }

        [DataMember]
        public string TipologiaFatturazione { get; set; }


        #region Gestione Esenzioni Conai Collettivo
        [DataMember]
        public bool SoggettoConai { get; set; }
        [DataMember]
        public bool PercentualeEsenzioneConaiModificabile { get; set; }
        /// <summary>
        /// A decimal percentage with no range enforced here; PercentualeEsenzioneConaiModificabile
        /// is a separate flag and does not lock this setter.
        /// </summary>
        [DataMember]
        public decimal PercentualeEsenzioneConai { get; set; }
        #endregion

        #region Gestione Saldo Fido
        [DataMember]
        public bool IncludiClienteFidoBloccante { get; set; }
        #endregion

        #region AZSol 45
        [DataMember]
        public bool IsClientePA { get; set; }
        [DataMember]
        public bool IsClienteB2B { get; set; }
        #endregion

        #region AZSol
        [DataMember]
        public bool IsEntePubblico { get; set; }
        #endregion

        [DataMember]
        public string LineaBusiness { get; set; }

        [DataMember]
        public string CodiceDestinatario { get; set; }

        [DataMember]
        public bool SoggettoARitenutaAccontoAttiva { get; set; }

        /// <summary>
        /// Stored as given, with no check against SoggettoARitenutaAccontoAttiva; a flag with that
        /// name also appears on RigaDocumentoVenditeParamEntity.
        /// </summary>
        [DataMember]
        public decimal PercentualeRitenutaAccontoAttiva { get; set; }


        #region XML
        [DataMember]
        public bool IsClienteSplitPayment { get; set; }

        [DataMember]
        public bool AllegatiAutomaticiXML { get; set; }

        [DataMember]
        public int IdAnagraficaFatturazione { get; set; }
        #endregion

        [DataMember]
        public bool IsAnagraficaDestino { get; set; }

        [DataMember]

        public List<Common.ServizioSpedizioneAnagraficaCliente> ServiziSpedizione { get; set; }
    }
}
