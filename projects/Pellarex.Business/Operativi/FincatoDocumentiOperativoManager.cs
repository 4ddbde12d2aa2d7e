/*
 * Abstract base for report screens that filter operational documents by registry record, property,
 * numbering, number range, date range and six status combos. Subclasses supply the numbering table
 * and three view names through virtual string properties, which OnDataLoaded copies onto the
 * controls. The numbering lookup is limited to the years of the date range, or to the application
 * year when no date is set. Choosing a document clears the date range, AbilitaControlli locks
 * every filter once a document id is set, and Export or EmailAttach first builds the PDF file
 * description.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;


namespace Pellarex.Operativi
{
    /// <summary>
    /// Razionalizzazione di report entity manager
    /// </summary>
    public abstract class FincatoDocumentiOperativoManager : UIManagerBase
    {
        #region Private Member

        protected ReportCommand mServerCommand;

        #endregion

        #region Protected

        /// <summary>
        /// Table name passed to each year condition of the numbering filter; empty unless a
        /// subclass overrides it.
        /// </summary>
        protected virtual string mTabellaNumerazione
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// This and the next two view names are empty by default and are applied only in
        /// OnDataLoaded, so an override takes effect at the next load.
        /// </summary>
        protected virtual string mViewNumerazione
        {
            get
            {
                return "";
            }
        }

        protected virtual string mViewProprieta
        {
            get
            {
                return "";
            }
        }

        protected virtual string mViewAnagrafica
        {
            get
            {
                return "";
            }
        }

        #endregion

        #region Public properties

        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor Proprieta { get; protected set; }
        public CodeControlDescriptor Numerazione { get; protected set; }
        public ControlDescriptor DaNumeroDocumento { get; protected set; }
        public ControlDescriptor ANumeroDocumento { get; protected set; }
        public ControlDescriptor DaDataDocumento { get; protected set; }
        public ControlDescriptor ADataDocumento { get; protected set; }
        public ComboControlDescriptor StatoStampa { get; protected set; }
        public ComboControlDescriptor StatoInvio { get; protected set; }
        public ComboControlDescriptor StatoMagazzino { get; protected set; }
        public ComboControlDescriptor StatoRegistrazione { get; protected set; }
        public ComboControlDescriptor StatoEmissione { get; protected set; }
        public ComboControlDescriptor StatoDocumento { get; protected set; }

        public FincatoDocumentoOperativoEntity Entity
        {
            get
            {
                return (mEntity as FincatoDocumentoOperativoEntity);
            }
        }

        #endregion

        #region methods
        

        /// <summary>
        /// Adds year conditions to the numbering lookup. Example: a start date in year N and an end
        /// date in year N+1 give year &gt;= N and year &lt;= N+1. With only one date set, only that
        /// bound is added.
        /// </summary>
        protected virtual void Numerazione_BrowserFilter(BrowserFilterArg filter)
        {

            string lFieldAnno;
            // The SezionaliContabiliProvv view keys its year on CodEsercizio; every other
            // numbering view uses Anno.
            if (Numerazione.ViewName == "SezionaliContabiliProvv")
                lFieldAnno = "CodEsercizio";
            else
                lFieldAnno = "Anno";

            if (!DBHelper.IsNullDate(this.Entity.DaDataDocumento))
                filter.Filters.Add(new DataParameter("AnnoDa", lFieldAnno, mTabellaNumerazione, DataType.Int, Operator.GreatEqual, this.Entity.DaDataDocumento.Year));
            if (!DBHelper.IsNullDate(this.Entity.ADataDocumento))
                filter.Filters.Add(new DataParameter("AnnoA", lFieldAnno, mTabellaNumerazione, DataType.Int, Operator.LessEqual, this.Entity.ADataDocumento.Year));
            // Only when both dates are empty does the application year apply, so a half-open range
            // is never also pinned to a single year.
            if (DBHelper.IsNullDate(this.Entity.DaDataDocumento) & DBHelper.IsNullDate(this.Entity.ADataDocumento))
                filter.Filters.Add(new DataParameter("Anno", lFieldAnno, mTabellaNumerazione, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        #region Events

        /// <summary>
        /// For Export and EmailAttach the entity builds its PDF file description before the base
        /// handling runs. Every other action passes straight to the base.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Export":
                case "EmailAttach":
                    {
                        Entity.CompiniDescrizioneFilePdf();
                        break;
                    }

            }
            return base.OnBeforeAction(action);
        }


        public override void OnInit()
        {
            base.OnInit();

            //--Command Initializations 
            mServerCommand = CreateCommand<ReportCommand>();


            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // Wired once here, but the filter reads Entity and Numerazione.ViewName each time the
            // lookup runs.
            this.Numerazione.BrowserFilter = this.Numerazione_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Assigned after the base load, so the values the subclass returns at this point are
            // the ones used.
            this.Proprieta.ViewName = this.mViewProprieta;
            this.IdAnagrafica.ViewName = this.mViewAnagrafica;
            this.Numerazione.ViewName = this.mViewNumerazione;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "IdDocumento")
            {
                // A positive IdDocumento selects one document, so the date range is reset to the
                // null date. A zero or negative id leaves the dates as they are.
                if (this.Entity.IdDocumento > 0)
                {
                    this.Entity.DaDataDocumento = DBHelper.NullDateValue;
                    this.Entity.ADataDocumento = DBHelper.NullDateValue;
                }
            }
        }

        protected virtual void AbilitaControlli()
        {
            // Any non-zero id, negative included, locks all thirteen filter controls; nothing in
            // this method unlocks them when the id returns to zero.
            if (this.Entity.IdDocumento != 0)
            {
                this.IdAnagrafica.IsReadOnly = true;
                this.Proprieta.IsReadOnly = true;
                this.Numerazione.IsReadOnly = true;
                this.DaNumeroDocumento.IsReadOnly = true;
                this.ANumeroDocumento.IsReadOnly = true;
                this.DaDataDocumento.IsReadOnly = true;
                this.ADataDocumento.IsReadOnly = true;
                this.StatoStampa.IsReadOnly = true;
                this.StatoInvio.IsReadOnly = true;
                this.StatoMagazzino.IsReadOnly = true;
                this.StatoRegistrazione.IsReadOnly = true;
                this.StatoEmissione.IsReadOnly = true;
                this.StatoDocumento.IsReadOnly = true;
            }
        }
        #endregion

        #endregion
    }
}
