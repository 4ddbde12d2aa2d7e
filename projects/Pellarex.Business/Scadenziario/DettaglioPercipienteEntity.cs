/*
 * Holds twenty-four TextItem properties that are serialized as a data contract, and each property
 * raises change notifications. The properties fall into six families: ImportoEnasarco,
 * ImportoInail, ImportoInps, ImportoIrpef, EnasarcoPercipienti and EnasarcoAzienda. Each family
 * has four members: the item, its Label, a VB item and a VBLabel. Every setter follows the same
 * sequence: compare the incoming item with the stored one, and only when they differ raise the
 * inherited changing notification, store the value, then raise the changed notification.
 * Validation adds nothing beyond what AbstractModalEntity already does.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// The contract namespace is part of the serialized identity, so both ends of a
    /// DataContractSerializer exchange must use the same value, and changing it breaks
    /// compatibility with peers built against the current one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioPercipienteEntity : AbstractModalEntity
    {
        /// <summary>
        /// Backing fields start null because the constructor assigns none of them, so reading any
        /// property before it is set returns null. Within this class each field is written only
        /// through its setter, which keeps the notifications in step with the stored value.
        /// </summary>
        private TextItem mImportoEnasarco;
        private TextItem mImportoEnasarcoLabel;
        private TextItem mImportoEnasarcoVB;
        private TextItem mImportoEnasarcoVBLabel;
        private TextItem mImportoInail;
        private TextItem mImportoInailLabel;
        private TextItem mImportoInailVB;
        private TextItem mImportoInailVBLabel;
        private TextItem mImportoInps;
        private TextItem mImportoInpsLabel;
        private TextItem mImportoInpsVB;
        private TextItem mImportoInpsVBLabel;
        private TextItem mImportoIrpef;
        private TextItem mImportoIrpefLabel;
        private TextItem mImportoIrpefVB;
        private TextItem mImportoIrpefVBLabel;
        private TextItem mEnasarcoPercipienti;
        private TextItem mEnasarcoPercipientiLabel;
        private TextItem mEnasarcoPercipientiVB;
        private TextItem mEnasarcoPercipientiVBLabel;
        private TextItem mEnasarcoAzienda;
        private TextItem mEnasarcoAziendaLabel;
        private TextItem mEnasarcoAziendaVB;
        private TextItem mEnasarcoAziendaVBLabel;


        // default constructor
        public DettaglioPercipienteEntity()
          : base()
        {
        }

        /// <summary>
        /// With [DataMember] on the property rather than the field, DataContractSerializer writes
        /// through the setter, so deserializing an instance raises the changing and changed
        /// notifications for each non-null member it receives.
        /// </summary>
        [DataMember]
        public TextItem ImportoEnasarco
        {
            get { return this.mImportoEnasarco; }
            set
            {
                // This is TextItem's != operator as the language resolves it, and without an
                // overload on TextItem that means reference identity, so a different instance with
                // identical content still counts as a change. Assigning the instance already
                // stored, or null over null, raises nothing.
                if (this.mImportoEnasarco != value)
                {
                    // Changing is raised while the field still holds the old item, so a handler
                    // that reads ImportoEnasarco at this point sees the previous value.
                    this.RaiseNotifyPropertyChanging("ImportoEnasarco");
                    this.mImportoEnasarco = value;
                    // Changed follows the assignment, so handlers observe the new item. The name
                    // is a string literal, so renaming the property without updating it would
                    // notify under a stale name.
                    this.RaiseNotifyPropertyChanged("ImportoEnasarco");
                }
            }
        }

        /// <summary>
        /// The label is a separate property with its own guard, so replacing both an item and its
        /// label raises two independent pairs of notifications, one per property.
        /// </summary>
        [DataMember]
        public TextItem ImportoEnasarcoLabel
        {
            get { return this.mImportoEnasarcoLabel; }
            set
            {
                if (this.mImportoEnasarcoLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoEnasarcoLabel");
                    this.mImportoEnasarcoLabel = value;
                    this.RaiseNotifyPropertyChanged("ImportoEnasarcoLabel");
                }
            }
        }

        /// <summary>
        /// The VB variants keep their own backing fields, so setting ImportoEnasarco leaves
        /// ImportoEnasarcoVB untouched, and callers must assign both when both should change.
        /// </summary>
        [DataMember]
        public TextItem ImportoEnasarcoVB
        {
            get { return this.mImportoEnasarcoVB; }
            set
            {
                if (this.mImportoEnasarcoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoEnasarcoVB");
                    this.mImportoEnasarcoVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoEnasarcoVB");
                }
            }
        }

        [DataMember]
        public TextItem ImportoEnasarcoVBLabel
        {
            get { return this.mImportoEnasarcoVBLabel; }
            set
            {
                if (this.mImportoEnasarcoVBLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoEnasarcoVBLabel");
                    this.mImportoEnasarcoVBLabel = value;
                    this.RaiseNotifyPropertyChanged("ImportoEnasarcoVBLabel");
                }
            }
        }

        /// <summary>
        /// Worked trace for this setter: if the stored item is A, assigning B raises
        /// Changing("ImportoInail") while the getter still returns A, then Changed while it returns
        /// B. Assigning B again raises nothing.
        /// </summary>
        [DataMember]
        public TextItem ImportoInail
        {
            get { return this.mImportoInail; }
            set
            {
                if (this.mImportoInail != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoInail");
                    this.mImportoInail = value;
                    this.RaiseNotifyPropertyChanged("ImportoInail");
                }
            }
        }

        [DataMember]
        public TextItem ImportoInailLabel
        {
            get { return this.mImportoInailLabel; }
            set
            {
                if (this.mImportoInailLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoInailLabel");
                    this.mImportoInailLabel = value;
                    this.RaiseNotifyPropertyChanged("ImportoInailLabel");
                }
            }
        }

        [DataMember]
        public TextItem ImportoInailVB
        {
            get { return this.mImportoInailVB; }
            set
            {
                if (this.mImportoInailVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoInailVB");
                    this.mImportoInailVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoInailVB");
                }
            }
        }

        [DataMember]
        public TextItem ImportoInailVBLabel
        {
            get { return this.mImportoInailVBLabel; }
            set
            {
                if (this.mImportoInailVBLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoInailVBLabel");
                    this.mImportoInailVBLabel = value;
                    this.RaiseNotifyPropertyChanged("ImportoInailVBLabel");
                }
            }
        }

        /// <summary>
        /// Assigning null when an item is stored counts as a change, so both notifications fire and
        /// the getter returns null afterwards.
        /// </summary>
        [DataMember]
        public TextItem ImportoInps
        {
            get { return this.mImportoInps; }
            set
            {
                if (this.mImportoInps != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoInps");
                    this.mImportoInps = value;
                    this.RaiseNotifyPropertyChanged("ImportoInps");
                }
            }
        }

        [DataMember]
        public TextItem ImportoInpsLabel
        {
            get { return this.mImportoInpsLabel; }
            set
            {
                if (this.mImportoInpsLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoInpsLabel");
                    this.mImportoInpsLabel = value;
                    this.RaiseNotifyPropertyChanged("ImportoInpsLabel");
                }
            }
        }

        [DataMember]
        public TextItem ImportoInpsVB
        {
            get { return this.mImportoInpsVB; }
            set
            {
                if (this.mImportoInpsVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoInpsVB");
                    this.mImportoInpsVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoInpsVB");
                }
            }
        }

        [DataMember]
        public TextItem ImportoInpsVBLabel
        {
            get { return this.mImportoInpsVBLabel; }
            set
            {
                if (this.mImportoInpsVBLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoInpsVBLabel");
                    this.mImportoInpsVBLabel = value;
                    this.RaiseNotifyPropertyChanged("ImportoInpsVBLabel");
                }
            }
        }

        /// <summary>
        /// The setter performs no check on the item's content, so any TextItem is accepted and only
        /// identity against the stored one decides whether notifications fire.
        /// </summary>
        [DataMember]
        public TextItem ImportoIrpef
        {
            get { return this.mImportoIrpef; }
            set
            {
                if (this.mImportoIrpef != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoIrpef");
                    this.mImportoIrpef = value;
                    this.RaiseNotifyPropertyChanged("ImportoIrpef");
                }
            }
        }

        [DataMember]
        public TextItem ImportoIrpefLabel
        {
            get { return this.mImportoIrpefLabel; }
            set
            {
                if (this.mImportoIrpefLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoIrpefLabel");
                    this.mImportoIrpefLabel = value;
                    this.RaiseNotifyPropertyChanged("ImportoIrpefLabel");
                }
            }
        }

        [DataMember]
        public TextItem ImportoIrpefVB
        {
            get { return this.mImportoIrpefVB; }
            set
            {
                if (this.mImportoIrpefVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoIrpefVB");
                    this.mImportoIrpefVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoIrpefVB");
                }
            }
        }

        [DataMember]
        public TextItem ImportoIrpefVBLabel
        {
            get { return this.mImportoIrpefVBLabel; }
            set
            {
                if (this.mImportoIrpefVBLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoIrpefVBLabel");
                    this.mImportoIrpefVBLabel = value;
                    this.RaiseNotifyPropertyChanged("ImportoIrpefVBLabel");
                }
            }
        }

        /// <summary>
        /// EnasarcoPercipienti and EnasarcoAzienda reuse the four-member layout. Their names match
        /// decimal properties on ParametriScadenzeApertura, but this class holds TextItem objects
        /// and performs no conversion from those amounts.
        /// </summary>
        [DataMember]
        public TextItem EnasarcoPercipienti
        {
            get { return this.mEnasarcoPercipienti; }
            set
            {
                if (this.mEnasarcoPercipienti != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoPercipienti");
                    this.mEnasarcoPercipienti = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoPercipienti");
                }
            }
        }

        [DataMember]
        public TextItem EnasarcoPercipientiLabel
        {
            get { return this.mEnasarcoPercipientiLabel; }
            set
            {
                if (this.mEnasarcoPercipientiLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoPercipientiLabel");
                    this.mEnasarcoPercipientiLabel = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoPercipientiLabel");
                }
            }
        }

        [DataMember]
        public TextItem EnasarcoPercipientiVB
        {
            get { return this.mEnasarcoPercipientiVB; }
            set
            {
                if (this.mEnasarcoPercipientiVB != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoPercipientiVB");
                    this.mEnasarcoPercipientiVB = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoPercipientiVB");
                }
            }
        }

        [DataMember]
        public TextItem EnasarcoPercipientiVBLabel
        {
            get { return this.mEnasarcoPercipientiVBLabel; }
            set
            {
                if (this.mEnasarcoPercipientiVBLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoPercipientiVBLabel");
                    this.mEnasarcoPercipientiVBLabel = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoPercipientiVBLabel");
                }
            }
        }

        [DataMember]
        public TextItem EnasarcoAzienda
        {
            get { return this.mEnasarcoAzienda; }
            set
            {
                if (this.mEnasarcoAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoAzienda");
                    this.mEnasarcoAzienda = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoAzienda");
                }
            }
        }

        [DataMember]
        public TextItem EnasarcoAziendaLabel
        {
            get { return this.mEnasarcoAziendaLabel; }
            set
            {
                if (this.mEnasarcoAziendaLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoAziendaLabel");
                    this.mEnasarcoAziendaLabel = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoAziendaLabel");
                }
            }
        }

        [DataMember]
        public TextItem EnasarcoAziendaVB
        {
            get { return this.mEnasarcoAziendaVB; }
            set
            {
                if (this.mEnasarcoAziendaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoAziendaVB");
                    this.mEnasarcoAziendaVB = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoAziendaVB");
                }
            }
        }

        /// <summary>
        /// This is the last of the twenty-four properties. Any new one needs a backing field,
        /// [DataMember] so that it is serialized, and the same guard, changing, assign, changed
        /// sequence with a matching name string.
        /// </summary>
        [DataMember]
        public TextItem EnasarcoAziendaVBLabel
        {
            get { return this.mEnasarcoAziendaVBLabel; }
            set
            {
                if (this.mEnasarcoAziendaVBLabel != value)
                {
                    this.RaiseNotifyPropertyChanging("EnasarcoAziendaVBLabel");
                    this.mEnasarcoAziendaVBLabel = value;
                    this.RaiseNotifyPropertyChanged("EnasarcoAziendaVBLabel");
                }
            }
        }

        /// <summary>
        /// Overrides validation only to call the base implementation, so this entity adds no rules
        /// of its own and none of its twenty-four properties is checked for null or content.
        /// Whatever the base places in messageList is the whole result.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
