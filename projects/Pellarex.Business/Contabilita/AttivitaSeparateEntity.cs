/*
 * Holds one activity record (a code, a description, a flag and a list of yearly rows) and computes
 * plafond figures on those rows. OnIsValid warns about rows whose Anno is 0 and reports duplicated
 * Anno values across rows. The plafond calculation depends on call order. SetParametriIvaEDI must
 * run first, because CalcolaPlafond reads ParametriIvaAttivitaEDI. CalcolaPlafond then fills a
 * row's PlafondDisponibile, rebuilds MessaggiPlafond and ends by calling RicalcolaPlafondResiduo.
 * RicalcolaPlafondResiduo can also be called on its own after a row's PlafondUtilizzato changes.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AttivitaSeparateEntity : AbstractCardEntity
    {
        private string mCodAttivita;
        private string mDescrizione;
        private bool mGestioneAttivitaSeparate;
        /// <summary>
        /// Null until CalcolaPlafond first runs. Each call replaces it with a new list, so messages
        /// produced for an earlier row are dropped.
        /// </summary>
        private MessageList mMessaggiPlafond;

        protected override void OnIsValid(MessageList messageList)
        {
            // With an empty row list both checks are skipped, so an entity with no rows adds
            // nothing to messageList here.
            if (RigheAttivitaSeparate.Count != 0)
            {
                RowValidations RowValidations = new RowValidations
                {
                    new RowValidation<RigaAttivitaSeparate>
                    {
                        Predicate = (a) => a.Anno == 0,
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare l'anno", -1, MessageType.Warning, pos),
                    },
                };

                // Applies the predicate to each row. A row with Anno 0 yields a warning that
                // carries its position.
                RigheAttivitaSeparate.CheckValidationRules(RowValidations, messageList);
                // Checks rows by their Anno value, so two rows with the same year produce the
                // 'Anno duplicato' message.
                RigheAttivitaSeparate.CheckDuplicatedValueRule("Anno", new MessageItem("Anno duplicato", -1), messageList);
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "CodAttivita")]
        public string CodAttivita
        {
            get { return mCodAttivita; }
            set
            {
                if (mCodAttivita != value)
                {
                    this.RaiseNotifyPropertyChanging("CodAttivita");
                    mCodAttivita = value;
                    this.RaiseNotifyPropertyChanged("CodAttivita");
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        public bool GestioneAttivitaSeparate
        {
            get { return mGestioneAttivitaSeparate; }
            set
            {
                if (mGestioneAttivitaSeparate != value)
                {
                    this.RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
                    mGestioneAttivitaSeparate = value;
                    this.RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
                }
            }
        }

        [DataMember]
        public ObservableSlave1N<RigaAttivitaSeparate> RigheAttivitaSeparate { get; set; }

        /// <summary>
        /// Caricati in fase di dettaglio
        /// </summary>
        [DataMember]
        public ParametriIvaAttivitaPlafond ParametriIvaAttivitaEDI { get; protected set; }

        public void SetParametriIvaEDI(ParametriIvaAttivitaPlafond parametriIvaAttivitaEDI)
        {
            ParametriIvaAttivitaEDI = parametriIvaAttivitaEDI;
        }

        /// <summary>
        /// Has no DataMember, so these messages are not part of the serialized contract and exist
        /// only on the instance that ran CalcolaPlafond.
        /// </summary>
        public MessageList MessaggiPlafond
        {
            get
            {
                return mMessaggiPlafond;
            }
        }

        public void CalcolaPlafond(RigaAttivitaSeparate riga)
        {
            mMessaggiPlafond = new MessageList();

            // With a zero volume, the available plafond is set to that zero and the percentage
            // test is skipped. This keeps the division below from ever having a zero divisor.
            if (ParametriIvaAttivitaEDI.PlafondSuVolAffari == 0.00m)
            {
                riga.PlafondDisponibile = ParametriIvaAttivitaEDI.PlafondSuVolAffari;
            }
            else
            {
                riga.PlafondDisponibile = ParametriIvaAttivitaEDI.PlafondSuPlafondAcquisti;
                // Computes the ratio as a percentage. A purchases-based plafond of 8,000 over a
                // volume of 100,000 gives 8, which is below 10, so the warning is added. 15,000
                // over the same volume gives 15 and adds no message.
                if (((ParametriIvaAttivitaEDI.PlafondSuPlafondAcquisti / ParametriIvaAttivitaEDI.PlafondSuVolAffari) * 100.00m) < 10.00m)
                {
                    mMessaggiPlafond.Add(new MessageItem("L'importo del plafond calcolato è < 10% del volume d'affari. Non sono più presenti i presupposti per operare in sospensione di imposta", -1));
                }
            }

            RicalcolaPlafondResiduo(riga);
        }

        public void RicalcolaPlafondResiduo(RigaAttivitaSeparate riga)
        {
            // A plain difference with no floor: available 5,000 and used 7,000 give a residual of
            // -2,000.
            riga.PlafondResiduo = riga.PlafondDisponibile - riga.PlafondUtilizzato;
        }
    }
}
