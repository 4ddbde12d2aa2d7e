/*
 * Modal entity carrying one error text as a serializable auto-property, with no change
 * notification and no validation override.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VisualizzaErroreImportazioneEntity: AbstractModalEntity
    {
        public VisualizzaErroreImportazioneEntity()
        {
        }

        [DataMember]
        public String Errore
        {
            get;
            set;
        }
    }
}
