/*
 * Holds the settings of a file-import schema as a data-contract entity whose properties are mapped
 * to named columns, together with a child collection of rows that each describe one imported
 * field. Each scalar setter stores a new value only when it differs from the current one, and
 * wraps the store in a changing and a changed notification. OnIsValid does not throw; it appends
 * messages to the list it receives. It first checks the rows as a whole, then runs a per-row rule
 * over them.
 */
using System;
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class SchemiImportazioneLeadsEntity : AbstractCardEntity
    {
        string mCodiceSchema;

        /// <summary>
        /// The column is named CodSchema, not CodiceSchema, and the property is declared with a
        /// length of 20.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSchema")]
        [StringLen(20)]
        public string CodiceSchema
        {
            get { return mCodiceSchema; }
            set
            {
                // Assigning the value already held raises no notification. The changing event
                // fires while the field still holds the old value, and the changed event fires
                // after it has been replaced.
                if (mCodiceSchema != value)
                {
                    RaiseNotifyPropertyChanging("CodiceSchema");

                    mCodiceSchema= value;

                    RaiseNotifyPropertyChanged("CodiceSchema");
                }
            }
        }
        string mDescrizione;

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
                    RaiseNotifyPropertyChanging("Descrizione");

                    mDescrizione= value;

                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        TipoFamigliaSchemaImportazioneFile mTipoFamiglia;

        [DataMember]
        [Column(Name = "TipoFamiglia")]
        public TipoFamigliaSchemaImportazioneFile TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set
            {
                if (mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamiglia");

                    mTipoFamiglia= value;

                    RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }
        TipoEstensioneFileImportazione mEstensione;

        /// <summary>
        /// Estensione is persisted in the column TipoFile, so the property name and the column name
        /// differ here.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoFile")]
        public TipoEstensioneFileImportazione Estensione
        {
            get { return mEstensione; }
            set
            {
                if (mEstensione != value)
                {
                    RaiseNotifyPropertyChanging("Estensione");

                    mEstensione= value;

                    RaiseNotifyPropertyChanged("Estensione");
                }
            }
        }
        bool mLunghezzaFissa;

        [DataMember]
        [Column(Name = "LunghezzaFissa")]
        public bool LunghezzaFissa
        {
            get { return mLunghezzaFissa; }
            set
            {
                if (mLunghezzaFissa != value)
                {
                    RaiseNotifyPropertyChanging("LunghezzaFissa");

                    mLunghezzaFissa= value;

                    RaiseNotifyPropertyChanged("LunghezzaFissa");
                }
            }
        }
        /// <summary>
        /// The separator is kept as a free string, not as an enum like the family and the
        /// extension.
        /// </summary>
        string mTipoSeparatore;

        [DataMember]
        [Column(Name = "TipoSeparatore")]
        public string TipoSeparatore
        {
            get { return mTipoSeparatore; }
            set
            {
                if (mTipoSeparatore != value)
                {
                    RaiseNotifyPropertyChanging("TipoSeparatore");

                    mTipoSeparatore= value;

                    RaiseNotifyPropertyChanged("TipoSeparatore");
                }
            }
        }
        bool mPredefinito;

        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");

                    mPredefinito= value;

                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }
        bool mNoCanc;

        [DataMember]
        [Column(Name = "NoCanc")]
        public bool NoCanc
        {
            get { return mNoCanc; }
            set
            {
                if (mNoCanc != value)
                {
                    RaiseNotifyPropertyChanging("NoCanc");

                    mNoCanc= value;

                    RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }

        /// <summary>
        /// Righe has an auto-property with no notification, so replacing the whole collection
        /// raises no changing or changed event.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaSchemaImportazioneLeads> Righe { get; set; }

		/// <summary>
		/// Every check runs even after an earlier one fails, so a single call can add several
		/// messages. For example, a schema whose rows are all non-obligatory and include no
		/// RagioneSociale row gets at least two messages.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// With three rows and none marked Obbligatorio, the count is 0 and the message is
			// added.
			if (Righe.Count(a => a.Obbligatorio) == 0)
			{
				messageList.Add(new MessageItem("Selezionare almeno un campo per l'importazione che sia obbligatorio.", -1));
			}

			// Two rows with the same CodiceCampo are reported once here with the shared message.
			Righe.CheckDuplicatedValueRule("CodiceCampo", new MessageItem("Non si possono inserire righe duplicate", -1), messageList);

			// questi controlli sono stati riportati dall'importer perchè erano controlli che venivano eseguiti durante l'importazione ma dava problema perchè leggeva il log come se fosse un campo in errore
			if(Righe.Count(a=> a.CodiceCampo == "RagioneSociale") == 0)
			{
				// A schema without a RagioneSociale row gets only this message. A RagioneSociale
				// row that exists but is not obligatory falls to the else branch instead.
				messageList.Add(new MessageItem("Il campo RagioneSociale è obbligatorio.", -1));
			}
            else if (Righe.Count(a => a.CodiceCampo == "RagioneSociale" && a.Obbligatorio) == 0)
            {
                messageList.Add(new MessageItem("Il campo RagioneSociale deve essere obbligatorio.", -1));
            }

            var r = new RowValidations();

			// A row is flagged only when it has a field code but no Excel column name. A row with
			// an empty CodiceCampo passes, whatever its DescrizioneXls holds.
			r.Add(new RowValidation<RigaSchemaImportazioneLeads>()
			{
				Predicate = a => !string.IsNullOrEmpty(a.CodiceCampo) && string.IsNullOrEmpty(a.DescrizioneXls),
				Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il nome della colonna Excel", -1, MessageType.Error, pos)
			});

			// The row rules collected above are applied to Righe here, and their messages go into
			// the same list.
			Righe.CheckValidationRules(r, messageList);
		}
    }

    /// <summary>
    /// Declares no members of its own; it gives this schema's rows a distinct sealed type under the
    /// same data contract namespace.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public sealed class RigaSchemaImportazioneLeads : RigaSchemaImportazione
    {
    }
}
