/*
 * Turns XML definitions of formatting triggers into trigger, condition and setter objects.
 * DefineFormatConditions walks a list of trigger elements and passes each one to
 * DefineConditionTrigger. That method reads the trigger's Property attribute and builds one
 * condition per child element through DefineFormatCondition, which calls DefineConditionSetter to
 * attach the setters found under the condition element. Any element outside the expected shape
 * raises an exception with a localized message, so one bad node stops the whole read. The
 * resolveUserVariable flag is passed down through every level and decides whether SetFormatInfo
 * setters are applied, while GetValueByDataType separately converts an attribute string into a
 * typed value, optionally after resolving a "$" user variable.
 */
using Pellarex.EstroAF.Core;  
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Linq.Expressions;
using System.Data;
using System.Data.Common;


namespace Pellarex.EstroAF.Builder
{
    /// <summary>
    /// Fornisce i metodi per la lettura dei nodi XML delle condizioni di formattazione definiti dalla configurazione EstroAF
    /// </summary>
    public class FormatConditionBuilder
    {

        #region Methods
        /// <summary>
        /// Returns null, not an empty list, when the node list is null; comment nodes are skipped,
        /// and any other node that is not an element named "trigger" (compared case-insensitively)
        /// stops the read with an exception.
        /// </summary>
        private static List<IConditionTrigger> DefineFormatConditions(XmlNodeList list, bool resolveUserVariable)
        {
            List<IConditionTrigger> triggers = null;
            if (list != null)
            {
                triggers = new List<IConditionTrigger>();
                foreach (XmlNode trigger in list)
                {
                    if (trigger.NodeType == XmlNodeType.Comment)
                        continue;


                    if (trigger.NodeType == XmlNodeType.Element && trigger.Name.ToLower() == "trigger")
                    {
                        IConditionTrigger c = DefineConditionTrigger(trigger, resolveUserVariable);
                        triggers.Add(c);
                    }
                    else
                    {
                        throw new Exception(new TextItem("L'elemento <{0}> non è supportato. Controllare la definizione dei Trigger di formattazione", -1, trigger.Name).Text);
                    }
                }
            }
            return triggers;
        }

        /// <summary>
        /// The trigger element's own name is passed down as the trigger type for error messages,
        /// and its Property attribute is required: if it is missing, reading Value fails with a
        /// NullReferenceException.
        /// </summary>
        private static ConditionTrigger DefineConditionTrigger(XmlNode conditionNode, bool resolveUserVariable)
        {
            string conditionType = conditionNode.Name;
            ConditionTrigger trigger = new ConditionTrigger();
            trigger.PropertyName= conditionNode.Attributes["Property"].Value;
            List<ICondition> conditions = new List<ICondition>();
            foreach (XmlNode childCondition in conditionNode.ChildNodes)
            {
                if (childCondition.NodeType == XmlNodeType.Comment)
                    continue;


                // Children are accepted when their name ends with "condition" in any letter case,
                // but DefineFormatCondition matches names case-sensitively, so an element such as
                // <highlightcondition> passes here and adds a null entry to the conditions list.
                if (childCondition.NodeType == XmlNodeType.Element && childCondition.Name.ToLower().EndsWith("condition"))
                {
                    conditions.Add(DefineFormatCondition(conditionType, childCondition, resolveUserVariable));
                }
                else
                {
                    throw new Exception(new TextItem("L'elemento <{0}> non è supportato. Controllare la definizione del Trigger di formattazione <{1}> sulla proprietà '{2}'", -1, childCondition.Name, conditionType, trigger.PropertyName).Text);
                }
            }
            trigger.Conditions = conditions;
            return trigger;
        }

