/*
 * Manages the credit-line card. OnInit creates a CardCommand and binds the Banca lookup to view
 * "BancheDitta" with a filter built each time the browser opens. The filter reads the current
 * Divisa and GestioneDateValidita, so it reflects the entity as edited.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class LineeCreditoManager : UIManagerBase
    {


        #region Membri

        protected CardCommand mCommand;

        #endregion

        #region Proprietà

        #endregion

        #region Costruttori

        public LineeCreditoManager()
        {
        }

        #endregion
        #region Properties

        public LineeCreditoEntity Entity
        {
            get
            {
                return mEntity as LineeCreditoEntity;
            }
        }

        #endregion

        #region Proprietà

        public CodeControlDescriptor Banca { get; protected set; }

        #endregion

        #region Metodi

        public override void OnInit()
        {
            this.mCommand = base.CreateCommand<CardCommand>();
            // Banca must be assigned before OnInit. The same view is used by
            // BancheDittaReportManager.
            Banca.ViewName = "BancheDitta";
            this.Banca.BrowserFilter = this.Banca_BrowserFilter;
        }

        /// <summary>
        /// Always requires TipoRapporto = 1. It adds a currency match when Divisa is non-empty.
        /// With date validity on, it adds FineValidita &gt;= the application date or FineValidita
        /// null, joined by ForceWherePattern. For example, Divisa "EUR" with validity on gives
        /// "TipoRapporto AND DivisaLinea AND (FineValidita OR FineValiditaNulla)".
        /// </summary>
        private void Banca_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRapporto", "TipoRapporto", "STDBancheDitta", DataType.Int, Operator.Equal, 1));

            if (!string.IsNullOrEmpty(this.Entity.Divisa))
            {
                arg.Filters.Add(new DataParameter("DivisaLinea", "CodDivisa", "STDBancheDitta", DataType.String, Operator.Equal, this.Entity.Divisa));
            }

            if (this.Entity.GestioneDateValidita)
            {
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDBancheDitta", DataType.Date, Operator.Equal, null));

                if (!string.IsNullOrEmpty(this.Entity.Divisa))
                {
                    // The pattern refers to the parameters' first constructor argument. Renaming a
                    // parameter means updating both pattern strings.
                    arg.Filters.ForceWherePattern = "TipoRapporto AND DivisaLinea AND (FineValidita OR FineValiditaNulla)";
                }
                else
                {
                    arg.Filters.ForceWherePattern = "TipoRapporto AND (FineValidita OR FineValiditaNulla)";
                }
            }
        }

        #endregion
    }
}
