/*
 * Runs the filter form of a traceability report that switches between a Lotti and a Matricole set
 * of lookup views, and builds attribute filters from an attribute family chosen by code. When the
 * family code changes, the entity's filter values and operators are reset and the family is
 * reloaded through the AlbeTor of the server command created in OnInit. The category codes of
 * tabulated attributes and the view names of custom-view attributes are then spread over numbered
 * controls, and the client is asked to build the controls. Operator combos for number, date and
 * text filters decide which value fields are editable. Before each action, the numbered entity
 * fields are packed in family order into the entity's FiltriAttributi list, so the entity, the
 * loaded family and the list of category codes are the state these steps share.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Server manager del report <see cref="TracciabilitaLottiMatricoleManager">Tracciabilità Lotti/Matricole</see>.
	/// </summary>
	public class TracciabilitaLottiMatricoleManager : CategorieArticoliRptManager
	{
        /// <summary>
        /// Category codes of the loaded family's attributes whose Tabellato flag is set, in the
        /// order they appear in the family. AggiungiControlliFiltriAttributi clears and refills it
        /// on every rebuild. AttributoCodeTextN_BrowserFilter reads position N-1, so the Nth
        /// tabulated attribute drives the Nth coded-text lookup.
        /// </summary>
        private List<string> mCodiciCategorieAttributiESCode;
        /// <summary>
        /// Server command created in OnInit. Its AlbeTor is used to load attribute families.
        /// </summary>
        protected ReportCommand mServerCommand;

        #region Proprietà

        /// <summary>
        /// Recupera l'entity.
        /// </summary>
        public new TracciabilitaLottiMatricoleEntity Entity
        {
            // Typed view over the base class's mEntity. The cast throws InvalidCastException if
            // the stored entity is of another type, so every method here assumes the base was
            // given a TracciabilitaLottiMatricoleEntity.
            get { return (TracciabilitaLottiMatricoleEntity)mEntity; }
        }

        /// <summary>
        /// Recupera il descrittore della proprietà ArticoloDa, ArticoloA e CategoriaArticolo2Da e CategoriaArticolo2A.
        /// </summary>
        public new CodeControlDescriptor Articolo { get; protected set; }

        /// <summary>
        /// Recupera il descrittore della proprietà DettaglioDa e DettaglioA.
        /// </summary>
        public CodeControlDescriptor Dettaglio { get; protected set; }

        /// <summary>
        /// Recupera il descrittore della proprietà CodiceFamigliaAttributi.
        /// </summary>
        public CodeControlDescriptor FamigliaAttributi { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText3 { get; protected set; }
        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText4 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText5 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText6 { get; protected set; }
        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText7 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText8 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText9 { get; protected set; }
        /// <summary>
        /// Recupera il descrittore del controllo del filtro attributi con chiave esterna.
        /// </summary>
        public CodeControlDescriptor AttributoCodeText10 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Num1.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreNum1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Num2.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreNum2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Num3.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreNum3 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Num4.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreNum4 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Num5.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreNum5 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Date1.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreDate1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Date2.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreDate2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Date3.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreDate3 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Date4.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreDate4 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del controllo del tipo di operatore del filtro Date5.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreDate5 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro1 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum1Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro1 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum1Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro2 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum2Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro2 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum2Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro3 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum3Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro3 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum3Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro4 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum4Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro4 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum4Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro5 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum5Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro5 di tipo Numero
        /// </summary>
        public NumericControlDescriptor AttributoNum5Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro1 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate1Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro1 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate1Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro2 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate2Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro2 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate2Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro3 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate3Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro3 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate3Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro4 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate4Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro4 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate4Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro1 del filtro5 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate5Par1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del parametro2 del filtro5 di tipo Data
        /// </summary>
        public DateControlDescriptor AttributoDate5Par2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText3 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText4 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText5 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText6 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText7 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText8 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText9 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi di tipo testo.
        /// </summary>
        public ControlDescriptor AttributoText10 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText1 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText2 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText3 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText4 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText5 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText6 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText7 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText8 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText9 { get; protected set; }

        /// <summary>
        /// Recupera il descrittore del filtro attributi tabellati persview.
        /// </summary>
        public CodeControlDescriptor AttributoPersViewText10 { get; protected set; }
        #endregion

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public TracciabilitaLottiMatricoleManager() : base()
		{
            // Created empty here so that the Clear and Add calls in
            // AggiungiControlliFiltriAttributi and the indexed reads in the browser filters always
            // find a list instance, even before any family has been loaded.
            mCodiciCategorieAttributiESCode = new List<string>();
		}

		/// <summary>
		/// Eseguito prima dell'inizializzazione del report.
		/// </summary>
		public override void OnInit()
		{
			// The base initialisation runs first; the descriptor properties are dereferenced
			// straight after it and are not assigned anywhere in this class, so they must already
			// be populated when this call returns.
			base.OnInit();
            // The command must exist before any family change, because
            // AggiungiControlliFiltriAttributi loads the family through its AlbeTor.
            mServerCommand = CreateCommand<ReportCommand>();

            #region Inizializzazioni descrittori dei controlli client
            //Dettaglio
            Dettaglio.BrowserFilter = Dettaglio_BrowserFilter;

            //Attributi
            FamigliaAttributi.ViewName = "FamigliaAttributi";

            //Chiavi esterne tabellati
            AttributoCodeText1.ViewName = "ValoriAttributi";
            // All ten coded-text controls browse the same "ValoriAttributi" view. They differ only
            // in the category filter attached by their own BrowserFilter handler, so changing the
            // view here changes it for every slot together.
            AttributoCodeText2.ViewName = "ValoriAttributi";
            AttributoCodeText3.ViewName = "ValoriAttributi";
            AttributoCodeText4.ViewName = "ValoriAttributi";
            AttributoCodeText5.ViewName = "ValoriAttributi";
            AttributoCodeText6.ViewName = "ValoriAttributi";
            AttributoCodeText7.ViewName = "ValoriAttributi";
            AttributoCodeText8.ViewName = "ValoriAttributi";
            AttributoCodeText9.ViewName = "ValoriAttributi";
            AttributoCodeText10.ViewName = "ValoriAttributi";

            //Tabellati Personalizzati
            AttributoCodeText1.BrowserFilter = AttributoCodeText1_BrowserFilter;
            // Each handler is bound to one slot and reads a fixed position of
            // mCodiciCategorieAttributiESCode: slot 1 reads position 0, slot 10 reads position 9.
            // Swapping handlers between controls would make a lookup offer values of another
            // attribute's category.
            AttributoCodeText2.BrowserFilter = AttributoCodeText2_BrowserFilter;
            AttributoCodeText3.BrowserFilter = AttributoCodeText3_BrowserFilter;
            AttributoCodeText4.BrowserFilter = AttributoCodeText4_BrowserFilter;
            AttributoCodeText5.BrowserFilter = AttributoCodeText5_BrowserFilter;
            AttributoCodeText6.BrowserFilter = AttributoCodeText6_BrowserFilter;
            AttributoCodeText7.BrowserFilter = AttributoCodeText7_BrowserFilter;
            AttributoCodeText8.BrowserFilter = AttributoCodeText8_BrowserFilter;
            AttributoCodeText9.BrowserFilter = AttributoCodeText9_BrowserFilter;
            AttributoCodeText10.BrowserFilter = AttributoCodeText10_BrowserFilter;

            // The second parameter of these numeric and date filters starts locked.
            // AbilitaFiltriTipoOperatore and InizializzaFiltriTipoOperatore unlock it only when
            // the matching operator is Compreso, the one case that needs two bounds.
            AttributoNum1Par2.IsReadOnly = true;
            AttributoNum2Par2.IsReadOnly = true;
            AttributoNum3Par2.IsReadOnly = true;
            AttributoNum4Par2.IsReadOnly = true;
            AttributoNum5Par2.IsReadOnly = true;
            AttributoDate1Par2.IsReadOnly = true;
            AttributoDate2Par2.IsReadOnly = true;
            AttributoDate3Par2.IsReadOnly = true;
            AttributoDate4Par2.IsReadOnly = true;
            #endregion
        }

        /// <summary>
		/// Eseguita alla fine dell'inizializzazione del report.
		/// </summary>
		protected override void OnDataLoaded()
		{
            // The base load runs before Entity.TipoDettaglio is read, and the view names chosen
            // below overwrite whatever the base may have set on the Articolo and Dettaglio
            // descriptors.
            base.OnDataLoaded();
            // Picks the article and detail lookup views from the detail type. Any value other than
            // Lotti or Matricole matches no case and leaves both ViewName properties as they were.
            switch (Entity.TipoDettaglio)
            {
                // Lotti: the article lookup uses "AnagraficaArticoliLotti" and the detail lookup
                // uses "AnagraficaLotti".
                case TipoDettaglio.Lotti:
                    Articolo.ViewName = "AnagraficaArticoliLotti";
                    Dettaglio.ViewName = "AnagraficaLotti";
                    break;
                // Matricole: the same two descriptors are pointed at the Matricole views instead,
                // so the switch keeps the article and detail lookups on the same kind of view.
                case TipoDettaglio.Matricole:
                    Articolo.ViewName = "AnagraficaArticoliMatricole";
                    Dettaglio.ViewName = "AnagraficaMatricole";
                    break;
            }

            //disabilito selezione FamigliaAttributi se la gestione attributi dettagli è disabilitata
            if (!Entity.AbilitaGestioneAttributiDettagli)
                FamigliaAttributi.IsReadOnly = true;
        }

         /// <summary>
        /// Viene richiamato alla modifica di un campo dell'entity.
        /// </summary>
        /// <param name="e">Informazioni sul campo modificato.</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler runs first. Every step below then works on the entity as it stands
            // after that handler has run.
            base.OnDataChanged(e);
            // Only a change of family code rebuilds the attribute filters. The order matters.
            // PulisciFiltri first drops the old values and sets every operator to Nessuno.
            // AggiungiControlliFiltriAttributi then loads the new family and asks the client for
            // fresh controls. DisabilitaFiltriConOperatore finally locks every operator-driven
            // field, which matches the operators that have just been reset.
            switch (e.Property)
            {
                case "CodiceFamigliaAttributi":
                    PulisciFiltri();
                    AggiungiControlliFiltriAttributi();
                    DisabilitaFiltriConOperatore();
                    break;
            }

            // Template path. While CaricaFiltriAttributiFromTemplate is set and a family code is
            // present, the next data change of any property rebuilds the controls. Unlike the
            // family-change path, the operators are not reset here:
            // AggiungiControlliFiltriAttributi clears values through PulisciAttributi but keeps
            // operators. InizializzaFiltriTipoOperatore then derives the editable fields from
            // those kept operators.
            if (Entity.CaricaFiltriAttributiFromTemplate && !string.IsNullOrEmpty(Entity.CodiceFamigliaAttributi))
            {
                AggiungiControlliFiltriAttributi();
                InizializzaFiltriTipoOperatore();
                // Clearing the flag makes the template load happen only once. Without it, every
                // later field change would rebuild the controls and wipe the typed values again.
                Entity.CaricaFiltriAttributiFromTemplate = false;
            }

            // Runs after the blocks above, so an operator change is applied against the current
            // family. Property names that are not operator names match no case and change nothing.
            AbilitaFiltriTipoOperatore(e.Property);
            return;
        }

        /// <summary>
        /// Viene eseguito prima di ogni azione.
        /// </summary>
        /// <param name="action">Azione da eseguire.</param>
        /// <returns>MessageList con i messaggi</returns>
        protected override MessageList OnBeforeAction(string action)
        {
            // Packing runs before the base action, so the action reads FiltriAttributi built from
            // the form values as they are at that moment rather than from an earlier action.
            AssegnaFiltriAttributi();
            return base.OnBeforeAction(action);
        }

        /// <summary>
        /// Resets every attribute filter to its neutral state: texts empty, numbers zero, dates
        /// DBHelper.NullDateValue, booleans None and all number, date and text operators Nessuno.
        /// Unlike PulisciAttributi it also resets the operators, and it touches only AttributoBool1
        /// to AttributoBool5.
        /// </summary>
        private void PulisciFiltri()
        {
            Entity.AttributoText1 = string.Empty;
            Entity.AttributoText2 = string.Empty;
            Entity.AttributoText3 = string.Empty;
            Entity.AttributoText4 = string.Empty;
            Entity.AttributoText5 = string.Empty;
            Entity.AttributoText6 = string.Empty;
            Entity.AttributoText7 = string.Empty;
            Entity.AttributoText8 = string.Empty;
            Entity.AttributoText9 = string.Empty;
            Entity.AttributoText10 = string.Empty;

            // Zero is the neutral numeric value. It is also what AbilitaFiltriTipoOperatore writes
            // when a numeric operator goes back to Nessuno.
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

            // With every operator at Nessuno, DisabilitaFiltriConOperatore can lock all numeric,
            // date and text value fields without leaving an operator that still asks for a value.
            Entity.TipoOperatoreNum1 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum2 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum3 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum4 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum5 = TipoOperatoreFiltro.Nessuno;

            // DBHelper.NullDateValue is the empty marker for dates, used in the same way by
            // AbilitaFiltriTipoOperatore, InizializzaFiltriTipoOperatore and PulisciAttributi.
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

            // Booleans use the three-state None as their empty value, distinct from true and
            // false. They have no operator of their own.
            Entity.AttributoBool1 = ThreeStateBoolValue.None;
            Entity.AttributoBool2 = ThreeStateBoolValue.None;
            Entity.AttributoBool3 = ThreeStateBoolValue.None;
            Entity.AttributoBool4 = ThreeStateBoolValue.None;
            Entity.AttributoBool5 = ThreeStateBoolValue.None;

            // Text operators use their own enum, TipoOperatoreFiltroTesto. Nessuno there also
            // means the text field is cleared and locked.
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
        /// Sets the lock state that matches freshly reset operators. The numeric, date and
        /// free-text value fields are locked because their operator is Nessuno. The coded-text and
        /// custom-view lookups have no operator, so they are unlocked. OnDataChanged calls it right
        /// after a family change.
        /// </summary>
        private void DisabilitaFiltriConOperatore()
        {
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

            // Both parameters of every date filter are locked, the first included, until an
            // operator other than Nessuno is chosen.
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

            // Free-text values stay locked until a text operator is picked; see the
            // TipoOperatoreText cases in AbilitaFiltriTipoOperatore.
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

            // Coded-text lookups carry no operator. Their value is chosen from the
            // "ValoriAttributi" view filtered by category, so they are editable as soon as a
            // family is loaded.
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

            // Custom-view lookups are unlocked the same way. Their browse view comes from the
            // attribute's ViewName, assigned in AggiungiControlliFiltriAttributi.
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
        /// Applies the rule for the one operator named by property. Nessuno resets both parameters
        /// and locks them. Compreso unlocks both, as a range needs a lower and an upper bound. Any
        /// other operator unlocks only the first parameter. For text, Nessuno clears and locks the
        /// value and any other operator unlocks it. Example: TipoOperatoreNum2 set to Compreso
        /// leaves AttributoNum2Par1 and AttributoNum2Par2 editable; setting it back to Nessuno
        /// writes 0 to both and locks them.
        /// </summary>
        private void AbilitaFiltriTipoOperatore(string property)
        {
            switch (property)
            {
                // Each numeric and date case reads the operator that has just changed and sets
                // only the two parameter descriptors with the same number, so filters 1 to 5 are
                // independent of one another.
                case "TipoOperatoreNum1":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum1)
                    {
                        // Going back to Nessuno also zeroes the entity values. Otherwise a value
                        // typed under the old operator would still be packed into FiltriAttributi
                        // by AssegnaFiltriAttributi.
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoNum1Par1 = Decimal.Zero;
                            Entity.AttributoNum1Par2 = Decimal.Zero;
                            AttributoNum1Par1.IsReadOnly = true;
                            AttributoNum1Par2.IsReadOnly = true;
                            break;
                        // Compreso is the only operator that takes two parameters, so it is the
                        // only case that unlocks Par2.
                        case TipoOperatoreFiltro.Compreso:
                            AttributoNum1Par1.IsReadOnly = false;
                            AttributoNum1Par2.IsReadOnly = false;
                            break;
                        // Every other single-value operator opens Par1 and locks Par2. A value
                        // already in Par2 is not cleared here.
                        default:
                            AttributoNum1Par1.IsReadOnly = false;
                            AttributoNum1Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                // Same rules as filter 1, applied to the second numeric filter's fields.
                case "TipoOperatoreNum2":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum2)
                    {
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoNum2Par1 = Decimal.Zero;
                            Entity.AttributoNum2Par2 = Decimal.Zero;
                            AttributoNum2Par1.IsReadOnly = true;
                            AttributoNum2Par2.IsReadOnly = true;
                            break;
                        case TipoOperatoreFiltro.Compreso:
                            AttributoNum2Par1.IsReadOnly = false;
                            AttributoNum2Par2.IsReadOnly = false;
                            break;
                        default:
                            AttributoNum2Par1.IsReadOnly = false;
                            AttributoNum2Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                case "TipoOperatoreNum3":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum3)
                    {
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoNum3Par1 = Decimal.Zero;
                            Entity.AttributoNum3Par2 = Decimal.Zero;
                            AttributoNum3Par1.IsReadOnly = true;
                            AttributoNum3Par2.IsReadOnly = true;
                            break;
                        case TipoOperatoreFiltro.Compreso:
                            AttributoNum3Par1.IsReadOnly = false;
                            AttributoNum3Par2.IsReadOnly = false;
                            break;
                        default:
                            AttributoNum3Par1.IsReadOnly = false;
                            AttributoNum3Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                case "TipoOperatoreNum4":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum4)
                    {
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoNum4Par1 = Decimal.Zero;
                            Entity.AttributoNum4Par2 = Decimal.Zero;
                            AttributoNum4Par1.IsReadOnly = true;
                            AttributoNum4Par2.IsReadOnly = true;
                            break;
                        case TipoOperatoreFiltro.Compreso:
                            AttributoNum4Par1.IsReadOnly = false;
                            AttributoNum4Par2.IsReadOnly = false;
                            break;
                        default:
                            AttributoNum4Par1.IsReadOnly = false;
                            AttributoNum4Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                case "TipoOperatoreNum5":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum5)
                    {
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoNum5Par1 = Decimal.Zero;
                            Entity.AttributoNum5Par2 = Decimal.Zero;
                            AttributoNum5Par1.IsReadOnly = true;
                            AttributoNum5Par2.IsReadOnly = true;
                            break;
                        case TipoOperatoreFiltro.Compreso:
                            AttributoNum5Par1.IsReadOnly = false;
                            AttributoNum5Par2.IsReadOnly = false;
                            break;
                        default:
                            AttributoNum5Par1.IsReadOnly = false;
                            AttributoNum5Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                // Date filters follow the numeric rules, with DBHelper.NullDateValue taking the
                // place of zero as the reset value.
                case "TipoOperatoreDate1":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate1)
                    {
                        // Resetting to the date null marker keeps a stale date out of Valore1 and
                        // Valore2 when the filters are packed.
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoDate1Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate1Par2 = DBHelper.NullDateValue;
                            AttributoDate1Par1.IsReadOnly = true;
                            AttributoDate1Par2.IsReadOnly = true;
                            break;
                        case TipoOperatoreFiltro.Compreso:
                            AttributoDate1Par1.IsReadOnly = false;
                            AttributoDate1Par2.IsReadOnly = false;
                            break;
                        default:
                            AttributoDate1Par1.IsReadOnly = false;
                            AttributoDate1Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                case "TipoOperatoreDate2":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate2)
                    {
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoDate2Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate2Par2 = DBHelper.NullDateValue;
                            AttributoDate2Par1.IsReadOnly = true;
                            AttributoDate2Par2.IsReadOnly = true;
                            break;
                        case TipoOperatoreFiltro.Compreso:
                            AttributoDate2Par1.IsReadOnly = false;
                            AttributoDate2Par2.IsReadOnly = false;
                            break;
                        default:
                            AttributoDate2Par1.IsReadOnly = false;
                            AttributoDate2Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                case "TipoOperatoreDate3":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate3)
                    {
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoDate3Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate3Par2 = DBHelper.NullDateValue;
                            AttributoDate3Par1.IsReadOnly = true;
                            AttributoDate3Par2.IsReadOnly = true;
                            break;
                        case TipoOperatoreFiltro.Compreso:
                            AttributoDate3Par1.IsReadOnly = false;
                            AttributoDate3Par2.IsReadOnly = false;
                            break;
                        default:
                            AttributoDate3Par1.IsReadOnly = false;
                            AttributoDate3Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                case "TipoOperatoreDate4":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate4)
                    {
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoDate4Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate4Par2 = DBHelper.NullDateValue;
                            AttributoDate4Par1.IsReadOnly = true;
                            AttributoDate4Par2.IsReadOnly = true;
                            break;
                        case TipoOperatoreFiltro.Compreso:
                            AttributoDate4Par1.IsReadOnly = false;
                            AttributoDate4Par2.IsReadOnly = false;
                            break;
                        default:
                            AttributoDate4Par1.IsReadOnly = false;
                            AttributoDate4Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                case "TipoOperatoreDate5":
                    switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate5)
                    {
                        case TipoOperatoreFiltro.Nessuno:
                            Entity.AttributoDate5Par1 = DBHelper.NullDateValue;
                            Entity.AttributoDate5Par2 = DBHelper.NullDateValue;
                            AttributoDate5Par1.IsReadOnly = true;
                            AttributoDate5Par2.IsReadOnly = true;
                            break;
                        case TipoOperatoreFiltro.Compreso:
                            AttributoDate5Par1.IsReadOnly = false;
                            AttributoDate5Par2.IsReadOnly = false;
                            break;
                        default:
                            AttributoDate5Par1.IsReadOnly = false;
                            AttributoDate5Par2.IsReadOnly = true;
                            break;
                    }
                    break;
                // Text filters have a single value, so there is no range case: the operator either
                // locks the value or opens it.
                case "TipoOperatoreText1":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText1)
                    {
                        // Nessuno clears the text as well as locking it, so a hidden leftover
                        // string is not packed as Valore1.
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText1 = string.Empty;
                            AttributoText1.IsReadOnly = true;
                            break;
                        // Any text operator other than Nessuno makes the value editable; the kind
                        // of comparison is carried only by the operator itself.
                        default:
                            AttributoText1.IsReadOnly = false;
                            break;
                    }
                    break;
                case "TipoOperatoreText2":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText2)
                    {
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText2 = string.Empty;
                            AttributoText2.IsReadOnly = true;
                            break;
                        default:
                            AttributoText2.IsReadOnly = false;
                            break;
                    }
                    break;
                case "TipoOperatoreText3":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText3)
                    {
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText3 = string.Empty;
                            AttributoText3.IsReadOnly = true;
                            break;
                        default:
                            AttributoText3.IsReadOnly = false;
                            break;
                    }
                    break;
                case "TipoOperatoreText4":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText4)
                    {
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText4 = string.Empty;
                            AttributoText4.IsReadOnly = true;
                            break;
                        default:
                            AttributoText4.IsReadOnly = false;
                            break;
                    }
                    break;
                case "TipoOperatoreText5":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText5)
                    {
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText5 = string.Empty;
                            AttributoText5.IsReadOnly = true;
                            break;
                        default:
                            AttributoText5.IsReadOnly = false;
                            break;
                    }
                    break;
                case "TipoOperatoreText6":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText6)
                    {
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText6 = string.Empty;
                            AttributoText6.IsReadOnly = true;
                            break;
                        default:
                            AttributoText6.IsReadOnly = false;
                            break;
                    }
                    break;
                case "TipoOperatoreText7":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText7)
                    {
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText7 = string.Empty;
                            AttributoText7.IsReadOnly = true;
                            break;
                        default:
                            AttributoText7.IsReadOnly = false;
                            break;
                    }
                    break;
                case "TipoOperatoreText8":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText8)
                    {
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText8 = string.Empty;
                            AttributoText8.IsReadOnly = true;
                            break;
                        default:
                            AttributoText8.IsReadOnly = false;
                            break;
                    }
                    break;
                case "TipoOperatoreText9":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText9)
                    {
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText9 = string.Empty;
                            AttributoText9.IsReadOnly = true;
                            break;
                        default:
                            AttributoText9.IsReadOnly = false;
                            break;
                    }
                    break;
                case "TipoOperatoreText10":
                    switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText10)
                    {
                        case TipoOperatoreFiltroTesto.Nessuno:
                            Entity.AttributoText10 = string.Empty;
                            AttributoText10.IsReadOnly = true;
                            break;
                        default:
                            AttributoText10.IsReadOnly = false;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies the same per-operator rules as AbilitaFiltriTipoOperatore, but to all five
        /// numeric, five date and ten text operators at once. It is used after a template load,
        /// when the operators arrive already set instead of changing one by one. Nessuno operators
        /// still zero or clear their values here.
        /// </summary>
        private void InizializzaFiltriTipoOperatore()
        {
            // Each block below stands alone and reads the operator currently stored in the entity,
            // so the result depends only on the entity and not on which property triggered the
            // call.
            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum1)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoNum1Par1 = Decimal.Zero;
                    Entity.AttributoNum1Par2 = Decimal.Zero;
                    AttributoNum1Par1.IsReadOnly = true;
                    AttributoNum1Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoNum1Par1.IsReadOnly = false;
                    AttributoNum1Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoNum1Par1.IsReadOnly = false;
                    AttributoNum1Par2.IsReadOnly = true;
                    break;
            }

            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum2)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoNum2Par1 = Decimal.Zero;
                    Entity.AttributoNum2Par2 = Decimal.Zero;
                    AttributoNum2Par1.IsReadOnly = true;
                    AttributoNum2Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoNum2Par1.IsReadOnly = false;
                    AttributoNum2Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoNum2Par1.IsReadOnly = false;
                    AttributoNum2Par2.IsReadOnly = true;
                    break;
            }

            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum3)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoNum3Par1 = Decimal.Zero;
                    Entity.AttributoNum3Par2 = Decimal.Zero;
                    AttributoNum3Par1.IsReadOnly = true;
                    AttributoNum3Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoNum3Par1.IsReadOnly = false;
                    AttributoNum3Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoNum3Par1.IsReadOnly = false;
                    AttributoNum3Par2.IsReadOnly = true;
                    break;
            }

            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum4)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoNum4Par1 = Decimal.Zero;
                    Entity.AttributoNum4Par2 = Decimal.Zero;
                    AttributoNum4Par1.IsReadOnly = true;
                    AttributoNum4Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoNum4Par1.IsReadOnly = false;
                    AttributoNum4Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoNum4Par1.IsReadOnly = false;
                    AttributoNum4Par2.IsReadOnly = true;
                    break;
            }

            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreNum5)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoNum5Par1 = Decimal.Zero;
                    Entity.AttributoNum5Par2 = Decimal.Zero;
                    AttributoNum5Par1.IsReadOnly = true;
                    AttributoNum5Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoNum5Par1.IsReadOnly = false;
                    AttributoNum5Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoNum5Par1.IsReadOnly = false;
                    AttributoNum5Par2.IsReadOnly = true;
                    break;
            }

            // Date blocks mirror the numeric ones, with DBHelper.NullDateValue as the reset value.
            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate1)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoDate1Par1 = DBHelper.NullDateValue;
                    Entity.AttributoDate1Par2 = DBHelper.NullDateValue;
                    AttributoDate1Par1.IsReadOnly = true;
                    AttributoDate1Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoDate1Par1.IsReadOnly = false;
                    AttributoDate1Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoDate1Par1.IsReadOnly = false;
                    AttributoDate1Par2.IsReadOnly = true;
                    break;
            }

            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate2)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoDate2Par1 = DBHelper.NullDateValue;
                    Entity.AttributoDate2Par2 = DBHelper.NullDateValue;
                    AttributoDate2Par1.IsReadOnly = true;
                    AttributoDate2Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoDate2Par1.IsReadOnly = false;
                    AttributoDate2Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoDate2Par1.IsReadOnly = false;
                    AttributoDate2Par2.IsReadOnly = true;
                    break;
            }

            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate3)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoDate3Par1 = DBHelper.NullDateValue;
                    Entity.AttributoDate3Par2 = DBHelper.NullDateValue;
                    AttributoDate3Par1.IsReadOnly = true;
                    AttributoDate3Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoDate3Par1.IsReadOnly = false;
                    AttributoDate3Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoDate3Par1.IsReadOnly = false;
                    AttributoDate3Par2.IsReadOnly = true;
                    break;
            }

            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate4)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoDate4Par1 = DBHelper.NullDateValue;
                    Entity.AttributoDate4Par2 = DBHelper.NullDateValue;
                    AttributoDate4Par1.IsReadOnly = true;
                    AttributoDate4Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoDate4Par1.IsReadOnly = false;
                    AttributoDate4Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoDate4Par1.IsReadOnly = false;
                    AttributoDate4Par2.IsReadOnly = true;
                    break;
            }

            switch ((TipoOperatoreFiltro)Entity.TipoOperatoreDate5)
            {
                case TipoOperatoreFiltro.Nessuno:
                    Entity.AttributoDate5Par1 = DBHelper.NullDateValue;
                    Entity.AttributoDate5Par2 = DBHelper.NullDateValue;
                    AttributoDate5Par1.IsReadOnly = true;
                    AttributoDate5Par2.IsReadOnly = true;
                    break;
                case TipoOperatoreFiltro.Compreso:
                    AttributoDate5Par1.IsReadOnly = false;
                    AttributoDate5Par2.IsReadOnly = false;
                    break;
                default:
                    AttributoDate5Par1.IsReadOnly = false;
                    AttributoDate5Par2.IsReadOnly = true;
                    break;
            }

            // Text blocks lock and clear values whose operator is Nessuno, and open the rest for
            // editing.
            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText1)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText1 = string.Empty;
                    AttributoText1.IsReadOnly = true;
                    break;
                default:
                    AttributoText1.IsReadOnly = false;
                    break;
            }

            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText2)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText2 = string.Empty;
                    AttributoText2.IsReadOnly = true;
                    break;
                default:
                    AttributoText2.IsReadOnly = false;
                    break;
            }

            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText3)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText3 = string.Empty;
                    AttributoText3.IsReadOnly = true;
                    break;
                default:
                    AttributoText3.IsReadOnly = false;
                    break;
            }

            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText4)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText4 = string.Empty;
                    AttributoText4.IsReadOnly = true;
                    break;
                default:
                    AttributoText4.IsReadOnly = false;
                    break;
            }

            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText5)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText5 = string.Empty;
                    AttributoText5.IsReadOnly = true;
                    break;
                default:
                    AttributoText5.IsReadOnly = false;
                    break;
            }

            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText6)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText6 = string.Empty;
                    AttributoText6.IsReadOnly = true;
                    break;
                default:
                    AttributoText6.IsReadOnly = false;
                    break;
            }

            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText7)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText7 = string.Empty;
                    AttributoText7.IsReadOnly = true;
                    break;
                default:
                    AttributoText7.IsReadOnly = false;
                    break;
            }

            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText8)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText8 = string.Empty;
                    AttributoText8.IsReadOnly = true;
                    break;
                default:
                    AttributoText8.IsReadOnly = false;
                    break;
            }

            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText9)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText9 = string.Empty;
                    AttributoText9.IsReadOnly = true;
                    break;
                default:
                    AttributoText9.IsReadOnly = false;
                    break;
            }

            switch ((TipoOperatoreFiltroTesto)Entity.TipoOperatoreText10)
            {
                case TipoOperatoreFiltroTesto.Nessuno:
                    Entity.AttributoText10 = string.Empty;
                    AttributoText10.IsReadOnly = true;
                    break;
                default:
                    AttributoText10.IsReadOnly = false;
                    break;
            }
        }

        /// <summary>
        /// Clears every attribute value but leaves the operators as they are. That is why the
        /// template path can rebuild the controls and still honour the operators loaded from the
        /// template. It covers all ten booleans, while PulisciFiltri covers five.
        /// </summary>
        private void PulisciAttributi()
        {
            Entity.AttributoText1 = string.Empty;
            Entity.AttributoText2 = string.Empty;
            Entity.AttributoText3 = string.Empty;
            Entity.AttributoText4 = string.Empty;
            Entity.AttributoText5 = string.Empty;
            Entity.AttributoText6 = string.Empty;
            Entity.AttributoText7 = string.Empty;
            Entity.AttributoText8 = string.Empty;
            Entity.AttributoText9 = string.Empty;
            Entity.AttributoText10 = string.Empty;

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

            // Booleans 6 to 10 are reset here as well, matching the ten boolean slots that
            // GetValoreAttributo can read.
            Entity.AttributoBool1 = ThreeStateBoolValue.None;
            Entity.AttributoBool2 = ThreeStateBoolValue.None;
            Entity.AttributoBool3 = ThreeStateBoolValue.None;
            Entity.AttributoBool4 = ThreeStateBoolValue.None;
            Entity.AttributoBool5 = ThreeStateBoolValue.None;
            Entity.AttributoBool6 = ThreeStateBoolValue.None;
            Entity.AttributoBool7 = ThreeStateBoolValue.None;
            Entity.AttributoBool8 = ThreeStateBoolValue.None;
            Entity.AttributoBool9 = ThreeStateBoolValue.None;
            Entity.AttributoBool10 = ThreeStateBoolValue.None;
        }

        /// <summary>
        /// Crea i filtri in base ai filtri attributi selezionati.
        /// </summary>
        private void AggiungiControlliFiltriAttributi()
        {
            // The whole rebuild runs only when detail attribute management is enabled. When it is
            // off, the family is not loaded, the code list is not touched and the client gets no
            // command.
            if (Entity.AbilitaGestioneAttributiDettagli)
            {
                // Values are cleared before the new family is loaded, so none of them can be
                // matched to the wrong attribute of the new family.
                PulisciAttributi();
                // Loads the family for the current code through the server command's AlbeTor, so
                // OnInit must have run first. The null checks below allow for no family being
                // returned.
                Entity.FamigliaAttributi = Pellarex.Common.AlbeTorCommon.GetFamigliaAttributi(mServerCommand.AlbeTor, Entity.CodiceFamigliaAttributi);
                // The packed list is emptied here and refilled by AssegnaFiltriAttributi before
                // the next action.
                Entity.FiltriAttributi.Clear();

                // Cleared before filling, so codes from the previous family never survive. If no
                // family was returned, the list stays empty.
                mCodiciCategorieAttributiESCode.Clear();
                // Only tabulated attributes add a code, and their order in the family decides
                // their position. Example: attributes A (not tabulated), B (tabulated, category X)
                // and C (tabulated, category Y) give the list [X, Y], which AttributoCodeText1 and
                // AttributoCodeText2 then use as their category filters.
                if (Entity.FamigliaAttributi != null)
                foreach (var attributo in Entity.FamigliaAttributi.Attributi.Where(a => a.Tabellato))
                {
                    mCodiciCategorieAttributiESCode.Add(attributo.CodiceCategoria);
                }

                // Assigns the browse views of the custom-view lookups from the attributes that
                // carry a non-blank ViewName.
                if (Entity.AbilitaGestioneAttributiDettagli && Entity.FamigliaAttributi != null)
                {
                    // count is the 1-based custom-view slot and moves only for attributes with a
                    // view name. Example: attributes with views V1, none, V2 give
                    // AttributoPersViewText1 = V1 and AttributoPersViewText2 = V2. An eleventh or
                    // later view matches no case and is not assigned.
                    int count = 1;
                    //Associazione view al pagine del menù attributi
                    foreach (var attributo in Entity.FamigliaAttributi.Attributi.Where(a => !string.IsNullOrWhiteSpace(a.ViewName)))
                    {
                        switch (count)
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
                        // Incremented after the switch, so the first qualifying attribute lands in
                        // slot 1.
                        count++;
                    }
                }
                // Asks the client to build the filter controls once the server-side state is
                // ready. It is sent whenever attribute management is enabled, including when no
                // family was found.
                ClientCommand.CustomCommand("CreaControlliFiltriAttributi");
            }
        }

        /// <summary>
        /// Assegna i filtri attributi all'entity
        /// </summary>
        private void AssegnaFiltriAttributi()
        {
            // Packing needs both the feature switch and a family code; otherwise FiltriAttributi
            // is left as it is. It reads Entity.FamigliaAttributi, which
            // AggiungiControlliFiltriAttributi loaded.
            if (Entity.AbilitaGestioneAttributiDettagli && !string.IsNullOrEmpty(Entity.CodiceFamigliaAttributi))
            {
                // Four independent 1-based counters, one per data kind, map the Nth attribute of a
                // kind to the Nth slot of that kind, whatever its overall position. Example: a
                // family String, Date, String, Numero maps to AttributoText1, AttributoDate1,
                // AttributoText2 and AttributoNum1.
                int indexStringa = 1;
                int indexBooleano = 1;
                int indexData = 1;
                int indexNumero = 1;
                // Rebuilt from scratch on every action, so repeated actions never pile up
                // duplicate entries.
                Entity.FiltriAttributi.Clear();

                // One FiltroAttributiDettaglio per attribute of a handled type, in family order.
                // Attributes of any other TipoDato add nothing and move no counter.
                foreach (var attributo in Entity.FamigliaAttributi.Attributi)
                {
                    switch (attributo.TipoDato)
                    {
                        case TipoDatoAttributo.String:
                            // A string filter takes its value from the text slot and records
                            // whether it is tabulated or backed by a custom view. For tabulated or
                            // custom-view attributes the index -1 is passed, which
                            // GetTipoOperatoreTesto turns into Nessuno, because those are chosen
                            // from a lookup rather than compared. Example: a tabulated string
                            // followed by a plain one gives AttributoText1 with Nessuno, then
                            // AttributoText2 with TipoOperatoreText2.
                            Entity.FiltriAttributi.Add(new FiltroAttributiDettaglio()
                            {
                                TipoDato = attributo.TipoDato,
                                Valore1 = GetValoreAttributo(attributo.TipoDato, indexStringa),
                                Tabellato = attributo.Tabellato,
                                IsPersView = !string.IsNullOrWhiteSpace(attributo.ViewName),
                                TipoOperatoreTesto = GetTipoOperatoreTesto(attributo.Tabellato || !string.IsNullOrWhiteSpace(attributo.ViewName) ? -1 : indexStringa)
                            });
                            // The string counter moves for every string attribute, tabulated or
                            // not, so text slot numbers count all string attributes of the family.
                            indexStringa++;
                            break;
                        case TipoDatoAttributo.Boolean:
                            // A boolean filter carries only Valore1, a ThreeStateBoolValue, and no
                            // operator; None is the value left by the reset methods.
                            Entity.FiltriAttributi.Add(new FiltroAttributiDettaglio()
                            {
                                TipoDato = attributo.TipoDato,
                                Valore1 = GetValoreAttributo(attributo.TipoDato, indexBooleano)
                            });
                            indexBooleano++;
                            break;
                        case TipoDatoAttributo.Date:
                            // A date filter carries both parameters and its operator. Valore2 is
                            // packed even for single-value operators, where it is the
                            // DBHelper.NullDateValue or whatever value was last left in Par2.
                            Entity.FiltriAttributi.Add(new FiltroAttributiDettaglio()
                            {
                                TipoDato = attributo.TipoDato,
                                Valore1 = GetValoreAttributo(attributo.TipoDato, indexData),
                                Valore2 = GetValoreAttributo(attributo.TipoDato, indexData, 2),
                                TipoOperatore = GetTipoOperatore(attributo.TipoDato, indexData)
                            });
                            indexData++;
                            break;
                        case TipoDatoAttributo.Numero:
                        case TipoDatoAttributo.Decimal:
                            // Numero and Decimal attributes share the five numeric slots and one
                            // counter. The operator is looked up as Numero because
                            // GetTipoOperatore treats the two types alike.
                            Entity.FiltriAttributi.Add(new FiltroAttributiDettaglio()
                            {
                                TipoDato = attributo.TipoDato,
                                Valore1 = GetValoreAttributo(attributo.TipoDato, indexNumero),
                                Valore2 = GetValoreAttributo(attributo.TipoDato, indexNumero, 2),
                                TipoOperatore = GetTipoOperatore(TipoDatoAttributo.Numero, indexNumero)
                            });
                            // Shared counter: a Numero followed by a Decimal maps to AttributoNum1
                            // and AttributoNum2.
                            indexNumero++;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the boxed entity value for a data kind and a 1-based slot. nrPar equal to 1
        /// selects Par1 and any other number selects Par2; it has no effect for String and Boolean.
        /// Example: (Date, 3, 2) returns AttributoDate3Par2. Slots outside 1 to 10 for text and
        /// booleans, or 1 to 5 for dates and numbers, return null.
        /// </summary>
        private object GetValoreAttributo(TipoDatoAttributo tipoDato, int index, int nrPar = 1)
        {
            // Each outer case falls to its break when the index has no matching slot, which leads
            // to the final null.
            switch (tipoDato)
            {
                case TipoDatoAttributo.String:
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
                    }
                    // Reached for string indexes outside 1 to 10, such as an eleventh string
                    // attribute.
                    break;
                case TipoDatoAttributo.Boolean:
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
                    }
                    break;
                case TipoDatoAttributo.Date:
                    switch (index)
                    {
                        case 1:
                            // nrPar picks the range bound: 1 for the first parameter, anything
                            // else for the second.
                            return nrPar == 1 ? Entity.AttributoDate1Par1 : Entity.AttributoDate1Par2;
                        case 2:
                            return nrPar == 1 ? Entity.AttributoDate2Par1 : Entity.AttributoDate2Par2;
                        case 3:
                            return nrPar == 1 ? Entity.AttributoDate3Par1 : Entity.AttributoDate3Par2;
                        case 4:
                            return nrPar == 1 ? Entity.AttributoDate4Par1 : Entity.AttributoDate4Par2;
                        case 5:
                            return nrPar == 1 ? Entity.AttributoDate5Par1 : Entity.AttributoDate5Par2;
                    }
                    break;
                case TipoDatoAttributo.Decimal:
                case TipoDatoAttributo.Numero:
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
                    }
                    break;
            }
            // null is also the result for data kinds with no case here, so callers get a null
            // Valore instead of an exception.
            return null;
        }

        /// <summary>
        /// Returns the stored operator for a date or numeric slot from 1 to 5. Other kinds or slots
        /// fall through to Nessuno, so a sixth date attribute is packed with Nessuno.
        /// </summary>
        private TipoOperatoreFiltro GetTipoOperatore(TipoDatoAttributo tipoDato, int index)
        {
            switch (tipoDato)
            {
                case TipoDatoAttributo.Date:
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
                    }
                    break;
                case TipoDatoAttributo.Numero:
                case TipoDatoAttributo.Decimal:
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
                    }
                    break;
            }
            // Nessuno is the shared fallback for every unmatched kind or index.
            return TipoOperatoreFiltro.Nessuno;
        }

        /// <summary>
        /// Maps a 1-based text slot to its stored operator. Any other index, including the -1 that
        /// AssegnaFiltriAttributi passes for tabulated and custom-view strings, returns Nessuno.
        /// </summary>
        private TipoOperatoreFiltroTesto GetTipoOperatoreTesto(int index)
        {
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
            }
            return TipoOperatoreFiltroTesto.Nessuno;
        }
        #region BrowserFilter
        /// <summary>
        /// Restricts the detail lookup to one article when the article range is a single code.
        /// Example: ArticoloDa = ArticoloA = "A1" adds an equality filter on CodArt for "A1"; with
        /// "A1" and "A2", or either end empty, the else branch calls Remove with a parameter built
        /// from the same values.
        /// </summary>
        private void Dettaglio_BrowserFilter(BrowserFilterArg arg)
        {
            // Both ends must be non-empty and equal; a half-filled range gives no article
            // restriction.
            if ((!string.IsNullOrEmpty(Entity.ArticoloDa)) && (!string.IsNullOrEmpty(Entity.ArticoloA)) && (Entity.ArticoloDa == Entity.ArticoloA))
            {
                arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ArticoloDa));
            }
            else
            {
                arg.Filters.Remove(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ArticoloDa));
            }
        }

        /// <summary>
        /// Limits the first coded-text lookup to the category of the family's first tabulated
        /// attribute. Reading position 0 requires the list to hold at least one code, since List
        /// indexing past Count throws ArgumentOutOfRangeException.
        /// </summary>
        private void AttributoCodeText1_BrowserFilter(BrowserFilterArg arg)
        {
            // The feature switch is checked first; && short-circuits, so the list is not indexed
            // when attribute management is off.
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[0] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[0]));
            }
        }

        /// <summary>
        /// Same filter for slot 2, using the category of the second tabulated attribute at position
        /// 1.
        /// </summary>
        private void AttributoCodeText2_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[1] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[1]));
            }
        }

        /// <summary>
        /// Slot 3 uses position 2, the third tabulated attribute's category.
        /// </summary>
        private void AttributoCodeText3_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[2] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[2]));
            }
        }

        /// <summary>
        /// Slot 4 uses position 3.
        /// </summary>
        private void AttributoCodeText4_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[3] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[3]));
            }
        }

        /// <summary>
        /// Slot 5 uses position 4.
        /// </summary>
        private void AttributoCodeText5_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[4] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[4]));
            }
        }

        /// <summary>
        /// Slot 6 uses position 5.
        /// </summary>
        private void AttributoCodeText6_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[5] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[5]));
            }
        }

        /// <summary>
        /// Slot 7 uses position 6.
        /// </summary>
        private void AttributoCodeText7_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[6] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[6]));
            }
        }

        /// <summary>
        /// Slot 8 uses position 7.
        /// </summary>
        private void AttributoCodeText8_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[7] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[7]));
            }
        }

        /// <summary>
        /// Slot 9 uses position 8.
        /// </summary>
        private void AttributoCodeText9_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[8] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[8]));
            }
        }

        /// <summary>
        /// Slot 10 uses position 9, the last of the ten coded-text lookups; a tenth tabulated
        /// attribute is needed for this position to exist.
        /// </summary>
        private void AttributoCodeText10_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[9] != null)
            {
                arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[9]));
            }
        }
        #endregion
    }
}
