/*
 * Holds a staff role record with its hourly cost and default analytic account codes, plus the
 * grading rows and the activity and time-regime rows attached to each grading row. The entity
 * keeps two row collections: RigheRuoliAttivitaTotali holds the activity rows of every grading
 * row, while RigheRuoliAttivita holds the rows of the grading row currently being edited.
 * SetRigheInquadramento and DeleteRigaInquadramento update both collections, and
 * GetRigheAttivitaRegimeOrario reads one grading row's slice back from the full list.
 * SetCodiceRuolo copies the role code onto the rows of the full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public  class RuoliPersonaleEntity : AbstractCardEntity
    {
        #region Data Members & Properties
        private string mRuolo;
        [DataMember]
        [Column(Name = "CodRuolo")]
        public string Ruolo
        {
            get { return this.mRuolo; }
            // Every mapped property in this file uses this setter pattern. The != check skips both
            // notifications when the value is equal. The changing notification fires before the
            // field is written, so a listener at that point still reads the old value.
            set
            {
                if (this.mRuolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Ruolo");
                    this.mRuolo = value;
                    this.RaiseNotifyPropertyChanged("Ruolo");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Stored as decimal, so amounts such as 12.35 keep exact decimal digits. Per-row hourly
        /// costs and revenues live separately on RigaRuoloAttivitaRegimeOrario.
        /// </summary>
        private decimal mCostoOrario;
        [DataMember]
        [Column(Name = "CostoOrario")]
        public decimal CostoOrario
        {
            get { return this.mCostoOrario; }
            set
            {
                if (this.mCostoOrario != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoOrario");
                    this.mCostoOrario = value;
                    this.RaiseNotifyPropertyChanged("CostoOrario");
                }
            }
        }



        /// <summary>
        /// The four account properties map to columns whose names differ from the property names;
        /// this one maps to CodContoANAManodoperaDefault. Anything working directly on the table
        /// must use the column names.
        /// </summary>
        private string mContoAnaliticoCommessa;
        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefault")]
        public string ContoAnaliticoCommessa
        {
            get { return this.mContoAnaliticoCommessa; }
            set
            {
                if (this.mContoAnaliticoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
                    this.mContoAnaliticoCommessa = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
                }
            }
        }

        private string mContoAnaliticoCdc;
        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefaultCdc")]
        public string ContoAnaliticoCdc
        {
            get { return this.mContoAnaliticoCdc; }
            set
            {
                if (this.mContoAnaliticoCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
                    this.mContoAnaliticoCdc = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
                }
            }
        }


        private string mContoAnaliticoCommessaRicavo;
        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefaultRicavo")]
        public string ContoAnaliticoCommessaRicavo
        {
            get { return this.mContoAnaliticoCommessaRicavo; }
            set
            {
                if (this.mContoAnaliticoCommessaRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCommessaRicavo");
                    this.mContoAnaliticoCommessaRicavo = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCommessaRicavo");
                }
            }
        }

        private string mContoAnaliticoCdcRicavo;
        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefaultCdcRicavo")]
        public string ContoAnaliticoCdcRicavo
        {
            get { return this.mContoAnaliticoCdcRicavo; }
            set
            {
                if (this.mContoAnaliticoCdcRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcRicavo");
                    this.mContoAnaliticoCdcRicavo = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcRicavo");
                }
            }
        }


        /// <summary>
        /// Auto-property without the notification pattern, so changing it raises no change events.
        /// It also has no Column attribute, unlike the properties above.
        /// </summary>
        [DataMember]
        public bool AbilitaDataFineValidita { get; set; }


        /// <summary>
        /// Not created by the constructor, so it stays null until it is assigned or filled by
        /// deserialization.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaInquadramento> RigheInquadramento { get; set; }

        [DataMember]
        public ObservableList<RigaRuoloAttivitaRegimeOrario> RigheRuoliAttivita { get; set; }


        /// <summary>
        /// The setter is protected, so outside code can replace this list only through
        /// SetRigheRegimeOrario.
        /// </summary>
        [DataMember]
        public List<RigaRuoloAttivitaRegimeOrario> RigheRuoliAttivitaTotali { get; protected set; }

        #endregion

        public RuoliPersonaleEntity()
        {
            RigheRuoliAttivitaTotali = new List<RigaRuoloAttivitaRegimeOrario>();
            // The property is still null at this point, so the ?? always creates a new list here.
            RigheRuoliAttivita = RigheRuoliAttivita ?? new ObservableList<RigaRuoloAttivitaRegimeOrario>();
        }

        /// <summary>
        /// Adds no entity-level messages, so this check passes whatever the fields hold.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Replaces one grading row's slice of the full list with the given rows. It then shows
        /// those same rows in the visible list.
        /// </summary>
        public void SetRigheInquadramento(RigaInquadramento rigaInquadramento,List<RigaRuoloAttivitaRegimeOrario> righeRuoloAttivitaRegimeOrario)
        {
            // Matches on both keys. For example, with a grading row of IdInquadramento 3 and
            // IdRiga 2, the stored rows (3,2), (3,5) and (4,2) become (3,5) and (4,2) before the
            // new rows are appended.
            RigheRuoliAttivitaTotali.RemoveAll(p => p.IdInquadramento == rigaInquadramento.IdInquadramento && p.IdRiga == rigaInquadramento.IdRiga);
            RigheRuoliAttivitaTotali.AddRange(righeRuoloAttivitaRegimeOrario);
            // The visible list is emptied first, so afterwards it holds only the rows passed to
            // this call.
            RigheRuoliAttivita.Clear();
            foreach (var r in righeRuoloAttivitaRegimeOrario)
            {
                // These are the same object references just added to the full list, so setting
                // IdRiga here also updates them there. IdInquadramento is not assigned here.
                // GetRigheAttivitaRegimeOrario therefore finds these rows only if the caller has
                // already set it to the grading row's value.
                r.IdRiga = rigaInquadramento.IdRiga;
                RigheRuoliAttivita.Add(r);
            }
            
               
        }


        /// <summary>
        /// Returns a new list, so adding to or removing from the result leaves the full list
        /// unchanged. The row objects themselves are shared, so editing a row changes it in both
        /// lists.
        /// </summary>
        public  List<RigaRuoloAttivitaRegimeOrario> GetRigheAttivitaRegimeOrario(RigaInquadramento rigaInquadramento)
        {
            return RigheRuoliAttivitaTotali.Where(p => p.IdInquadramento == rigaInquadramento.IdInquadramento && p.IdRiga == rigaInquadramento.IdRiga).ToList();
        }

        /// <summary>
        /// Keeps the caller's list instance instead of copying it. Later SetRigheInquadramento and
        /// DeleteRigaInquadramento calls therefore modify that same list, and a null argument makes
        /// those later calls throw.
        /// </summary>
        public void SetRigheRegimeOrario(List<RigaRuoloAttivitaRegimeOrario>  righeAttivitaRegimeOrario)
        {
            RigheRuoliAttivitaTotali = righeAttivitaRegimeOrario;
        }

        /// <summary>
        /// Rows added after this call keep whatever CodRuolo they already had. Call it once Ruolo
        /// and the rows have their final values.
        /// </summary>
        public void SetCodiceRuolo()
        {
            foreach (var p in RigheRuoliAttivitaTotali)
            {
                p.CodRuolo = Ruolo;
            }
        }

        /// <summary>
        /// Matches on IdInquadramento and IdRiga, like SetRigheInquadramento, so only the rows of
        /// the deleted grading row are removed.
        /// </summary>
        public void DeleteRigaInquadramento(RigaInquadramento rigaInquadramento)
        {
            RigheRuoliAttivitaTotali.RemoveAll(p => p.IdInquadramento == rigaInquadramento.IdInquadramento && p.IdRiga == rigaInquadramento.IdRiga);
            // Empties the visible list entirely, whichever grading row it was showing.
            RigheRuoliAttivita.Clear();
        }
    }

    /// <summary>
    /// A grading row of a role. The row-matching methods of RuoliPersonaleEntity identify it by
    /// IdInquadramento together with IdRiga.
    /// </summary>
    [DataContract]
    public class RigaInquadramento : AbstractUpdatableEntity
    {
        private string mCodRuolo;
        [DataMember]
        [Column(Name = "CodRuolo")]
        public string CodRuolo
        {
            get { return this.mCodRuolo; }
            set
            {
                if (this.mCodRuolo != value)
                {
                    this.RaiseNotifyPropertyChanging("CodRuolo");
                    this.mCodRuolo = value;
                    this.RaiseNotifyPropertyChanged("CodRuolo");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }


        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return this.mNrRiga; }
            set
            {
                if (this.mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        private int mIdInquadramento;
        [DataMember]
        [Column(Name = "IdInquadramento")]
        public int IdInquadramento
        {
            get { return this.mIdInquadramento; }
            set
            {
                if (this.mIdInquadramento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdInquadramento");
                    this.mIdInquadramento = value;
                    this.RaiseNotifyPropertyChanged("IdInquadramento");
                }
            }
        }

        /// <summary>
        /// Exposed as DescrizioneInquadramento but mapped to the column named Descrizione.
        /// </summary>
        private string mDescrizioneInquadramento;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string DescrizioneInquadramento
        {
            get { return this.mDescrizioneInquadramento; }
            set
            {
                if (this.mDescrizioneInquadramento != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneInquadramento");
                    this.mDescrizioneInquadramento = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneInquadramento");
                }
            }
        }

        /// <summary>
        /// A non-nullable DateTime, so an end date that was never set reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        private DateTime mFineValidita;
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return this.mFineValidita; }
            set
            {
                if (this.mFineValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("FineValidita");
                    this.mFineValidita = value;
                    this.RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }


    }

    /// <summary>
    /// One activity and time-regime row with its hourly cost and revenue, attached to a grading row
    /// through IdInquadramento and IdRiga.
    /// </summary>
    [DataContract]
    public class RigaRuoloAttivitaRegimeOrario : AbstractUpdatableEntity
    {
        #region Data Members & Properties
        private string mCodRuolo;
        [DataMember]
        [Column(Name = "CodRuolo")]
        public string CodRuolo
        {
            get { return this.mCodRuolo; }
            set
            {
                if (this.mCodRuolo != value)
                {
                    this.RaiseNotifyPropertyChanging("CodRuolo");
                    this.mCodRuolo = value;
                    this.RaiseNotifyPropertyChanged("CodRuolo");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mIdInquadramento;
        [DataMember]
        [Column(Name = "IdInquadramento")]
        public int IdInquadramento
        {
            get { return this.mIdInquadramento; }
            set
            {
                if (this.mIdInquadramento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdInquadramento");
                    this.mIdInquadramento = value;
                    this.RaiseNotifyPropertyChanged("IdInquadramento");
                }
            }
        }

        /// <summary>
        /// The methods of RuoliPersonaleEntity match rows on IdInquadramento and IdRiga, not on
        /// this property. Its change notifications carry the name IdRIgaInquadramento as written.
        /// </summary>
        private int mIdRIgaInquadramento;
        [DataMember]
        [Column(Name = "IdRIgaInquadramento")]
        public int IdRigaInquadramento
        {
            get { return this.mIdRIgaInquadramento; }
            set
            {
                if (this.mIdRIgaInquadramento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRIgaInquadramento");
                    this.mIdRIgaInquadramento = value;
                    this.RaiseNotifyPropertyChanged("IdRIgaInquadramento");
                }
            }
        }

        private decimal mCostoOrario;
        [DataMember]
        [Column(Name = "CostoOrario")]
        public decimal CostoOrario
        {
            get { return this.mCostoOrario; }
            set
            {
                if (this.mCostoOrario != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoOrario");
                    this.mCostoOrario = value;
                    this.RaiseNotifyPropertyChanged("CostoOrario");
                }
            }
        }

        /// <summary>
        /// Kept next to CostoOrario, so each row carries both its cost and its revenue per hour.
        /// </summary>
        private decimal mRicavoOrario;
        [DataMember]
        [Column(Name = "RicavoOrario")]
        public decimal RicavoOrario
        {
            get { return this.mRicavoOrario; }
            set
            {
                if (this.mRicavoOrario != value)
                {
                    this.RaiseNotifyPropertyChanging("RicavoOrario");
                    this.mRicavoOrario = value;
                    this.RaiseNotifyPropertyChanged("RicavoOrario");
                }
            }
        }



        /// <summary>
        /// Exposed as RegimeOrario but mapped to the column CodRegimeOrario.
        /// DescrizioneRegimeOrario below maps to Descrizione.
        /// </summary>
        private string mRegimeOrario;
        [DataMember]
        [Column(Name = "CodRegimeOrario")]
        public string RegimeOrario
        {
            get { return this.mRegimeOrario; }
            set
            {
                if (this.mRegimeOrario != value)
                {
                    this.RaiseNotifyPropertyChanging("RegimeOrario");
                    this.mRegimeOrario = value;
                    this.RaiseNotifyPropertyChanged("RegimeOrario");
                }
            }
        }

        private string mDescrizioneRegimeOrario;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string DescrizioneRegimeOrario
        {
            get { return this.mDescrizioneRegimeOrario; }
            set
            {
                if (this.mDescrizioneRegimeOrario != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneRegimeOrario");
                    this.mDescrizioneRegimeOrario = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneRegimeOrario");
                }
            }
        }
        #endregion

    }

}
