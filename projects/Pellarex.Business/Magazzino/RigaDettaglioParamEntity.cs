using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Each member has two names. DataMember sends it under its property name, while Column gives
    /// the database column; for example, Articolo travels as "Articolo" and maps to CodArt. Change
    /// both with care.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioParamEntity : Pellarex.EstroAF.GenericParamEntity
    {

        /// <summary>
        /// Codice Articolo della riga del documento 
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo { get; set; }
        /// <summary>
        /// Codice Deposito della riga del documento 
        /// </summary>
        [DataMember]
        [Column(Name = "CodDep")]
        public string Deposito { get; set; }

        /// <summary>
        /// An unset calculation date arrives as DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "DataCalcolo")]
        public System.DateTime DataCalcolo { get; set; }
        [DataMember]
        /// <summary>
        /// Data di presunto arrivo/impegno del deposito ordine/documento
        /// </summary>
        [Column(Name = "DataPresuntaConsegna")]
        public System.DateTime DataPresuntaConsegna { get; set; }

        /// <summary>
        /// Tipo del documento della riga di origine 
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento { get; set; }
        /// <summary>
        /// Id del documento della riga di origine
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocumento")]
        public int IdDocumento { get; set; }
        /// <summary>
        /// Id del riga del lotto della riga di origine. <bt/> 
        /// Valorizata se la riga è stata generata automaticamente da un lotto.
        /// </summary>
        [DataMember]

        [Column(Name = "IdLotto")]
        public int IdLotto { get; set; }
        /// <summary>
        /// Id del riga della matricola della riga di origine. <bt/> 
        /// Valorizata se la riga è stata generata automaticamente da una matricola.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola { get; set; }

        #region ARREDAMENTO Coordinate
        /// <summary>
        /// The four coordinate ids are plain ints and are 0 when not set.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCoordinataX")]
        public int IdCoordinataX { get; set; }
        [DataMember]
        [Column(Name = "IdCoordinataY")]
        public int IdCoordinataY { get; set; }
        [DataMember]
        [Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ { get; set; }
        [DataMember]
        [Column(Name = "IdCoordinataW")]
        public int IdCoordinataW { get; set; }
        #endregion

        #region Varianti

        /// <summary>
        /// There are five variant slots, each 0 when unused.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante3")]
        public int IdVariante3 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante4")]
        public int IdVariante4 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante5")]
        public int IdVariante5 { get; set; }

        #endregion

        #region Attributi
        [DataMember]
        [Column(Name = "Attributo")]
        public string Attributo { get; set; }
        #endregion


        /// <summary>
        /// Wire names are case-sensitive: SottoCommessa here and Sottocommessa on the operational
        /// row are different member names.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa { get; set; }
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa { get; set; }

        /// <summary>
        /// Unlike every other member here, this one carries no Column attribute.
        /// </summary>
        [DataMember]
        /// <summary>
        /// Indica se effettuare il calcolo del presunto
        /// </summary>
        public bool CalcolaPresunto { get; set; }
    }
}
