/*
 * Holds one timesheet document. It has header fields that raise change notifications and a detail
 * list, RigheTotaliTimeSheet, with one row per date and cost assignment. Two day-by-column grids
 * are rebuilt from that list: RigheRiepilogoOre, keyed by commessa, cost centre and internal job,
 * and RigheRiepilogoRegime, keyed by hour regime and ending in a total row. Lookup entities
 * (company parameters, numbering, personnel, classification, calendar) arrive through the Set
 * methods and feed the period dates, default regimes and costs. SetDate needs
 * ParametriAziendaTimesheetEDI, Mese and Anno first, and every day-column mapping reads
 * DataInizio, so set the dates before pivoting rows. Grid edits flow back through
 * AggiornaRigheTimeSheetTotali, and PopolaListaRiepilogo and SetTotaliRegime rebuild the grids.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Pellarex.Analitica;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Only members marked DataMember travel through the data contract, so the fixed TipoDocumento
    /// and TipoFamiglia values are not serialized.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TimeSheetEntity : AbstractCardEntity
    {
        private int mIdTimesheet;
        /// <summary>
        /// Stored closing day of the month. SetDate and GetPrimoGiornoTimesheet read the closing
        /// day from ParametriAziendaTimesheetEDI instead, so changing this property alone does not
        /// move the period dates.
        /// </summary>
        private int mGiornoChiusuraMese;
        private string mDescrizione;        
        private DateTime mDataDocumento;
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private bool mTimeSheetMensile;
        private string mClasse;
        private string mNumeroDocumento;
        private string mOperaio;
        private string mPeriodo;
        private string mCausaleAnalitica;
        private int mAnno;
        private StatoTimeSheet mStato;
        /// <summary>
        /// SetDate casts Mese to int and uses it as the calendar month. Zero makes SetDate clear
        /// the dates, and any other value outside 1 to 12 makes the DateTime constructor throw.
        /// </summary>
        private RicorrenzaAnnualeMese mMese;

        /// <summary>
        /// Scans the whole detail list, not only rows inside the period, and adds one message per
        /// offending row. Rows with CanEdit false are never checked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The user's format settings render each row's date inside the messages.
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);
            
            //Validazione regime orario e ore della riga totali
            foreach (RigaTimeSheet rigaTimeSheet in RigheTotaliTimeSheet.Where(p => p.CanEdit && String.IsNullOrEmpty(p.RegimeOrario)))
            {
                // An editable row with a null or empty RegimeOrario is an error even when it was
                // generated automatically, because this check ignores RigaAutomatica.
                messageList.Add(new MessageItem("Giorno {0}, Commessa {1}: Impostare il Regime Orario",
                                                MessageType.Error,
                                                rigaTimeSheet.Data.ToString(formatInfo),
                                                rigaTimeSheet.Commessa));
            }

            // Automatic rows, which SetRigaTimeSheetFromDefault marks, may keep zero hours. Only
            // exactly zero is caught here, so a negative Ore passes this check.
            foreach (RigaTimeSheet rigaTimeSheet in RigheTotaliTimeSheet.Where(p => !p.RigaAutomatica && p.CanEdit && p.Ore==0))
            {
                messageList.Add(new MessageItem("Giorno {0}, Commessa {1}: Impostare il le Ore",
                                                MessageType.Error,
                                                rigaTimeSheet.Data.ToString(formatInfo),
                                                rigaTimeSheet.Commessa));
            }

            RigheTotaliTimeSheet.Where(z=>z.CanEdit)
                                .GroupBy(p => new { p.Data }, (key, group) => new { Data = key.Data, Dati = group.ToList() });
        }  
        

        /// <summary>
        /// Creates the detail list, both grids and the linked movements list, so Clear, Add and
        /// LINQ calls elsewhere need no null checks. The lookup entities stay null until their Set
        /// methods run.
        /// </summary>
        public TimeSheetEntity()
        {
            // The analytical split type starts at Nessuno, and its setter is protected, so outside
            // code cannot change it.
            TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
            RigheTotaliTimeSheet        = new ObservableList<RigaTimeSheet>();
            RigheRiepilogoRegime        = new ObservableList<RigaRiepilogoRegime>();
            RigheRiepilogoOre           = new ObservableList<RigaRiepilogoOre>();
            MovimentiAnaliticiCollegati = new List<MovimentiCollegatiTimesheet>();
        }

        [DataMember]
        [Column(Name = "IdTimesheet")]
        public int IdTimesheet
        {
            get { return mIdTimesheet; }
            set
            {
                // Notifications fire only on an actual change: PropertyChanging before the field
                // is written and PropertyChanged after. Every field-backed property of this class
                // follows the same pattern.
                if (mIdTimesheet != value)
                {
                    RaiseNotifyPropertyChanging("IdTimesheet");
                    mIdTimesheet = value;
                    RaiseNotifyPropertyChanged("IdTimesheet");
                }
            }
        }

        [DataMember]
        [Column(Name = "GiornoChiusuraMese")]
        public int GiornoChiusuraMese
        {
            get { return mGiornoChiusuraMese; }
            set
            {
                if (mGiornoChiusuraMese != value)
                {
                    RaiseNotifyPropertyChanging("GiornoChiusuraMese");
                    mGiornoChiusuraMese = value;
                    RaiseNotifyPropertyChanged("GiornoChiusuraMese");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [NoTemplate]
        [DataMember]
        [Column(Name = "DataDocumento")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [Required]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataInizio")]
        public DateTime DataInizio
        {
            get { return mDataInizio; }
            set
            {
                if (mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataFine")]
        public DateTime DataFine
        {
            get { return mDataFine; }
            set
            {
                if (mDataFine != value)
                {
                    RaiseNotifyPropertyChanging("DataFine");
                    mDataFine = value;
                    RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }

        [DataMember]
        [Column(Name = "TimeSheetMensile")]
        public bool TimeSheetMensile
        {
            get { return mTimeSheetMensile; }
            set
            {
                if (mTimeSheetMensile != value)
                {
                    RaiseNotifyPropertyChanging("TimeSheetMensile");
                    mTimeSheetMensile = value;
                    RaiseNotifyPropertyChanged("TimeSheetMensile");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodClasse")]
        [Required]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        /// <summary>
        /// Read-only and constant. It is mapped to a column but has no DataMember.
        /// </summary>
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento { get { return TipologiaDocumento.TimeSheet; } }
        
        [NoTemplate]
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        [Required]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodOperaio")]
        [Required]
        public string Operaio
        {
            get { return mOperaio; }
            set
            {
                if (mOperaio != value)
                {
                    RaiseNotifyPropertyChanging("Operaio");
                    mOperaio = value;
                    RaiseNotifyPropertyChanged("Operaio");
                }
            }
        }

        [DataMember]
        [Column(Name = "Periodo")]
        public string Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausale")]        
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        [DataMember]
        [Column(Name = "Anno")]
        public int Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember]
        [Column(Name = "Stato")]
        public StatoTimeSheet Stato
        {
            get { return mStato; }
            set
            {
                if (mStato != value)
                {
                    RaiseNotifyPropertyChanging("Stato");
                    mStato = value;
                    RaiseNotifyPropertyChanged("Stato");
                }
            }
        }

        [DataMember]
        [Column(Name = "Mese")]
        [Required]
        public RicorrenzaAnnualeMese Mese
        {
            get { return mMese; }
            set
            {
                if (mMese != value)
                {
                    RaiseNotifyPropertyChanging("Mese");
                    mMese = value;
                    RaiseNotifyPropertyChanged("Mese");
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. SetParametriAziendaTimeSheet copies it
        /// from the company parameters at that moment and does not refresh it later.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }


        public TipoFamigliaDocumento TipoFamiglia { get { return TipoFamigliaDocumento.TimeSheet; } }

        /// <summary>
        /// Unlike the lists below, the constructor does not create this collection, so it is null
        /// until something assigns it.
        /// </summary>
        [DataMember] 
        public ObservableSlave1N<RigaTimeSheet> RigheTimeSheet { get; set; }

        /// <summary>
        /// Detail rows, one per date and assignment. Both grids are derived from this list, and
        /// validation, regime totals and cell edits all read or change it.
        /// </summary>
        [DataMember] 
        public ObservableList<RigaTimeSheet> RigheTotaliTimeSheet { get; set; }
        
        /// <summary>
        /// Hours grid with one row per combination of Commessa, SottoCommessa, CentroDiCosto,
        /// SottoCentroDiCosto, LavorazioneInterna and CanEdit, where null and empty strings count
        /// as equal. Each row has one int column per day.
        /// </summary>
        [DataMember] 
        public ObservableList<RigaRiepilogoOre> RigheRiepilogoOre { get; set; }

        /// <summary>
        /// Regime grid with one row per RegimeOrario plus a final row flagged IsRigaTotale.
        /// GetOreLavorateNelGiorno reads that last row.
        /// </summary>
        [DataMember] 
        public ObservableList<RigaRiepilogoRegime> RigheRiepilogoRegime { get; set; }

        [DataMember]
        public List<MovimentiCollegatiTimesheet> MovimentiAnaliticiCollegati { get; set; }


        #region ENTITY ESTERNE

        /// <summary>
        /// The lookup entities below have protected setters and are filled only through the Set
        /// methods of this class or a subclass.
        /// </summary>
        [DataMember]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; protected set; }
        
        [DataMember]
        public ParametriAziendaTimesheet ParametriAziendaTimesheetEDI { get; protected set; }

        [DataMember]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        [DataMember]
        public CausaleMovimentoAnalitico CausaleMovimentoAnaliticoEDI { get; protected set; }

        [DataMember]
        public Personale PersonaleEDI { get; protected set; }

        [DataMember]
        public RiepilogoOre RiepilogoOreEDI { get; protected set; }
                
        [DataMember]
        public Inquadramento InquadramentoEDI { get; protected set; }
        
        [DataMember]
        public DefaultContoAnalitico DefaultContoAnaliticoCOM { get; protected set; }

        [DataMember]
        public DefaultContoAnalitico DefaultContoAnaliticoCdC { get; protected set; }

        [DataMember]
        public CalendarioGiorni CalendarioGiorniEDI { get; protected set; }

        #endregion                        

        #region IMPOSTAZIONE RIGA DALLA RIGA-RESULT

        /// <summary>
        /// Copies cost-assignment fields from a lookup result into an existing row. Data, Ore,
        /// OraInizio, OraFine, OrePausa and RigaAutomatica are not touched, so the row keeps its
        /// day and hours.
        /// </summary>
        public void SetRigaTimeSheet(RigaTimeSheet rigaTimeSheet, RigaTimesheetResult rigaTimesheetResult)
        {
            rigaTimeSheet.CentroDiCosto             = rigaTimesheetResult.CentroDiCosto;
            rigaTimeSheet.DescrizioneCentroDiCosto  = rigaTimesheetResult.DescrizioneCentroDiCosto;
            rigaTimeSheet.CentroLavoro              = rigaTimesheetResult.CentroLavoro;
            rigaTimeSheet.Commessa                  = rigaTimesheetResult.Commessa;
            rigaTimeSheet.DescrizioneCommessa       = rigaTimesheetResult.DescrizioneCommessa;
            rigaTimeSheet.ContoAnaliticoCdc         = rigaTimesheetResult.ContoAnaliticoCdc;
            rigaTimeSheet.ContoAnaliticoCommessa    = rigaTimesheetResult.ContoAnaliticoCommessa;
            rigaTimeSheet.CostoUnitario             = rigaTimesheetResult.CostoUnitario;
            rigaTimeSheet.CostoVB                   = rigaTimesheetResult.CostoVB;
            rigaTimeSheet.DescrizioneLavorazione    = rigaTimesheetResult.DescrizioneLavorazione;
            rigaTimeSheet.DescrizioneRegimeOrario   = rigaTimesheetResult.DescrizioneRegimeOrario;
            rigaTimeSheet.DescrizioneTrasferta      = rigaTimesheetResult.DescrizioneTrasferta;
            rigaTimeSheet.IdCliente                 = rigaTimesheetResult.IdCliente;
            rigaTimeSheet.IdTrasferta               = rigaTimesheetResult.IdTrasferta;
            rigaTimeSheet.LavorazioneInterna        = rigaTimesheetResult.LavorazioneInterna;
            rigaTimeSheet.LineaProdotto             = rigaTimesheetResult.LineaProdotto;
            rigaTimeSheet.RegimeOrario              = rigaTimesheetResult.RegimeOrario;
            rigaTimeSheet.Ruolo                     = rigaTimesheetResult.Ruolo;
            rigaTimeSheet.SottoCentroDiCosto        = rigaTimesheetResult.SottoCentroDiCosto;
            rigaTimeSheet.DescrizioneCentroDiCosto  = rigaTimesheetResult.DescrizioneCentroDiCosto;
            rigaTimeSheet.SottoCommessa             = rigaTimesheetResult.SottoCommessa;
            rigaTimeSheet.DescrizioneSottoCommessa  = rigaTimesheetResult.DescrizioneSottoCommessa;
            rigaTimeSheet.UnitaBusiness             = rigaTimesheetResult.UnitaBusiness;
        }

        #endregion

        #region IMPOSTAZIONE RIGHE INFO

        /// <summary>
        /// Stores a valid numbering and can take its full number as the document number.
        /// </summary>
        public void SetNumerazioneDocumento(NumerazioneDocumento numerazione, bool assegnaNumeroDocumento)
        {
            // A null or invalid numbering clears the stored one but leaves NumeroDocumento as it
            // was.
            if (numerazione == null || !numerazione.IsValid)
            {
                NumerazioneDocumentoEDI = null;
                return;
            }

            NumerazioneDocumentoEDI = numerazione;

            // With manual numbering, NumeroDocumento is kept even when assignment is requested.
            if (assegnaNumeroDocumento && !NumerazioneDocumentoEDI.NumerazioneManuale)
            {
                NumeroDocumento = NumerazioneDocumentoEDI.NumeroCompleto;
            }
        }

        /// <summary>
        /// The argument must not be null, because its flag is read right away.
        /// </summary>
        public void SetParametriAziendaTimeSheet(ParametriAziendaTimesheet parametriAziendaTimesheet)
        {
            ParametriAziendaTimesheetEDI = parametriAziendaTimesheet;
            AbilitaGestioneDateValidita  = parametriAziendaTimesheet.AbilitaGestioneDateValidita;
        }

        public void SetCausaleMovimentoAnalitico(CausaleMovimentoAnalitico causaleMovimentoAnalitico)
        {
            CausaleMovimentoAnaliticoEDI = causaleMovimentoAnalitico;
        }

        public void SetDefaultContoAnaliticoCOM(DefaultContoAnalitico defaultContoAnalitico)
        {
            DefaultContoAnaliticoCOM = defaultContoAnalitico;
        }

        public void SetDefaultContoAnaliticoCdC(DefaultContoAnalitico defaultContoAnalitico)
        {
            DefaultContoAnaliticoCdC = defaultContoAnalitico;
        }

        /// <summary>
        /// GetPrimoGiornoLavorativo reads the Giorni list of this calendar without a null check.
        /// </summary>
        public void SetCalendarioGiorni(CalendarioGiorni calendarioGiorni)
        {
            CalendarioGiorniEDI = calendarioGiorni;
        }

        /// <summary>
        /// GetCostoOrarioRegime and SetCostoUnitario dereference PersonaleEDI without a check, so
        /// set it before they run.
        /// </summary>
        public void SetPersonale(Personale personale)
        {
            PersonaleEDI = personale;
        }

        /// <summary>
        /// A valid Inquadramento supplies the default regime through SetDefaultRegimeOrario and
        /// GetDefaultRegimeOrario.
        /// </summary>
        public void SetInquadramento(Inquadramento inquadramento)
        {
            InquadramentoEDI = inquadramento;
        }

        #endregion

        #region CALCOLO RIGHE DEL RIEPILOGO

        /// <summary>
        /// Merges the external rows of a RiepilogoOre into the detail list and refreshes the grids.
        /// riepilogoOre must not be null.
        /// </summary>
        public void SetRiepilogoOre(RiepilogoOre riepilogoOre, bool resetGriglia)
        {
            // Without a reset, the external rows are appended to whatever rows the list already
            // holds.
            if(resetGriglia)
            {
                RigheTotaliTimeSheet.Clear();
            }

            RiepilogoOreEDI = riepilogoOre;
            // When PeriodoPresente is true, no rows are added and the hours grid is left
            // unchanged.
            if (riepilogoOre.IsValid && !RiepilogoOreEDI.PeriodoPresente)
            {
                foreach (RigaTimeSheet rigaTimeSheet in RiepilogoOreEDI.RigheTimesheetEsterne)
                {
                    RigheTotaliTimeSheet.Add(rigaTimeSheet);
                }

                // A full rebuild: every hours-grid row, editable or not, is discarded and
                // recreated from the detail list.
                PopolaListaRiepilogo(false, true);
            }
            // The regime grid is rebuilt in every case, even for an invalid or already present
            // summary.
            SetTotaliRegime();
        }

        /// <summary>
        /// Derives the period bounds from Mese, Anno and the company closing day.
        /// </summary>
        public void SetDate()
        {
            // Without parameters, a month or a positive year, both dates become DBHelper's null
            // date. GetGiorniMese then returns 1.
            if (ParametriAziendaTimesheetEDI != null && Mese != 0 && Anno > 0)
            {
                // DataInizio must hold the first of the selected month before
                // GetPrimoGiornoTimesheet runs, because that method counts back from DataInizio
                // when it is not the null date.
                DataInizio = new DateTime(Anno, (int)Mese, 1);
                if (ParametriAziendaTimesheetEDI.GiornoChiusuraMese > 0)
                {
                    // Example: Anno 2023, Mese 3 and closing day 20 first give 1 March.
                    // GetPrimoGiornoTimesheet then returns 1 February plus 20 days, which is 21
                    // February 2023.
                    DataInizio = GetPrimoGiornoTimesheet();
                }                
                DataFine   = new DateTime(Anno, (int)Mese, DateTime.DaysInMonth(Anno, (int)Mese));
                // Closing days 1 to 29 end the period on that day, capped at the month's last day;
                // 0, 30 and above keep the last day. Example: closing 20 in March 2023 gives 20
                // March, so the period runs 21 February to 20 March. Closing 29 in February 2023
                // gives 28 February.
                if (ParametriAziendaTimesheetEDI.GiornoChiusuraMese > 0 && ParametriAziendaTimesheetEDI.GiornoChiusuraMese <= 29)
                {
                    DataFine = new DateTime(DataFine.Year, DataFine.Month, ParametriAziendaTimesheetEDI.GiornoChiusuraMese <= DateUtility.UltimoGiornoMese(new DateTime(DataFine.Year, DataFine.Month, 1)).Day ? ParametriAziendaTimesheetEDI.GiornoChiusuraMese : DateUtility.UltimoGiornoMese(new DateTime(DataFine.Year, DataFine.Month, 1)).Day);
                }
            }
            else
            {
                DataInizio = DBHelper.NullDateValue;
                DataFine   = DBHelper.NullDateValue;
            }
        }

        /// <summary>
        /// Derives Ore from start, end and pause, all counted in seconds, as the 86400 seconds of a
        /// day and the 3600 of DIVISORE show.
        /// </summary>
        public void TotaleOre(RigaTimeSheet rigaTimeSheet)
        {
            // When both times are zero, the existing Ore is kept, so hours entered directly are
            // not overwritten.
            if (rigaTimeSheet.OraFine != 0 || rigaTimeSheet.OraInizio != 0)
            {
                // An end of zero counts as midnight at the close of the day. Example: 08:00 to
                // 17:00 with a one-hour pause gives 61200 - 28800 - 3600 = 28800, eight hours;
                // 22:00 to 0 gives 86400 - 79200 = 7200. Math.Abs makes an end before the start
                // positive, and the pause is subtracted afterwards.
                rigaTimeSheet.Ore = Math.Abs((rigaTimeSheet.OraFine > 0 ? rigaTimeSheet.OraFine : 86400) - rigaTimeSheet.OraInizio) - rigaTimeSheet.OrePausa;
            }
        }

        /// <summary>
        /// Rebuilds the hours grid from the detail list, walking GetGiorniMese days starting at
        /// DataInizio.
        /// </summary>
        public void PopolaListaRiepilogo(bool soloEditabili, bool ricalcolaRegimi)
        {
            // With soloEditabili, only editable grid rows are dropped and only editable detail
            // rows are folded back, so read-only grid rows keep their current values.
            if (soloEditabili)
            {
                RigheRiepilogoOre.Where(p => p.CanEdit).ToList().ForEach(p => RigheRiepilogoOre.Remove(p));
            }
            else
            {
                RigheRiepilogoOre.Clear();
            }

            // Matching uses exact DateTime equality with DataInizio plus the offset, so detail
            // rows outside DataInizio to DataFine are left out of the grid.
            int numeroGiorniMese = GetGiorniMese();
            for (int i = 1; i <= numeroGiorniMese; i++)
            {
                DateTime dataCorrente       = DataInizio.AddDays(i - 1);
                RigaRiepilogoOre riga       = new RigaRiepilogoOre();
                RigaRiepilogoRegime regime  = new RigaRiepilogoRegime();

                List<RigaTimeSheet> righeTimeSheetTotali = RigheTotaliTimeSheet.Where(p => p.Data.Equals(dataCorrente)).ToList();
                if (soloEditabili)
                {
                    righeTimeSheetTotali = righeTimeSheetTotali.Where(p => p.CanEdit).ToList();
                }

                // AggiornaRigaRiepilogo folds each detail row into the grid row for its key and
                // sums the hours of rows sharing a key and day.
                righeTimeSheetTotali.ForEach(p => {
                    riga = AggiornaRigaRiepilogo(p);
                });                
            }
            // The regime grid is always rebuilt afterwards from the full detail list, whatever
            // soloEditabili says.
            SetTotaliRegime();
        }

        /// <summary>
        /// Removes every detail row, on any date, that has the same key as the given grid row, with
        /// null and empty strings counting as equal. The grids are not refreshed here.
        /// </summary>
        public void DeleteRigheTimeSheetTotali(RigaRiepilogoOre rigaRiepilogoOre)
        {
            // The ToList snapshot lets rows be removed from the collection without changing the
            // sequence being iterated.
            RigheTotaliTimeSheet.
                Where(p => (p.Commessa ?? String.Empty) == (rigaRiepilogoOre.Commessa ?? String.Empty) &&
                           (p.SottoCommessa ?? String.Empty) == (rigaRiepilogoOre.SottoCommessa ?? String.Empty) &&
                           (p.CentroDiCosto ?? String.Empty) == (rigaRiepilogoOre.CentroDiCosto ?? String.Empty) &&
                           (p.SottoCentroDiCosto ?? String.Empty) == (rigaRiepilogoOre.SottoCentroDiCosto ?? String.Empty) &&
                           (p.LavorazioneInterna ?? String.Empty) == (rigaRiepilogoOre.LavorazioneInterna ?? String.Empty) &&
                           p.CanEdit == rigaRiepilogoOre.CanEdit).ToList().ForEach(p =>
                                        {
                                            RigheTotaliTimeSheet.Remove(p);
                                        });
        }

        /// <summary>
        /// Handles an edit of one grid cell. The property name, such as Giorno36, becomes a date,
        /// and the detail rows for that key and date are replaced.
        /// </summary>
        public RigaTimeSheet AggiornaRigheTimeSheetTotali(RigaRiepilogoOre rigaRiepilogoOre, string proprieta)
        {
            DateTime dataProp = GetDataFromProprieta(proprieta);
            return AggiornaRigaTimeSheet(rigaRiepilogoOre, dataProp);
        }

        /// <summary>
        /// Sets the weekend flags of a grid row once; WeekEndSettato stops later calls from
        /// repeating the work.
        /// </summary>
        public void SetWeekEnd(RigaGiorniMese riepilogoOre)
        {
            if (!riepilogoOre.WeekEndSettato)
            {
                // All 62 IsGiornoNWeekEnd flags are set, and flag N describes DataInizio plus N-1
                // days. Example: DataInizio 21 February 2023 is a Tuesday, so IsGiorno5WeekEnd (25
                // February, a Saturday) becomes true.
                for (int i = 1; i <= 62; i++)
                {
                    DateTime dataCorrente = DataInizio.AddDays(i - 1);

                    SetWeekEnd(i, dataCorrente, riepilogoOre);
                }
                riepilogoOre.WeekEndSettato = true;
            }
        }

        /// <summary>
        /// Applies the weekend flags to every hours-grid row; rows already flagged are skipped.
        /// </summary>
        public void SetWeekEnd()
        {
            foreach (RigaGiorniMese riepilogoOre in RigheRiepilogoOre)
            {
                SetWeekEnd(riepilogoOre);
            }
        }

        /// <summary>
        /// Inclusive day count of the period. Example: 21 February to 20 March 2023 are 27 days
        /// apart, so the result is 28.
        /// </summary>
        public int GetGiorniMese()
        {
            return (DataFine - DataInizio).Days + 1;
        }

        /// <summary>
        /// Replaces the detail rows for one key and date with a single new row whose Ore is the
        /// grid cell for that date.
        /// </summary>
        public RigaTimeSheet AggiornaRigaTimeSheet(RigaRiepilogoOre rigaRiepilogoOre, DateTime data)
        {
            // Matches the exact date plus the key fields, with null and empty strings equal.
            List<RigaTimeSheet> righeTimeSheetTotali = SelectRigaTimeSheet(rigaRiepilogoOre, data);

            RigaTimeSheet rigaSource = null;

            if (righeTimeSheetTotali != null && righeTimeSheetTotali.Count > 0)
            {
                // Automatic rows on that date are removed, and each is cloned first, so the last
                // one can seed the new row. Non-automatic rows on that date stay in the list.
                foreach (RigaTimeSheet rigaTimeSheetDelete in righeTimeSheetTotali.Where(p => p.RigaAutomatica))
                {
                    rigaSource = rigaTimeSheetDelete.Clone() as RigaTimeSheet;
                    RigheTotaliTimeSheet.Remove(rigaTimeSheetDelete);
                }
            }

            // Any remaining detail row with the same key, on any date, is preferred as the
            // template. The removed automatic row is used only when no such row is left.
            rigaSource = SelectRigaTimeSheet(rigaRiepilogoOre) ?? rigaSource;

            if (rigaSource != null)
            {
                RigaTimeSheet rigaTimeSheet = new RigaTimeSheet();
                // Ore, OraInizio and OraFine are not copied, so the new row takes no times from
                // the template and its hours come only from the grid.
                EntityMapper.Copy(rigaSource, rigaTimeSheet, new List<string>() { "Ore", "OraInizio", "OraFine" });

                rigaTimeSheet.Data = data;
                rigaTimeSheet.GiornoSettimana = DateUtility.NomeGiornoSettimanaShort(data);
                // The grid column is read by reflection and unboxed as int, so the column property
                // for that date must exist and be an int.
                rigaTimeSheet.Ore = (int)typeof(RigaRiepilogoOre).GetProperty(GetProprietaFromData(data)).GetValue(rigaRiepilogoOre, null);
                SetDefaultRegimeOrario(rigaTimeSheet);

                RigheTotaliTimeSheet.Add(rigaTimeSheet);

                return rigaTimeSheet;
            }

            // With no template in the detail list, the grid row itself is the source of the copied
            // fields.
            RigaTimeSheet rigaNew = new RigaTimeSheet();
            EntityMapper.Copy(rigaRiepilogoOre, rigaNew);

            rigaNew.Data = data;
            rigaNew.GiornoSettimana = DateUtility.NomeGiornoSettimanaShort(data);
            rigaNew.Ore = (int)typeof(RigaRiepilogoOre).GetProperty(GetProprietaFromData(data)).GetValue(rigaRiepilogoOre, null);
            SetDefaultRegimeOrario(rigaNew);

            RigheTotaliTimeSheet.Add(rigaNew);

            return rigaNew;
        }

        /// <summary>
        /// Returns all detail rows for a grid row's key, on every date. The result is a separate
        /// list, so removing from it leaves RigheTotaliTimeSheet unchanged.
        /// </summary>
        public List<RigaTimeSheet> SelectRigaTimeSheetGenerica(RigaRiepilogoOre rigaRiepilogoOre)
        {
            return RigheTotaliTimeSheet.ToList().FindAll(
                z => (z.Commessa ?? String.Empty) == (rigaRiepilogoOre.Commessa ?? String.Empty) &&
                     (z.SottoCommessa ?? String.Empty) == (rigaRiepilogoOre.SottoCommessa ?? String.Empty) &&
                     (z.CentroDiCosto ?? String.Empty) == (rigaRiepilogoOre.CentroDiCosto ?? String.Empty) &&
                     (z.SottoCentroDiCosto ?? String.Empty) == (rigaRiepilogoOre.SottoCentroDiCosto ?? String.Empty) &&
                     (z.LavorazioneInterna ?? String.Empty) == (rigaRiepilogoOre.LavorazioneInterna ?? String.Empty) &&
                     z.CanEdit == rigaRiepilogoOre.CanEdit);
        }

        /// <summary>
        /// Rebuilds the regime grid: one row per RegimeOrario with day cells from the detail list,
        /// then a total row, all with Totale filled. An empty detail list still yields one total
        /// row of zeros.
        /// </summary>
        public void SetTotaliRegime()
        {
            RigheRiepilogoRegime.Clear();

            // Groups detail rows by regime code, regime description and date, so each group holds
            // the rows of one regime on one day.
            var gruppi = RigheTotaliTimeSheet.GroupBy(p => new { p.RegimeOrario, p.DescrizioneRegimeOrario, p.Data }, (key, group) => new { RegimeOrario = key.RegimeOrario, DescrizioneRegimeOrario = key.DescrizioneRegimeOrario, Data = key.Data, Dati = group.ToList() });

            List<RigaRiepilogoRegime> list = new List<RigaRiepilogoRegime>();
            RigaRiepilogoRegime row        = RigheRiepilogoRegime.CreateRow();

            foreach(var giorno in gruppi)
            {
                row = RigheRiepilogoRegime.CreateRow();
                // The first group seen for a regime creates its row and sets its weekend flags,
                // and that group's description becomes the row's description.
                if (list.Where(p => p.RegimeOrario == giorno.RegimeOrario).Count() == 0)
                {
                    row = RigheRiepilogoRegime.CreateRow();
                    SetWeekEnd(row);
                    row.RegimeOrario = giorno.RegimeOrario;
                    row.DescrizioneRegimeOrario = giorno.DescrizioneRegimeOrario;
                    // Example: two rows of regime R on 25 February, with 3600 and 7200 seconds,
                    // give Giorno25 = 10800 on R's row.
                    typeof(RigaGiorniMese).GetProperty(GetProprietaFromData(giorno.Data)).SetValue(row, giorno.Dati.Sum(p => p.Ore), null);
                    list.Add(row);
                }
                else
                {
                    // Each later group of the same regime sets the cell for its own date on the
                    // existing row.
                    row = list.Find(p => p.RegimeOrario == giorno.RegimeOrario);
                    typeof(RigaGiorniMese).GetProperty(GetProprietaFromData(giorno.Data)).SetValue(row, giorno.Dati.Sum(p => p.Ore), null);
                }
            }

            // The total row sums Giorno1 to Giorno31 over all regime rows and is added last, which
            // GetOreLavorateNelGiorno relies on.
            row = RigheRiepilogoRegime.CreateRow();
            row.IsRigaTotale = true;
            row.DescrizioneRegimeOrario = "Totale";
            row.Giorno1 = list.Sum(p => p.Giorno1);
            row.Giorno2 = list.Sum(p => p.Giorno2);
            row.Giorno3 = list.Sum(p => p.Giorno3);
            row.Giorno4 = list.Sum(p => p.Giorno4);
            row.Giorno5 = list.Sum(p => p.Giorno5);
            row.Giorno6 = list.Sum(p => p.Giorno6);
            row.Giorno7 = list.Sum(p => p.Giorno7);
            row.Giorno8 = list.Sum(p => p.Giorno8);
            row.Giorno9 = list.Sum(p => p.Giorno9);
            row.Giorno10 = list.Sum(p => p.Giorno10);
            row.Giorno11 = list.Sum(p => p.Giorno11);
            row.Giorno12 = list.Sum(p => p.Giorno12);
            row.Giorno13 = list.Sum(p => p.Giorno13);
            row.Giorno14 = list.Sum(p => p.Giorno14);
            row.Giorno15 = list.Sum(p => p.Giorno15);
            row.Giorno16 = list.Sum(p => p.Giorno16);
            row.Giorno17 = list.Sum(p => p.Giorno17);
            row.Giorno18 = list.Sum(p => p.Giorno18);
            row.Giorno19 = list.Sum(p => p.Giorno19);
            row.Giorno20 = list.Sum(p => p.Giorno20);
            row.Giorno21 = list.Sum(p => p.Giorno21);
            row.Giorno22 = list.Sum(p => p.Giorno22);
            row.Giorno23 = list.Sum(p => p.Giorno23);
            row.Giorno24 = list.Sum(p => p.Giorno24);
            row.Giorno25 = list.Sum(p => p.Giorno25);
            row.Giorno26 = list.Sum(p => p.Giorno26);
            row.Giorno27 = list.Sum(p => p.Giorno27);
            row.Giorno28 = list.Sum(p => p.Giorno28);
            row.Giorno29 = list.Sum(p => p.Giorno29);
            row.Giorno30 = list.Sum(p => p.Giorno30);
            row.Giorno31 = list.Sum(p => p.Giorno31);
            list.Add(row);

            // Rows enter the observable collection only after their totals are computed.
            foreach (RigaRiepilogoRegime rigaGiorniMese in list)
            {
                SetTotaleRigaGenerale(rigaGiorniMese);
                RigheRiepilogoRegime.Add(rigaGiorniMese);
            }
        }

        #endregion

        #region CALCOLO PROPRIETA' RIGA

        /// <summary>
        /// Fills a row from a default row but keeps its own State, IdRiga and NrRiga, then marks it
        /// automatic. Automatic rows may keep zero hours in OnIsValid, and AggiornaRigaTimeSheet
        /// replaces them when the grid cell for their key and date is edited.
        /// </summary>
        public void SetRigaTimeSheetFromDefault(RigaTimeSheet rigaTimeSheet, RigaDefaultTimeSheetEdi rigaDefaultTimeSheet)
        {
            EntityMapper.Copy(rigaDefaultTimeSheet, rigaTimeSheet, new List<string>(){ "State", "IdRiga", "NrRiga" });

            rigaTimeSheet.RigaAutomatica = true;
            // The weekday name comes from the Data just copied, so the default row must carry the
            // date.
            rigaTimeSheet.GiornoSettimana = DateUtility.NomeGiornoSettimanaShort(rigaTimeSheet.Data);
        }
         
        /// <summary>
        /// Sums the 31 day columns Giorno1 to Giorno31 into Totale. It resets Totale first, so
        /// repeated calls do not accumulate.
        /// </summary>
        public void SetTotaleRigaGenerale(RigaGiorniMese riga)
        {
            riga.Totale = 0;
            riga.Totale += riga.Giorno1;
            riga.Totale += riga.Giorno2;
            riga.Totale += riga.Giorno3;
            riga.Totale += riga.Giorno4;
            riga.Totale += riga.Giorno5;
            riga.Totale += riga.Giorno6;
            riga.Totale += riga.Giorno7;
            riga.Totale += riga.Giorno8;
            riga.Totale += riga.Giorno9;
            riga.Totale += riga.Giorno10;
            riga.Totale += riga.Giorno11;
            riga.Totale += riga.Giorno12;
            riga.Totale += riga.Giorno13;
            riga.Totale += riga.Giorno14;
            riga.Totale += riga.Giorno15;
            riga.Totale += riga.Giorno16;
            riga.Totale += riga.Giorno17;
            riga.Totale += riga.Giorno18;
            riga.Totale += riga.Giorno19;
            riga.Totale += riga.Giorno20;
            riga.Totale += riga.Giorno21;
            riga.Totale += riga.Giorno22;
            riga.Totale += riga.Giorno23;
            riga.Totale += riga.Giorno24;
            riga.Totale += riga.Giorno25;
            riga.Totale += riga.Giorno26;
            riga.Totale += riga.Giorno27;
            riga.Totale += riga.Giorno28;
            riga.Totale += riga.Giorno29;
            riga.Totale += riga.Giorno30;
            riga.Totale += riga.Giorno31;
        }

        
        /// <summary>
        /// Fills a missing regime from the first row of the worker's classification. A regime
        /// already set is kept, and without a valid Inquadramento the row stays as it is. First
        /// throws if the classification has no rows.
        /// </summary>
        public void SetDefaultRegimeOrario(RigaTimeSheet rigaTimeSheet)
        {
            if (String.IsNullOrEmpty(rigaTimeSheet.RegimeOrario) && InquadramentoEDI != null &&  InquadramentoEDI.IsValid)
            {
                rigaTimeSheet.RegimeOrario = InquadramentoEDI.RigheInquadramento.First().RegimeOrario;
                rigaTimeSheet.DescrizioneRegimeOrario = InquadramentoEDI.RigheInquadramento.First().DescrizioneRegimeOrario;
            }            
        }

        /// <summary>
        /// Returns the first classification row's regime code, or an empty string when no valid
        /// Inquadramento is set.
        /// </summary>
        public string GetDefaultRegimeOrario()
        {
            if (InquadramentoEDI != null && InquadramentoEDI.IsValid)
            {
               return InquadramentoEDI.RigheInquadramento.First().RegimeOrario; 
            }

            return String.Empty;
        }
        
        /// <summary>
        /// Builds the lookup parameters for a row. Operaio comes from the document header and every
        /// other value from the row.
        /// </summary>
        public TimeSheetRigheParamEntity GetParametriRiga(RigaTimeSheet rigaTimeSheet)
        {
            return new TimeSheetRigheParamEntity()
            {
                CentroDiCosto = rigaTimeSheet.CentroDiCosto,
                DescrizioneCentroDiCosto = rigaTimeSheet.DescrizioneCentroDiCosto,
                SottoCentroDiCosto = rigaTimeSheet.SottoCentroDiCosto,
                CentroLavoro = rigaTimeSheet.CentroLavoro,
                Commessa = rigaTimeSheet.Commessa,
                DescrizioneCommessa = rigaTimeSheet.DescrizioneCommessa,
                SottoCommessa = rigaTimeSheet.SottoCommessa,
                IdTrasferta = rigaTimeSheet.IdTrasferta,
                LavorazioneInterna = rigaTimeSheet.LavorazioneInterna,
                Operaio = Operaio,
                Ore = rigaTimeSheet.Ore,
                Ruolo = rigaTimeSheet.Ruolo,
                RegimeOrario = rigaTimeSheet.RegimeOrario,                
                DescrizioneLavorazioneInterna = rigaTimeSheet.DescrizioneLavorazione
            };
        }

        /// <summary>
        /// Ore is in seconds, so dividing by DIVISORE turns it into hours. Example: CostoUnitario
        /// 30 and Ore 28800 give 30 * 28800 / 3600 = 240.
        /// </summary>
        public void SetCostoVB(RigaTimeSheet rigaTimeSheet)
        {
            rigaTimeSheet.CostoVB = rigaTimeSheet.CostoUnitario * (decimal)rigaTimeSheet.Ore / DIVISORE;            
        }

        /// <summary>
        /// Reverses GetProprietaFromData: the text after the six-letter prefix Giorno is the column
        /// number.
        /// </summary>
        public DateTime GetDataFromProprieta(string proprieta)
        {
            short numeroGiorno = Convert.ToInt16(proprieta.Substring(6, proprieta.Length - 6));

            // Columns above 31 are days of the month after DataInizio's month. Example: with
            // DataInizio 21 February 2023, Giorno36 gives 5 March 2023 and Giorno21 gives 21
            // February 2023. A non-numeric suffix throws FormatException, and a day the month
            // lacks throws ArgumentOutOfRangeException.
            return numeroGiorno > 31
                       ? new DateTime(DataInizio.AddMonths(1).Year, DataInizio.AddMonths(1).Month, numeroGiorno - 31)
                       : new DateTime(DataInizio.Year, DataInizio.Month, numeroGiorno);
        }

        /// <summary>
        /// Finds the hourly cost row for a regime, falling back first to the company default regime
        /// and then to an empty row. PersonaleEDI must be set, and ParametriAziendaTimesheetEDI
        /// must also be set when the first lookup fails.
        /// </summary>
        public RigaRegimeInquadramento GetCostoOrarioRegime(string codRegimeOrario)
        {
            RigaRegimeInquadramento rigo = PersonaleEDI.GetRegimeCostoOrario(codRegimeOrario);

            if (rigo == null)
            {
                rigo = PersonaleEDI.GetRegimeCostoOrario(ParametriAziendaTimesheetEDI.RegimeOrarioDefault);
            }

            if (rigo == null)
            {
                rigo = new RigaRegimeInquadramento();
            }

            // A zero cost is replaced by the worker's labour cost, written into the returned row
            // object itself.
            if (rigo.CostoOrario == 0)
            {
                rigo.CostoOrario = PersonaleEDI.CostoManodopera;
            }

            return rigo;
        }

        /// <summary>
        /// moltiplicatore is a percentage surcharge on the hourly cost. Example: cost 20 and
        /// moltiplicatore 25 give 20 + 20 / 100 * 25 = 25.
        /// </summary>
        public void SetCostoUnitario(RigaTimeSheet rigaTimeSheet, string regimeOrario, decimal moltiplicatore)
        {
            RigaRegimeInquadramento rigoRegime = GetCostoOrarioRegime(regimeOrario);
            rigaTimeSheet.CostoUnitario = rigoRegime.CostoOrario + ((rigoRegime.CostoOrario / 100) * moltiplicatore);
        }
        
        /// <summary>
        /// Computes the first day of the period from the company closing day. The base is
        /// DataInizio, or the application date when DataInizio is DBHelper's null date. For most
        /// closing days the period starts the day after closing in the previous month.
        /// </summary>
        public DateTime GetPrimoGiornoTimesheet()
        {
            DateTime dataInizioTimeSheet = new DateTime();

            // Closing day 0: the period starts at DataInizio itself, or on the first of the
            // application date's month.
            if (ParametriAziendaTimesheetEDI.GiornoChiusuraMese == 0)
            {
                dataInizioTimeSheet = DBHelper.IsNullDate(DataInizio)
                                          ? new DateTime(UserContext.Current.DataApplicazione.Year,
                                                         UserContext.Current.DataApplicazione.Month, 1)
                                          : DataInizio;                
            }
            else if(ParametriAziendaTimesheetEDI.GiornoChiusuraMese <= 28)
            {
                // Closing day 1 to 28: the first of the previous month plus the closing day, which
                // is the day after closing. Example: DataInizio 1 March 2023 and closing 20 give
                // 21 February 2023.
                dataInizioTimeSheet =
                   DBHelper.IsNullDate(DataInizio)
                   ? new DateTime(UserContext.Current.DataApplicazione.AddMonths(-1).Year,
                                  UserContext.Current.DataApplicazione.AddMonths(-1).Month,
                                  1).AddDays(ParametriAziendaTimesheetEDI.GiornoChiusuraMese)
                   : new DateTime(DataInizio.AddMonths(-1).Year,
                                  DataInizio.AddMonths(-1).Month,
                                  1).AddDays(ParametriAziendaTimesheetEDI.GiornoChiusuraMese);
            }
            else if (ParametriAziendaTimesheetEDI.GiornoChiusuraMese == 29)
            {
                // Closing day 29: when the previous month is February, leap year or not, the
                // period starts at the base itself. Otherwise it starts on the 30th of the
                // previous month. Example: DataInizio 1 May 2023 gives 30 April 2023.
                switch (DBHelper.IsNullDate(DataInizio) ? UserContext.Current.DataApplicazione.AddMonths(-1).Month : DataInizio.AddMonths(-1).Month)
                {
                    case 2:
                        if (DateTime.IsLeapYear(DBHelper.IsNullDate(DataInizio) ? UserContext.Current.DataApplicazione.AddMonths(-1).Year : DataInizio.AddMonths(-1).Year))
                        {
                            dataInizioTimeSheet = (DBHelper.IsNullDate(DataInizio)
                                                       ? new DateTime(UserContext.Current.DataApplicazione.Year,
                                                                      UserContext.Current.DataApplicazione.Month, 1)
                                                       : DataInizio);
                        }
                        else
                        {
                            dataInizioTimeSheet = (DBHelper.IsNullDate(DataInizio)
                                                       ? new DateTime(UserContext.Current.DataApplicazione.Year,
                                                                      UserContext.Current.DataApplicazione.Month, 1)
                                                       : DataInizio);
                        }
                        break;
                    default:
                        dataInizioTimeSheet = (DBHelper.IsNullDate(DataInizio)
                                                   ? new DateTime(UserContext.Current.DataApplicazione.AddMonths(-1).Year,
                                                                  UserContext.Current.DataApplicazione.AddMonths(-1).Month,
                                                                  (ParametriAziendaTimesheetEDI.GiornoChiusuraMese) + 1)
                                                   : new DateTime(DataInizio.AddMonths(-1).Year,
                                                                  DataInizio.AddMonths(-1).Month,
                                                                  (ParametriAziendaTimesheetEDI.GiornoChiusuraMese) + 1));
                        break;                        
                }                
            }
            else 
            {
                // Closing day 30 or above: after a previous month of 30 days or fewer (February,
                // April, June, September, November), the period starts at the base itself.
                switch (DBHelper.IsNullDate(DataInizio) ? UserContext.Current.DataApplicazione.AddMonths(-1).Month : DataInizio.AddMonths(-1).Month)
                {
                    case 2:
                    case 4:
                    case 6:
                    case 9:
                    case 11:
                        if (ParametriAziendaTimesheetEDI.GiornoChiusuraMese < 30)
                        {
                            dataInizioTimeSheet =
                                (DBHelper.IsNullDate(DataInizio)
                                     ? new DateTime(UserContext.Current.DataApplicazione.AddMonths(-1).Year,
                                                    UserContext.Current.DataApplicazione.AddMonths(-1).Month,
                                                    ParametriAziendaTimesheetEDI.GiornoChiusuraMese + 1)
                                     : DataInizio);                            
                        }
                        else
                        {
                            dataInizioTimeSheet =
                                (DBHelper.IsNullDate(DataInizio)
                                     ? new DateTime(UserContext.Current.DataApplicazione.Year,
                                                    UserContext.Current.DataApplicazione.Month, 1)
                                     : DataInizio);
                        }
                        break;
                    default:
                        // After a 31-day month, closing day 30 starts the period on the 31st of
                        // that month, and closing day 31 or more starts it at the base itself.
                        // Example: DataInizio 1 April 2023 with closing 30 gives 31 March 2023.
                        if (ParametriAziendaTimesheetEDI.GiornoChiusuraMese < 31)
                        {
                            dataInizioTimeSheet =
                                (DBHelper.IsNullDate(DataInizio)
                                     ? new DateTime(UserContext.Current.DataApplicazione.AddMonths(-1).Year,
                                                    UserContext.Current.DataApplicazione.AddMonths(-1).Month,
                                                    ParametriAziendaTimesheetEDI.GiornoChiusuraMese + 1)
                                     : DataInizio);
                        }
                        else
                        {
                            dataInizioTimeSheet =
                                (DBHelper.IsNullDate(DataInizio)
                                     ? new DateTime(UserContext.Current.DataApplicazione.Year,
                                                    UserContext.Current.DataApplicazione.Month, 1)
                                     : DataInizio);
                        }
                        break;
                }
            }

            return dataInizioTimeSheet;
        }
        

        /// <summary>
        /// Maps a date to its grid column. Days in DataInizio's month give Giorno1 to Giorno31, and
        /// days in any other month are shifted by 31. Example: with DataInizio 21 February 2023, 25
        /// February is Giorno25 and 5 March is Giorno36. Only the month is compared, not the year.
        /// </summary>
        public string GetProprietaFromData(DateTime data)
        {
            return DataInizio.Month != data.Month ? "Giorno" + (data.Day + 31).ToString() : "Giorno" + data.Day.ToString();
        }

        /// <summary>
        /// Reads one day's cell from the last regime-grid row, which SetTotaliRegime leaves as the
        /// total row. The grid must not be empty.
        /// </summary>
        public int GetOreLavorateNelGiorno(DateTime date)
        {
            return (int)typeof(RigaRiepilogoOre).GetProperty(GetProprietaFromData(date)).GetValue(RigheRiepilogoRegime[RigheRiepilogoRegime.Count - 1], null);
        }

        /// <summary>
        /// When DataInizio is a non-working calendar day, returns the first following working day
        /// found in the calendar; days missing from the calendar are skipped. In every other case,
        /// including DataInizio missing from the calendar, returns DataInizio.
        /// </summary>
        public DateTime GetPrimoGiornoLavorativo()
        {
            CalendarioGiorniRiga calendarioGiornoLavorativo = CalendarioGiorniEDI.Giorni.Find(p => p.Data == DataInizio);
            if (calendarioGiornoLavorativo != null && !calendarioGiornoLavorativo.Lavorativo)
            {
                // Offsets run from 1 to GetGiorniMese() - 1, so the search never goes past
                // DataFine.
                for (int i = 1; i < GetGiorniMese(); i++)
                {
                    calendarioGiornoLavorativo =
                        CalendarioGiorniEDI.Giorni.Find(p => p.Data == DataInizio.AddDays(i));
                    if (calendarioGiornoLavorativo != null && calendarioGiornoLavorativo.Lavorativo)
                    {
                        return calendarioGiornoLavorativo.Data;
                    }
                }
            }
            return DataInizio;
        }

        /// <summary>
        /// True only when start, end, pause and hours all fit the company's time granularity.
        /// ParametriAziendaTimesheetEDI must be set.
        /// </summary>
        public bool CheckTipoOrario(RigaTimeSheet rigaTimeSheet)
        {
            return CheckTimeSpan(rigaTimeSheet.OraInizio) && CheckTimeSpan(rigaTimeSheet.OraFine) && CheckTimeSpan(rigaTimeSheet.OrePausa) && CheckTimeSpan(rigaTimeSheet.Ore);
        }
        
        /// <summary>
        /// Returns the detail rows for a key on one exact date, as a new list that can be iterated
        /// while rows are removed from RigheTotaliTimeSheet.
        /// </summary>
        private List<RigaTimeSheet> SelectRigaTimeSheet(RigaRiepilogoOre rigaRiepilogoOre, DateTime data)
        {
            return RigheTotaliTimeSheet.ToList().FindAll(
                z => z.Data.Equals(data) &&
                     (z.Commessa ?? String.Empty) == (rigaRiepilogoOre.Commessa ?? String.Empty) &&
                     (z.SottoCommessa ?? String.Empty) == (rigaRiepilogoOre.SottoCommessa ?? String.Empty) &&
                     (z.CentroDiCosto ?? String.Empty) == (rigaRiepilogoOre.CentroDiCosto ?? String.Empty) &&
                     (z.SottoCentroDiCosto ?? String.Empty) == (rigaRiepilogoOre.SottoCentroDiCosto ?? String.Empty) &&
                     (z.LavorazioneInterna ?? String.Empty) == (rigaRiepilogoOre.LavorazioneInterna ?? String.Empty) &&
                     z.CanEdit == rigaRiepilogoOre.CanEdit);
        }

        /// <summary>
        /// Returns the first detail row for a key on any date, or null. AggiornaRigaTimeSheet uses
        /// it as the template.
        /// </summary>
        private RigaTimeSheet SelectRigaTimeSheet(RigaRiepilogoOre rigaRiepilogoOre)
        {
            return RigheTotaliTimeSheet.ToList().Find(
                z => (z.Commessa ?? String.Empty) == (rigaRiepilogoOre.Commessa ?? String.Empty) &&
                     (z.SottoCommessa ?? String.Empty) == (rigaRiepilogoOre.SottoCommessa ?? String.Empty) &&
                     (z.CentroDiCosto ?? String.Empty) == (rigaRiepilogoOre.CentroDiCosto ?? String.Empty) &&
                     (z.SottoCentroDiCosto ?? String.Empty) == (rigaRiepilogoOre.SottoCentroDiCosto ?? String.Empty) &&
                     (z.LavorazioneInterna ?? String.Empty) == (rigaRiepilogoOre.LavorazioneInterna ?? String.Empty) &&
                     z.CanEdit == rigaRiepilogoOre.CanEdit);
        }

        /// <summary>
        /// Sets the flag IsGiorno{giorno}WeekEnd by reflection, true for Saturday and Sunday. The
        /// property is looked up on RigaRiepilogoOre, so that name must exist there.
        /// </summary>
        private void SetWeekEnd(int giorno, DateTime dataCorrente, RigaGiorniMese riga)
        {
            typeof(RigaRiepilogoOre).GetProperty("IsGiorno" + giorno + "WeekEnd").SetValue(riga, dataCorrente.DayOfWeek == DayOfWeek.Saturday || dataCorrente.DayOfWeek == DayOfWeek.Sunday, null);
        }

        /// <summary>
        /// Adds one detail row's hours to the hours grid. A new grid row is created for an unseen
        /// key; otherwise the hours are added to that day's cell. Example: with DataInizio 21
        /// February 2023, a row dated 5 March with 14400 seconds lands in Giorno36.
        /// </summary>
        private RigaRiepilogoOre AggiornaRigaRiepilogo(RigaTimeSheet rigaTimeSheet)
        {
            RigaRiepilogoOre row = SelectRigaRiepilogo(rigaTimeSheet);

            // The new grid row copies key fields, descriptions, CanEdit and RigaAutomatica from
            // the first detail row of its key, and later rows of that key do not change them.
            if (row == null)
            {
                row = new RigaRiepilogoOre();

                row.Commessa                    = rigaTimeSheet.Commessa;
                row.DescrizioneCommessa         = rigaTimeSheet.DescrizioneCommessa;
                row.SottoCommessa               = rigaTimeSheet.SottoCommessa;
                row.DescrizioneSottoCommessa    = rigaTimeSheet.DescrizioneSottoCommessa;
                row.CentroDiCosto               = rigaTimeSheet.CentroDiCosto;
                row.DescrizioneCentroDiCosto    = rigaTimeSheet.DescrizioneCentroDiCosto;
                row.SottoCentroDiCosto          = rigaTimeSheet.SottoCentroDiCosto;
                row.DescrizioneSottoCentroDiCosto = rigaTimeSheet.DescrizioneSottoCentroDiCosto;
                row.LavorazioneInterna          = rigaTimeSheet.LavorazioneInterna;
                row.CanEdit                     = rigaTimeSheet.CanEdit;
                row.RigaAutomatica              = rigaTimeSheet.RigaAutomatica;
                typeof(RigaRiepilogoOre).GetProperty(GetProprietaFromData(rigaTimeSheet.Data)).SetValue(row, rigaTimeSheet.Ore, null);
                RigheRiepilogoOre.Add(row);
            }
            else
            {
                PropertyInfo tipo = typeof(RigaRiepilogoOre).GetProperty(GetProprietaFromData(rigaTimeSheet.Data));
                int valoreTotale = (int)tipo.GetValue(row, null);
                tipo.SetValue(row, rigaTimeSheet.Ore + valoreTotale, null);
            }
            // Totale is recomputed after every addition, so the row total always matches its day
            // cells.
            SetTotaleRigaGenerale(row);
            return row;
        }

        /// <summary>
        /// Looks up a key in the hours grid using the same six fields and null-equals-empty rule as
        /// the detail-row selectors.
        /// </summary>
        private RigaRiepilogoOre SelectRigaRiepilogo(RigaTimeSheet rigaTimeSheet)
        {
            return RigheRiepilogoOre.ToList().Find(
                z => (z.Commessa ?? String.Empty) == (rigaTimeSheet.Commessa ?? String.Empty) &&
                                    (z.SottoCommessa ?? String.Empty) == (rigaTimeSheet.SottoCommessa ?? String.Empty) &&
                                    (z.CentroDiCosto ?? String.Empty) == (rigaTimeSheet.CentroDiCosto ?? String.Empty) &&
                                    (z.SottoCentroDiCosto ?? String.Empty) == (rigaTimeSheet.SottoCentroDiCosto ?? String.Empty) &&
                                    (z.LavorazioneInterna ?? String.Empty) == (rigaTimeSheet.LavorazioneInterna ?? String.Empty) &&
                                    z.CanEdit == rigaTimeSheet.CanEdit);
        }

        /// <summary>
        /// Works like SetTotaliRegime but for a single detail row: adds its hours to the row of its
        /// regime, creating that row if needed.
        /// </summary>
        private RigaRiepilogoRegime AggiornaRigaRiepilogoRegime(RigaTimeSheet rigaTimeSheet)
        {
            RigaRiepilogoRegime row = RigheRiepilogoRegime.ToList().Find(z => z.RegimeOrario == rigaTimeSheet.RegimeOrario);

            if (row == null)
            {
                row = new RigaRiepilogoRegime();

                row.RegimeOrario        = rigaTimeSheet.RegimeOrario;
                row.DescrizioneRegimeOrario = rigaTimeSheet.DescrizioneRegimeOrario;
                typeof(RigaRiepilogoRegime).GetProperty(GetProprietaFromData(rigaTimeSheet.Data)).SetValue(row,rigaTimeSheet.Ore,null);

                // A new regime row goes in front of the total row: the total is removed and added
                // again, so it stays last. The total row's own cells are not updated here.
                if (RigheRiepilogoRegime.Any(p => p.IsRigaTotale))
                {
                    RigaRiepilogoRegime rigaTotalePresente =
                        RigheRiepilogoRegime.First(p => p.IsRigaTotale);
                    RigheRiepilogoRegime.Remove(rigaTotalePresente);
                    RigheRiepilogoRegime.Add(row);
                    RigheRiepilogoRegime.Add(rigaTotalePresente);
                }
                else
                {
                    RigheRiepilogoRegime.Add(row);
                }
            }
            else
            {
                PropertyInfo tipo = typeof(RigaRiepilogoRegime).GetProperty(GetProprietaFromData(rigaTimeSheet.Data));
                int valoreTotale = (int)tipo.GetValue(row, null);
                tipo.SetValue(row, rigaTimeSheet.Ore + valoreTotale, null);
            }
            SetTotaleRigaGenerale(row);
            return row;
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Checks the minute and second parts of a value in seconds against the company
        /// granularity; the hour part is ignored. Example: 29700 (08:15) passes 15-minute steps but
        /// fails 30- and 60-minute steps. Libero and unknown settings accept every value.
        /// </summary>
        private bool CheckTimeSpan(int orario)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(orario);

            switch (ParametriAziendaTimesheetEDI.TipoOrarioTimesheet)
            {
                case TipologiaOrarioTimeSheet.Libero:
                    return true;
                case TipologiaOrarioTimeSheet.Scaglioni15Minuti:
                    return ((timeSpan.Minutes == 0 || timeSpan.Minutes == 15 || timeSpan.Minutes == 30 || timeSpan.Minutes == 45) &&
                            timeSpan.Seconds == 0);
                case TipologiaOrarioTimeSheet.Scaglioni30Minuti:
                    return ((timeSpan.Minutes == 0 || timeSpan.Minutes == 30) && timeSpan.Seconds == 0);
                case TipologiaOrarioTimeSheet.Scaglioni60Minuti:
                    return ((timeSpan.Minutes == 0) && timeSpan.Seconds == 0);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Seconds per hour, used by SetCostoVB to turn Ore into hours.
        /// </summary>
        protected const decimal DIVISORE = 60 * 60;

        #endregion
    }
}
