using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Modale di output da modale DisponibilitaDettagliScaricoMultiploModal
    /// </summary>
    [DataContract(Namespace = "http://entity.example/entity")]
    public class DisponibilitaDettagliScaricoMultiploModalOutput
    {
        /// <summary>
        /// Dettagli selezionati e disponibili
        /// </summary>
        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione { get; set; }
        /// <summary>
        /// Coordinate definite
        /// </summary>
        [DataMember]
        public List<CoordinateDepositoCarico> CoordinateDepositoCarico { get; set; }
    }

    /// <summary>
    /// Array di coordinate
    /// </summary>
    [DataContract(Namespace = "http://entity.example/entity")]
    public class CoordinateDepositoCarico
    {
        /// <summary>
        /// Id x
        /// </summary>
        [DataMember]
        public Int32 IdCoordinataX { get; set; }
        /// <summary>
        /// Valore X
        /// </summary>
        [DataMember]
        public string CoordinataX { get; set; }
        /// <summary>
        /// Id y
        /// </summary>
        [DataMember]
        public Int32 IdCoordinataY { get; set; }
        /// <summary>
        /// Valore y
        /// </summary>
        [DataMember]
        public string CoordinataY { get; set; }
        /// <summary>
        /// Id z
        /// </summary>
        [DataMember]
        public Int32 IdCoordinataZ { get; set; }
        /// <summary>
        /// Valore z
        /// </summary>
        [DataMember]
        public string CoordinataZ { get; set; }
        /// <summary>
        /// Id w
        /// </summary>
        [DataMember]
        public Int32 IdCoordinataW { get; set; }
        /// <summary>
        /// Valore W
        /// </summary>
        [DataMember]
        public string CoordinataW { get; set; }
        /// <summary>
        /// Plain data with no checks. An axis left unset keeps Id 0 and a null value, and nothing
        /// here ties an Id to its text value.
        /// </summary>
        [DataMember]
        public string Key { get; set; }
    }
}
