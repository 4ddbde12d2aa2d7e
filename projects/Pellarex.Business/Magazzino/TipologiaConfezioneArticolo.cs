/*
 * Describes an article's packaging setup: article code and description, packaging type, volume,
 * base unit of measure and a charge flag. It also holds a list of RigaConfezioneArticolo rows. It
 * is marked cachable for the AnagraficaArticoli card item.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[] { "AnagraficaArticoli" })]
    public class TipologiaConfezioneArticolo : EntityDataInfoBase
    {
        #region ctor

        public TipologiaConfezioneArticolo()
            : base()
        {
        }

        #endregion
        #region Articolo

        [DataMember]
        [Column(Name="Articolo")]
        public System.String Articolo
        {
            get;
            set;
        }

        #endregion
        #region Descrizione

        [DataMember]
        [Column(Name="Descrizione")]
        public System.String Descrizione
        {
            get;
            set;
        }

        #endregion
        #region Tipologia

        // Property names are shorter than their columns. Tipologia maps to
        // CodTipologiaConfezioneCollo, Volume to VolumeConfezioneCollo, and CodUnMis to
        // CodUnMisBase.
        [DataMember]
        [Column(Name = "CodTipologiaConfezioneCollo")]
        public System.String Tipologia
        {
            get;
            set;
        }

        #endregion
        #region Volume

        [DataMember]
        [Column(Name="VolumeConfezioneCollo")]
        public System.Decimal Volume
        {
            get;
            set;
        }

        #endregion
        #region CodUnMis

        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public System.String CodUnMis
        {
            get;
            set;
        }

        #endregion
        #region AddebitaArticolo

        [DataMember]
        [Column(Name = "AddebitaArticolo")]
        public System.Boolean AddebitaArticolo
        {
            get;
            set;
        }

        #endregion
        #region DatiConfezione

        // Has no Column attribute, so it is not tied to a column of this record. It is null until
        // a list is assigned.
        [DataMember]
        public List<RigaConfezioneArticolo> DatiConfezione
        {
            get;
            set;
        }

        #endregion


    }
}    
