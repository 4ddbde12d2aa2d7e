using Pellarex.Enum;
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    #region public class 'DatiAmmortamentoCespitiManager'
    /// <summary>
    /// Classe di tipo Manager per l'entity DatiAmmortamentoCespitiManager.
    /// </summary>
    public class DatiAmmortamentoCespitiManager : UIManagerBase
    {
        #region Campi ed elementi di servizio

        /// <summary>
        /// Istanza del Command del server per l'interazione
        /// </summary>
        protected ModalCommand mServerCommand;

        #endregion

        #region Alias

        /// <summary>
        /// Alias per Entity
        /// </summary>
        public new DatiAmmortamentoCespitiEntity Entity
        {
            get { return (DatiAmmortamentoCespitiEntity)this.mEntity; }
        }

        #endregion

        #region Costruttore

        /// <summary>
        /// Costruttore
        /// </summary>
        public DatiAmmortamentoCespitiManager()
            : base()
        {

        }

        #endregion

        #region Control Descriptor

        /// <summary>
        /// A Vita Utile
        /// </summary>
        public ControlDescriptor AVitaUtile
        {
            get;
            protected set;
        }

        /// <summary>
        /// Civilistico 
        /// </summary>
        public ControlDescriptor Civilistico
        {
            get;
            protected set;
        }

        /// <summary>
        /// Ammortamento Fiscale
        /// </summary>
        public ControlDescriptor AmmortamentoFiscale
        {
            get;
            protected set;
        }

        /// <summary>
        /// Ammortamento Finanziario
        /// </summary>
        public ControlDescriptor AmmortamentoFinanziario
        {
            get;
            protected set;
        }

        #endregion

        #region Eventi

        /// <summary>
        /// Inizializzazione
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ModalCommand>();          
        }

        /// <summary>
        /// Field locks are decided once on load from the entity flags; nothing here recomputes them
        /// when a value changes.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // se il cespite non gestisce l'ammortamento fiscale diverso da civilistico (flag valorizzato da IdCespite)
            // oppure se non viene indicato a vita utile, non può essere variato

            this.AVitaUtile.IsReadOnly = !this.Entity.AbilitaAmmtoCivilistico || !this.Entity.AVitaUtile;

            // Civil data can change only when civil depreciation is enabled and no definitive
            // depreciation exists yet.
            this.Civilistico.IsReadOnly = !this.Entity.AbilitaAmmtoCivilistico || this.Entity.EsisteAmmortamentoDefinitivo;

            // Fiscal data is locked after definitive depreciation or when the asset uses financial
            // depreciation.
            this.AmmortamentoFiscale.IsReadOnly = this.Entity.EsisteAmmortamentoDefinitivo
                || this.Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario;

            // Financial data is editable unless the type is fiscal only.
            this.AmmortamentoFinanziario.IsReadOnly = this.Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale;
        }

        #endregion

        #region Action
        /// <summary>
        /// Evento OnAction
        /// </summary>
        /// <param name="action">Action</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // The edited entity itself is returned as the result, so the caller reads the values
            // the user confirmed.
            if (action == "Ok")
            {
                this.Entity.Result = this.Entity;
            }
        }


        #endregion
    }
    #endregion Gestione DatiAmmortamentoCespitiManager
}
