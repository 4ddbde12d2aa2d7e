/*
 * Describes one detail row of a TipoElemento, whose Righe field holds a list of these. Each
 * property has a protected setter and pairs with a Column name. Together they cover the row's code
 * and description, its database field name, type and size, print settings, and flags for
 * mandatory, default, visible-in-order and created fields, plus a linked table and field. No
 * constructor is declared, so the compiler supplies a public parameterless one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipoElementoRighe : EntityDataInfoBase
    {
        #region Properties

        [DataMember]
        [Column(Name = "CampoCollegato")]
        public  string CampoCollegato{ get; protected set; }

        [DataMember]
        [Column(Name = "CampoPersonalizzato")]
        public  bool CampoPersonalizzato{ get; protected set; }

        [DataMember]
        [Column(Name = "CaratteriStampabili")]
        public  short CaratteriStampabili{ get; protected set; }

        [DataMember]
        [Column(Name = "Codice")]
        public  string Codice{ get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public  string Descrizione{ get; protected set; }

        /// <summary>
        /// The property and its column share the spelling DimesioneDB; a rename of the property
        /// must keep the Column name as it stands.
        /// </summary>
        [DataMember]
        [Column(Name = "DimesioneDB")]
        public  short DimesioneDB{ get; protected set; }

        [DataMember]
        [Column(Name = "FlagCampoCreato")]
        public  bool FlagCampoCreato{ get; protected set; }

        [DataMember]
        [Column(Name = "FlagCampoCreatoOrdine")]
        public  bool FlagCampoCreatoOrdine{ get; protected set; }

        [DataMember]
        [Column(Name = "NoCanc")]
        public  bool NoCanc{ get; protected set; }

        [DataMember]
        [Column(Name = "NomeCampoDB")]
        public  string NomeCampoDB{ get; protected set; }

        /// <summary>
        /// The column NrRiga is exposed as NumeroRiga and is an int, while the other numeric fields
        /// of the row (CaratteriStampabili, DimesioneDB, PosizioneStampa, TipoCampoDB) are short.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public  int NumeroRiga{ get; protected set; }

        [DataMember]
        [Column(Name = "Obbligatorio")]
        public  bool Obbligatorio{ get; protected set; }

        [DataMember]
        [Column(Name = "PosizioneStampa")]
        public  short PosizioneStampa{ get; protected set; }

        [DataMember]
        [Column(Name = "Predefinito")]
        public  bool Predefinito{ get; protected set; }

        [DataMember]
        [Column(Name = "Stampabile")]
        public  bool Stampabile{ get; protected set; }

        [DataMember]
        [Column(Name = "TabellaCollegata")]
        public  string TabellaCollegata{ get; protected set; }

        [DataMember]
        [Column(Name = "TipoCampoDB")]
        public  short TipoCampoDB{ get; protected set; }

        [DataMember]
        [Column(Name = "VisibileInOrdine")]
        public  bool VisibileInOrdine{ get; protected set; }

        [DataMember]
        [Column(Name = "VistaCard")]
        public  string VistaCard{ get; protected set; }

        #endregion

        
    }
}
