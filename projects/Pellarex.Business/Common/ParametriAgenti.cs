using System;
using System.Runtime.Serialization;

using Pellarex.Entity;
using Pellarex.EstroAF;


namespace Pellarex.Common
{
    /// <summary>
    /// Agent fee settings. No member sets an explicit Name, so the property names themselves are
    /// the wire names, and renaming one breaks exchange with existing clients. Every setter is
    /// protected, so values are read-only outside the class hierarchy and arrive through column
    /// mapping or deserialisation. The card item name in EDICachable is a literal string,
    /// independent of the class name. Fee lines come in six numbered slots. CodConto, TipoRiga,
    /// ServizioParcella and Caption with the same digit describe the same entry: TipoRiga3,
    /// ServizioParcella3 and Caption3 all refer to the third voce. Keep the four series aligned
    /// when adding or removing a slot.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDICachable(CardItemNames = new string[] { "ParametriAgenti" })]
    public class ParametriAgenti : EntityDataInfoBase
    {
        #region Constructors


        /// <summary>
        /// Constructor.
        /// </summary>
        public ParametriAgenti()
        {

        }
        #endregion


        /// <summary>
        /// Se true consente di indicare singolarmente per ogni parcella i dati dell'agente.
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneAgentiinTesta")]
        public bool GestioneAgentiinTesta { get; protected set; }


        // Like the other flags here, this reads false when the member is absent from serialized
        // data, since data members are optional by default. Its column name matches the property
        // name.
        [DataMember]
        [Column(Name = "ConsideraRischioPerAgenti")]
        public bool ConsideraRischioPerAgenti { get; protected set; }


        /// <summary>
        /// Conto 1
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto1")]
        public string CodConto1 { get; protected set; }

        /// <summary>
        /// Conto 2
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto2")]
        public string CodConto2 { get; protected set; }


        /// <summary>
        /// Conto 3
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto3")]
        public string CodConto3 { get; protected set; }


        /// <summary>
        /// Conto 4
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto4")]
        public string CodConto4 { get; protected set; }


        /// <summary>
        /// Conto 5
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto5")]
        public string CodConto5 { get; protected set; }


        /// <summary>
        /// Conto 6
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto6")]
        public string CodConto6 { get; protected set; }


        /// <summary>
        /// Tipo riga calcolata per la prima voce
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga1")]
        public Pellarex.Enum.TipoRigaParcella TipoRiga1 { get; protected set; }


        /// <summary>
        /// Tipo riga calcolata per la seconda voce
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga2")]
        public Pellarex.Enum.TipoRigaParcella TipoRiga2 { get; protected set; }


        /// <summary>
        /// Tipo riga calcolata per la terza voce
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga3")]
        public Pellarex.Enum.TipoRigaParcella TipoRiga3 { get; protected set; }


        /// <summary>
        /// Tipo riga calcolata per la quarta voce
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga4")]
        public Pellarex.Enum.TipoRigaParcella TipoRiga4 { get; protected set; }


        /// <summary>
        /// Tipo riga calcolata per la quinta voce
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga5")]
        public Pellarex.Enum.TipoRigaParcella TipoRiga5 { get; protected set; }


        /// <summary>
        /// Tipo riga calcolata per la sesta voce
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga6")]
        public Pellarex.Enum.TipoRigaParcella TipoRiga6 { get; protected set; }


        /// <summary>
        /// Servizio parcella per la prima voce
        /// </summary>
        [DataMember]
        [Column(Name = "ServizioParcella1")]
        public string ServizioParcella1 { get; protected set; }


        /// <summary>
        /// Servizio parcella per la seconda voce
        /// </summary>
        [DataMember]
        [Column(Name = "ServizioParcella2")]
        public string ServizioParcella2 { get; protected set; }


        /// <summary>
        /// Servizio parcella per la terza voce
        /// </summary>
        [DataMember]
        [Column(Name = "ServizioParcella3")]
        public string ServizioParcella3 { get; protected set; }


        /// <summary>
        /// Servizio parcella per la quarta voce
        /// </summary>
        [DataMember]
        [Column(Name = "ServizioParcella4")]
        public string ServizioParcella4 { get; protected set; }


        /// <summary>
        /// Servizio parcella per la quinta voce
        /// </summary>
        [DataMember]
        [Column(Name = "ServizioParcella5")]
        public string ServizioParcella5 { get; protected set; }


        /// <summary>
        /// Servizio parcella per la sesta voce
        /// </summary>
        [DataMember]
        [Column(Name = "ServizioParcella6")]
        public string ServizioParcella6 { get; protected set; }


        /// <summary>
        /// Caption 1 per il campo della parcella
        /// </summary>
        [DataMember]
        [Column(Name = "Caption1")]
        public string Caption1 { get; protected set; }


        /// <summary>
        /// Caption 2 per il campo della parcella
        /// </summary>
        [DataMember]
        [Column(Name = "Caption2")]
        public string Caption2 { get; protected set; }


        /// <summary>
        /// Caption 3 per il campo della parcella
        /// </summary>
        [DataMember]
        [Column(Name = "Caption3")]
        public string Caption3 { get; protected set; }


        /// <summary>
        /// Caption 4 per il campo della parcella
        /// </summary>
        [DataMember]
        [Column(Name = "Caption4")]
        public string Caption4 { get; protected set; }


        /// <summary>
        /// Caption 5 per il campo della parcella
        /// </summary>
        [DataMember]
        [Column(Name = "Caption5")]
        public string Caption5 { get; protected set; }


        /// <summary>
        /// Caption 6 per il campo della parcella
        /// </summary>
        [DataMember]
        [Column(Name = "Caption6")]
        public string Caption6 { get; protected set; }
    }
}
