/*
 * Maps a product type record, its code and description, to table columns.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologiaProdotto : EntityDataInfoBase
    {
        #region ctor

        public TipologiaProdotto()
            : base()
        {
        }

        #endregion
        #region Tipologia

        /// <summary>
        /// Uses column CodTipologiaProdotto, the same column name Famiglia gives its
        /// TipologiaProdotto.
        /// </summary>
        [DataMember]
        [Column(Name="CodTipologiaProdotto")]
        public System.String Tipologia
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


    }
}
