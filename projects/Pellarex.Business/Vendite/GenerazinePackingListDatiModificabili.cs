/*
 * Holds ten editable values as plain auto-properties with no logic or validation. Each property is
 * tied to a storage column by its Column attribute, so renaming a property keeps its mapping,
 * while changing a Name value changes the mapping.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class GenerazinePackingListDatiModificabili : EntityDataInfoBase
    {
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get;
            set;
        }

        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get;
            set;
        }

        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get;
            set;
        }

        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get;
            set;
        }

        [Column(Name = "ClasseNumerazione")]
        public string ClasseNumerazione
        {
            get;
            set;
        }

        [Column(Name = "Proprieta")]
        public string Proprieta
        {
            get;
            set;
        }

        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get;
            set;
        }

        /// <summary>
        /// StringLen caps this text at 40 characters, but the auto-property setter does not enforce
        /// the limit itself.
        /// </summary>
        [Column(Name = "Aspetto")]
        [StringLen(40)]
        public string Aspetto
        {
            get;
            set;
        }

        [Column(Name = "IdIndirizzoMerce")]
        public int IdIndirizzoMerce
        {
            get;
            set;
        }

        /// <summary>
        /// The property name drops the Id prefix that its column name carries, and the mapping
        /// follows the column Name.
        /// </summary>
        [Column(Name = "IdVettore1")]
        public int Vettore1
        {
            get;
            set;
        }

    }
}
