/*
 * Describes one source field for a transformation as a data contract: the field's name,
 * description, table, a type given as text, and an untyped value. The constructor sets all five,
 * and every property stays writable afterwards.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    [DataContract(Namespace = Pellarex.EstroAF.EntityHelper.NAMESPACE)]
    public class CampoTrasformazioneSorgenteCliente
    {
        /// <summary>
        /// Arguments come in the order name, description, table, type, value, and none is checked,
        /// so null or empty strings are stored as given.
        /// </summary>
        public CampoTrasformazioneSorgenteCliente(String nomeCampoSorgente, String DescrizioneCampoSorgente, String nomeTabellaSorgente, String tipoCampoSorgente, Object valoreCampoSorgente)
        {
            this.NomeCampo = nomeCampoSorgente;
            this.NomeTabella = nomeTabellaSorgente;
            this.DescrizioneCampo = DescrizioneCampoSorgente;
            this.TipoCampo = tipoCampoSorgente;
            this.ValoreCampo = valoreCampoSorgente;
        }
        [DataMember]
        public String NomeCampo { get; set; }
        [DataMember]
        public String DescrizioneCampo { get; set; }
        [DataMember]
        public String NomeTabella { get; set; }
        [DataMember]
        public String TipoCampo { get; set; }
        /// <summary>
        /// Declared as Object, so nothing here checks the stored value against the text in
        /// TipoCampo.
        /// </summary>
        [DataMember]
        public Object ValoreCampo { get; set; }
    }
}
