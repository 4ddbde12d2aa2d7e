/*
 * Holds a row of 62 numbered integer day slots, a total and 62 matching boolean flags as an
 * abstract data-contract entity that subclasses extend. Each slot, the total and each flag is a
 * private field behind a public property. Its setter compares the new value with the stored one.
 * Only when they differ does it call the inherited RaiseNotifyPropertyChanging, store the value,
 * then call RaiseNotifyPropertyChanged with the property's own name. No member computes one value
 * from another, so callers set slots, flags and total independently. WeekEndSettato is a plain
 * flag that the constructor clears.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.TimeSheet;

/// <summary>
/// The type is a data contract, so the serializer writes only members that carry DataMember. The
/// private fields carry none, so their values travel only through the public properties, under the
/// property names. No member gives an Order, so members are written alphabetically by name, and
/// Giorno10 through Giorno19 come between Giorno1 and Giorno2 in the payload.
/// </summary>
[DataContract]
public abstract class RigaGiorniMese : AbstractUpdatableEntity
{
    /// <summary>
    /// Int32 fields default to 0 and none has an initializer, so every slot of a fresh object reads
    /// 0. Setting a slot to 0 on such an object therefore raises no notification at all.
    /// </summary>
    private Int32 mGiorno1;
    private Int32 mGiorno2;
    private Int32 mGiorno3;
    private Int32 mGiorno4;
    private Int32 mGiorno5;
    private Int32 mGiorno6;
    private Int32 mGiorno7;
    private Int32 mGiorno8;
    private Int32 mGiorno9;
    private Int32 mGiorno10;
    private Int32 mGiorno11;
    private Int32 mGiorno12;
    private Int32 mGiorno13;
    private Int32 mGiorno14;
    /// <summary>
    /// Only the matching property reads or writes each field. No array, loop or indexer reaches the
    /// slots, so code that needs slot n must name GiornoN explicitly. Changing the number of slots
    /// means adding or removing a field, a property, a flag field and a flag property for each
    /// slot.
    /// </summary>
    private Int32 mGiorno15;
    private Int32 mGiorno16;
    private Int32 mGiorno17;
    private Int32 mGiorno18;
    private Int32 mGiorno19;
    private Int32 mGiorno20;
    private Int32 mGiorno21;
    private Int32 mGiorno22;
    private Int32 mGiorno23;
    private Int32 mGiorno24;
    private Int32 mGiorno25;
    private Int32 mGiorno26;
    private Int32 mGiorno27;
    private Int32 mGiorno28;
    private Int32 mGiorno29;
    private Int32 mGiorno30;
    private Int32 mGiorno31;
    /// <summary>
    /// Slots past 31 are declared exactly like the first 31. Nothing in this class limits which
    /// slots a caller fills, or maps a slot number to a date.
    /// </summary>
    private Int32 mGiorno32;
    private Int32 mGiorno33;
    private Int32 mGiorno34;
    private Int32 mGiorno35;
    private Int32 mGiorno36;
    private Int32 mGiorno37;
    private Int32 mGiorno38;
    private Int32 mGiorno39;
    private Int32 mGiorno40;
    private Int32 mGiorno41;
    private Int32 mGiorno42;
    private Int32 mGiorno43;
    private Int32 mGiorno44;
    private Int32 mGiorno45;
    private Int32 mGiorno46;
    private Int32 mGiorno47;
    private Int32 mGiorno48;
    private Int32 mGiorno49;
    private Int32 mGiorno50;
    private Int32 mGiorno51;
    private Int32 mGiorno52;
    private Int32 mGiorno53;
    private Int32 mGiorno54;
    private Int32 mGiorno55;
    private Int32 mGiorno56;
    private Int32 mGiorno57;
    private Int32 mGiorno58;
    private Int32 mGiorno59;
    private Int32 mGiorno60;
    private Int32 mGiorno61;
    /// <summary>
    /// This is the highest slot. The count of 62 is fixed at compile time, and there is no slot 0
    /// or 63 to address.
    /// </summary>
    private Int32 mGiorno62;
    /// <summary>
    /// Backing store for Totale. None of the day-slot setters writes it, so it changes only when
    /// Totale itself is assigned.
    /// </summary>
    private Int32 mTotale;



    /// <summary>
    /// Flag fields default to false like any bool. Nothing here sets them from a date, so each
    /// reads false until a caller assigns it.
    /// </summary>
    private bool mIsGiorno1WeekEnd;
    private bool mIsGiorno2WeekEnd;
    private bool mIsGiorno3WeekEnd;
    private bool mIsGiorno4WeekEnd;
    private bool mIsGiorno5WeekEnd;
    private bool mIsGiorno6WeekEnd;
    private bool mIsGiorno7WeekEnd;
    private bool mIsGiorno8WeekEnd;
    private bool mIsGiorno9WeekEnd;
    private bool mIsGiorno10WeekEnd;
    private bool mIsGiorno11WeekEnd;
    private bool mIsGiorno12WeekEnd;
    private bool mIsGiorno13WeekEnd;
    private bool mIsGiorno14WeekEnd;
    private bool mIsGiorno15WeekEnd;
    private bool mIsGiorno16WeekEnd;
    private bool mIsGiorno17WeekEnd;
    private bool mIsGiorno18WeekEnd;
    private bool mIsGiorno19WeekEnd;
    private bool mIsGiorno20WeekEnd;
    private bool mIsGiorno21WeekEnd;
    private bool mIsGiorno22WeekEnd;
    private bool mIsGiorno23WeekEnd;
    private bool mIsGiorno24WeekEnd;
    private bool mIsGiorno25WeekEnd;
    private bool mIsGiorno26WeekEnd;
    private bool mIsGiorno27WeekEnd;
    private bool mIsGiorno28WeekEnd;
    private bool mIsGiorno29WeekEnd;
    private bool mIsGiorno30WeekEnd;
    /// <summary>
    /// Flags match day slots only through the number in their names. No code links
    /// mIsGiorno31WeekEnd to mGiorno31, so changing one never changes or checks the other.
    /// </summary>
    private bool mIsGiorno31WeekEnd;
    private bool mIsGiorno32WeekEnd;
    private bool mIsGiorno33WeekEnd;
    private bool mIsGiorno34WeekEnd;
    private bool mIsGiorno35WeekEnd;
    private bool mIsGiorno36WeekEnd;
    private bool mIsGiorno37WeekEnd;
    private bool mIsGiorno38WeekEnd;
    private bool mIsGiorno39WeekEnd;
    private bool mIsGiorno40WeekEnd;
    private bool mIsGiorno41WeekEnd;
    private bool mIsGiorno42WeekEnd;
    private bool mIsGiorno43WeekEnd;
    private bool mIsGiorno44WeekEnd;
    private bool mIsGiorno45WeekEnd;
    private bool mIsGiorno46WeekEnd;
    private bool mIsGiorno47WeekEnd;
    private bool mIsGiorno48WeekEnd;
    private bool mIsGiorno49WeekEnd;
    private bool mIsGiorno50WeekEnd;
    private bool mIsGiorno51WeekEnd;
    private bool mIsGiorno52WeekEnd;
    private bool mIsGiorno53WeekEnd;
    private bool mIsGiorno54WeekEnd;
    private bool mIsGiorno55WeekEnd;
    private bool mIsGiorno56WeekEnd;
    private bool mIsGiorno57WeekEnd;
    private bool mIsGiorno58WeekEnd;
    private bool mIsGiorno59WeekEnd;
    private bool mIsGiorno60WeekEnd;
    private bool mIsGiorno61WeekEnd;
    /// <summary>
    /// This is the last flag, paired by name with mGiorno62. Flags and slots come in equal numbers,
    /// 62 of each.
    /// </summary>
    private bool mIsGiorno62WeekEnd;

    /// <summary>
    /// Runs when a subclass is created with new. DataContractSerializer creates objects without
    /// calling constructors, so on deserialization this body is skipped. Every field then starts at
    /// its type default before the payload's values are applied.
    /// </summary>
    public RigaGiorniMese()
    {
        // Assigns through the auto-property, which raises no notification. The value equals the
        // bool default, so the line only makes the starting state explicit. A subclass
        // constructor, which runs after this body, can still set it to true.
        WeekEndSettato = false;
    }

    /// <summary>
    /// Each day slot carries two attributes: DataMember puts it into the serialized contract under
    /// the name Giorno1, and Column gives it the column name Giorno1. The column name is a string
    /// literal, separate from the nameof used for notifications. Renaming the property therefore
    /// changes the serialized name and the notification name, but leaves the column name as
    /// written.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno1")]
    public Int32 Giorno1
    {
        // The getter returns the stored field with no computation. Reading a slot never raises a
        // notification and never depends on another slot.
        get { return mGiorno1; }
        set
        {
            // Comparing before writing keeps repeated assignments silent. With mGiorno1 at 0,
            // assigning 8 raises Changing, stores 8 and raises Changed. Assigning 8 again fails
            // this test and does nothing. Assigning 0 afterwards passes it and raises the pair
            // once more.
            if (mGiorno1 != value)
            {
                // Called while mGiorno1 still holds the old value, so anything done inside this
                // call that reads Giorno1 sees the value from before the change.
                RaiseNotifyPropertyChanging(nameof(Giorno1));
                // This is the single write to mGiorno1. It sits between the two calls, which is
                // what lets Changing observe the old value and Changed the new one.
                mGiorno1 = value;
                // Called after the store, so a reader at this point gets the new value. If
                // RaiseNotifyPropertyChanging throws, execution never reaches the store or this
                // call, and the old value stays in place.
                RaiseNotifyPropertyChanged(nameof(Giorno1));
            }
        }
    }

    /// <summary>
    /// Same shape as Giorno1, with its own column literal and its own nameof argument. A block
    /// copied to make a new slot compiles even if an old nameof is left in it, in which case
    /// notifications would name the wrong property. So the field, both attribute names and both
    /// nameof arguments all have to change together.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno2")]
    public Int32 Giorno2
    {
        get { return mGiorno2; }
        set
        {
            // Accepts any Int32, negative numbers included. Assigning -3 to a slot holding 0
            // passes this test and stores -3, because no range check exists in the setter.
            if (mGiorno2 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno2));
                mGiorno2 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno2));
            }
        }
    }

    /// <summary>
    /// Serialized as an element named Giorno3. DataMember defaults to IsRequired false, so a
    /// payload that omits this element leaves the field at 0 after deserialization.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno3")]
    public Int32 Giorno3
    {
        get { return mGiorno3; }
        set
        {
            // The serializer assigns data-member properties through their setters. A payload value
            // other than 0 therefore passes this guard and triggers the Changing and Changed calls
            // on the newly created object. A payload value of 0 triggers neither.
            if (mGiorno3 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno3));
                mGiorno3 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno3));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno4")]
    public Int32 Giorno4
    {
        // Reading Giorno4 changes no state, so it can be read as often as needed, for example once
        // per slot when a caller adds up all 62 slots before assigning Totale.
        get { return mGiorno4; }
        set
        {
            if (mGiorno4 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno4));
                mGiorno4 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno4));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno5")]
    public Int32 Giorno5
    {
        get { return mGiorno5; }
        set
        {
            if (mGiorno5 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno5));
                mGiorno5 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno5));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno6")]
    public Int32 Giorno6
    {
        get { return mGiorno6; }
        set
        {
            // int.MinValue and int.MaxValue both pass through unchanged. The class does no
            // arithmetic on slot values, so no overflow can occur inside these setters.
            if (mGiorno6 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno6));
                mGiorno6 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno6));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno7")]
    public Int32 Giorno7
    {
        get { return mGiorno7; }
        set
        {
            if (mGiorno7 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno7));
                mGiorno7 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno7));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno8")]
    public Int32 Giorno8
    {
        get { return mGiorno8; }
        set
        {
            if (mGiorno8 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno8));
                mGiorno8 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno8));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno9")]
    public Int32 Giorno9
    {
        get { return mGiorno9; }
        set
        {
            if (mGiorno9 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno9));
                mGiorno9 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno9));
            }
        }
    }

    /// <summary>
    /// Giorno10 is written right after Giorno1 and ahead of Giorno2 in the serialized output,
    /// because members without an Order are written alphabetically by name.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno10")]
    public Int32 Giorno10
    {
        get { return mGiorno10; }
        set
        {
            // Starting at 0, assigning 7, then 7, then 0 produces exactly two Changing/Changed
            // pairs, one for each real change, and leaves the slot back at 0.
            if (mGiorno10 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno10));
                mGiorno10 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno10));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno11")]
    public Int32 Giorno11
    {
        get { return mGiorno11; }
        set
        {
            if (mGiorno11 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno11));
                mGiorno11 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno11));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno12")]
    public Int32 Giorno12
    {
        get { return mGiorno12; }
        set
        {
            if (mGiorno12 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno12));
                mGiorno12 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno12));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno13")]
    public Int32 Giorno13
    {
        get { return mGiorno13; }
        set
        {
            if (mGiorno13 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno13));
                mGiorno13 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno13));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno14")]
    public Int32 Giorno14
    {
        get { return mGiorno14; }
        set
        {
            if (mGiorno14 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno14));
                mGiorno14 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno14));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno15")]
    public Int32 Giorno15
    {
        get { return mGiorno15; }
        set
        {
            // This setter works only on its own field. Setting Giorno15 raises notifications that
            // name Giorno15 and nothing else; neither Totale nor IsGiorno15WeekEnd is mentioned.
            if (mGiorno15 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno15));
                mGiorno15 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno15));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno16")]
    public Int32 Giorno16
    {
        get { return mGiorno16; }
        set
        {
            if (mGiorno16 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno16));
                mGiorno16 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno16));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno17")]
    public Int32 Giorno17
    {
        get { return mGiorno17; }
        set
        {
            if (mGiorno17 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno17));
                mGiorno17 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno17));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno18")]
    public Int32 Giorno18
    {
        get { return mGiorno18; }
        set
        {
            if (mGiorno18 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno18));
                mGiorno18 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno18));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno19")]
    public Int32 Giorno19
    {
        get { return mGiorno19; }
        set
        {
            if (mGiorno19 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno19));
                mGiorno19 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno19));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno20")]
    public Int32 Giorno20
    {
        get { return mGiorno20; }
        set
        {
            if (mGiorno20 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno20));
                mGiorno20 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno20));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno21")]
    public Int32 Giorno21
    {
        get { return mGiorno21; }
        set
        {
            if (mGiorno21 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno21));
                mGiorno21 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno21));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno22")]
    public Int32 Giorno22
    {
        get { return mGiorno22; }
        set
        {
            if (mGiorno22 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno22));
                mGiorno22 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno22));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno23")]
    public Int32 Giorno23
    {
        get { return mGiorno23; }
        set
        {
            if (mGiorno23 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno23));
                mGiorno23 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno23));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno24")]
    public Int32 Giorno24
    {
        get { return mGiorno24; }
        set
        {
            if (mGiorno24 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno24));
                mGiorno24 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno24));
            }
        }
    }

    /// <summary>
    /// Notifications follow assignment order. Setting Giorno25 and then Giorno26 yields Changing
    /// and Changed for Giorno25, then Changing and Changed for Giorno26, with each pair finishing
    /// before the next starts.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno25")]
    public Int32 Giorno25
    {
        get { return mGiorno25; }
        set
        {
            if (mGiorno25 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno25));
                mGiorno25 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno25));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno26")]
    public Int32 Giorno26
    {
        get { return mGiorno26; }
        set
        {
            if (mGiorno26 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno26));
                mGiorno26 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno26));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno27")]
    public Int32 Giorno27
    {
        get { return mGiorno27; }
        set
        {
            if (mGiorno27 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno27));
                mGiorno27 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno27));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno28")]
    public Int32 Giorno28
    {
        get { return mGiorno28; }
        set
        {
            if (mGiorno28 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno28));
                mGiorno28 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno28));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno29")]
    public Int32 Giorno29
    {
        get { return mGiorno29; }
        set
        {
            if (mGiorno29 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno29));
                mGiorno29 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno29));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno30")]
    public Int32 Giorno30
    {
        get { return mGiorno30; }
        set
        {
            if (mGiorno30 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno30));
                mGiorno30 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno30));
            }
        }
    }

    /// <summary>
    /// Giorno31 is handled exactly like Giorno30 or Giorno32. The class imposes no boundary at any
    /// slot.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno31")]
    public Int32 Giorno31
    {
        get { return mGiorno31; }
        set
        {
            if (mGiorno31 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno31));
                mGiorno31 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno31));
            }
        }
    }

    /// <summary>
    /// Slot 32 maps to column Giorno32 and serializes like the rest. A caller that never sets it
    /// reads back 0, and the class cannot tell that apart from an explicitly stored 0.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno32")]
    public Int32 Giorno32
    {
        get { return mGiorno32; }
        set
        {
            if (mGiorno32 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno32));
                mGiorno32 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno32));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno33")]
    public Int32 Giorno33
    {
        get { return mGiorno33; }
        set
        {
            if (mGiorno33 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno33));
                mGiorno33 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno33));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno34")]
    public Int32 Giorno34
    {
        get { return mGiorno34; }
        set
        {
            if (mGiorno34 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno34));
                mGiorno34 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno34));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno35")]
    public Int32 Giorno35
    {
        get { return mGiorno35; }
        set
        {
            if (mGiorno35 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno35));
                mGiorno35 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno35));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno36")]
    public Int32 Giorno36
    {
        get { return mGiorno36; }
        set
        {
            if (mGiorno36 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno36));
                mGiorno36 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno36));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno37")]
    public Int32 Giorno37
    {
        get { return mGiorno37; }
        set
        {
            if (mGiorno37 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno37));
                mGiorno37 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno37));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno38")]
    public Int32 Giorno38
    {
        get { return mGiorno38; }
        set
        {
            if (mGiorno38 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno38));
                mGiorno38 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno38));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno39")]
    public Int32 Giorno39
    {
        get { return mGiorno39; }
        set
        {
            if (mGiorno39 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno39));
                mGiorno39 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno39));
            }
        }
    }

    /// <summary>
    /// Every slot starts at 0 and each guard compares against the current value. Copying values
    /// from another row into a fresh object therefore raises notifications only for slots whose
    /// values differ. If only Giorno40 is 6 in the source, exactly one pair is raised, for
    /// Giorno40.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno40")]
    public Int32 Giorno40
    {
        get { return mGiorno40; }
        set
        {
            if (mGiorno40 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno40));
                mGiorno40 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno40));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno41")]
    public Int32 Giorno41
    {
        get { return mGiorno41; }
        set
        {
            if (mGiorno41 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno41));
                mGiorno41 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno41));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno42")]
    public Int32 Giorno42
    {
        get { return mGiorno42; }
        set
        {
            if (mGiorno42 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno42));
                mGiorno42 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno42));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno43")]
    public Int32 Giorno43
    {
        get { return mGiorno43; }
        set
        {
            if (mGiorno43 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno43));
                mGiorno43 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno43));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno44")]
    public Int32 Giorno44
    {
        get { return mGiorno44; }
        set
        {
            if (mGiorno44 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno44));
                mGiorno44 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno44));
            }
        }
    }

    /// <summary>
    /// Clearing a slot takes the same path as any other change. Assigning 0 to Giorno45 while it
    /// holds 3 raises the pair, so a cleared slot is reported like any other edit.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno45")]
    public Int32 Giorno45
    {
        get { return mGiorno45; }
        set
        {
            if (mGiorno45 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno45));
                mGiorno45 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno45));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno46")]
    public Int32 Giorno46
    {
        get { return mGiorno46; }
        set
        {
            if (mGiorno46 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno46));
                mGiorno46 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno46));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno47")]
    public Int32 Giorno47
    {
        get { return mGiorno47; }
        set
        {
            if (mGiorno47 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno47));
                mGiorno47 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno47));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno48")]
    public Int32 Giorno48
    {
        get { return mGiorno48; }
        set
        {
            if (mGiorno48 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno48));
                mGiorno48 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno48));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno49")]
    public Int32 Giorno49
    {
        get { return mGiorno49; }
        set
        {
            if (mGiorno49 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno49));
                mGiorno49 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno49));
            }
        }
    }

    /// <summary>
    /// Slots can be set in any order, and none depends on an earlier one being filled. Giorno50 can
    /// hold a value while Giorno1 through Giorno49 all stay at 0.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno50")]
    public Int32 Giorno50
    {
        get { return mGiorno50; }
        set
        {
            if (mGiorno50 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno50));
                mGiorno50 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno50));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno51")]
    public Int32 Giorno51
    {
        get { return mGiorno51; }
        set
        {
            if (mGiorno51 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno51));
                mGiorno51 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno51));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno52")]
    public Int32 Giorno52
    {
        get { return mGiorno52; }
        set
        {
            if (mGiorno52 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno52));
                mGiorno52 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno52));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno53")]
    public Int32 Giorno53
    {
        get { return mGiorno53; }
        set
        {
            if (mGiorno53 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno53));
                mGiorno53 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno53));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno54")]
    public Int32 Giorno54
    {
        get { return mGiorno54; }
        set
        {
            if (mGiorno54 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno54));
                mGiorno54 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno54));
            }
        }
    }

    /// <summary>
    /// The field type is Int32, not a decimal or nullable type. A slot holds only whole numbers, so
    /// a caller must convert any fractional quantity before assigning it.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno55")]
    public Int32 Giorno55
    {
        get { return mGiorno55; }
        set
        {
            if (mGiorno55 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno55));
                mGiorno55 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno55));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno56")]
    public Int32 Giorno56
    {
        get { return mGiorno56; }
        set
        {
            if (mGiorno56 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno56));
                mGiorno56 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno56));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno57")]
    public Int32 Giorno57
    {
        get { return mGiorno57; }
        set
        {
            if (mGiorno57 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno57));
                mGiorno57 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno57));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno58")]
    public Int32 Giorno58
    {
        get { return mGiorno58; }
        set
        {
            if (mGiorno58 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno58));
                mGiorno58 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno58));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno59")]
    public Int32 Giorno59
    {
        get { return mGiorno59; }
        set
        {
            if (mGiorno59 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno59));
                mGiorno59 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno59));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno60")]
    public Int32 Giorno60
    {
        get { return mGiorno60; }
        set
        {
            if (mGiorno60 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno60));
                mGiorno60 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno60));
            }
        }
    }

    [DataMember]
    [Column(Name = "Giorno61")]
    public Int32 Giorno61
    {
        get { return mGiorno61; }
        set
        {
            if (mGiorno61 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno61));
                mGiorno61 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno61));
            }
        }
    }

    /// <summary>
    /// Last day slot, with column name Giorno62. In alphabetical serialized order it falls between
    /// Giorno61 and Giorno7.
    /// </summary>
    [DataMember]
    [Column(Name = "Giorno62")]
    public Int32 Giorno62
    {
        get { return mGiorno62; }
        set
        {
            if (mGiorno62 != value)
            {
                RaiseNotifyPropertyChanging(nameof(Giorno62));
                mGiorno62 = value;
                RaiseNotifyPropertyChanged(nameof(Giorno62));
            }
        }
    }

    /// <summary>
    /// Unlike the day slots, Totale carries DataMember but no Column attribute. It is part of the
    /// serialized contract but gets no column name from this class.
    /// </summary>
    [DataMember]
    public Int32 Totale
    {
        // Returns the stored number, not a sum. After Giorno1 = 8 and Giorno2 = 8 on a fresh
        // object, Totale still reads 0 until a caller assigns 16 to it. Later changes to a day
        // slot leave Totale as it was.
        get { return mTotale; }
        set
        {
            // Guarded like the slots, so reassigning the same total is silent. A caller that
            // recomputes the total after every slot edit raises notifications only when the sum
            // actually changes.
            if (mTotale != value)
            {
                RaiseNotifyPropertyChanging(nameof(Totale));
                mTotale = value;
                RaiseNotifyPropertyChanged(nameof(Totale));
            }
        }
    }



    /// <summary>
    /// The flags form a second run of 62 data members, each with DataMember and no Column
    /// attribute. Because "IsGiorno" sorts after "Giorno", all flags are serialized after every day
    /// slot and before Totale and WeekEndSettato.
    /// </summary>
    [DataMember]
    public bool IsGiorno1WeekEnd
    {
        get { return mIsGiorno1WeekEnd; }
        set
        {
            // Compares bool values. With the flag at false, assigning true raises the pair and
            // assigning true again raises nothing. Toggling true, false, true raises three pairs,
            // one per real change.
            if (mIsGiorno1WeekEnd != value)
            {
                // Passes the name IsGiorno1WeekEnd only. The slot Giorno1 is not named, so
                // anything watching Giorno1 alone is not told when this flag changes.
                RaiseNotifyPropertyChanging(nameof(IsGiorno1WeekEnd));
                mIsGiorno1WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno1WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno2WeekEnd
    {
        get { return mIsGiorno2WeekEnd; }
        set
        {
            if (mIsGiorno2WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno2WeekEnd));
                mIsGiorno2WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno2WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno3WeekEnd
    {
        get { return mIsGiorno3WeekEnd; }
        set
        {
            if (mIsGiorno3WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno3WeekEnd));
                mIsGiorno3WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno3WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno4WeekEnd
    {
        get { return mIsGiorno4WeekEnd; }
        set
        {
            if (mIsGiorno4WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno4WeekEnd));
                mIsGiorno4WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno4WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno5WeekEnd
    {
        get { return mIsGiorno5WeekEnd; }
        set
        {
            if (mIsGiorno5WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno5WeekEnd));
                mIsGiorno5WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno5WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno6WeekEnd
    {
        get { return mIsGiorno6WeekEnd; }
        set
        {
            if (mIsGiorno6WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno6WeekEnd));
                mIsGiorno6WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno6WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno7WeekEnd
    {
        get { return mIsGiorno7WeekEnd; }
        set
        {
            if (mIsGiorno7WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno7WeekEnd));
                mIsGiorno7WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno7WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno8WeekEnd
    {
        get { return mIsGiorno8WeekEnd; }
        set
        {
            if (mIsGiorno8WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno8WeekEnd));
                mIsGiorno8WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno8WeekEnd));
            }
        }
    }

    /// <summary>
    /// As with the slots, the guard comes before both notification calls. Assigning the value the
    /// flag already holds never reaches the base class.
    /// </summary>
    [DataMember]
    public bool IsGiorno9WeekEnd
    {
        get { return mIsGiorno9WeekEnd; }
        set
        {
            if (mIsGiorno9WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno9WeekEnd));
                mIsGiorno9WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno9WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno10WeekEnd
    {
        get { return mIsGiorno10WeekEnd; }
        set
        {
            if (mIsGiorno10WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno10WeekEnd));
                mIsGiorno10WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno10WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno11WeekEnd
    {
        get { return mIsGiorno11WeekEnd; }
        set
        {
            if (mIsGiorno11WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno11WeekEnd));
                mIsGiorno11WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno11WeekEnd));
            }
        }
    }

    /// <summary>
    /// Setting a flag to true neither clears nor zeroes the matching slot. Giorno12 keeps whatever
    /// number it holds when IsGiorno12WeekEnd becomes true.
    /// </summary>
    [DataMember]
    public bool IsGiorno12WeekEnd
    {
        get { return mIsGiorno12WeekEnd; }
        set
        {
            if (mIsGiorno12WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno12WeekEnd));
                mIsGiorno12WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno12WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno13WeekEnd
    {
        get { return mIsGiorno13WeekEnd; }
        set
        {
            if (mIsGiorno13WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno13WeekEnd));
                mIsGiorno13WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno13WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno14WeekEnd
    {
        get { return mIsGiorno14WeekEnd; }
        set
        {
            if (mIsGiorno14WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno14WeekEnd));
                mIsGiorno14WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno14WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno15WeekEnd
    {
        get { return mIsGiorno15WeekEnd; }
        set
        {
            if (mIsGiorno15WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno15WeekEnd));
                mIsGiorno15WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno15WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno16WeekEnd
    {
        get { return mIsGiorno16WeekEnd; }
        set
        {
            if (mIsGiorno16WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno16WeekEnd));
                mIsGiorno16WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno16WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno17WeekEnd
    {
        get { return mIsGiorno17WeekEnd; }
        set
        {
            if (mIsGiorno17WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno17WeekEnd));
                mIsGiorno17WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno17WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno18WeekEnd
    {
        get { return mIsGiorno18WeekEnd; }
        set
        {
            if (mIsGiorno18WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno18WeekEnd));
                mIsGiorno18WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno18WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno19WeekEnd
    {
        get { return mIsGiorno19WeekEnd; }
        set
        {
            if (mIsGiorno19WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno19WeekEnd));
                mIsGiorno19WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno19WeekEnd));
            }
        }
    }

    /// <summary>
    /// Several flags must be set one at a time. With flags 20 and 21 both false, setting both to
    /// true raises two pairs, one per name, in the order they were assigned.
    /// </summary>
    [DataMember]
    public bool IsGiorno20WeekEnd
    {
        get { return mIsGiorno20WeekEnd; }
        set
        {
            if (mIsGiorno20WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno20WeekEnd));
                mIsGiorno20WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno20WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno21WeekEnd
    {
        get { return mIsGiorno21WeekEnd; }
        set
        {
            if (mIsGiorno21WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno21WeekEnd));
                mIsGiorno21WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno21WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno22WeekEnd
    {
        get { return mIsGiorno22WeekEnd; }
        set
        {
            if (mIsGiorno22WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno22WeekEnd));
                mIsGiorno22WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno22WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno23WeekEnd
    {
        get { return mIsGiorno23WeekEnd; }
        set
        {
            if (mIsGiorno23WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno23WeekEnd));
                mIsGiorno23WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno23WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno24WeekEnd
    {
        get { return mIsGiorno24WeekEnd; }
        set
        {
            if (mIsGiorno24WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno24WeekEnd));
                mIsGiorno24WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno24WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno25WeekEnd
    {
        get { return mIsGiorno25WeekEnd; }
        set
        {
            if (mIsGiorno25WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno25WeekEnd));
                mIsGiorno25WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno25WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno26WeekEnd
    {
        get { return mIsGiorno26WeekEnd; }
        set
        {
            if (mIsGiorno26WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno26WeekEnd));
                mIsGiorno26WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno26WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno27WeekEnd
    {
        get { return mIsGiorno27WeekEnd; }
        set
        {
            if (mIsGiorno27WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno27WeekEnd));
                mIsGiorno27WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno27WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno28WeekEnd
    {
        get { return mIsGiorno28WeekEnd; }
        set
        {
            if (mIsGiorno28WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno28WeekEnd));
                mIsGiorno28WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno28WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno29WeekEnd
    {
        get { return mIsGiorno29WeekEnd; }
        set
        {
            if (mIsGiorno29WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno29WeekEnd));
                mIsGiorno29WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno29WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno30WeekEnd
    {
        get { return mIsGiorno30WeekEnd; }
        set
        {
            if (mIsGiorno30WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno30WeekEnd));
                mIsGiorno30WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno30WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno31WeekEnd
    {
        get { return mIsGiorno31WeekEnd; }
        set
        {
            if (mIsGiorno31WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno31WeekEnd));
                mIsGiorno31WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno31WeekEnd));
            }
        }
    }

    /// <summary>
    /// Flags for slots 32 to 62 behave exactly like those for 1 to 31. None is read-only and none
    /// is computed from a calendar.
    /// </summary>
    [DataMember]
    public bool IsGiorno32WeekEnd
    {
        get { return mIsGiorno32WeekEnd; }
        set
        {
            if (mIsGiorno32WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno32WeekEnd));
                mIsGiorno32WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno32WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno33WeekEnd
    {
        get { return mIsGiorno33WeekEnd; }
        set
        {
            if (mIsGiorno33WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno33WeekEnd));
                mIsGiorno33WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno33WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno34WeekEnd
    {
        get { return mIsGiorno34WeekEnd; }
        set
        {
            if (mIsGiorno34WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno34WeekEnd));
                mIsGiorno34WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno34WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno35WeekEnd
    {
        get { return mIsGiorno35WeekEnd; }
        set
        {
            if (mIsGiorno35WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno35WeekEnd));
                mIsGiorno35WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno35WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno36WeekEnd
    {
        get { return mIsGiorno36WeekEnd; }
        set
        {
            if (mIsGiorno36WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno36WeekEnd));
                mIsGiorno36WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno36WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno37WeekEnd
    {
        get { return mIsGiorno37WeekEnd; }
        set
        {
            // A bool value allows only two transitions, false to true and true to false. Each
            // raises exactly one Changing and one Changed call naming IsGiorno37WeekEnd.
            if (mIsGiorno37WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno37WeekEnd));
                mIsGiorno37WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno37WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno38WeekEnd
    {
        get { return mIsGiorno38WeekEnd; }
        set
        {
            if (mIsGiorno38WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno38WeekEnd));
                mIsGiorno38WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno38WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno39WeekEnd
    {
        get { return mIsGiorno39WeekEnd; }
        set
        {
            if (mIsGiorno39WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno39WeekEnd));
                mIsGiorno39WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno39WeekEnd));
            }
        }
    }

    /// <summary>
    /// Any slot's flag accepts true, including many slots in a row. The class does not check that
    /// the true flags follow any weekly pattern.
    /// </summary>
    [DataMember]
    public bool IsGiorno40WeekEnd
    {
        get { return mIsGiorno40WeekEnd; }
        set
        {
            if (mIsGiorno40WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno40WeekEnd));
                mIsGiorno40WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno40WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno41WeekEnd
    {
        get { return mIsGiorno41WeekEnd; }
        set
        {
            if (mIsGiorno41WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno41WeekEnd));
                mIsGiorno41WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno41WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno42WeekEnd
    {
        get { return mIsGiorno42WeekEnd; }
        set
        {
            if (mIsGiorno42WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno42WeekEnd));
                mIsGiorno42WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno42WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno43WeekEnd
    {
        get { return mIsGiorno43WeekEnd; }
        set
        {
            if (mIsGiorno43WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno43WeekEnd));
                mIsGiorno43WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno43WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno44WeekEnd
    {
        get { return mIsGiorno44WeekEnd; }
        set
        {
            if (mIsGiorno44WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno44WeekEnd));
                mIsGiorno44WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno44WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno45WeekEnd
    {
        get { return mIsGiorno45WeekEnd; }
        set
        {
            if (mIsGiorno45WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno45WeekEnd));
                mIsGiorno45WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno45WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno46WeekEnd
    {
        get { return mIsGiorno46WeekEnd; }
        set
        {
            if (mIsGiorno46WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno46WeekEnd));
                mIsGiorno46WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno46WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno47WeekEnd
    {
        get { return mIsGiorno47WeekEnd; }
        set
        {
            if (mIsGiorno47WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno47WeekEnd));
                mIsGiorno47WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno47WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno48WeekEnd
    {
        get { return mIsGiorno48WeekEnd; }
        set
        {
            if (mIsGiorno48WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno48WeekEnd));
                mIsGiorno48WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno48WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno49WeekEnd
    {
        get { return mIsGiorno49WeekEnd; }
        set
        {
            if (mIsGiorno49WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno49WeekEnd));
                mIsGiorno49WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno49WeekEnd));
            }
        }
    }

    /// <summary>
    /// This member is not marked IsRequired and the constructor body does not run during
    /// deserialization. A payload that omits it therefore leaves the flag at false.
    /// </summary>
    [DataMember]
    public bool IsGiorno50WeekEnd
    {
        get { return mIsGiorno50WeekEnd; }
        set
        {
            if (mIsGiorno50WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno50WeekEnd));
                mIsGiorno50WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno50WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno51WeekEnd
    {
        get { return mIsGiorno51WeekEnd; }
        set
        {
            if (mIsGiorno51WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno51WeekEnd));
                mIsGiorno51WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno51WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno52WeekEnd
    {
        get { return mIsGiorno52WeekEnd; }
        set
        {
            if (mIsGiorno52WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno52WeekEnd));
                mIsGiorno52WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno52WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno53WeekEnd
    {
        get { return mIsGiorno53WeekEnd; }
        set
        {
            if (mIsGiorno53WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno53WeekEnd));
                mIsGiorno53WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno53WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno54WeekEnd
    {
        get { return mIsGiorno54WeekEnd; }
        set
        {
            if (mIsGiorno54WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno54WeekEnd));
                mIsGiorno54WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno54WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno55WeekEnd
    {
        get { return mIsGiorno55WeekEnd; }
        set
        {
            if (mIsGiorno55WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno55WeekEnd));
                mIsGiorno55WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno55WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno56WeekEnd
    {
        get { return mIsGiorno56WeekEnd; }
        set
        {
            // Flags never affect Totale. Making IsGiorno56WeekEnd true leaves both Giorno56 and
            // the total exactly as they were.
            if (mIsGiorno56WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno56WeekEnd));
                mIsGiorno56WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno56WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno57WeekEnd
    {
        get { return mIsGiorno57WeekEnd; }
        set
        {
            if (mIsGiorno57WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno57WeekEnd));
                mIsGiorno57WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno57WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno58WeekEnd
    {
        get { return mIsGiorno58WeekEnd; }
        set
        {
            if (mIsGiorno58WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno58WeekEnd));
                mIsGiorno58WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno58WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno59WeekEnd
    {
        get { return mIsGiorno59WeekEnd; }
        set
        {
            if (mIsGiorno59WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno59WeekEnd));
                mIsGiorno59WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno59WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno60WeekEnd
    {
        get { return mIsGiorno60WeekEnd; }
        set
        {
            if (mIsGiorno60WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno60WeekEnd));
                mIsGiorno60WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno60WeekEnd));
            }
        }
    }

    [DataMember]
    public bool IsGiorno61WeekEnd
    {
        get { return mIsGiorno61WeekEnd; }
        set
        {
            if (mIsGiorno61WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno61WeekEnd));
                mIsGiorno61WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno61WeekEnd));
            }
        }
    }

    /// <summary>
    /// Last flag, paired only by name with Giorno62. Assigning it has no effect on any slot, on
    /// Totale or on WeekEndSettato.
    /// </summary>
    [DataMember]
    public bool IsGiorno62WeekEnd
    {
        get { return mIsGiorno62WeekEnd; }
        set
        {
            if (mIsGiorno62WeekEnd != value)
            {
                RaiseNotifyPropertyChanging(nameof(IsGiorno62WeekEnd));
                mIsGiorno62WeekEnd = value;
                RaiseNotifyPropertyChanged(nameof(IsGiorno62WeekEnd));
            }
        }
    }

    /// <summary>
    /// Unlike every other data member here, this is an auto-property with no comparison and no
    /// notification calls. Assigning it, even to a new value, never reaches
    /// RaiseNotifyPropertyChanging or RaiseNotifyPropertyChanged. It serializes under its own name
    /// and has no Column attribute. The constructor sets it to false; on deserialization it takes
    /// the payload value, or the bool default false if the payload omits it. No code in this class
    /// reads it or sets it to true, and no flag setter updates it.
    /// </summary>
    [DataMember]
    public bool WeekEndSettato { get; set; }
}
