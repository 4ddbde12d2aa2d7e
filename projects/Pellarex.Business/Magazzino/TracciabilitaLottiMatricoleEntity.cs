/*
 * Holds the selection criteria for a report: item code, detail id and date ranges, description,
 * warehouse and attribute family filters, and numbered attribute slots for text, numbers, dates
 * and three-state flags, each with an operator where one is declared. Every backed property
 * follows one pattern: compare with the current field, raise Changing, write, raise Changed, so
 * assigning an equal value has no visible effect. FetchReportSource intercepts the Dettagliata
 * property name and selects one of four ReportSources entries from Dettagliata and TipoDettaglio,
 * passing every other name to the base class. Three properties carry DataParameter attributes that
 * tie them to the RecordSelections or LocationParameters groups. Every property declared here is a
 * DataMember, and four of them are auto-properties that raise no events.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel;

namespace Pellarex.Magazzino
{
    using EstroAF;
    using Enum;
    using Pellarex.Common;

    /// <summary>
    /// The namespace is part of the data contract name. Changing it stops exchange with any party
    /// still using the old name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(ThreeStateBoolValue))]
    public class TracciabilitaLottiMatricoleEntity : CategorieArticoliRptEntity
    {
        /// <summary>
        /// Creates the filter list so that a newly built instance never starts with a null
        /// FiltriAttributi. The data contract serializer does not run constructors when
        /// deserializing, so an instance read from data without that member keeps it null.
        /// </summary>
        public TracciabilitaLottiMatricoleEntity()
        {
            // Each instance gets its own list here, so filter entries added to one instance never
            // show up in another through this initializer.
            FiltriAttributi = new List<FiltroAttributiDettaglio>();
        }

        /// <summary>
        /// The override has an empty body and does not call base.OnIsValid, so this type adds no
        /// messages to messageList, whatever the base implementation would add. No check here ties
        /// the Da and A ends of any range together.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        /// <summary>
        /// Picks one of four layouts from Dettagliata and TipoDettaglio, but only when the changed
        /// property is Dettagliata. A change to TipoDettaglio alone falls through to the base
        /// handling, so the layout follows TipoDettaglio as it stood at the last Dettagliata
        /// change. Example: with Dettagliata true and TipoDettaglio Lotto, RptTraccLottiDett is
        /// selected; switching TipoDettaglio afterwards leaves that layout selected here until
        /// Dettagliata changes again.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // nameof keeps this match in step with the property if it is renamed. The Dettagliata
            // setter raises its events with the same nameof value.
            if (propertyName == nameof(Dettagliata))
            {
                // Reads Dettagliata as it stands when FetchReportSource is called. True picks a
                // key ending in Dett, false one without that suffix. Example: Dettagliata false
                // and TipoDettaglio anything but Lotti selects RptTraccMatricole.
                if (Dettagliata)
                {
                    // Lotto is the only value tested. Every other TipoDettaglio value, including
                    // any added later, gets a serial-number layout.
                    if (TipoDettaglio == TipoDettaglio.Lotti)
                        ReportSources.SelectedItem = ReportSources["RptTraccLottiDett"];
                    else
                        ReportSources.SelectedItem = ReportSources["RptTraccMatricoleDett"];
                }
                else
                {
                    // The layout keys are plain strings looked up in ReportSources at run time.
                    // They must match the registered names exactly, and the compiler does not
                    // check them.
                    if (TipoDettaglio == TipoDettaglio.Lotti)
                        ReportSources.SelectedItem = ReportSources["RptTraccLotti"];
                    else
                        ReportSources.SelectedItem = ReportSources["RptTraccMatricole"];
                }
                // Returning here means the base class never sees a Dettagliata change, so any base
                // handling for that name is bypassed.
                return;
            }
            // Every other property name goes to the base class unchanged.
            base.FetchReportSource(propertyName);
        }
        #region Proprietà
        /// <summary>
        /// This is the pattern for every backed property below. The field is kept out of
        /// serializers that honour NonSerialized, while the DataMember on the property carries the
        /// value for data contract serialization.
        /// </summary>
        [field:NonSerialized]
        TipoDettaglio mTipoDettaglio;
        /// <summary>
        /// FetchReportSource reads this to choose between lot and serial-number layouts. Only Lotto
        /// leads to the lot layouts.
        /// </summary>
        [DataMember]
        public TipoDettaglio TipoDettaglio
        {
            // Until assigned, the field holds the enum's default, the value whose underlying
            // number is 0, whether or not a member is declared for it.
            get { return mTipoDettaglio; }
            set
            {
                // The equality test stops an assignment of the current value from raising Changing
                // and Changed.
                if (mTipoDettaglio != value)
                {
                    // Changing is raised before the write, so its handlers still read the old
                    // value. Moving it below the assignment would show them the new one.
                    RaiseNotifyPropertyChanging(nameof(TipoDettaglio));
                    // Nothing here checks that the value is a declared member of the enum, so an
                    // integer cast to TipoDettaglio is stored as given.
                    mTipoDettaglio = value;
                    // Raised after the write, so a handler that reads TipoDettaglio here gets the
                    // value just assigned.
                    RaiseNotifyPropertyChanged(nameof(TipoDettaglio));
                }
            }
        }
        /// <summary>
        /// Start of the item code range, limited to 50 characters. Strings are compared by value,
        /// and null and the empty string count as different, so replacing null with "" still raises
        /// both events.
        /// </summary>
        [field: NonSerialized]
        string mArticoloDa;
        /// <summary>
        /// The setter does not check length, so the StringLen(50) attribute below is the only place
        /// in this class where the limit appears.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            // Returns null on a new instance, because no initializer or constructor sets this
            // field.
            get { return mArticoloDa; }
            set
            {
                // String inequality is ordinal and case-sensitive: replacing "abc" with "ABC"
                // counts as a change and raises both events.
                if (mArticoloDa != value)
                {
                    // The name passed must be this property's own. A block copied from another
                    // property but left with the old nameof would announce the wrong property.
                    RaiseNotifyPropertyChanging(nameof(ArticoloDa));
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged(nameof(ArticoloDa));
                }
            }
        }
        /// <summary>
        /// End of the item code range, with the same 50-character limit as ArticoloDa.
        /// </summary>
        [field: NonSerialized]
        string mArticoloA;
        /// <summary>
        /// No rule in this class keeps ArticoloA at or after ArticoloDa. Either end can be set
        /// alone, and an inverted pair is stored as given.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            // Returns null until assigned, like ArticoloDa.
            get { return mArticoloA; }
            set
            {
                // Whitespace counts as content: " " differs from both null and "", so swapping any
                // two of these raises both events.
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ArticoloA));
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged(nameof(ArticoloA));
                }
            }
        }
        /// <summary>
        /// Both ends of the detail id range name MagDettaglio.IdMatricola as their source property.
        /// Until it is assigned, the field holds 0.
        /// </summary>
        [field: NonSerialized]
        int mIdDettaglioDa;
        /// <summary>
        /// The source name comes from nameof(MagDettaglio.IdMatricola), so renaming IdMatricola
        /// updates this attribute at compile time rather than leaving a stale string.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = nameof(MagDettaglio.IdMatricola))]
        public int IdDettaglioDa
        {
            // Returns 0 until assigned, so 0 is what an untouched range start reports.
            get { return mIdDettaglioDa; }
            set
            {
                // Plain integer comparison. On a new instance, assigning 0 matches the default and
                // raises nothing.
                if (mIdDettaglioDa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDettaglioDa));
                    mIdDettaglioDa = value;
                    RaiseNotifyPropertyChanged(nameof(IdDettaglioDa));
                }
            }
        }
        /// <summary>
        /// Upper end of the detail id range. Like IdDettaglioDa it starts at 0, and nothing here
        /// orders the two ends.
        /// </summary>
        [field: NonSerialized]
        int mIdDettaglioA;
        [DataMember]
        [MapInputProperty(SourcePropertyName = nameof(MagDettaglio.IdMatricola))]
        public int IdDettaglioA
        {
            get { return mIdDettaglioA; }
            set
            {
                // Example: with the field at 5, assigning 5 returns without events, while
                // assigning 6 raises Changing, writes 6, then raises Changed.
                if (mIdDettaglioA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDettaglioA));
                    mIdDettaglioA = value;
                    RaiseNotifyPropertyChanged(nameof(IdDettaglioA));
                }
            }
        }
        /// <summary>
        /// FieldName comes from nameof, so a rename of InfoAnagraficaArticolo.Descrizione carries
        /// over here. TableName and Group are literal strings and do not follow renames. This
        /// filter uses the Like operator.
        /// </summary>
        [field: NonSerialized]
        string mDescrizione;
        /// <summary>
        /// Declares a 1024-character limit, compared with 50 for ArticoloDa and ArticoloA. The
        /// setter itself checks no length.
        /// </summary>
        [DataMember]
        [StringLen(1024)]
        [DataParameter(
            Group = "RecordSelections",
            TableName = "MAGAnagraficaArticoli",
            FieldName = nameof(InfoAnagraficaArticolo.Descrizione),
            Operator = EstroAF.Operator.Like,
            IgnoreIfDefault = true)]
        public string Descrizione
        {
            // The expression-bodied getter behaves like the block getters elsewhere in the class
            // and returns null until assigned.
            get => mDescrizione;
            set
            {
                // The text is stored exactly as given. The setter adds no wildcard characters for
                // the Like operator declared above.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }
        /// <summary>
        /// Uses the Equal operator against CodDep of MAGMovDettaglioRighe, a different table from
        /// the Descrizione filter. Limited to 10 characters.
        /// </summary>
        [field: NonSerialized]
        string mDeposito;
        /// <summary>
        /// IgnoreIfDefault is true here, as on the other RecordSelections parameters in this class.
        /// The LocationParameters entry on CodiceFamigliaAttributi does not set it.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(
            Group = "RecordSelections",
            TableName = "MAGMovDettaglioRighe",
            FieldName = nameof(MvMagDettaglioRow.CodDep),
            Operator = EstroAF.Operator.Equal,
            IgnoreIfDefault = true)]
        public string Deposito
        {
            // Returns null until assigned, the default for a string field.
            get => mDeposito;
            set
            {
                // The comparison is ordinal, so "D1" and "d1" are different codes, and replacing
                // one with the other raises both events.
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Deposito));
                    mDeposito = value;
                    RaiseNotifyPropertyChanged(nameof(Deposito));
                }
            }
        }
        /// <summary>
        /// Start of the date range. Its default is named by the DynamicDate attribute; the field
        /// itself starts as DateTime.MinValue.
        /// </summary>
        [field: NonSerialized]
        DateTime mDataDa;
        /// <summary>
        /// Nothing here ties DataDa to DataA. A DataDa later than DataA is accepted and stored
        /// without complaint.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataDa
        {
            // Returns the stored DateTime with its time of day. Nothing in this class truncates it
            // to a date.
            get { return mDataDa; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning a value with
                // the same ticks but a different Kind raises no events and keeps the old Kind.
                if (mDataDa != value)
                {
                    // Changing is raised while the old value is still in the field, so a handler
                    // that compares DataDa with DataA sees the pair as it was before this
                    // assignment.
                    RaiseNotifyPropertyChanging(nameof(DataDa));
                    mDataDa = value;
                    RaiseNotifyPropertyChanged(nameof(DataDa));
                }
            }
        }
        /// <summary>
        /// End of the date range, with its default named by DynamicDate. The field itself also
        /// starts as DateTime.MinValue.
        /// </summary>
        [field: NonSerialized]
        DateTime mDataA;
        /// <summary>
        /// DynamicDate names LastDayOfMonth here and FirstDayOfYear on DataDa. The two defaults are
        /// declared independently.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataA
        {
            // Returns the full DateTime. A time component set by the caller is kept as is.
            get { return mDataA; }
            set
            {
                // Time of day takes part in this comparison. Keeping the same day and moving the
                // time from midnight to 23:59 changes the ticks, so both events fire.
                if (mDataA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataA));
                    mDataA = value;
                    RaiseNotifyPropertyChanged(nameof(DataA));
                }
            }
        }
        /// <summary>
        /// FetchReportSource selects the layout when it is called with this property's name.
        /// </summary>
        [field: NonSerialized]
        bool mDettagliata;
        /// <summary>
        /// Starts false, which leads FetchReportSource to the keys without the Dett suffix until
        /// true is assigned and that method runs again with this name.
        /// </summary>
        [DataMember]
        public bool Dettagliata
        {
            get { return mDettagliata; }
            set
            {
                // Example: assigning true twice in a row raises Changing and Changed only on the
                // first assignment, because the second one matches the field.
                if (mDettagliata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Dettagliata));
                    mDettagliata = value;
                    RaiseNotifyPropertyChanged(nameof(Dettagliata));
                }
            }
        }
        /// <summary>
        /// Auto-property, so assignments raise no Changing or Changed events, unlike the backed
        /// properties.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneAttributiDettagli
        {
            // Defaults to false. Nothing in this class reads it.
            get;
            set;
        }
        /// <summary>
        /// One value feeds two parameter groups. The first is a RecordSelections filter on
        /// MAGAnagraficaArticoli.CodFamigliaAttributo; the second is a LocationParameters entry
        /// named CodFamigliaAttributo. The two attributes are independent, so editing one leaves
        /// the other as it is.
        /// </summary>
        [field: NonSerialized]
        string mCodiceFamigliaAttributi;
        /// <summary>
        /// Unlike Descrizione and Deposito, this property has no StringLen attribute, so no length
        /// limit is declared for it.
        /// </summary>
        [DataMember]
        [DataParameter(
            Group = "RecordSelections",
            TableName = "MAGAnagraficaArticoli",
            FieldName = nameof(InfoAnagraficaArticolo.CodFamigliaAttributo),
            Operator = EstroAF.Operator.Equal,
            IgnoreIfDefault = true)]
        [DataParameter(
            Group = "LocationParameters",
            Name = "CodFamigliaAttributo")]

        public string CodiceFamigliaAttributi
        {
            // Returns null until assigned. The same value is then seen by both parameter groups
            // declared above.
            get => mCodiceFamigliaAttributi;
            set
            {
                // Ordinal comparison in which case and trailing spaces count, so "F1 " and "F1"
                // are different values and swapping them raises both events.
                if (mCodiceFamigliaAttributi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceFamigliaAttributi));
                    mCodiceFamigliaAttributi = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceFamigliaAttributi));
                }
            }
        }
        /// <summary>
        /// Auto-property with no change events. Nothing in this class keeps it in step with
        /// CodiceFamigliaAttributi.
        /// </summary>
        [DataMember]
        public FamigliaAttributi FamigliaAttributi { get; set; }

        /// <summary>
        /// The setter accepts null and replaces the list created in the constructor without raising
        /// events.
        /// </summary>
        [DataMember]
        public List<FiltroAttributiDettaglio> FiltriAttributi { get; set; }

        /// <summary>
        /// Ten text attribute slots, each matched by number with TipoOperatoreTextN. The shared
        /// number is the only link between a value and its operator in this class.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText1;
        /// <summary>
        /// The AttributoTextN properties carry only DataMember, with no StringLen or DataParameter
        /// attribute, so no length limit or table mapping is declared for them here.
        /// </summary>
        [DataMember]
        public string AttributoText1
        {
            // Returns null until assigned, the same starting value as every text slot.
            get { return mAttributoText1; }
            set
            {
                // Same ordinal test as the other string properties: a change in case alone counts
                // as a change.
                if (mAttributoText1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText1));
                    mAttributoText1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText1));
                }
            }
        }
        /// <summary>
        /// Second text slot, paired by number with TipoOperatoreText2.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText2;
        [DataMember]
        public string AttributoText2
        {
            get { return mAttributoText2; }
            set
            {
                // Writing the slot leaves TipoOperatoreText2 untouched. The value and its operator
                // are set and notified separately.
                if (mAttributoText2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText2));
                    mAttributoText2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText2));
                }
            }
        }
        /// <summary>
        /// Third text slot, paired with TipoOperatoreText3 and starting at null.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText3;
        [DataMember]
        public string AttributoText3
        {
            get { return mAttributoText3; }
            set
            {
                // Events are raised only when the new text differs ordinally from the stored one.
                if (mAttributoText3 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText3));
                    mAttributoText3 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText3));
                }
            }
        }
        /// <summary>
        /// Fourth text slot, paired with TipoOperatoreText4.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText4;
        [DataMember]
        public string AttributoText4
        {
            get { return mAttributoText4; }
            set
            {
                // Assigning null over null, the starting state, compares equal and raises nothing.
                if (mAttributoText4 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText4));
                    mAttributoText4 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText4));
                }
            }
        }
        /// <summary>
        /// Fifth text slot, paired with TipoOperatoreText5.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText5;
        [DataMember]
        public string AttributoText5
        {
            get { return mAttributoText5; }
            set
            {
                // Only this slot's field changes here. Its operator keeps whatever value it had.
                if (mAttributoText5 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText5));
                    mAttributoText5 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText5));
                }
            }
        }
        /// <summary>
        /// Sixth text slot, paired with TipoOperatoreText6.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText6;
        [DataMember]
        public string AttributoText6
        {
            get { return mAttributoText6; }
            set
            {
                // Assigning "" over null counts as a change and raises both events.
                if (mAttributoText6 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText6));
                    mAttributoText6 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText6));
                }
            }
        }
        /// <summary>
        /// Seventh text slot, paired with TipoOperatoreText7.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText7;
        [DataMember]
        public string AttributoText7
        {
            get { return mAttributoText7; }
            set
            {
                // Changing fires before the write, so its handlers still read the previous text.
                if (mAttributoText7 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText7));
                    mAttributoText7 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText7));
                }
            }
        }
        /// <summary>
        /// Eighth text slot, paired with TipoOperatoreText8.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText8;
        [DataMember]
        public string AttributoText8
        {
            get { return mAttributoText8; }
            set
            {
                // Same compare-notify-write-notify sequence as the other slots, keyed by
                // nameof(AttributoText8).
                if (mAttributoText8 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText8));
                    mAttributoText8 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText8));
                }
            }
        }
        /// <summary>
        /// Ninth text slot, paired with TipoOperatoreText9.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText9;
        [DataMember]
        public string AttributoText9
        {
            get { return mAttributoText9; }
            set
            {
                // Events fire only when the stored and new strings differ ordinally.
                if (mAttributoText9 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText9));
                    mAttributoText9 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText9));
                }
            }
        }
        /// <summary>
        /// Tenth and last text slot, paired with TipoOperatoreText10. There are no further text
        /// slots or operators.
        /// </summary>
        [field: NonSerialized]
        string mAttributoText10;
        [DataMember]
        public string AttributoText10
        {
            get { return mAttributoText10; }
            set
            {
                // Each nameof in this block must name AttributoText10, or handlers would be told a
                // different slot changed.
                if (mAttributoText10 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoText10));
                    mAttributoText10 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoText10));
                }
            }
        }
        /// <summary>
        /// Five numeric slots with two values each, Par1 and Par2, sharing one TipoOperatoreNumN by
        /// number.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum1Par1;
        /// <summary>
        /// Par1 and Par2 are separate properties with separate events. Nothing here orders them, so
        /// a Par1 above Par2 is stored as given.
        /// </summary>
        [DataMember]
        public decimal AttributoNum1Par1
        {
            // Returns 0m until assigned, so an untouched slot reports zero.
            get { return mAttributoNum1Par1; }
            set
            {
                // Decimal equality ignores scale, so 1.0m and 1.00m are equal. Assigning 1.00 over
                // 1.0 raises no events, and the stored value keeps scale 1.
                if (mAttributoNum1Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum1Par1));
                    mAttributoNum1Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum1Par1));
                }
            }
        }
        /// <summary>
        /// Second value of numeric slot 1. It shares TipoOperatoreNum1 with AttributoNum1Par1.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum1Par2;
        [DataMember]
        public decimal AttributoNum1Par2
        {
            get { return mAttributoNum1Par2; }
            set
            {
                // Example: with the field at 0, assigning 0.00m compares equal and raises nothing,
                // while assigning 0.01m raises both events.
                if (mAttributoNum1Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum1Par2));
                    mAttributoNum1Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum1Par2));
                }
            }
        }
        /// <summary>
        /// Numeric slot 2, first value, paired with TipoOperatoreNum2.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum2Par1;
        [DataMember]
        public decimal AttributoNum2Par1
        {
            get { return mAttributoNum2Par1; }
            set
            {
                // Writing Par1 does not touch Par2 or the operator. Each raises its own events
                // when it changes.
                if (mAttributoNum2Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum2Par1));
                    mAttributoNum2Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum2Par1));
                }
            }
        }
        /// <summary>
        /// Numeric slot 2, second value.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum2Par2;
        [DataMember]
        public decimal AttributoNum2Par2
        {
            get { return mAttributoNum2Par2; }
            set
            {
                // As with Par1, scale is ignored by the comparison, so 2.5m over 2.50m raises
                // nothing.
                if (mAttributoNum2Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum2Par2));
                    mAttributoNum2Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum2Par2));
                }
            }
        }
        /// <summary>
        /// Numeric slot 3, first value, paired with TipoOperatoreNum3.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum3Par1;
        [DataMember]
        public decimal AttributoNum3Par1
        {
            get { return mAttributoNum3Par1; }
            set
            {
                // Negative values are accepted. The setter applies no range check.
                if (mAttributoNum3Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum3Par1));
                    mAttributoNum3Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum3Par1));
                }
            }
        }
        /// <summary>
        /// Numeric slot 3, second value.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum3Par2;
        [DataMember]
        public decimal AttributoNum3Par2
        {
            get { return mAttributoNum3Par2; }
            set
            {
                // Only a numeric difference counts as a change here.
                if (mAttributoNum3Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum3Par2));
                    mAttributoNum3Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum3Par2));
                }
            }
        }
        /// <summary>
        /// Numeric slot 4, first value, paired with TipoOperatoreNum4.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum4Par1;
        [DataMember]
        public decimal AttributoNum4Par1
        {
            get { return mAttributoNum4Par1; }
            set
            {
                // Changing fires before the write, so its handlers still read the previous number.
                if (mAttributoNum4Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum4Par1));
                    mAttributoNum4Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum4Par1));
                }
            }
        }
        /// <summary>
        /// Numeric slot 4, second value.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum4Par2;
        [DataMember]
        public decimal AttributoNum4Par2
        {
            get { return mAttributoNum4Par2; }
            set
            {
                // Returns to 0m only when 0 is assigned explicitly. Nothing in this class resets
                // the slots.
                if (mAttributoNum4Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum4Par2));
                    mAttributoNum4Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum4Par2));
                }
            }
        }
        /// <summary>
        /// Numeric slot 5, first value, paired with TipoOperatoreNum5. There are no further numeric
        /// slots.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum5Par1;
        [DataMember]
        public decimal AttributoNum5Par1
        {
            get { return mAttributoNum5Par1; }
            set
            {
                // Same compare-notify-write-notify sequence as the other numeric slots, keyed by
                // nameof(AttributoNum5Par1).
                if (mAttributoNum5Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum5Par1));
                    mAttributoNum5Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum5Par1));
                }
            }
        }
        /// <summary>
        /// Numeric slot 5, second value.
        /// </summary>
        [field: NonSerialized]
        decimal mAttributoNum5Par2;
        [DataMember]
        public decimal AttributoNum5Par2
        {
            get { return mAttributoNum5Par2; }
            set
            {
                // Example: with the field at 10m, assigning 10.000m raises nothing, while
                // assigning 9.99m raises both events.
                if (mAttributoNum5Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoNum5Par2));
                    mAttributoNum5Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoNum5Par2));
                }
            }
        }
        /// <summary>
        /// Five date slots, each a Par1/Par2 pair matched by number with TipoOperatoreDateN. A slot
        /// left unset stays at DateTime.MinValue.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate1Par1;
        /// <summary>
        /// Par1 and Par2 of each date slot are set independently, so a pair can be stored in either
        /// order.
        /// </summary>
        [DataMember]
        public DateTime AttributoDate1Par1
        {
            // Returns the stored DateTime, time of day included.
            get { return mAttributoDate1Par1; }
            set
            {
                // Example: with the field at DateTime.MinValue, assigning default(DateTime)
                // compares equal and raises nothing.
                if (mAttributoDate1Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate1Par1));
                    mAttributoDate1Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate1Par1));
                }
            }
        }
        /// <summary>
        /// Date slot 1, second value, sharing TipoOperatoreDate1 with AttributoDate1Par1.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate1Par2;
        [DataMember]
        public DateTime AttributoDate1Par2
        {
            get { return mAttributoDate1Par2; }
            set
            {
                // As with DataDa, Kind is ignored in this comparison, and only the ticks decide
                // whether events fire.
                if (mAttributoDate1Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate1Par2));
                    mAttributoDate1Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate1Par2));
                }
            }
        }

        /// <summary>
        /// Date slot 2, first value, paired with TipoOperatoreDate2.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate2Par1;
        [DataMember]
        public DateTime AttributoDate2Par1
        {
            get { return mAttributoDate2Par1; }
            set
            {
                // Changing fires before the write, so handlers still read the previous date.
                if (mAttributoDate2Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate2Par1));
                    mAttributoDate2Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate2Par1));
                }
            }
        }
        /// <summary>
        /// Date slot 2, second value.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate2Par2;
        [DataMember]
        public DateTime AttributoDate2Par2
        {
            get { return mAttributoDate2Par2; }
            set
            {
                // Changing only the time of day alters the ticks and raises both events.
                if (mAttributoDate2Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate2Par2));
                    mAttributoDate2Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate2Par2));
                }
            }
        }

        /// <summary>
        /// Date slot 3, first value, paired with TipoOperatoreDate3.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate3Par1;
        [DataMember]
        public DateTime AttributoDate3Par1
        {
            get { return mAttributoDate3Par1; }
            set
            {
                // Writing this value leaves AttributoDate3Par2 and TipoOperatoreDate3 as they
                // were.
                if (mAttributoDate3Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate3Par1));
                    mAttributoDate3Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate3Par1));
                }
            }
        }
        /// <summary>
        /// Date slot 3, second value.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate3Par2;
        [DataMember]
        public DateTime AttributoDate3Par2
        {
            get { return mAttributoDate3Par2; }
            set
            {
                // Same compare-notify-write-notify sequence as the other date slots, keyed by
                // nameof(AttributoDate3Par2).
                if (mAttributoDate3Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate3Par2));
                    mAttributoDate3Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate3Par2));
                }
            }
        }
        /// <summary>
        /// Date slot 4, first value, paired with TipoOperatoreDate4.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate4Par1;
        [DataMember]
        public DateTime AttributoDate4Par1
        {
            get { return mAttributoDate4Par1; }
            set
            {
                // Assigning DateTime.MinValue over a set date counts as a change and raises both
                // events.
                if (mAttributoDate4Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate4Par1));
                    mAttributoDate4Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate4Par1));
                }
            }
        }
        /// <summary>
        /// Date slot 4, second value.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate4Par2;
        [DataMember]
        public DateTime AttributoDate4Par2
        {
            get { return mAttributoDate4Par2; }
            set
            {
                // Events fire only when the ticks differ from the stored value.
                if (mAttributoDate4Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate4Par2));
                    mAttributoDate4Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate4Par2));
                }
            }
        }
        /// <summary>
        /// Date slot 5, first value, paired with TipoOperatoreDate5. There are no further date
        /// slots.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate5Par1;
        [DataMember]
        public DateTime AttributoDate5Par1
        {
            get { return mAttributoDate5Par1; }
            set
            {
                // Nothing in this class resets date slots. A set value stays until reassigned.
                if (mAttributoDate5Par1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate5Par1));
                    mAttributoDate5Par1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate5Par1));
                }
            }
        }
        /// <summary>
        /// Date slot 5, second value.
        /// </summary>
        [field: NonSerialized]
        DateTime mAttributoDate5Par2;
        [DataMember]
        public DateTime AttributoDate5Par2
        {
            get { return mAttributoDate5Par2; }
            set
            {
                // The name passed to both events must be AttributoDate5Par2 for handlers to
                // identify the slot.
                if (mAttributoDate5Par2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoDate5Par2));
                    mAttributoDate5Par2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoDate5Par2));
                }
            }
        }
        /// <summary>
        /// Ten three-state flags, one per slot. No operator property exists for them.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool1;
        /// <summary>
        /// ThreeStateBoolValue is also listed in the class-level KnownType attribute, which makes
        /// the type known to the data contract serializer.
        /// </summary>
        [DataMember]
        public ThreeStateBoolValue AttributoBool1
        {
            // Returns the stored value, which starts as default(ThreeStateBoolValue) until
            // assigned.
            get { return mAttributoBool1; }
            set
            {
                // The != used here is whatever inequality ThreeStateBoolValue provides. The events
                // fire only when that comparison reports a difference.
                if (mAttributoBool1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool1));
                    mAttributoBool1 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool1));
                }
            }
        }
        /// <summary>
        /// Flag slot 2. Like every flag slot, it has no operator property.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool2;
        [DataMember]
        public ThreeStateBoolValue AttributoBool2
        {
            get { return mAttributoBool2; }
            set
            {
                // Writing this flag leaves every other flag slot unchanged.
                if (mAttributoBool2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool2));
                    mAttributoBool2 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool2));
                }
            }
        }
        /// <summary>
        /// Flag slot 3.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool3;
        [DataMember]
        public ThreeStateBoolValue AttributoBool3
        {
            get { return mAttributoBool3; }
            set
            {
                // Changing fires before the write, so handlers still read the previous state.
                if (mAttributoBool3 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool3));
                    mAttributoBool3 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool3));
                }
            }
        }
        /// <summary>
        /// Flag slot 4.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool4;
        [DataMember]
        public ThreeStateBoolValue AttributoBool4
        {
            get { return mAttributoBool4; }
            set
            {
                // Assigning the state already stored raises nothing.
                if (mAttributoBool4 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool4));
                    mAttributoBool4 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool4));
                }
            }
        }
        /// <summary>
        /// Flag slot 5.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool5;
        [DataMember]
        public ThreeStateBoolValue AttributoBool5
        {
            get { return mAttributoBool5; }
            set
            {
                // Same compare-notify-write-notify sequence as the other flags, keyed by
                // nameof(AttributoBool5).
                if (mAttributoBool5 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool5));
                    mAttributoBool5 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool5));
                }
            }
        }
        /// <summary>
        /// Flag slot 6.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool6;
        [DataMember]
        public ThreeStateBoolValue AttributoBool6
        {
            get { return mAttributoBool6; }
            set
            {
                // The events carry only the property name, not the old or new state.
                if (mAttributoBool6 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool6));
                    mAttributoBool6 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool6));
                }
            }
        }
        /// <summary>
        /// Flag slot 7.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool7;
        [DataMember]
        public ThreeStateBoolValue AttributoBool7
        {
            get { return mAttributoBool7; }
            set
            {
                // Handlers of Changed read the new state through the getter.
                if (mAttributoBool7 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool7));
                    mAttributoBool7 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool7));
                }
            }
        }
        /// <summary>
        /// Flag slot 8.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool8;
        [DataMember]
        public ThreeStateBoolValue AttributoBool8
        {
            get { return mAttributoBool8; }
            set
            {
                // Nothing in this class resets flags. A set state stays until reassigned.
                if (mAttributoBool8 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool8));
                    mAttributoBool8 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool8));
                }
            }
        }
        /// <summary>
        /// Flag slot 9.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool9;
        [DataMember]
        public ThreeStateBoolValue AttributoBool9
        {
            get { return mAttributoBool9; }
            set
            {
                // The nameof in both events must name AttributoBool9 for handlers to identify the
                // slot.
                if (mAttributoBool9 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool9));
                    mAttributoBool9 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool9));
                }
            }
        }
        /// <summary>
        /// Flag slot 10, the last. There are ten flag slots against ten text slots and five numeric
        /// and date slots.
        /// </summary>
        [field: NonSerialized]
        ThreeStateBoolValue mAttributoBool10;
        [DataMember]
        public ThreeStateBoolValue AttributoBool10
        {
            get { return mAttributoBool10; }
            set
            {
                // Events fire only when the new state differs from the stored one.
                if (mAttributoBool10 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttributoBool10));
                    mAttributoBool10 = value;
                    RaiseNotifyPropertyChanged(nameof(AttributoBool10));
                }
            }
        }

        /// <summary>
        /// Numeric operators, one per numeric slot. They use TipoOperatoreFiltro, the same type as
        /// the date operators.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreNum1;
        /// <summary>
        /// Each TipoOperatoreNumN starts at default(TipoOperatoreFiltro) until assigned.
        /// </summary>
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreNum1
        {
            get { return mTipoOperatoreNum1; }
            set
            {
                // Changing the operator raises events for this property only. AttributoNum1Par1
                // and Par2 keep their values.
                if (mTipoOperatoreNum1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreNum1));
                    mTipoOperatoreNum1 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreNum1));
                }
            }
        }
        /// <summary>
        /// Operator for numeric slot 2.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreNum2;
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreNum2
        {
            get { return mTipoOperatoreNum2; }
            set
            {
                // Assigning the operator already stored raises nothing.
                if (mTipoOperatoreNum2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreNum2));
                    mTipoOperatoreNum2 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreNum2));
                }
            }
        }
        /// <summary>
        /// Operator for numeric slot 3.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreNum3;
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreNum3
        {
            get { return mTipoOperatoreNum3; }
            set
            {
                // Changing fires before the write, so handlers still read the previous operator.
                if (mTipoOperatoreNum3 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreNum3));
                    mTipoOperatoreNum3 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreNum3));
                }
            }
        }
        /// <summary>
        /// Operator for numeric slot 4.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreNum4;
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreNum4
        {
            get { return mTipoOperatoreNum4; }
            set
            {
                // Same compare-notify-write-notify sequence as the other operators, keyed by
                // nameof(TipoOperatoreNum4).
                if (mTipoOperatoreNum4 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreNum4));
                    mTipoOperatoreNum4 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreNum4));
                }
            }
        }
        /// <summary>
        /// Operator for numeric slot 5, the last numeric operator.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreNum5;
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreNum5
        {
            get { return mTipoOperatoreNum5; }
            set
            {
                // Writing this operator leaves AttributoNum5Par1 and Par2 unchanged.
                if (mTipoOperatoreNum5 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreNum5));
                    mTipoOperatoreNum5 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreNum5));
                }
            }
        }

        /// <summary>
        /// Date operators, one per date slot, matched by number with AttributoDateNPar1 and
        /// AttributoDateNPar2.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreDate1;
        /// <summary>
        /// Because these share the TipoOperatoreFiltro type with the numeric operators, a value can
        /// be copied between a numeric and a date operator without conversion.
        /// </summary>
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreDate1
        {
            get { return mTipoOperatoreDate1; }
            set
            {
                // Changing the operator leaves AttributoDate1Par1 and Par2 as they were.
                if (mTipoOperatoreDate1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreDate1));
                    mTipoOperatoreDate1 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreDate1));
                }
            }
        }
        /// <summary>
        /// Operator for date slot 2.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreDate2;
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreDate2
        {
            get { return mTipoOperatoreDate2; }
            set
            {
                // Assigning the operator already stored raises nothing.
                if (mTipoOperatoreDate2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreDate2));
                    mTipoOperatoreDate2 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreDate2));
                }
            }
        }
        /// <summary>
        /// Operator for date slot 3.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreDate3;
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreDate3
        {
            get { return mTipoOperatoreDate3; }
            set
            {
                // Changing fires before the write, so handlers still read the previous operator.
                if (mTipoOperatoreDate3 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreDate3));
                    mTipoOperatoreDate3 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreDate3));
                }
            }
        }
        /// <summary>
        /// Operator for date slot 4.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreDate4;
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreDate4
        {
            get { return mTipoOperatoreDate4; }
            set
            {
                // Same compare-notify-write-notify sequence as the other operators, keyed by
                // nameof(TipoOperatoreDate4).
                if (mTipoOperatoreDate4 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreDate4));
                    mTipoOperatoreDate4 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreDate4));
                }
            }
        }
        /// <summary>
        /// Operator for date slot 5, the last date operator.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltro mTipoOperatoreDate5;
        [DataMember]
        public TipoOperatoreFiltro TipoOperatoreDate5
        {
            get { return mTipoOperatoreDate5; }
            set
            {
                // Writing this operator leaves the two slot 5 dates unchanged.
                if (mTipoOperatoreDate5 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreDate5));
                    mTipoOperatoreDate5 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreDate5));
                }
            }
        }

        /// <summary>
        /// Text operators use TipoOperatoreFiltroTesto, a separate type from the numeric and date
        /// operators. They are matched by number with AttributoTextN.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText1;
        /// <summary>
        /// Each TipoOperatoreTextN starts at default(TipoOperatoreFiltroTesto) until assigned.
        /// </summary>
        [DataMember]
        public TipoOperatoreFiltroTesto TipoOperatoreText1
        {
            get { return mTipoOperatoreText1; }
            set
            {
                // Changing the operator raises events for this property only. AttributoText1 keeps
                // its text.
                if (mTipoOperatoreText1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText1));
                    mTipoOperatoreText1 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText1));
                }
            }
        }
        /// <summary>
        /// Operator for text slot 2.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText2;
        [DataMember]

        public TipoOperatoreFiltroTesto TipoOperatoreText2
        {
            get { return mTipoOperatoreText2; }
            set
            {
                // Assigning the operator already stored raises nothing.
                if (mTipoOperatoreText2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText2));
                    mTipoOperatoreText2 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText2));
                }
            }
        }
        /// <summary>
        /// Operator for text slot 3.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText3;
        [DataMember]

        public TipoOperatoreFiltroTesto TipoOperatoreText3
        {
            get { return mTipoOperatoreText3; }
            set
            {
                // Changing fires before the write, so handlers still read the previous operator.
                if (mTipoOperatoreText3 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText3));
                    mTipoOperatoreText3 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText3));
                }
            }
        }
        /// <summary>
        /// Operator for text slot 4.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText4;
        [DataMember]

        public TipoOperatoreFiltroTesto TipoOperatoreText4
        {
            get { return mTipoOperatoreText4; }
            set
            {
                // Same compare-notify-write-notify sequence as the other operators, keyed by
                // nameof(TipoOperatoreText4).
                if (mTipoOperatoreText4 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText4));
                    mTipoOperatoreText4 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText4));
                }
            }
        }
        /// <summary>
        /// Operator for text slot 5.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText5;
        [DataMember]

        public TipoOperatoreFiltroTesto TipoOperatoreText5
        {
            get { return mTipoOperatoreText5; }
            set
            {
                // Writing this operator leaves AttributoText5 unchanged.
                if (mTipoOperatoreText5 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText5));
                    mTipoOperatoreText5 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText5));
                }
            }
        }

        /// <summary>
        /// Operator for text slot 6.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText6;
        [DataMember]

        public TipoOperatoreFiltroTesto TipoOperatoreText6
        {
            get { return mTipoOperatoreText6; }
            set
            {
                // Handlers of Changed read the new operator through the getter.
                if (mTipoOperatoreText6 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText6));
                    mTipoOperatoreText6 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText6));
                }
            }
        }
        /// <summary>
        /// Operator for text slot 7.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText7;
        [DataMember]

        public TipoOperatoreFiltroTesto TipoOperatoreText7
        {
            get { return mTipoOperatoreText7; }
            set
            {
                // Events fire only when the new operator differs from the stored one.
                if (mTipoOperatoreText7 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText7));
                    mTipoOperatoreText7 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText7));
                }
            }
        }
        /// <summary>
        /// Operator for text slot 8.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText8;
        [DataMember]

        public TipoOperatoreFiltroTesto TipoOperatoreText8
        {
            get { return mTipoOperatoreText8; }
            set
            {
                // The nameof in both events must name TipoOperatoreText8 for handlers to identify
                // the operator.
                if (mTipoOperatoreText8 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText8));
                    mTipoOperatoreText8 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText8));
                }
            }
        }
        /// <summary>
        /// Operator for text slot 9.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText9;
        [DataMember]

        public TipoOperatoreFiltroTesto TipoOperatoreText9
        {
            get { return mTipoOperatoreText9; }
            set
            {
                // Nothing in this class resets operators. A set value stays until reassigned.
                if (mTipoOperatoreText9 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText9));
                    mTipoOperatoreText9 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText9));
                }
            }
        }
        /// <summary>
        /// Operator for text slot 10, the last of the ten text operators.
        /// </summary>
        [field: NonSerialized]
        TipoOperatoreFiltroTesto mTipoOperatoreText10;
        [DataMember]

        public TipoOperatoreFiltroTesto TipoOperatoreText10
        {
            get { return mTipoOperatoreText10; }
            set
            {
                // Writing this operator leaves AttributoText10 unchanged.
                if (mTipoOperatoreText10 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperatoreText10));
                    mTipoOperatoreText10 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperatoreText10));
                }
            }
        }
        /// <summary>
        /// Auto-property, so assignments raise no Changing or Changed events.
        /// </summary>
        [DataMember]

        public bool CaricaFiltriAttributiFromTemplate
        {
            // Defaults to false. Nothing in this class reads it.
            get;
            set;
        }
        #endregion
    }

}
