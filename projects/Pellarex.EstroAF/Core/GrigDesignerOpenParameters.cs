using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// Parametri per l'apertura del designer di griglia
	/// </summary>
	public class GrigDesignerOpenParameters
	{
		/// <summary>
		/// Unlike the other flags, this and UseSimpleMode default to true, so a caller setting
		/// nothing opens the simplified designer with this option allowed; every other Boolean
		/// starts false, and CustomizationOwner and RemoveColumnDelegate start null.
		/// </summary>
		public Boolean CanChangeOpenDetailInModalWin { get; set; } = true;

		/// <summary>
		/// Definisce se il designer che si sta aprendo è quello in modalità sviluppatore o semplificata
		/// </summary>
		public Boolean UseSimpleMode { get; set; } = true;

		/// <summary>
		/// Indica il proprietario della personalizzazioen che si sta aprendo
		/// </summary>
		public String CustomizationOwner { get; set; }

		/// <summary>
		/// True se il modello può essere cancellato
		/// </summary>
		public Boolean CanDelete { get; set; }

		/// <summary>
		/// Se True non permette di eseguire la save del modello se il proprietario è diverso
		/// </summary>
		public Boolean DisableSaveForOTherUser { get; set; }

		/// <summary>
		/// Usata per abilitare o no la modalità avanzata nel query designer.
		/// </summary>
		public Boolean EnableAdvancedSql { get; set; }

		/// <summary>
        /// Attributo che mi dice se il chiamante ha aperto il designer da SDK o da designer query
        /// </summary>
        public Boolean IsFromSDK { get; set; }

		/// <summary>
		/// Uso un delegate così evito le dipendenze dalla mappa
		/// </summary> 
        public Action<string, List<AbstractDefinition>, Action<Boolean>> RemoveColumnDelegate { get; set; }

		/// <summary>
		/// SE true vengono mostrati anche gli oggetti non inclusi nel modello
		/// </summary>
        public Boolean ShowNotIncluded { get; set; }
	}
}
