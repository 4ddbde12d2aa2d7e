/*
 * Drives the filter form of the job-order movements report. The Sottocommessa lookup is tied to
 * the chosen Commessa. It is locked while no job order is set, and it is refilled with that
 * order's default sub-order through the ReportCommand's AlbeTor. The DocumentiChiusiParzialmente
 * control follows the DocumentiAperti flag: it is editable only while that flag is set, and it is
 * reset to false when the flag is cleared.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	public class MovimentiCommesseReportManager : UIManagerBase
	{
		protected ReportCommand mServerCommand;

		#region Entita
		public MovimentiCommesseReportEntity Entity { get { return mEntity as MovimentiCommesseReportEntity; } }
		#endregion
				
		#region Descrittori

		public CodeControlDescriptor Sottocommessa { get; protected set; }

		public ControlDescriptor DocumentiChiusiParzialmente { get; protected set; }

		#endregion
		
		#region Membri di UIManagerBase

		public override void OnInit()
		{
			// This command must exist before any Commessa change, since OnDataChanged_Commessa
			// reads AlbeTor from it.
			mServerCommand = CreateCommand<ReportCommand>();

			Sottocommessa.ViewName = AnalisiAnaliticaViews.SottoCommesse;
			Sottocommessa.BrowserFilter = new Action<BrowserFilterArg>(Sottocommessa_BrowserFilter);

            // Starts read-only. OnDataLoaded does not change this, so the control stays locked
            // after load until DocumentiAperti changes.
            DocumentiChiusiParzialmente.IsReadOnly = true;
		}

		/// <summary>
		/// Only locks the sub-order here. Its value is left as loaded, and the default is applied
		/// only when Commessa changes.
		/// </summary>
		protected override void OnDataLoaded()
		{
			Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case AnalisiCommessaNames.Commessa:
					OnDataChanged_Commessa();
					break;
                case MovimentiCommesseReportEntity.DOCUMENTI_APERTI:
                    OnDataChanged_DocumentiAperti();
                    break;
			}
		}
		
		#endregion

        #region DataChanged helpers

        /// <summary>
        /// Partially closed documents apply only to open documents. Clearing DocumentiAperti locks
        /// the option and sets it to false, so it cannot stay true once it is hidden behind a lock.
        /// </summary>
        private void OnDataChanged_DocumentiAperti()
        {
            if (Entity.DocumentiAperti)
            {
                DocumentiChiusiParzialmente.IsReadOnly = false;
            }
            else
            {
                DocumentiChiusiParzialmente.IsReadOnly = true;
                Entity.DocumentiParzialmenteChiusi = false;
            }
        }

        /// <summary>
        /// A non-blank job order is read through AlbeTor, and its SottoCommessaDefault replaces the
        /// sub-order, or the sub-order is emptied when there is none. A blank or whitespace job
        /// order also empties it.
        /// </summary>
        private void OnDataChanged_Commessa()
		{
			Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                    Entity.Sottocommessa = string.Empty;
                }
            }
            else
            {
                Entity.Sottocommessa = string.Empty;
            }
		}

		#endregion

		#region Browser

		/// <summary>
		/// Filters ANAMatriceCommesse on CodCommessa equal to the job order currently on the
		/// entity.
		/// </summary>
		private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter(SottoCommessaNames.CodCommessa, SottoCommessaNames.CodCommessa, "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
		}

		#endregion
	}
}
