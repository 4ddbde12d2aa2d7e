/*
 * Sets up the filter screen of a report. OnInit creates the report command and binds the area and
 * customer lookups to their views, and after each load the month combo hides the value 0.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Core;

namespace Pellarex.Operativi
{
    public class FatturatoAcquistatoManager : CategorieArticoliRptManager
    {
        #region Private Member

        protected ReportCommand bw;
        #endregion

        #region Properties

        public FatturatoAcquistatoEntity Entity
        {
            get
            {
                // Yields null rather than throwing when the entity is of another type.
                return (mEntity as FatturatoAcquistatoEntity);
            }
        }

        
        public CodeControlDescriptor Anagrafica { get; protected set; }
        public CodeControlDescriptor Area { get; protected set; }
        public CodeControlDescriptor Categoria { get; protected set; }
        public ComboControlDescriptor Mese { get; protected set; }
        public ControlDescriptor IncludiFatture { get; protected set; }
        #endregion

        #region Public Method


        public override void OnInit()
        {
            base.OnInit();

            //--Command Initializations 
            bw = CreateCommand<ReportCommand>();

            Area.ViewName = "Aree"; 
            Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Anagrafica.ViewName = "AnagraficaClienti";
                      
        }


        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Runs after every load, keeping 0 out of the month choices shown to the user.
            Mese.HiddenValues.Add(0);
        }

        #endregion
    }
}
