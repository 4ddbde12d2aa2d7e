/*
 * Edits the billing plan rows attached to one quote row and checks them against that row.
 * OnIsValid requires three things: the row amounts must add up to RicavoRiga, the percentages must
 * add up to exactly 100, and every row needs a description. ImpostaDefaultRigaDettaglio fills a
 * new row's unset fields from this entity's identifiers and delivery date and from the rows
 * already in the list. DettaglioPianoFatturazione must therefore be assigned before either method
 * is called.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Gestione del Dettaglio del Piano Fatturazione 
    /// Corrrisponde alla form FormDettaglioPiano dell'app WindowsForms
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioPianoFatturazioneEntity : AbstractModalEntity
    {
        private ObservableList<RigaPreventivoPianoFatturazione> mDettaglioPianoFatturazione;

        [DataMember]
        public ObservableList<RigaPreventivoPianoFatturazione> DettaglioPianoFatturazione
        {
            get
            {
                return mDettaglioPianoFatturazione;
            }

            set
            {
                // The changing/changed pair fires only when a different list instance is assigned;
                // assigning the same instance does nothing.
                if (mDettaglioPianoFatturazione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioPianoFatturazione");
                    mDettaglioPianoFatturazione = value;
                    RaiseNotifyPropertyChanged("DettaglioPianoFatturazione");
                }
            }
        }

        [DataMember]
        public decimal RicavoRiga { get; set; }

        /// <summary>
        /// Id del Preventivo
        /// </summary>
        [DataMember]
        public int IdPreventivo { get; set; }

        /// <summary>
        /// ID della Riga del Preventivo selezionata. è il campo IDPrevRig
        /// </summary>
        [DataMember]
        public int IdRiga {  get; set; }

        [DataMember]
        public string Descrizione { get; set; }

        [DataMember]
        public DateTime DataPrevistaConsegna { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        protected override void OnIsValid(MessageList messageList)
        {
            // The comparison is exact decimal equality. For example, RicavoRiga 1000 with rows of
            // 333.33, 333.33 and 333.33 totals 999.99 and is reported.
            if (RicavoRiga != DettaglioPianoFatturazione.Sum(a => a.Importo))
            {
                messageList.Add(new MessageItem("L'importo totale non corrisponde al ricavo della riga di Capitolo di Spesa collegata", -1, MessageType.Error));
            }

            // For example, 40 and 60 pass, while 40 and 50 add a message. Messages accumulate, so
            // one call can report both totals and several rows.
            if (DettaglioPianoFatturazione.Sum(a => a.Percentuale) != 100)
            {
                messageList.Add(new MessageItem("La somma delle percentuali non corrisponde al 100% del Capitolo di Spesa collegato", -1, MessageType.Error));
            }

            foreach (var r in DettaglioPianoFatturazione)
            {
                if (String.IsNullOrWhiteSpace(r.Descrizione))
                {
                    // The row is identified by NrRigaPianoFatturazione, passed as the message
                    // argument, not by its position in the list.
                    messageList.Add(new MessageItem("Impostare la descrizione alla riga {0}", -1, MessageType.Error, r.NrRigaPianoFatturazione.ToString()));
                }
            }
        }

        /// <summary>
        /// Imposto i dati di default per la riga del Dettaglio Piano di Fatturazione 
        /// </summary>
        public void ImpostaDefaultRigaDettaglio(RigaPreventivoPianoFatturazione riga)
        {
            // Zero, or a null date below, means the field is not set. Each field is filled only in
            // that case, so values already on the row are kept.
            if (riga.IdPreventivo == 0)
            {
                riga.IdPreventivo = this.IdPreventivo;
            }

            if (riga.IdRiga == 0)
            {
                riga.IdRiga = this.IdRiga;
            }

            if (riga.IdRigaPianoFatturazione == 0)
            {
                // The next value is the current maximum plus one; for example, existing ids 3 and
                // 7 give 8. Max throws on an empty sequence, so the list must already hold at
                // least one row. NrRigaPianoFatturazione below is derived the same way.
                riga.IdRigaPianoFatturazione = this.DettaglioPianoFatturazione.Max(a => a.IdRigaPianoFatturazione) + 1;
            }

            if (riga.NrRigaPianoFatturazione == 0)
            {
                riga.NrRigaPianoFatturazione = this.DettaglioPianoFatturazione.Max(a => a.NrRigaPianoFatturazione) + 1;
            }

            if (DBHelper.IsNullDate(riga.DataPrevistaFatturazione))
            {
                riga.DataPrevistaFatturazione = this.DataPrevistaConsegna;
            }
        }
    }
}
