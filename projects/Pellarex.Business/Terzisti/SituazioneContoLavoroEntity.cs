/*
 * Carries the filter parameters of a report on top of CategorieArticoliRptEntity: one of four
 * report kinds, an article code range, a description, a validity-date switch, an anagrafica id, a
 * registration date and a MagazzinoDaAggiornare flag. Every setter returns early on an equal
 * value; otherwise it raises the changing notification, stores the value and raises the changed
 * notification. Validation runs the base checks and then normalizes the article range.
 * MagazzinoDaAggiornare stays false until SetEsercizio or a caller assigns it.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Interfaces;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Terzisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SituazioneContoLavoroEntity : CategorieArticoliRptEntity
    {
        #region Membri Privati

        private TipoReportSituazioneContoLavoro mTipoReport;

        private string mArticoloDa;

        private string mArticoloA;

        private string mDescrizione;

        private bool mConsideraDateValidita;

        private int mIdAnagrafica;

        private DateTime mDataRegistrazione;

        private bool mMagazzinoDaAggiornare;

        /// <summary>
        /// Lets a single article be entered in either box. When ArticoloDa is null, empty or
        /// whitespace and ArticoloA holds text, that text moves to ArticoloDa and ArticoloA becomes
        /// null. For example, Da = "  " and A = "X100" gives Da = "X100" and A = null, while Da =
        /// "A1" with A = "" is left unchanged, and so are two blank values. The move goes through
        /// the setters, so validation itself changes the entity and raises notifications. The base
        /// checks run first, on the values as entered.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (string.IsNullOrWhiteSpace(this.ArticoloDa))
            {
                if (!string.IsNullOrWhiteSpace(this.ArticoloA))
                {
                    this.ArticoloDa = this.ArticoloA;
                    this.ArticoloA = null;
                }
            }

        }
        #endregion

        #region Enumerazione

        /// <summary>
        /// Values are fixed explicitly, and 0 is the field default, so a new entity reports
        /// SituazioneContoLavoroPerArticolo until TipoReport is set.
        /// </summary>
        public enum TipoReportSituazioneContoLavoro
        { 
            SituazioneContoLavoroPerArticolo = 0,

            SituazioneContoLavoroPerTerzista = 1,
            MateriePrimeAutomatico = 2,
            MateriePrimeManuale = 3
        }
        #endregion
        #region Proprietà

        [DataMember]
        public TipoReportSituazioneContoLavoro TipoReport
        {
            get { return this.mTipoReport; }
            set
            {
                if (this.mTipoReport == value) return;
                this.RaiseNotifyPropertyChanging("TipoReport");
                this.mTipoReport = value;
                this.RaiseNotifyPropertyChanged("TipoReport");
            }
        }

        /// <summary>
        /// StringLen(50) declares a limit, but the setter itself stores a string of any length,
        /// including null.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get => mArticoloDa;
            set
            {
                if (this.mArticoloDa == value) return;
                this.RaiseNotifyPropertyChanging("ArticoloDa");
                this.mArticoloDa = value;
                this.RaiseNotifyPropertyChanged("ArticoloDa");
            }
        }

        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get => mArticoloA;
            set
            {
                if (this.mArticoloA == value) return;
                this.RaiseNotifyPropertyChanging("ArticoloA");
                this.mArticoloA = value;
                this.RaiseNotifyPropertyChanged("ArticoloA");
            }
        }

        /// <summary>
        /// Descrizione, ConsideraDateValidita, IdAnagrafica and DataRegistrazione belong to the
        /// LocationParameters data-parameter group; TipoReport, the article range and
        /// MagazzinoDaAggiornare do not.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [StringLen(1024)]
        public string Descrizione
        {
            get => this.mDescrizione;
            set
            {
                if (this.mDescrizione == value) return;
                this.RaiseNotifyPropertyChanging("Descrizione");
                this.mDescrizione = value;
                this.RaiseNotifyPropertyChanged("Descrizione");
            }
        }
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraDateValidita
        {
            get => this.mConsideraDateValidita;
            set
            {
                if (this.mConsideraDateValidita == value) return;
                this.RaiseNotifyPropertyChanging("ConsideraDateValidita");
                this.mConsideraDateValidita = value;
                this.RaiseNotifyPropertyChanged("ConsideraDateValidita");
            }
        }

        /// <summary>
        /// Overrides the base IdAnagrafica with its own backing field. Reads and writes made
        /// through a base-typed reference use this field rather than any storage the base class
        /// keeps.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [MapInputProperty()]
        public override int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica == value) return;
                this.RaiseNotifyPropertyChanging("IdAnagrafica");
                this.mIdAnagrafica = value;
                this.RaiseNotifyPropertyChanged("IdAnagrafica");
            }
        }

        /// <summary>
        /// Exposed as data parameter DataDisponibile rather than under its property name, with
        /// AppDate as its dynamic default; a new entity's field holds DateTime.MinValue until a
        /// value is assigned.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataDisponibile")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                if (this.mDataRegistrazione == value) return;
                this.RaiseNotifyPropertyChanging("DataRegistrazione");
                this.mDataRegistrazione = value;
                this.RaiseNotifyPropertyChanged("DataRegistrazione");
            }
        }

        /// <summary>
        /// Complementare al flag sull'esercizio, serve per stabilire se il report debba considerare il magazzino aggiornato.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool MagazzinoDaAggiornare
        {
            get { return this.mMagazzinoDaAggiornare; }
            set
            {
                if (this.mMagazzinoDaAggiornare == value) return;
                this.RaiseNotifyPropertyChanging("MagazzinoDaAggiornare");
                this.mMagazzinoDaAggiornare = value;
                this.RaiseNotifyPropertyChanged("MagazzinoDaAggiornare");
            }
        }

        #endregion

        #region Metodi Pubblici

        /// <summary>
        /// Copies only the MagazzinoDaAggiornare flag from the given Esercizio. The esercizio
        /// argument must not be null, or reading the property throws NullReferenceException. An
        /// equal value raises no notification.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }

        #endregion
    }
}
