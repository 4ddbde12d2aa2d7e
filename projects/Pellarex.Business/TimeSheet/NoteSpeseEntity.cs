/*
 * Holds one expense note: header fields, its expense rows in RigheNoteSpese, and the lookup
 * objects the caller injects through the Set methods. OnIsValid reads CausaleMovimentoAnaliticoEDI
 * to decide which analytic fields each row must carry, so the cause should be set before
 * validating. Row edits go through helpers: CalcolaRimborsoKM and CalcolaTotale keep Totale equal
 * to the sum of row amounts. SetTrasferta, SetCommessa, SetCentroDiCosto and the sub-level setters
 * copy lookup data into a row, and GetParametriRiga builds a parameter object from a row plus
 * header values. The constructor does not assign RigheNoteSpese, so it must be set before
 * validation or totals run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Analitica;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Serialized under a fixed data contract namespace, so renaming the namespace would break the
    /// contract with existing clients.
    /// </summary>
    [DataContract(Namespace = @"http://www.pellarex.example/entity")]
    public class NoteSpeseEntity : AbstractCardEntity
    {
        #region Data member fields

        /// <summary>
        /// Backing fields for the column-mapped properties below; each setter raises its changing
        /// and changed notifications only when the new value differs from the stored one.
        /// </summary>
        private int mIdNotaSpese;
        private DateTime mDataDocumento;
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private string mDescrizione;
        private string mNumeroDocumento;
        private string mClasse;
        private string mOperaio;
        private string mCausaleAnalitica;
        private decimal mTotale;

        #endregion

        /// <summary>
        /// Adds one message per problem and does not throw or stop early. The checks run in a fixed
        /// order: missing dates, empty row list, then job fields, then cost centre fields. Messages
        /// are grouped by check, not by row. For example, if rows 1 and 3 both lack a job, "Riga 1"
        /// and then "Riga 3" are added for that check before any cost centre message.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // A missing expense date is detected by comparing against the DBHelper.NullDateValue
            // sentinel rather than against null, since DateTime cannot be null.
            foreach (RigaNotaSpesa rigaNotaSpesa in RigheNoteSpese.Where(a => a.DataSpesa == DBHelper.NullDateValue))
            {
                messageList.Add(new MessageItem(@"Riga {0}: Impostare la Data Della Spesa", -1, rigaNotaSpesa.NrRiga.ToString()));
            }

            if (RigheNoteSpese.Count == 0)
            {
                messageList.Add(new MessageItem(@"Inserire almeno una riga", -1));
            }

            // Job checks apply only when a cause is set and it asks for job movements, and only to
            // rows flagged GeneraAnalitica. A single row can therefore produce two messages here,
            // one for the job and one for its analytic account.
            if (CausaleMovimentoAnaliticoEDI != null && CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa)
            {
                foreach (RigaNotaSpesa rigaNotaSpesa in RigheNoteSpese.Where(a => a.GeneraAnalitica && string.IsNullOrEmpty(a.Commessa)))
                {
                    messageList.Add(new MessageItem(@"Riga {0}: Impostare la Commessa", -1, rigaNotaSpesa.NrRiga.ToString()));
                }

                foreach (RigaNotaSpesa rigaNotaSpesa in RigheNoteSpese.Where(a => a.GeneraAnalitica && string.IsNullOrEmpty(a.ContoAnaliticoCommessa)))
                {
                    messageList.Add(new MessageItem(@"Riga {0}: Impostare il Conto Analitico per Commessa", -1, rigaNotaSpesa.NrRiga.ToString()));
                }
            }

            // Same pattern for cost centres, driven by the cause's own cost centre flag, so a
            // cause may require both groups of fields, one of them, or neither.
            if (CausaleMovimentoAnaliticoEDI != null && CausaleMovimentoAnaliticoEDI.GeneraMovimentoCentroDiCosto)
            {
                foreach (RigaNotaSpesa rigaNotaSpesa in RigheNoteSpese.Where(a => a.GeneraAnalitica && string.IsNullOrEmpty(a.CentroDiCosto)))
                {
                    messageList.Add(new MessageItem(@"Riga {0}: Impostare il Centro di Costo", -1, rigaNotaSpesa.NrRiga.ToString()));
                }

                foreach (RigaNotaSpesa rigaNotaSpesa in RigheNoteSpese.Where(a => a.GeneraAnalitica && string.IsNullOrEmpty(a.ContoAnaliticoCentroDiCosto)))
                {
                    messageList.Add(new MessageItem(@"Riga {0}: Impostare il Conto Analitico per CdC", -1, rigaNotaSpesa.NrRiga.ToString()));
                }
            }
        }

        /// <summary>
        /// Starts with no analytic split and an empty linked-movements list, so callers can add to
        /// MovimentiAnaliticiCollegati without creating it first.
        /// </summary>
        public NoteSpeseEntity()
        {
            this.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
            MovimentiAnaliticiCollegati = new List<MovimentiCollegatiTimesheet>();
        }

        #region Datamembers

        [DataMember]
        [Column(Name = @"IdNotaSpese")]
        public int IdNotaSpese
        {
            get { return this.mIdNotaSpese; }

            set
            {
                // The equality guard keeps no-op assignments from raising change notifications.
                if (this.mIdNotaSpese != value)
                {
                    RaiseNotifyPropertyChanging(@"IdNotaSpese");
                    this.mIdNotaSpese = value;
                    RaiseNotifyPropertyChanged(@"IdNotaSpese");
                }
            }
        }

        [DataMember, Column(Name = @"DataDocumento")]
        [NoTemplate]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [Required]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }

            set
            {
                if (this.mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging(@"DataDocumento");
                    this.mDataDocumento = value;
                    RaiseNotifyPropertyChanged(@"DataDocumento");
                }
            }
        }

        [DataMember, Column(Name = @"DataInizio")]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataInizio
        {
            get { return this.mDataInizio; }

            set
            {
                if (this.mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging(@"DataInizio");
                    this.mDataInizio = value;
                    RaiseNotifyPropertyChanged(@"DataInizio");
                }
            }
        }

        [DataMember, Column(Name = @"DataFine")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [Required]
        public DateTime DataFine
        {
            get { return this.mDataFine; }

            set
            {
                if (this.mDataFine != value)
                {
                    RaiseNotifyPropertyChanging(@"DataFine");
                    this.mDataFine = value;
                    RaiseNotifyPropertyChanged(@"DataFine");
                }
            }
        }

        [DataMember, Column(Name = @"Descrizione")]
        [Required]
        public string Descrizione
        {
            get { return this.mDescrizione; }

            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(@"Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged(@"Descrizione");
                }
            }
        }

        /// <summary>
        /// The getter always returns NotaSpese and the setter discards its value, so neither
        /// mapping nor deserialization can change the document type.
        /// </summary>
        [DataMember, Column(Name = @"TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.NotaSpese; }

            set { }
        }

        [DataMember, Column(Name = @"NumeroDocumento")]
        [NoTemplate]
        [Required]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }

            set
            {
                if (this.mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging(@"NumeroDocumento");
                    this.mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged(@"NumeroDocumento");
                }
            }
        }
        [DataMember, Column(Name = @"CodClasse")]
        [Required]
        public string Classe
        {
            get { return this.mClasse; }

            set
            {
                if (this.mClasse != value)
                {
                    RaiseNotifyPropertyChanging(@"Classe");
                    this.mClasse = value;
                    RaiseNotifyPropertyChanged(@"Classe");
                }
            }
        }

        [DataMember, Column(Name = @"CodOperaio")]
        [Required]
        public string Operaio
        {
            get { return this.mOperaio; }

            set
            {
                if (this.mOperaio != value)
                {
                    RaiseNotifyPropertyChanging(@"Operaio");
                    this.mOperaio = value;
                    RaiseNotifyPropertyChanged(@"Operaio");
                }
            }
        }

        [DataMember, Column(Name = @"CodCausaleAnalitica")]
        public string CausaleAnalitica
        {
            get { return this.mCausaleAnalitica; }

            set
            {
                if (this.mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging(@"CausaleAnalitica");
                    this.mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged(@"CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// Constant family value with no DataMember attribute, so it is not part of the serialized
        /// contract.
        /// </summary>
        public TipoFamigliaDocumento TipoFamiglia { get { return TipoFamigliaDocumento.TimeSheet; } }


        /// <summary>
        /// True only while EntityState is Added; once the state changes, this flag reports false.
        /// </summary>
        public bool NumerazioneDaAssegnare => this.EntityState == CardEntityState.Added;

        /// <summary>
        /// These DataMember properties have protected setters. Outside this type they change only
        /// through the Set methods below, and they travel with the entity when serialized.
        /// </summary>
        [DataMember]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; protected set; }

        [DataMember]
        public ParametriAziendaTimesheet ParametriAziendaTimesheetEDI { get; protected set; }

        [DataMember]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        [DataMember]
        public List<MovimentiCollegatiTimesheet> MovimentiAnaliticiCollegati { get; set; }

        [DataMember]
        public CausaleMovimentoAnalitico CausaleMovimentoAnaliticoEDI { get; protected set; }
        [DataMember]
        public DefaultContoAnalitico DefaultContoAnaliticoCOM { get; protected set; }

        [DataMember]
        public DefaultContoAnalitico DefaultContoAnaliticoCdC { get; protected set; }

        [DataMember]
        public Personale PersonaleEDI { get; protected set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; protected set; }

        /// <summary>
        /// Stored value, not computed on read. It stays in step with the rows only when
        /// CalcolaTotale or CalcolaRimborsoKM runs after a row changes.
        /// </summary>
        [DataMember, Column(Name = @"Totale")]
        public decimal Totale
        {
            get { return this.mTotale; }

            set
            {
                if (this.mTotale != value)
                {
                    RaiseNotifyPropertyChanging(@"Totale");
                    this.mTotale = value;
                    RaiseNotifyPropertyChanged(@"Totale");
                }
            }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Overwrites the row amount with distance times unit rate, then recomputes the whole note
        /// total. For example, 120 km at 0.40 gives an amount of 48.00.
        /// </summary>
        public void CalcolaRimborsoKM(RigaNotaSpesa rigaNotaSpesa)
        {
            rigaNotaSpesa.ImportoVB = rigaNotaSpesa.Km * rigaNotaSpesa.ValUnitarioKm;
            CalcolaTotale();
        }
        /// <summary>
        /// Rows of the note; OnIsValid, CalcolaTotale and CalcolaRimborsoKM all enumerate this
        /// collection.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaNotaSpesa> RigheNoteSpese { get; set; }

        /// <summary>
        /// Copies the date-validity flag out of the parameters object so that it is serialized
        /// directly on this entity.
        /// </summary>
        public void SetParametriAziendaTimeSheet(ParametriAziendaTimesheet parametriAziendaTimesheet)
        {
            ParametriAziendaTimesheetEDI = parametriAziendaTimesheet;
            AbilitaGestioneDateValidita = ((ParametriAzienda)parametriAziendaTimesheet).AbilitaGestioneDateValidita;
        }

        public void SetCausaleMovimentoAnalitico(CausaleMovimentoAnalitico causaleMovimentoAnalitico)
        {
            this.CausaleMovimentoAnaliticoEDI = causaleMovimentoAnalitico;
        }

        /// <summary>
        /// A null or invalid numbering clears NumerazioneDocumentoEDI but leaves NumeroDocumento as
        /// it was. With a valid numbering, the number is written only when the caller asks for it
        /// and the numbering is not manual. With assegnaNumeroDocumento true and NumerazioneManuale
        /// false, NumeroDocumento becomes NumeroCompleto.
        /// </summary>
        public void SetNumerazioneDocumento(NumerazioneDocumento numerazione, bool assegnaNumeroDocumento)
        {
            if (numerazione == null || !numerazione.IsValid)
            {
                this.NumerazioneDocumentoEDI = null;
            }
            else
            {
                this.NumerazioneDocumentoEDI = numerazione;
                if (assegnaNumeroDocumento && !this.NumerazioneDocumentoEDI.NumerazioneManuale)
                {
                    this.NumeroDocumento = NumerazioneDocumentoEDI.NumeroCompleto;
                }
            }
        }

        /// <summary>
        /// Expects a non-null argument. An invalid sub-job leaves the row untouched, and a valid
        /// one sets both its code and description.
        /// </summary>
        public void SetSottoCommessa(RigaNotaSpesa rigaNotaSpesa, SottoCommessa sottoCommessa)
        {
            if (sottoCommessa.IsValid)
            {
                rigaNotaSpesa.SottoCommessa = sottoCommessa.CodSottoCommessa;
                rigaNotaSpesa.DescrizioneSottoCommessa = sottoCommessa.Descrizione;
            }

        }

        /// <summary>
        /// Same contract as SetSottoCommessa, applied to the sub cost centre fields.
        /// </summary>
        public void SetSottoCentroDiCosto(RigaNotaSpesa rigaNotaSpesa, SottoCentroDiCosto sottoCentroDiCosto)
        {
            if (sottoCentroDiCosto.IsValid)
            {
                rigaNotaSpesa.SottoCentroDiCosto = sottoCentroDiCosto.SottoCdc;
                rigaNotaSpesa.DescrizioneSottoCentroDiCosto = sottoCentroDiCosto.Descrizione;
            }
        }

        public void SetDefaultContoAnaliticoCOM(DefaultContoAnalitico defaultContoAnalitico)
        {
            DefaultContoAnaliticoCOM = defaultContoAnalitico;
        }

        public void SetPersonale(Personale personale)
        {
            PersonaleEDI = personale;
        }

        public void SetDefaultContoAnaliticoCdC(DefaultContoAnalitico defaultContoAnalitico)
        {
            DefaultContoAnaliticoCdC = defaultContoAnalitico;
        }

        /// <summary>
        /// Returns a new object on each call. The registration date and worker come from the note
        /// header (DataDocumento, Operaio), not from the row, so every row of a note shares them.
        /// </summary>
        public TimeSheetRigheParamEntity GetParametriRiga(RigaNotaSpesa rigaNotaSpesa)
        {
            var item = new TimeSheetRigheParamEntity();
            item.Servizio = rigaNotaSpesa.Articolo;
            item.DescrizioneServizio = rigaNotaSpesa.Descrizione;
            item.DataRegistrazione = this.DataDocumento;
            item.ImportoVB = rigaNotaSpesa.ImportoVB;
            item.CentroDiCosto = rigaNotaSpesa.CentroDiCosto;
            item.SottoCentroDiCosto = rigaNotaSpesa.SottoCentroDiCosto;
            item.Commessa = rigaNotaSpesa.Commessa;
            item.SottoCommessa = rigaNotaSpesa.SottoCommessa;
            item.IdTrasferta = rigaNotaSpesa.IdTrasferta;
            item.Operaio = this.Operaio;
            return item;
        }

        /// <summary>
        /// Sums ImportoVB over all rows; an empty list gives 0. For example, rows of 48.00 and
        /// 12.50 give 60.50.
        /// </summary>
        public void CalcolaTotale()
        {
            this.Totale = RigheNoteSpese.Sum(a => a.ImportoVB);
        }

        /// <summary>
        /// Fills only empty row fields, so values the user already entered are kept. The first
        /// block needs the row to be linked to a trip (IdTrasferta above 0) and a valid trip. The
        /// customer is copied only when the row has none (IdAnagrafica 0) and the trip has one.
        /// </summary>
        public void SetTrasferta(RigaNotaSpesa rigaNotaSpesa, Trasferta trasferta)
        {
            if (rigaNotaSpesa.IdTrasferta > 0 && trasferta.IsValid)
            {
                if (rigaNotaSpesa.IdAnagrafica == 0 && trasferta.IdCommittente > 0)
                {
                    rigaNotaSpesa.IdAnagrafica = trasferta.IdCommittente;
                    rigaNotaSpesa.RagioneSociale = trasferta.RagioneSocialeCommnittente;
                }
                if (string.IsNullOrEmpty(rigaNotaSpesa.DescrizioneTrasferta))
                {
                    rigaNotaSpesa.DescrizioneTrasferta = trasferta.Descrizione;
                }
                if (string.IsNullOrEmpty(rigaNotaSpesa.LineaProdotto))
                {
                    rigaNotaSpesa.LineaProdotto = trasferta.LineaProdotto;
                    rigaNotaSpesa.DescrizioneLineaProdotto = trasferta.DescrizioneLineaProdotto;
                }
                if (string.IsNullOrEmpty(rigaNotaSpesa.UnitaBusiness))
                {
                    rigaNotaSpesa.UnitaBusiness = trasferta.UnitaBusiness;
                    rigaNotaSpesa.DescrizioneUnitaBusiness = trasferta.DescrizioneUnitaBusiness;
                }
            }

            // The job and cost centre blocks need only a valid trip, not a trip id on the row.
            // They depend only on the row's main code being empty. When that code is copied, the
            // sub-level fields are overwritten as well, even if the row already held a sub-job or
            // sub cost centre.
            if (trasferta.IsValid && !string.IsNullOrEmpty(trasferta.Commessa) && string.IsNullOrEmpty(rigaNotaSpesa.Commessa))
            {
                rigaNotaSpesa.Commessa = trasferta.Commessa;
                rigaNotaSpesa.DescrizioneCommessa = trasferta.DescrizioneCommessa;
                rigaNotaSpesa.SottoCommessa = trasferta.SottoCommessa;
                rigaNotaSpesa.DescrizioneSottoCommessa = trasferta.DescrizioneSottoCommessa;
            }

            if (trasferta.IsValid && !string.IsNullOrEmpty(trasferta.CentroDiCosto) && string.IsNullOrEmpty(rigaNotaSpesa.CentroDiCosto))
            {
                rigaNotaSpesa.CentroDiCosto = trasferta.CentroDiCosto;
                rigaNotaSpesa.DescrizioneCentroDiCosto = trasferta.DescrizioneCentroDiCosto;
                rigaNotaSpesa.SottoCentroDiCosto = trasferta.SottoCentroDiCosto;
                rigaNotaSpesa.DescrizioneSottoCentroDiCosto = trasferta.DescrizioneSottoCentroDiCosto;
            }
        }

        /// <summary>
        /// Does not write the job code itself; it fills the description and picks the sub-job. The
        /// caller is expected to have set rigaNotaSpesa.Commessa. An invalid job leaves the row
        /// unchanged.
        /// </summary>
        public void SetCommessa(RigaNotaSpesa rigaNotaSpesa, Commessa commessa)
        {
            if (!commessa.IsValid)
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
            {
                rigaNotaSpesa.DescrizioneCommessa = commessa.Descrizione;
                rigaNotaSpesa.SottoCommessa = commessa.SottoCommessaDefault;
                rigaNotaSpesa.DescrizioneSottoCommessa = commessa.DescrizioneSottoCommessaDefault;
            }
            else
            {
                rigaNotaSpesa.DescrizioneCommessa = commessa.Descrizione;
                rigaNotaSpesa.SottoCommessa = string.Empty;
            }
        }

        /// <summary>
        /// Copies the description without checking IsValid, unlike SetCommessa. As there, the cost
        /// centre code itself is not written here.
        /// </summary>
        public void SetCentroDiCosto(RigaNotaSpesa rigaNotaSpesa, CentroDiCosto centroDiCosto)
        {
            rigaNotaSpesa.DescrizioneCentroDiCosto = centroDiCosto.Descrizione;
            if (!string.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
            {
                rigaNotaSpesa.SottoCentroDiCosto = centroDiCosto.SottoCentroDefault;
                rigaNotaSpesa.DescrizioneSottoCentroDiCosto = centroDiCosto.DescrizioneSottoCentroDefault;
            }
            else
            {
                rigaNotaSpesa.SottoCentroDiCosto = string.Empty;
            }
        }

        #endregion
    }
}
