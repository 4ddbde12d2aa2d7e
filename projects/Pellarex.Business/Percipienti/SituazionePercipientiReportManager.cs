/*
 * Drives the report form for percipienti. Init sets up the Percipiente lookup on
 * AnagraficaFornitori, limited to percipienti unless the entity asks to show others. After data
 * loads, and on each change of TipologiaScadenze, GestisciAbilitazioneTipoStampa reapplies the
 * print-type rule. A TipologiaScadenze change also adjusts the open-rate date range before that
 * rule runs.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Percipienti
{
    #region SituazionePercipientiReportManager
    /// <summary>
    /// Manager per la form SituazionePercipientiReportForm
    /// </summary>
    public class SituazionePercipientiReportManager : UIManagerBase
    {
        #region Declarations
        protected ReportCommand mServerCommand = null;
		#endregion

		#region Properties

		/// <summary>
		/// Gets the Entity object
		/// </summary>
		public SituazionePercipientiReportEntity Entity
        {
            get
            {
                return (SituazionePercipientiReportEntity)mEntity;
            }
        }

		/// <summary>
		/// Percipiente
		/// </summary>
		public CodeControlDescriptor Percipiente { get; protected set; }
        public RadiolistControlDescriptor TipoStampa { get; protected set; }
        #endregion

        /// <summary>
        /// Handler evento inizializzazione
        /// </summary>
        public override void OnInit()
        {
            //istanzio ed alloco le variabili
            mServerCommand = CreateCommand<ReportCommand>();
            Percipiente.ViewName = "AnagraficaFornitori";
            Percipiente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // The filter runs on each browse, so it reads VisualizzaAncheNonPercipienti as it is
            // at that moment.
            Percipiente.BrowserFilter = Percipiente_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Runs after the base load so the rule sees the loaded TipologiaScadenze.
            GestisciAbilitazioneTipoStampa();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            if (e.Property == "TipologiaScadenze")
            {
                if (Entity.TipologiaScadenze == TipoScadenze.AncheChiuse)
                {
                    // With AncheChiuse the start bound is cleared; the end bound is still filled
                    // below if empty.
                    Entity.RateAperteDal = DBHelper.NullDateValue;
                }
                else if (DBHelper.IsNullDate(Entity.RateAperteDal))
                {
                    // Filled only when empty, so a start date the user already entered is kept.
                    Entity.RateAperteDal = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                }
                // Applies to both branches above.
                if (DBHelper.IsNullDate(Entity.RateAperteFinoAl))
                {
                    Entity.RateAperteFinoAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
                }

                GestisciAbilitazioneTipoStampa();
            }

        }

        /// <summary>
        /// Filtro browser percipienti
        /// </summary>
        /// <param name="arg"></param>
        private void Percipiente_BrowserFilter(BrowserFilterArg arg)
        {
            // With the flag set, no filter is added and every record of the view is offered.
            if (!Entity.VisualizzaAncheNonPercipienti)
            {
                //Filtro
                arg.Filters.Add(new DataParameter("Percipiente", "Percipiente", null, DataType.Boolean, Operator.Equal, true));
            }
        }

        /// <summary>
        /// Nasconte la tipo stampa in caso di selezione scadenze chiuse
        /// </summary>
        private void GestisciAbilitazioneTipoStampa()
        {
            // Starts from an empty list so repeated calls never stack the same value.
            TipoStampa.ReadonlyValues.Clear();
            if (Entity.TipologiaScadenze == TipoScadenze.AncheChiuse)
            {
                TipoStampa.ReadonlyValues.Add((int)Pellarex.Enum.TipoStampaSinteticaDettagliata.Dettagliata);
                // Detailed is now read-only, so the value is moved to the one still selectable.
                Entity.TipoStampa = Pellarex.Enum.TipoStampaSinteticaDettagliata.Sintetica;
            }
            else
            {
                TipoStampa.ReadonlyValues.Remove((int)Pellarex.Enum.TipoStampaSinteticaDettagliata.Dettagliata);
            }
        }

    }
    #endregion
}
