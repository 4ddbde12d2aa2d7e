using System;

namespace Pellarex.Engines
{
    /// <summary>
    /// Defines an observers for the Database Updater Engine
    /// </summary>
    public interface IDatabaseUpdaterLog
    {
        /// <summary>
        /// An event started
        /// </summary>
        /// <param name="input">Optional input of the event</param>
        /// <returns>An object bound to the event</returns>
        object StartEvent(object input = null);

        /// <summary>
        /// The current event ended
        /// </summary>
        /// <param name="successed">True if the event succeeded</param>
        void EndEvent(bool successed);

        /// <summary>
        /// The current section started
        /// </summary>
        /// <param name="name">The section name has a value of the UpdateSteps enumerator</param>
        void Section(string name);

        /// <summary>
        /// The message for the current running section
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="args">No value for default</param>
        void Info(string message, params object[] args);

        /// <summary>
        /// The message for the current running section
        /// </summary>
        /// <param name="message">The message to log</param>
        void Info(string message);

		/// <summary>
		/// The warning message for the current running section
		/// </summary>
		/// <param name="message">The message to log</param>
		void Warning(string message);

        /// <summary>
        /// The warning message for the current running section
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="args">No value for default</param>
        void Warning(string message, params object[] args);

        /// <summary>
        /// The SQL statement currently processed statement
        /// </summary>
        /// <param name="statement">The sql with parameters filled</param>
        void Sql(string statement);

        /// <summary>
        /// The SQL statement currently processed statement
        /// </summary>
        /// <param name="statement">The sql with parameters filled</param>
        /// <param name="args">No value for default</param>
        void Sql(string statement, params object[] args);

		/// <summary>
		/// Error occured in executing a step
		/// </summary>
		/// <param name="type">The type of the step, for example a Table</param>
		/// <param name="step">Nem of the step</param>
		/// <param name="ex">The exception that is traced</param>
		void Error(string type, string step, Exception ex);

		/// <summary>
		/// Unclassified error message
		/// </summary>
		/// <param name="message">Error message</param>
		void Error(string message);
    }
}
