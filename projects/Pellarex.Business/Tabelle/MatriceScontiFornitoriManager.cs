namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.EstroAF;

    #endregion

    /// <summary>
    /// Manager UI per l'entità <see cref="MatriceScontiFornitoriEntity"/>.
    /// </summary>
    public class MatriceScontiFornitoriManager : UIManagerBase
    {
        /// <summary>
        /// Comando del manager.
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiFornitoriEntity.ScontoAValore"/>.
        /// </summary>
        public NumericControlDescriptor ScontoAValore { get; protected set; }

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiFornitoriEntity.Sconti"/>
        /// </summary>
        public NumericControlDescriptor Sconti { get; protected set; }

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiFornitoriEntity.Descrizioni"/>.
        /// </summary>
        public ControlDescriptor Descrizioni { get; protected set; }

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiFornitoriEntity.CategoriaSconto"/>
        /// </summary>
        public CodeControlDescriptor CodCatSconto { get; protected set; }

        /// <summary>
        /// Control descriptor associato al campo <see cref="MatriceScontiFornitoriEntity.CategoriaFornitore"/>
        /// </summary>
        public CodeControlDescriptor CodCatFornitore { get; protected set; }

        /// <summary>
        /// Metodo invocato alla creazione del manager lato UI. Effettua un'inizializzazione manuale del manager stesso.
        /// </summary>
        public MatriceScontiFornitoriManager() { }

        #region properties

        /// <summary>
        /// Entità di business <see cref="MatriceScontiFornitoriEntity"/> gestita da questo manager.
        /// </summary>
		public MatriceScontiFornitoriEntity Entity
        {
            get
            {
                return (MatriceScontiFornitoriEntity)this.mEntity;
            }
        }

        #endregion

        /// <summary>
        /// Metodo richiamato all'inizializzazione del manager lato UI. Effettua l'assegnazione dei valori alle variabili mantenute dal manager, e riguardanti i singoli control descriptor.
        /// </summary>
        public override void OnInit()
        {
			this.mServerCommand = this.CreateCommand<CardCommand>();

            // Discount values and descriptions are always read-only. They come from the discount
            // category, not from user input.
            this.MakeReadOnly();

            // The supplier views are used here, not the customer ones, so both code lookups list
            // supplier categories only.
            this.CodCatSconto.ViewName = "CategorieScontiFornitori";
            this.CodCatFornitore.ViewName = "CategorieFornitori";

            // The amount discount allows 0 to 99999999999 (eleven digits). Percentage discounts
            // are kept between 0 and 100.
            this.ScontoAValore.MaxValue = 99999999999;
            this.ScontoAValore.MinValue = 0;

            this.Sconti.MaxValue = 100;
            this.Sconti.MinValue = 0;
        }

        /// <summary>
        /// Metodo richiamato dopo una modifica su <see cref="MatriceScontiFornitoriEntity"/>.
        /// </summary>
        /// <param name="e">Parametri per l'evento.</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // Only a category change triggers a reload. Other edits leave the discounts untouched.
            if (e.Property == nameof(MatriceScontiFornitoriEntity.CategoriaSconto))
                this.LeggiSconti();
        }

        /// <summary>
        /// Effettua il reset dei minimali fin qui memorizzati a tutti i campi relativi ai risoconti nell'entity <see cref="MatriceScontiFornitoriEntity"/>
        /// </summary>
        private void ResetSconti()
        {
            // With no entity loaded, nothing is reset. Otherwise all four discounts go to 0 and
            // their types to Non_applicare.
            if( this.Entity != null )
            {
                this.Entity.Sconto1 = 0;
                this.Entity.Sconto2 = 0;
                this.Entity.Sconto3 = 0;
                this.Entity.Sconto4 = 0;

                this.Entity.TipoSconto1 = Enum.TipoAzioneSconto.Non_applicare;
                this.Entity.TipoSconto2 = Enum.TipoAzioneSconto.Non_applicare;
                this.Entity.TipoSconto3 = Enum.TipoAzioneSconto.Non_applicare;
                this.Entity.TipoSconto4 = Enum.TipoAzioneSconto.Non_applicare;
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
        /// Applica il legame dal campo con la caategoria sconto tabellare, e i campi <see cref="MatriceScontiFornitoriEntity.Sconto1"/> .. <see cref="MatriceScontiFornitoriEntity.Sconto4"/>, <see cref="MatriceScontiFornitoriEntity.TipoSconto1"/> ... <see cref="MatriceScontiFornitoriEntity.TipoSconto4"/>
        /// </summary>
        private void LeggiSconti()
        {
            // The lookup is done with TipoAnagrafica.Fornitore, so supplier categories are read
            // even if a customer category shares the code.
            var categoriaSconto = AlbeTorTabelle.GetCategoriaSconto(this.mServerCommand.AlbeTor, Enum.TipoAnagrafica.Fornitore, this.Entity.CategoriaSconto);

            this.Entity.SetCategoriaSconto(categoriaSconto);
        }
    }
}
