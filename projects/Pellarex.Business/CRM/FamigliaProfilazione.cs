/*
 * Holds one profiling family as three strings: its code, its description and a type code. The type
 * code carries the column tag CodTipologia, which is the same tag TipologiaProfilazione puts on
 * its own code.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FamigliaProfilazione : EntityDataInfoBase
    {
        #region Costruttori
        public FamigliaProfilazione() : base()
        {
        }
        #endregion

        #region Proprietà
        [DataMember]
        [Column(Name = "CodFamiglia")]
        public string Famiglia { get; set; }
        
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "CodTipologia")]
        public string Tipologia { get; set; }

        #endregion
    }
}
