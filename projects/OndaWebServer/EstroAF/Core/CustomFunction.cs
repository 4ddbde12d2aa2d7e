/*
 * Two report expression functions with fixed operand counts that accept any operand type and
 * convert on evaluation. FormatDate renders one value as a dd/MM/yyyy string, and FormatNumber
 * renders a value with a chosen number of decimals. Neither throws: a missing operand or a failed
 * conversion becomes the returned string, so the text shows up in the report output in place of a
 * formatted value.
 */
using DevExpress.XtraReports.Expressions;
using System;
using System.Collections.Concurrent;

namespace Pellarex.EstroAF.Core
{
    class FormatDate : ReportCustomFunctionOperatorBase
    {
        public override string Name => "FormatDate";
        public override string FunctionCategory => "Custom";
        public override string Description => "FormatDate(fieldValue)";

        public override bool IsValidOperandCount(int count)
        {
            return count == 1;
        }
        public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return true;
        }

        public override int MaxOperandCount => 1;
        public override int MinOperandCount => 1;

        public override object Evaluate(params object[] operands)
        {
            // The guard returns a message string rather than throwing, so the result type stays
            // string.
            if (operands.Length < 1)
            {
                return "Il metodo richiede almeno un operando.";
            }

            try
            {
                // Convert.ToDateTime turns null into DateTime.MinValue, so a null field prints as
                // 01/01/0001, while DBNull or an unparsable string ends in the catch below.
                DateTime myDate = Convert.ToDateTime(operands[0]);
                // In a custom format "/" is the current culture's date separator, so the output
                // can differ from a literal slash.
                return myDate.ToString("dd/MM/yyyy");
            }
            catch (Exception ex)
            {
                // The exception text becomes the function result, so the report cell shows the
                // conversion error.
                return ex.Message;
            }
        }

        public override Type ResultType(params Type[] operands)
        {
            return typeof(string);
        }
    }




    class FormatNumber : ReportCustomFunctionOperatorBase
    {
        public override string Name => "FormatNumber";
        public override string FunctionCategory => "Custom";
        public override string Description => "FormatNumber(fieldValue, decimalPlaces)";

        public override bool IsValidOperandCount(int count)
        {
            return count == 2;
        }
        public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return true;
        }

        public override int MaxOperandCount => 2;
        public override int MinOperandCount => 2;

        public override object Evaluate(params object[] operands)
        {
            if (operands.Length < 2)
            {
                return "Il metodo richiede almeno due operandi.";
            }

            try
            {
                // Convert.ToDecimal turns null into 0, so an empty field formats as zero.
                decimal number = Convert.ToDecimal(operands[0]);
                int decimalPlaces = Convert.ToInt32(operands[1]);

                // Example: a value of 1234.5 with 2 places gives the standard "N2" format, which
                // renders 1,234.50 with the current culture's separators.
                return number.ToString($"N{decimalPlaces}");
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public override Type ResultType(params Type[] operands)
        {
            return typeof(string);
        }
    }

}
