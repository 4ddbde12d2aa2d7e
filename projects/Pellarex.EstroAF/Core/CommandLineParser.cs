/*
 * Splits a command-line string into an argument array in one left-to-right pass, keeping the
 * current argument in a StringBuilder with two flags: whether a quote is open and whether an
 * argument has begun.
 */
using System.Collections.Generic;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Divide una riga di comando negli argomenti, con le regole di Windows: gli spazi separano,
    /// le virgolette raggruppano, "" dentro le virgolette è una virgoletta, e le barre rovesciate
    /// contano solo davanti a una virgoletta (2n barre + " danno n barre e aprono/chiudono,
    /// 2n+1 barre + " danno n barre e una virgoletta).
    /// </summary>
    public static class CommandLineParser
    {
        public static string[] SplitCommandLine(string commandLine)
        {
            List<string> args = new List<string>();
            if (string.IsNullOrEmpty(commandLine))
                return args.ToArray();

            StringBuilder current = new StringBuilder();
            bool inQuotes = false;
            // Marks that an argument exists even when it is empty, so a bare "" becomes an empty
            // argument rather than nothing.
            bool hasToken = false;
            int i = 0;
            while (i < commandLine.Length)
            {
                char c = commandLine[i];
                if (c == '\\')
                {
                    int slashes = 0;
                    while (i < commandLine.Length && commandLine[i] == '\\')
                    {
                        slashes++;
                        i++;
                    }
                    // Example: three backslashes before a quote (slashes 3) append one backslash
                    // and a literal quote and consume the quote; two append one backslash and
                    // leave the quote for the toggle below.
                    if (i < commandLine.Length && commandLine[i] == '"')
                    {
                        current.Append('\\', slashes / 2);
                        if (slashes % 2 == 1)
                        {
                            current.Append('"');
                            i++;
                        }
                    }
                    else
                    {
                        // Backslashes not followed by a quote are copied unchanged, so a trailing
                        // one, as in C:\dir\, is kept.
                        current.Append('\\', slashes);
                    }
                    hasToken = true;
                    continue;
                }

                if (c == '"')
                {
                    // Inside quotes a doubled quote adds one quote and stays inside, e.g. "a""b"
                    // gives a"b.
                    if (inQuotes && i + 1 < commandLine.Length && commandLine[i + 1] == '"')
                    {
                        current.Append('"');
                        i += 2;
                        continue;
                    }
                    inQuotes = !inQuotes;
                    hasToken = true;
                    i++;
                    continue;
                }

                if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    // Runs of whitespace outside quotes produce no empty arguments, because
                    // hasToken is already false after the first.
                    if (hasToken)
                    {
                        args.Add(current.ToString());
                        current.Clear();
                        hasToken = false;
                    }
                    i++;
                    continue;
                }

                current.Append(c);
                hasToken = true;
                i++;
            }

            // Adds the last argument; an unclosed quote simply runs to the end of the string.
            if (hasToken)
                args.Add(current.ToString());

            return args.ToArray();
        }
    }
}