        /// <summary>
        /// Reads the optional Value, Value2 and Operator attributes (missing ones become null),
        /// creates the condition type named by the element and attaches its setters; an element
        /// name other than the two handled returns null.
        /// </summary>
        private static ICondition DefineFormatCondition(string name, XmlNode conditionNode, bool resolveUserVariable)
        {
            string conditionType = conditionNode.Name;
            string value = conditionNode.Attributes["Value"] != null ? conditionNode.Attributes["Value"].Value : null;
            string value2 =  conditionNode.Attributes["Value2"] != null ? conditionNode.Attributes["Value2"].Value : null;
            string operatorValue = conditionNode.Attributes["Operator"] != null ? conditionNode.Attributes["Operator"].Value: null;
            string formatInfoName =  conditionNode.Attributes["FormatInfo"] != null ? conditionNode.Attributes["FormatInfo"].Value : null;


            AbstractCondition condition = null;
            Operator o = default(Operator);
            switch (conditionType)
            {
                case "DefinitionCondition":
                    // For DefinitionCondition the operator is optional: a missing or unrecognised
                    // name makes Enum.TryParse fail and leaves o at the enum's default value.
                    Enum.TryParse(operatorValue, out o);
                    condition = new DefinitionCondition(value, value2, o);
                    DefineConditionSetter(condition, conditionNode, resolveUserVariable);
                    break;                
                case "HighlightCondition":
                    // HighlightCondition requires an Operator attribute, but only its presence is
                    // checked; an unrecognised operator name still falls back to the default
                    // value.
                    if (string.IsNullOrEmpty(operatorValue))
                        throw new Exception("Specificare l'operatore da utilizzare per HighlightCondition");
                    Enum.TryParse(operatorValue, out o);
                    condition = new HighlightCondition(value, value2, o);
                    DefineConditionSetter(condition, conditionNode, resolveUserVariable);
                    break;                
            }
            return condition;
        }

        /// <summary>
        /// A value starting with "$" and longer than one character is read as a user-context
        /// variable name, e.g. "$Region" looks up "Region". Every "$" is removed, not only the
        /// first ("$A$B" looks up "AB"), and the result is cast to string, so a non-string value
        /// throws InvalidCastException. Other values and a lone "$" come back unchanged.
        /// </summary>
        private static string GetUserContextData(string variable)
        {
            if (!string.IsNullOrEmpty(variable) && variable.StartsWith("$") && variable.Length > 1)
            {
                variable = (string)UserContext.Current.GetData(variable.Replace("$", ""));
            }
            return variable;
        }

        /// <summary>
        /// Converts an attribute string into the CLR value for the given DataType; when
        /// resolveUserVariable is set, a "$name" value is first replaced by the user-context
        /// variable of that name.
        /// </summary>
        internal static object GetValueByDataType(DataType type, string xmlAttrValue, bool resolveUserVariable)
        {
            object valueOut = null;
            string variable = xmlAttrValue;
            if(resolveUserVariable)
                variable = GetUserContextData(xmlAttrValue);

            // Null or empty text, including a user variable that resolved to null, yields
            // DBHelper's default for the type instead of a parsed value.
            if (!string.IsNullOrEmpty(variable))
            {
                switch (type)
                {
                    case DataType.String:
                        valueOut = variable;
                        break;                
                    case DataType.Date:
                        // Dates must match day/month/four-digit year exactly, and any mismatch
                        // throws FormatException; because the provider is null, the "/" in the
                        // pattern stands for the current culture's date separator.
                        valueOut = DateTime.ParseExact(variable, "dd/MM/yyyy", null);
                        break;
                    case DataType.Int:
                        // The numeric and boolean conversions use the current culture for decimal
                        // and group separators and throw on text they cannot parse.
                        valueOut = System.Convert.ToInt32(variable);
                        break;
                    case DataType.Double:
                        valueOut = System.Convert.ToDouble(variable);
                        break;
                    case DataType.Decimal:
                        valueOut = System.Convert.ToDecimal(variable);
                        break;
                    case DataType.Boolean:
                        valueOut = System.Convert.ToBoolean(variable);
                        break;
                    case DataType.Binary:
                        // Binary values are rejected outright, and DataType members not listed
                        // here fall to default and return null.
                        throw new Exception(new TextItem("{0} è un tipo non supportato per i valori delle condizioni", -1, type.ToString()).Text);
                    default:
                        break;
                }
            }
            else
            {
                valueOut = DBHelper.GetDefaultValue(type);
            }
            return valueOut;
        }

