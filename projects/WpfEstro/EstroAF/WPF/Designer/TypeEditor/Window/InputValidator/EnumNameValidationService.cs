/*
 * Validation rules for enum entities edited in the designer. CheckRequireProperty skips deleted
 * and unchanged entities, and otherwise reports only when the Required attribute has no Title.
 * OnValidate appends one error per broken rule: a missing name, no values, no value 0, values with
 * empty text and repeated numeric values. Errors accumulate, so a single entity can report several
 * at once.
 */
using System.Linq;
using System.Reflection;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Services;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor.Window.InputValidator
{
    /// <summary>
    /// Service for enumerated control (ESEnum)
    /// </summary>
    public class EnumNameValidationService : AbstractValidationService
    {
        #region OverrideMethod

        /// <summary>
        /// Returns null when no message applies; the message names the property through propInfo.
        /// </summary>
        protected override MessageItem CheckRequireProperty(object entity, PropertyInfo propInfo, RequiredAttribute reqAttr)
        {
            MessageItem msg = null;
            EnumEntity me = entity as EnumEntity;
            if (me != null)
            {
                if (me.State == EntityState.Deleted || me.State == EntityState.Unchanged)
                    return null;
            }

            if (string.IsNullOrEmpty(reqAttr.Title))
            {
                msg = new MessageItem("Definire il valore della proprietà {0}", -1, MessageType.Error, propInfo.Name);
            }
            return msg;
        }

        protected override void OnValidate(object entity, MessageList errors)
        {
            EnumEntity me = entity as EnumEntity;
            if (me != null)
            {
                if (string.IsNullOrEmpty(me.Name))
                {
                    errors.Add(new MessageItem("Inserire il nome dell'enumerativo", -1, MessageType.Error));
                }

                // The no-values error appears only once a name exists, so an empty entity shows
                // just the name error.
                if (!string.IsNullOrEmpty(me.Name) && !me.Values.Any())
                {
                    errors.Add(new MessageItem("Aggiungere dei valori all'enumerativo", -1, MessageType.Error));
                }

                if (me.Values.Any())
                {
                    // Zero must be among the values, e.g. values 1 and 2 alone fail this rule.
                    if (!me.Values.Any(x => x.Value == 0))
                    {
                        errors.Add(new MessageItem("Inserire il valore 0 per enumerativo", -1, MessageType.Error));
                    }
                }

                if (me.Values.Any())
                {
                    if (me.Values.Any(x => string.IsNullOrEmpty(x.Text)))
                    {
                        errors.Add(new MessageItem("Attenzione sono presenti valori con testo vuoto", -1, MessageType.Error));
                    }
                }

                // Grouping by Value flags numeric duplicates such as two entries with Value 3;
                // equal texts on different values pass.
                if (me.Values.GroupBy(x => x.Value).Any(x => x.Count() > 1))
                {
                    errors.Add(new MessageItem("Attenzione sono presenti valori doppi nell'elenco", -1, MessageType.Error));
                }
            }
        }
        #endregion

    }
}
