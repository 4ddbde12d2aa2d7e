/*
 * Carries the parameters and results of a serial number traceability view. These are the serial id
 * to look up, its external id, two paged result sets of warehouse and operational document
 * headers, and the serial's master data. SetDatiAnagraficiMatricola copies item, supplier, year
 * and expiry from an AnagraficaMatricola or resets them, and OnIsValid reports an error when no
 * serial id is set. Most properties notify before and after a real change; the two discount counts
 * are auto-properties and raise nothing.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class TracciabilitaMatricoleEntity : AbstractDataViewEntity
    {
        private int mIdMatricola;
        private int mIdMatricolaEsterna;
        private AbstractPagedData mTesteDocumentiTracciabilitaMatricoleMagazzino;
        private AbstractPagedData mTesteDocumentiTracciabilitaMatricoleOperativi;
        private string mArticolo;
        private int mIdFornitore;
        private DateTime mDataScadenza;
        private int mAnno;

        /// <summary>
        /// Marked Required and placed in the Refresh parameter group; OnIsValid below also rejects
        /// 0, which is the default of an unset int.
        /// </summary>
        [DataMember]
        [Required]
        [DataParameter(Group = "Refresh")]
        public int IdMatricola
        {
            get
            {
                return this.mIdMatricola;
            }
            set
            {
                if (this.mIdMatricola != value)
                {
                    base.RaiseNotifyPropertyChanging("IdMatricola");
                    this.mIdMatricola = value;
                    base.RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }

        [DataMember]
        public int IdMatricolaEsterna
        {
            get
            {
                return this.mIdMatricolaEsterna;
            }
            set
            {
                if (this.mIdMatricolaEsterna != value)
                {
                    base.RaiseNotifyPropertyChanging("IdMatricolaEsterna");
                    this.mIdMatricolaEsterna = value;
                    base.RaiseNotifyPropertyChanged("IdMatricolaEsterna");
                }
            }
        }

        /// <summary>
        /// The paged data is replaced, not merged: assigning the same instance again raises
        /// nothing, while a different instance raises both events.
        /// </summary>
        [DataMember]
        public AbstractPagedData TesteDocumentiTracciabilitaMatricoleMagazzino
        {
            get
            {
                return mTesteDocumentiTracciabilitaMatricoleMagazzino;
            }
            set
            {
                if (mTesteDocumentiTracciabilitaMatricoleMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("TesteDocumentiTracciabilitaMatricoleMagazzino");
                    mTesteDocumentiTracciabilitaMatricoleMagazzino = value;
                    RaiseNotifyPropertyChanged("TesteDocumentiTracciabilitaMatricoleMagazzino");
                }
            }
        }

        [DataMember]
        public AbstractPagedData TesteDocumentiTracciabilitaMatricoleOperativi
        {
            get
            {
                return mTesteDocumentiTracciabilitaMatricoleOperativi;
            }
            set
            {
                if (mTesteDocumentiTracciabilitaMatricoleOperativi != value)
                {
                    RaiseNotifyPropertyChanging("TesteDocumentiTracciabilitaMatricoleOperativi");
                    mTesteDocumentiTracciabilitaMatricoleOperativi = value;
                    RaiseNotifyPropertyChanged("TesteDocumentiTracciabilitaMatricoleOperativi");
                }
            }
        }

        [DataMember]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember]
        public int IdFornitore
        {
            get
            {
                return mIdFornitore;
            }
            set
            {
                if (mIdFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdFornitore");
                    mIdFornitore = value;
                    RaiseNotifyPropertyChanged("IdFornitore");
                }
            }
        }

        [DataMember]
        public DateTime DataScadenza
        {
            get
            {
                return mDataScadenza;
            }
            set
            {
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        [DataMember]
        public int Anno
        {
            get
            {
                return mAnno;
            }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Auto-properties: unlike the members above, changes here raise no change notifications.
        /// </summary>
        [DataMember]
        public short NumeroScontiVendite { get; set; }

        [DataMember]
        public short NumeroScontiAcquisti { get; set; }

        /// <summary>
        /// The argument must not be null, because its IsValid member is read first. On a valid
        /// record the four values are copied, otherwise they are reset, so all four are replaced
        /// either way and nothing from a previous serial remains.
        /// </summary>
        public void SetDatiAnagraficiMatricola(AnagraficaMatricola anagraficaMatricola)
        {
            if (anagraficaMatricola.IsValid)
            {
                Articolo = anagraficaMatricola.Articolo;
                IdFornitore = anagraficaMatricola.IdAnagrafica;
                Anno = anagraficaMatricola.Anno;
                DataScadenza = anagraficaMatricola.DataScadenza;
            }
            else
            {
                // The reset values go through the setters, so fields that are already empty, 0 or
                // the null date raise no events.
                Articolo = String.Empty;
                IdFornitore = 0;
                Anno = 0;
                // The reset date is DBHelper.NullDateValue rather than default(DateTime), so a
                // check for a missing expiry must compare against it.
                DataScadenza = DBHelper.NullDateValue;
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so their messages come before the one added here.
            base.OnIsValid(messageList);

            // Zero is the default of an unset int, so a new entity fails validation until
            // IdMatricola is assigned.
            if (IdMatricola == 0)
            {
                // The message is keyed to IdMatricola so it can be tied to that property, and it
                // is an Error, not a warning.
                messageList.Add(new MessageItem("Impostare la matricola.", -1, "IdMatricola", MessageType.Error));
            }
        }
    }
}
