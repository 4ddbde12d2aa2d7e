/*
 * Backs a modal screen that edits Intrastat period settings in bulk. The two period combos start
 * locked and are unlocked by their matching Modifica flags, and the Ok action sends the entity to
 * the server and stores the reply.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class ModificaMassivaParamIntraManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

	    public ModificaMassivaParamIntraEntity Entity => (ModificaMassivaParamIntraEntity)mEntity;

public ComboControlDescriptor PeriodoCessioni { get; protected set; }

public ComboControlDescriptor PeriodoAcquisti { get; protected set; }

		public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ModalCommand>();
            // Singolo is removed from the choices of both period combos. Both combos start
            // read-only until the user sets their flag.
            PeriodoCessioni.HiddenValues.Add((int)TipoPeriodicitaIntrastat.Singolo);
            PeriodoAcquisti.HiddenValues.Add((int)TipoPeriodicitaIntrastat.Singolo);
            PeriodoCessioni.IsReadOnly = true;
            PeriodoAcquisti.IsReadOnly = true;
        }
        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                // Only Ok reaches the server, under the same action name, and its return value is
                // kept in Entity.Result.
                Entity.Result = this.mServerCommand.ExecuteAction("Ok", Entity);
            }
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "ModificaCessioni":
                    // Each period combo is editable exactly while its flag is true. For example,
                    // setting ModificaCessioni to true unlocks PeriodoCessioni and leaves
                    // PeriodoAcquisti unchanged.
                    PeriodoCessioni.IsReadOnly = !Entity.ModificaCessioni;
                    break;
                case "ModificaAcquisti":
                    PeriodoAcquisti.IsReadOnly = !Entity.ModificaAcquisti;
                    break;
                default:
                    break;
            }
        }
    }
}
