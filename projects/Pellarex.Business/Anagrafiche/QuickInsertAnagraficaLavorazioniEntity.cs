/*
 * Holds the data for a quick entry of one processing item: template name, code, description, base
 * unit of measure and a TipoFaseProduzione value. Each is stored through a setter that raises
 * changing and changed notifications only when the value differs. Codice, Descrizione and TipoFase
 * are marked Required, while OnIsValid itself adds nothing. No property here has a Column
 * attribute, unlike the counterparty quick-insert entity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    public class QuickInsertAnagraficaLavorazioniEntity : AbstractModalEntity, IQuickInsertResult
    {
        string mTemplateName;
        string mCodice;
        string mDescrizione;
        string mUnitaMisuraBase;
        TipoFaseProduzione mTipoFase;

        /// <summary>
        /// The override is empty and does not call base.OnIsValid, so the rules for this entity
        /// appear only as attributes.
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
                // Assigning the current TemplateName raises nothing, and a different value raises
                // changing, stores the value, then raises changed.
                if (mTemplateName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TemplateName));
                    mTemplateName = value;
                    RaiseNotifyPropertyChanged(nameof(TemplateName));
                }
            }
        }

        [DataMember, Required]
        public string Codice
        {
            get
            {
                return mCodice;
            }
            set
            {
                if (mCodice != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Codice));
                    mCodice = value;
                    RaiseNotifyPropertyChanged(nameof(Codice));
                }
            }
        }

        [DataMember, Required]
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
        public string UnitaMisuraBase
        {
            get
            {
                return mUnitaMisuraBase;
            }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UnitaMisuraBase));
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged(nameof(UnitaMisuraBase));
                }
            }
        }

        /// <summary>
        /// As an enum, TipoFase always holds a value: the type's zero value until a setter runs.
        /// The setter compares the underlying numbers.
        /// </summary>
        [DataMember, Required]
        public TipoFaseProduzione TipoFase
        {
            get
            {
                return mTipoFase;
            }
            set
            {
                if (mTipoFase != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoFase));
                    mTipoFase = value;
                    RaiseNotifyPropertyChanged(nameof(TipoFase));
                }
            }
        }

        /// <summary>
        /// PkValue, EditValue and LabelValue are plain auto-properties with no notification, and
        /// this class never assigns them.
        /// </summary>
        public object PkValue { get; set; }

        public string EditValue { get; set; }

        public string LabelValue { get; set; }

        /// <summary>
        /// IsReadOnly has DataMember, but no setter in this class checks it before storing a value.
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; set; }
    }
}
