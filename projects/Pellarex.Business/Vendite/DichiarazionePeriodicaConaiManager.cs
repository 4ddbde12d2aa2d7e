/*
 * Drives the parameter screen for the periodic Conai declaration report. On init it creates a
 * report command, points the year lookup at fiscal years, and points the material lookup at
 * contribution codes with obsolete ones filtered out. The month and quarter combos follow the
 * chosen periodicity: OnDataChanged sends a Periodicita change to GestionePeriodicita, which locks
 * the unused field and zeroes it on the entity. OnDataLoaded opens with the month editable and
 * locks the material code when only the declaration is printed.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex;
using Pellarex.Enum;
namespace Pellarex.Vendite
{
    public class DichiarazionePeriodicaConaiManager : UIManagerBase
    {
                
        protected ReportCommand mServerCommand;

        #region Properties

        #region CodeControlDescriptor
        public CodeControlDescriptor Anno { get; protected set; }
        public CodeControlDescriptor CodiceMateriale { get; protected set; }
        #endregion

        #region ComboControlDescriptor
        public ComboControlDescriptor Mese { get; protected set; }
        public ComboControlDescriptor Periodo { get; protected set; }
        #endregion

        #endregion Properties

        #region Methods

        public override void OnInit()
        {

            mServerCommand = CreateCommand<ReportCommand>();  
          
            Anno.ViewName = ViewNames.Esercizi;
            CodiceMateriale.ViewName = ViewNames.ContributiConai;
            CodiceMateriale.BrowserFilter = new Action<BrowserFilterArg>(CodiceMateriale_BrowserFilter);
          }   

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Whatever periodicity was loaded, the screen opens with the month editable and the
            // quarter locked; the layout only follows Periodicita once that property changes.
            VisualizzaMesi();
            
            if (Entity.TipoStampaDichiarazione == TipoStampaConai.Dichiarazione)
            {
                // The material code is locked only here; nothing in this class unlocks it again if
                // the print type changes later.
                CodiceMateriale.IsReadOnly = true;
            }
        }
        #endregion Methods

        public DichiarazionePeriodicaConaiEntity Entity
        {
            get
            {
                return mEntity as DichiarazionePeriodicaConaiEntity;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == "Periodicita")
            {
                GestionePeriodicita();

            }


        }

        private void GestionePeriodicita()
        {
            // Zeroing the locked field keeps a stale month or quarter out of the parameters:
            // switching from Mensile with Mese 5 to Trimestrale leaves Mese 0 and Periodo
            // editable. Values not listed leave both fields and their values untouched.
            switch (Entity.Periodicita)
            {
                case TipoPeriodicitaIntrastat.Annuale:
                    Mese.IsReadOnly = true;
                    Periodo.IsReadOnly = true;
                    Entity.Mese = 0;
                    Entity.Periodo = 0;
                    break;
                case TipoPeriodicitaIntrastat.Trimestrale:
                    Mese.IsReadOnly = true;
                    Periodo.IsReadOnly = false;
                    Entity.Mese = 0;
                    VisualizzaTrimestri();
                    break;
                case TipoPeriodicitaIntrastat.Mensile:
                    Mese.IsReadOnly = false;
                    Periodo.IsReadOnly = true;
                    Entity.Periodo = 0;
                    VisualizzaMesi();
                    break;
                default:
                    break;
            }
        }

        private void VisualizzaMesi()
        {
            Periodo.IsReadOnly = true;
            Mese.IsReadOnly = false;
        }

        private void VisualizzaTrimestri()
        {
            Periodo.IsReadOnly = false;
            Mese.IsReadOnly = true;
        }

        private void CodiceMateriale_BrowserFilter(BrowserFilterArg arg)
        {
            // Adds the condition Obsoleto = false on the contribution table, so the browser lists
            // only current material codes.
            arg.Filters.Add(new DataParameter("Obsoleto", "Obsoleto", DatabaseTableName.MAGContributiConai, DataType.Boolean, Operator.Equal, false));
            
          
        }


    }
}
