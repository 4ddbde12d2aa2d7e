/*
 * Holds the data of a multi-step wizard entity that the DataContract serializer can carry: an
 * anagrafica id and category, the current user, several temporary tables and paged data, plus a
 * delivery-date setting pair. Every settable property follows one pattern: compare with the stored
 * value, and only on a difference raise the changing notice, store the value, then raise the
 * changed notice. IdAnagrafica, Categoria and Utente are tagged DataParameter in the "Save" group.
 * GetEntityStates supplies the step names.
 */
using Pellarex.Entity;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Fido
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AggiornaScopertoFidoEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Setting the same id again raises neither notification, because the setter skips
        /// everything when the value is unchanged; the changing notice fires before the field is
        /// written and the changed notice after.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [DataParameter(Group = "Save", Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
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

        /// <summary>
        /// The != here is string value equality, so assigning an equal but separate string instance
        /// raises no notification, and null to null also counts as unchanged.
        /// </summary>
        private string mCategoria;
        [DataMember]
        [DataParameter(Group = "Save", Name = "Categoria")]
        public string Categoria
        {
            get
            {
                return this.mCategoria;
            }
            set
            {
                if (this.mCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        /// <summary>
        /// Read-only and read from UserContext.Current.User on every get, so it has no backing
        /// field and no DataMember and never raises change notifications; it appears only in the
        /// Save DataParameter group.
        /// </summary>
        [DataParameter(Group = "Save", Name = "Utente")]
        public string Utente
        {
            get
            {
                return UserContext.Current.User;
            }
        }

        /// <summary>
        /// The TempTable and AbstractPagedData properties use the type's != operator, which for
        /// classes without an overload compares references: replacing a table with another instance
        /// notifies even if its rows match, while editing rows in place notifies nothing here.
        /// </summary>
        private TempTable mScopertoFido;
        [DataMember]
        public TempTable ScopertoFido
        {
            get
            {
                return this.mScopertoFido;
            }
            set
            {
                if (this.mScopertoFido != value)
                {
                    this.RaiseNotifyPropertyChanging("ScopertoFido");
                    this.mScopertoFido = value;
                    this.RaiseNotifyPropertyChanged("ScopertoFido");
                }
            }
        }

        private AbstractPagedData mSelezioneClienti;
        [DataMember]
        public AbstractPagedData SelezioneClienti
        {
            get
            {
                return this.mSelezioneClienti;
            }
            set
            {
                if (this.mSelezioneClienti != value)
                {
                    this.RaiseNotifyPropertyChanging("SelezioneClienti");
                    this.mSelezioneClienti = value;
                    this.RaiseNotifyPropertyChanged("SelezioneClienti");
                }
            }
        }

        private TempTable mSimulazioneFido;
        [DataMember]
        public TempTable SimulazioneFido
        {
            get
            {
                return this.mSimulazioneFido;
            }
            set
            {
                if (this.mSimulazioneFido != value)
                {
                    this.RaiseNotifyPropertyChanging("SimulazioneFido");
                    this.mSimulazioneFido = value;
                    this.RaiseNotifyPropertyChanged("SimulazioneFido");
                }
            }
        }

        private TempTable mEsitoPositivo;
        [DataMember]
        public TempTable EsitoPositivo
        {
            get
            {
                return this.mEsitoPositivo;
            }
            set
            {
                if (this.mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Typed as TempTable1N instead of TempTable, and it carries no DataMember, so DataContract
        /// serialization of this entity leaves it out, unlike the other tables.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        public TempTable1N EsitoNegativo
        {
            get
            {
                return this.mEsitoNegativo;
            }
            set
            {
                if (this.mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// FidoDettaglioDocumentiEntity and FidoDettaglioDocumentiParamEntity declare this pair of
        /// members with the same names and types.
        /// </summary>
        private bool mConsideraDataPresuntaConsegnaFido;
        [DataMember]
        public bool ConsideraDataPresuntaConsegnaFido
        {
            get
            {
                return this.mConsideraDataPresuntaConsegnaFido;
            }
            set
            {
                if (this.mConsideraDataPresuntaConsegnaFido != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraDataPresuntaConsegnaFido");
                    this.mConsideraDataPresuntaConsegnaFido = value;
                    this.RaiseNotifyPropertyChanged("ConsideraDataPresuntaConsegnaFido");
                }
            }
        }

        private int mGiorniDataPresuntaConsegnaFido;
        [DataMember]
        public int GiorniDataPresuntaConsegnaFido
        {
            get
            {
                return this.mGiorniDataPresuntaConsegnaFido;
            }
            set
            {
                if (this.mGiorniDataPresuntaConsegnaFido != value)
                {
                    this.RaiseNotifyPropertyChanging("GiorniDataPresuntaConsegnaFido");
                    this.mGiorniDataPresuntaConsegnaFido = value;
                    this.RaiseNotifyPropertyChanged("GiorniDataPresuntaConsegnaFido");
                }
            }
        }


        /// <summary>
        /// Returns a new list on each call with the five step names in a fixed order, Filtri first
        /// and Esito last; reordering the array changes the order that is returned.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        /// <summary>
        /// Adds no checks of its own and only passes the message list on to the base validation, so
        /// this class validates none of its properties.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

    }
}
