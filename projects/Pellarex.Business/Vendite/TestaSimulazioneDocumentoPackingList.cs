/*
 * Holds the header of a packing-list simulation in a temporary table. It follows the same pattern
 * as the row class: a private field, a DataMember and a Column mapping per property, with changing
 * and changed raised only on a real change. IdAnagrafica, DataDocumento and ClassePackingList bind
 * to columns whose names differ from the property name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.entities.example/entity")]
    public class TestaSimulazioneDocumentoPackingList : AbstractTempTableItem
    {
        private int mIdDocRelationInfo;
        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get
            {
                return mIdDocRelationInfo;

            }
            set
            {
                // The changing/changed pair fires only when the value differs. Assigning 0 to a
                // fresh instance therefore raises nothing.
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }

        /// <summary>
        /// RagioneSociale carries StringLen(80) and starts as null. The setter stores any string,
        /// and a switch between null and empty counts as a change.
        /// </summary>
        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;

            }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Bound to the column IdAnagraficaInput, while the notifications carry the property name
        /// IdAnagrafica.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagraficaInput")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;

            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Bound to DataDocumentoInput. A new header holds DateTime.MinValue, so assigning
        /// default(DateTime) leaves the field as it is and raises nothing.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember]
        [Column(Name = "DataDocumentoInput")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;

            }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoInput");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumentoInput");
                }
            }
        }

        /// <summary>
        /// Uses TipologiaDocumento, the same enum the mail entity switches on to pick a report item
        /// name.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                // Enum values are compared with !=, so any value is stored, including one with no
                // named member.
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Maps to CodClassePackingList with StringLen(10). The order of the two attributes has no
        /// effect.
        /// </summary>
        private string mClassePackingList;
        [DataMember]
        [StringLen(10)]
        [Column(Name = "CodClassePackingList")]
        public string ClassePackingList
        {
            get
            {
                return mClassePackingList;
            }
            set
            {
                // The comparison is ordinal, so changing "A" to "a" stores the new value and
                // raises both notifications.
                if (mClassePackingList != value)
                {
                    RaiseNotifyPropertyChanging("ClassePackingList");
                    mClassePackingList = value;
                    RaiseNotifyPropertyChanged("ClassePackingList");
                }
            }
        }

    }
}
