/*
 * Holds the agent-only data as one data-contract entity whose 20 properties all follow the same
 * pattern: the setter compares the backing field with the new value and, only on a difference,
 * raises the changing notification, writes the field, then raises the changed notification. Each
 * property also carries a Column attribute, and for several of them the column name differs from
 * the property name. Nothing here validates or normalises a value.
 * AnagraficaAgentiEntity.OnIsValid checks CapoArea, both commission rates and
 * IdAgenteConsolidamento. Its ImportAnagrafica passes this block to EntityMapper.Copy and then
 * marks it Added.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Qualita;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The agent-only fields, kept in their own row keyed by IdAnagrafica. Setters notify only on a
    /// real change. Strings compare ordinally, so null and "" differ, and so do "x" and "X".
    /// Decimals compare by value, so 10.0m replacing 10m raises nothing. DateTime compares ticks
    /// only, so a value that differs just in Kind raises nothing either.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AltriDatiAgente : AbstractUpdatableEntity
    {
        /// <summary>
        /// Starts as null, so a first assignment of an empty string still counts as a change and
        /// raises both notifications.
        /// </summary>
        private string mCategoriaAgente;
        /// <summary>
        /// Stored in column CodCatAgente.
        /// </summary>
        [DataMember, Column(Name = "CodCatAgente")]
        public string CategoriaAgente
        {
            // Returns the field as stored, with no trimming or defaulting, so a null assigned
            // earlier comes back as null.
            get { return mCategoriaAgente; }
            set
            {
                // This guard keeps repeated assignments of an equal value silent. Without it,
                // every set would raise both notifications even when nothing changed.
                if (mCategoriaAgente != value)
                {
                    // Changing is raised before the write, so a listener at that point still reads
                    // the old value through the getter. Changed follows the write, when the getter
                    // returns the new one.
                    RaiseNotifyPropertyChanging(nameof(CategoriaAgente));
                    mCategoriaAgente = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaAgente));
                }
            }
        }

        /// <summary>
        /// Validation does not touch this date.
        /// </summary>
        private DateTime mFineValidita;
        /// <summary>
        /// DataMember sits on the property, not the field, so the data contract serializer writes
        /// through this setter. Deserializing a date that differs from the default therefore runs
        /// the change check and both notification calls.
        /// </summary>
        [DataMember, Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return mFineValidita; }
            set
            {
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FineValidita));
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged(nameof(FineValidita));
                }
            }
        }

        /// <summary>
        /// Links the row to its agent. The value is copied as-is when the block is imported from
        /// another registry type.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// The checks in AnagraficaAgentiEntity.OnIsValid compare against the owning entity's
        /// IdAnagrafica, not this field. AggiornaDettagli also stamps detail rows with the entity's
        /// value.
        /// </summary>
        [DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// Holds the registry id of another entry and maps to column IdCapoArea. OnIsValid rejects
        /// a value equal to the agent's own IdAnagrafica.
        /// </summary>
        private int mCapoArea;
        /// <summary>
        /// An unset value is 0. If the owning agent's IdAnagrafica is also still 0, the
        /// self-reference check fails, because 0 equals 0.
        /// </summary>
        [DataMember, Column(Name = "IdCapoArea")]
        public int CapoArea
        {
            get { return mCapoArea; }
            set
            {
                if (mCapoArea != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CapoArea));
                    mCapoArea = value;
                    RaiseNotifyPropertyChanged(nameof(CapoArea));
                }
            }
        }

        /// <summary>
        /// A percentage that must lie in -100..100 inclusive. For example, 5.5 passes and 150 is
        /// rejected by OnIsValid.
        /// </summary>
        private decimal mProvvigioneCapoArea;
        /// <summary>
        /// The setter does not clamp. A value such as -100.5 is stored as given and is flagged only
        /// when OnIsValid runs.
        /// </summary>
        [DataMember, Column(Name = "PercProvvCapoArea")]
        public decimal ProvvigioneCapoArea
        {
            get { return mProvvigioneCapoArea; }
            set
            {
                if (mProvvigioneCapoArea != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ProvvigioneCapoArea));
                    mProvvigioneCapoArea = value;
                    RaiseNotifyPropertyChanged(nameof(ProvvigioneCapoArea));
                }
            }
        }

        /// <summary>
        /// The same -100..100 inclusive rule applies as for the area-manager rate. It maps to
        /// column PercProvvStd.
        /// </summary>
        private decimal mProvvigioneStandard;
        /// <summary>
        /// OnIsValid checks this rate and the area-manager rate separately, so one agent can get
        /// both range errors at once.
        /// </summary>
        [DataMember, Column(Name = "PercProvvStd")]
        public decimal ProvvigioneStandard
        {
            get { return mProvvigioneStandard; }
            set
            {
                if (mProvvigioneStandard != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ProvvigioneStandard));
                    mProvvigioneStandard = value;
                    RaiseNotifyPropertyChanged(nameof(ProvvigioneStandard));
                }
            }
        }

        /// <summary>
        /// Maps to column ProvvSuFatturato.
        /// </summary>
        private bool mProvvigioneFatturato;
        /// <summary>
        /// Validation does not read this flag, and nothing ties it to the two rate fields.
        /// </summary>
        [DataMember, Column(Name = "ProvvSuFatturato")]
        public bool ProvvigioneFatturato
        {
            get { return mProvvigioneFatturato; }
            set
            {
                if (mProvvigioneFatturato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ProvvigioneFatturato));
                    mProvvigioneFatturato = value;
                    RaiseNotifyPropertyChanged(nameof(ProvvigioneFatturato));
                }
            }
        }

        /// <summary>
        /// A new instance holds the enum's zero value, whether or not a named member has that
        /// value.
        /// </summary>
        private TipoLiquidazioneProvvigione mTipoLiquidazioneProvvigione;
        [DataMember, Column(Name = "TipoLiquidazioneProvvigione")]
        public TipoLiquidazioneProvvigione TipoLiquidazioneProvvigione
        {
            get { return mTipoLiquidazioneProvvigione; }
            set
            {
                if (mTipoLiquidazioneProvvigione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoLiquidazioneProvvigione));
                    mTipoLiquidazioneProvvigione = value;
                    RaiseNotifyPropertyChanged(nameof(TipoLiquidazioneProvvigione));
                }
            }
        }

        /// <summary>
        /// Compared ordinally like the other strings. For example, "A01" and "A01 " count as
        /// different values, so adding a trailing space raises the notifications.
        /// </summary>
        private string mVecchioCodice;
        [DataMember, Column(Name = "VecchioCodice")]
        public string VecchioCodice
        {
            get { return mVecchioCodice; }
            set
            {
                if (mVecchioCodice != value)
                {
                    RaiseNotifyPropertyChanging(nameof(VecchioCodice));
                    mVecchioCodice = value;
                    RaiseNotifyPropertyChanged(nameof(VecchioCodice));
                }
            }
        }

        /// <summary>
        /// Defaults to 0. The setter accepts any int and does not check that it refers to an
        /// existing entry.
        /// </summary>
        private int mIdFornitore;
        [DataMember, Column(Name = "IdFornitore")]
        public int IdFornitore
        {
            get { return mIdFornitore; }
            set
            {
                if (mIdFornitore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdFornitore));
                    mIdFornitore = value;
                    RaiseNotifyPropertyChanged(nameof(IdFornitore));
                }
            }
        }

        /// <summary>
        /// Compared ordinally, so assigning null after an empty string, or the reverse, counts as a
        /// change.
        /// </summary>
        private string mMatricola;
        [DataMember, Column(Name = "Matricola")]
        public string Matricola
        {
            get { return mMatricola; }
            set
            {
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Matricola));
                    mMatricola = value;
                    RaiseNotifyPropertyChanged(nameof(Matricola));
                }
            }
        }

        /// <summary>
        /// When the licence module is enabled, this must differ from the agent's own IdAnagrafica.
        /// </summary>
        private int mIdAgenteConsolidamento;
        /// <summary>
        /// When that licence module is off, this field is not checked at all and may equal the
        /// agent's id. When the module is on, a default 0 paired with an agent id of 0 is reported.
        /// </summary>
        [DataMember, Column(Name = "IdAgenteConsolidamento")]
        public int IdAgenteConsolidamento
        {
            get { return mIdAgenteConsolidamento; }
            set
            {
                if (mIdAgenteConsolidamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAgenteConsolidamento));
                    mIdAgenteConsolidamento = value;
                    RaiseNotifyPropertyChanged(nameof(IdAgenteConsolidamento));
                }
            }
        }

        /// <summary>
        /// The setter accepts any value of the enum type, including numbers with no named member,
        /// because C# does not range-check enum assignments.
        /// </summary>
        private TipoPeriodicitaIntrastat mPeriodicita;
        [DataMember, Column(Name = "Periodicita")]
        public TipoPeriodicitaIntrastat Periodicita
        {
            get { return mPeriodicita; }
            set
            {
                if (mPeriodicita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Periodicita));
                    mPeriodicita = value;
                    RaiseNotifyPropertyChanged(nameof(Periodicita));
                }
            }
        }

        private bool mEsclusodaEnasarco;
        /// <summary>
        /// Here the column name matches the property name exactly, so renaming the property would
        /// not move the column unless the attribute changes too.
        /// </summary>
        [DataMember, Column(Name = "EsclusodaEnasarco")]
        public bool EsclusodaEnasarco
        {
            get { return mEsclusodaEnasarco; }
            set
            {
                if (mEsclusodaEnasarco != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EsclusodaEnasarco));
                    mEsclusodaEnasarco = value;
                    RaiseNotifyPropertyChanged(nameof(EsclusodaEnasarco));
                }
            }
        }

        /// <summary>
        /// Maps to column EnabledSOL.
        /// </summary>
        private bool mAbilitatoSOL;
        [DataMember, Column(Name = "EnabledSOL")]
        public bool AbilitatoSOL
        {
            get { return mAbilitatoSOL; }
            set
            {
                if (mAbilitatoSOL != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AbilitatoSOL));
                    mAbilitatoSOL = value;
                    RaiseNotifyPropertyChanged(nameof(AbilitatoSOL));
                }
            }
        }

        /// <summary>
        /// Enum comparison uses the underlying number, so two members that share a value would not
        /// raise a change when swapped.
        /// </summary>
        private TipoClassificazioneArticoli mTipoClassificazioneArticoli;
        [DataMember, Column(Name = "TipoClassificazioneArticoli")]
        public TipoClassificazioneArticoli TipoClassificazioneArticoli
        {
            get { return mTipoClassificazioneArticoli; }
            set
            {
                if (mTipoClassificazioneArticoli != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoClassificazioneArticoli));
                    mTipoClassificazioneArticoli = value;
                    RaiseNotifyPropertyChanged(nameof(TipoClassificazioneArticoli));
                }
            }
        }

        /// <summary>
        /// Defaults to 0, and the setter applies no range or existence check.
        /// </summary>
        private int mScheduleID;
        [DataMember, Column(Name = "ScheduleID")]
        public int ScheduleID
        {
            get { return mScheduleID; }
            set
            {
                if (mScheduleID != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ScheduleID));
                    mScheduleID = value;
                    RaiseNotifyPropertyChanged(nameof(ScheduleID));
                }
            }
        }

        private int mIdTemplateAttivita;
        /// <summary>
        /// The attribute spacing differs from the other properties, but the named argument Name is
        /// the same.
        /// </summary>
        [DataMember, Column(Name= "IdTemplateAttivita")]
        public int IdTemplateAttivita
        {
            get { return mIdTemplateAttivita; }
            set
            {
                if (mIdTemplateAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdTemplateAttivita));
                    mIdTemplateAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(IdTemplateAttivita));
                }
            }
        }

        /// <summary>
        /// Like the activity template id, this field is not read by validation, and 0 is simply
        /// stored.
        /// </summary>
        private int mIdTemplateOpportunita;
        [DataMember, Column(Name = "IdTemplateOpportunita")]
        public int IdTemplateOpportunita
        {
            get { return mIdTemplateOpportunita; }
            set
            {
                if (mIdTemplateOpportunita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdTemplateOpportunita));
                    mIdTemplateOpportunita = value;
                    RaiseNotifyPropertyChanged(nameof(IdTemplateOpportunita));
                }
            }
        }

        /// <summary>
        /// Backing field for Operatore, written only through the setter below, so every change
        /// passes the equality guard.
        /// </summary>
        private string mOperatore;
        /// <summary>
        /// Stored in column CodOperaio, not under the property name.
        /// </summary>
        [DataMember, Column(Name = "CodOperaio")]
        public string Operatore
        {
            get { return mOperatore; }
            set
            {
                if (mOperatore != value)
                {
                    // nameof yields "Operatore", so listeners receive the property name even
                    // though the column is CodOperaio. The same holds for every property here
                    // whose column name differs.
                    RaiseNotifyPropertyChanging(nameof(Operatore));
                    mOperatore = value;
                    RaiseNotifyPropertyChanged(nameof(Operatore));
                }
            }
        }

    }
}
