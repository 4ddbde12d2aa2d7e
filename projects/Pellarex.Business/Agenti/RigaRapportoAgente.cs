/*
 * Defines one row of a temporary table listing generated agent reports: report id, number and
 * date, the agent registry id and name, and four commission totals. Each property is marked for
 * serialization and mapped to a column. Every setter stores its value and raises the
 * changing/changed notification pair only when the value really changes. The class itself carries
 * no DataContract attribute, unlike the other row types in this namespace.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    public class RigaRapportoAgente : AbstractTempTableItem
    {
        #region Campi

        /// <summary>
        /// The fields default to 0, DateTime.MinValue, null and 0m until the table fills them.
        /// </summary>
        private int mIdRapporto;
        private int mNumeroRapporto;
        private DateTime mDataRapporto;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private decimal mTotaleProvvigione;
        private decimal mTotaleProvvigioneFatturata;
        private decimal mTotaleProvvigioneGiaRiconosciuta;
        private decimal mTotaleProvvigioneGiaContestata;

        #endregion

        #region Proprietà
        
        [DataMember]
        [Column(Name = "IdRapporto")]
        public int IdRapporto
        {
            get { return mIdRapporto; }
            set
            {
                // Integer comparison: re-assigning the same id raises no events.
                if (mIdRapporto != value)
                {
                    RaiseNotifyPropertyChanging("IdRapporto");
                    mIdRapporto = value;
                    RaiseNotifyPropertyChanged("IdRapporto");
                }
            }
        }
        
        /// <summary>
        /// The column is named "NrRapporto" while the property is NumeroRapporto. Code that refers
        /// to the column uses the shorter name, so the two names must be kept in step separately.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRapporto")]
        public int NumeroRapporto
        {
            get { return mNumeroRapporto; }
            set
            {
                if (mNumeroRapporto != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRapporto");
                    mNumeroRapporto = value;
                    RaiseNotifyPropertyChanged("NumeroRapporto");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "DataRapporto")]
        public DateTime DataRapporto
        {
            get { return mDataRapporto; }
            set
            {
                // DateTime equality is tick-based, so a date with the same ticks but a different
                // Kind is treated as unchanged.
                if (mDataRapporto != value)
                {
                    RaiseNotifyPropertyChanging("DataRapporto");
                    mDataRapporto = value;
                    RaiseNotifyPropertyChanged("DataRapporto");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        
        /// <summary>
        /// StringLen(80) declares an 80-character length for the name, while the setter itself
        /// stores any length it is given.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        
        /// <summary>
        /// Four separate commission totals: overall, invoiced, already recognised and already
        /// contested. This class neither derives one from another nor checks that they add up.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleProvvigione")]
        public decimal TotaleProvvigione
        {
            get { return mTotaleProvvigione; }
            set
            {
                // Decimal comparison ignores trailing zeros: with 5.0m stored, assigning 5.00m is
                // equal, so the field keeps 5.0m and no notification fires.
                if (mTotaleProvvigione != value)
                {
                    RaiseNotifyPropertyChanging("TotaleProvvigione");
                    mTotaleProvvigione = value;
                    RaiseNotifyPropertyChanged("TotaleProvvigione");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "TotaleProvvigioneFatturata")]
        public decimal TotaleProvvigioneFatturata
        {
            get { return mTotaleProvvigioneFatturata; }
            set
            {
                // Same value check as the other totals, so each total notifies independently when
                // it changes.
                if (mTotaleProvvigioneFatturata != value)
                {
                    RaiseNotifyPropertyChanging("TotaleProvvigioneFatturata");
                    mTotaleProvvigioneFatturata = value;
                    RaiseNotifyPropertyChanged("TotaleProvvigioneFatturata");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "TotaleProvvigioneGiaRiconosciuta")]
        public decimal TotaleProvvigioneGiaRiconosciuta
        {
            get { return mTotaleProvvigioneGiaRiconosciuta; }
            set
            {
                if (mTotaleProvvigioneGiaRiconosciuta != value)
                {
                    RaiseNotifyPropertyChanging("TotaleProvvigioneGiaRiconosciuta");
                    mTotaleProvvigioneGiaRiconosciuta = value;
                    RaiseNotifyPropertyChanged("TotaleProvvigioneGiaRiconosciuta");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "TotaleProvvigioneGiaContestata")]
        public decimal TotaleProvvigioneGiaContestata
        {
            get { return mTotaleProvvigioneGiaContestata; }
            set
            {
                // Assigning 0m to a total that is still at its default 0 raises no event. The
                // first notification for this total therefore comes only from a non-zero value.
                if (mTotaleProvvigioneGiaContestata != value)
                {
                    RaiseNotifyPropertyChanging("TotaleProvvigioneGiaContestata");
                    mTotaleProvvigioneGiaContestata = value;
                    RaiseNotifyPropertyChanged("TotaleProvvigioneGiaContestata");
                }
            }
        }
        
        #endregion
    }
}
