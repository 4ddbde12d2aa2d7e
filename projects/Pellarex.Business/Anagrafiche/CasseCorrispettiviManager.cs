using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    public class CasseCorrispettiviManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public CasseCorrispettiviManager() : base()
        {

        }

        
        /// <summary>
        /// Descrittore di controllo che rappresenta la proprietà Entity.IdAnagrafica
        /// </summary>
        public ControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Descrittore di controllo che rappresenta la proprietà Entity.Infragruppo
        /// </summary>
        public ControlDescriptor Infragruppo { get; protected set; }

        /// <summary>
        /// Descrittore di controllo che rappresenta la proprietà Entity.CodConto
        /// </summary>
        public CodeControlDescriptor CodConto { get; protected set; }

        /// <summary>
        /// Descrittore di controllo che rappresenta la proprietà Entity.CodContropartita
        /// </summary>
        public CodeControlDescriptor CodContropartita { get; protected set; }


        /// <summary>
        /// Restituisce l'entità gestita dal manager
        /// </summary>
        public CasseCorrispettiviEntity Entity => (CasseCorrispettiviEntity)mEntity;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
            // Both account fields use the current user's chart-of-accounts mask and a browser that
            // lists only sub-accounts.
            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodContropartita.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto.ViewName = "PianoDeiContiSoloSottoconti";
            CodContropartita.ViewName = "PianoDeiContiSoloSottoconti";
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            CodContropartita.BrowserStart = UIUtility.BrowserStartPDC;
            // Only the counterpart browser is filtered; CodConto has no filter.
            CodContropartita.BrowserFilter = CodContropartita_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Once the register has movements, its account can no longer be changed.
            CodConto.IsReadOnly = Entity.Movimentata;
            IdAnagrafica.IsReadOnly = !Entity.IdAnagraficaManuale;
            // Editable only when the FlussiDocumentali module is licensed and intra-group first
            // notes are enabled. If either is missing, the field is locked.
            Infragruppo.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) || !Entity.AltriDati.GestisciPrimeNoteInfragruppo;

        }

        private void CodContropartita_BrowserFilter(BrowserFilterArg filter)
        {
            // Limits the counterpart browser to records whose TipoCliFor equals Cliente.
            filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, TipoAnagrafica.Cliente));
        }
    }
}
