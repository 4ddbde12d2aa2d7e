/*
 * Wires the screen for the declarations-of-intent register report, whose only setup is creating
 * the report command in OnInit; it adds no validation, filters or data-change handling of its own.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class RegistroDichiarazioniIntentoManager : UIManagerBase
    {
        protected ReportCommand mServerCommand = null;

        #region Proprieta'
        public RegistroDichiarazioniIntentoEntity Entity { get { return this.mEntity as RegistroDichiarazioniIntentoEntity; } }
        #endregion Proprieta' 
       
        #region Inizializzazione 
        public RegistroDichiarazioniIntentoManager()
            : base()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
        }
        #endregion Inizializzazione
    }
}
