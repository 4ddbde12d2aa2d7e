namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.EstroAF;

    #endregion

    /// <summary>
    /// Manager UI per l'entità <see cref="MatriceScontiClientiEntity"/>.
    /// </summary>
    public class MatriceScontiClientiManager : UIManagerBase
    {
        /// <summary>
        /// Comando del manager.
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiClientiEntity.Sconti"/>.
        /// </summary>
        public NumericControlDescriptor Sconti { get; protected set; }

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiClientiEntity.ScontoAValore"/>.
        /// </summary>
        public NumericControlDescriptor ScontoAValore { get; protected set; }

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiClientiEntity.Descrizioni"/>.
        /// </summary>
        public ControlDescriptor Descrizioni { get; protected set; }

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiClientiEntity.CategoriaSconto"/>
        /// </summary>
        public CodeControlDescriptor CodCatSconto { get; protected set; }

        /// <summary>
        /// Control descriptor asscoiato al campo <see cref="MatriceScontiClientiEntity.CategoriaCliente"/>.
        /// </summary>
        public CodeControlDescriptor CodCatCliente { get; protected set; }

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiClientiEntity.IdAnagrafica"/>
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiClientiEntity.IdArticolo"/>
        /// </summary>
        public CodeControlDescriptor Articolo { get; protected set; }

        /// <summary>
        /// Metodo invocato alla creazione del manager lato UI. Effettua un'inizializzazione manuale del manager stesso.
        /// </summary>
        public MatriceScontiClientiManager() { }

        #region properties

        /// <summary>
        /// Entità di business <see cref="MatriceScontiClientiEntity"/> gestita da questo manager.
        /// </summary>
		public MatriceScontiClientiEntity Entity
        {
            get
            {
                return (MatriceScontiClientiEntity)this.mEntity;
            }
        }

        #endregion

        /// <summary>
        /// Metodo richiamato all'inizializzazione del manager lato UI. Effettua l'assegnazione dei valori alle variabili mantenute dal manager, e riguardanti i singoli control descriptor.
        /// </summary>
        public override void OnInit()
        {
			this.mServerCommand = this.CreateCommand<CardCommand>();

            // Discounts and descriptions are always read-only. They are filled from the chosen
            // discount category by LeggiSconti, not typed in.
            this.MakeReadOnly();

            // Each code field searches the lookup view named here, so these names must match
            // existing views.
            this.CodCatSconto.ViewName = "CategorieSconti";
            this.CodCatCliente.ViewName = "CategorieClienti";
            this.IdAnagrafica.ViewName = "AnagraficaClienti";
            this.Articolo.ViewName = "AnagraficaArticoli";

            // The amount discount allows 0 to 99999999999 (eleven digits). Percentage discounts
            // are kept between 0 and 100.
            this.ScontoAValore.MaxValue = 99999999999;
            this.ScontoAValore.MinValue = 0;

            this.Sconti.MaxValue = 100;
            this.Sconti.MinValue = 0;
        }

        /// <summary>
        /// Metodo richiamato dopo il caricamento dell'entity. Elabora la situazione dei motori di ricerca dipendenti da <see cref="MatriceScontiClientiEntity.ValidaSuLeads"/>
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // While ValidaSuLeads is set, the customer lookup is locked.
            this.IdAnagrafica.IsReadOnly = this.Entity.ValidaSuLeads;
        }

        /// <summary>
        /// Metodo richiamato dopo una modifica su <see cref="MatriceScontiClientiEntity"/>.
        /// </summary>
        /// <param name="e">Parametri per l'evento.</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(MatriceScontiClientiEntity.CategoriaSconto):
                    // Choosing another category reloads the four discounts and their types for it.
                    this.LeggiSconti();
                    break;
                case nameof(MatriceScontiClientiEntity.ValidaSuLeads):
                    // IdAnagrafica is reset to 0 on every toggle, either way, so a record picked
                    // under one mode is not kept under the other.
                    this.Entity.IdAnagrafica = 0;
                    this.IdAnagrafica.IsReadOnly = this.Entity.ValidaSuLeads;
                    break;
            }
        }

        /// <summary>
        /// Rende tutti i campi relativi agli sconti in sola visualizzazione
        /// </summary>
        private void MakeReadOnly()
        {
            this.Sconti.IsReadOnly = true;
            this.ScontoAValore.IsReadOnly = true;
            this.Descrizioni.IsReadOnly = true;
        }

        /// <summary>
        /// Applica il legame dal campo con la caategoria sconto tabellare, e i campi <see cref="MatriceScontiClientiEntity.Sconto1"/> .. <see cref="MatriceScontiClientiEntity.Sconto4"/>, <see cref="MatriceScontiClientiEntity.TipoScontoSconto1"/> ... <see cref="MatriceScontiClientiEntity.TipoScontoSconto4"/>
        /// </summary>
        private void LeggiSconti()
        {
            // This passes the customer side of the category. The supplier manager passes Fornitore
            // for the same lookup.
            var categoriaSconto = AlbeTorTabelle.GetCategoriaSconto(this.mServerCommand.AlbeTor, Enum.TipoAnagrafica.Cliente, this.Entity.CategoriaSconto);

            this.Entity.SetCategoriaSconto(categoriaSconto);
        }
    }
}