        /// <summary>
        /// Walks the element children of a condition node and turns each recognised setter element
        /// into a setter attached to the condition; comments and text children are ignored.
        /// </summary>
        private static void DefineConditionSetter(AbstractCondition condition, XmlNode xmlCondition, bool resolveUserVariable)
        {
            XmlNodeList setterNodes = xmlCondition.ChildNodes;
            // The owning trigger's Property attribute is read only to name the property in error
            // messages, so the condition node must have a parent that carries it.
            string entityMemeberName = xmlCondition.ParentNode.Attributes["Property"].Value;
            PropertySetter conditionSetter = null;
            IconSetter iconSetter = null;
            string color = null;
            string targetProperty = null;
            string wholerow = null;
            bool isWholeRow = false;
            FormatInfoPropertySetter fiSetter = null;
            foreach (XmlNode setterNode in setterNodes)
            {
                if (setterNode.NodeType != XmlNodeType.Element)
                    continue;
                // TargetProperty defaults to empty and WholeRow to "False" on each setter, so
                // values never carry over from the previous setter node.
                targetProperty= setterNode.Attributes["TargetProperty"] != null ? setterNode.Attributes["TargetProperty"].Value : string.Empty;
                wholerow = setterNode.Attributes["WholeRow"] != null ? setterNode.Attributes["WholeRow"].Value : "False";

                // bool.TryParse accepts "true" or "false" in any letter case; anything else, such
                // as "1" or "yes", raises an error naming the setter.
                if (!bool.TryParse(wholerow, out isWholeRow))
                    throw new Exception(new TextItem("Il valore '{0}' dell'attributo 'WholeRow' non è valido. Controllare la definizione del setter <{1}> della condizione <{2}> per la proprietà '{3}'.", -1, wholerow, setterNode.Name, condition.GetType().Name, entityMemeberName).Text);

                // Conditions whose exact type is neither DefinitionCondition nor
                // HighlightCondition may not use TargetProperty or WholeRow.
                if (condition.GetType() != typeof(DefinitionCondition) && condition.GetType() != typeof(HighlightCondition))
                {
                    if (!string.IsNullOrEmpty(targetProperty))
                        throw new Exception(new TextItem("Non è consentito definire una proprietà target ({3}) il setter <{0}> della condizione <{1}> per la proprietà '{2}' ", -1, setterNode.Name, condition.GetType().Name, entityMemeberName, targetProperty).Text);

                    if (isWholeRow)
                        throw new Exception(new TextItem("Non è consentito utilizzare su tutta la riga il setter <{0}> della condizione <{1}> della proprietà '{2}'", -1, setterNode.Name, condition.GetType().Name, entityMemeberName).Text);
                }


                // A setter targets either a named property or the whole row: TargetProperty
                // together with WholeRow="true" is rejected.
                if (isWholeRow && !string.IsNullOrEmpty(targetProperty))
                    throw new Exception(new TextItem("Definire una proprietà target nell'attributo TargetProperty oppure indicare il valore 'true' nell'attributo WholeRow del setter <{0}> definito per la condizione <{1}> della proprietà '{2}'", -1, setterNode.Name, condition.GetType().Name, entityMemeberName).Text);
            
                switch (setterNode.Name)
                {
                    case "SetBackground":
                        // The guard passes for a HighlightCondition or any condition whose exact
                        // type is not DefinitionCondition, so a DefinitionCondition reaches the
                        // error branch; SetForeground, SetFont and SetIcon use the same guard.
                        if(condition.GetType() != typeof(DefinitionCondition) || condition is HighlightCondition)
                        {                        
                            color = setterNode.Attributes["Color"] != null ? setterNode.Attributes["Color"].Value : null;
                            conditionSetter = new PropertySetter(PropertySetterNames.Background, color, targetProperty, isWholeRow);
                            condition.AddConditionSetter(conditionSetter);
                        }
                        else
                        {
                            throw new Exception(new TextItem("Non è possibile utilizzare un setter <SetBackground> con condizione <{0}> della proprietà '{1}'", 1, condition.GetType().Name, entityMemeberName).Text);
                        }
                        break;
                    case "SetForeground":
                        if (condition.GetType() != typeof(DefinitionCondition) || condition is HighlightCondition)
                        {                            
                            color = setterNode.Attributes["Color"] != null ? setterNode.Attributes["Color"].Value : null;
                            conditionSetter = new PropertySetter(PropertySetterNames.Foreground, color, targetProperty, isWholeRow);
                            condition.AddConditionSetter(conditionSetter);
                        }
                        else
                        {
                            throw new Exception(new TextItem("Non è possibile utilizzare un setter <SetForeground> con condizione <{0}> della proprietà '{1}'", 1, condition.GetType().Name, entityMemeberName).Text);
                        }
                        break;
                    case "SetFont":
                        if (condition.GetType() != typeof(DefinitionCondition) || condition is HighlightCondition)
                        {                  
                            // SetFont takes its value from the Weight attribute and stores it in
                            // the same local used for colours.
                            color = setterNode.Attributes["Weight"] != null ? setterNode.Attributes["Weight"].Value : null;
                            conditionSetter = new PropertySetter(PropertySetterNames.Font, color, targetProperty, isWholeRow);
                            condition.AddConditionSetter(conditionSetter);
                        }
                        else
                        {
                            throw new Exception(new TextItem("Non è possibile utilizzare un setter <SetFont> con condizione <{0}> della proprietà '{1}'", 1, condition.GetType().Name, entityMemeberName).Text);
                        }
                        break;
                    case "SetIcon":
                        if(condition.GetType() != typeof(DefinitionCondition) || condition is HighlightCondition)
                        {                        
                            // SetIcon needs both ImageAssemblyFile and Image attributes, and a
                            // missing one fails with NullReferenceException; only the whole-row
                            // flag is passed on, not TargetProperty.
                            iconSetter = new IconSetter(setterNode.Attributes["ImageAssemblyFile"].Value, setterNode.Attributes["Image"].Value);
                            iconSetter.EntireRow= isWholeRow;               
                            condition.AddConditionSetter(iconSetter);
                        }
                        else
                        {
                            throw new Exception(new TextItem("Non è possibile utilizzare un setter <SetIcon> con condizione <{0}> della proprietà '{1}'della proprietà '{1}'", 1, condition.GetType().Name, entityMemeberName).Text);
                        }
                        break;
                    case "SetFormatInfo":
                        // Without user-variable resolution SetFormatInfo elements are skipped, and
                        // continue moves straight to the next setter node.
                        if (resolveUserVariable == false)
                            continue;
                        if (condition is DefinitionCondition)
                        {
                            foreach (XmlAttribute att in setterNode.Attributes)
                            {
                                // Each attribute of SetFormatInfo is handled separately:
                                // FormatInfoName (any letter case) selects a named FormatInfo from
                                // the current user context, and every other attribute becomes a
                                // single-property setter.
                                if (att.Name.ToLower() == "formatinfoname")
                                {
                                    string name = att.Value;
                                    if (string.IsNullOrWhiteSpace(name))
                                        throw new Exception("SetFormatInfo richiede un valore nell'attributo FormatInfoName quando definito, controllare la defizione");
                                    FormatInfo fi= UserContext.Current.FormatInfoList[name];
                                    if (fi == null)
                                        throw new Exception(string.Format("Il valore '{0}' dell'attributo FormatInfo per il setter SetFormatInfo, condizione <{1}>, proprietà '{2}' non è definito", name, condition.GetType().Name, entityMemeberName));
                                    // Clears every setter already on the condition, including
                                    // those from earlier attributes or setter nodes, so attribute
                                    // order matters: with Foreground="Red" FormatInfoName="X" only
                                    // the FormatInfo setter remains, while FormatInfoName="X"
                                    // Foreground="Red" keeps both.
                                    condition.mSetter.Clear();
                                    condition.AddConditionSetter(new FormatInfoSetter(fi, targetProperty));
                                }
                                else
                                {
                                    // The attribute name becomes the property name and its text
                                    // becomes the value; TargetProperty or WholeRow attributes on
                                    // this element also become property setters this way.
                                    color = att.Value;
                                    fiSetter = new FormatInfoPropertySetter(att.Name, color, targetProperty);

                                    condition.AddConditionSetter(fiSetter);

                                }
                            }
                        }
                        else
                        {
                            throw new Exception(new TextItem("Non è possibile utilizzare un setter <SetFormatInfo> con condizione <{0}> per la proprietà '{1}'", 1, condition.GetType().Name, entityMemeberName).Text);
                        }
                        break;
                    default:
                        // An unknown setter element name stops the read with
                        // NotSupportedException, which carries no message naming the element.
                        throw new NotSupportedException();
                }

            }
        }
        #endregion

    }
}
