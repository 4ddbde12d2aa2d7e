using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe che rappresenta il singolo campo di una tabella da utilizzare per la trasformazione destinazione nell'insieme dei campi di ricerca della trasformazione
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CampoTrasformazioneSorgenteFornitore
    {
        
        /// <summary>
        /// There is no parameterless constructor, and the DataContractSerializer does not call
        /// constructors, so deserialized instances skip these assignments. Arguments are stored
        /// unchecked, nulls included, in the order name, description, table, type, value. TipoCampo
        /// is not compared with the runtime type of ValoreCampo.
        /// </summary>
        public CampoTrasformazioneSorgenteFornitore(string nomeCampoSorgente, string DescrizioneCampoSorgente, string nomeTabellaSorgente, string tipoCampoSorgente, object valoreCampoSorgente)
        {
            NomeCampo = nomeCampoSorgente;
            NomeTabella = nomeTabellaSorgente;
            DescrizioneCampo = DescrizioneCampoSorgente;
            TipoCampo = tipoCampoSorgente;
            // ValoreCampo is declared as object. Primitive values serialize directly, but any
            // other runtime type has to be known to the serializer, or serialization fails.
            ValoreCampo = valoreCampoSorgente;

        }

        #region Properties 

        /// <summary>
        /// Gets or sets the nome campo sorgente.
        /// </summary>
        /// <value>
        /// The nome campo sorgente.
        /// </value>
        [DataMember()]
        public string NomeCampo { get; set; }

        /// <summary>
        /// Gets or sets the descrizione campo sorgente.
        /// </summary>
        /// <value>
        /// The descrizione campo sorgente.
        /// </value>
        [DataMember()]
        public string DescrizioneCampo { get; set; }

        /// <summary>
        /// Gets or sets the nome tabella sorgente.
        /// </summary>
        /// <value>
        /// The nome tabella sorgente.
        /// </value>
        [DataMember()]
        public string NomeTabella { get; set; }

        /// <summary>
        /// Gets or sets the tipo campo sorgente.
        /// </summary>
        /// <value>
        /// The tipo campo sorgente.
        /// </value>
        [DataMember()]
        public string TipoCampo { get; set; }

        /// <summary>
        /// Gets or sets the valore campo sorgente.
        /// </summary>
        /// <value>
        /// The valore campo sorgente.
        /// </value>
        [DataMember()]
        public object ValoreCampo { get; set; }
        #endregion Properties 
    }
}
