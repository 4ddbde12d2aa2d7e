using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity per il passaggio dei parametri al Dettaglio del Piano di Fatturazione 
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioPianoFatturazioneParamEntity : GenericParamEntity
    {
        /// <summary>
        /// DataContractSerializer creates instances without calling constructors, so logic added
        /// here would not run on deserialized objects.
        /// </summary>
        public DettaglioPianoFatturazioneParamEntity()
        {

        }

        /// <summary>
        /// Id del Preventivo
        /// </summary>
        [DataMember]
        public int IdPreventivo { get; set; }
        [DataMember]
        public int IdRiga { get; set; }
        [DataMember]
        public decimal Ricavo { get; set; }
        /// <summary>
        /// Serialized like the other values, so it reaches the receiving side together with the
        /// rows.
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Descrizione della riga Capitolo di Spesa 
        /// </summary>
        [DataMember]
        public string Descrizione { get; set; }

        /// <summary>
        /// Data Prevista Consegna alla riga di Capitolo di Spesa 
        /// </summary>
        [DataMember]
        public DateTime DataPrevistaConsegna { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// This is a plain List, so it raises no collection change events.
        /// DettaglioPianoFatturazioneEntity holds its rows in an ObservableList.
        /// </summary>
        [DataMember]
        public List<RigaPreventivoPianoFatturazione> DettaglioPianoFatturazione { get; set; }


    }
}
