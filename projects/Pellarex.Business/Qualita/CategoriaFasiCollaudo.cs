/*
 * Holds a category of test phases as a data-contract entity with a code and a description. Both
 * are plain auto-properties tagged with a column of the same name, and the class is marked
 * cachable under the card item name CategoriaFasiCollaudo.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Entità che gesticce la categoria fasi di collaudo
    /// </summary>
    [DataContract( Namespace = "http://www.pellarex.it/entity" )]
    [EDICachable( CardItemNames = new string[] { "CategoriaFasiCollaudo" } )]
    public class CategoriaFasiCollaudo : EntityDataInfoBase
    {
        #region properties

        /// <summary>
        /// CodCategoriaFasiCollaudo
        /// </summary>
        [DataMember]
        [Column(Name = "CodCategoriaFasiCollaudo")]
        public string CodCategoriaFasiCollaudo
        {
            // Unlike the row entities, setting this raises no change notification and does no
            // equality check.
            get;
            set;
        }
        
        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMember]
        [Column( Name="Descrizione" )]
        public string Descrizione
        {
            get;
            set;
        }
        #endregion
    }
}
