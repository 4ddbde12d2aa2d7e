// Stand-in for the Expression class of mXparser (org.mariuszgromada.math.mxparser, the math
// expression parser), which no package registry serves here. Only what the project calls is
// declared: the constructor from the expression text, checkSyntax and getErrorMessage, used by
// DistintaBase's FormulaParser to check the formulas of a neutral bill of materials. The syntax
// check is a recursive-descent parser of mXparser's common syntax: numbers, parentheses, the
// operators + - * / # ^, the comparisons = == != <> ~= < > <= >=, the logical && & || | and the
// negation ~, the constants pi and e and the usual functions (if, iff, min, max, abs, round,
// floor, ceil, sqrt, ln, log, log10, exp, sgn, mod, not). It computes no value.
namespace org.mariuszgromada.math.mxparser
{
    using System.Collections.Generic;
    using System.Globalization;

    public class Expression
    {
        /// <summary>
        /// Only these functions are known here, so any other function that mXparser provides, such
        /// as sin or cos, ends in the unknown-token error, though mXparser accepts it.
        /// </summary>
        private static readonly Dictionary<string, int[]> Funzioni = new Dictionary<string, int[]>
        {
            // name -> minimum and maximum number of arguments (-1: no maximum)
            { "if", new[] { 3, 3 } },
            { "iff", new[] { 2, -1 } },
            { "min", new[] { 1, -1 } },
            { "max", new[] { 1, -1 } },
            { "abs", new[] { 1, 1 } },
            { "round", new[] { 2, 2 } },
            { "floor", new[] { 1, 1 } },
            { "ceil", new[] { 1, 1 } },
            { "sqrt", new[] { 1, 1 } },
            { "ln", new[] { 1, 1 } },
            { "log", new[] { 2, 2 } },
            { "log10", new[] { 1, 1 } },
            { "exp", new[] { 1, 1 } },
            { "sgn", new[] { 1, 1 } },
            { "mod", new[] { 2, 2 } },
            { "not", new[] { 1, 1 } },
        };

        /// <summary>
        /// Only pi and e pass as bare names here, so every other built-in constant of mXparser is
        /// rejected as an unknown token.
        /// </summary>
        private static readonly HashSet<string> Costanti = new HashSet<string> { "pi", "e" };

        private readonly string mExpressionString;
        private string mErrorMessage = string.Empty;
        private List<string> mTokens;
        private int mPos;

        public Expression(string expressionString)
        {
            this.mExpressionString = expressionString ?? string.Empty;
        }

        /// <summary>
        /// True when the expression is well formed; otherwise false, and getErrorMessage tells why.
        /// </summary>
        public bool checkSyntax()
        {
            this.mErrorMessage = string.Empty;
            try
            {
                this.mTokens = Tokenize(this.mExpressionString);
                this.mPos = 0;
                if (this.mTokens.Count == 0)
                {
                    throw new SyntaxException("Expression is empty.");
                }
                this.ParseOr();
                if (this.mPos < this.mTokens.Count)
                {
                    throw new SyntaxException("Unexpected token '" + this.mTokens[this.mPos] + "' at position " + this.mPos + ".");
                }
                this.mErrorMessage = "No errors.";
                return true;
            }
            catch (SyntaxException ex)
            {
                this.mErrorMessage = "[" + this.mExpressionString + "]: " + ex.Message;
                return false;
            }
        }

        public string getErrorMessage()
        {
            return this.mErrorMessage;
        }

        private static List<string> Tokenize(string s)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    int start = i;
                    while (i < s.Length && char.IsDigit(s[i])) i++;
                    if (i < s.Length && s[i] == '.')
                    {
                        i++;
                        while (i < s.Length && char.IsDigit(s[i])) i++;
                    }
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E') && i + 1 < s.Length
                        && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < s.Length && char.IsDigit(s[i + 2]))))
                    {
                        i += 2;
                        while (i < s.Length && char.IsDigit(s[i])) i++;
                    }
                    tokens.Add(s.Substring(start, i - start));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                    tokens.Add(s.Substring(start, i - start));
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    if (two == "&&" || two == "||" || two == "==" || two == "!=" || two == "<>" || two == "~=" || two == "<=" || two == ">=")
                    {
                        tokens.Add(two);
                        i += 2;
                    }
                    else if ("+-*/#^()=<>&|~,".IndexOf(c) >= 0)
                    {
                        tokens.Add(c.ToString());
                        i++;
                    }
                    else
                    {
                        throw new SyntaxException("Invalid character '" + c + "' at position " + i + ".");
                    }
                }
            }
            return tokens;
        }

        private string Peek()
        {
            return this.mPos < this.mTokens.Count ? this.mTokens[this.mPos] : null;
        }

        private string Next()
        {
            if (this.mPos >= this.mTokens.Count)
            {
                throw new SyntaxException("Unexpected end of expression.");
            }
            return this.mTokens[this.mPos++];
        }

        private void Expect(string token)
        {
            string t = this.Next();
            if (t != token)
            {
                throw new SyntaxException("Expected '" + token + "' but found '" + t + "' at position " + (this.mPos - 1) + ".");
            }
        }

        private void ParseBinary(System.Action operand, params string[] operators)
        {
            operand();
            while (this.Peek() != null && System.Array.IndexOf(operators, this.Peek()) >= 0)
            {
                this.mPos++;
                operand();
            }
        }

        private void ParseOr() { this.ParseBinary(this.ParseAnd, "||", "|"); }

        private void ParseAnd() { this.ParseBinary(this.ParseComparison, "&&", "&"); }

        private void ParseComparison() { this.ParseBinary(this.ParseAdditive, "=", "==", "!=", "<>", "~=", "<", ">", "<=", ">="); }

        private void ParseAdditive() { this.ParseBinary(this.ParseMultiplicative, "+", "-"); }

        private void ParseMultiplicative() { this.ParseBinary(this.ParsePower, "*", "/", "#"); }

        private void ParsePower() { this.ParseBinary(this.ParseUnary, "^"); }

        private void ParseUnary()
        {
            string t = this.Peek();
            if (t == "-" || t == "+" || t == "~")
            {
                this.mPos++;
                this.ParseUnary();
                return;
            }
            this.ParsePrimary();
        }

        private void ParsePrimary()
        {
            string t = this.Next();
            if (t == "(")
            {
                this.ParseOr();
                this.Expect(")");
            }
            else if (char.IsDigit(t[0]) || t[0] == '.')
            {
                double value;
                if (!double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    throw new SyntaxException("Invalid number '" + t + "'.");
                }
            }
            else if (char.IsLetter(t[0]) || t[0] == '_')
            {
                int[] arity;
                if (Funzioni.TryGetValue(t, out arity))
                {
                    this.Expect("(");
                    int count = 0;
                    if (this.Peek() != ")")
                    {
                        this.ParseOr();
                        count++;
                        while (this.Peek() == ",")
                        {
                            this.mPos++;
                            this.ParseOr();
                            count++;
                        }
                    }
                    this.Expect(")");
                    if (count < arity[0] || (arity[1] >= 0 && count > arity[1]))
                    {
                        throw new SyntaxException("Wrong number of arguments (" + count + ") for function '" + t + "'.");
                    }
                }
                else if (!Costanti.Contains(t))
                {
                    throw new SyntaxException("Unknown token '" + t + "'.");
                }
            }
            else
            {
                throw new SyntaxException("Unexpected token '" + t + "' at position " + (this.mPos - 1) + ".");
            }
        }

        private class SyntaxException : System.Exception
        {
            public SyntaxException(string message) : base(message)
            {
            }
        }
    }
}
