/*
 * Describes a scheme for importing price lists from a file: a code, a description, the family and
 * file type, flags that choose what an import updates, how products are decoded, and the rows that
 * map fields to file columns. It derives from AbstractCardEntity and uses the same
 * notifying-setter pattern as the other entities for its main fields. OnIsValid checks the rows as
 * a whole. It adds messages to the list it is given instead of throwing, and runs every check, so
 * one call can report several problems.
 */
namespace Pellarex.Servizi
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SchemiImportazioneListiniEntity : AbstractCardEntity
    {
        /// <summary>
        /// Mapped to the column CodSchema and limited to 20 characters by StringLen. Unlike
        /// Descrizione, it carries no Required attribute.
        /// </summary>
        private string mCodiceSchema;
        [DataMember]
        [Column(Name = "CodSchema")]
        [StringLen(20)]
        public string CodiceSchema
        {
            get { return mCodiceSchema; }
            set
            {
                if (mCodiceSchema != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceSchema");
                    mCodiceSchema = value;
                    this.RaiseNotifyPropertyChanged("CodiceSchema");
                }
            }
        }

        /// <summary>
        /// Required and capped at 50 characters by attributes; the setter itself accepts any
        /// string.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(50)]
        [Required(Title = "Descrizione")]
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

        private TipoFamigliaSchemaImportazioneFile mTipoFamiglia;
        [DataMember]
        [Column(Name = "TipoFamiglia")]
        public TipoFamigliaSchemaImportazioneFile TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set
            {
                if (mTipoFamiglia != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFamiglia");
                    mTipoFamiglia = value;
                    this.RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }

        /// <summary>
        /// The property is Estensione but its column is TipoFile.
        /// </summary>
        private TipoEstensioneFileImportazione mEstensione;
        [DataMember]
        [Column(Name = "TipoFile")]
        public TipoEstensioneFileImportazione Estensione
        {
            get { return mEstensione; }
            set
            {
                if (mEstensione != value)
                {
                    this.RaiseNotifyPropertyChanging("Estensione");
                    mEstensione = value;
                    this.RaiseNotifyPropertyChanged("Estensione");
                }
            }
        }

        private bool mAggiornaDescrizione;
        [DataMember]
        [Column(Name = "AggiornaDescrizione")]
        public bool AggiornaDescrizione
        {
            get { return mAggiornaDescrizione; }
            set
            {
                if (mAggiornaDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("AggiornaDescrizione");
                    mAggiornaDescrizione = value;
                    this.RaiseNotifyPropertyChanged("AggiornaDescrizione");
                }
            }
        }

        /// <summary>
        /// The property says Aggiorna but the column says AggiungiArticoliNuovi. OnIsValid also
        /// uses this flag to decide whether a Descrizione row is needed.
        /// </summary>
        private bool mAggiornaArticoliNuovi;
        [DataMember]
        [Column(Name = "AggiungiArticoliNuovi")]
        public bool AggiornaArticoliNuovi
        {
            get { return mAggiornaArticoliNuovi; }
            set
            {
                if (mAggiornaArticoliNuovi != value)
                {
                    this.RaiseNotifyPropertyChanging("AggiornaArticoliNuovi");
                    mAggiornaArticoliNuovi = value;
                    this.RaiseNotifyPropertyChanged("AggiornaArticoliNuovi");
                }
            }
        }

        private bool mAggiornaPrezziSconti;
        [DataMember]
        [Column(Name = "AggiornaPrezziSconti")]
        public bool AggiornaPrezziSconti
        {
            get { return mAggiornaPrezziSconti; }
            set
            {
                if (mAggiornaPrezziSconti != value)
                {
                    this.RaiseNotifyPropertyChanging("AggiornaPrezziSconti");
                    mAggiornaPrezziSconti = value;
                    this.RaiseNotifyPropertyChanged("AggiornaPrezziSconti");
                }
            }
        }

        /// <summary>
        /// Mapped to the column TipoDecodificaArticoli, not to the property name.
        /// </summary>
        private TipoDecodificaProdottiFile mTipoDecodifica;
        [DataMember]
        [Column(Name = "TipoDecodificaArticoli")]
        public TipoDecodificaProdottiFile TipoDecodifica
        {
            get { return mTipoDecodifica; }
            set
            {
                if (mTipoDecodifica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDecodifica");
                    mTipoDecodifica = value;
                    this.RaiseNotifyPropertyChanged("TipoDecodifica");
                }
            }
        }

        /// <summary>
        /// An auto-property, so unlike the fields above, setting it raises no change notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "Listini")]
        public bool Listini { get; set; }

        /// <summary>
        /// Also an auto-property with no notification. OnIsValid calls Count on it directly, so it
        /// must be assigned before validation, because LINQ Count throws on a null source.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaSchemaImportazione> Righe { get; set; }

        /// <summary>
        /// Works through the rows in a fixed order. First it requires at least one mandatory row
        /// and rejects duplicate CodiceCampo values. Then it checks the key fields, then the
        /// per-row Excel column names. Each message is appended, so the caller sees every failure
        /// at once.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // With no rows at all, the count is 0, so an empty scheme always gets this message.
            if (Righe.Count(a => a.Obbligatorio) == 0)
            {
                messageList.Add(new MessageItem("Selezionare almeno un campo per l'importazione che sia obbligatorio."));
            }

            // Passes CodiceCampo as the key, the duplicate message and the shared list to
            // CheckDuplicatedValueRule.
            Righe.CheckDuplicatedValueRule("CodiceCampo", new MessageItem("Non si possono inserire righe duplicate"), messageList);

            // Each key field gets at most one message: "è obbligatorio" if no row has that
            // CodiceCampo, otherwise "deve essere obbligatorio" if none of the matching rows is
            // flagged Obbligatorio. Example: a single CodArt row marked mandatory passes this
            // check, but still triggers the ValoreUnitario and CodUnMis messages.
            if (Righe.Count(a => a.CodiceCampo == "CodArt") == 0)
            {
                messageList.Add(new MessageItem("Il campo CodArt è obbligatorio."));
            }
            else if (Righe.Count(a => a.CodiceCampo == "CodArt" && a.Obbligatorio) == 0)
            {
                messageList.Add(new MessageItem("Il campo CodArt deve essere obbligatorio."));
            }

            // Descrizione is needed only when AggiornaDescrizione or AggiornaArticoliNuovi is
            // true. With both false, a scheme without a Descrizione row passes this block.
            if (this.AggiornaDescrizione || this.AggiornaArticoliNuovi)
            {
                if (Righe.Count(a => a.CodiceCampo == "Descrizione") == 0)
                {
                    messageList.Add(new MessageItem("Il campo Descrizione è obbligatorio."));
                }
                else if (Righe.Count(a => a.CodiceCampo == "Descrizione" && a.Obbligatorio) == 0)
                {
                    messageList.Add(new MessageItem("Il campo Descrizione deve essere obbligatorio."));
                }
            }

            if (Righe.Count(a => a.CodiceCampo == "ValoreUnitario") == 0)
            {
                messageList.Add(new MessageItem("Il campo ValoreUnitario è obbligatorio."));
            }
            else if (Righe.Count(a => a.CodiceCampo == "ValoreUnitario" && a.Obbligatorio) == 0)
            {
                messageList.Add(new MessageItem("Il campo ValoreUnitario deve essere obbligatorio."));
            }

            if (Righe.Count(a => a.CodiceCampo == "CodUnMis") == 0)
            {
                messageList.Add(new MessageItem("Il campo CodUnMis è obbligatorio."));
            }
            else if (Righe.Count(a => a.CodiceCampo == "CodUnMis" && a.Obbligatorio) == 0)
            {
                messageList.Add(new MessageItem("Il campo CodUnMis deve essere obbligatorio."));
            }

            // Adds one row-level rule: any row that names a CodiceCampo but leaves DescrizioneXls
            // null or empty fails, and its message is built with the row position pos.
            var r = new RowValidations();
            r.Add(new RowValidation<RigaSchemaImportazione>()
            {
                Predicate = a => !String.IsNullOrEmpty(a.CodiceCampo) && String.IsNullOrEmpty(a.DescrizioneXls),
                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il nome della colonna Excel", -1, MessageType.Error, pos)
            });
            // Applied after all the whole-scheme checks, so row messages follow the field messages
            // in messageList.
            Righe.CheckValidationRules(r, messageList);
        }
    }
}
