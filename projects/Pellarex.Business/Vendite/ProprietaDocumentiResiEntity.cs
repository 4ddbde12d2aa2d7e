/*
 * Defines a card entity with a code, a required description, two DDT flags, notes, and a Righe
 * collection of ProprietaAnomaliaTrasportiEntityRighe_Riga rows. OnIsValid appends problems to the
 * supplied MessageList instead of throwing. It runs a duplicate check on the rows' TipoDocumento
 * and then two per-row rules. The scalar properties use the same notify-on-change setter as the
 * row class.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProprietaDocumentiResiEntity : AbstractCardEntity
    {
        /// <summary>
        /// Builds the row rules first, then calls CheckDuplicatedValueRule before
        /// CheckValidationRules, so the duplicate message is added ahead of the per-row errors. As
        /// a result, two rows both left at TipoDocumento 0 can produce a duplicate message plus a
        /// missing-type error for each row.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Each RowValidation pairs a Predicate that is true for a bad row with a Message
            // factory; the factory receives the row and its position pos, and pos is passed to
            // MessageItem alongside the text's {0} placeholder.
            RowValidations rowValidations = new RowValidations();
            rowValidations.Add(new RowValidation<ProprietaAnomaliaTrasportiEntityRighe_Riga>()
            {
                Predicate = row => string.IsNullOrWhiteSpace(row.CodProprietaDoc),
                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare una Proprietà Documento 1", -1, nameof(ProprietaAnomaliaTrasportiEntityRighe_Riga), MessageType.Error, pos)
            });
            rowValidations.Add(new RowValidation<ProprietaAnomaliaTrasportiEntityRighe_Riga>()
            {
                Predicate = (row) => row.TipoDocumento == 0,
                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare una Tipologia Documento", -1, nameof(ProprietaAnomaliaTrasportiEntityRighe_Riga), MessageType.Error, pos)
            });

            // Compares rows by the property named through nameof, so renaming TipoDocumento keeps
            // this string in step.
            Righe.CheckDuplicatedValueRule(nameof(ProprietaAnomaliaTrasportiEntityRighe_Riga.TipoDocumento),
                new MessageItem("Tipologia Documento duplicato", -1), messageList);
            Righe.CheckValidationRules(rowValidations, messageList);
        }

        [DataMember]
        public ObservableSlave1N<ProprietaAnomaliaTrasportiEntityRighe_Riga> Righe { get; set; }

        private string mCodProprieta;
        [DataMember]
        [Column(Name = "CodProprieta")]
        public string CodProprieta
        {
            set
            {
                if (mCodProprieta != value)
                {
                    this.RaiseNotifyPropertyChanging("CodProprieta");
                    mCodProprieta = value;
                    this.RaiseNotifyPropertyChanged("CodProprieta");
                }
            }
            get => mCodProprieta;
        }

        /// <summary>
        /// Required is only an attribute here; OnIsValid does not test Descrizione, so a blank
        /// description is left to whatever code reads the attribute.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get => mDescrizione;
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

        /// <summary>
        /// NumeraDDT and RegistraDDT are independent flags, and no code here forbids any
        /// combination of them.
        /// </summary>
        private bool mNumeraDDT;
        [DataMember]
        [Column(Name = "NumeraDDT")]
        public bool NumeraDDT
        {
            get => mNumeraDDT;
            set
            {
                if (mNumeraDDT != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDDT");
                    mNumeraDDT = value;
                    this.RaiseNotifyPropertyChanged("NumeraDDT");
                }
            }
        }

        private bool mRegistraDDT;
        [DataMember]
        [Column(Name = "RegistraDDT")]
        public bool RegistraDDT
        {
            get => mRegistraDDT;
            set
            {
                if (mRegistraDDT != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraDDT");
                    mRegistraDDT = value;
                    this.RaiseNotifyPropertyChanged("RegistraDDT");
                }
            }
        }

        /// <summary>
        /// Optional free text; null is stored as given.
        /// </summary>
        private string mNote;
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get => mNote;
            set
            {
                if (mNote != value)
                {
                    this.RaiseNotifyPropertyChanging("Note");
                    mNote = value;
                    this.RaiseNotifyPropertyChanged("Note");
                }
            }
        }
    }
}
