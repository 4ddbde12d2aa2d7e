/*
 * Two report functions that keep state between evaluations in stores requested from
 * ReportDAL.GetOrAddCustomFunctionStoredValue with a category string and the rid operand. Settot
 * keeps a running decimal total per name and returns it, with an option to zero the total
 * afterwards. ValueChanged remembers the last value seen per field and returns whether the new
 * value differs. Name lookups in both stores ignore case. Results therefore depend on the order in
 * which rows are evaluated for the same rid.
 */
using DevExpress.XtraReports.Expressions;
using System;
using System.Collections.Concurrent;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    class Settot : ReportCustomFunctionOperatorBase
    {
        public override string Name => "Settot";
        public override string FunctionCategory => "Custom";
        public override string Description => "Settot(rid, name, value, [reset = false])";

        public override bool IsValidOperandCount(int count)
        {
            return count >= 3 && count <= 4;
        }
        public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return true;
        }

        public override int MaxOperandCount => 4;
        public override int MinOperandCount => 3;

        public override object Evaluate(params object[] operands)
        {
            var rid = Convert.ToString(operands[0]);
            var name = Convert.ToString(operands[1]);
            // Convert.ToDecimal turns null into 0, so a null value leaves the total as it is.
            var value = Convert.ToDecimal(operands[2]);

            bool reset = false;
            if (operands.Length > 3)
            {
                // The optional fourth operand controls the reset; with three operands the total
                // keeps growing.
                reset = Convert.ToBoolean(operands[3]);
            }

            // The factory supplies a case-insensitive map when none exists yet, and this map holds
            // the totals for every name under this rid.
            var totMap = ReportDAL.GetOrAddCustomFunctionStoredValue("CustomFxVar", rid, _ =>
                new ConcurrentDictionary<string, decimal>(StringComparer.OrdinalIgnoreCase));

            // Example: values 5 then 3 for "Tot" return 5 then 8; if the second call passes reset
            // true, it still returns 8, stores 0, and a following value of 2 returns 2.
            if (totMap.ContainsKey(name)) totMap[name] += value;
            else totMap[name] = value;

            var res = totMap[name];

            // The reset happens after res is read, so the returned total includes the current
            // value.
            if (reset) totMap[name] = decimal.Zero;

            return res;

        }

        public override Type ResultType(params Type[] operands)
        {
            return typeof(object);
        }
    }


    class ValueChanged : ReportCustomFunctionOperatorBase
    {
        public override string Name => "ValueChanged";
        public override string FunctionCategory => "Custom";
        public override string Description => "ValueChanged(rid, fieldName, type, value)";

        public override bool IsValidOperandCount(int count)
        {
            return count == 4;
        }
        public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return true;
        }

        public override int MaxOperandCount => 4;
        public override int MinOperandCount => 4;

        /// <summary>
        /// Holds the last value seen for one field, kept as text once a real value arrives.
        /// </summary>
        private class FieldInfo
        {
            public string Name { get; set; }
            public Object Value { get; set; }
        }

        public override object Evaluate(params object[] operands)
        {
            var rid = Convert.ToString(operands[0]);
            var valueMap =
                ReportDAL.GetOrAddCustomFunctionStoredValue("ValueChanged", rid, _ => new ConcurrentDictionary<string, FieldInfo>(StringComparer.OrdinalIgnoreCase));

            var fieldName = Convert.ToString(operands[1]);
            var fieldType = Convert.ToString(operands[2]);
            var fieldValue = operands[3];

            // A field seen for the first time starts with the "noValue" marker, so its first real
            // value counts as changed.
            var fieldInfo = valueMap.GetOrAdd(fieldName, _ => new FieldInfo() { Name = fieldName, Value = "noValue" });
            // Only the type operand "log" turns on logging, which appends a line to the file for
            // each branch below.
            bool doLog = fieldType == "log";
            string logFile = "c:\\temp\\valueChanged.txt";

            // Both sides are compared as strings, so 1 and "1" count as equal.
            var valueS = Convert.ToString(fieldValue);
            var valueFromMap = Convert.ToString(fieldInfo.Value);


            // "-1" acts as a reset: the marker is restored and false is returned. Example: A, A,
            // -1, A returns true, false, false, true.
            if (valueS == "-1")
            {
                if (doLog)
                    File.AppendAllText(logFile, fieldName + " - reset - Not changed " + valueFromMap + " " + valueS + Environment.NewLine);

                fieldInfo.Value = "noValue";
                return false;

            }
            else
            {
                if (valueS != valueFromMap)
                {

                    if (doLog)
                        File.AppendAllText(logFile, fieldName + " - changed " + valueFromMap + " " + valueS + Environment.NewLine);

                    // The new text is stored so the next call compares against it.
                    fieldInfo.Value = valueS;
                    return true;

                }
                else
                {
                    if (doLog)
                        File.AppendAllText(logFile, fieldName + " - not changed " + valueFromMap + " " + valueS + Environment.NewLine);
                    return false;
                }
            }
        }

        public override Type ResultType(params Type[] operands)
        {
            return typeof(bool);
        }
    }
}
