/*
 * Keeps the per-category totals of a cost estimate and maintains its revenue and progress-billing
 * rows. The totals cover services, internal and external processing, labour hours and recorded
 * materials, each with a cost, a revenue, a difference and a margin percentage. Each total is a
 * notifying property that raises change events only when the stored value really differs.
 * `SetRigaRicavoGenerico` mirrors labour cost rows into linked revenue rows. `SetRigheSAL` fills
 * missing defaults on progress-billing rows and leaves the VAT choice to `GetCodiceIva`.
 * `AggiungiRigaGenericaRicavo` rebuilds the single automatic service revenue row for a
 * progress-billing row by first calling `EliminaRigaGenericaRicavo`.
 */
namespace Pellarex.Analitica
{
    using Anagrafiche;
    using Pellarex.EstroAF;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    public partial class PreventiviPerCommessaEntity : PreventivazioneEntityBase
    {
        /// <summary>
        /// Margin percentage for recorded materials, stored as given. Like every decimal, int and
        /// string total below, it keeps its value in an `m`-prefixed backing field and notifies
        /// listeners only through the setter.
        /// </summary>
        [DataMember]
        public decimal PercentualeMargineMaterialiRilevati
        {
            get
            {
                return this.mPercentualeMargineMaterialiRilevati;
            }

            set
            {
                // The guard keeps change events from firing when the same value is set again.
                // Decimal equality is numeric, so setting 1.00 over 1.0 counts as no change:
                // nothing is raised and the stored scale stays as it was.
                if (this.mPercentualeMargineMaterialiRilevati != value)
                {
                    // Changing is raised while the old value is still stored and Changed after the
                    // new one is in place, so handlers can read the value before and after through
                    // the getter.
                    RaiseNotifyPropertyChanging("PercentualeMargineMaterialiRilevati");
                    this.mPercentualeMargineMaterialiRilevati = value;
                    RaiseNotifyPropertyChanged("PercentualeMargineMaterialiRilevati");
                }
            }

        }

        /// <summary>
        /// Services group: cost, revenue, difference and margin are four independent stored values.
        /// Setting the cost here does not recompute the difference or the percentage; whoever fills
        /// them must keep them consistent.
        /// </summary>
        [DataMember]
        public decimal TotServiziCosto
        {
            get
            {
                return this.mTotServiziCosto;
            }

            set
            {
                if (this.mTotServiziCosto != value)
                {
                    RaiseNotifyPropertyChanging("TotServiziCosto");
                    this.mTotServiziCosto = value;
                    RaiseNotifyPropertyChanged("TotServiziCosto");
                }
            }

        }

        /// <summary>
        /// Services revenue total, set independently of `TotServiziCosto`.
        /// </summary>
        [DataMember]
        public decimal TotServiziRicavo
        {
            get
            {
                return this.mTotServiziRicavo;
            }

            set
            {
                if (this.mTotServiziRicavo != value)
                {
                    RaiseNotifyPropertyChanging("TotServiziRicavo");
                    this.mTotServiziRicavo = value;
                    RaiseNotifyPropertyChanged("TotServiziRicavo");
                }
            }

        }

        /// <summary>
        /// Services difference, stored as assigned; the setter does not derive it from the cost and
        /// revenue totals.
        /// </summary>
        [DataMember]
        public decimal DifferenzaServizi
        {
            get
            {
                return this.mDifferenzaServizi;
            }

            set
            {
                if (this.mDifferenzaServizi != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaServizi");
                    this.mDifferenzaServizi = value;
                    RaiseNotifyPropertyChanged("DifferenzaServizi");
                }
            }

        }

        /// <summary>
        /// Services margin percentage, stored as assigned with no range check, so negative values
        /// or values above 100 pass through.
        /// </summary>
        [DataMember]
        public decimal PercentualeMargineServizi
        {
            get
            {
                return this.mPercentualeMargineServizi;
            }

            set
            {
                if (this.mPercentualeMargineServizi != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeMargineServizi");
                    this.mPercentualeMargineServizi = value;
                    RaiseNotifyPropertyChanged("PercentualeMargineServizi");
                }
            }

        }

        /// <summary>
        /// Internal processing group, same four-value layout as the services group, with no
        /// cross-updates between the values.
        /// </summary>
        [DataMember]
        public decimal TotLavIntCosto
        {
            get
            {
                return this.mTotLavIntCosto;
            }

            set
            {
                if (this.mTotLavIntCosto != value)
                {
                    RaiseNotifyPropertyChanging("TotLavIntCosto");
                    this.mTotLavIntCosto = value;
                    RaiseNotifyPropertyChanged("TotLavIntCosto");
                }
            }

        }

        /// <summary>
        /// Internal processing revenue total, independent of the matching cost total.
        /// </summary>
        [DataMember]
        public decimal TotLavIntRicavo
        {
            get
            {
                return this.mTotLavIntRicavo;
            }

            set
            {
                if (this.mTotLavIntRicavo != value)
                {
                    RaiseNotifyPropertyChanging("TotLavIntRicavo");
                    this.mTotLavIntRicavo = value;
                    RaiseNotifyPropertyChanged("TotLavIntRicavo");
                }
            }

        }

        /// <summary>
        /// Internal processing difference, not recomputed when either total changes.
        /// </summary>
        [DataMember]
        public decimal DifferenzaLavInt
        {
            get
            {
                return this.mDifferenzaLavInt;
            }

            set
            {
                if (this.mDifferenzaLavInt != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaLavInt");
                    this.mDifferenzaLavInt = value;
                    RaiseNotifyPropertyChanged("DifferenzaLavInt");
                }
            }

        }

        /// <summary>
        /// Internal processing margin percentage, stored as given.
        /// </summary>
        [DataMember]
        public decimal PercentualeMargineLavInt
        {
            get
            {
                return this.mPercentualeMargineLavInt;
            }

            set
            {
                if (this.mPercentualeMargineLavInt != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeMargineLavInt");
                    this.mPercentualeMargineLavInt = value;
                    RaiseNotifyPropertyChanged("PercentualeMargineLavInt");
                }
            }

        }

        /// <summary>
        /// External processing group, same layout and same absence of automatic recalculation as
        /// the groups above.
        /// </summary>
        [DataMember]
        public decimal TotLavEstCosto
        {
            get
            {
                return this.mTotLavEstCosto;
            }

            set
            {
                if (this.mTotLavEstCosto != value)
                {
                    RaiseNotifyPropertyChanging("TotLavEstCosto");
                    this.mTotLavEstCosto = value;
                    RaiseNotifyPropertyChanged("TotLavEstCosto");
                }
            }

        }

        /// <summary>
        /// External processing revenue total.
        /// </summary>
        [DataMember]
        public decimal TotLavEstRicavo
        {
            get
            {
                return this.mTotLavEstRicavo;
            }

            set
            {
                if (this.mTotLavEstRicavo != value)
                {
                    RaiseNotifyPropertyChanging("TotLavEstRicavo");
                    this.mTotLavEstRicavo = value;
                    RaiseNotifyPropertyChanged("TotLavEstRicavo");
                }
            }

        }

        /// <summary>
        /// External processing difference, stored as assigned.
        /// </summary>
        [DataMember]
        public decimal DifferenzaLavEst
        {
            get
            {
                return this.mDifferenzaLavEst;
            }

            set
            {
                if (this.mDifferenzaLavEst != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaLavEst");
                    this.mDifferenzaLavEst = value;
                    RaiseNotifyPropertyChanged("DifferenzaLavEst");
                }
            }

        }

        /// <summary>
        /// External processing margin percentage, stored as assigned.
        /// </summary>
        [DataMember]
        public decimal PercentualeMargineLavEst
        {
            get
            {
                return this.mPercentualeMargineLavEst;
            }

            set
            {
                if (this.mPercentualeMargineLavEst != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeMargineLavEst");
                    this.mPercentualeMargineLavEst = value;
                    RaiseNotifyPropertyChanged("PercentualeMargineLavEst");
                }
            }

        }

        /// <summary>
        /// The hour totals are int, unlike the monetary totals, so fractional hours cannot be held
        /// here. A caller assigning a decimal must convert it explicitly, which truncates toward
        /// zero: 7.9 hours becomes 7.
        /// </summary>
        [DataMember]
        public int TotOreManodoperaCosto
        {
            get
            {
                return this.mTotOreManodoperaCosto;
            }

            set
            {
                if (this.mTotOreManodoperaCosto != value)
                {
                    RaiseNotifyPropertyChanging("TotOreManodoperaCosto");
                    this.mTotOreManodoperaCosto = value;
                    RaiseNotifyPropertyChanged("TotOreManodoperaCosto");
                }
            }

        }

        /// <summary>
        /// Labour hours on the revenue side, kept as a whole number like the cost side.
        /// </summary>
        [DataMember]
        public int TotOreManodoperaRicavo
        {
            get
            {
                return this.mTotOreManodoperaRicavo;
            }

            set
            {
                if (this.mTotOreManodoperaRicavo != value)
                {
                    RaiseNotifyPropertyChanging("TotOreManodoperaRicavo");
                    this.mTotOreManodoperaRicavo = value;
                    RaiseNotifyPropertyChanged("TotOreManodoperaRicavo");
                }
            }

        }

        /// <summary>
        /// Labour hour difference as an int. Assigning it does not touch the Binding string below.
        /// </summary>
        [DataMember]
        public int DifferenzaOreManodopera
        {
            get
            {
                return this.mDifferenzaOreManodopera;
            }

            set
            {
                if (this.mDifferenzaOreManodopera != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaOreManodopera");
                    this.mDifferenzaOreManodopera = value;
                    RaiseNotifyPropertyChanged("DifferenzaOreManodopera");
                }
            }

        }

        /// <summary>
        /// String companion of the labour hour difference, stored separately from the int. The
        /// string inequality in the setter compares by value, so an equal string in a new instance
        /// raises nothing. Going from null to empty, or back, counts as a change.
        /// </summary>
        [DataMember]
        public string DifferenzaOreManodoperaBinding
        {
            get
            {
                return this.mDifferenzaOreManodoperaBinding;
            }

            set
            {
                if (this.mDifferenzaOreManodoperaBinding != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaOreManodoperaBinding");
                    this.mDifferenzaOreManodoperaBinding = value;
                    RaiseNotifyPropertyChanged("DifferenzaOreManodoperaBinding");
                }
            }

        }

        /// <summary>
        /// Labour hour margin is decimal while the hour totals are int. Any percentage computed
        /// from them elsewhere is based on whole-hour values.
        /// </summary>
        [DataMember]
        public decimal PercentualeMargineOreManodopera
        {
            get
            {
                return this.mPercentualeMargineOreManodopera;
            }

            set
            {
                if (this.mPercentualeMargineOreManodopera != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeMargineOreManodopera");
                    this.mPercentualeMargineOreManodopera = value;
                    RaiseNotifyPropertyChanged("PercentualeMargineOreManodopera");
                }
            }

        }

        /// <summary>
        /// External labour hours group: int cost and revenue totals, int difference, string
        /// companion and decimal margin, mirroring the labour group.
        /// </summary>
        [DataMember]
        public int TotOreManodoperaEsternaCosto
        {
            get
            {
                return this.mTotOreManodoperaEsternaCosto;
            }

            set
            {
                if (this.mTotOreManodoperaEsternaCosto != value)
                {
                    RaiseNotifyPropertyChanging("TotOreManodoperaEsternaCosto");
                    this.mTotOreManodoperaEsternaCosto = value;
                    RaiseNotifyPropertyChanged("TotOreManodoperaEsternaCosto");
                }
            }

        }

        /// <summary>
        /// External labour hours on the revenue side.
        /// </summary>
        [DataMember]
        public int TotOreManodoperaEsternaRicavo
        {
            get
            {
                return this.mTotOreManodoperaEsternaRicavo;
            }

            set
            {
                if (this.mTotOreManodoperaEsternaRicavo != value)
                {
                    RaiseNotifyPropertyChanging("TotOreManodoperaEsternaRicavo");
                    this.mTotOreManodoperaEsternaRicavo = value;
                    RaiseNotifyPropertyChanged("TotOreManodoperaEsternaRicavo");
                }
            }

        }

        /// <summary>
        /// External labour hour difference; the Binding string that follows is not updated from it
        /// here.
        /// </summary>
        [DataMember]
        public int DifferenzaOreManodoperaEsterna
        {
            get
            {
                return this.mDifferenzaOreManodoperaEsterna;
            }

            set
            {
                if (this.mDifferenzaOreManodoperaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaOreManodoperaEsterna");
                    this.mDifferenzaOreManodoperaEsterna = value;
                    RaiseNotifyPropertyChanged("DifferenzaOreManodoperaEsterna");
                }
            }

        }

        /// <summary>
        /// String form of the external labour hour difference, notified only when its text actually
        /// changes.
        /// </summary>
        [DataMember]
        public string DifferenzaOreManodoperaEsternaBinding
        {
            get
            {
                return this.mDifferenzaOreManodoperaEsternaBinding;
            }

            set
            {
                if (this.mDifferenzaOreManodoperaEsternaBinding != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaOreManodoperaEsternaBinding");
                    this.mDifferenzaOreManodoperaEsternaBinding = value;
                    RaiseNotifyPropertyChanged("DifferenzaOreManodoperaEsternaBinding");
                }
            }

        }

        /// <summary>
        /// External labour hour margin percentage.
        /// </summary>
        [DataMember]
        public decimal PercentualeMargineOreManodoperaEsterna
        {
            get
            {
                return this.mPercentualeMargineOreManodoperaEsterna;
            }

            set
            {
                if (this.mPercentualeMargineOreManodoperaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeMargineOreManodoperaEsterna");
                    this.mPercentualeMargineOreManodoperaEsterna = value;
                    RaiseNotifyPropertyChanged("PercentualeMargineOreManodoperaEsterna");
                }
            }

        }

        /// <summary>
        /// Internal processing hours group, same int, string and decimal layout as the labour hour
        /// groups.
        /// </summary>
        [DataMember]
        public int TotOreLavIntCosto
        {
            get
            {
                return this.mTotOreLavIntCosto;
            }

            set
            {
                if (this.mTotOreLavIntCosto != value)
                {
                    RaiseNotifyPropertyChanging("TotOreLavIntCosto");
                    this.mTotOreLavIntCosto = value;
                    RaiseNotifyPropertyChanged("TotOreLavIntCosto");
                }
            }

        }

        /// <summary>
        /// Internal processing hours on the revenue side.
        /// </summary>
        [DataMember]
        public int TotOreLavIntRicavo
        {
            get
            {
                return this.mTotOreLavIntRicavo;
            }

            set
            {
                if (this.mTotOreLavIntRicavo != value)
                {
                    RaiseNotifyPropertyChanging("TotOreLavIntRicavo");
                    this.mTotOreLavIntRicavo = value;
                    RaiseNotifyPropertyChanged("TotOreLavIntRicavo");
                }
            }

        }

        /// <summary>
        /// Internal processing hour difference as an int.
        /// </summary>
        [DataMember]
        public int DifferenzaOreLavInt
        {
            get
            {
                return this.mDifferenzaOreLavInt;
            }

            set
            {
                if (this.mDifferenzaOreLavInt != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaOreLavInt");
                    this.mDifferenzaOreLavInt = value;
                    RaiseNotifyPropertyChanged("DifferenzaOreLavInt");
                }
            }

        }

        /// <summary>
        /// String form of the internal processing hour difference, kept separately from the int.
        /// </summary>
        [DataMember]
        public string DifferenzaOreLavIntBinding
        {
            get
            {
                return this.mDifferenzaOreLavIntBinding;
            }

            set
            {
                if (this.mDifferenzaOreLavIntBinding != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaOreLavIntBinding");
                    this.mDifferenzaOreLavIntBinding = value;
                    RaiseNotifyPropertyChanged("DifferenzaOreLavIntBinding");
                }
            }

        }

        /// <summary>
        /// Internal processing hour margin percentage.
        /// </summary>
        [DataMember]
        public decimal PercentualeMargineOreLavInt
        {
            get
            {
                return this.mPercentualeMargineOreLavInt;
            }

            set
            {
                if (this.mPercentualeMargineOreLavInt != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeMargineOreLavInt");
                    this.mPercentualeMargineOreLavInt = value;
                    RaiseNotifyPropertyChanged("PercentualeMargineOreLavInt");
                }
            }

        }

        /// <summary>
        /// External processing hours group, with the same layout as the other hour groups.
        /// </summary>
        [DataMember]
        public int TotOreLavEstCosto
        {
            get
            {
                return this.mTotOreLavEstCosto;
            }

            set
            {
                if (this.mTotOreLavEstCosto != value)
                {
                    RaiseNotifyPropertyChanging("TotOreLavEstCosto");
                    this.mTotOreLavEstCosto = value;
                    RaiseNotifyPropertyChanged("TotOreLavEstCosto");
                }
            }

        }

        /// <summary>
        /// External processing hours on the revenue side.
        /// </summary>
        [DataMember]
        public int TotOreLavEstRicavo
        {
            get
            {
                return this.mTotOreLavEstRicavo;
            }

            set
            {
                if (this.mTotOreLavEstRicavo != value)
                {
                    RaiseNotifyPropertyChanging("TotOreLavEstRicavo");
                    this.mTotOreLavEstRicavo = value;
                    RaiseNotifyPropertyChanged("TotOreLavEstRicavo");
                }
            }

        }

        /// <summary>
        /// External processing hour difference as an int.
        /// </summary>
        [DataMember]
        public int DifferenzaOreLavEst
        {
            get
            {
                return this.mDifferenzaOreLavEst;
            }

            set
            {
                if (this.mDifferenzaOreLavEst != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaOreLavEst");
                    this.mDifferenzaOreLavEst = value;
                    RaiseNotifyPropertyChanged("DifferenzaOreLavEst");
                }
            }

        }

        /// <summary>
        /// String form of the external processing hour difference.
        /// </summary>
        [DataMember]
        public string DifferenzaOreLavEstBinding
        {
            get
            {
                return this.mDifferenzaOreLavEstBinding;
            }

            set
            {
                if (this.mDifferenzaOreLavEstBinding != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaOreLavEstBinding");
                    this.mDifferenzaOreLavEstBinding = value;
                    RaiseNotifyPropertyChanged("DifferenzaOreLavEstBinding");
                }
            }

        }

        /// <summary>
        /// External processing hour margin percentage.
        /// </summary>
        [DataMember]
        public decimal PercentualeMargineOreLavEst
        {
            get
            {
                return this.mPercentualeMargineOreLavEst;
            }

            set
            {
                if (this.mPercentualeMargineOreLavEst != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeMargineOreLavEst");
                    this.mPercentualeMargineOreLavEst = value;
                    RaiseNotifyPropertyChanged("PercentualeMargineOreLavEst");
                }
            }

        }
        /// <summary>
        /// From here on the `TextItem` labels and the two flags are plain auto-properties.
        /// Assigning them raises no change notification, unlike the totals above, so a bound view
        /// will not refresh from these setters.
        /// </summary>
        [DataMember]
        public TextItem Generici
        {
            get;
            set;
        }

        /// <summary>
        /// Label for the labour category, paired with the labour hour totals.
        /// </summary>
        [DataMember]
        public TextItem Manodopera
        {
            get;
            set;
        }

        /// <summary>
        /// Label for the external labour category.
        /// </summary>
        [DataMember]
        public TextItem ManodoperaEsterna
        {
            get;
            set;
        }

        /// <summary>
        /// Label for materials; there is no materials cost or revenue total in this part, only the
        /// recorded-materials margin.
        /// </summary>
        [DataMember]
        public TextItem Materiali
        {
            get;
            set;
        }

        /// <summary>
        /// Label for recorded materials, the category of `PercentualeMargineMaterialiRilevati`.
        /// </summary>
        [DataMember]
        public TextItem MaterialiRilevati
        {
            get;
            set;
        }

        /// <summary>
        /// Label for the services category.
        /// </summary>
        [DataMember]
        public TextItem Servizi
        {
            get;
            set;
        }

        /// <summary>
        /// Label for the internal processing category.
        /// </summary>
        [DataMember]
        public TextItem LavInt
        {
            get;
            set;
        }

        /// <summary>
        /// Label for the external processing category.
        /// </summary>
        [DataMember]
        public TextItem LavEst
        {
            get;
            set;
        }

        /// <summary>
        /// Label for the labour hour totals.
        /// </summary>
        [DataMember]
        public TextItem OreManodopera
        {
            get;
            set;
        }

        /// <summary>
        /// Label for the external labour hour totals.
        /// </summary>
        [DataMember]
        public TextItem OreManodoperaEsterna
        {
            get;
            set;
        }

        /// <summary>
        /// Label for the internal processing hour totals.
        /// </summary>
        [DataMember]
        public TextItem OreLavInt
        {
            get;
            set;
        }

        /// <summary>
        /// Label for the external processing hour totals.
        /// </summary>
        [DataMember]
        public TextItem OreLavEst
        {
            get;
            set;
        }

        /// <summary>
        /// Serialized flag with no logic attached in this part.
        /// </summary>
        [DataMember]
        public bool QuadraImpostaInValuta { get; set; }

        /// <summary>
        /// Serialized flag with no logic attached in this part.
        /// </summary>
        [DataMember]
        public bool Rettifica { get; set; }


        /// <summary>
        /// The base implementation runs first for every row. This override only adds the mirrored
        /// revenue row for the two labour movement types; any other type gets the base behaviour
        /// alone.
        /// </summary>
        public override void SetRigaRicavoGenerico(RigaMovimentoAnaliticoPreventivo currentRow, Pellarex.Anagrafiche.Personale personale = null)
        {
            //Setto il valore sul ricavo generico
            base.SetRigaRicavoGenerico(currentRow, personale);
            // When automatic revenue generation from labour is off, no revenue rows are created or
            // updated here, whatever the row type.
            if (GeneraRigaRicavoAutoDaManodopera)
            {
                if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.Manodopera)
                {
                    // Look up a revenue row whose `IdRigaManodoperaLink` points at this labour
                    // row's `IdRiga`. If one exists it is updated in place, so repeated calls do
                    // not multiply rows.
                    RigaMovimentoAnaliticoPreventivoManodoperaRicavo riga = null;
                    if (RighePreventivoManodoperaRic.Any(p => p.IdRigaManodoperaLink == currentRow.IdRiga))
                    {
                        // `Any` followed by `First` scans the collection twice. If several revenue
                        // rows share the same link, only the first match is refreshed and the
                        // others are left as they are.
                        riga = this.RighePreventivoManodoperaRic.First(p => p.IdRigaManodoperaLink == currentRow.IdRiga);
                    }
                    else
                    {
                        // The new row is added to the collection before its data are filled, so it
                        // is already part of the estimate when `SetRigaRicavoGenericoImpostaDati`
                        // runs.
                        riga = this.RighePreventivoManodoperaRic.CreateRow();
                        this.RighePreventivoManodoperaRic.Add(riga);
                    }
                    // The same data-filling step is used for both a found row and a freshly
                    // created one.
                    SetRigaRicavoGenericoImpostaDati(currentRow, riga);
                }
                else if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.ManodoperaEsterna)
                {
                    // External labour follows the same find-or-create logic, against the external
                    // labour revenue collection and its own row type.
                    RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo riga = null;
                    if (RighePreventivoManodEsternaRic.Any(p => p.IdRigaManodoperaLink == currentRow.IdRiga))
                    {
                        riga = this.RighePreventivoManodEsternaRic.First(p => p.IdRigaManodoperaLink == currentRow.IdRiga);
                    }
                    else
                    {
                        // The new external labour revenue row joins its collection before being
                        // filled.
                        riga = this.RighePreventivoManodEsternaRic.CreateRow();
                        this.RighePreventivoManodEsternaRic.Add(riga);
                    }
                    // The fill step is shared with the internal labour branch above.
                    SetRigaRicavoGenericoImpostaDati(currentRow, riga);
                }

            }
        }

        /// <summary>
        /// Assigns the billing plan list as given, with no copy or null check.
        /// `AggiungiRigaGenericaRicavo` later reads it to decide the automatic row's description.
        /// </summary>
        public void SetDettaglioPianoFatturazione(List<RigaPreventivoPianoFatturazione> dettaglioPianoFatturazione)
        {
            this.DettaglioPianoFatturazione = dettaglioPianoFatturazione;
        }

        /// <summary>
        /// Fills only fields the progress-billing row leaves empty, so values already on the row
        /// always win. Whitespace-only strings count as empty.
        /// </summary>
        public virtual void SetRigheSAL(RigaPreventivoSAL currentRow)
        {
            //Assegnazione condizione di pagamento e data consegna
            if (string.IsNullOrWhiteSpace(currentRow.CondizionePagamento))
            {
                // The estimate's payment condition is the fallback when the row has none.
                currentRow.CondizionePagamento = this.CondizionePagamento;
            }
            // What counts as an unset date is decided by `DBHelper.IsNullDate`.
            if (DBHelper.IsNullDate(currentRow.DataPrevistaConsegna))
            {
                currentRow.DataPrevistaConsegna = DataPrevistaConsegna;
            }
            // The VAT cascade runs only when the row has no code yet, so `GetCodiceIva` never
            // overwrites a code already present on a row reaching it from here.
            if (string.IsNullOrWhiteSpace(currentRow.CodIva))
            {
                this.GetCodiceIva(currentRow);
            }
            // A default sub-order is assigned only when analytic generation is on. Otherwise an
            // empty sub-order stays empty.
            if (this.GeneraAnalitica && string.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
            {
                currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Code and rate are always assigned as a pair, and each later step runs only while the
        /// code is still blank. For example, a non-`Agevolazione` estimate with an exempt code
        /// configured ends with the exempt code and skips every later step. An `Agevolazione` with
        /// no customer code but product code set ends with the product code.
        /// </summary>
        public virtual void GetCodiceIva(RigaPreventivoSAL currentRow)
        {
            //SE non è un'agevolazione, visto che non è configurtao il codice IVA, lo valorizzo con l'esente
            if (this.TipoAnagrafica != Pellarex.Enum.TipoAnagrafica.Agevolazione && !string.IsNullOrWhiteSpace(this.CodiceIvaEsente))
            {
                // Called directly rather than through `SetRigheSAL`, this step overwrites whatever
                // code the row already had, because it does not test the row's current code.
                currentRow.CodIva = this.CodiceIvaEsente;
                currentRow.AliquotaIva = this.AliquotaIvaEsente;
            }
            //Priorità 1: codice IVA sul cliente > prodotto > parametrico di default
            if (string.IsNullOrWhiteSpace(currentRow.CodIva))
            {
                // The customer code is tried first among the fallbacks. If it is blank, the row
                // stays blank and the next step runs.
                currentRow.CodIva = this.CodiceIvaCliente;
                currentRow.AliquotaIva = this.AliquotaIvaCliente;
            }
            if (string.IsNullOrWhiteSpace(currentRow.CodIva))
            {
                // The product code is used only when neither the exempt nor the customer code was
                // set.
                currentRow.CodIva = this.CodiceIvaProdotto;
                currentRow.AliquotaIva = this.AliquotaIvaProdotto;
            }
            if (string.IsNullOrWhiteSpace(currentRow.CodIva))
            {
                // Last step: the default is assigned even if it is itself blank, in which case the
                // row ends with no usable code.
                currentRow.CodIva = this.CodIvaDefault;
                currentRow.AliquotaIva = this.AliquotaIvaDefault;
            }
        }

        /// <summary>
        /// Assigns the generated analytic movements list as passed, replacing any earlier list.
        /// </summary>
        public void SetElencoMovimentiAnalitci(List<MovimentiAnaliticiGeneratiPreventivi> elencoMovimentiAnaliticiGenerati)
        {
            this.ElencoMovimentiAnaliticiGenerati = elencoMovimentiAnaliticiGenerati;
        }

        /// <summary>
        /// Removes only rows flagged `RigaAutomatica` that belong to the given progress-billing row
        /// through `IdSAL`. Manually entered service revenue rows are never touched.
        /// </summary>
        public void EliminaRigaGenericaRicavo(RigaPreventivoSAL riga)
        {
            // When no automatic row matches, the method does nothing.
            if (this.RighePreventivoServiziRicavo.Where(p => p.RigaAutomatica && p.IdSAL == riga.IdRiga).Count() != 0)
            {
                // `ToList` materializes the matches first, so removing from the collection does
                // not disturb the enumeration.
                foreach (var rigaAutomatica in this.RighePreventivoServiziRicavo.Where(p => p.RigaAutomatica
                  && p.IdSAL == riga.IdRiga).ToList())
                {
                    this.RighePreventivoServiziRicavo.Remove(rigaAutomatica);
                }
            }
        }

        /// <summary>
        /// Removing any earlier automatic rows first keeps exactly one automatic service revenue
        /// row per progress-billing row, however many times this is called.
        /// </summary>
        public void AggiungiRigaGenericaRicavo(RigaPreventivoSAL riga)
        {
            this.EliminaRigaGenericaRicavo(riga);
            // The row is added before being filled, so it is already in the collection when
            // `SetRighePreventivoServiziRicavo` runs on it.
            var rigaGenerica = this.RighePreventivoServiziRicavo.CreateRow();
            this.RighePreventivoServiziRicavo.Add(rigaGenerica);
            // Links the revenue row to this estimate through its id and to the progress-billing
            // row through `IdSAL`. The `RigaAutomatica` flag is what lets
            // `EliminaRigaGenericaRicavo` find it again.
            rigaGenerica.IdMovimentoAnalitico = this.IdPreventivo;
            rigaGenerica.IdSAL = riga.IdRiga;
            rigaGenerica.RigaAutomatica = true;
            // The configured automatic service article and its description are the defaults.
            rigaGenerica.Articolo = this.ServizioRigaAutomaticaRicavo;
            rigaGenerica.DescrizioneMatServLav = this.DescrizioneServizioRigaAutomaticaRicavo;
            // The description switches to the progress-billing row's own text when a billing plan
            // is set and at most one plan entry matches this row id, with `IdPreventivo` 0 or this
            // estimate. Zero matches also qualify. For example, two plan entries for `IdRiga` 5
            // keep the service description, while one entry uses the row's. With no plan set, the
            // service description stays.
            if (this.DettaglioPianoFatturazione != null && this.DettaglioPianoFatturazione.Where(a => (a.IdPreventivo == 0 || a.IdPreventivo == this.IdPreventivo) && a.IdRiga == riga.IdRiga).Count() <= 1) rigaGenerica.DescrizioneMatServLav = riga.Descrizione;
            if (this.GeneraAnalitica)
            {
                // The sub-order is copied from the progress-billing row only when analytic
                // generation is on.
                rigaGenerica.CodSottocommessa = riga.CodSottocommessa;
            }
            // The fields assigned after this call override whatever it sets for them: revenue,
            // unit cost, quantity, analytic account, unit of measure and category.
            this.SetRighePreventivoServiziRicavo(rigaGenerica);
            rigaGenerica.RicavoVB = riga.RicavoVB;
            // Unit cost is set to the revenue amount with quantity 1, so one unit carries the
            // whole amount. For example, a `RicavoVB` of 1200 gives unit cost 1200 and quantity 1.
            rigaGenerica.CostoUnitario = riga.RicavoVB;
            rigaGenerica.Quantita = 1;
            // The analytic account code comes from the EDI analytics parameters, while its
            // description comes from this estimate's default.
            rigaGenerica.CodContoAnalitico = ParametriAnaliticaEDI.ContoAnaliticaDefault;
            rigaGenerica.DescrizioneContoAnalitico = this.DescrizioneContoAnaliticoDefault;
            rigaGenerica.CodUnitaMisura = this.UnitaMisuraServizioRigaAutomaticaRicavo;
            rigaGenerica.CategoriaMerceologica = this.CategoriaServizioRigaAutomaticaRicavo;
            // The comment embeds the progress-billing row id via `IdSAL`, and only the `Text` of
            // the built `TextItem` is kept.
            rigaGenerica.Commento = new TextItem($"Riga Automatica da ricavo su capitolato {rigaGenerica.IdSAL}", -1).Text;
        }
    }
}
