/*
 * Runs a stock-availability dashboard that lists many items and depots at once and narrows the
 * list by the attributes of a chosen attribute family. Load and property changes go through
 * OnDataLoaded and OnDataChanged, which keep the date, projection and operator fields consistent
 * and lock or unlock the filter inputs. Refresh turns the slot values into FiltriAttributi and
 * sends the whole entity to the server. The shared state is the entity, the server command created
 * in OnInit and the per-family list of category codes that the ten lookup handlers read. OnInit
 * must run before any handler, and a family must be loaded before the lookups or Refresh use it.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Manager of the multi-item availability dashboard. Attribute filters use fixed slots: 10 text
    /// with operators, 10 lookup codes, 10 custom-view codes, 10 bool, and 5 numeric and 5 date,
    /// each with an operator and two values. Family attributes are mapped onto these slots by
    /// position within their data type.
    /// </summary>
    public class CruscottoArticoliMultiploManager : CategorieArticoliDataViewManager
    {
        /// <summary>
        /// Category codes of the tabellato attributes of the current family, in family order. Entry
        /// n-1 restricts the lookup of AttributoCodeTextn. It is filled in
        /// AggiungiControlliFiltriAttributi and read by the ten BrowserFilter handlers.
        /// </summary>
        private List<string> mCodiciCategorieAttributiESCode;
        /// <summary>
        /// Created once in OnInit and reused for every server round trip here: the fiscal-year and
        /// family lookups through its AlbeTor member, the detail and single-item entity fetches and
        /// the Refresh action. It is null until OnInit has run, so no handler may fire before that.
        /// It is protected, so subclasses can reuse the same command.
        /// </summary>
        protected DataViewCommand mServerCommand;

        #region ControlDescriptors

        /// <summary>
        /// These descriptors are dereferenced in OnInit without null checks, and none is assigned
        /// anywhere in this class. Each must therefore already be set when OnInit runs. Their
        /// setters are protected, which leaves assignment to this class hierarchy.
        /// </summary>
        public CodeControlDescriptor CodiceArticolo { get; protected set; }
        public CodeControlDescriptor CodDep { get; protected set; }
        public ListViewControlDescriptor DisponibilitaArticoli { get; protected set; }
        /// <summary>
        /// Family lookup. After load it becomes read-only when attribute management is off, and
        /// nothing in this class makes it editable again.
        /// </summary>
        public CodeControlDescriptor FamigliaAttributi { get; protected set; }
        /// <summary>
        /// Slot n here matches the n-th tabellato attribute of the family, counted only among
        /// tabellato attributes. It need not be the n-th text attribute, because the free-text
        /// slots AttributoTextn count every text attribute. Example: for [free text, tabellato
        /// text], the tabellato one reads entry 0 of the category list but takes text slot 2 in
        /// AssegnaFiltriAttributi.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText1 { get; protected set; }
        public CodeControlDescriptor AttributoCodeText2 { get; protected set; }
        public CodeControlDescriptor AttributoCodeText3 { get; protected set; }
        public CodeControlDescriptor AttributoCodeText4 { get; protected set; }
        public CodeControlDescriptor AttributoCodeText5 { get; protected set; }
        public CodeControlDescriptor AttributoCodeText6 { get; protected set; }
        public CodeControlDescriptor AttributoCodeText7 { get; protected set; }
        public CodeControlDescriptor AttributoCodeText8 { get; protected set; }
        public CodeControlDescriptor AttributoCodeText9 { get; protected set; }
        public CodeControlDescriptor AttributoCodeText10 { get; protected set; }
        /// <summary>
        /// Operator combos for the five numeric and five date slots. A change to the entity
        /// property of the same name reaches AbilitaFiltriTipoOperatore through OnDataChanged. That
        /// method then locks or unlocks the Par1 and Par2 inputs with the same slot number.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreNum1 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum2 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum3 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum4 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum5 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate1 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate2 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate3 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate4 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate5 { get; protected set; }
        /// <summary>
        /// Value pairs for numeric slots 1 to 5. Par1 holds the first or only value. Par2 is
        /// editable only under Compreso, but AssegnaFiltriAttributi sends it as Valore2 under any
        /// operator. The empty value used by every reset here is 0.
        /// </summary>
        public NumericControlDescriptor AttributoNum1Par1 { get; protected set; }
        public NumericControlDescriptor AttributoNum1Par2 { get; protected set; }
        public NumericControlDescriptor AttributoNum2Par1 { get; protected set; }
        public NumericControlDescriptor AttributoNum2Par2 { get; protected set; }
        public NumericControlDescriptor AttributoNum3Par1 { get; protected set; }
        public NumericControlDescriptor AttributoNum3Par2 { get; protected set; }
        public NumericControlDescriptor AttributoNum4Par1 { get; protected set; }
        public NumericControlDescriptor AttributoNum4Par2 { get; protected set; }
        public NumericControlDescriptor AttributoNum5Par1 { get; protected set; }
        public NumericControlDescriptor AttributoNum5Par2 { get; protected set; }
        /// <summary>
        /// Date counterparts of the numeric pairs. The empty value is DBHelper.NullDateValue
        /// instead of 0, and the same Compreso rule decides when Par2 is editable.
        /// </summary>
        public DateControlDescriptor AttributoDate1Par1 { get; protected set; }
        public DateControlDescriptor AttributoDate1Par2 { get; protected set; }
        public DateControlDescriptor AttributoDate2Par1 { get; protected set; }
        public DateControlDescriptor AttributoDate2Par2 { get; protected set; }
        public DateControlDescriptor AttributoDate3Par1 { get; protected set; }
        public DateControlDescriptor AttributoDate3Par2 { get; protected set; }
        public DateControlDescriptor AttributoDate4Par1 { get; protected set; }
        public DateControlDescriptor AttributoDate4Par2 { get; protected set; }
        public DateControlDescriptor AttributoDate5Par1 { get; protected set; }
        public DateControlDescriptor AttributoDate5Par2 { get; protected set; }
        /// <summary>
        /// Free-text inputs for text slots 1 to 10, typed only as ControlDescriptor. Each is
        /// editable only while its TipoOperatoreTextn holds an operator other than Nessuno. Slot n
        /// is the n-th text attribute of the family, whether tabellato, custom-view or free.
        /// </summary>
        public ControlDescriptor AttributoText1 { get; protected set; }
        public ControlDescriptor AttributoText2 { get; protected set; }
        public ControlDescriptor AttributoText3 { get; protected set; }
        public ControlDescriptor AttributoText4 { get; protected set; }
        public ControlDescriptor AttributoText5 { get; protected set; }
        public ControlDescriptor AttributoText6 { get; protected set; }
        public ControlDescriptor AttributoText7 { get; protected set; }
        public ControlDescriptor AttributoText8 { get; protected set; }
        public ControlDescriptor AttributoText9 { get; protected set; }
        public ControlDescriptor AttributoText10 { get; protected set; }
        /// <summary>
        /// Custom-view lookups for text attributes that carry a ViewName. OnInit gives them no
        /// view. AggiungiControlliFiltriAttributi assigns each ViewName when a family loads. They
        /// have no BrowserFilter handler, so nothing here narrows their lookup by category.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText1 { get; protected set; }
        public CodeControlDescriptor AttributoPersViewText2 { get; protected set; }
        public CodeControlDescriptor AttributoPersViewText3 { get; protected set; }
        public CodeControlDescriptor AttributoPersViewText4 { get; protected set; }
        public CodeControlDescriptor AttributoPersViewText5 { get; protected set; }
        public CodeControlDescriptor AttributoPersViewText6 { get; protected set; }
        public CodeControlDescriptor AttributoPersViewText7 { get; protected set; }
        public CodeControlDescriptor AttributoPersViewText8 { get; protected set; }
        public CodeControlDescriptor AttributoPersViewText9 { get; protected set; }
        public CodeControlDescriptor AttributoPersViewText10 { get; protected set; }

        #endregion ControlDescriptors

        #region CTor

        /// <summary>
        /// The list is created in the constructor, before OnInit. The Clear and Add calls in
        /// AggiungiControlliFiltriAttributi and the index reads in the BrowserFilter handlers
        /// therefore never meet a null list. It stays empty until a family is loaded.
        /// </summary>
        public CruscottoArticoliMultiploManager()
        {
            mCodiciCategorieAttributiESCode = new List<string>();
        }

        #endregion CTor

        #region Manager Memeber

        /// <summary>
        /// Typed view of the base entity. It is null if mEntity holds another type.
        /// </summary>
        public CruscottoArticoliMultiploEntity Entity
        {
            // The cast is repeated on each access. Every method below dereferences Entity without
            // a null check, so all of them rely on mEntity holding a
            // CruscottoArticoliMultiploEntity by the time they run.
            get
            {
                return mEntity as CruscottoArticoliMultiploEntity;
            }
        }

        /// <summary>
        /// Sets up controls only. Base initialisation runs first, then the server command is
        /// created, then view names, list handlers, lookup filters and the first locks are set.
        /// Entity is not read here, so this can run before any data is loaded.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // Created once here and used for every server call in this manager, so it must exist
            // before any handler runs.
            mServerCommand = CreateCommand<DataViewCommand>();

            #region Controllo Articolo
            // ClientCommand.ShowCard is called with the same view name when a row is selected.
            // Picking an item here and opening its card from the list therefore use one view.
            CodiceArticolo.ViewName = "AnagraficaArticoli";
            #endregion Controllo Articolo

            #region Controllo Deposito
            // Depot lookup. The depot passed to the detail and to the single-item dashboard comes
            // from the list row, not from this control.
            CodDep.ViewName = "Depositi";
            #endregion Controllo Deposito

            #region Lista Dettaglio Disponibilità
            // Opening a row shows CruscottoArticoliDettagli. The handlers below build its entity,
            // open the item card on selection and track the current item.
            DisponibilitaArticoli.DetailItemName = "CruscottoArticoliDettagli";
            // Handlers are assigned with =, so each replaces any earlier handler rather than
            // adding to it. Assigning them a second time elsewhere would silently drop these.
            DisponibilitaArticoli.OnDetailGetEntity = DisponibilitaArticoli_OnDetailGetEntity;
            DisponibilitaArticoli.UserSelect = DettaglioMovimentazioni_UserSelect;
            DisponibilitaArticoli.CurrentPositionChanged = DisponibilitaArticoli_CurrentPositionChanged;
            #endregion Lista Dettaglio Disponibilità

            #region Controllo Famiglia Attributi

            // OnDataChanged watches the entity property CodiceFamigliaAttributi. A change there
            // resets all attribute filters through ReimpostaFiltriAttributi.
            FamigliaAttributi.ViewName = "FamigliaAttributi";

            // All ten share one view of attribute values. The only category restriction in this
            // class is the equality condition their BrowserFilter handlers add.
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

            // Each code control gets its own handler, so each one filters by the category code at
            // its own position in mCodiciCategorieAttributiESCode.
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

            // Second range values start locked. AbilitaFiltriTipoOperatore unlocks them only for
            // FraIntervallo.
            AttributoNum1Par2.IsReadOnly = true;
            // Only the Par2 inputs are locked at start. Par1 and free-text inputs are not locked
            // here. DisabilitaFiltriConOperatore or InizializzaFiltriTipoOperatore lock them once
            // a family has been set up.
            AttributoNum2Par2.IsReadOnly = true;
            AttributoNum3Par2.IsReadOnly = true;
            AttributoNum4Par2.IsReadOnly = true;
            AttributoNum5Par2.IsReadOnly = true;

            // Date range ends get the same initial lock as the numeric ones, before any operator
            // has been chosen.
            AttributoDate1Par2.IsReadOnly = true;
            AttributoDate2Par2.IsReadOnly = true;
            AttributoDate3Par2.IsReadOnly = true;
            AttributoDate4Par2.IsReadOnly = true;
            AttributoDate5Par2.IsReadOnly = true;

            #endregion Controllo Famiglia Attributi
        }

        protected override void OnDataLoaded()
        {
            // Base handling runs before anything here reads Entity, so the flags checked below
            // belong to the freshly loaded data.
            base.OnDataLoaded();
            // Column visibility follows the CalcolaPresunto and IndiciDettagliati flags that came
            // with the loaded entity.
            ImpostaVisibilitaColonneDisponibilita();

            // Without attribute management the family cannot be chosen.
            // AggiungiControlliFiltriAttributi and AssegnaFiltriAttributi also do nothing in that
            // case.
            if (!Entity.AbilitaGestioneAttributiDettagli)
            {
                // This is the only place that changes the family lookup's lock, and it only ever
                // locks. Nothing in this class sets it back to editable.
                FamigliaAttributi.IsReadOnly = true;
            }

            CheckMagazzinoDaAggiornare();
        }



        /// <summary>
        /// Only Refresh is validated. Every other action gets an empty message list.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            // The two date checks are an if and an else-if, so Refresh gets at most one message. A
            // missing calculation date is reported instead of the ordering check, never together
            // with it.
            MessageList messages = new MessageList();

            switch (action)
            {
                case "Refresh":
                    {
                        // DBHelper.NullDateValue marks an empty date. Refresh needs a calculation
                        // date. An empty expected delivery date is accepted, but a filled one must
                        // not be earlier than the calculation date.
                        if (Entity.DataCalcolo == DBHelper.NullDateValue)
                        {
                            messages.Add(new MessageItem("Inserire la Data Registrazione", -1, MessageType.Error));
                        }
                        else if (Entity.DataPresuntaConsegna != DBHelper.NullDateValue && Entity.DataPresuntaConsegna < Entity.DataCalcolo)
                        {
                            messages.Add(new MessageItem("La data di presunta consegna non può essere minore della data di registrazione", -1, MessageType.Error));
                        }
                    }
                    break;
                default:
                    break;
            }

            return messages;
        }

        /// <summary>
        /// The selected row is read once before the switch. Only CMCruscottoArticoli uses it.
        /// </summary>
        protected override void OnAction(string action)
        {
            // The cast gives null when no row is current or the row has another type. Only the
            // CMCruscottoArticoli case checks that null. The other actions do not use the row.
            var CurrentItem = DisponibilitaArticoli.CurrentItem as RigaDisponibileDettaglioRaggruppato;

            switch (action)
            {
                case "Refresh":
                    // The server action runs here. Its date checks are in OnBeforeAction, and the
                    // filter list is rebuilt inside RefreshDati.
                    RefreshDati();
                    break;

                case "Clean":
                    // Clean resets only the attribute filters and rebuilds them for the current
                    // family. Dates, projection flags, item and depot on the entity are left as
                    // they are.
                    ReimpostaFiltriAttributi();
                    break;
                case "CMCruscottoArticoli":
                    if (CurrentItem != null)
                        ApriCruscottoArticoli(CurrentItem.Articolo, CurrentItem.Deposito, Entity.DataCalcolo);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Order matters. Values and operators are cleared first, then the controls are rebuilt for
        /// the current family, then inputs are locked to match the NonImpostato operators just set.
        /// Lookup inputs stay editable.
        /// </summary>
        private void ReimpostaFiltriAttributi()
        {
            PulisciFiltri();
            // The rebuild also reloads the family and empties FiltriAttributi. The filters sent at
            // the next Refresh are therefore built from scratch.
            AggiungiControlliFiltriAttributi();
            DisabilitaFiltriConOperatore();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Base handling runs first. The cross-field rules below then react to the property
            // named in e.Property.
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "DataCalcolo":
                    {
                        // Every change of the calculation date overwrites the expected delivery
                        // date with the date six months later, so it always passes the Refresh
                        // check. Example: 15 Jan gives 15 Jul. AddMonths clamps to month end, so
                        // 31 Aug gives the last day of February.
                        Entity.DataPresuntaConsegna = Entity.DataCalcolo.AddMonths(6);
                        // The fiscal year is looked up again for the new date, then the
                        // stock-update warning is shown again if it still applies.
                        Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCalcolo);
                        Entity.SetEsercizio(esercizio);

                        CheckMagazzinoDaAggiornare();
                    }
                    break;
                case "CodiceFamigliaAttributi":
                    {
                        // Slot numbers are given by position within the family. Values kept from
                        // the old family would land on unrelated attributes of the new one, so
                        // everything is cleared and rebuilt.
                        ReimpostaFiltriAttributi();
                    }
                    break;
                // CalcolaPresunto and IndiciDettagliati are kept consistent: IndiciDettagliati
                // true always implies CalcolaPresunto true. Turning projection off turns detailed
                // indices off.
                case "CalcolaPresunto":
                    {
                        if (!Entity.CalcolaPresunto)
                        {
                            // Only the flag changes here. The quantity columns are reshown at the
                            // next load or Refresh, when ImpostaVisibilitaColonneDisponibilita
                            // runs. Example: with both flags on, turning CalcolaPresunto off sets
                            // IndiciDettagliati to false too.
                            Entity.IndiciDettagliati = false;
                        }
                    }
                    break;
                // Turning detailed indices on forces projection on. The reverse direction is
                // handled in the CalcolaPresunto case.
                case "IndiciDettagliati":
                    {
                        if (Entity.IndiciDettagliati)
                        {
                            // Example: with both flags off, turning IndiciDettagliati on leaves
                            // both on. As with the other flag, the columns follow only at the next
                            // load or Refresh.
                            Entity.CalcolaPresunto = true;
                        }
                    }
                    break;
                default:
                    break;
            }

            // A template load brings a family code together with already chosen operators and
            // values. Controls are therefore built and made editable from those operators, instead
            // of cleared as ReimpostaFiltriAttributi would do. The flag is turned off at once so
            // this runs a single time. The check comes after the switch and fires on any property
            // change.
            if (Entity.CaricaFiltriAttributiFromTemplate && !string.IsNullOrEmpty(Entity.CodiceFamigliaAttributi))
            {
                AggiungiControlliFiltriAttributi();
                InizializzaFiltriTipoOperatore();
                // The flag is cleared only after AggiungiControlliFiltriAttributi, because that
                // method reads it to decide whether to keep the template's values.
                Entity.CaricaFiltriAttributiFromTemplate = false;
            }

            // Runs on every property change, but acts only when the changed property is one of the
            // operator combos.
            AbilitaFiltriTipoOperatore(e.Property);
        }

        /// <summary>
        /// Puts every value back to its empty form: "" for text, 0 for numbers,
        /// DBHelper.NullDateValue for dates and Unchecked for bools. Every operator becomes
        /// NonImpostato. Operator-driven inputs are locked afterwards by
        /// DisabilitaFiltriConOperatore.
        /// </summary>
        private void PulisciFiltri()
        {
            // Text values become the empty string, the same value AbilitaFiltriTipoOperatore
            // writes when a text operator goes back to Nessuno.
            Entity.AttributoText1 = "";
            Entity.AttributoText2 = "";
            Entity.AttributoText3 = "";
            Entity.AttributoText4 = "";
            Entity.AttributoText5 = "";
            Entity.AttributoText6 = "";
            Entity.AttributoText7 = "";
            Entity.AttributoText8 = "";
            Entity.AttributoText9 = "";
            Entity.AttributoText10 = "";

            // Both values of each numeric slot are cleared, not only Par1. A second value left
            // from an earlier Compreso therefore cannot reach the next Refresh.
            Entity.AttributoNum1Par1 = 0;
            Entity.AttributoNum1Par2 = 0;
            Entity.AttributoNum2Par1 = 0;
            Entity.AttributoNum2Par2 = 0;
            Entity.AttributoNum3Par1 = 0;
            Entity.AttributoNum3Par2 = 0;
            Entity.AttributoNum4Par1 = 0;
            Entity.AttributoNum4Par2 = 0;
            Entity.AttributoNum5Par1 = 0;
            Entity.AttributoNum5Par2 = 0;

            // Numeric and date operators share the TipoOperatoreFiltro enum. Text operators below
            // use TipoOperatoreFiltroTesto, a separate enum with its own Nessuno.
            Entity.TipoOperatoreNum1 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum2 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum3 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum4 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum5 = TipoOperatoreFiltro.Nessuno;

            // Dates use DBHelper.NullDateValue as their empty form, the same value OnBeforeAction
            // treats as a missing date.
            Entity.AttributoDate1Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate1Par2 = DBHelper.NullDateValue;
            Entity.AttributoDate2Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate2Par2 = DBHelper.NullDateValue;
            Entity.AttributoDate3Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate3Par2 = DBHelper.NullDateValue;
            Entity.AttributoDate4Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate4Par2 = DBHelper.NullDateValue;
            Entity.AttributoDate5Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate5Par2 = DBHelper.NullDateValue;

            Entity.TipoOperatoreDate1 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate2 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate3 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate4 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate5 = TipoOperatoreFiltro.Nessuno;

            // Bools have no operator, so clearing the value is all the reset does for them.
            Entity.AttributoBool1 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool2 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool3 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool4 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool5 = ThreeStateBoolValue.Unchecked;

            Entity.TipoOperatoreText1 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText2 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText3 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText4 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText5 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText6 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText7 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText8 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText9 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText10 = TipoOperatoreFiltroTesto.Nessuno;
        }

        /// <summary>
        /// Numeric, date and free-text inputs start locked because every operator is NonImpostato
        /// after a reset. They are unlocked by AbilitaFiltriTipoOperatore only when an operator is
        /// chosen. Code and custom-view inputs have no operator, so they are always left editable
        /// here.
        /// </summary>
        private void DisabilitaFiltriConOperatore()
        {
            // After PulisciFiltri every value is already empty, so locking loses nothing. On a
            // template load InizializzaFiltriTipoOperatore runs instead and unlocks each slot by
            // its operator.
            AttributoNum1Par1.IsReadOnly = true;
            AttributoNum1Par2.IsReadOnly = true;
            AttributoNum2Par1.IsReadOnly = true;
            AttributoNum2Par2.IsReadOnly = true;
            AttributoNum3Par1.IsReadOnly = true;
            AttributoNum3Par2.IsReadOnly = true;
            AttributoNum4Par1.IsReadOnly = true;
            AttributoNum4Par2.IsReadOnly = true;
            AttributoNum5Par1.IsReadOnly = true;
            AttributoNum5Par2.IsReadOnly = true;

            AttributoDate1Par1.IsReadOnly = true;
            AttributoDate1Par2.IsReadOnly = true;
            AttributoDate2Par1.IsReadOnly = true;
            AttributoDate2Par2.IsReadOnly = true;
            AttributoDate3Par1.IsReadOnly = true;
            AttributoDate3Par2.IsReadOnly = true;
            AttributoDate4Par1.IsReadOnly = true;
            AttributoDate4Par2.IsReadOnly = true;
            AttributoDate5Par1.IsReadOnly = true;
            AttributoDate5Par2.IsReadOnly = true;

            // Free-text inputs are locked together with numbers and dates, because each has its
            // own operator in TipoOperatoreTextn.
            AttributoText1.IsReadOnly = true;
            AttributoText2.IsReadOnly = true;
            AttributoText3.IsReadOnly = true;
            AttributoText4.IsReadOnly = true;
            AttributoText5.IsReadOnly = true;
            AttributoText6.IsReadOnly = true;
            AttributoText7.IsReadOnly = true;
            AttributoText8.IsReadOnly = true;
            AttributoText9.IsReadOnly = true;
            AttributoText10.IsReadOnly = true;

            AttributoCodeText1.IsReadOnly = false;
            AttributoCodeText2.IsReadOnly = false;
            AttributoCodeText3.IsReadOnly = false;
            AttributoCodeText4.IsReadOnly = false;
            AttributoCodeText5.IsReadOnly = false;
            AttributoCodeText6.IsReadOnly = false;
            AttributoCodeText7.IsReadOnly = false;
            AttributoCodeText8.IsReadOnly = false;
            AttributoCodeText9.IsReadOnly = false;
            AttributoCodeText10.IsReadOnly = false;

            // All ten custom-view lookups are unlocked, including slots that no attribute of the
            // current family is bound to.
            AttributoPersViewText1.IsReadOnly = false;
            AttributoPersViewText2.IsReadOnly = false;
            AttributoPersViewText3.IsReadOnly = false;
            AttributoPersViewText4.IsReadOnly = false;
            AttributoPersViewText5.IsReadOnly = false;
            AttributoPersViewText6.IsReadOnly = false;
            AttributoPersViewText7.IsReadOnly = false;
            AttributoPersViewText8.IsReadOnly = false;
            AttributoPersViewText9.IsReadOnly = false;
            AttributoPersViewText10.IsReadOnly = false;
        }

        /// <summary>
        /// Rule for each operator slot. NonImpostato resets both values to empty and locks both
        /// inputs. FraIntervallo unlocks both ends of the range. Any other operator unlocks only
        /// the first value. Example: TipoOperatoreNum2 set to FraIntervallo makes AttributoNum2Par1
        /// and Par2 editable. Setting it back to NonImpostato puts both to 0 and locks them. Values
        /// are kept when switching between two set operators.
        /// </summary>
        private void AbilitaFiltriTipoOperatore(string property)
        {
            // Each case touches only the slot named by the property, so changing one combo never
            // alters another slot. The property names are the entity's and match the descriptor
            // names one to one.
            switch (property)
            {
                case "TipoOperatoreNum1":
                    {
                        // Values are written before the inputs are locked, so a slot returned to
                        // Nessuno shows and sends empty values.
                        if (Entity.TipoOperatoreNum1 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoNum1Par1 = 0;
                            Entity.AttributoNum1Par2 = 0;
                            AttributoNum1Par1.IsReadOnly = true;
                            AttributoNum1Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreNum1 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoNum1Par1.IsReadOnly = false;
                            AttributoNum1Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoNum1Par1.IsReadOnly = false;
                            AttributoNum1Par2.IsReadOnly = true;
                        }
                    }
                    break;
                // Slots 2 to 5 repeat the slot 1 rule, each with its own combo, values and inputs.
                case "TipoOperatoreNum2":
                    {
                        if (Entity.TipoOperatoreNum2 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoNum2Par1 = 0;
                            Entity.AttributoNum2Par2 = 0;
                            AttributoNum2Par1.IsReadOnly = true;
                            AttributoNum2Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreNum2 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoNum2Par1.IsReadOnly = false;
                            AttributoNum2Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoNum2Par1.IsReadOnly = false;
                            AttributoNum2Par2.IsReadOnly = true;
                        }
                    }
                    break;
                case "TipoOperatoreNum3":
                    {
                        if (Entity.TipoOperatoreNum3 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoNum3Par1 = 0;
                            Entity.AttributoNum3Par2 = 0;
                            AttributoNum3Par1.IsReadOnly = true;
                            AttributoNum3Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreNum3 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoNum3Par1.IsReadOnly = false;
                            AttributoNum3Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoNum3Par1.IsReadOnly = false;
                            AttributoNum3Par2.IsReadOnly = true;
                        }
                    }
                    break;
                case "TipoOperatoreNum4":
                    {
                        if (Entity.TipoOperatoreNum4 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoNum4Par1 = 0;
                            Entity.AttributoNum4Par2 = 0;
                            AttributoNum4Par1.IsReadOnly = true;
                            AttributoNum4Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreNum4 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoNum4Par1.IsReadOnly = false;
                            AttributoNum4Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoNum4Par1.IsReadOnly = false;
                            AttributoNum4Par2.IsReadOnly = true;
                        }
                    }
                    break;
                case "TipoOperatoreNum5":
                    {
                        if (Entity.TipoOperatoreNum5 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoNum5Par1 = 0;
                            Entity.AttributoNum5Par2 = 0;
                            AttributoNum5Par1.IsReadOnly = true;
                            AttributoNum5Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreNum5 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoNum5Par1.IsReadOnly = false;
                            AttributoNum5Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoNum5Par1.IsReadOnly = false;
                            AttributoNum5Par2.IsReadOnly = true;
                        }
                    }
                    break;
                // Date slots follow the numeric rule, with DBHelper.NullDateValue written instead
                // of 0 when the operator returns to Nessuno.
                case "TipoOperatoreDate1":
                    {
                        if (Entity.TipoOperatoreDate1 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoDate1Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate1Par2 = DBHelper.NullDateValue;
                            AttributoDate1Par1.IsReadOnly = true;
                            AttributoDate1Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreDate1 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoDate1Par1.IsReadOnly = false;
                            AttributoDate1Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoDate1Par1.IsReadOnly = false;
                            AttributoDate1Par2.IsReadOnly = true;
                        }
                    }
                    break;
                case "TipoOperatoreDate2":
                    {
                        if (Entity.TipoOperatoreDate2 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoDate2Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate2Par2 = DBHelper.NullDateValue;
                            AttributoDate2Par1.IsReadOnly = true;
                            AttributoDate2Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreDate2 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoDate2Par1.IsReadOnly = false;
                            AttributoDate2Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoDate2Par1.IsReadOnly = false;
                            AttributoDate2Par2.IsReadOnly = true;
                        }
                    }
                    break;
                case "TipoOperatoreDate3":
                    {
                        if (Entity.TipoOperatoreDate3 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoDate3Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate3Par2 = DBHelper.NullDateValue;
                            AttributoDate3Par1.IsReadOnly = true;
                            AttributoDate3Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreDate3 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoDate3Par1.IsReadOnly = false;
                            AttributoDate3Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoDate3Par1.IsReadOnly = false;
                            AttributoDate3Par2.IsReadOnly = true;
                        }
                    }
                    break;
                case "TipoOperatoreDate4":
                    {
                        if (Entity.TipoOperatoreDate4 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoDate4Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate4Par2 = DBHelper.NullDateValue;
                            AttributoDate4Par1.IsReadOnly = true;
                            AttributoDate4Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreDate4 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoDate4Par1.IsReadOnly = false;
                            AttributoDate4Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoDate4Par1.IsReadOnly = false;
                            AttributoDate4Par2.IsReadOnly = true;
                        }
                    }
                    break;
                case "TipoOperatoreDate5":
                    {
                        if (Entity.TipoOperatoreDate5 == TipoOperatoreFiltro.Nessuno)
                        {
                            Entity.AttributoDate5Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate5Par2 = DBHelper.NullDateValue;
                            AttributoDate5Par1.IsReadOnly = true;
                            AttributoDate5Par2.IsReadOnly = true;
                        }
                        else if (Entity.TipoOperatoreDate5 == TipoOperatoreFiltro.Compreso)
                        {
                            AttributoDate5Par1.IsReadOnly = false;
                            AttributoDate5Par2.IsReadOnly = false;
                        }
                        else
                        {
                            AttributoDate5Par1.IsReadOnly = false;
                            AttributoDate5Par2.IsReadOnly = true;
                        }
                    }
                    break;
                // Text slots have one value, so there are only two branches. Nessuno clears the
                // text and locks the input. Any other text operator unlocks it and keeps the text.
                case "TipoOperatoreText1":
                    {
                        if (Entity.TipoOperatoreText1 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText1 = "";
                            AttributoText1.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText1.IsReadOnly = false;
                        }
                    }
                    break;
                case "TipoOperatoreText2":
                    {
                        if (Entity.TipoOperatoreText2 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText2 = "";
                            AttributoText2.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText2.IsReadOnly = false;
                        }
                    }
                    break;
                case "TipoOperatoreText3":
                    {
                        if (Entity.TipoOperatoreText3 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText3 = "";
                            AttributoText3.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText3.IsReadOnly = false;
                        }
                    }
                    break;
                case "TipoOperatoreText4":
                    {
                        if (Entity.TipoOperatoreText4 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText4 = "";
                            AttributoText4.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText4.IsReadOnly = false;
                        }
                    }
                    break;
                case "TipoOperatoreText5":
                    {
                        if (Entity.TipoOperatoreText5 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText5 = "";
                            AttributoText5.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText5.IsReadOnly = false;
                        }
                    }
                    break;
                case "TipoOperatoreText6":
                    {
                        if (Entity.TipoOperatoreText6 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText6 = "";
                            AttributoText6.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText6.IsReadOnly = false;
                        }
                    }
                    break;
                case "TipoOperatoreText7":
                    {
                        if (Entity.TipoOperatoreText7 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText7 = "";
                            AttributoText7.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText7.IsReadOnly = false;
                        }
                    }
                    break;
                case "TipoOperatoreText8":
                    {
                        if (Entity.TipoOperatoreText8 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText8 = "";
                            AttributoText8.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText8.IsReadOnly = false;
                        }
                    }
                    break;
                case "TipoOperatoreText9":
                    {
                        if (Entity.TipoOperatoreText9 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText9 = "";
                            AttributoText9.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText9.IsReadOnly = false;
                        }
                    }
                    break;
                case "TipoOperatoreText10":
                    {
                        if (Entity.TipoOperatoreText10 == TipoOperatoreFiltroTesto.Nessuno)
                        {
                            Entity.AttributoText10 = "";
                            AttributoText10.IsReadOnly = true;
                        }
                        else
                        {
                            AttributoText10.IsReadOnly = false;
                        }
                    }
                    break;
                // Properties that are not operator combos, such as DataCalcolo or the family code,
                // fall here and change nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// Same rules as AbilitaFiltriTipoOperatore, but applied to every slot at once instead of
        /// only the changed one. It is used after a template load, when all operators arrive
        /// already set.
        /// </summary>
        private void InizializzaFiltriTipoOperatore()
        {
            // Unlike AggiungiControlliFiltriAttributi, which keeps template values, this step
            // drops the values of every slot whose operator is Nessuno. Example: a template with
            // AttributoNum1Par1 = 5 and TipoOperatoreNum1 = Nessuno ends with 0 in both values and
            // both inputs locked.
            if (Entity.TipoOperatoreNum1 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoNum1Par1 = 0;
                Entity.AttributoNum1Par2 = 0;
                AttributoNum1Par1.IsReadOnly = true;
                AttributoNum1Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum1 == TipoOperatoreFiltro.Compreso)
            {
                AttributoNum1Par1.IsReadOnly = false;
                AttributoNum1Par2.IsReadOnly = false;
            }
            else
            {
                AttributoNum1Par1.IsReadOnly = false;
                AttributoNum1Par2.IsReadOnly = true;
            }

            // Each slot is handled on its own. The order of the blocks has no effect, because no
            // slot reads another.
            if (Entity.TipoOperatoreNum2 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoNum2Par1 = 0;
                Entity.AttributoNum2Par2 = 0;
                AttributoNum2Par1.IsReadOnly = true;
                AttributoNum2Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum2 == TipoOperatoreFiltro.Compreso)
            {
                AttributoNum2Par1.IsReadOnly = false;
                AttributoNum2Par2.IsReadOnly = false;
            }
            else
            {
                AttributoNum2Par1.IsReadOnly = false;
                AttributoNum2Par2.IsReadOnly = true;
            }

            if (Entity.TipoOperatoreNum3 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoNum3Par1 = 0;
                Entity.AttributoNum3Par2 = 0;
                AttributoNum3Par1.IsReadOnly = true;
                AttributoNum3Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum3 == TipoOperatoreFiltro.Compreso)
            {
                AttributoNum3Par1.IsReadOnly = false;
                AttributoNum3Par2.IsReadOnly = false;
            }
            else
            {
                AttributoNum3Par1.IsReadOnly = false;
                AttributoNum3Par2.IsReadOnly = true;
            }

            if (Entity.TipoOperatoreNum4 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoNum4Par1 = 0;
                Entity.AttributoNum4Par2 = 0;
                AttributoNum4Par1.IsReadOnly = true;
                AttributoNum4Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum4 == TipoOperatoreFiltro.Compreso)
            {
                AttributoNum4Par1.IsReadOnly = false;
                AttributoNum4Par2.IsReadOnly = false;
            }
            else
            {
                AttributoNum4Par1.IsReadOnly = false;
                AttributoNum4Par2.IsReadOnly = true;
            }

            if (Entity.TipoOperatoreNum5 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoNum5Par1 = 0;
                Entity.AttributoNum5Par2 = 0;
                AttributoNum5Par1.IsReadOnly = true;
                AttributoNum5Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum5 == TipoOperatoreFiltro.Compreso)
            {
                AttributoNum5Par1.IsReadOnly = false;
                AttributoNum5Par2.IsReadOnly = false;
            }
            else
            {
                AttributoNum5Par1.IsReadOnly = false;
                AttributoNum5Par2.IsReadOnly = true;
            }

            // Date slots come next, under the same three-way rule with DBHelper.NullDateValue as
            // the empty value.
            if (Entity.TipoOperatoreDate1 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoDate1Par1 = DBHelper.NullDateValue;
                Entity.AttributoDate1Par2 = DBHelper.NullDateValue;
                AttributoDate1Par1.IsReadOnly = true;
                AttributoDate1Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate1 == TipoOperatoreFiltro.Compreso)
            {
                AttributoDate1Par1.IsReadOnly = false;
                AttributoDate1Par2.IsReadOnly = false;
            }
            else
            {
                AttributoDate1Par1.IsReadOnly = false;
                AttributoDate1Par2.IsReadOnly = true;
            }

            if (Entity.TipoOperatoreDate2 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoDate2Par1 = DBHelper.NullDateValue;
                Entity.AttributoDate2Par2 = DBHelper.NullDateValue;
                AttributoDate2Par1.IsReadOnly = true;
                AttributoDate2Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate2 == TipoOperatoreFiltro.Compreso)
            {
                AttributoDate2Par1.IsReadOnly = false;
                AttributoDate2Par2.IsReadOnly = false;
            }
            else
            {
                AttributoDate2Par1.IsReadOnly = false;
                AttributoDate2Par2.IsReadOnly = true;
            }

            if (Entity.TipoOperatoreDate3 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoDate3Par1 = DBHelper.NullDateValue;
                Entity.AttributoDate3Par2 = DBHelper.NullDateValue;
                AttributoDate3Par1.IsReadOnly = true;
                AttributoDate3Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate3 == TipoOperatoreFiltro.Compreso)
            {
                AttributoDate3Par1.IsReadOnly = false;
                AttributoDate3Par2.IsReadOnly = false;
            }
            else
            {
                AttributoDate3Par1.IsReadOnly = false;
                AttributoDate3Par2.IsReadOnly = true;
            }

            if (Entity.TipoOperatoreDate4 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoDate4Par1 = DBHelper.NullDateValue;
                Entity.AttributoDate4Par2 = DBHelper.NullDateValue;
                AttributoDate4Par1.IsReadOnly = true;
                AttributoDate4Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate4 == TipoOperatoreFiltro.Compreso)
            {
                AttributoDate4Par1.IsReadOnly = false;
                AttributoDate4Par2.IsReadOnly = false;
            }
            else
            {
                AttributoDate4Par1.IsReadOnly = false;
                AttributoDate4Par2.IsReadOnly = true;
            }

            if (Entity.TipoOperatoreDate5 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.AttributoDate5Par1 = DBHelper.NullDateValue;
                Entity.AttributoDate5Par2 = DBHelper.NullDateValue;
                AttributoDate5Par1.IsReadOnly = true;
                AttributoDate5Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate5 == TipoOperatoreFiltro.Compreso)
            {
                AttributoDate5Par1.IsReadOnly = false;
                AttributoDate5Par2.IsReadOnly = false;
            }
            else
            {
                AttributoDate5Par1.IsReadOnly = false;
                AttributoDate5Par2.IsReadOnly = true;
            }

            // The text part covers all ten slots. Code lookups, custom-view lookups and bool
            // inputs are not touched, so their lock state stays as it was.
            if (Entity.TipoOperatoreText1 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText1 = "";
                AttributoText1.IsReadOnly = true;
            }
            else
            {
                AttributoText1.IsReadOnly = false;
            }

            if (Entity.TipoOperatoreText2 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText2 = "";
                AttributoText2.IsReadOnly = true;
            }
            else
            {
                AttributoText2.IsReadOnly = false;
            }

            if (Entity.TipoOperatoreText3 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText3 = "";
                AttributoText3.IsReadOnly = true;
            }
            else
            {
                AttributoText3.IsReadOnly = false;
            }

            if (Entity.TipoOperatoreText4 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText4 = "";
                AttributoText4.IsReadOnly = true;
            }
            else
            {
                AttributoText4.IsReadOnly = false;
            }

            if (Entity.TipoOperatoreText5 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText5 = "";
                AttributoText5.IsReadOnly = true;
            }
            else
            {
                AttributoText5.IsReadOnly = false;
            }

            if (Entity.TipoOperatoreText6 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText6 = "";
                AttributoText6.IsReadOnly = true;
            }
            else
            {
                AttributoText6.IsReadOnly = false;
            }

            if (Entity.TipoOperatoreText7 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText7 = "";
                AttributoText7.IsReadOnly = true;
            }
            else
            {
                AttributoText7.IsReadOnly = false;
            }

            if (Entity.TipoOperatoreText8 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText8 = "";
                AttributoText8.IsReadOnly = true;
            }
            else
            {
                AttributoText8.IsReadOnly = false;
            }

            if (Entity.TipoOperatoreText9 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText9 = "";
                AttributoText9.IsReadOnly = true;
            }
            else
            {
                AttributoText9.IsReadOnly = false;
            }

            if (Entity.TipoOperatoreText10 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.AttributoText10 = "";
                AttributoText10.IsReadOnly = true;
            }
            else
            {
                AttributoText10.IsReadOnly = false;
            }
        }

        /// <summary>
        /// The detail entity is fetched with the row's item and depot and the dashboard's current
        /// attribute filters, so the detail shows the same filtered subset. Row flags are then
        /// copied onto it, and the variant category codes travel to the client as ClientParam.
        /// </summary>
        private void DisponibilitaArticoli_OnDetailGetEntity(OpenDetailArg arg)
        {
            // The current row supplies item and depot. The dashboard supplies the attribute
            // filters and the projection flag.
            RigaDisponibileDettaglioRaggruppato currentItem =
            arg.CurrentItem as RigaDisponibileDettaglioRaggruppato;
            CruscottoArticoliDettagliParamEntity dettagliParamEntity =
                new CruscottoArticoliDettagliParamEntity();

            dettagliParamEntity.Articolo = currentItem.Articolo;
            dettagliParamEntity.Deposito = currentItem.Deposito;
            // FiltriAttributi is rebuilt only by AssegnaFiltriAttributi during Refresh and is
            // emptied by AggiungiControlliFiltriAttributi. The detail therefore gets the filters
            // as of the last Refresh, or an empty list after a family change with no Refresh
            // since.
            dettagliParamEntity.FiltriAttributi = Entity.FiltriAttributi;
            // The entity name matches the DetailItemName set in OnInit, so the server entity and
            // the opened detail agree.
            CruscottoArticoliDettagliEntity dettagliEntity = mServerCommand.GetEntity<CruscottoArticoliDettagliEntity>("CruscottoArticoliDettagli", dettagliParamEntity);

            // Projection comes from the dashboard flag. Lot, serial number, variant and numbering
            // data come from the row the detail is opened for.
            dettagliEntity.CalcolaPresunto = Entity.CalcolaPresunto;
            dettagliEntity.GestitoLotti = currentItem.GestitoLotti;
            dettagliEntity.GestitoMatricole = currentItem.GestitoMatricole;
            dettagliEntity.MatricolaEsterna = currentItem.MatricolaEsterna;
            // The row stores these counts in a wider numeric type, while the detail entity takes
            // int.
            dettagliEntity.NrVarianti = (int)currentItem.NrVarianti;
            dettagliEntity.NrCoordinate = (int)currentItem.NrCoordinate;
            dettagliEntity.NumerazionePerAnno = currentItem.NumerazionePerAnno;
            arg.InputEntity = dettagliEntity;
            arg.ClientParam = dettagliEntity.CodiciCategorieVarianti;
        }

        /// <summary>
        /// Keeps ArticoloTotale in step with the row under the cursor.
        /// </summary>
        protected virtual void DisponibilitaArticoli_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // When the position lands on no row or on a row of another type, ArticoloTotale keeps
            // its previous item.
            var currentItem = arg.CurrentItem as RigaDisponibileDettaglioRaggruppato;
            if (currentItem != null)
                Entity.ArticoloTotale = currentItem.Articolo;
        }

        /// <summary>
        /// CloseWindow stays false so the dashboard remains open behind the card. Rows of any other
        /// type open nothing.
        /// </summary>
        private void DettaglioMovimentazioni_UserSelect(UserSelectArg arg)
        {
            // The flag is set before the type check, so the window stays open even when the
            // selection opens nothing.
            arg.CloseWindow = false;

            if (arg.CurrentItem != null &&
                (arg.CurrentItem is RigaDisponibileDettaglioRaggruppato))
            {
                RigaDisponibileDettaglioRaggruppato riga = (RigaDisponibileDettaglioRaggruppato)arg.CurrentItem;
                // The card is keyed by the item code alone. The row's depot is not passed.
                ClientCommand.ShowCard("AnagraficaArticoli", riga.Articolo);
            }
        }

        /// <summary>
        /// Opens the single-item dashboard for one item and depot, using the same calculation date
        /// as this dashboard.
        /// </summary>
        protected virtual void ApriCruscottoArticoli(string articolo, string deposito, DateTime dataCalcolo)
        {
            // A fresh parameter entity is built on each call, and only item, depot and date are
            // set on it.
            CruscottoArticoliParamEntity paramEntity = new CruscottoArticoliParamEntity();
            paramEntity.Articolo = articolo;
            paramEntity.Deposito = deposito;
            paramEntity.DataCalcolo = dataCalcolo;
            // The entity is fetched under MonitorArticoli and then shown in the client view of the
            // same name. The single-item dashboard therefore opens already loaded for this item,
            // depot and date.
            CruscottoArticoliEntity entity = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", paramEntity);
            ClientCommand.ShowDataView("MonitorArticoli", entity, null);
        }

        /// <summary>
        /// The message only warns and changes no data. It is shown after load and after each change
        /// of the calculation date.
        /// </summary>
        private void CheckMagazzinoDaAggiornare()
        {
            // The flag arrives with the entity. Nothing in this class sets or clears it.
            if (Entity.MagazzinoDaAggiornare)
            {
                MessageList messages = new MessageList();
                messages.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"),
                                              messages);
            }
        }

        /// <summary>
        /// The filter list must be rebuilt from the entity before the server action, or Refresh
        /// would run with the previous filters. Column visibility is set afterwards from the flags
        /// current at refresh time.
        /// </summary>
        private void RefreshDati()
        {
            AssegnaFiltriAttributi();
            // The whole entity is sent, including the FiltriAttributi list built just before.
            mServerCommand.ExecuteAction("Refresh", Entity);
            ImpostaVisibilitaColonneDisponibilita();

            // The availability container is shown only after the first successful refresh has
            // filled the list.
            DynamicContainers.Show("Disponibilita");
        }

        /// <summary>
        /// Starts from a cleared list with all twelve quantity columns hidden, so repeated calls
        /// never depend on the previous state. With CalcolaPresunto, the four total columns are
        /// shown. With IndiciDettagliati as well, the eight detail columns are shown too. Without
        /// projection, all twelve stay hidden.
        /// </summary>
        private void ImpostaVisibilitaColonneDisponibilita()
        {
            // Example: CalcolaPresunto on and IndiciDettagliati off ends with the eight per-source
            // columns hidden. QtaImpegnato, QtaOrdinato, QtaVendibile and QtaPresuntoDisponibile
            // are shown.
            DisponibilitaArticoli.HiddenColumns.Clear();
            DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoCliente");
            DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoProduzione");
            DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoTerzista");
            DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinatoFornitore");
            DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinatoProduzione");
            DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinatoTerzista");
            DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoPressoTerzista");
            DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoPressoProduzione");
            DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnato");
            DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinato");
            DisponibilitaArticoli.HiddenColumns.Add("QtaVendibile");
            DisponibilitaArticoli.HiddenColumns.Add("QtaPresuntoDisponibile");

            if (Entity.CalcolaPresunto)
            {
                DisponibilitaArticoli.HiddenColumns.Remove("QtaImpegnato");
                DisponibilitaArticoli.HiddenColumns.Remove("QtaOrdinato");
                DisponibilitaArticoli.HiddenColumns.Remove("QtaVendibile");
                DisponibilitaArticoli.HiddenColumns.Remove("QtaPresuntoDisponibile");

                // The per-source columns need both flags. IndiciDettagliati on its own shows
                // nothing, a state that the rules in OnDataChanged keep user edits from producing.
                if (Entity.IndiciDettagliati)
                {
                    DisponibilitaArticoli.HiddenColumns.Remove("QtaImpegnatoCliente");
                    DisponibilitaArticoli.HiddenColumns.Remove("QtaImpegnatoProduzione");
                    DisponibilitaArticoli.HiddenColumns.Remove("QtaImpegnatoTerzista");
                    DisponibilitaArticoli.HiddenColumns.Remove("QtaOrdinatoFornitore");
                    DisponibilitaArticoli.HiddenColumns.Remove("QtaOrdinatoProduzione");
                    DisponibilitaArticoli.HiddenColumns.Remove("QtaOrdinatoTerzista");
                    DisponibilitaArticoli.HiddenColumns.Remove("QtaImpegnatoPressoTerzista");
                    DisponibilitaArticoli.HiddenColumns.Remove("QtaImpegnatoPressoProduzione");
                }
            }
            else
            {
                DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnato");
                DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinato");
                DisponibilitaArticoli.HiddenColumns.Add("QtaVendibile");
                DisponibilitaArticoli.HiddenColumns.Add("QtaPresuntoDisponibile");
            }
        }

        /// <summary>
        /// Clears only the filter values, including all ten bool slots, and leaves the operators as
        /// they are. A template's operators stay valid across this call, while PulisciFiltri resets
        /// operators as well.
        /// </summary>
        private void PulisciAttributi()
        {
            // Called only from AggiungiControlliFiltriAttributi, and only when no template load is
            // pending.
            Entity.AttributoText1 = "";
            Entity.AttributoText2 = "";
            Entity.AttributoText3 = "";
            Entity.AttributoText4 = "";
            Entity.AttributoText5 = "";
            Entity.AttributoText6 = "";
            Entity.AttributoText7 = "";
            Entity.AttributoText8 = "";
            Entity.AttributoText9 = "";
            Entity.AttributoText10 = "";

            Entity.AttributoNum1Par1 = 0;
            Entity.AttributoNum1Par2 = 0;
            Entity.AttributoNum2Par1 = 0;
            Entity.AttributoNum2Par2 = 0;
            Entity.AttributoNum3Par1 = 0;
            Entity.AttributoNum3Par2 = 0;
            Entity.AttributoNum4Par1 = 0;
            Entity.AttributoNum4Par2 = 0;
            Entity.AttributoNum5Par1 = 0;
            Entity.AttributoNum5Par2 = 0;

            Entity.AttributoDate1Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate1Par2 = DBHelper.NullDateValue;
            Entity.AttributoDate2Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate2Par2 = DBHelper.NullDateValue;
            Entity.AttributoDate3Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate3Par2 = DBHelper.NullDateValue;
            Entity.AttributoDate4Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate4Par2 = DBHelper.NullDateValue;
            Entity.AttributoDate5Par1 = DBHelper.NullDateValue;
            Entity.AttributoDate5Par2 = DBHelper.NullDateValue;

            Entity.AttributoBool1 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool2 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool3 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool4 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool5 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool6 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool7 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool8 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool9 = ThreeStateBoolValue.Unchecked;
            Entity.AttributoBool10 = ThreeStateBoolValue.Unchecked;
        }

        /// <summary>
        /// Prepares the attribute filters for the family in CodiceFamigliaAttributi. It reloads the
        /// family, empties FiltriAttributi, refills the category-code list and binds the
        /// custom-view lookups, then asks the client to create the controls. With attribute
        /// management off it does nothing, so the client command is not sent either. It is called
        /// from ReimpostaFiltriAttributi and from the template branch of OnDataChanged.
        /// </summary>
        private void AggiungiControlliFiltriAttributi()
        {
            if (Entity.AbilitaGestioneAttributiDettagli)
            {
                // Filters loaded from a template arrive already filled in the entity, so clearing
                // is skipped to keep them. OnDataChanged resets the flag after one use, so any
                // later family change clears again.
                if (!Entity.CaricaFiltriAttributiFromTemplate)
                {
                    PulisciAttributi();
                }

                // The family is reloaded from the code before the filter list and the category
                // codes are rebuilt, because both are derived from its attribute list.
                Entity.FamigliaAttributi =
                    Pellarex.Common.AlbeTorCommon.GetFamigliaAttributi(mServerCommand.AlbeTor,
                                                          Entity.CodiceFamigliaAttributi);
                // Once emptied here, FiltriAttributi stays empty until the next Refresh rebuilds
                // it. A detail opened in between receives no filters.
                Entity.FiltriAttributi.Clear();
                mCodiciCategorieAttributiESCode.Clear();

                // Holds one category code per tabellato attribute, in family order. The n-th
                // tabellato attribute drives the lookup filter of AttributoCodeTextn through entry
                // n-1. The list is rebuilt from scratch on every family load, so codes from an
                // earlier family never remain.
                if (Entity.FamigliaAttributi != null)
                foreach (Attributo attributo in Entity.FamigliaAttributi.Attributi.Where(a => a.Tabellato))
                {
                    // Example: attributes [tabellato text with category X, date, tabellato text
                    // with category Y] give the list [X, Y]. AttributoCodeText1 then filters by X
                    // and AttributoCodeText2 by Y. Codes are added even when null, so positions
                    // stay aligned with the tabellato attributes.
                    mCodiciCategorieAttributiESCode.Add(attributo.CodiceCategoria);
                }

                if (Entity.AbilitaGestioneAttributiDettagli && Entity.FamigliaAttributi != null)
                {
                    int index;

                    index = 1;
                    // This index counts only attributes that have a ViewName. The n-th such
                    // attribute binds AttributoPersViewTextn to its view, whatever its position
                    // among the other attributes. From the eleventh on, the default branch ignores
                    // them.
                    foreach (Attributo attributo in Entity.FamigliaAttributi.Attributi.Where(a => !string.IsNullOrWhiteSpace(a.ViewName)))
                    {
                        // Example: if only the second and fifth attributes carry a ViewName,
                        // AttributoPersViewText1 gets the second's view and AttributoPersViewText2
                        // the fifth's.
                        switch (index)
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
                            default:
                                break;
                        }
                        // index advances once for each attribute with a ViewName, so it always
                        // names the next free custom-view slot.
                        index++;
                    }
                }
                // Sent last, once the family, the category codes and the custom view names are all
                // in place for the new family.
                ClientCommand.CustomCommand("CreaControlliFiltriAttributi");
            }
        }

        /// <summary>
        /// Rebuilds FiltriAttributi from the current slot values, one entry per family attribute in
        /// family order. It does nothing when attribute management is off or no family is chosen.
        /// </summary>
        private void AssegnaFiltriAttributi()
        {
            // It reads Entity.FamigliaAttributi as loaded by AggiungiControlliFiltriAttributi, so
            // the code checked here and the loaded family are expected to agree.
            if (Entity.AbilitaGestioneAttributiDettagli && !string.IsNullOrWhiteSpace(Entity.CodiceFamigliaAttributi))
            {
                // Each counter numbers the attributes of one data type in family order, so the
                // n-th attribute of a type reads the n-th slot of that type. For a family [Text,
                // Numeric, Text, Date, Numeric] the slots are AttributoText1, AttributoNum1,
                // AttributoText2, AttributoDate1 and AttributoNum2.
                int indiceTesto = 1;
                int indiceBool = 1;
                int indiceNumerico = 1;
                int indiceData = 1;
                // The list is cleared first, so each Refresh starts from an empty list and adds
                // entries in family order.
                Entity.FiltriAttributi.Clear();

                // Slots stop at 10 for text and bool and at 5 for numeric and date. A family with
                // more attributes of one type still gets a filter entry for each extra one, but
                // its value is null and its operator NonImpostato.
                foreach (Attributo attributo in Entity.FamigliaAttributi.Attributi)
                {
                    switch (attributo.TipoDato)
                    {
                        case TipoDatoAttributo.String:
                            // indiceTesto advances for every text attribute, including tabellato and
                            // custom-view ones, so text slot numbers follow all text attributes of
                            // the family. Only free-text attributes send their real slot to
                            // GetTipoOperatoreTesto. Tabellato or custom-view ones send -1, which
                            // always yields NonImpostato, because they are picked from a list and
                            // have no operator.
                            Entity.FiltriAttributi.Add(new FiltroAttributiDettaglio()
                            {
                                TipoDato = attributo.TipoDato,
                                Valore1 = GetValoreAttributo(attributo.TipoDato, indiceTesto),
                                Tabellato = attributo.Tabellato,
                                IsPersView = !string.IsNullOrWhiteSpace(attributo.ViewName),
                                TipoOperatoreTesto = GetTipoOperatoreTesto(attributo.Tabellato || !string.IsNullOrWhiteSpace(attributo.ViewName) ? -1 : indiceTesto)
                            });

                            indiceTesto++;
                            break;
                        case TipoDatoAttributo.Boolean:
                            // Bool entries carry only the type and the ThreeStateBoolValue from
                            // slot indiceBool. No operator and no second value are set.
                            Entity.FiltriAttributi.Add(new FiltroAttributiDettaglio()
                            {
                                TipoDato = attributo.TipoDato,
                                Valore1 = GetValoreAttributo(attributo.TipoDato, indiceBool)
                            });

                            indiceBool++;
                            break;
                        case TipoDatoAttributo.Date:
                            Entity.FiltriAttributi.Add(new FiltroAttributiDettaglio()
                            {
                                TipoDato = attributo.TipoDato,
                                Valore1 = GetValoreAttributo(attributo.TipoDato, indiceData),
                                Valore2 = GetValoreAttributo(attributo.TipoDato, indiceData, 2),
                                TipoOperatore = GetTipoOperatore(attributo.TipoDato, indiceData)
                            });

                            indiceData++;
                            break;
                        case TipoDatoAttributo.Decimal:
                        case TipoDatoAttributo.NumericFixed:
                            // NumericFixed shares the numeric slots and counter with Numeric. Its
                            // operator is read through the Numeric branch, which gives the same
                            // result as the NumericFixed branch of GetTipoOperatore.
                            Entity.FiltriAttributi.Add(new FiltroAttributiDettaglio()
                            {
                                TipoDato = attributo.TipoDato,
                                Valore1 = GetValoreAttributo(attributo.TipoDato, indiceNumerico),
                                Valore2 = GetValoreAttributo(attributo.TipoDato, indiceNumerico, 2),
                                TipoOperatore = GetTipoOperatore(TipoDatoAttributo.Decimal, indiceNumerico)
                            });

                            indiceNumerico++;
                            break;
                        // Attributes of any other data type get no entry and advance no counter,
                        // so FiltriAttributi can be shorter than the family's attribute list.
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a data type and a 1-based slot to the entity value. Text and bool have slots 1 to
        /// 10, numeric and date 1 to 5. nrPar 1 selects Par1, and any other value selects Par2.
        /// Example: (Date, 3, 2) returns AttributoDate3Par2. The result is null outside these
        /// ranges or for other types.
        /// </summary>
        private object GetValoreAttributo(TipoDatoAttributo tipoDato, int index, int nrPar = 1)
        {
            // Values come back boxed as object whatever the slot type. Callers receive text,
            // ThreeStateBoolValue, date and number values through one field.
            switch (tipoDato)
            {
                case TipoDatoAttributo.String:
                    {
                        switch (index)
                        {
                            case 1:
                                return Entity.AttributoText1;
                            case 2:
                                return Entity.AttributoText2;
                            case 3:
                                return Entity.AttributoText3;
                            case 4:
                                return Entity.AttributoText4;
                            case 5:
                                return Entity.AttributoText5;
                            case 6:
                                return Entity.AttributoText6;
                            case 7:
                                return Entity.AttributoText7;
                            case 8:
                                return Entity.AttributoText8;
                            case 9:
                                return Entity.AttributoText9;
                            case 10:
                                return Entity.AttributoText10;
                            default:
                                // An out-of-range index breaks out of the inner switch and then
                                // the outer one, and reaches the null return at the end.
                                break;
                        }
                    }
                    break;
                case TipoDatoAttributo.Boolean:
                    {
                        switch (index)
                        {
                            case 1:
                                return Entity.AttributoBool1;
                            case 2:
                                return Entity.AttributoBool2;
                            case 3:
                                return Entity.AttributoBool3;
                            case 4:
                                return Entity.AttributoBool4;
                            case 5:
                                return Entity.AttributoBool5;
                            case 6:
                                return Entity.AttributoBool6;
                            case 7:
                                return Entity.AttributoBool7;
                            case 8:
                                return Entity.AttributoBool8;
                            case 9:
                                return Entity.AttributoBool9;
                            case 10:
                                return Entity.AttributoBool10;
                            default:
                                break;
                        }
                    }
                    break;
                case TipoDatoAttributo.Date:
                    {
                        switch (index)
                        {
                            case 1:
                                return nrPar == 1 ? Entity.AttributoDate1Par1 : Entity.AttributoDate1Par2;
                            case 2:
                                return nrPar == 1 ? Entity.AttributoDate2Par1 : Entity.AttributoDate2Par2;
                            case 3:
                                return nrPar == 1 ? Entity.AttributoDate3Par1 : Entity.AttributoDate3Par2;
                            case 4:
                                return nrPar == 1 ? Entity.AttributoDate4Par1 : Entity.AttributoDate4Par2;
                            case 5:
                                return nrPar == 1 ? Entity.AttributoDate5Par1 : Entity.AttributoDate5Par2;
                            default:
                                break;
                        }
                    }
                    break;
                case TipoDatoAttributo.Decimal:
                // NumericFixed reads the same five numeric slots as Decimal, so the two types
                // share one set of values.
                case TipoDatoAttributo.NumericFixed:
                    {
                        switch (index)
                        {
                            case 1:
                                return nrPar == 1 ? Entity.AttributoNum1Par1 : Entity.AttributoNum1Par2;
                            case 2:
                                return nrPar == 1 ? Entity.AttributoNum2Par1 : Entity.AttributoNum2Par2;
                            case 3:
                                return nrPar == 1 ? Entity.AttributoNum3Par1 : Entity.AttributoNum3Par2;
                            case 4:
                                return nrPar == 1 ? Entity.AttributoNum4Par1 : Entity.AttributoNum4Par2;
                            case 5:
                                return nrPar == 1 ? Entity.AttributoNum5Par1 : Entity.AttributoNum5Par2;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }

            // This is reached for out-of-range indexes and for every type not listed above, so the
            // filter entry then carries null.
            return null;
        }

        /// <summary>
        /// Returns the operator of a numeric or date slot from 1 to 5. For other types or indexes,
        /// it returns NonImpostato.
        /// </summary>
        private TipoOperatoreFiltro GetTipoOperatore(TipoDatoAttributo tipoDato, int index)
        {
            switch (tipoDato)
            {
                case TipoDatoAttributo.Date:
                    {
                        switch (index)
                        {
                            case 1:
                                return Entity.TipoOperatoreDate1;
                            case 2:
                                return Entity.TipoOperatoreDate2;
                            case 3:
                                return Entity.TipoOperatoreDate3;
                            case 4:
                                return Entity.TipoOperatoreDate4;
                            case 5:
                                return Entity.TipoOperatoreDate5;
                            default:
                                break;
                        }
                    }
                    break;
                case TipoDatoAttributo.Decimal:
                case TipoDatoAttributo.NumericFixed:
                    {
                        switch (index)
                        {
                            case 1:
                                return Entity.TipoOperatoreNum1;
                            case 2:
                                return Entity.TipoOperatoreNum2;
                            case 3:
                                return Entity.TipoOperatoreNum3;
                            case 4:
                                return Entity.TipoOperatoreNum4;
                            case 5:
                                return Entity.TipoOperatoreNum5;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }

            // This is reached for indexes past 5 and for String or Boolean, which have no numeric
            // or date operator.
            return TipoOperatoreFiltro.Nessuno;
        }

        /// <summary>
        /// Any index outside 1 to 10, including the -1 sent for tabellato and custom-view
        /// attributes, yields NonImpostato.
        /// </summary>
        private TipoOperatoreFiltroTesto GetTipoOperatoreTesto(int index)
        {
            // Slot n reads TipoOperatoreTextn. AssegnaFiltriAttributi passes either the free-text
            // slot number or -1.
            switch (index)
            {
                case 1:
                    return Entity.TipoOperatoreText1;
                case 2:
                    return Entity.TipoOperatoreText2;
                case 3:
                    return Entity.TipoOperatoreText3;
                case 4:
                    return Entity.TipoOperatoreText4;
                case 5:
                    return Entity.TipoOperatoreText5;
                case 6:
                    return Entity.TipoOperatoreText6;
                case 7:
                    return Entity.TipoOperatoreText7;
                case 8:
                    return Entity.TipoOperatoreText8;
                case 9:
                    return Entity.TipoOperatoreText9;
                case 10:
                    return Entity.TipoOperatoreText10;
                default:
                    break;
            }

            // Example: an eleventh free-text attribute passes 11 and gets Nessuno.
            return TipoOperatoreFiltroTesto.Nessuno;
        }

        /// <summary>
        /// Limits the value lookup to values whose CodCategoriaAttributo matches the category of
        /// the first tabellato attribute of the family. The filter applies only with attribute
        /// management on.
        /// </summary>
        private void AttributoCodeText1_BrowserFilter(BrowserFilterArg arg)
        {
            // Entry 0 is the first tabellato attribute's code from the last family load. A null
            // code adds no condition, so the lookup is left without a category restriction.
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[0] != null)
            {
                // The condition is an equality on CodCategoriaAttributo of the browsed values,
                // with the stored code passed as object.
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[0]));
            }
        }

        /// <summary>
        /// Same as AttributoCodeText1_BrowserFilter, for the second tabellato attribute of the
        /// family.
        /// </summary>
        private void AttributoCodeText2_BrowserFilter(BrowserFilterArg arg)
        {
            // Entry 1 holds the second tabellato attribute's category. A null entry adds no
            // condition, as in the first handler.
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[1] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[1]));
            }
        }

        /// <summary>
        /// Third tabellato attribute, entry 2. The condition is added only with attribute
        /// management on and a code that is not null.
        /// </summary>
        private void AttributoCodeText3_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[2] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[2]));
            }
        }

        /// <summary>
        /// Fourth tabellato attribute, entry 3, under the same rule as the first handler.
        /// </summary>
        private void AttributoCodeText4_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[3] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[3]));
            }
        }

        /// <summary>
        /// Fifth tabellato attribute, entry 4, under the same rule as the first handler.
        /// </summary>
        private void AttributoCodeText5_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[4] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[4]));
            }
        }

        /// <summary>
        /// Sixth tabellato attribute, entry 5, under the same rule as the first handler.
        /// </summary>
        private void AttributoCodeText6_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[5] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[5]));
            }
        }

        /// <summary>
        /// Seventh tabellato attribute, entry 6, under the same rule as the first handler.
        /// </summary>
        private void AttributoCodeText7_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[6] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[6]));
            }
        }

        /// <summary>
        /// Eighth tabellato attribute, entry 7, under the same rule as the first handler.
        /// </summary>
        private void AttributoCodeText8_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[7] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[7]));
            }
        }

        /// <summary>
        /// Ninth tabellato attribute, entry 8, under the same rule as the first handler.
        /// </summary>
        private void AttributoCodeText9_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[8] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[8]));
            }
        }

        /// <summary>
        /// Tenth and last handler, entry 9. An eleventh tabellato attribute still gets a code in
        /// the list, but no control reads it.
        /// </summary>
        private void AttributoCodeText10_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[9] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, (object)mCodiciCategorieAttributiESCode[9]));
            }
        }

        #endregion Manager Memeber
    }
}
