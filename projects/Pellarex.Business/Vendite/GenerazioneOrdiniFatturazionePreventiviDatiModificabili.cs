/*
 * Holds five editable values, each mapped by ColumnAttribute to a column of the same name. They
 * are plain auto-properties that, unlike the notifying items beside them, raise no events when
 * set.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class GenerazioneOrdiniFatturazionePreventiviDatiModificabili  : EntityDataInfoBase
    {
        [ColumnAttribute(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get;
            set;
        }

        [ColumnAttribute(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get;
            set;
        }

        /// <summary>
        /// DateTime is a value type, so an unset DataDocumento reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        [ColumnAttribute(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get;
            set;
        }

        [ColumnAttribute(Name = "ClasseNumerazione")]
        public String ClasseNumerazione
        {
            get;
            set;
        }

        [ColumnAttribute(Name = "Proprieta")]
        public String Proprieta
        {
            get;
            set;
        }
    }
}
