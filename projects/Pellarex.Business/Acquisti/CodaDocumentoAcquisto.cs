/*
 * Holds the purchase-specific footer values of a document: five numbered slots each of
 * Indetraibile and IndetraibileVB (decimal), MonteAcquisti (short) and ReverseCharge (bool). Each
 * public property is backed by its own private field, mapped to a column of the same name and
 * serialized under a short C-prefixed name. Every setter follows one order: it compares with the
 * current value, raises the changing notification, assigns, and raises the changed notification,
 * using methods inherited from the base footer. No slot reads or writes another, and the class
 * adds no methods, so any combining or totalling across slots happens outside it.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Footer fields specific to purchases, added to the common operational footer. Each value is
    /// kept in five numbered slots, and each slot is its own column and its own serialized member.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CodaDocumentoAcquisto : Pellarex.Operativi.CodaDocumentoOperativo
    {
        /// <summary>
        /// Starts at 0m on a new instance. Data-contract deserialization creates the object without
        /// running constructors, and a missing C85 element also leaves this field at 0m.
        /// </summary>
        private decimal mIndetraibile1;
        /// <summary>
        /// The short DataMember names (C85 to C105) are the serialized contract. Renaming or
        /// reusing one breaks exchange with peers that use the old names, so new fields need a name
        /// not already taken here or in the base footer.
        /// </summary>
        [DataMember(Name = "C85")]
        [Column(Name = "Indetraibile1")]
        public decimal Indetraibile1
        {
            // Returns the stored decimal unchanged, scale included. A value assigned as 12.50m
            // reads back as 12.50m, not 12.5m.
            get { return this.mIndetraibile1; }
            // Decimal equality compares numeric value and ignores scale. If the field holds 12.5m
            // and 12.50m is assigned, the check is false, the field keeps 12.5m, and no
            // notification is raised.
            set
            {
                // Skipping equal values means a no-change assignment raises no notifications and
                // does not mark the entity as modified.
                if (this.mIndetraibile1 != value)
                {
                    // This string must match the property name exactly, because listeners match on
                    // it. Renaming the property without this constant leaves notifications
                    // pointing at a name that no longer exists.
                    const string memberName = "Indetraibile1";
                    // Changing is raised while the old value is still in the field, so listeners
                    // can read it. Changed comes only after the assignment.
                    this.RaiseNotifyPropertyChanging(memberName);
                    // If a changing listener assigns this property again, that nested assignment
                    // is overwritten here by value. If RaiseNotifyPropertyChanging throws, this
                    // line and the changed notification never run, and the old value stays.
                    this.mIndetraibile1 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private decimal mIndetraibile2;
        /// <summary>
        /// Data-contract serialization writes this Name as the element name instead of the property
        /// name. The Column name is a separate string, so the stored column and the serialized name
        /// do not depend on each other.
        /// </summary>
        [DataMember(Name = "C86")]
        [Column(Name = "Indetraibile2")]
        public decimal Indetraibile2
        {
            get { return this.mIndetraibile2; }
            set
            {
                // Same guard as Indetraibile1. Assigning the value the slot already holds costs no
                // notification pair.
                if (this.mIndetraibile2 != value)
                {
                    const string memberName = "Indetraibile2";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mIndetraibile2 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private decimal mIndetraibile3;
        [DataMember(Name = "C87")]
        [Column(Name = "Indetraibile3")]
        public decimal Indetraibile3
        {
            get { return this.mIndetraibile3; }
            set
            {
                if (this.mIndetraibile3 != value)
                {
                    const string memberName = "Indetraibile3";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mIndetraibile3 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private decimal mIndetraibile4;
        [DataMember(Name = "C88")]
        [Column(Name = "Indetraibile4")]
        public decimal Indetraibile4
        {
            get { return this.mIndetraibile4; }
            set
            {
                if (this.mIndetraibile4 != value)
                {
                    const string memberName = "Indetraibile4";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mIndetraibile4 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private decimal mIndetraibile5;
        [DataMember(Name = "C89")]
        [Column(Name = "Indetraibile5")]
        public decimal Indetraibile5
        {
            get { return this.mIndetraibile5; }
            set
            {
                if (this.mIndetraibile5 != value)
                {
                    const string memberName = "Indetraibile5";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mIndetraibile5 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        /// <summary>
        /// The VB slots follow the same pattern as Indetraibile1 to 5. Each slot is stored and
        /// notified on its own, so setting one never updates another.
        /// </summary>
        private decimal mIndetraibileVB1;
        /// <summary>
        /// Deserialization assigns through these setters. Each incoming value that differs from the
        /// field's default therefore raises changing and changed notifications while the object is
        /// being read, and slots arriving as 0m raise nothing.
        /// </summary>
        [DataMember(Name = "C90")]
        [Column(Name = "IndetraibileVB1")]
        public decimal IndetraibileVB1
        {
            get { return this.mIndetraibileVB1; }
            set
            {
                // Comparing only this slot's own field means a change here does not notify for
                // IndetraibileVB2 to 5 or for the matching Indetraibile slot.
                if (this.mIndetraibileVB1 != value)
                {
                    const string memberName = "IndetraibileVB1";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mIndetraibileVB1 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private decimal mIndetraibileVB2;
        [DataMember(Name = "C91")]
        [Column(Name = "IndetraibileVB2")]
        public decimal IndetraibileVB2
        {
            get { return this.mIndetraibileVB2; }
            set
            {
                if (this.mIndetraibileVB2 != value)
                {
                    const string memberName = "IndetraibileVB2";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mIndetraibileVB2 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private decimal mIndetraibileVB3;
        [DataMember(Name = "C92")]
        [Column(Name = "IndetraibileVB3")]
        public decimal IndetraibileVB3
        {
            get { return this.mIndetraibileVB3; }
            set
            {
                if (this.mIndetraibileVB3 != value)
                {
                    const string memberName = "IndetraibileVB3";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mIndetraibileVB3 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private decimal mIndetraibileVB4;
        [DataMember(Name = "C93")]
        [Column(Name = "IndetraibileVB4")]
        public decimal IndetraibileVB4
        {
            get { return this.mIndetraibileVB4; }
            set
            {
                if (this.mIndetraibileVB4 != value)
                {
                    const string memberName = "IndetraibileVB4";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mIndetraibileVB4 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private decimal mIndetraibileVB5;
        [DataMember(Name = "C94")]
        [Column(Name = "IndetraibileVB5")]
        public decimal IndetraibileVB5
        {
            get { return this.mIndetraibileVB5; }
            set
            {
                if (this.mIndetraibileVB5 != value)
                {
                    const string memberName = "IndetraibileVB5";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mIndetraibileVB5 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        /// <summary>
        /// The MonteAcquisti slots are short, so each holds only -32768 to 32767. Callers that
        /// compute a larger value must narrow it before assigning it here.
        /// </summary>
        private short mMonteAcquisti1;
        /// <summary>
        /// A value computed as int must be cast to short before assignment. In an unchecked
        /// context, (short)40000 becomes -25536, which passes the inequality check and is stored
        /// with no error. In a checked context, the cast throws OverflowException before the setter
        /// runs.
        /// </summary>
        [DataMember(Name = "C95")]
        [Column(Name = "MonteAcquisti1")]
        public short MonteAcquisti1
        {
            // In arithmetic such as MonteAcquisti1 + MonteAcquisti2, both operands are promoted to
            // int. So 30000 + 30000 gives 60000 and wraps only when narrowed back to short for
            // assignment here.
            get { return this.mMonteAcquisti1; }
            set
            {
                // The comparison is between two shorts, so -1 and 65535 cannot both reach this
                // field. Anything outside the short range has already been narrowed by the
                // caller's cast.
                if (this.mMonteAcquisti1 != value)
                {
                    const string memberName = "MonteAcquisti1";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mMonteAcquisti1 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private short mMonteAcquisti2;
        [DataMember(Name = "C96")]
        [Column(Name = "MonteAcquisti2")]
        public short MonteAcquisti2
        {
            get { return this.mMonteAcquisti2; }
            set
            {
                if (this.mMonteAcquisti2 != value)
                {
                    const string memberName = "MonteAcquisti2";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mMonteAcquisti2 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private short mMonteAcquisti3;
        [DataMember(Name = "C97")]
        [Column(Name = "MonteAcquisti3")]
        public short MonteAcquisti3
        {
            get { return this.mMonteAcquisti3; }
            set
            {
                if (this.mMonteAcquisti3 != value)
                {
                    const string memberName = "MonteAcquisti3";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mMonteAcquisti3 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private short mMonteAcquisti4;
        [DataMember(Name = "C98")]
        [Column(Name = "MonteAcquisti4")]
        public short MonteAcquisti4
        {
            get { return this.mMonteAcquisti4; }
            set
            {
                if (this.mMonteAcquisti4 != value)
                {
                    const string memberName = "MonteAcquisti4";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mMonteAcquisti4 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private short mMonteAcquisti5;
        [DataMember(Name = "C99")]
        [Column(Name = "MonteAcquisti5")]
        public short MonteAcquisti5
        {
            get { return this.mMonteAcquisti5; }
            set
            {
                if (this.mMonteAcquisti5 != value)
                {
                    const string memberName = "MonteAcquisti5";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mMonteAcquisti5 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        /// <summary>
        /// The ReverseCharge slots default to false, so a footer that was never set reads as not
        /// reverse charge in every slot.
        /// </summary>
        private bool mReverseCharge1;
        /// <summary>
        /// Within this class, members go on the wire after the base footer's members and in ordinal
        /// order of their DataMember names. C101 to C105 therefore come before C85 to C99 in the
        /// serialized output.
        /// </summary>
        [DataMember(Name = "C101")]
        [Column(Name = "ReverseCharge1")]
        public bool ReverseCharge1
        {
            get { return this.mReverseCharge1; }
            set
            {
                // A bool has two values, so this check passes only when the flag flips. Assigning
                // true twice in a row raises one notification pair, not two.
                if (this.mReverseCharge1 != value)
                {
                    const string memberName = "ReverseCharge1";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mReverseCharge1 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private bool mReverseCharge2;
        [DataMember(Name = "C102")]
        [Column(Name = "ReverseCharge2")]
        public bool ReverseCharge2
        {
            get { return this.mReverseCharge2; }
            set
            {
                // Setting ReverseCharge2 leaves ReverseCharge1 and the other flags as they were.
                // Code that needs all five flags to agree must set each one.
                if (this.mReverseCharge2 != value)
                {
                    const string memberName = "ReverseCharge2";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mReverseCharge2 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private bool mReverseCharge3;
        [DataMember(Name = "C103")]
        [Column(Name = "ReverseCharge3")]
        public bool ReverseCharge3
        {
            get { return this.mReverseCharge3; }
            set
            {
                if (this.mReverseCharge3 != value)
                {
                    const string memberName = "ReverseCharge3";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mReverseCharge3 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        private bool mReverseCharge4;
        [DataMember(Name = "C104")]
        [Column(Name = "ReverseCharge4")]
        public bool ReverseCharge4
        {
            get { return this.mReverseCharge4; }
            set
            {
                if (this.mReverseCharge4 != value)
                {
                    const string memberName = "ReverseCharge4";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mReverseCharge4 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }

        /// <summary>
        /// Defaults to false like the other flags. A serialized footer that lacks C105 reads back
        /// with this slot false.
        /// </summary>
        private bool mReverseCharge5;
        /// <summary>
        /// Unlike the decimal fields above, this has no DataMember name between C99 and C101 in
        /// this class. Keep the numbering unique when adding members.
        /// </summary>
        [DataMember(Name = "C105")]
        [Column(Name = "ReverseCharge5")]
        public bool ReverseCharge5
        {
            get { return this.mReverseCharge5; }
            set
            {
                // The notifications carry only the member name, not the old or new value. A
                // listener that needs the previous flag must read it during the changing call,
                // before the assignment.
                if (this.mReverseCharge5 != value)
                {
                    const string memberName = "ReverseCharge5";
                    this.RaiseNotifyPropertyChanging(memberName);
                    this.mReverseCharge5 = value;
                    this.RaiseNotifyPropertyChanged(memberName);
                }
            }
        }
    }
}
