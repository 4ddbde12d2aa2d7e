using System.Runtime.Serialization;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Campo di una tabella del documento sorgente da riportare sul documento di destinazione nella
    /// trasformazione, con il valore letto dal documento aperto.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CampoTrasformazioneSorgente
    {
        /// <summary>
        /// Arguments are stored as given, in the order name, description, table, type, value.
        /// </summary>
        public CampoTrasformazioneSorgente(string nomeCampoSorgente, string descrizioneCampoSorgente, string nomeTabellaSorgente, string tipoCampoSorgente, object valoreCampoSorgente)
        {
            NomeCampo = nomeCampoSorgente;
            DescrizioneCampo = descrizioneCampoSorgente;
            NomeTabella = nomeTabellaSorgente;
            TipoCampo = tipoCampoSorgente;
            ValoreCampo = valoreCampoSorgente;
        }

        #region Properties

        [DataMember()]
        public string NomeCampo { get; set; }

        [DataMember()]
        public string DescrizioneCampo { get; set; }

        [DataMember()]
        public string NomeTabella { get; set; }

        [DataMember()]
        public string TipoCampo { get; set; }

        [DataMember()]
        public object ValoreCampo { get; set; }

        #endregion Properties
    }
}
