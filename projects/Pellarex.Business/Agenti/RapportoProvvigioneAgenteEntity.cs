/*
 * Holds one agent commission report as a serializable card entity: scalar header fields, a
 * collection of lines in Righe, and two lists of integer ids recording commissions changed and
 * deleted. Every scalar setter follows the same pattern. It compares the new value to the backing
 * field and, only when they differ, raises a changing notification, stores the value, then raises
 * a changed notification. Listeners therefore see both states in order, and repeated assignments
 * stay silent. Each serialized scalar property carries a column name, which for NumeroRapporto
 * differs from the property name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RapportoProvvigioneAgenteEntity : AbstractCardEntity
    {

        /// <summary>
        /// Creates both id lists empty so callers can add to them without null checks; Righe is not
        /// created here and stays null until assigned. DataContractSerializer does not run
        /// constructors when deserializing, so after a round trip the lists hold only what was
        /// sent.
        /// </summary>
        public RapportoProvvigioneAgenteEntity() 
        {
            ElencoProvvigioniModificate = new List<int>();
            ElencoProvvigioniEliminate = new List<int>();
        }

        [DataMember]
        public List<int> ElencoProvvigioniModificate { get; set; }

        [DataMember]
        public List<int> ElencoProvvigioniEliminate { get; set; }

        #region Validazione

        /// <summary>
        /// Adds no messages to messageList, so this class contributes no checks of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #endregion

        #region Proprietà
        /// <summary>
        /// Unlike the scalar properties, Righe has no column attribute and its auto-setter raises
        /// no notifications, so replacing the whole collection is not announced.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaManutenzioneRapportoAgente> Righe { get; set; }
        #region IdRapporto

        private int mIdRapporto = default(int);

        [DataMemberAttribute()]
        [EstroAF.ColumnAttribute(Name = "IdRapporto")]
        public int IdRapporto
        {
            get { return this.mIdRapporto; }
            set
            {
                // Skipping equal values means assigning the current id again raises neither
                // notification.
                if (this.mIdRapporto != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRapporto");
                    this.mIdRapporto = value;
                    this.RaiseNotifyPropertyChanged("IdRapporto");
                }
            }
        }
        #endregion IdRapporto

        #region NumeroRapporto

        private int mNumeroRapporto = default(int);

        /// <summary>
        /// The column is named NrRapporto while notifications use the property name NumeroRapporto,
        /// so renaming one does not rename the other.
        /// </summary>
        [DataMemberAttribute()]
        [EstroAF.ColumnAttribute(Name = "NrRapporto")]
        public int NumeroRapporto
        {
            get { return this.mNumeroRapporto; }
            set
            {
                if (this.mNumeroRapporto != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRapporto");
                    this.mNumeroRapporto = value;
                    this.RaiseNotifyPropertyChanged("NumeroRapporto");
                }
            }
        }
        #endregion NumeroRapporto

        #region DataRapporto

        private DateTime mDataRapporto = default(DateTime);

        [DataMemberAttribute()]
        [EstroAF.ColumnAttribute(Name = "DataRapporto")]
        public DateTime DataRapporto
        {
            get { return this.mDataRapporto; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so assigning a value
                // with the same ticks but a different Kind counts as unchanged: the old Kind is
                // kept and no notification is raised.
                if (this.mDataRapporto != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRapporto");
                    this.mDataRapporto = value;
                    this.RaiseNotifyPropertyChanged("DataRapporto");
                }
            }
        }
        #endregion DataRapporto

        #region DataRiferimento

        private DateTime mDataRiferimento = default(DateTime);

        [DataMemberAttribute()]
        [EstroAF.ColumnAttribute(Name = "DataRiferimento")]
        public DateTime DataRiferimento
        {
            get { return this.mDataRiferimento; }
            set
            {
                if (this.mDataRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRiferimento");
                    this.mDataRiferimento = value;
                    this.RaiseNotifyPropertyChanged("DataRiferimento");
                }
            }
        }
        #endregion DataRiferimento

        #region IdAnagrafica

        private int mIdAnagrafica = default(int);

        [DataMemberAttribute()]
        [EstroAF.ColumnAttribute(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        #endregion IdAnagrafica

        #region Definitivo

        private bool mDefinitivo = default(bool);

        [DataMemberAttribute()]
        [EstroAF.ColumnAttribute(Name = "Definitivo")]
        public bool Definitivo
        {
            get { return this.mDefinitivo; }
            set
            {
                if (this.mDefinitivo != value)
                {
                    // The changing notification fires while the old value is still stored, and the
                    // changed notification fires after the new one is stored.
                    this.RaiseNotifyPropertyChanging("Definitivo");
                    this.mDefinitivo = value;
                    this.RaiseNotifyPropertyChanged("Definitivo");
                }
            }
        }
        #endregion Definitivo

        #region DataCompetenzaDal

        /// <summary>
        /// Nothing here checks that DataCompetenzaDal is not later than DataCompetenzaAl; both
        /// start at DateTime.MinValue until set.
        /// </summary>
        private DateTime mDataCompetenzaDal = default(DateTime);

        [DataMemberAttribute()]
        [EstroAF.ColumnAttribute(Name = "DataCompetenzaDal")]
        public DateTime DataCompetenzaDal
        {
            get { return this.mDataCompetenzaDal; }
            set
            {
                if (this.mDataCompetenzaDal != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaDal");
                    this.mDataCompetenzaDal = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaDal");
                }
            }
        }
        #endregion DataCompetenzaDal

        #region DataCompetenzaAl

        private DateTime mDataCompetenzaAl = default(DateTime);

        [DataMemberAttribute()]
        [EstroAF.ColumnAttribute(Name = "DataCompetenzaAl")]
        public DateTime DataCompetenzaAl
        {
            get { return this.mDataCompetenzaAl; }
            set
            {
                if (this.mDataCompetenzaAl != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaAl");
                    this.mDataCompetenzaAl = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaAl");
                }
            }
        }
        #endregion DataCompetenzaAl
        #endregion Proprietà

    }
}
