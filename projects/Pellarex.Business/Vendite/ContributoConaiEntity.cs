/*
 * Card entity for a material with a contribution amount and a child list of packaging-type rows.
 * Each scalar property raises change-notification events around its backing field. OnIsValid
 * collects errors into the supplied MessageList instead of throwing: Materiale and Descrizione on
 * the header must be non-blank, and each row in RigheTipologieImballaggio is checked for a
 * non-blank Descrizione through a RowValidations set.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContributoConaiEntity : AbstractCardEntity
    {
        private string mMateriale;
        private string mDescrizione;
        private decimal mImportoContributoConaiTONEURO;
        private Boolean mPredefinito;
        private Boolean mObsoleto;
        private string mCodMaterialeRaggruppamento;

        /// <summary>
        /// Runs every check and adds one message per failure, so a caller sees all problems at
        /// once; the row rule adds a message for each offending row, built with that row's
        /// position.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Materiale))
                messageList.Add(new MessageItem("Impostare il  Codice Materiale", -1, "Materiale", EstroAF.MessageType.Error));

            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la Descrizione Materiale", -1, "Descrizione", EstroAF.MessageType.Error));

            // Row rules are gathered into one RowValidations set first, and CheckValidationRules
            // then applies the whole set to the child collection.
            RowValidations rowValidations = new RowValidations();

            rowValidations.Add(new RowValidation<ContributoConaiTipologieImballaggioRiga>
            {
                Predicate = row => string.IsNullOrWhiteSpace(row.Descrizione),
                Message = (row, pos) => new MessageItem("Riga {0}: Inserire la descrizione", -1, EstroAF.MessageType.Error, pos)
            });

            RigheTipologieImballaggio.CheckValidationRules(rowValidations, messageList);
        }

        #region Impostazioni

        [DataMember]
        [Column(Name = "CodMateriale")]
        public string Materiale
        {
            get { return mMateriale; }
            // Setter pattern shared by every property here: the Changing event fires before the
            // field is written and Changed after, and both are skipped when the new value equals
            // the old; string != compares ordinally, so assigning the same text in a new instance
            // raises nothing.
            set
            {
                if (mMateriale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Materiale));
                    mMateriale = value;
                    RaiseNotifyPropertyChanged(nameof(Materiale));
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoContributoConaiTONEURO")]
        public decimal ImportoContributoConaiTONEURO
        {
            get { return mImportoContributoConaiTONEURO; }
            // Decimal equality compares numeric value, so assigning 1.00 over a stored 1.0 counts
            // as equal: no events fire and the stored scale stays 1.0.
            set
            {
                if (mImportoContributoConaiTONEURO != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoContributoConaiTONEURO));
                    mImportoContributoConaiTONEURO = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoContributoConaiTONEURO));
                }
            }
        }

        [DataMember]
        [Column(Name = "Predefinito")]
        public Boolean Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Predefinito));
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged(nameof(Predefinito));
                }
            }
        }

        [DataMember]
        [Column(Name = "Obsoleto")]
        public Boolean Obsoleto
        {
            get { return mObsoleto; }
            set
            {
                if (mObsoleto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Obsoleto));
                    mObsoleto = value;
                    RaiseNotifyPropertyChanged(nameof(Obsoleto));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodMaterialeRaggruppamento")]
        public string CodMaterialeRaggruppamento
        {
            get { return mCodMaterialeRaggruppamento; }
            set
            {
                if (mCodMaterialeRaggruppamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodMaterialeRaggruppamento));
                    mCodMaterialeRaggruppamento = value;
                    RaiseNotifyPropertyChanged(nameof(CodMaterialeRaggruppamento));
                }
            }
        }
        #endregion

        #region Slave
        /// <summary>
        /// The child collection is a plain auto-property with no change notification, so replacing
        /// the whole collection raises no event; OnIsValid reads it directly.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<ContributoConaiTipologieImballaggioRiga> RigheTipologieImballaggio { get; set; }

        #endregion
    }
}
