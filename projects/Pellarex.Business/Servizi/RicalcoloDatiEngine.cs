/*
 * Action view that recalculates accounting data on request. Read loads the current financial year,
 * whether it is closed, the previous year and the separate-activities setting. The "Execute"
 * action then runs each selected recalculation through the same data layer type: balances,
 * foreign-currency balances, plafond, fixed-asset charges and inventory book data. All steps
 * report into a single result. CheckEntity requires a year for every selected recalculation before
 * Execute.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
    public class RicalcoloDatiEngine : ActionViewEngineBase
    {

        #region Constructors
        protected RicalcoloDatiEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        protected RicalcoloDatiEntity Entity
        {
            get { return this.mEntity as RicalcoloDatiEntity; }
        }
        #endregion

        #region Override action methods
        /// <summary>
        /// The current-year fields are filled for display. GestioneAttivitaSeparate is also stored
        /// here, and RicalcolaPlafond reads it later to decide whether to run the per-activity
        /// step.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            //Saldi contabili: gestione del campo 'Esercizio di applicazione'
            Common.Esercizio e = Common.AlbeTorCommon.GetEsercizio(this.AlbeTor);
            this.Entity.EsercizioDataApplicazione = e.CodiceEsercizio;
            this.Entity.EsercizioChiuso = e.EsercizioChiuso;
            this.Entity.EsercizioPrecedente = e.EsercizioPrecedente.CodiceEsercizio;
            Common.ParametriAziendaContabili paramAzienda = Common.AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            this.Entity.GestioneAttivitaSeparate = paramAzienda.AttivitaSeparate;

            return this.Entity;
        }

        /// <summary>
        /// Only "Execute" does any work. For any other action name, an empty ResultEntity is
        /// returned. The flags are independent, and the selected steps run in this fixed order.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            if (actionName == "Execute")
            {
                //Verifica se eseguire ricalcolo saldi
                if (this.Entity.RicalcoloSaldi)
                {
                    this.RicalcolaSaldi(result);
                }

                //Verifica se eseguire ricalcolo saldi in divisa
                if (this.Entity.RicalcoloSaldiDivisa)
                {
                    this.RicalcolaSaldiDivisa(result);
                }

                //Verifica se eseguire ricalcolo plafond / Plafond Attivita separate.
                if (this.Entity.RicalcoloPlafond)
                {
                    this.RicalcolaPlafond(result);
                }

                //Verifica se eseguire ricalcolo quote cespiti
                if (this.Entity.RicalcoloQuoteCespiti)
	            {
                    this.RicalcolaCespiti(result);	 
	            }

                if (this.Entity.RicalcoloDatiLibroInventari)
                {
                    this.RicalcolaDatiLibroInventari(result);
                }
            }

            return result;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            if (action == "Execute")
            {
                // Balances and foreign-currency balances share EsercizioRicalcoloSaldi, so one
                // missing year is reported once even when both are selected.
                if (this.Entity.RicalcoloSaldi || this.Entity.RicalcoloSaldiDivisa)
                {
                    if (this.Entity.EsercizioRicalcoloSaldi == 0)
	                {
		                messageList.Add( new MessageItem("Indicare l'esercizio per il ricalcolo saldi", -1)); 
	                }
                }

                if (this.Entity.RicalcoloPlafond)
                {
                    if (this.Entity.AnnoRicalcoloPlafond == 0)
                    {
                        messageList.Add(new MessageItem("Indicare l'anno per il ricalcolo plafond", -1));
                    }
                }

                if (Entity.RicalcoloQuoteCespiti && Entity.EsercizioRicalcoloQuoteCespiti == 0)
                {
                    messageList.Add(new MessageItem("Indicare l'esercizio per il ricalcolo quote cespiti", -1));
                }

                if (Entity.RicalcoloDatiLibroInventari && Entity.EsercizioRicalcoloLibroInventari == 0)
                {
                    messageList.Add(new MessageItem("Indicare l'esercizio per il ricalcolo dati Libro Inventari", -1));
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Each helper creates its own RicalcolaDatiDataLayer and passes the shared result to it,
        /// so messages from every step build up in one place.
        /// </summary>
        private void RicalcolaCespiti(ResultEntity result)
        {
            RicalcolaDatiDataLayer d = this.CreateDataLayer<RicalcolaDatiDataLayer>("RicalcolaDatiDataLayer");
            d.RicalcolaQuoteCespiti(this.Entity.EsercizioRicalcoloQuoteCespiti, this.Entity.CategoriaCespiti, result);
        }

        /// <summary>
        /// The general plafond is always recalculated for the chosen year. The per-activity plafond
        /// is added only when separate activities are enabled in the company parameters.
        /// </summary>
        private void RicalcolaPlafond(ResultEntity result)
        {
            RicalcolaDatiDataLayer d = this.CreateDataLayer<RicalcolaDatiDataLayer>("RicalcolaDatiDataLayer");

            //Plafond
            d.RicalcolaPlafond(this.Entity.AnnoRicalcoloPlafond, result);

            //Attività separate
            if (this.Entity.GestioneAttivitaSeparate)
            {
                d.RicalcolaPlafondAttivita(this.Entity.AnnoRicalcoloPlafond, result);    
            }
        }

        private void RicalcolaSaldi(ResultEntity result)
        {
            RicalcolaDatiDataLayer d = this.CreateDataLayer<RicalcolaDatiDataLayer>("RicalcolaDatiDataLayer");
            d.RicalcolaSaldi(this.Entity.EsercizioRicalcoloSaldi, result);

        }

        private void RicalcolaSaldiDivisa(ResultEntity result)
        {
            //Eseguo ricalcolo saldi
            RicalcolaDatiDataLayer d = this.CreateDataLayer<RicalcolaDatiDataLayer>("RicalcolaDatiDataLayer");
            d.RicalcolaSaldiDivisa(this.Entity.EsercizioRicalcoloSaldi, result);
        }

        private void RicalcolaDatiLibroInventari(ResultEntity result)
        {
            RicalcolaDatiDataLayer d = this.CreateDataLayer<RicalcolaDatiDataLayer>("RicalcolaDatiDataLayer");
            d.RicalcolaDatiLibroInventari(this.Entity.EsercizioRicalcoloLibroInventari, result);
        }
        #endregion
    }
}
