using System;

namespace OndaSetup.Helpers
{
    internal static class ConsoleHelper
    {
        #region Console Methods

        /// <summary>
        /// Metodo per stampare un'informazione sulla console
        /// </summary>
        /// <param name="message">messaggio da stampare</param>
        public static void Info(string message)
        {
            Console.Out.WriteLine(message);
        }

        /// <summary>
        /// Metodo per stampare un'errore sulla console
        /// </summary>
        /// <param name="message">messaggio da stampare</param>
        public static void Error(string message)
        {
            // The previous color is saved first so the finally block restores it even if the write
            // throws; otherwise later console output would stay red.
            ConsoleColor foregroundColor = Console.ForegroundColor;
            try
            {
                Console.ForegroundColor = ConsoleColor.DarkRed;
                Console.Error.WriteLine(message);
            }
            finally
            {
                Console.ForegroundColor = foregroundColor;
            }
        }

        /// <summary>
        /// Metodo per stampare un avviso sulla console
        /// </summary>
        /// <param name="message">messaggio da stampare</param>
        public static void Warning(string message)
        {
            // Same save-and-restore as Error, but warnings go to standard output, not standard
            // error.
            ConsoleColor foregroundColor = Console.ForegroundColor;
            try
            {
                Console.ForegroundColor = ConsoleColor.DarkYellow;
                Console.Out.WriteLine(message);
            }
            finally
            {
                Console.ForegroundColor = foregroundColor;
            }
        }

        /// <summary>
        /// Metodo da invocare prima di uscire dalla console (operazione terminata). Se la setup è in modalità interattiva, lo script attende la pressione di un tasto prima di uscire.
        /// </summary>
        /// <param name="yesToAllQuestions">routine eseguita in modalità <code>quiet</code> ?</param>
        public static void WaitForExitKey(bool yesToAllQuestions)
        {
            // The prompt is printed in both modes, but only interactive runs wait for a key, so
            // unattended runs never block on input.
            Console.WriteLine("Operazione terminata. Premere un tasto per uscire...");

            if (!yesToAllQuestions)
                Console.ReadKey();
        }

        #endregion

        #region Console Params Parsing

        /// <summary>
        /// Converte un argomento da linea di comando del tipo booleano interpretando bool.TrueString e bool.FalseString come valori speciali.
        /// I valori ammessi sono "True", "TRUE", "true", "False", "FALSE", "false", "Y", "y", "N", "n", "1", "0"
        /// </summary>
        /// <param name="arg">valore stringa da convertire</param>
        /// <param name="noValue">stringa che si presenta se il valore non è specificato</param>
        /// <exception cref="NotSupportedException"></exception>
        public static bool ParseBooleanArg(string arg, string noValue)
        {
            // A missing option counts as false, while an option given with no value (arg equal to
            // noValue) counts as true.
            if (arg is null)
                return false;

            if (arg == noValue)
                return true;

            // bool.TryParse accepts "true" and "false" in any letter case; every other value falls
            // through to the switch.
            if (bool.TryParse(arg, out bool result))
                return result;

            switch (arg.ToLower())
            {
                case "0":
                    return false;

                case "1":
                    return true;

                case "n":
                    return false;

                case "y":
                    return true;

                // Any other text throws rather than defaulting, so a mistyped option stops the run
                // instead of silently becoming false.
                default:
                    throw new NotSupportedException($"Valore \"{arg}\" non valido per un parametro di tipo booleano");
            }
        }

        #endregion

    }
}
