/*
 * Maps a product family record: code, description, product type code, configuration type, end of
 * validity, and a flag for non-invoiced quantity handling. DataMember has no Name here, so each
 * property serializes under its own name, while Column gives the column.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Famiglia : EntityDataInfoBase
    {
        #region ctor

        public Famiglia()
            : base()
        {
        }

        #endregion
        #region FamigliaProdotto

        /// <summary>
        /// The family code lives in column CodFamiglia, not in a column named after the property.
        /// </summary>
        [DataMember]
        [Column(Name="CodFamiglia")]
        public System.String FamigliaProdotto
        {
            get;set;

        }

        #endregion
        #region Descrizione

        [DataMember]
        [Column(Name="Descrizione")]
        public System.String Descrizione
        {
            get;set;

        }

        #endregion
        #region TipologiaProdotto

        /// <summary>
        /// Maps to column CodTipologiaProdotto.
        /// </summary>
        [DataMember]
        [Column(Name="CodTipologiaProdotto")]
        public System.String TipologiaProdotto
        {
            get;set;

        }

        #endregion
        #region TipoConfigurazione

        [DataMember]
        [Column(Name = "TipoConfigurazione")]
        public int TipoConfigurazione
        {
            get;set;

        }

        #endregion
        #region FineValidita

        /// <summary>
        /// Non-nullable DateTime, so a missing end date cannot be held as null.
        /// </summary>
        [DataMember]
        [Column(Name="FineValidita")]
        public System.DateTime FineValidita
        {
            get;set;

        }

        #endregion
        #region AbilitaGestioneQuantitaNonFatturata

        [DataMember]
        [Column(Name="AbilitaGestioneQuantitaNonFatturata")]
        public System.Boolean AbilitaGestioneQuantitaNonFatturata
        {
            get;set;

        }

        #endregion


    }
}
