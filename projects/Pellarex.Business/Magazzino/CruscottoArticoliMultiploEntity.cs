/*
 * Holds the selection criteria and the result for a query over an ArticoloDa to ArticoloA range as
 * one serializable entity. Besides the range it carries a deposit, a calculation date, display
 * flags and a result table. It also carries a bank of attribute filters: ten text values, five
 * numeric and five date value pairs, ten three-state values, and an operator for each text,
 * numeric and date slot. Most members are backed by a private field, and the setter calls the base
 * RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged around the write only when != reports
 * a difference; the auto-properties skip that step entirely. The constructor seeds DataCalcolo and
 * creates an empty FiltriAttributi list, OnIsValid extends the base validation with a DataCalcolo
 * check, and SetEsercizio copies one flag. VisualizzaDettagli is the only member computed from
 * others.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// No DataMember here sets an explicit Name, so each property name is also its wire name.
    /// Renaming a member or changing this namespace changes the contract, and both ends must be
    /// updated together. KnownType adds the enum used by the AttributoBool members to the types the
    /// serializer accepts for this contract.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [KnownType(typeof(Pellarex.Enum.ThreeStateBoolValue))]

    public class CruscottoArticoliMultiploEntity : CategorieArticoliDataViewEntity
    {
        /// <summary>
        /// Runs after the base constructor, so base state exists before DataCalcolo is assigned.
        /// The assignment goes through the DataCalcolo setter. The field starts at
        /// DateTime.MinValue, so Changing and Changed both fire during construction unless the
        /// application date falls on MinValue's own day. Entities built while UserContext.Current
        /// holds different application dates can start with different DataCalcolo values.
        /// </summary>
        public CruscottoArticoliMultiploEntity()
        {
            // The time part is dropped, so an application date of 14:35 becomes midnight of the
            // same day. DataContractSerializer does not run this constructor when it rebuilds the
            // entity from a message. On the receiving side, DataCalcolo and FiltriAttributi hold
            // only what the message carried, and a FiltriAttributi list absent from the message
            // stays null there.
            DataCalcolo = UserContext.Current.DataApplicazione.Date;
            // Created empty so filter lines can be added without a null check on an entity built
            // locally. The property is an auto-property, so neither replacing the list nor adding
            // to it is signalled to listeners.
            FiltriAttributi = new List<Common.FiltroAttributiDettaglio>();

        }
        #region Properties
        /// <summary>
        /// ArticoloDa and ArticoloA are set independently and either may be null. Nothing in this
        /// class keeps ArticoloDa at or below ArticoloA.
        /// </summary>
        private string mArticoloDa;
        /// <summary>
        /// Articolo iniziale.
        /// </summary>
        [DataMember()]
        [StringLen(50)]
        [DataParameter(Group = "Refresh", Name = "ArticoloDa")]
        public string ArticoloDa
        {
            // Returns the stored reference as it was set, with no trimming or case change, so "
            // A1" and "A1" stay two different values.
            get { return mArticoloDa; }
            // No length check happens here. StringLen(50) is only metadata as far as this setter
            // goes, so a 60-character code is stored unchanged by this class.
            set
            {
                // For strings != compares contents, so assigning an equal string built elsewhere
                // raises nothing. Null and an empty string count as different values and do raise
                // the events.
                if (mArticoloDa != value)
                {
                    // Changing is raised before the field is written and Changed after it.
                    // Handlers of the first still read the old value, and handlers of the second
                    // read the new one. Every setter in this class follows this order and raises
                    // neither event when the current value is assigned again.
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    // The property name is passed as a string literal. Renaming the property
                    // without editing both literals leaves listeners hearing the old name.
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }
        /// <summary>
        /// Backs the upper end of the range and starts null, like every string field in this class.
        /// </summary>
        private string mArticoloA;
        /// <summary>
        /// Articolo finale.
        /// </summary>
        [DataMember()]
        [StringLen(50)]
        [DataParameter(Group = "Refresh", Name = "ArticoloA")]
        public string ArticoloA
        {
            // Read as stored. An ArticoloA left null is sent as null when serialized, and this
            // class puts no default in its place.
            get { return mArticoloA; }
            set
            {
                // String != compares ordinally, so changing "a10" to "A10" counts as a change and
                // raises both events.
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }
        /// <summary>
        /// String is the same type as string, so Deposito follows the same comparison rules as the
        /// article codes. Its StringLen of 10 is not enforced by this setter either.
        /// </summary>
        private String mDeposito;
        /// <summary>
        /// Deposito di selezione.
        /// </summary>
        [DataMember()]
        [StringLen(10)]
        [DataParameter(Group = "Refresh")]
        public String Deposito
        {
            // Null on a new entity, since the constructor does not touch the deposit.
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        /// <summary>
        /// Holds DateTime.MinValue only until the constructor assigns the application date through
        /// the setter.
        /// </summary>
        private DateTime mDataCalcolo;
        /// <summary>
        /// Data di selezione.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataCalcolo
        {
            // Returns whatever was last assigned, time part included. Only the value seeded by the
            // constructor is trimmed to midnight.
            get { return mDataCalcolo; }
            // Unlike the constructor, this setter keeps the time part. Assigning 14:35 stores
            // 14:35, and moving from 14:35 to 09:00 on the same day counts as a change and raises
            // both events.
            set
            {
                // DateTime != compares ticks only and ignores Kind. Assigning the same instant
                // with a different Kind raises no events and keeps the old Kind.
                if (mDataCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("DataCalcolo");
                    mDataCalcolo = value;
                    RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        /// <summary>
        /// The constructor does not set this date, so it starts at DateTime.MinValue, and OnIsValid
        /// does not check it.
        /// </summary>
        private DateTime mDataPresuntaConsegna;
        /// <summary>
        /// Data Presunta Consegna
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh")]
        public DateTime DataPresuntaConsegna
        {
            // A new entity reads back DateTime.MinValue here, so a caller cannot tell an unset
            // date from MinValue assigned on purpose.
            get { return mDataPresuntaConsegna; }
            set
            {
                // Assigning DateTime.MinValue to a fresh entity raises no events, because the
                // field already holds it.
                if (mDataPresuntaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// Starts false, like every bool in this class. Only a real true/false flip through the
        /// setter raises the events.
        /// </summary>
        private bool mCalcolaPresunto;
        [DataMember()]
        [DataParameter(Group = "Refresh")]
        public bool CalcolaPresunto
        {
            // Returned straight from the field. This class does not link it to
            // DataPresuntaConsegna or derive one from the other.
            get { return mCalcolaPresunto; }
            set
            {
                if (mCalcolaPresunto != value)
                {
                    RaiseNotifyPropertyChanging("CalcolaPresunto");
                    mCalcolaPresunto = value;
                    RaiseNotifyPropertyChanged("CalcolaPresunto");
                }
            }
        }

        /// <summary>
        /// The explicit false matches the default a bool field has anyway. DataContractSerializer
        /// skips field initializers when deserializing, so on the receiving side the value comes
        /// from the message.
        /// </summary>
        private bool mIndiciDettagliati = false;
        /// <summary>
        /// Visualizza indici dettagliati o meno
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh")]
        public bool IndiciDettagliati
        {
            // Field initializers run before any constructor body, so this is already false before
            // DataCalcolo is seeded.
            get { return mIndiciDettagliati; }
            set
            {
                // Assigning false to a new entity raises nothing, because the initializer already
                // stored false.
                if (mIndiciDettagliati != value)
                {
                    RaiseNotifyPropertyChanging("IndiciDettagliati");
                    mIndiciDettagliati = value;
                    RaiseNotifyPropertyChanged("IndiciDettagliati");
                }
            }
        }
        /// <summary>
        /// Starts false. Like the other Refresh flags, it is a plain field with no link to any
        /// other member of this class.
        /// </summary>
        private bool mVisualizzaArticoliAZero;
        /// <summary>
        /// Visualizza articoli anche se disponibilita e esistenze iniziali dell'articolo sono pari a zero.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh")]
        public bool VisualizzaArticoliAZero
        {
            get { return mVisualizzaArticoliAZero; }
            set
            {
                if (mVisualizzaArticoliAZero != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaArticoliAZero");
                    mVisualizzaArticoliAZero = value;
                    RaiseNotifyPropertyChanged("VisualizzaArticoliAZero");
                }
            }
        }
        /// <summary>
        /// These flags and counters are auto-properties: they are serialized but raise no change
        /// notification. Four of them feed VisualizzaDettagli.
        /// </summary>
        [DataMember()]
        public bool GestitoLotti { get; set; }
        /// <summary>
        /// Starts false. Setting it to true is enough on its own to make VisualizzaDettagli true.
        /// </summary>
        [DataMember()]
        public bool GestitoMatricole { get; set; }
        /// <summary>
        /// Like GestitoLotti, this flag by itself turns VisualizzaDettagli true.
        /// </summary>
        [DataMember()]
        public bool MatricolaEsterna { get; set; }
        /// <summary>
        /// Feeds VisualizzaDettagli. NrVarianti is not checked against it, so a variant count above
        /// zero with this flag false is kept as set.
        /// </summary>
        [DataMember()]
        public bool GestitoVarianti { get; set; }
        /// <summary>
        /// An int with no range check, so negative values are accepted. VisualizzaDettagli does not
        /// look at this count.
        /// </summary>
        [DataMember()]
        public int NrVarianti { get; set; }
        /// <summary>
        /// Only a value above zero affects VisualizzaDettagli. With -1 or 0, the result is decided
        /// by the three flags alone.
        /// </summary>
        [DataMember()]
        public int NrCoordinate { get; set; }
        [DataMember()]
        public bool NumerazionePerAnno { get; set; }
        /// <summary>
        /// Derived on every read and not a DataMember, so it is never serialized; each side
        /// recomputes it from the serialized flags. No change notification is raised when its
        /// inputs change, so bound views must be refreshed some other way. Example: with
        /// GestitoLotti, GestitoMatricole and GestitoVarianti all false and NrCoordinate 0 the
        /// result is false, while NrCoordinate 2 alone makes it true. MatricolaEsterna, NrVarianti
        /// and NumerazionePerAnno play no part, so NrVarianti 3 with GestitoVarianti false still
        /// gives false.
        /// </summary>
        public bool VisualizzaDettagli
        {
            // No field caches the result, so each read evaluates the four inputs again and always
            // reflects their current values.
            get
            {
                // || stops at the first true operand, so with GestitoLotti true the remaining
                // reads are skipped. That changes nothing, since they are plain property reads. A
                // negative NrCoordinate such as -3 fails the > 0 test and counts as no
                // coordinates.
                return GestitoLotti || GestitoMatricole || GestitoVarianti || NrCoordinate > 0;
            }
        }

        /// <summary>
        /// Se impostato Magazzino viene utilizzato per aggiornare Indice
        /// </summary>
        [DataMember()]
        [NoTemplate()]
        public bool MagazzinoDaAggiornare { get; set; }

        /// <summary>
        /// The result table is a DataMember, so it travels with the filters whenever the entity is
        /// serialized.
        /// </summary>
        private TempTable mDisponibilitaArticoli;
        /// <summary>
        /// Replacing the table raises events for this property. Changes made inside the held table
        /// do not go through this setter and raise nothing from this class.
        /// </summary>
        [DataMember()]
        public TempTable DisponibilitaArticoli
        {
            get { return mDisponibilitaArticoli; }
            set
            {
                // Whether two tables count as equal depends on how TempTable resolves !=. When it
                // compares references, assigning the same instance again raises nothing.
                if (mDisponibilitaArticoli != value)
                {
                    RaiseNotifyPropertyChanging("DisponibilitaArticoli");
                    mDisponibilitaArticoli = value;
                    RaiseNotifyPropertyChanged("DisponibilitaArticoli");
                }
            }
        }
        /// <summary>
        /// Unlike ArticoloDa and ArticoloA, this string has no StringLen or DataParameter
        /// attribute.
        /// </summary>
        private string mArticoloTotale;
        [DataMember()]
        public string ArticoloTotale
        {
            // Starts null and is returned unchanged. No code in this class derives it from
            // ArticoloDa or ArticoloA.
            get { return mArticoloTotale; }
            set
            {
                if (mArticoloTotale != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloTotale");
                    mArticoloTotale = value;
                    RaiseNotifyPropertyChanged("ArticoloTotale");
                }
            }
        }

        #region ATTRIBUTI DETTAGLI
        /// <summary>
        /// Starts false. No member of this class reads it, so its value is carried exactly as set.
        /// </summary>
        [DataMember()]
        public bool AbilitaGestioneAttributiDettagli { get; set; }
        /// <summary>
        /// CodiceFamigliaAttributi and FamigliaAttributi are separate members, and neither setter
        /// updates the other. Callers must keep the code and the object in step.
        /// </summary>
        private string mCodiceFamigliaAttributi;
        /// <summary>
        /// Starts null, and FamigliaAttributi also starts null, so a new entity has neither a
        /// family code nor a family object.
        /// </summary>
        [DataMember()]
        public string CodiceFamigliaAttributi
        {
            get { return mCodiceFamigliaAttributi; }
            set
            {
                // Changing the code raises events for CodiceFamigliaAttributi only.
                // FamigliaAttributi listeners hear nothing, because that member raises no events
                // at all.
                if (mCodiceFamigliaAttributi != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFamigliaAttributi");
                    mCodiceFamigliaAttributi = value;
                    RaiseNotifyPropertyChanged("CodiceFamigliaAttributi");
                }
            }
        }

        /// <summary>
        /// An auto-property, so replacing it raises no change notification, unlike
        /// CodiceFamigliaAttributi.
        /// </summary>
        [DataMember()]
        public FamigliaAttributi FamigliaAttributi { get; set; }


        /// <summary>
        /// The setter keeps the list reference it is given, so a caller that still holds that list
        /// and adds items changes this entity's filters too. Null can also be assigned and is
        /// stored as is.
        /// </summary>
        [DataMember()]
        public List<FiltroAttributiDettaglio> FiltriAttributi { get; set; }

        /// <summary>
        /// The ten text filters pair with TipoOperatoreText1 to TipoOperatoreText10 by index, and
        /// their values start null.
        /// </summary>
        private string mAttributoText1;
        /// <summary>
        /// The text is stored exactly as given. This setter does not read TipoOperatoreText1 or
        /// make the value depend on the operator.
        /// </summary>
        [DataMember()]
        public string AttributoText1
        {
            get { return mAttributoText1; }
            set
            {
                if (mAttributoText1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText1");
                    mAttributoText1 = value;
                    RaiseNotifyPropertyChanged("AttributoText1");
                }
            }
        }

        private string mAttributoText2;
        [DataMember()]
        public string AttributoText2
        {
            get { return mAttributoText2; }
            set
            {
                if (mAttributoText2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText2");
                    mAttributoText2 = value;
                    RaiseNotifyPropertyChanged("AttributoText2");
                }
            }
        }


        /// <summary>
        /// Text slots are independent. Setting AttributoText3 leaves the other nine untouched and
        /// raises events under this name only.
        /// </summary>
        private string mAttributoText3;
        [DataMember()]
        public string AttributoText3
        {
            get { return mAttributoText3; }
            set
            {
                if (mAttributoText3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText3");
                    mAttributoText3 = value;
                    RaiseNotifyPropertyChanged("AttributoText3");
                }
            }
        }


        private string mAttributoText4;
        [DataMember()]
        public string AttributoText4
        {
            get { return mAttributoText4; }
            set
            {
                if (mAttributoText4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText4");
                    mAttributoText4 = value;
                    RaiseNotifyPropertyChanged("AttributoText4");
                }
            }
        }

        /// <summary>
        /// Like every text slot, the value keeps its original case and spacing, since the setter
        /// neither trims nor normalizes it.
        /// </summary>
        private string mAttributoText5;
        [DataMember()]
        public string AttributoText5
        {
            get { return mAttributoText5; }
            set
            {
                if (mAttributoText5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText5");
                    mAttributoText5 = value;
                    RaiseNotifyPropertyChanged("AttributoText5");
                }
            }
        }

        private string mAttributoText6;
        [DataMember()]
        public string AttributoText6
        {
            get { return mAttributoText6; }
            set
            {
                if (mAttributoText6 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText6");
                    mAttributoText6 = value;
                    RaiseNotifyPropertyChanged("AttributoText6");
                }
            }
        }

        private string mAttributoText7;
        [DataMember()]
        public string AttributoText7
        {
            get { return mAttributoText7; }
            set
            {
                if (mAttributoText7 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText7");
                    mAttributoText7 = value;
                    RaiseNotifyPropertyChanged("AttributoText7");
                }
            }
        }

        private string mAttributoText8;
        [DataMember()]
        public string AttributoText8
        {
            get { return mAttributoText8; }
            set
            {
                if (mAttributoText8 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText8");
                    mAttributoText8 = value;
                    RaiseNotifyPropertyChanged("AttributoText8");
                }
            }
        }

        private string mAttributoText9;
        [DataMember()]
        public string AttributoText9
        {
            get { return mAttributoText9; }
            set
            {
                if (mAttributoText9 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText9");
                    mAttributoText9 = value;
                    RaiseNotifyPropertyChanged("AttributoText9");
                }
            }
        }

        /// <summary>
        /// This is the last text slot. Nothing here loops over the slots, so a new slot needs its
        /// own field, its own property, both event name strings and a matching TipoOperatoreText
        /// property.
        /// </summary>
        private string mAttributoText10;
        [DataMember()]
        public string AttributoText10
        {
            get { return mAttributoText10; }
            set
            {
                if (mAttributoText10 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoText10");
                    mAttributoText10 = value;
                    RaiseNotifyPropertyChanged("AttributoText10");
                }
            }
        }

        /// <summary>
        /// Each of the five numeric filters holds two values, Par1 and Par2, and takes its operator
        /// from the TipoOperatoreNum property with the same index. Both values start at 0, so
        /// assigning 0 to a fresh entity raises no events.
        /// </summary>
        private decimal mAttributoNum1Par1;
        /// <summary>
        /// decimal != ignores trailing zeros. With 1.0 stored, assigning 1.00 raises no events, and
        /// the field keeps 1.0 with its original scale.
        /// </summary>
        [DataMember()]
        public decimal AttributoNum1Par1
        {
            get { return mAttributoNum1Par1; }
            set
            {
                if (mAttributoNum1Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum1Par1");
                    mAttributoNum1Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoNum1Par1");
                }
            }
        }

        /// <summary>
        /// Nothing here keeps Par1 at or below Par2. Setting Par1 to 10 and Par2 to 5 stores both
        /// values as given.
        /// </summary>
        private decimal mAttributoNum1Par2;
        [DataMember()]
        public decimal AttributoNum1Par2
        {
            get { return mAttributoNum1Par2; }
            set
            {
                if (mAttributoNum1Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum1Par2");
                    mAttributoNum1Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoNum1Par2");
                }
            }
        }

        /// <summary>
        /// Each numeric value raises its own pair of events, so setting both ends of a range from
        /// their starting zeros raises four events in total, two per property.
        /// </summary>
        private decimal mAttributoNum2Par1;
        [DataMember()]
        public decimal AttributoNum2Par1
        {
            get { return mAttributoNum2Par1; }
            set
            {
                if (mAttributoNum2Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum2Par1");
                    mAttributoNum2Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoNum2Par1");
                }
            }
        }
        private decimal mAttributoNum2Par2;
        [DataMember()]
        public decimal AttributoNum2Par2
        {
            get { return mAttributoNum2Par2; }
            set
            {
                if (mAttributoNum2Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum2Par2");
                    mAttributoNum2Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoNum2Par2");
                }
            }
        }


        private decimal mAttributoNum3Par1;
        [DataMember()]
        public decimal AttributoNum3Par1
        {
            get { return mAttributoNum3Par1; }
            set
            {
                if (mAttributoNum3Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum3Par1");
                    mAttributoNum3Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoNum3Par1");
                }
            }
        }
        private decimal mAttributoNum3Par2;
        [DataMember()]
        public decimal AttributoNum3Par2
        {
            get { return mAttributoNum3Par2; }
            set
            {
                if (mAttributoNum3Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum3Par2");
                    mAttributoNum3Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoNum3Par2");
                }
            }
        }


        /// <summary>
        /// The fourth pair follows the same rule. Both ends start at 0, so an unset filter sends 0
        /// for both ends when serialized.
        /// </summary>
        private decimal mAttributoNum4Par1;
        [DataMember()]
        public decimal AttributoNum4Par1
        {
            get { return mAttributoNum4Par1; }
            set
            {
                if (mAttributoNum4Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum4Par1");
                    mAttributoNum4Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoNum4Par1");
                }
            }
        }
        private decimal mAttributoNum4Par2;
        [DataMember()]
        public decimal AttributoNum4Par2
        {
            get { return mAttributoNum4Par2; }
            set
            {
                if (mAttributoNum4Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum4Par2");
                    mAttributoNum4Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoNum4Par2");
                }
            }
        }


        /// <summary>
        /// Fractional and negative values pass unchanged. Nothing here rounds or bounds them, so
        /// -2.555 is stored as -2.555.
        /// </summary>
        private decimal mAttributoNum5Par1;
        [DataMember()]
        public decimal AttributoNum5Par1
        {
            get { return mAttributoNum5Par1; }
            set
            {
                if (mAttributoNum5Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum5Par1");
                    mAttributoNum5Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoNum5Par1");
                }
            }
        }
        /// <summary>
        /// This is the last numeric value, and like the others it accepts any decimal.
        /// </summary>
        private decimal mAttributoNum5Par2;
        [DataMember()]
        public decimal AttributoNum5Par2
        {
            get { return mAttributoNum5Par2; }
            set
            {
                if (mAttributoNum5Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoNum5Par2");
                    mAttributoNum5Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoNum5Par2");
                }
            }
        }

        /// <summary>
        /// The five date filters follow the same Par1 and Par2 pairing with TipoOperatoreDate1 to
        /// TipoOperatoreDate5. Both values start at DateTime.MinValue, and OnIsValid does not check
        /// them.
        /// </summary>
        private DateTime mAttributoDate1Par1;
        /// <summary>
        /// The time part is kept as given, so 10:00 and 10:00:01 on the same day are different
        /// values and raise events.
        /// </summary>
        [DataMember()]
        public DateTime AttributoDate1Par1
        {
            get { return mAttributoDate1Par1; }
            set
            {
                if (mAttributoDate1Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate1Par1");
                    mAttributoDate1Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoDate1Par1");
                }
            }
        }

        /// <summary>
        /// No order is enforced between Par1 and Par2. A Par2 earlier than Par1 is stored
        /// unchanged.
        /// </summary>
        private DateTime mAttributoDate1Par2;
        [DataMember()]
        public DateTime AttributoDate1Par2
        {
            get { return mAttributoDate1Par2; }
            set
            {
                if (mAttributoDate1Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate1Par2");
                    mAttributoDate1Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoDate1Par2");
                }
            }
        }

        private DateTime mAttributoDate2Par1;
        [DataMember()]
        public DateTime AttributoDate2Par1
        {
            get { return mAttributoDate2Par1; }
            set
            {
                if (mAttributoDate2Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate2Par1");
                    mAttributoDate2Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoDate2Par1");
                }
            }
        }
        private DateTime mAttributoDate2Par2;
        [DataMember()]
        public DateTime AttributoDate2Par2
        {
            get { return mAttributoDate2Par2; }
            set
            {
                if (mAttributoDate2Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate2Par2");
                    mAttributoDate2Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoDate2Par2");
                }
            }
        }


        private DateTime mAttributoDate3Par1;
        [DataMember()]
        public DateTime AttributoDate3Par1
        {
            get { return mAttributoDate3Par1; }
            set
            {
                if (mAttributoDate3Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate3Par1");
                    mAttributoDate3Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoDate3Par1");
                }
            }
        }
        private DateTime mAttributoDate3Par2;
        [DataMember()]
        public DateTime AttributoDate3Par2
        {
            get { return mAttributoDate3Par2; }
            set
            {
                if (mAttributoDate3Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate3Par2");
                    mAttributoDate3Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoDate3Par2");
                }
            }
        }


        private DateTime mAttributoDate4Par1;
        [DataMember()]
        public DateTime AttributoDate4Par1
        {
            get { return mAttributoDate4Par1; }
            set
            {
                if (mAttributoDate4Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate4Par1");
                    mAttributoDate4Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoDate4Par1");
                }
            }
        }
        private DateTime mAttributoDate4Par2;
        [DataMember()]
        public DateTime AttributoDate4Par2
        {
            get { return mAttributoDate4Par2; }
            set
            {
                if (mAttributoDate4Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate4Par2");
                    mAttributoDate4Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoDate4Par2");
                }
            }
        }


        private DateTime mAttributoDate5Par1;
        [DataMember()]
        public DateTime AttributoDate5Par1
        {
            get { return mAttributoDate5Par1; }
            set
            {
                if (mAttributoDate5Par1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate5Par1");
                    mAttributoDate5Par1 = value;
                    RaiseNotifyPropertyChanged("AttributoDate5Par1");
                }
            }
        }
        /// <summary>
        /// Assigning DateTime.MinValue to a fresh entity raises nothing, since that is the value
        /// the field already holds.
        /// </summary>
        private DateTime mAttributoDate5Par2;
        [DataMember()]
        public DateTime AttributoDate5Par2
        {
            get { return mAttributoDate5Par2; }
            set
            {
                if (mAttributoDate5Par2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoDate5Par2");
                    mAttributoDate5Par2 = value;
                    RaiseNotifyPropertyChanged("AttributoDate5Par2");
                }
            }
        }

        /// <summary>
        /// The ten yes/no filters use ThreeStateBoolValue and have no operator property. Each field
        /// starts at the enum's zero value, whichever member that is.
        /// </summary>
        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool1;
        /// <summary>
        /// Enum != compares the underlying numbers, so only a different number raises events. A
        /// value cast from an integer that names no member is stored as well.
        /// </summary>
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool1
        {
            get { return mAttributoBool1; }
            set
            {
                if (mAttributoBool1 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool1");
                    mAttributoBool1 = value;
                    RaiseNotifyPropertyChanged("AttributoBool1");
                }
            }
        }

        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool2;
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool2
        {
            get { return mAttributoBool2; }
            set
            {
                if (mAttributoBool2 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool2");
                    mAttributoBool2 = value;
                    RaiseNotifyPropertyChanged("AttributoBool2");
                }
            }
        }

        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool3;
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool3
        {
            get { return mAttributoBool3; }
            set
            {
                if (mAttributoBool3 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool3");
                    mAttributoBool3 = value;
                    RaiseNotifyPropertyChanged("AttributoBool3");
                }
            }
        }
        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool4;
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool4
        {
            get { return mAttributoBool4; }
            set
            {
                if (mAttributoBool4 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool4");
                    mAttributoBool4 = value;
                    RaiseNotifyPropertyChanged("AttributoBool4");
                }
            }
        }

        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool5;
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool5
        {
            get { return mAttributoBool5; }
            set
            {
                if (mAttributoBool5 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool5");
                    mAttributoBool5 = value;
                    RaiseNotifyPropertyChanged("AttributoBool5");
                }
            }
        }

        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool6;
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool6
        {
            get { return mAttributoBool6; }
            set
            {
                if (mAttributoBool6 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool6");
                    mAttributoBool6 = value;
                    RaiseNotifyPropertyChanged("AttributoBool6");
                }
            }
        }
        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool7;
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool7
        {
            get { return mAttributoBool7; }
            set
            {
                if (mAttributoBool7 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool7");
                    mAttributoBool7 = value;
                    RaiseNotifyPropertyChanged("AttributoBool7");
                }
            }
        }
        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool8;
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool8
        {
            get { return mAttributoBool8; }
            set
            {
                if (mAttributoBool8 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool8");
                    mAttributoBool8 = value;
                    RaiseNotifyPropertyChanged("AttributoBool8");
                }
            }
        }
        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool9;
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool9
        {
            get { return mAttributoBool9; }
            set
            {
                if (mAttributoBool9 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool9");
                    mAttributoBool9 = value;
                    RaiseNotifyPropertyChanged("AttributoBool9");
                }
            }
        }

        /// <summary>
        /// This is the last of the ten three-state slots, and it raises events under its own name
        /// only.
        /// </summary>
        private Pellarex.Enum.ThreeStateBoolValue mAttributoBool10;
        [DataMember()]
        public Pellarex.Enum.ThreeStateBoolValue AttributoBool10
        {
            get { return mAttributoBool10; }
            set
            {
                if (mAttributoBool10 != value)
                {
                    RaiseNotifyPropertyChanging("AttributoBool10");
                    mAttributoBool10 = value;
                    RaiseNotifyPropertyChanged("AttributoBool10");
                }
            }
        }


        /// <summary>
        /// Operator fields are enums, so they start at the enum's zero value. A filter with no
        /// operator chosen sends that value over the wire, never null.
        /// </summary>
        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreNum1;
        /// <summary>
        /// The operator is a separate property from the values it governs. Changing it raises
        /// events for TipoOperatoreNum1 only, not for AttributoNum1Par1 or AttributoNum1Par2.
        /// </summary>
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreNum1
        {
            get { return mTipoOperatoreNum1; }
            set
            {
                if (mTipoOperatoreNum1 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreNum1");
                    mTipoOperatoreNum1 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreNum1");
                }
            }
        }

        /// <summary>
        /// Operator slots start at the enum's zero value regardless of their values. A pair set to
        /// 5 and 10 still carries that zero-value operator until one is assigned.
        /// </summary>
        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreNum2;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreNum2
        {
            get { return mTipoOperatoreNum2; }
            set
            {
                if (mTipoOperatoreNum2 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreNum2");
                    mTipoOperatoreNum2 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreNum2");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreNum3;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreNum3
        {
            get { return mTipoOperatoreNum3; }
            set
            {
                if (mTipoOperatoreNum3 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreNum3");
                    mTipoOperatoreNum3 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreNum3");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreNum4;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreNum4
        {
            get { return mTipoOperatoreNum4; }
            set
            {
                if (mTipoOperatoreNum4 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreNum4");
                    mTipoOperatoreNum4 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreNum4");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreNum5;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreNum5
        {
            get { return mTipoOperatoreNum5; }
            set
            {
                if (mTipoOperatoreNum5 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreNum5");
                    mTipoOperatoreNum5 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreNum5");
                }
            }
        }


        /// <summary>
        /// The date operators share the TipoOperatoreFiltro enum with the numeric ones, so any
        /// member that can be assigned to a numeric operator can be assigned here too.
        /// </summary>
        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreDate1;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreDate1
        {
            get { return mTipoOperatoreDate1; }
            set
            {
                if (mTipoOperatoreDate1 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreDate1");
                    mTipoOperatoreDate1 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreDate1");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreDate2;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreDate2
        {
            get { return mTipoOperatoreDate2; }
            set
            {
                if (mTipoOperatoreDate2 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreDate2");
                    mTipoOperatoreDate2 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreDate2");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreDate3;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreDate3
        {
            get { return mTipoOperatoreDate3; }
            set
            {
                if (mTipoOperatoreDate3 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreDate3");
                    mTipoOperatoreDate3 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreDate3");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreDate4;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreDate4
        {
            get { return mTipoOperatoreDate4; }
            set
            {
                if (mTipoOperatoreDate4 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreDate4");
                    mTipoOperatoreDate4 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreDate4");
                }
            }
        }

        /// <summary>
        /// This is the last date operator. It pairs with AttributoDate5Par1 and AttributoDate5Par2
        /// only by naming, not through any code here.
        /// </summary>
        private Pellarex.Enum.TipoOperatoreFiltro mTipoOperatoreDate5;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltro TipoOperatoreDate5
        {
            get { return mTipoOperatoreDate5; }
            set
            {
                if (mTipoOperatoreDate5 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreDate5");
                    mTipoOperatoreDate5 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreDate5");
                }
            }
        }


        /// <summary>
        /// Text filters take their operator from TipoOperatoreFiltroTesto, a separate enum from the
        /// one used by the numeric and date filters.
        /// </summary>
        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText1;
        /// <summary>
        /// The setter accepts any TipoOperatoreFiltroTesto value, whether AttributoText1 is null or
        /// not.
        /// </summary>
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText1
        {
            get { return mTipoOperatoreText1; }
            set
            {
                if (mTipoOperatoreText1 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText1");
                    mTipoOperatoreText1 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText1");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText2;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText2
        {
            get { return mTipoOperatoreText2; }
            set
            {
                if (mTipoOperatoreText2 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText2");
                    mTipoOperatoreText2 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText2");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText3;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText3
        {
            get { return mTipoOperatoreText3; }
            set
            {
                if (mTipoOperatoreText3 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText3");
                    mTipoOperatoreText3 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText3");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText4;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText4
        {
            get { return mTipoOperatoreText4; }
            set
            {
                if (mTipoOperatoreText4 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText4");
                    mTipoOperatoreText4 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText4");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText5;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText5
        {
            get { return mTipoOperatoreText5; }
            set
            {
                if (mTipoOperatoreText5 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText5");
                    mTipoOperatoreText5 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText5");
                }
            }
        }



        /// <summary>
        /// Text operator slots run from 1 to 10 to match the ten text values, while there are five
        /// numeric and five date operators.
        /// </summary>
        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText6;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText6
        {
            get { return mTipoOperatoreText6; }
            set
            {
                if (mTipoOperatoreText6 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText6");
                    mTipoOperatoreText6 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText6");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText7;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText7
        {
            get { return mTipoOperatoreText7; }
            set
            {
                if (mTipoOperatoreText7 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText7");
                    mTipoOperatoreText7 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText7");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText8;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText8
        {
            get { return mTipoOperatoreText8; }
            set
            {
                if (mTipoOperatoreText8 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText8");
                    mTipoOperatoreText8 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText8");
                }
            }
        }

        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText9;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText9
        {
            get { return mTipoOperatoreText9; }
            set
            {
                if (mTipoOperatoreText9 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText9");
                    mTipoOperatoreText9 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText9");
                }
            }
        }
        /// <summary>
        /// This is the last text operator, and a change here raises events under
        /// TipoOperatoreText10 only.
        /// </summary>
        private Pellarex.Enum.TipoOperatoreFiltroTesto mTipoOperatoreText10;
        [DataMember()]
        public Pellarex.Enum.TipoOperatoreFiltroTesto TipoOperatoreText10
        {
            get { return mTipoOperatoreText10; }
            set
            {
                if (mTipoOperatoreText10 != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperatoreText10");
                    mTipoOperatoreText10 = value;
                    RaiseNotifyPropertyChanged("TipoOperatoreText10");
                }
            }
        }

        /// <summary>
        /// Like the other auto-property flags, it is serialized and raises no change notification.
        /// </summary>
        [DataMember()]
        public bool CaricaFiltriAttributiFromTemplate { get; set; }

        #endregion
        #endregion
        #region Methods
        /// <summary>
        /// The base checks run first, so their messages come before the one added here. Only
        /// DataCalcolo is checked: DataPresuntaConsegna and the attribute dates may stay at
        /// DateTime.MinValue without any message. The message carries the property name so it can
        /// be tied to that field. A new entity gets DataCalcolo from the constructor, so it fails
        /// here only if the date is cleared afterwards, arrives empty in a message, or
        /// DBHelper.IsNullDate treats the application date itself as null.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // This override only appends to messageList. The base call receives the same list
            // first.
            base.OnIsValid(messageList);
            // The setter accepts any DateTime, so this is the one place in this class where an
            // empty DataCalcolo is reported. The message is added and the method returns without
            // throwing.
            if (DBHelper.IsNullDate(DataCalcolo))
                messageList.Add(new MessageItem("Impostare una Data Calcolo", -1, "DataCalcolo"));

        }
        /// <summary>
        /// A null esercizio throws NullReferenceException on this line. Only MagazzinoDaAggiornare
        /// is copied, and as an auto-property it raises no change notification.
        /// </summary>
        public void SetEsercizio(Common.Esercizio esercizio)
        {
            // The bool is copied at call time. Later changes to esercizio.MagazzinoDaAggiornare do
            // not reach this entity until SetEsercizio runs again.
            MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;

        }
        #endregion

    }
}
