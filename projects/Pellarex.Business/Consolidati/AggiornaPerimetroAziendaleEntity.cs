/*
 * Carries the inputs and working lists for updating a perimeter from an imported file: the file
 * path, a flag, the rows read for import, the perimeter rows already present and the rows marked
 * for deletion. PercorsoNomeFile and the three lists call RaiseNotifyPropertyChanging before and
 * RaiseNotifyPropertyChanged after storing a new value, and skip both when the value is unchanged.
 * RigaPerimetroImportatoBase is the shape of one imported row; it maps each property to a column
 * and caps the length of its strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AggiornaPerimetroAziendaleEntity : AbstractActionViewEntity
    {
        private const int LUNGHEZZA_CAMPO = 10;

        /// <summary>
        /// Adds nothing to messageList, so this override contributes no checks beyond those the
        /// base class and attributes apply.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        private string mPercorsoNomeFile;
        [DataMember]
        [Column(Name = "PercorsoNomeFile")]
        [Required]
        public string PercorsoNomeFile
        {
            get => mPercorsoNomeFile;

            set
            {
                // String comparison is by value: assigning an equal string raises no
                // notifications, while going from null to an empty string counts as a change.
                if (mPercorsoNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoNomeFile");
                    mPercorsoNomeFile = value;
                    RaiseNotifyPropertyChanged("PercorsoNomeFile");
                }
            }
        }

        /// <summary>
        /// Unlike the properties around them, FileName and AziendaMovimentata are auto-properties
        /// and raise no change notifications when set.
        /// </summary>
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public bool AziendaMovimentata { get; set; }

        private List<RigaPerimetroImportatoBase> mRighePerimetroDaImportare;
        [DataMember]
        public List<RigaPerimetroImportatoBase> RighePerimetroDaImportare
        {
            get => mRighePerimetroDaImportare;

            set
            {
                // Lists compare by reference, so assigning the same instance again does nothing,
                // and adding or removing items in the current list raises nothing here.
                if (mRighePerimetroDaImportare != value)
                {
                    RaiseNotifyPropertyChanging("RighePerimetroDaImportare");
                    mRighePerimetroDaImportare = value;
                    RaiseNotifyPropertyChanged("RighePerimetroDaImportare");
                }
            }
        }

        private List<PerimetroConsolidamento> mRighePerimetroEsistenti;
        [DataMember]
        public List<PerimetroConsolidamento> RighePerimetroEsistenti
        {
            get => mRighePerimetroEsistenti;

            set
            {
                if (mRighePerimetroEsistenti != value)
                {
                    RaiseNotifyPropertyChanging("RighePerimetroEsistenti");
                    mRighePerimetroEsistenti = value;
                    RaiseNotifyPropertyChanged("RighePerimetroEsistenti");
                }
            }
        }
        private List<RigaPerimetroImportatoBase> mRigheDaCancellare;
        [DataMember]
        public List<RigaPerimetroImportatoBase> RigheDaCancellare
        {
            get => mRigheDaCancellare;

            set
            {
                if (mRigheDaCancellare != value)
                {
                    RaiseNotifyPropertyChanging("RigheDaCancellare");
                    mRigheDaCancellare = value;
                    RaiseNotifyPropertyChanged("RigheDaCancellare");
                }
            }
        }
    }

    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaPerimetroImportatoBase : AbstractTempTableItem
    {
        /// <summary>
        /// CodAzienda allows up to 20 characters, Descrizione 40 and UtenteInserimento 30, per the
        /// StringLen attributes.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAzienda")]
        [StringLen(20)]
        public string CodAzienda { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(40)]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita { get; set; }

        [DataMember]
        [Column(Name = "DataInserimento")]
        public DateTime DataInserimento { get; set; }

        [DataMember]
        [Column(Name = "UtenteInserimento")]
        [StringLen(30)]
        public string UtenteInserimento { get; set; }
    }
}
