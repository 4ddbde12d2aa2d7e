/*
 * Holds the data for a quick entry of one cost item: template name, cost code, description and
 * unit cost. Each is stored through a setter that raises changing and changed notifications only
 * when the value differs. TipoArticolo is fixed to TipoArticolo.Costo, and OnIsValid adds no
 * checks.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    public class QuickInsertAnagraficaCostiEntity : AbstractModalEntity, IQuickInsertResult
    {
        string mTemplateName;
        string mCosto;
        string mDescrizione;
        decimal mCostoUnitario;

        /// <summary>
        /// The override is empty and does not call base.OnIsValid. The only rule this class
        /// declares is the Required attribute on Descrizione.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        public string TemplateName
        {
            get
            {
                return mTemplateName;
            }
            set
            {
                if (mTemplateName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TemplateName));
                    mTemplateName = value;
                    RaiseNotifyPropertyChanged(nameof(TemplateName));
                }
            }
        }

        [DataMember]
        public string Costo
        {
            get
            {
                return mCosto;
            }
            set
            {
                if (mCosto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Costo));
                    mCosto = value;
                    RaiseNotifyPropertyChanged(nameof(Costo));
                }
            }
        }

        [DataMember, Required(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

        [DataMember]
        public decimal CostoUnitario
        {
            get
            {
                return mCostoUnitario;
            }
            set
            {
                // Decimal equality ignores scale, so 1.0m equals 1.00m. Assigning 1.00m over 1.0m
                // therefore raises no events and keeps the stored 1.0m.
                if (mCostoUnitario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CostoUnitario));
                    mCostoUnitario = value;
                    RaiseNotifyPropertyChanged(nameof(CostoUnitario));
                }
            }
        }

        /// <summary>
        /// The property is expression-bodied with no setter, so it always returns Costo, never
        /// raises a notification and has no DataMember.
        /// </summary>
        [Column(Name = "TipoArticolo")]
        public TipoArticolo TipoArticolo => TipoArticolo.Costo;

        /// <summary>
        /// The IQuickInsertResult members are plain auto-properties with no notification, and
        /// nothing in this class sets them.
        /// </summary>
        public object PkValue { get; set; }

        public string EditValue { get; set; }

        public string LabelValue { get; set; }

        [DataMember]
        public bool IsReadOnly { get; set; }
    }
}
