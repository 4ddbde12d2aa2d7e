/*
 * Base for wizard entities whose CurrentState must be one of a fixed list of state names that each
 * derived class supplies through GetEntityStates. The list is requested on first use of
 * EntityStates, checked to be non-empty and cached in a serialized field. A deserialized entity
 * therefore reuses the stored list instead of asking again. Setting CurrentState to a name not in
 * that list throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = CommonNamespace.EntityNS)]
    public abstract class AbstractWizardEntity : AbstractParamEntity
    {
        private bool mIsLastState;
        [DataMember]
        private string mCurrentState;
        [DataMember]
        private List<string> mEntityStates;

        /// <summary>
        /// Restituisce un elenco che definisce gli stati utilizzabili dal wizard
        /// </summary>
        protected abstract List<string> GetEntityStates();

        public bool IsLastState
        {
            get
            {
                return mIsLastState;
            }
            // Only code in this assembly can set IsLastState. It is not a DataMember, so after
            // deserialization it holds the field default, false.
            internal set
            {
                if (mIsLastState != value)
                {
                    RaiseNotifyPropertyChanging("IsLastState");
                    mIsLastState = value;
                    RaiseNotifyPropertyChanged("IsLastState");
                }
            }
        }

        public string CurrentState
        {
            get
            {
                return mCurrentState;
            }
            set
            {
                if (mCurrentState != value)
                {
                    // Validation happens only through this setter; deserialization writes
                    // mCurrentState directly and skips it. A null value throws unless the list
                    // holds null.
                    if (!EntityStates.Contains(value))
                    {
                        throw new Exception(new TextItem("{0} non è uno stato consentito", -1, value).Text);
                    }
                    RaiseNotifyPropertyChanging("CurrentState");
                    mCurrentState = value;
                    RaiseNotifyPropertyChanged("CurrentState");
                }
            }
        }

        [NoTemplate]
        public List<string> EntityStates
        {
            get
            {
                // Each read returns the same cached list instance, so changes a caller makes to it
                // change the allowed states.
                return ReadEntityStates();
            }
        }

        private List<string> ReadEntityStates()
        {
            if (mEntityStates == null)
            {
                List<string> states = GetEntityStates();
                // A null or empty list from GetEntityStates throws here and nothing is cached, so
                // the next read calls GetEntityStates again.
                if (states == null || (states != null && states.Count == 0))
                {
                    throw new Exception(new TextItem("Elenco degli stati non valido. Definire un elenco di stati valido", -1).Text);
                }

                mEntityStates = states;
            }
            return mEntityStates;
        }

        /// <summary>
        /// Proprietà che indica se i dati del file sono stati modificati nella pagina
        /// </summary>
        [DataMember]
        public bool StepDataChanged { get; set; }
    }
}
