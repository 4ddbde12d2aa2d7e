using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using System;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.ControlBehaviours.Command;
using Pellarex.EstroAF.ControlBehaviours.Core;

namespace Pellarex.EstroAF
{
	/// <summary>
	/// Comportamento per la gestione del controllo ChartBehaviour.
	/// </summary>
	public class ChartBehaviour : GenericBehaviour
    {
		/// <summary>
		/// Comando specifico della gestione di un controllo Chart.
		/// </summary>
		protected new ChartCommand Command
        {
            // The cast relies on CreateControlCommand below returning a ChartCommand.
            get { return (ChartCommand)base.Command; }
        }

        protected override ControlCommandBase CreateControlCommand()
        {
            return new ChartCommand(UICommandInvokerFactory.Create(this.CommandReceiver));
        }

		/// <summary>
		/// Ritorna l'oggetto sorgente di paginazione.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="propertyName"></param>		
		/// <returns></returns>
		public IPagerSource GetPagerSource(Type type, string propertyName)
        {
            // Type and property name are passed unchanged; the pager source is whatever the
            // command handler returns.
            return Command.GetPagerSource(type, propertyName);
        }
    }
}
