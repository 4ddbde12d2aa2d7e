using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Wizard entity for the severance run. Filter values are exposed as data parameters in the
    /// "Filtri" group. The three tables carry the selection and result rows of later steps.
    /// </summary>
    [DataContract]
    public class GeneraFirrEntity : AbstractWizardEntity
    {
        #region Fields

        private int mIdAgente;

        private string mCategoriaAgente;

        private int mAnno;

        private DateTime mDataDocumento;

        /// <summary>
        /// Selection and negative result are TempTable1N, while the positive result is a plain
        /// TempTable.
        /// </summary>
        private TempTable1N mSelezioneDocumentiFirr;

        private TempTable mEsitoPositivo;

        private TempTable1N mEsitoNegativo;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneraFirrEntity" /> class.
        /// </summary>
        public GeneraFirrEntity ()
        {
        }

        /// <summary>
        /// Called when [is valid].
        /// </summary>
        /// <param name="messageList">The message list.</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Adds no rules of its own; the mandatory filters are marked by Required on IdAgente
            // and Anno.
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// Gets the entity states.
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetEntityStates()
        {
            // Step names in wizard order. "Filtri" is also the Group of the filter parameters
            // below, so renaming it means renaming both.
            return new List<string> { "Filtri", "Selezione", "Simulazione", "Esito" };
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the id agente.
        /// </summary>
        /// <value>
        /// The id agente.
        /// </value>
        [DataMember, Required, DataParameter(Group = "Filtri", Name = "IdAgente")]
        public int IdAgente
        {
            get { return this.mIdAgente; }
            set
            {
                if (this.mIdAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAgente");
                    this.mIdAgente = value;
                    this.RaiseNotifyPropertyChanged("IdAgente");
                }
            }
        }

        /// <summary>
        /// Gets or sets the categoria agente.
        /// </summary>
        /// <value>
        /// The categoria agente.
        /// </value>
        [DataMember, DataParameter(Group = "Filtri", Name = "CodCatAgente")]
        public string CategoriaAgente
        {
            get { return this.mCategoriaAgente; }
            set
            {
                // Optional filter, published as CodCatAgente rather than the property name. A
                // change from null to an empty string counts as a change and notifies.
                if (this.mCategoriaAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaAgente");
                    this.mCategoriaAgente = value;
                    this.RaiseNotifyPropertyChanged("CategoriaAgente");
                }
            }
        }

        /// <summary>
        /// Gets or sets the anno.
        /// </summary>
        /// <value>
        /// The anno.
        /// </value>
        [DataMember, Required, DataParameter(Group = "Filtri", Name = "Anno")]
        public int Anno
        {
            get { return this.mAnno; }
            set
            {
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Gets or sets the data documento.
        /// </summary>
        /// <value>
        /// The data documento.
        /// </value>
        [DataMember, DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth), DataParameter(Group = "Filtri", Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs just in Kind is
                // treated as unchanged and is not stored. The default comes from DynamicDate (last
                // day of the month).
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selezione documenti firr.
        /// </summary>
        /// <value>
        /// The selezione documenti firr.
        /// </value>
        [DataMember]
        public TempTable1N SelezioneDocumentiFirr
        {
            get { return this.mSelezioneDocumentiFirr; }
            set
            {
                // Only a different table instance gets past this check. Adding or editing rows
                // inside the current table raises nothing on the entity.
                if (this.mSelezioneDocumentiFirr != value)
                {
                    this.RaiseNotifyPropertyChanging("SelezioneDocumentiFirr");
                    this.mSelezioneDocumentiFirr = value;
                    this.RaiseNotifyPropertyChanged("SelezioneDocumentiFirr");
                }
            }
        }

        /// <summary>
        /// Gets or sets the esito positivo.
        /// </summary>
        /// <value>
        /// The esito positivo.
        /// </value>
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return this.mEsitoPositivo; }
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
        /// Gets or sets the esito negativo.
        /// </summary>
        /// <value>
        /// The esito negativo.
        /// </value>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return this.mEsitoNegativo; }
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
        #endregion
    }
}
