/*
 * Maps a unit of measure record, its code and description, to table columns.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UnitaMisura : EntityDataInfoBase
    {
        #region ctor

        public UnitaMisura()
            : base()
        {
        }
        #endregion
        #region CodiceUnitaMIsura

        [DataMember]
        [Column(Name="CodUnMis")]
        public System.String CodiceUnitaMIsura
        {
            get;
            set;
        }

        #endregion
        #region Descrizione

        /// <summary>
        /// Descrizione carries Required with the title Descrizione, while the unit code has no such
        /// attribute.
        /// </summary>
        [DataMember]
        [Column(Name="Descrizione")]
        [Required(Title="Descrizione")]
        public System.String Descrizione
        {
            get;
            set;
        }

        #endregion


    }
}
