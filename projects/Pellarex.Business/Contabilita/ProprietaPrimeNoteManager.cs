/*
 * Configures a property card for prime note entries: it wires code and combo control descriptors
 * to lookup views and filters, and drives one custom action, ConvertiProprieta. OnInit must run
 * first, since it creates the server command that OnAction later uses and assigns every view name
 * and filter. Each filter method is a callback that adds one condition to a lookup's
 * BrowserFilterArg whenever that lookup is opened. OnAllowAction and OnAction agree on the same
 * action name, so the conversion can only start when the entity is newly added and its property
 * code passes the check.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.Contabilita
{
    //*****************************************************************************************
    public class ProprietaPrimeNoteManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used by OnAction to fetch the conversion entity; it is null until
        /// OnInit has run.
        /// </summary>
        protected CardCommand mServerCommand;
        public ProprietaPrimeNoteEntity Entity
        {
            // Returns null if the base entity is not a ProprietaPrimeNoteEntity, so any member
            // reading Entity would then fail.
            get { return mEntity as ProprietaPrimeNoteEntity; }
        }

        public CodeControlDescriptor CodContropartita { get; protected set; }
        public CodeControlDescriptor SezionaleProvvisorio { get; protected set; }
        public CodeControlDescriptor CausaliFatturazioneElettronica { get; protected set; }
        public CodeControlDescriptor CausaleNDElettronica { get; protected set; }
        public CodeControlDescriptor ClasseDefaultMovimentiCDC { get; protected set; }
        public CodeControlDescriptor ClasseDefaultMovimentiCOM { get; protected set; }
        public ComboControlDescriptor ContropartitaPercipiente { get; protected set; }
        public CodeControlDescriptor CodIva22 { get; protected set; }
        public CodeControlDescriptor CodIva10 { get; protected set; }
        public CodeControlDescriptor CodIva4 { get; protected set; }
        public CodeControlDescriptor CodIvaNI { get; protected set; }
        public CodeControlDescriptor CodIvaES { get; protected set; }
        public CodeControlDescriptor CodIvaEscluso { get; protected set; }
        public CodeControlDescriptor ClasseAutorizzazione { get; protected set; }


        public override void OnInit()
        {
            // The command must exist before any action is handled, so it is created ahead of the
            // descriptor setup.
            mServerCommand = CreateCommand<CardCommand>();
            GestisciControlDescriptor();
        }

        /// <summary>
        /// Every descriptor is dereferenced here without a null check, so all of them must already
        /// be assigned when OnInit runs.
        /// </summary>
        private void GestisciControlDescriptor()
        {
            GestisciControlDescriptorContropartita();
            GestisciControlDescriptorAnalitica();
            GestisciControlDescriptorIva();

            SezionaleProvvisorio.ViewName = "SezionaliContabiliProvv";
            SezionaleProvvisorio.BrowserFilter = BrowserFilter;

            // Removes the value 4 from the choices the percipient counterpart combo offers.
            ContropartitaPercipiente.HiddenValues.Add(4);

            ClasseAutorizzazione.ViewName = "ClasseAutorizzazione";
            ClasseAutorizzazione.BrowserFilter = ClasseAutorizzazione_BrowserFilter;
        }
      
        private void GestisciControlDescriptorAnalitica()
        {
            ClasseDefaultMovimentiCDC.ViewName = "NumMovCentriCosto";
            // Cost-centre and job lookups share this filter, so both are limited to the same
            // fiscal year.
            ClasseDefaultMovimentiCDC.BrowserFilter = ClasseDefaultMovimentiAnalitici_BrowserFilter;

            ClasseDefaultMovimentiCOM.ViewName = "NumMovCommesse";
            ClasseDefaultMovimentiCOM.BrowserFilter = ClasseDefaultMovimentiAnalitici_BrowserFilter;

        }
        private void GestisciControlDescriptorIva()
        {
            // All six VAT code lookups use the same view; only their filters differ, three by rate
            // and three by VAT type.
            CodIva22.ViewName = "AliquoteIVA";
            CodIva22.BrowserFilter = CodIVA22_BrowserFilter;


            CodIva10.ViewName = "AliquoteIVA";
            CodIva10.BrowserFilter = CodIVA10_BrowserFilter;


            CodIva4.ViewName = "AliquoteIVA";
            CodIva4.BrowserFilter = CodIVA4_BrowserFilter;


            CodIvaNI.ViewName = "AliquoteIVA";
            CodIvaNI.BrowserFilter = CodIVANI_BrowserFilter;

            CodIvaES.ViewName = "AliquoteIVA";
            CodIvaES.BrowserFilter = CodIVAES_BrowserFilter;

            CodIvaEscluso.ViewName = "AliquoteIVA";
            CodIvaEscluso.BrowserFilter = CodIVAEscluso_BrowserFilter;
        }

        private void GestisciControlDescriptorContropartita()
        {
            CodContropartita.ViewName = "PianoDeiContiSoloSottoconti";
            // The account mask is taken from the current user's context at init time, not each
            // time the lookup opens.
            CodContropartita.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodContropartita.BrowserStart = UIUtility.BrowserStartPDC;
            CodContropartita.BrowserFilter = CodContropartita_BrowserFilter;
        }

        protected override void OnAction(string action)
        {
            // The base handler runs first for every action, including ConvertiProprieta.
            base.OnAction(action);
            if (action == "ConvertiProprieta")
            {
                ConvertiProprietaPrimeNoteEntity convertiPropriePrimaNote;
                convertiPropriePrimaNote = mServerCommand.GetEntity<ConvertiProprietaPrimeNoteEntity>("ConvertiProprietaPrimeNote");
                // The dialog entity is filled from the card's current property code, description
                // and document flag before it is shown.
                convertiPropriePrimaNote.CodiceProprieta = Entity.Proprieta;
                convertiPropriePrimaNote.Descrizione = Entity.Descrizione;
                convertiPropriePrimaNote.PrimaNotaDocumento = Entity.PrimaNotaDocumento;
                this.ClientCommand.ShowModal<ResultEntity>("ConvertiProprietaPrimeNote", convertiPropriePrimaNote, null, null, false);
            }
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "ConvertiProprieta")
            {
                // Allowed only for a newly added entity whose property code is neither DFPN nor
                // DFPI; saved or modified cards return false. Every other action falls through to
                // the base rule.
                return Entity.EntityState == CardEntityState.Added && Entity.Proprieta!="DFPN" && Entity.Proprieta!="DFPI";
            }
            return base.OnAllowAction(action);
        }

        protected virtual void ClasseAutorizzazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Hides authorization classes whose SoloGestioneDistintePagamenti flag is true.
            arg.Filters.Add(new DataParameter("SoloGestioneDistintePagamenti", "SoloGestioneDistintePagamenti", null, DataType.Int, Pellarex.EstroAF.Operator.NotEqual, true));
        }


        protected void BrowserFilter(BrowserFilterArg arg)
        {
            // Entity.CodiceEsercizio is read each time the lookup opens, so changing the fiscal
            // year on the card changes which provisional sectionals are listed.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, Entity.CodiceEsercizio));

        }
        private void CodContropartita_BrowserFilter(BrowserFilterArg filter)
        {          
            // Only accounts whose TipoCliFor matches the customer type are offered as
            // counterparts.
            filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, TipoAnagrafica.Cliente));
        }

        private void ClasseDefaultMovimentiAnalitici_BrowserFilter(BrowserFilterArg arg)
        {
            // The year comes from the application date, not from the card's fiscal year, so the
            // two can differ.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        private void CodIVA22_BrowserFilter(BrowserFilterArg arg)
        {
            // The rate is passed as a string while the parameter type is Decimal; the lookup lists
            // codes whose PercIva equals 22.
            arg.Filters.Add(new DataParameter("PercIva", "PercIva", null, DataType.Decimal, Pellarex.EstroAF.Operator.Equal, "22"));
        }

        private void CodIVA10_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("PercIva", "PercIva", null, DataType.Decimal, Pellarex.EstroAF.Operator.Equal, "10"));
        }

        private void CodIVA4_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("PercIva", "PercIva", null, DataType.Decimal, Pellarex.EstroAF.Operator.Equal, "4"));
        }

        private void CodIVANI_BrowserFilter(BrowserFilterArg arg)
        {
            // The non-taxable, exempt and excluded lookups filter by VAT type rather than by rate.
            arg.Filters.Add(new DataParameter("TipoIva", "TipoIva", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, TipoIva.NonImponibile));
        }

        private void CodIVAES_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoIva", "TipoIva", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, TipoIva.Esente));
        }

        private void CodIVAEscluso_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoIva", "TipoIva", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, TipoIva.Esclusa));
        }
    }
}
