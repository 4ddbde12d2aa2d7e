/*
 * Passes an Articolo, its IdRevisione, a QtaDaProdurre quantity and a list of
 * OrdineProduzioneDocumentiLink entries, all as serializable data members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ParametriAssociaOrdineProduzioneImpegni : GenericParamEntity
    {
        public ParametriAssociaOrdineProduzioneImpegni()
        {
            // Creating the list here means DocumentiLink starts empty rather than null, so callers
            // can add links straight away. Assigning null through the setter is still possible.
            DocumentiLink = new List<OrdineProduzioneDocumentiLink>();
        }

        /// <summary>
        /// Articolo
        /// </summary>
        [DataMember]
        public string Articolo { get; set; }

        /// <summary>
        /// Revisione articolo
        /// </summary>
        [DataMember]
        public int IdRevisione { get; set; }


        /// <summary>
        /// QTA
        /// </summary>
        [DataMember]
        public decimal QtaDaProdurre { get; set; }

        /// <summary>
        /// Lista Documenti Link
        /// </summary>
        [DataMember]
        public List<OrdineProduzioneDocumentiLink> DocumentiLink { get; set; }
    }
}
