// Stand-in for the DevExpress scheduler core (assembly DevExpress.XtraScheduler.Core, namespace
// DevExpress.XtraScheduler), which no package registry serves. Only the members the CRM parts call
// are here, written from those calls.

using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace DevExpress.XtraScheduler
{
    /// <summary>
    /// The recurrence rule of a pattern appointment. ToXml writes it as one RecurrenceInfo element
    /// with an attribute for each part (enums as numbers, dates as MM/dd/yyyy HH:mm:ss); FromXml
    /// reads such an element back, and an empty string leaves the rule as it is.
    /// </summary>
    [DataContract]
    public class RecurrenceInfo
    {
        private const string DateFormat = "MM/dd/yyyy HH:mm:ss";

        public RecurrenceInfo()
        {
            Id = Guid.NewGuid();
            Start = DateTime.Today;
            End = DateTime.Today;
            Type = RecurrenceType.Daily;
            Range = RecurrenceRange.NoEndDate;
            Periodicity = 1;
            OccurrenceCount = 1;
            DayNumber = 1;
            Month = 1;
            WeekDays = WeekDays.Monday;
            WeekOfMonth = WeekOfMonth.None;
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        [DataMember]
        public RecurrenceType Type { get; set; }

        [DataMember]
        public RecurrenceRange Range { get; set; }

        [DataMember]
        public int Periodicity { get; set; }

        [DataMember]
        public int OccurrenceCount { get; set; }

        [DataMember]
        public int DayNumber { get; set; }

        [DataMember]
        public int Month { get; set; }

        [DataMember]
        public WeekDays WeekDays { get; set; }

        [DataMember]
        public WeekOfMonth WeekOfMonth { get; set; }

        public string ToXml()
        {
            XElement element = new XElement("RecurrenceInfo",
                new XAttribute("Start", Start.ToString(DateFormat, CultureInfo.InvariantCulture)),
                new XAttribute("End", End.ToString(DateFormat, CultureInfo.InvariantCulture)),
                new XAttribute("DayNumber", DayNumber),
                new XAttribute("WeekOfMonth", (int)WeekOfMonth),
                new XAttribute("WeekDays", (int)WeekDays),
                new XAttribute("Id", Id.ToString()),
                new XAttribute("OccurrenceCount", OccurrenceCount),
                new XAttribute("Periodicity", Periodicity),
                new XAttribute("Month", Month),
                new XAttribute("Range", (int)Range),
                new XAttribute("Type", (int)Type),
                new XAttribute("Version", 1));
            return element.ToString(SaveOptions.DisableFormatting);
        }

        public void FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return;

            XElement element = XElement.Parse(xml);
            Start = ReadDate(element, "Start", Start);
            End = ReadDate(element, "End", End);
            DayNumber = ReadInt(element, "DayNumber", DayNumber);
            WeekOfMonth = (WeekOfMonth)ReadInt(element, "WeekOfMonth", (int)WeekOfMonth);
            WeekDays = (WeekDays)ReadInt(element, "WeekDays", (int)WeekDays);
            OccurrenceCount = ReadInt(element, "OccurrenceCount", OccurrenceCount);
            Periodicity = ReadInt(element, "Periodicity", Periodicity);
            Month = ReadInt(element, "Month", Month);
            Range = (RecurrenceRange)ReadInt(element, "Range", (int)Range);
            Type = (RecurrenceType)ReadInt(element, "Type", (int)Type);
            XAttribute id = element.Attribute("Id");
            if (id != null)
                Id = new Guid(id.Value);
        }

        private static int ReadInt(XElement element, string name, int defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? defaultValue : int.Parse(attribute.Value, CultureInfo.InvariantCulture);
        }

        private static DateTime ReadDate(XElement element, string name, DateTime defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? defaultValue : DateTime.ParseExact(attribute.Value, DateFormat, CultureInfo.InvariantCulture);
        }
    }
}
