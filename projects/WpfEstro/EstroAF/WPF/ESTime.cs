/*
 * An ESInteger that installs a TimeBehaviour and passes its TimeInputFormat on to that behaviour.
 * Outside design mode, MinValue is kept at 0 or above and MaxValue at no more than the behaviour's
 * MaxTimeValueAllowed. The design properties list "TimeInputFormat" instead of "FormatInfoName".
 */
using Pellarex.EstroAF.ControlBehaviours;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    public class ESTime : ESInteger
    {
        static ESTime()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ESTime), new FrameworkPropertyMetadata(typeof(ESTime)));
        }

        public ESTime()
        {
            // Starts the limits from the bounds of the time behaviour.
            MinValue = this.Behaviour.MinValue;
            MaxValue = this.Behaviour.MaxValue;
        }

        private TimeInputFormat mTimeInputFormat;

        public TimeInputFormat TimeInputFormat
        {
            get { return this.mTimeInputFormat; }
            set
            {
                this.mTimeInputFormat = value;
                // When the behaviour does not exist yet, the value stays in the field and
                // InitBehaviour copies it across.
                if (Behaviour != null)
                    Behaviour.TimeInputFormat = value;
            }
        }

        protected TimeBehaviour Behaviour
        {
            get { return mBehaviour as TimeBehaviour; }
        }

        protected override void InitBehaviour()
        {
            mBehaviour = new TimeBehaviour();
            if (!WpfUtility.IsDesignMode(this))
            {
                mBehaviour.FormatText += FormatText;
                this.Behaviour.DataValue = 0;
                mBehaviour.PropertyChanged += NumericBehaviour_PropertyChanged;
                this.Behaviour.TimeInputFormat = this.mTimeInputFormat;
            }
        }

        protected override string GetDefautFormatInfoName()
        {
            return "Intero";
        }

        protected override ValueType OnMinValueChanging(ValueType value)
        {
            if (WpfUtility.IsDesignMode(this))
                return value;

            // A value below zero is raised to zero. For example, -5 becomes 0.
            return Math.Max(0, Convert.ToDecimal(value));
        }

        protected override ValueType OnMaxValueChanging(ValueType value)
        {
            if (WpfUtility.IsDesignMode(this))
                return value;

            // A value above the behaviour's MaxTimeValueAllowed is lowered to that maximum.
            return Math.Min(Convert.ToDecimal(value), Behaviour.MaxTimeValueAllowed);
        }

        protected override List<string> OnGetDesignProperties()
        {
            var r = base.OnGetDesignProperties();
            r.Remove("FormatInfoName");
            r.Add("TimeInputFormat");
            return r;
        }
    }
}
