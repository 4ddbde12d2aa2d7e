using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Anagrafiche;
using Pellarex.Consolidati;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Classe che rappresenta l'ammortamento di un cespite
    /// </summary>
    [DataContract]
    public class Ammortamenti: EntityDataInfoBase
    {
        /// <summary>
        /// Costruttore di Default
        /// </summary>
        public Ammortamenti() : base()
        { }

        #region Properties

        /// <summary>
        /// Id del cespite
        /// </summary>
        [DataMember]
        [Column(Name = "IdCespite")]
        public int IdCespite
        { get; set; }


        /// <summary>
        /// Vita utile del cespite
        /// </summary>
        [DataMember]
        [Column(Name = "VitaUtile")]
        public decimal VitaUtile
        { get; set; }


        /// <summary>
        /// Costo storico del cespite
        /// </summary>
        [DataMember]
        [Column(Name = "CostoStorico")]
        public decimal CostoStorico
        { get; set; }


        /// <summary>
        /// Data fine validità del cespite
        /// </summary>
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        { get; set; }

        /// <summary>
        /// Codice del cespite
        /// </summary>
        [DataMember]
        [Column(Name = "Cespite")]
        public string Cespite
        { get; set; }


        /// <summary>
        /// Codice conto all'interno del piano dei conti per la gestione immobilizzi
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoImmobilizzi")]
        public string CodContoImmobilizzi
        { get; set; }


        /// <summary>
        /// Codice conto all'interno del piano dei conti per la gestione quantità
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoQta")]
        public string CodContoQta
        { get; set; }

        /// <summary>
        /// Percentuale vita utile del cespite
        /// </summary>
        [DataMember]
        [Column(Name = "PercVitaUtile")]
        public decimal PercVitaUtile
        { get; set; }

        /// <summary>
        /// Righe degli ammortamenti
        /// </summary>
        [DataMember]
        public List<AmmortamentiRighe> Righe
        { get; protected set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Richiama il set della ProprietàRighe
        /// </summary>
        /// <param name="righe">Righe ammortamento</param>
        public void SetRighe(List<AmmortamentiRighe> righe)
        {
            // The list is stored by reference, not copied. Later additions or removals through the
            // caller's list show up in Righe, but IsValid is not recomputed. Righe has a protected
            // setter, so this method is the only public way to replace it.
            Righe = righe;
            // IsValid is true only when the list holds at least one row. A null list is stored
            // first, then Count throws, which leaves Righe null and IsValid unchanged.
            IsValid = righe.Count > 0;
        }
        #endregion Methods

    }
}
