using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Shared screen logic for lot and serial-number cards: article locking, quality-state locking,
    /// and custom attribute fields driven by the article's attribute family. The ten tabled code
    /// fields browse one common view and are told apart only by the category filters below.
    /// </summary>
    public abstract class AnagraficaLottiMatricoleManagerBase : UIManagerBase
    {
        /// <summary>
        /// Codici delle categorie di attributi utilizzati da questo manager tramite i campi ESCode.
        /// </summary>
        private List<string> mCodiciCategorieAttributiESCode;
        private AttributiDettagliAnagrafica mAttributiDettagliAnagrafica;

        protected CardCommand mServerCommand;

        /// <summary>
        /// Costruisce una istanza della classe <see cref="AnagraficaLottiMatricoleManagerBase"/>.
        /// </summary>
        public AnagraficaLottiMatricoleManagerBase()
        {
            // Filled only by ImpostaControlliAttributi. Slot n holds the category of the (n+1)-th
            // tabled attribute of the family, in family order, and may be null.
            mCodiciCategorieAttributiESCode = new List<string>();
        }

        /// <summary>
        ///     Descrittore del controllo di tipo stringa che rappresenta il codice
        /// </summary>
        public ControlDescriptor Codice
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo stringa che rappresenta il codice dell'anagrafica
        /// </summary>
        public CodeControlDescriptor IdAnagrafica
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo stringa che rappresenta il codice dell'articolo
        /// </summary>
        public CodeControlDescriptor Articolo
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo stringa che rappresenta lo stato qualità
        /// </summary>
        public ComboControlDescriptor StatoQualita
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText1
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText2
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText3
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText4
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText5
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText6
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText7
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText8
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText9
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoCodeText10
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText1
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText2
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText3
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText4
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText5
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText6
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText7
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText8
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText9
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo code
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText10
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 1
        /// </summary>
        public ControlDescriptor AttributiBool1
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 2
        /// </summary>
        public ControlDescriptor AttributiBool2
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 3
        /// </summary>
        public ControlDescriptor AttributiBool3
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 4
        /// </summary>
        public ControlDescriptor AttributiBool4
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 5
        /// </summary>
        public ControlDescriptor AttributiBool5
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 6
        /// </summary>
        public ControlDescriptor AttributiBool6
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 7
        /// </summary>
        public ControlDescriptor AttributiBool7
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 8
        /// </summary>
        public ControlDescriptor AttributiBool8
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 9
        /// </summary>
        public ControlDescriptor AttributiBool9
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo bool che rappresenta l'attributo 10
        /// </summary>
        public ControlDescriptor AttributiBool10
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo data che rappresenta l'attributo 1
        /// </summary>
        public DateControlDescriptor AttributiDate1
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo data che rappresenta l'attributo 2
        /// </summary>
        public DateControlDescriptor AttributiDate2
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo data che rappresenta l'attributo 3
        /// </summary>
        public DateControlDescriptor AttributiDate3
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo data che rappresenta l'attributo 4
        /// </summary>
        public DateControlDescriptor AttributiDate4
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo data che rappresenta l'attributo 5
        /// </summary>
        public DateControlDescriptor AttributiDate5
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo numerico che rappresenta l'attributo 1
        /// </summary>
        public NumericControlDescriptor AttributiDecimal1
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo numerico che rappresenta l'attributo 2
        /// </summary>
        public NumericControlDescriptor AttributiDecimal2
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo numerico che rappresenta l'attributo 3
        /// </summary>
        public NumericControlDescriptor AttributiDecimal3
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo numerico che rappresenta l'attributo 4
        /// </summary>
        public NumericControlDescriptor AttributiDecimal4
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo numerico che rappresenta l'attributo 5
        /// </summary>
        public NumericControlDescriptor AttributiDecimal5
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 1
        /// </summary>
        public TextControlDescriptor AttributiText1
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 2
        /// </summary>
        public TextControlDescriptor AttributiText2
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 3
        /// </summary>
        public TextControlDescriptor AttributiText3
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 4
        /// </summary>
        public TextControlDescriptor AttributiText4
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 5
        /// </summary>
        public TextControlDescriptor AttributiText5
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 6
        /// </summary>
        public TextControlDescriptor AttributiText6
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 7
        /// </summary>
        public TextControlDescriptor AttributiText7
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 8
        /// </summary>
        public TextControlDescriptor AttributiText8
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 9
        /// </summary>
        public TextControlDescriptor AttributiText9
        {
            get;
            protected set;
        }

        /// <summary>
        ///     Descrittore del controllo di tipo testo che rappresenta l'attributo testuale 10
        /// </summary>
        public TextControlDescriptor AttributiText10
        {
            get;
            protected set;
        }

        /// <summary>
        /// Typed view of mEntity. The derived lot manager hides it with its own narrower cast.
        /// </summary>
        public AnagraficaLottiMatricoleEntityBase Entity => (AnagraficaLottiMatricoleEntityBase)mEntity;

        /// <summary>
        ///     Evento al termine della inizializzazione della form
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // Created here because OnDataChanged, in this class and in the derived lot manager,
            // reads mServerCommand.AlbeTor to fetch article data.
            this.mServerCommand = this.CreateCommand<CardCommand>();
            // IdAnagrafica browses the supplier view and opens at
            // UIUtility.BrowserStartAnagrafiche.
            IdAnagrafica.ViewName = "AnagraficaFornitori";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // All ten tabled code fields use the same "ValoriAttributi" view. Without the filters
            // wired below, nothing restricts a field to one category.
            AttributoCodeText1.ViewName = "ValoriAttributi";
            AttributoCodeText2.ViewName = "ValoriAttributi";
            AttributoCodeText3.ViewName = "ValoriAttributi";
            AttributoCodeText4.ViewName = "ValoriAttributi";
            AttributoCodeText5.ViewName = "ValoriAttributi";
            AttributoCodeText6.ViewName = "ValoriAttributi";
            AttributoCodeText7.ViewName = "ValoriAttributi";
            AttributoCodeText8.ViewName = "ValoriAttributi";
            AttributoCodeText9.ViewName = "ValoriAttributi";
            AttributoCodeText10.ViewName = "ValoriAttributi";
            // Field n reads slot n-1 of mCodiciCategorieAttributiESCode, so field numbering
            // follows the order of tabled attributes in the family.
            AttributoCodeText1.BrowserFilter = AttributoCodeText1_BrowserFilter;
            AttributoCodeText2.BrowserFilter = AttributoCodeText2_BrowserFilter;
            AttributoCodeText3.BrowserFilter = AttributoCodeText3_BrowserFilter;
            AttributoCodeText4.BrowserFilter = AttributoCodeText4_BrowserFilter;
            AttributoCodeText5.BrowserFilter = AttributoCodeText5_BrowserFilter;
            AttributoCodeText6.BrowserFilter = AttributoCodeText6_BrowserFilter;
            AttributoCodeText7.BrowserFilter = AttributoCodeText7_BrowserFilter;
            AttributoCodeText8.BrowserFilter = AttributoCodeText8_BrowserFilter;
            AttributoCodeText9.BrowserFilter = AttributoCodeText9_BrowserFilter;
            AttributoCodeText10.BrowserFilter = AttributoCodeText10_BrowserFilter;
        }

        #region Virtual Methods

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // CaricaAttributiFromTemplate is not cleared here. OnDataChanged clears it after
            // resetting the controls, and only when attribute management is enabled.
            if (Entity.CaricaAttributiFromTemplate)
            {
                EntityMapper.Copy(Entity.AttributiDettagliClone, Entity.AttributiDettagli);
            }

            // StatoQualita is editable only when the QUALITY module is licensed and the article is
            // quality-managed. Otherwise it is always read-only.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                StatoQualita.IsReadOnly = !Entity.Articolo_GestitoQualita;
            }
            else
            {
                StatoQualita.IsReadOnly = true;
            }

            // Runs on every load; it does nothing when attribute management is disabled.
            ImpostaControlliAttributi();

            // Hidden when there is no family or the family has no attributes. Remove shows the
            // container again when an earlier load or article change hid it.
            if (Entity.FamigliaAttributi == null || Entity.FamigliaAttributi.Attributi.Count() == 0)
            {
                DynamicContainers.HiddenContainers.Add("Attributi");
            }
            else
            {
                DynamicContainers.HiddenContainers.Remove("Attributi");
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "Articolo")
            {
                // On an article change, quality management is recomputed from the new article,
                // overwriting the value loaded with the record.
                ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor,
                    Entity.Articolo);
                // An IdClasseCollaudo of 0 means the article is not quality-managed, and any other
                // value makes StatoQualita editable. Example: 0 gives read-only, 5 gives editable.
                Entity.Articolo_GestitoQualita = prodottiArticoli.IdClasseCollaudo != 0;
                StatoQualita.IsReadOnly = !Entity.Articolo_GestitoQualita;

                // With attribute management on, the family follows the new article's
                // CodFamigliaAttributi and the container visibility is decided again.
                if (Entity.AbilitaGestioneAttributiDettagli)
                {
                    Entity.FamigliaAttributi =
                        AlbeTorCommon.GetFamigliaAttributi(this.mServerCommand.AlbeTor,
                            prodottiArticoli.CodFamigliaAttributi);

                    if (Entity.FamigliaAttributi.Attributi.Count() == 0)
                    {
                        DynamicContainers.HiddenContainers.Add("Attributi");
                    }
                    else
                    {
                        DynamicContainers.HiddenContainers.Remove("Attributi");
                    }

                    // Clears every attribute value before rebuilding, so values entered for the
                    // previous article's family are not kept under the new one.
                    ReimpostaControlliAttributi();
                }
            }

            // On the first data change after a template load, attribute values are cleared and the
            // controls rebuilt. Clearing the flag keeps this from repeating on later changes. It
            // fires for any property, not only Articolo.
            if (Entity.CaricaAttributiFromTemplate && Entity.AbilitaGestioneAttributiDettagli)
            {
                ReimpostaControlliAttributi();
                Entity.CaricaAttributiFromTemplate = false;
            }
        }

        /// <summary>
        /// The article is locked before a Modify action and unlocked before any other action, ahead
        /// of the base handling.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Modify")
            {
                Articolo.IsReadOnly = true;
            }
            else
                Articolo.IsReadOnly = false;
            return base.OnBeforeAction(action);
        }


        #endregion

        #region Private events

        /// <summary>
        /// Restricts the value browser of field 1 to its category, taken from slot 0. With
        /// management off or a null category, the browser is left unfiltered. Slot 0 must exist
        /// when the browser opens, meaning the family has at least one tabled attribute.
        /// </summary>
        private void AttributoCodeText1_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[0] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[0]));
            }
        }

        /// <summary>
        /// Same rule as field 1, using slot 1. It needs at least two tabled attributes.
        /// </summary>
        private void AttributoCodeText2_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[1] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[1]));
            }
        }

        /// <summary>
        /// Same rule as field 1, using slot 2. It needs at least three tabled attributes.
        /// </summary>
        private void AttributoCodeText3_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[2] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[2]));
            }
        }

        /// <summary>
        /// Same rule as field 1, using slot 3. It needs at least four tabled attributes.
        /// </summary>
        private void AttributoCodeText4_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[3] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[3]));
            }
        }

        /// <summary>
        /// Same rule as field 1, using slot 4. It needs at least five tabled attributes.
        /// </summary>
        private void AttributoCodeText5_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[4] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[4]));
            }
        }

        /// <summary>
        /// Same rule as field 1, using slot 5. It needs at least six tabled attributes.
        /// </summary>
        private void AttributoCodeText6_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[5] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[5]));
            }
        }

        /// <summary>
        /// Same rule as field 1, using slot 6. It needs at least seven tabled attributes.
        /// </summary>
        private void AttributoCodeText7_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[6] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[6]));
            }
        }

        /// <summary>
        /// Same rule as field 1, using slot 7. It needs at least eight tabled attributes.
        /// </summary>
        private void AttributoCodeText8_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[7] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[7]));
            }
        }

        /// <summary>
        /// Same rule as field 1, using slot 8. It needs at least nine tabled attributes.
        /// </summary>
        private void AttributoCodeText9_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[8] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[8]));
            }
        }

        /// <summary>
        /// Same rule as field 1, using slot 9. It needs ten tabled attributes.
        /// </summary>
        private void AttributoCodeText10_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[9] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null,
                    DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[9]));
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Permette di resettare lo stato dei controlli per i campi personalizzati
        /// </summary>
        private void ReimpostaControlliAttributi()
        {
            PulisciControlliAttributi();
            ImpostaControlliAttributi();
        }

        /// <summary>
        /// Permette di impostare lo stato dei controlli per i campi personalizzati
        /// </summary>
        private void ImpostaControlliAttributi()
        {
            // With attribute management off, nothing is touched. The category list, the view names
            // and the client controls keep their previous state.
            if (Entity.AbilitaGestioneAttributiDettagli)
            {
                // Rebuilt from scratch so that the slots always match the current family.
                mCodiciCategorieAttributiESCode.Clear();

                if (Entity.AbilitaGestioneAttributiDettagli && Entity.FamigliaAttributi != null)
                {
                    // Only tabled attributes take a slot, in family order. Example: if the 2nd and
                    // 5th attributes are tabled, their categories go to slots 0 and 1, which are
                    // used by AttributoCodeText1 and AttributoCodeText2.
                    foreach (Attributo attributo in Entity.FamigliaAttributi.Attributi.Where(a => a.Tabellato))
                    {
                        mCodiciCategorieAttributiESCode.Add(attributo.CodiceCategoria);
                    }

                    // Counts only attributes with a view name, so they are numbered independently
                    // of tabled ones. Example: if the 1st and 3rd attributes have a view, they go
                    // to AttributoPersViewText1 and AttributoPersViewText2.
                    int i = 1;
                    foreach (Attributo attributo in Entity.FamigliaAttributi.Attributi.Where(a =>
                                 !string.IsNullOrWhiteSpace(a.ViewName)))
                    {
                        // From the eleventh attribute with a view onwards, no case matches and the
                        // view is not assigned.
                        switch (i)
                        {
                            case 1:
                                AttributoPersViewText1.ViewName = attributo.ViewName;
                                break;
                            case 2:
                                AttributoPersViewText2.ViewName = attributo.ViewName;
                                break;
                            case 3:
                                AttributoPersViewText3.ViewName = attributo.ViewName;
                                break;
                            case 4:
                                AttributoPersViewText4.ViewName = attributo.ViewName;
                                break;
                            case 5:
                                AttributoPersViewText5.ViewName = attributo.ViewName;
                                break;
                            case 6:
                                AttributoPersViewText6.ViewName = attributo.ViewName;
                                break;
                            case 7:
                                AttributoPersViewText7.ViewName = attributo.ViewName;
                                break;
                            case 8:
                                AttributoPersViewText8.ViewName = attributo.ViewName;
                                break;
                            case 9:
                                AttributoPersViewText9.ViewName = attributo.ViewName;
                                break;
                            case 10:
                                AttributoPersViewText10.ViewName = attributo.ViewName;
                                break;
                        }

                        i++;
                    }
                }

                // Sent after categories and view names are set, and also when the entity has no
                // family.
                ClientCommand.CustomCommand("CreaControlliAttributi");
            }
        }

        /// <summary>
        /// Permette di pulire lo stato dei controlli per i campi personalizzati
        /// </summary>
        private void PulisciControlliAttributi()
        {
            Entity.AttributiDettagli.AttributoText1 = "";
            Entity.AttributiDettagli.AttributoText2 = "";
            Entity.AttributiDettagli.AttributoText3 = "";
            Entity.AttributiDettagli.AttributoText4 = "";
            Entity.AttributiDettagli.AttributoText5 = "";
            Entity.AttributiDettagli.AttributoText6 = "";
            Entity.AttributiDettagli.AttributoText7 = "";
            Entity.AttributiDettagli.AttributoText8 = "";
            Entity.AttributiDettagli.AttributoText9 = "";
            Entity.AttributiDettagli.AttributoText10 = "";
            Entity.AttributiDettagli.AttributoBool1 = false;
            Entity.AttributiDettagli.AttributoBool2 = false;
            Entity.AttributiDettagli.AttributoBool3 = false;
            Entity.AttributiDettagli.AttributoBool4 = false;
            Entity.AttributiDettagli.AttributoBool5 = false;
            Entity.AttributiDettagli.AttributoBool6 = false;
            Entity.AttributiDettagli.AttributoBool7 = false;
            Entity.AttributiDettagli.AttributoBool8 = false;
            Entity.AttributiDettagli.AttributoBool9 = false;
            Entity.AttributiDettagli.AttributoBool10 = false;
            // Dates use DBHelper.NullDateValue as their empty value rather than a default
            // DateTime.
            Entity.AttributiDettagli.AttributoDate1 = DBHelper.NullDateValue;
            Entity.AttributiDettagli.AttributoDate2 = DBHelper.NullDateValue;
            Entity.AttributiDettagli.AttributoDate3 = DBHelper.NullDateValue;
            Entity.AttributiDettagli.AttributoDate4 = DBHelper.NullDateValue;
            Entity.AttributiDettagli.AttributoDate5 = DBHelper.NullDateValue;
            Entity.AttributiDettagli.AttributoNum1 = 0;
            Entity.AttributiDettagli.AttributoNum2 = 0;
            Entity.AttributiDettagli.AttributoNum3 = 0;
            Entity.AttributiDettagli.AttributoNum4 = 0;
            Entity.AttributiDettagli.AttributoNum5 = 0;
        }

        #endregion
    }
}
