/*
 * Report filter for orders to suppliers. The constructor sets TipoDocumento to OrdineAFornitore.
 * It adds emission and registration statuses, the open-documents and open-rows flags, and an order
 * status. Only StatoOrdine carries a DataParameter attribute, which binds it to a header-table
 * field within the record-selection group. All setters share the skip-if-unchanged,
 * Changing-store-Changed pattern.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ElencoOrdiniFornitoreReportEntity : ElencoDocumentiRicevutiReportEntity
    {
        #region field

        private int mStatoEmissione;
        private int mStatoRegistrazione;
        private bool mSoloDocumentiAperti;
        private bool mSoloRigheAperte;
        private int mStatoOrdine;

        #endregion

        public ElencoOrdiniFornitoreReportEntity()
        {
            TipoDocumento = Pellarex.Enum.TipologiaDocumento.OrdineAFornitore;
        }

        #region DataMember

        [DataMember]
        public int StatoEmissione
        {
            get
            {
                return mStatoEmissione;
            }
            set
            {
                if (mStatoEmissione != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.StatoEmissione.Name);
                    mStatoEmissione = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.StatoEmissione.Name);
                }
            }
        }

        [DataMember]
        public int StatoRegistrazione
        {
            get
            {
                return mStatoRegistrazione;
            }
            set
            {
                if (mStatoRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.StatoRegistrazione.Name);
                    mStatoRegistrazione = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.StatoRegistrazione.Name);
                }
            }
        }

        /// <summary>
        /// SoloDocumentiAperti and SoloRigheAperte are independent flags; nothing here stops both
        /// from being true or makes one imply the other.
        /// </summary>
        [DataMember]
        public bool SoloDocumentiAperti
        {
            get
            {
                return mSoloDocumentiAperti;
            }
            set
            {
                if (mSoloDocumentiAperti != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.SoloDocumentiAperti.Name);
                    mSoloDocumentiAperti = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.SoloDocumentiAperti.Name);
                }
            }
        }

        [DataMember]
        public bool SoloRigheAperte
        {
            get
            {
                return mSoloRigheAperte;
            }
            set
            {
                if (mSoloRigheAperte != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.SoloRigheAperte.Name);
                    mSoloRigheAperte = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.SoloRigheAperte.Name);
                }
            }
        }

        /// <summary>
        /// DataParameter binds this filter to the StatoOrdine field of PasDocTeste in the
        /// record-selection group. It also sets IgnoreIfDefault, and the default of this int is 0,
        /// so an unset order status is flagged to be skipped rather than matched as 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, Name = MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.StatoOrdine.Name, TableName = DbConstant.PasDocTeste, FieldName = DbConstant.Field.StatoOrdine, IgnoreIfDefault = true)]
        public int StatoOrdine
        {
            get
            {
                return mStatoOrdine;
            }
            set
            {
                // The notification uses the same metadata name that DataParameter uses, so the
                // selection parameter and the change events refer to this property by one name.
                if (mStatoOrdine != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.StatoOrdine.Name);
                    mStatoOrdine = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.StatoOrdine.Name);
                }
            }
        }

        #endregion

        /// <summary>
        /// Empty validation: none of the five filters is checked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
