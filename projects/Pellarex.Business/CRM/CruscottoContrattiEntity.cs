/*
 * Holds the inputs and results of a contracts dashboard. The inputs are a
 * DataScadenzaDa/DataScadenzaA pair, an IdAnagrafica and a TipologiaContratto string; the results
 * are two paged detail collections. Every property except the auto-implemented NumeroSconti sends
 * its setter through the same guard: the changing and changed hooks fire only when the new value
 * differs. OnIsValid adds to the base validation a check that the first date does not come after
 * the second. No DataMember here sets a Name, so each property is serialized under its own name,
 * and renaming one changes the data contract.
 */
#region << Using >>

using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// Classe che contiene i dati del cruscotto contratti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoContrattiEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// Before anything is assigned, these fields hold their defaults: DateTime.MinValue, 0 and
        /// null. A DataContractSerializer does not run the constructor when it rebuilds an
        /// instance, so a received object keeps these defaults for any member absent from the
        /// message.
        /// </summary>
        private DateTime mDataScadenzaDa;
        private DateTime mDataScadenzaA;
        private int mIdAnagrafica;
        private string mTipologiaContratto;
        private AbstractPagedData1N mDettaglioContrattiFatturazione;
        private AbstractPagedData mDettaglioContrattiInScadenza;

        /// <summary>
        /// Empty on purpose as far as this class goes. Setup placed here would not run for
        /// deserialized instances, because the data contract serializer skips constructors.
        /// </summary>
        public CruscottoContrattiEntity() { }

        #region << Properties >>

        /// <summary>
        /// Ottiene o imposta la proprietà "DataScadenzaDa".
        /// </summary>
        [DataMember]
        public DateTime DataScadenzaDa
        {
            get
            {
                return this.mDataScadenzaDa;
            }
            set
            {
                // DateTime != compares ticks only. Assigning the same instant with a different
                // Kind therefore counts as no change: nothing is raised and the stored Kind stays
                // the old one.
                if (this.mDataScadenzaDa != value)
                {
                    // The changing call runs while the field still holds the old value, and the
                    // changed call runs after it holds the new one. Swapping these calls around
                    // the write would show listeners the wrong value at each hook.
                    RaiseNotifyPropertyChanging("DataScadenzaDa");
                    this.mDataScadenzaDa = value;
                    RaiseNotifyPropertyChanged("DataScadenzaDa");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "DataScadenzaA".
        /// </summary>
        [DataMember]
        public DateTime DataScadenzaA
        {
            get
            {
                return this.mDataScadenzaA;
            }
            set
            {
                if (this.mDataScadenzaA != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenzaA");
                    this.mDataScadenzaA = value;
                    RaiseNotifyPropertyChanged("DataScadenzaA");
                }
            }
        }


        /// <summary>
        /// Ottiene o imposta la proprietà "IdAnagrafica".
        /// </summary>
        [DataMember]
        [DataParameter(Group="Refresh")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                // IdAnagrafica and TipologiaContratto are the only members of this class marked
                // with DataParameter in the Refresh group.
                if (this.mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "TipologiaContratto".
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public string TipologiaContratto
        {
            get
            {
                return this.mTipologiaContratto;
            }
            set
            {
                // String != compares contents ordinally. An equal string in a new instance raises
                // nothing, while null and the empty string count as different values and do
                // notify.
                if (this.mTipologiaContratto != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaContratto");
                    this.mTipologiaContratto = value;
                    RaiseNotifyPropertyChanged("TipologiaContratto");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "DettaglioContrattiFatturazione".
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioContrattiFatturazione
        {
            get
            {
                return this.mDettaglioContrattiFatturazione;
            }
            set
            {
                // The detail collections are compared with their type's != operator, so assigning
                // another instance that the operator treats as equal raises no notification and
                // keeps the old object.
                if (this.mDettaglioContrattiFatturazione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioContrattiFatturazione");
                    this.mDettaglioContrattiFatturazione = value;
                    RaiseNotifyPropertyChanged("DettaglioContrattiFatturazione");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "DettaglioContrattiInScadenza".
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioContrattiInScadenza
        {
            get
            {
                return this.mDettaglioContrattiInScadenza;
            }
            set
            {
                if (this.mDettaglioContrattiInScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioContrattiInScadenza");
                    this.mDettaglioContrattiInScadenza = value;
                    RaiseNotifyPropertyChanged("DettaglioContrattiInScadenza");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il numero degli sconti
        /// </summary>
        [DataMember]
        public short NumeroSconti { get; set; }

        /// <summary>
        /// Reports problems by adding to messageList instead of returning a value. The base check
        /// runs first, so its messages come before this class's own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            
            // Controllo della data di scadenza
            if (!DBHelper.IsNullDate(DataScadenzaDa) && !DBHelper.IsNullDate(DataScadenzaA))
            {
                // The comparison is strict, so equal dates pass. A DataScadenzaDa one day after
                // DataScadenzaA adds one Error message, with code -1, tied to the DataScadenzaDa
                // field. If either date counts as a null date for DBHelper.IsNullDate, the outer
                // test skips the check, so a range with only one end set is never flagged here.
                if (DataScadenzaDa > DataScadenzaA)
                    messageList.Add(new MessageItem("La date di scadenza non sono congruenti", -1, "DataScadenzaDa", MessageType.Error));
            }
        }
        #endregion
    }
}
