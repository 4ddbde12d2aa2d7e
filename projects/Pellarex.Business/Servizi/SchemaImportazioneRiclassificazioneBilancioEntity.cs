/*
 * Holds a schema for importing a balance-sheet reclassification as a data-contract entity with
 * column-mapped settings and a child collection of field rows. Each setter changes its backing
 * field only when the value differs, and raises a changing notification before the store and a
 * changed notification after it. OnIsValid appends messages instead of throwing. It requires
 * certain field codes to be present and obligatory, and GestisciTotaliSuTitolo decides whether
 * TipoConto or Formato is the required one. It ends with a per-row check on the Excel column name.
 */
using System;
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class SchemiImportazioneRiclassificazioneBilancioEntity : AbstractCardEntity
    {
        string mCodiceSchema;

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
        /// <summary>
        /// The family and extension properties follow the same change-then-notify pattern as the
        /// code and description.
        /// </summary>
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
        bool mGestisciTotaliSuTitolo;

        /// <summary>
        /// The flag is stored like the other settings but also steers validation: when it is true,
        /// TipoConto is required, and when it is false, Formato is required.
        /// </summary>
        [DataMember]
        [Column(Name = "GestisciTotaliSuTitolo")]
        public bool GestisciTotaliSuTitolo { get { return mGestisciTotaliSuTitolo; }
            set
            {
                if (mGestisciTotaliSuTitolo != value)
                {
                    RaiseNotifyPropertyChanging("GestisciTotaliSuTitolo");

                    mGestisciTotaliSuTitolo = value;

                    RaiseNotifyPropertyChanged("GestisciTotaliSuTitolo");
                }
            }
        }

        /// <summary>
        /// The collection has no backing field and raises no notification when it is replaced.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaSchemaImportazioneRiclassificazioneBilancio> Righe { get; set; }
		/// <summary>
		/// All checks run in sequence, so one call can report several missing or non-obligatory
		/// field codes at once.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if (Righe.Count(a => a.Obbligatorio) == 0)
			{
				messageList.Add(new MessageItem("Selezionare almeno un campo per l'importazione che sia obbligatorio.", -1));
			}

			// Rows that repeat a CodiceCampo are reported with a single shared message.
			Righe.CheckDuplicatedValueRule("CodiceCampo", new MessageItem("Non si possono inserire righe duplicate", -1), messageList);

            // questi controlli sono stati riportati dall'importer perchè erano controlli che venivano eseguiti durante l'importazione ma dava problema perchè leggeva il log come se fosse un campo in errore
            if (Righe.Count(a => a.CodiceCampo == "CodConto") == 0)
            {
                // A missing CodConto row gets only this message. A CodConto row that is present
                // but not obligatory gets the message in the else branch.
                messageList.Add(new MessageItem("Il campo CodConto è obbligatorio.", -1));
            }
            else if (Righe.Count(a => a.CodiceCampo == "CodConto" && a.Obbligatorio) == 0)
            {
                messageList.Add(new MessageItem("Il campo CodConto deve essere obbligatorio.", -1));
            }
            // Descrizione follows the same two-step rule as CodConto. First the field must appear,
            // then it must be obligatory.
            if (Righe.Count(a => a.CodiceCampo == "Descrizione") == 0)
            {
                messageList.Add(new MessageItem("Il campo Descrizione è obbligatorio.", -1));
            }
            else if (Righe.Count(a => a.CodiceCampo == "Descrizione" && a.Obbligatorio) == 0)
            {
                messageList.Add(new MessageItem("Il campo Descrizione deve essere obbligatorio.", -1));
            }
            // Example with the flag true: rows for CodConto, Descrizione, TipoConto and Formato,
            // all obligatory, yield exactly one message, for Formato. If Formato is present but
            // not obligatory, they yield none.
            if (GestisciTotaliSuTitolo)
            {
                if (Righe.Count(a => a.CodiceCampo == "TipoConto") == 0)
                {
                    messageList.Add(new MessageItem("Il campo Tipo Conto  è obbligatorio.", -1));
                }
                else if (Righe.Count(a => a.CodiceCampo == "TipoConto" && a.Obbligatorio) == 0)
                {
                    messageList.Add(new MessageItem("Il campo Tipo Conto  deve essere obbligatorio.", -1));
                }
                // When totals are handled, Formato may still be present as an optional field; only
                // marking it obligatory is rejected.
                if (Righe.Count(a => a.CodiceCampo == "Formato" && a.Obbligatorio) != 0)
                {
                    messageList.Add(new MessageItem("Il campo Formato non può essere obbligatorio, essendo abillitata la gestione dei totali .", -1));
                }
            }

            else
            {
                // With the flag false, Formato takes the place of TipoConto, and no check is made
                // on TipoConto at all.
                if (Righe.Count(a => a.CodiceCampo == "Formato") == 0)
                {
                    messageList.Add(new MessageItem("Il campo Formato  è obbligatorio.", -1));
                }
                else if (Righe.Count(a => a.CodiceCampo == "Formato" && a.Obbligatorio) == 0)
                {
                    messageList.Add(new MessageItem("Il campo Formato  deve essere obbligatorio.", -1));
                }
            }

            var r = new RowValidations();

			// This flags a row that has a field code but no Excel column name. The message text
			// carries the placeholder {0} and is built together with the row position.
			r.Add(new RowValidation<RigaSchemaImportazioneRiclassificazioneBilancio>()
			{
				Predicate = a => !string.IsNullOrEmpty(a.CodiceCampo) && string.IsNullOrEmpty(a.DescrizioneXls),
				Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il nome della colonna Excel", -1, MessageType.Error, pos)
			});

			Righe.CheckValidationRules(r, messageList);
		}
    }

    /// <summary>
    /// Adds nothing to its base type and gives this schema's rows their own sealed type under the
    /// shared namespace.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public sealed class RigaSchemaImportazioneRiclassificazioneBilancio : RigaSchemaImportazione
    {
	}
}
