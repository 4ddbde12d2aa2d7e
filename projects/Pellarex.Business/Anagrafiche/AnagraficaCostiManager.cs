using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Classe di gestione dell'entity <see cref="AnagraficaCostiEntity"/>.
    /// </summary>
    /// <remarks>Questa classe e' da estendere per ogni UI necessaria.</remarks>
    public class AnagraficaCostiManager : UIManagerBase
    {
        protected CardCommand mServerCommand;
        /// <summary>
        /// Codice del conto analitico dei costi di acquisto associato di default alla risorsa.
        /// </summary>
        public CodeControlDescriptor CodContoANAAcqComDefault { get; protected set; }

        /// <summary>
        /// Ottiene l'entity coinvolta nell'UIManager corrente.
        /// </summary>
        /// <value>
        /// Tipo: <see cref="AnagraficaCostiEntity"/>.<br/>
        /// L'entity coinvolta nell'UIManager corrente.
        /// </value>
        public new AnagraficaCostiEntity Entity => mEntity as AnagraficaCostiEntity;

        /// <summary>
        /// Gestisce l'evento di inzializzazione dell'UIManager.
        /// </summary>
        /// <remarks>
        /// <note type="note">
        /// In questo metodo tipicamente si crea il command come segue:<br/>
        /// <c>CommandName = CreateCommand&lt;GenericCardCommand&gt;();</c>
        /// </note>
        /// </remarks>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            CodContoANAAcqComDefault.ViewName = "PianoContiAnaliticoSottCom";
            CodContoANAAcqComDefault.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            CodContoANAAcqComDefault.BrowserStart = UIUtility.BrowserStartPDCA;
            // The filter runs on browsing, so it needs the entity already loaded.
            CodContoANAAcqComDefault.BrowserFilter = CodContoANAAcqComDefault_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Gestisce l'evento di filtro del conto analitico, in caso di abilitazione gestisce anche la data di fine validità
        /// </summary>
        private void CodContoANAAcqComDefault_BrowserFilter(BrowserFilterArg arg)
        {
            // The flag is read each time the browser filters. When it is off, no condition is
            // added and every account is listed.
            if (Entity.AbilitaDataFineValidita)
            {
                // The pattern joins the two parameters below by their names with OR, so an account
                // passes if its end date is on or after the working date or has no end date. These
                // names must match the first argument of each DataParameter.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                // GreaterThanEqual keeps accounts whose validity ends on the working date itself.
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }
    }
}
