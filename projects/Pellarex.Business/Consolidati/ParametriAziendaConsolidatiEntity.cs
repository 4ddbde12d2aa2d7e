/*
 * Extends the company parameter entity with a nested ParametriConsolidati record and a
 * CaratteriMask hint text. It adds one rule on the account mask, which runs after the base rules.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(ParametriConsolidati))]
    public class ParametriAziendaConsolidatiEntity : ParametriAziendaEntity
    {
        private TextItem mCaratteriMask;

        public ParametriAziendaConsolidatiEntity()
        {
            CaratteriMask = new TextItem("A = Carattere, # = Numerico", -1);
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Matches any character other than A, # or a dot, so "AA.##" passes while "A-1" or a
            // lowercase "a" fails.
            Regex _expInvalidi = new Regex(@"[^A#\.]");

            // A null or blank mask is skipped here, and the error message is keyed to MaskConto.
            if (!string.IsNullOrWhiteSpace(ParametriConsolidati.MaskContoConsolidato) && _expInvalidi.IsMatch(ParametriConsolidati.MaskContoConsolidato))
                messageList.Add(new MessageItem("Impossibile inserire caratteri diversi da A o #", -1, "MaskConto", MessageType.Error));
           
        }

        [DataMember]
        public TextItem CaratteriMask
        {
            get
            {
                return mCaratteriMask;
            }
            set
            {
                if (mCaratteriMask != value)
                {
                    RaiseNotifyPropertyChanging("CaratteriMask");
                    mCaratteriMask = value;
                    RaiseNotifyPropertyChanged("CaratteriMask");
                }
            }
        }

        [DataMember]
        public ParametriConsolidati ParametriConsolidati { get; set; }
    }
}
