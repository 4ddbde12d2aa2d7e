/*
 * Holds the serial numbers (matricole) assigned to a document, along with its movement details and
 * its registration and document dates, and raises change notifications around every property
 * assignment. The constructor creates an empty row list so validation can enumerate it at once.
 * OnIsValid first runs the base checks and then adds at most one message that lists every serial
 * number appearing on more than one row.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AttribuzioneMatricoleEntity : AbstractModalEntity
    {
        /// <summary>
        /// Starts as an empty list from the constructor. The setter compares by reference, so
        /// changing items inside the list raises no property notification here.
        /// </summary>
        private ObservableList<RigaAttribuzioneMatricole> mRigheAttribuzioneMatricole;
        /// <summary>
        /// Not set by the constructor, so it stays null until it is assigned.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> mDettagliMovimentazione;
        private DateTime mDataRegistrazione;
        private DateTime mDataDocumento;

        public AttribuzioneMatricoleEntity(): base() 
        {
            RigheAttribuzioneMatricole = new ObservableList<RigaAttribuzioneMatricole>();
        }

        [DataMember]
        public ObservableList<RigaAttribuzioneMatricole> RigheAttribuzioneMatricole
        {
            get { return mRigheAttribuzioneMatricole; }
            set
            {
                // Comparing first means that assigning the same value (the same list reference, or
                // an equal DateTime) raises neither the changing nor the changed event; the other
                // setters below follow the same pattern.
                if (mRigheAttribuzioneMatricole != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheAttribuzioneMatricole");
                    mRigheAttribuzioneMatricole = value;
                    this.RaiseNotifyPropertyChanged("RigheAttribuzioneMatricole");
                }
            }
        }

        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione
        {
            get { return mDettagliMovimentazione; }
            set
            {
                if (mDettagliMovimentazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DettagliMovimentazione");
                    mDettagliMovimentazione = value;
                    this.RaiseNotifyPropertyChanged("DettagliMovimentazione");
                }
            }
        }

        [DataMember]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Each row is checked against the whole list, so the cost grows with the square of the row
        /// count. Matching uses exact string equality and is case-sensitive, so "a1" and "A1" are
        /// not duplicates.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            string messaggio = "Le seguenti matricole sono duplicate: ";
            List<string> filtro = new List<string>();
            string matricoleDuplicate = "";
            // Example: rows "A", "B", "A", " " give filtro = ["A"] and one message "Le seguenti
            // matricole sono duplicate: A" followed by a newline.
            foreach (var rigaMatricola in RigheAttribuzioneMatricole)
            {
                // Null, empty or whitespace-only serial numbers are never reported, even when
                // several rows share them.
                if (string.IsNullOrWhiteSpace(rigaMatricola.Matricola))
                    continue;

                // The check on filtro makes a value that appears three times show up only once in
                // the message.
                if (RigheAttribuzioneMatricole.Where(a => a.Matricola == rigaMatricola.Matricola).Count() > 1 && !filtro.Contains(rigaMatricola.Matricola))
                {
                    filtro.Add(rigaMatricola.Matricola);
                    matricoleDuplicate += rigaMatricola.Matricola + Environment.NewLine;
                }
            }
            // When there are no duplicates, no message is added.
            if (filtro.Count > 0)
                messageList.Add(new MessageItem(messaggio + matricoleDuplicate));
        }
    }
}
