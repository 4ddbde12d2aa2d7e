using System;

using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Contabilita;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Card engine for the yearly VAT settings. It loads liquidation and plafond data for
    /// Entity.Anno and deletes or resets dependent rows when the period or margin regime changes.
    /// </summary>
    public class ParametriIvaEngine : CardEngineBase
    {
        #region Costruttori

        protected ParametriIvaEngine(string item)
            : base(item) { }

        #endregion

        #region Property

        protected ParametriIvaEntity Entity
        {
            get { return (ParametriIvaEntity)this.mBusinessEntity; }
        }

        #endregion

        #region Metodi protected

        /// <summary>
        /// For a new card, the year comes from the application date, not the system clock.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            //anno corrente
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

            //impostazione parametri iva
            Entity.SetLiquidazioneIvaEDI(AlbeTorContabilita.GetLiquidazioneIva(this.AlbeTor, Entity.Anno));
            Entity.SetParametriIvaEDI(AlbeTorCommon.GetParametriIvaPlafond(this.AlbeTor, Entity.Anno));

            // Plafond and previous-year credit are computed only when the loaded plafond data is
            // not valid.
            if (!Entity.ParametriIvaEDI.IsValid)
            {
                //calcolo alcune property calcolate di Entity.ParametriIvaEDI
                Entity.CalcolaPlafond();
                Entity.CalcolaCreditoAnnoPrecedente();
            }

            Entity.GestioneAttivitaSeparate = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AttivitaSeparate;
            // With No as the old value, Update never resets RegIvaMargineGlobale when a new card
            // is saved.
            Entity.OldRegimeIvaMargine = RegimeIvaMargine.No;
            
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, Boolean onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            //leggo i dati per il caricamento del modello (duplica)
            LeggiModelloDuplica();

            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            // The year is reset because a copied entity carries the source year.
            // LeggiModelloDuplica must run after it.
            base.ReadFromEntity(entity);

            //ricalcolo l'anno
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

            //leggo i dati per il caricamento del modello (duplica)
            LeggiModelloDuplica();

            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            //ricalcolo l'anno
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

            //leggo i dati per il caricamento dal modello
            LeggiModelloDuplica();

            return Entity;
        }

        protected override void Update(Pellarex.EstroAF.DataDB db)
        {
            // Deletes all VAT liquidations of Entity.Anno, then base.Update writes the new
            // settings in the same db.
            if (Entity.EseguiCancellazioneLiquidazioni)
            {
                //cancello i dati nel caso di cambiamento del tipo di periodo della liquidazione
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));

                db.ExecuteCommand("DELETE FROM COGIvaliquidazioni WHERE Anno = @Anno", parameters);
            }

            // Resets the flag only when the regime goes from Si to something else, and only for
            // that year's numberings.
            if (Entity.OldRegimeIvaMargine == RegimeIvaMargine.Globale && Entity.RegimeIvaMargine != RegimeIvaMargine.Globale)
            {
                //reimposto il flag regIvaMargineGlobale delle numeraioni iva (nel caso venga tolto il regime iva margine)
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));

                db.ExecuteCommand("UPDATE COGNumerazioniIva SET RegIvaMargineGlobale = 0 WHERE Anno = @Anno", parameters);
            }

            base.Update(db);
        }

        #endregion

        #region Metodi private

        //metodo per leggere i dati per il caricamento del modello
        private void LeggiModelloDuplica()
        {
            //impostazione parametri iva
            Entity.SetLiquidazioneIvaEDI(AlbeTorContabilita.GetLiquidazioneIva(this.AlbeTor, Entity.Anno));
            // Loads data for Entity.Anno as it stands. The callers that reset the year do so
            // before calling this.
            Entity.SetParametriIvaEDI(AlbeTorCommon.GetParametriIvaPlafond(this.AlbeTor, Entity.Anno));

            //carico anche la gestione attivita separate per abilitare o meno la gestione di alcuni campi
            Entity.GestioneAttivitaSeparate = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AttivitaSeparate;

            //assegno a regime iva margine entrambe le property per evitare un messaggio al chiusura
            Entity.OldRegimeIvaMargine = Entity.RegimeIvaMargine;
        }

        #endregion
    }
}
