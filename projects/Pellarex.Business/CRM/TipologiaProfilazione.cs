/*
 * Holds one profiling type as a code and a description. Its code property Tipologia carries the
 * column tag CodTipologia, the same tag as FamigliaProfilazione.Tipologia.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologiaProfilazione : EntityDataInfoBase
    {
        #region Costruttori
        public TipologiaProfilazione() : base()
        {
        }
        #endregion

        #region Proprietà
        [DataMember]
        [Column(Name = "CodTipologia")]
        public string Tipologia { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        #endregion
    }
}
