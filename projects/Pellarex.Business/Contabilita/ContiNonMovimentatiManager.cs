/*
 * Drives the filter mask of a report on accounts, linking the customer/supplier detail options to
 * the account range. OnInit creates the report command and sets up the account and subject
 * browsers. OnDataLoaded, and every change of TipoAnagrafica or DettaglioCliFor, reruns
 * AbilitaDettaglioCliFor so the editable state of the type combo and the subject code follows the
 * entity. Choosing a subject copies its account into both ends of the ContoDal–ContoAl range,
 * which narrows the report to that single account.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class ContiNonMovimentatiManager : EstroAF.UIManagerBase
    {
        protected EstroAF.ReportCommand mServerCommand;

        public ContiNonMovimentatiManager()
        {
        }

        public ContiNonMovimentatiEntity Entity
        {
            get { return mEntity as ContiNonMovimentatiEntity; }
        }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor CodConto { get; protected set; }
        public ComboControlDescriptor TipoAnagraficaCD { get; protected set; }
        public ComboControlDescriptor TipologiaPrimaNota { get; protected set; }
        public override void OnInit()
        {
            base.OnInit();

            // inizializzo il command utilizzato al momento del preview e della stampa
            mServerCommand = CreateCommand<EstroAF.ReportCommand>();

            // The account code field takes its input mask from the current user context.
            CodConto.Mask = CurrentUserContext.MaskConto(EstroAF.UserContext.Current);

            this.IdAnagrafica.ViewName = "AnagraficaClienti";
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // The subject code starts read-only; AbilitaDettaglioCliFor unlocks it after load only
            // when detail is on and a specific type is chosen.
            this.IdAnagrafica.IsReadOnly = true;
            this.CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            this.CodConto.ViewName = "PianoDeiContiSoloSottoconti";

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            AbilitaDettaglioCliFor();

            // Cleared first so that repeated loads do not add the same hidden values again.
            this.TipologiaPrimaNota.HiddenValues.Clear();

            // Without the ContabilitaPlus licence, the opening and closing entry types are hidden
            // from the choice.
            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.ContabilitaPlus))
            {
                this.TipologiaPrimaNota.HiddenValues.Add((int)Enum.TipoPrimaNota.AperturaContabile);
                this.TipologiaPrimaNota.HiddenValues.Add((int)Enum.TipoPrimaNota.ChiusuraContabile);
            }
        }

        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {

                case "TipoAnagrafica":
                    {
                        // A subject chosen earlier may belong to the old type, so it is reset
                        // before the browser view is switched.
                        Entity.IdAnagrafica = 0;

                        switch (this.Entity.TipoAnagrafica)
                        {
                            // Each type points the subject browser at its own view, and
                            // ClienteFornitore uses the combined one.
                            case Enum.TipoAnagraficaOperativa.ClienteFornitore:
                                this.IdAnagrafica.ViewName = "Anagrafiche";
                                break;
                            case Enum.TipoAnagraficaOperativa.Cliente:
                                this.IdAnagrafica.ViewName = "AnagraficaClienti";
                                break;
                            case Enum.TipoAnagraficaOperativa.Fornitore:
                                this.IdAnagrafica.ViewName = "AnagraficaFornitori";
                                break;
                        }

                        AbilitaDettaglioCliFor();

                        break;
                    }

                case "DettaglioCliFor":
                    {
                        // Turning detail on or off discards any chosen subject.
                        Entity.IdAnagrafica = 0;
                        //elimino il filtro sul tipo anagrafica e reimposto il default
                        Entity.TipoAnagrafica = Enum.TipoAnagraficaOperativa.ClienteFornitore;
                        this.AbilitaDettaglioCliFor();
                        break;
                    }

                case "IdAnagrafica":
                    {
                        // Looks up the subject by the current type and id, using the report
                        // command's connection.
                        var anagrafica = AlbeTorCommon.GetAnagraficaOperativa(this.mServerCommand.AlbeTor, this.Entity.TipoAnagrafica, Entity.IdAnagrafica);

                        if (anagrafica.IsValid)
                        {
                            // Both bounds get the same account: a subject with account X gives the
                            // range X to X.
                            this.Entity.ContoDal = anagrafica.Conto;
                            this.Entity.ContoAl = anagrafica.Conto;
                        }
                        else
                        {
                            // When the lookup is not valid, the range is emptied instead of
                            // keeping the previous subject's account.
                            this.Entity.ContoDal = string.Empty;
                            this.Entity.ContoAl = string.Empty;
                        }

                        break;
                    }
            }

        }

        /// <summary>
        /// The subject code is editable only when detail is on and the type is Cliente or
        /// Fornitore; with detail off, both the type combo and the subject code are locked.
        /// </summary>
        private void AbilitaDettaglioCliFor()
        {
            if (Entity.DettaglioCliFor)
            {
                this.TipoAnagraficaCD.IsReadOnly = false;
                this.IdAnagrafica.IsReadOnly = Entity.TipoAnagrafica == Enum.TipoAnagraficaOperativa.ClienteFornitore;
            }
            else
            {
                this.IdAnagrafica.IsReadOnly = true;
                this.TipoAnagraficaCD.IsReadOnly = true;
            }

        }
    }
}
