/*
 * Drives a service card. While the entity's ContributoRAEE flag is set, it keeps the sales and
 * purchase discount fields at zero and read-only. While Intrastat data generation is turned off,
 * it keeps the CPA service code empty and read-only. DisabilitaScontiRaee runs after data load,
 * after Insert or Modify, and whenever ContributoRAEE changes. AbilitaIntrastat runs after data
 * load and when the DatiIntrastatServizi slave's NonGenerareDatiIntrastat changes. Data load also
 * hides two parcel-row types from the RigaParcella combo.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaServiziManager : AnagraficaProdottiOperativiManager
    {
        /// <summary>
        /// Descrittore di controllo che rappresenta la proprietà Entity.CodServizio
        /// </summary>
        public CodeControlDescriptor CodServizioCpa { get; protected set; }

        /// <summary>
        /// Descrittore di controllo che rappresenta la proprietà Entity.RigaParcella
        /// </summary>
        public ComboControlDescriptor RigaParcella { get; protected set; }

        public AnagraficaServiziManager()
        {
        }

        /// <summary>
        /// Restituisce l'entità gestita dal manager
        /// </summary>
        public AnagraficaServiziEntity Entity => (AnagraficaServiziEntity)mEntity;


        /// <summary>
        /// Base handling runs first. Then, after an Insert or Modify, the RAEE rule is applied
        /// again so the discount controls match the saved flag.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "Insert" || action == "Modify")
            {
                DisabilitaScontiRaee(Entity.ContributoRAEE);
            }
        }


        public override void OnInit()
        {
            base.OnInit();
            // Binds the CPA service code lookup to the ServiziCPA view.
            CodServizioCpa.ViewName = "ServiziCPA";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            DisabilitaScontiRaee(Entity.ContributoRAEE);
            AbilitaIntrastat();
            // Hides the Ristorazione and Diritto parcel-row types, so they are not offered for a
            // service.
            RigaParcella.HiddenValues.Add((int)Pellarex.Enum.TipoRigaParcella.Ristorazione);
            RigaParcella.HiddenValues.Add((int)Pellarex.Enum.TipoRigaParcella.Diritto);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == nameof(Entity.ContributoRAEE))
            {
                DisabilitaScontiRaee(Entity.ContributoRAEE);
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Only NonGenerareDatiIntrastat on the DatiIntrastatServizi slave is handled here;
            // other slave changes get only the base handling.
            if (e.DataSlave == nameof(Entity.DatiIntrastatServizi) && e.Property == nameof(Entity.DatiIntrastatServizi.NonGenerareDatiIntrastat))
            {
                AbilitaIntrastat();
            }
        }

        /// <summary>
        /// When contributoRaee is true, it zeroes all eight discount percentages, empties both
        /// discount categories and locks the eight percentage controls. When it is false, it calls
        /// AbilitaSconti instead. In both cases the two category code controls are read-only
        /// exactly when the flag is true: true locks CodCatScontoArt, false makes it editable.
        /// </summary>
        private void DisabilitaScontiRaee(bool contributoRaee)
        {
            if (contributoRaee)
            {
                Entity.PercentualeScontoVendite1 = 0;
                Entity.PercentualeScontoVendite2 = 0;
                Entity.PercentualeScontoVendite3 = 0;
                Entity.PercentualeScontoVendite4 = 0;
                Entity.PercentualeScontoAcquisti1 = 0;
                Entity.PercentualeScontoAcquisti2 = 0;
                Entity.PercentualeScontoAcquisti3 = 0;
                Entity.PercentualeScontoAcquisti4 = 0;
                Entity.CategoriaScontoCliente = string.Empty;
                Entity.CategoriaScontoFornitore = string.Empty;
                PercSconto1.IsReadOnly = true;
                PercSconto2.IsReadOnly = true;
                PercSconto3.IsReadOnly = true;
                PercSconto4.IsReadOnly = true;
                PercSconto1Acq.IsReadOnly = true;
                PercSconto2Acq.IsReadOnly = true;
                PercSconto3Acq.IsReadOnly = true;
                PercSconto4Acq.IsReadOnly = true;
            }
            else
            {
                AbilitaSconti();
            }
            CodCatScontoArt.IsReadOnly = contributoRaee;
            CodCatScontoArtFornitore.IsReadOnly = contributoRaee;

        }

        private void AbilitaIntrastat()
        {
            // With generation turned off, the stored CPA code is cleared so no stale value stays
            // behind a locked field.
            if (Entity.DatiIntrastatServizi.NonGenerareDatiIntrastat)
            {
                Entity.DatiIntrastatServizi.ServizioCPA = string.Empty;
            }
            CodServizioCpa.IsReadOnly = Entity.DatiIntrastatServizi.NonGenerareDatiIntrastat;
        }
    }
}
