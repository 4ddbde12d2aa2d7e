/*
 * Holds the state of a three-step wizard that refreshes credit-score data for registry records. It
 * carries filter values, a table of selected rows, and two result tables for positive and negative
 * outcomes. The filter properties carry DataParameter attributes in group "Filtri", the same
 * string as the first state returned by GetEntityStates; the row and result tables carry none.
 * Every notifying property uses one setter pattern: it raises the changing and changed events
 * around the assignment, and only when the new value differs. The Anticipay-related properties are
 * plain auto-properties and raise no notifications.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Serialized through the data contract, where only DataMember members take part; every public
    /// property here is marked, so all of them travel.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AggiornaCreditScoreEntity : AbstractWizardEntity
    {
        private TipoAnagrafica mTipoAnagrafica;
        private DateTime mDataUltimoAggiornamento;
        private string mCategoriaClienti;
        private string mCategoriaFornitori;
        /// <summary>
        /// Null until assigned, because the constructor initializes nothing.
        /// </summary>
        private TempTable mRigheAnagrafiche;
        private TempTable mEsitoPositivo;
        /// <summary>
        /// Typed TempTable1N, unlike the two TempTable fields above it.
        /// </summary>
        private TempTable1N mEsitoNegativo;

        /// <summary>
        /// Leaves every field at its default: the enum at its zero value, DataUltimoAggiornamento
        /// at DateTime.MinValue, and strings and tables at null.
        /// </summary>
        public AggiornaCreditScoreEntity()
        {
        }

        /// <summary>
        /// The list order gives the sequence of states. "Filtri" is the same string used as Group
        /// on the filter properties, so renaming one without the other breaks the match.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string> { "Filtri", "Selezione", "Esito" };
        }

        /// <summary>
        /// These five are auto-properties: setting them raises no change notifications, unlike the
        /// properties further down.
        /// </summary>
        [DataMember]
        public Common.ParametriAnticipay ParametriAnticipay { get; set; }
        [DataMember]
        public Common.UtenteAutorizzatoAnticipay UtenteAnticipay { get; set; }
        [DataMember]
        public string PartitaIva { get; set; }
        [DataMember]
        public string CodiceFiscale { get; set; }
        [DataMember]
        public string TokenDH { get; set; }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                // Skips both events when the value is unchanged, so reassigning the current type
                // notifies no one.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoAnagrafica));
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(TipoAnagrafica));
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataUltimoAggiornamento
        {
            get { return mDataUltimoAggiornamento; }
            set
            {
                // DateTime inequality compares ticks only, so setting the same instant with a
                // different Kind raises nothing.
                if (mDataUltimoAggiornamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataUltimoAggiornamento));
                    mDataUltimoAggiornamento = value;
                    RaiseNotifyPropertyChanged(nameof(DataUltimoAggiornamento));
                }
            }
        }

        /// <summary>
        /// The parameter Name is an abbreviated form that differs from the property name;
        /// CategoriaFornitori follows the same pattern with "CategoriaFor".
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CategoriaCli")]
        public string CategoriaClienti
        {
            get { return mCategoriaClienti; }
            set
            {
                // String inequality is ordinal and by value, so a change in letter case alone
                // counts as a change and raises both events.
                if (mCategoriaClienti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaClienti));
                    mCategoriaClienti = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaClienti));
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CategoriaFor")]
        public string CategoriaFornitori
        {
            get { return mCategoriaFornitori; }
            set
            {
                if (mCategoriaFornitori != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaFornitori));
                    mCategoriaFornitori = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaFornitori));
                }
            }
        }

        /// <summary>
        /// Has no DataParameter, so this table is not part of the Filtri group.
        /// </summary>
        [DataMember]
        public TempTable RigheAnagrafiche
        {
            get { return mRigheAnagrafiche; }
            set
            {
                // Uses != on TempTable; unless that type overloads the operator, this is a
                // reference comparison, so assigning a different table instance with the same rows
                // still notifies.
                if (mRigheAnagrafiche != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheAnagrafiche));
                    mRigheAnagrafiche = value;
                    RaiseNotifyPropertyChanged(nameof(RigheAnagrafiche));
                }
            }
        }

        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EsitoPositivo));
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged(nameof(EsitoPositivo));
                }
            }
        }

        /// <summary>
        /// Marked as DataMember, so its rows survive serialization, like EsitoPositivo.
        /// </summary>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                // Listeners get the changing event while the old table is still in place, and the
                // changed event after the swap.
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EsitoNegativo));
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged(nameof(EsitoNegativo));
                }
            }
        }
    }
}
