/*
 * Validates a view name definition and also tidies its keys. Key 1 must exist. At least one key
 * must be included for search, and the edit and label fields must be among the included keys. Each
 * list's SQL must name the relevant fields unless it contains "*". Empty Added or Modified keys
 * are marked Deleted. Only when no error was found are those keys removed, blank list names filled
 * from key 1, and the entity marked Modified. In SDK editor mode, every key must also have a
 * Table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.Designer;
using System.Windows;
using System.Data;
using System.Text.RegularExpressions;
using Pellarex.EstroAF.WPF.Services;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class ViewNameValidationService : AbstractValidationService
    {
        protected override void OnValidate(object entity, MessageList errors)
        {
            ViewNameEntity viewNameEntity = entity as ViewNameEntity;
            if (viewNameEntity != null)
            {
                // chiave 1 obbligatoria!
                ViewNameKeyEntity keyN = viewNameEntity.Keys.FirstOrDefault(a => a.Number == 1);
                // Because this adds an error, the cleanup block that reads keyN.ListName only runs
                // when key 1 exists.
                if(keyN == null)
                    errors.Add(new MessageItem("La chiave 1 deve essere sempre presente", -1, MessageType.Error));

                // Devo vedere tra le definite, quali sono quelle di ricerca
                IEnumerable<ViewNameKeyEntity> renamedKeys = viewNameEntity.Keys.Where(a => a.Include == true);
                // renamedKeys is lazy, so this call and each Any below enumerate Keys again.
                if (renamedKeys.Count() == 0)
                    errors.Add(new MessageItem("Definire le chiavi ricerca", -1, MessageType.Error));

                // Chiave edit deve essere presente tra le renamedkeys
                if (!renamedKeys.Any(a => a.Field != null && a.Field.ToLower() == viewNameEntity.EditField.ToLower()))
                    errors.Add(new MessageItem("Il campo di edit deve essere una chiave di ricerca", -1, MessageType.Error));

                // Chiave decodifica deve essere presente tra le renamedkeys
                if (!renamedKeys.Any(a => a.Field != null && a.Field.ToLower() == viewNameEntity.LabelField.ToLower()))
                    errors.Add(new MessageItem("Il campo di decodifica deve essere una chiave di ricerca", -1, MessageType.Error));

                // Devo eliminare key non piene
                foreach (ViewNameKeyEntity key in viewNameEntity.Keys)
                {
                    // Marking happens before the SQL checks so that the filter on included fields
                    // skips these keys. Unchanged keys keep their state even when empty.
                    if (key.State == Pellarex.EstroAF.EntityState.Added || key.State == Pellarex.EstroAF.EntityState.Modified)
                    { 
                        if (IsEmpty(key))
                            key.State = Pellarex.EstroAF.EntityState.Deleted;
                    }
                }

                // Valido Select vista
                ViewListNameEntity viewListName = viewNameEntity.ListNameEntities.FirstOrDefault();
                // The first list entity is treated as the view's main list.
                if (viewListName == null || string.IsNullOrEmpty(viewListName.SQL))
                {
                    errors.Add(new MessageItem("Definire la SQL delle vista", -1, MessageType.Error));
                }
                else if (!viewListName.SQL.Contains("*"))
                {
                    // Included, non-deleted keys that have a Field and either no ListName or the
                    // main list's name (ignoring case) are the ones checked against the main SQL.
                    var fields = viewNameEntity.Keys.Where(a => a.State != Pellarex.EstroAF.EntityState.Deleted && a.State != Pellarex.EstroAF.EntityState.Detached && !string.IsNullOrEmpty(a.Field) && a.Include == true).Where(a => string.IsNullOrEmpty(a.ListName) || (!string.IsNullOrEmpty(a.ListName) && a.ListName.ToLower() == viewListName.ListName.ToLower()));
                    foreach (var field in fields)
                    {
                        // se nella select non c'è il campo lo segnalo
                        if (!Regex.Match(viewListName.SQL, @"\b" + field.Field + @"\b", RegexOptions.IgnoreCase).Success)
                            errors.Add(new MessageItem("Il campo {0} non è incluso nella SELECT definita nel pannello 'SQL'", -1, MessageType.Error, field.Field));
                    }
                }

                // Immagazzino le colonne multiple
                List<ViewNameKeyEntity> multiFieldKeyEntities = viewNameEntity.Keys.Where(a => !string.IsNullOrEmpty(a.ListName) && (viewListName == null || a.ListName.ToLower() != viewListName.ListName.ToLower())).ToList();

                if (multiFieldKeyEntities.Count > 0)
                {
                    foreach (ViewNameKeyEntity keyOnOtherList in multiFieldKeyEntities)
                    {
                        ViewListNameEntity viewListNameOtherList = viewNameEntity.ListNameEntities.FirstOrDefault(a => a.ListName.ToLower() == keyOnOtherList.ListName.ToLower());
                        if (viewListNameOtherList == null || string.IsNullOrEmpty(viewListNameOtherList.SQL))
                        {
                            errors.Add(new MessageItem("Definire la SQL della chiave {0}", -1, MessageType.Error, keyOnOtherList.Number.ToString()));
                        }
                        else if (!viewListNameOtherList.SQL.Contains("*"))
                        {
                            // Each such list's SQL must name both key 1's field and the key's own
                            // field; a missing key 1 is filtered out.
                            var fields = new ViewNameKeyEntity[] { keyN, keyOnOtherList }.Where(a => a != null);
                            foreach (var field in fields)
                            {
                                // se nella select non c'è il campo lo segnalo
                                if (!Regex.Match(viewListNameOtherList.SQL, @"\b" + field.Field + @"\b", RegexOptions.IgnoreCase).Success)
                                    errors.Add(new MessageItem("Il campo {0} non è incluso nella SELECT definita nel pannello 'SQL chiave {1}'", -1, MessageType.Error, field.Field, field.Number.ToString()));
                            }
                        }
                    }
                }

                // Elimino key non piene, in stato NEW non vanno bene. Questa operazione la faccio solo se non ci sono errori, altrimenti posso perdere dei campi
                if (errors.Count == 0)
                {
                    // Marked keys are dropped from the list itself, not just left flagged.
                    viewNameEntity.Keys.RemoveAll((@a) => @a.State == Pellarex.EstroAF.EntityState.Deleted);

                    // Cerco le chiavi che non hanno nome lista e assegno quello della chiave 1
                    List<ViewNameKeyEntity> emptyKeys = viewNameEntity.Keys.Where(a => string.IsNullOrEmpty(a.ListName)).ToList();
                    if (emptyKeys.Count > 0)
                    {
                        emptyKeys.ForEach((@a) =>
                            {
                                // keyN is non-null here because its absence would have added an
                                // error.
                                a.ListName = keyN.ListName;
                            });
                        // An Unchanged parent becomes Modified so the rewritten list names are
                        // part of its changes. Added or Modified states are left as they are.
                        if (viewNameEntity.State == Pellarex.EstroAF.EntityState.Unchanged)
                            viewNameEntity.State = Pellarex.EstroAF.EntityState.Modified;
                    }

                    // These errors come after the cleanup above, so they do not stop it.
                    if (EstroAFDesignerContext.Current.IsEditorSDK)
                    {
                        foreach (ViewNameKeyEntity key in viewNameEntity.Keys.Where(a => string.IsNullOrEmpty(a.Table)))
                        {
                            errors.Add(new MessageItem("Definire Table per la chiave {0}", -1, MessageType.Error, key.Field));
                        }
                    }                    
                }
            }
        }

        protected override MessageItem CheckRequireProperty(object entity, System.Reflection.PropertyInfo propInfo, Pellarex.EstroAF.RequiredAttribute reqAttr)
        {
            MessageItem msgErr = null;
            ViewNameKeyEntity keyEntity = entity as ViewNameKeyEntity;
            if (keyEntity != null)
            {
                // An empty key being added or edited gets no required-field message, since
                // OnValidate marks it Deleted instead.
                if ((keyEntity.State == Pellarex.EstroAF.EntityState.Added || keyEntity.State == Pellarex.EstroAF.EntityState.Modified) && IsEmpty(keyEntity) )
                    return null;

                // Key messages carry the key Number and are labelled with the Title, or with the
                // property name when no Title is set.
                if (string.IsNullOrEmpty(reqAttr.Title))
                    msgErr = new MessageItem("Definire il valore della proprietà {0} per la chiave {1}", -1, MessageType.Error, propInfo.Name, keyEntity.Number.ToString());
                else
                    msgErr = new MessageItem("Definire il valore per il campo {0} per la chiave {1}", -1, MessageType.Error, reqAttr.Title, keyEntity.Number.ToString());                
            }
            else
            {
                if (string.IsNullOrEmpty(reqAttr.Title))
                    msgErr = new MessageItem("Definire il valore della proprietà {0}", -1, MessageType.Error, propInfo.Name);
                else
                    msgErr = new MessageItem("Definire il valore per il campo {0}", -1, MessageType.Error, reqAttr.Title);             
            }
            return msgErr;                        
        }     

        /// <summary>
        /// Only Field decides emptiness; a key with a null or empty Field counts as empty whatever
        /// its other values.
        /// </summary>
        private bool IsEmpty(ViewNameKeyEntity keyEntity)
        {
            return
                string.IsNullOrEmpty(keyEntity.Field);
        }
    }
}
