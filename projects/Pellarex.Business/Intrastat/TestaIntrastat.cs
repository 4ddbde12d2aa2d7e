/*
 * Holds the header of an Intrastat record, made of scalar fields plus the Beni and Servizi row
 * lists, and lets delivery costs be spread over the goods rows. Each mapped property raises
 * changing and changed notifications only when its value really changes. RipartisciSpeseConsegna
 * works on the lists and values passed to it rather than on this instance's own fields: it picks
 * the eligible document rows, splits the cost by the chosen mode, and writes each share into the
 * matching goods row. CalcolaTotali then rebuilds the header totals from Beni and Servizi, and
 * Clone hands the copying to EntityMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// KnownType registers both row classes, so the data contract serializer can handle the row
    /// lists carried by this header.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaIntrastatBeni))]
    [KnownType(typeof(RigaIntrastatServizi))]
    public class TestaIntrastat : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// Each backing field is read and written through the matching property below, so a change
        /// made through the property is always announced.
        /// </summary>
        private int mIdIntrastat;
        private TipologiaDocumento mTipoDocumento;
        private int mIdDocumento;
        private TipoElencoIntrastat mElenco;
        private Int16 mAnno, mTrimestre, mMese;
        private string mStato, mCodiceIva;
        private TipoPeriodicitaIntrastat mPeriodicita;
        private bool mPeriodoModificato;
        private bool mManuale;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private string mDivisa, mDivisaControvalore;
        private decimal mTotale, mSpeseConsegna, mPercentualeSpese;
        private TipoRipartizioneSpeseIntrastat mTipoRipartizioneSpese;
        private decimal mSpeseConsegnaRipartite;
        private decimal mImportoTotale;
        private decimal mImportoTotaleValuta;
        private bool mRettifica;

        /// <summary>
        /// The constructor starts both lists empty rather than null, so CalcolaTotali can sum them
        /// on a new instance with no rows.
        /// </summary>
        public TestaIntrastat()
        {
            Beni = new List<RigaIntrastatBeni>();
            Servizi = new List<RigaIntrastatServizi>();
        }

        /// <summary>
        /// Beni and Servizi are plain auto-properties with no change notification and no Column
        /// attribute, so replacing a list raises no event.
        /// </summary>
        [DataMember(Name = "Z1")]
        public List<RigaIntrastatBeni> Beni { get; set; }

        [DataMember(Name = "Z2")]
        public List<RigaIntrastatServizi> Servizi { get; set; }

        [Column(Name = "IdIntra")]
        [DataMember(Name = "Z39")]
        [NoTemplate]
        public int IdIntrastat
        {
            get => mIdIntrastat;
            set
            {
                // An equal value raises no event; otherwise Changing fires before the field is
                // written and Changed after it, so listeners see the old value and then the new
                // one. The other notifying properties follow the same pattern.
                if (mIdIntrastat != value)
                {
                    RaiseNotifyPropertyChanging("IdIntrastat");
                    mIdIntrastat = value;
                    RaiseNotifyPropertyChanged("IdIntrastat");
                }
            }
        }

        [Column(Name = "TipoDocumento")]
        [DataMember(Name = "Z40")]
        public TipologiaDocumento TipoDocumento
        {
            get => mTipoDocumento;
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [Column(Name = "IdDoc")]
        [DataMember(Name = "Z41")]
        [NoTemplate]
        public int IdDocumento
        {
            get => mIdDocumento;
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [Column(Name = "TipoRegIntra")]
        [DataMember(Name = "Z42")]
        public TipoElencoIntrastat Elenco
        {
            get => mElenco;
            set
            {
                if (mElenco != value)
                {
                    RaiseNotifyPropertyChanging("Elenco");
                    mElenco = value;
                    RaiseNotifyPropertyChanged("Elenco");
                }
            }
        }

        /// <summary>
        /// Anno, Trimestre and Mese accept any Int16; no range check is made in these setters.
        /// </summary>
        [Column(Name = "Anno")]
        [DataMember(Name = "Z43")]
        public Int16 Anno
        {
            get => mAnno;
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

        [Column(Name = "Trimestre")]
        [DataMember(Name = "Z44")]
        public Int16 Trimestre
        {
            get => mTrimestre;
            set
            {
                if (mTrimestre != value)
                {
                    RaiseNotifyPropertyChanging("Trimestre");
                    mTrimestre = value;
                    RaiseNotifyPropertyChanged("Trimestre");
                }
            }
        }

        [Column(Name = "Mese")]
        [DataMember(Name = "Z45")]
        public Int16 Mese
        {
            get => mMese;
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
        /// The StringLen values on the string properties are attributes only; the setters below
        /// take any string, null included.
        /// </summary>
        [Column(Name = "Stato")]
        [DataMember(Name = "Z46")]
        [StringLen(2)]
        public string Stato
        {
            get => mStato;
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

        [Column(Name = "CodiceIva")]
        [DataMember(Name = "Z47")]
        [StringLen(16)]
        public string CodiceIva
        {
            get => mCodiceIva;
            set
            {
                if (mCodiceIva != value)
                {
                    RaiseNotifyPropertyChanging("CodiceIva");
                    mCodiceIva = value;
                    RaiseNotifyPropertyChanged("CodiceIva");
                }
            }
        }

        [Column(Name = "Periodicita")]
        [DataMember(Name = "Z48")]
        public TipoPeriodicitaIntrastat Periodicita
        {
            get => mPeriodicita;
            set
            {
                if (mPeriodicita != value)
                {
                    RaiseNotifyPropertyChanging("Periodicita");
                    mPeriodicita = value;
                    RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }

        /// <summary>
        /// This property is mapped to the DataIntraModificata column although its name differs from
        /// the column's.
        /// </summary>
        [Column(Name = "DataIntraModificata")]
        [DataMember(Name = "Z49")]
        public bool PeriodoModificato
        {
            get => mPeriodoModificato;
            set
            {
                if (mPeriodoModificato != value)
                {
                    RaiseNotifyPropertyChanging("PeriodoModificato");
                    mPeriodoModificato = value;
                    RaiseNotifyPropertyChanged("PeriodoModificato");
                }
            }
        }

        [Column(Name = "IntraManuale")]
        [DataMember(Name = "Z50")]
        public bool Manuale
        {
            get => mManuale;
            set
            {
                if (mManuale != value)
                {
                    RaiseNotifyPropertyChanging("Manuale");
                    mManuale = value;
                    RaiseNotifyPropertyChanged("Manuale");
                }
            }
        }

        [Column(Name = "NumeroDocumento")]
        [DataMember(Name = "Z51")]
        [StringLen(20)]
        public string NumeroDocumento
        {
            get => mNumeroDocumento;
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

        [Column(Name = "DataDocumento")]
        [DataMember(Name = "Z52")]
        public DateTime DataDocumento
        {
            get => mDataDocumento;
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

        [Column(Name = "CodDivisa")]
        [DataMember(Name = "Z53")]
        [StringLen(4)]
        public string Divisa
        {
            get => mDivisa;
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        [Column(Name = "DivisaControvalore")]
        [DataMember(Name = "Z63")]
        [StringLen(4)]
        public string DivisaControvalore
        {
            get => mDivisaControvalore;
            set
            {
                if (mDivisaControvalore != value)
                {
                    RaiseNotifyPropertyChanging("DivisaControvalore");
                    mDivisaControvalore = value;
                    RaiseNotifyPropertyChanged("DivisaControvalore");
                }
            }
        }

        [Column(Name = "Totale")]
        [DataMember(Name = "Z54")]
        public decimal Totale
        {
            get => mTotale;
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        [Column(Name = "SpeseConsegna")]
        [DataMember(Name = "Z55")]
        public decimal SpeseConsegna
        {
            get => mSpeseConsegna;
            set
            {
                if (mSpeseConsegna != value)
                {
                    RaiseNotifyPropertyChanging("SpeseConsegna");
                    mSpeseConsegna = value;
                    RaiseNotifyPropertyChanged("SpeseConsegna");
                }
            }
        }

        [Column(Name = "PercentualeSpese")]
        [DataMember(Name = "Z56")]
        public decimal PercentualeSpese
        {
            get => mPercentualeSpese;
            set
            {
                if (mPercentualeSpese != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeSpese");
                    mPercentualeSpese = value;
                    RaiseNotifyPropertyChanged("PercentualeSpese");
                }
            }
        }

        [Column(Name = "TipoRipartizioneSpese")]
        [DataMember(Name = "Z57")]
        public TipoRipartizioneSpeseIntrastat TipoRipartizioneSpese
        {
            get => mTipoRipartizioneSpese;
            set
            {
                if (mTipoRipartizioneSpese != value)
                {
                    RaiseNotifyPropertyChanging("TipoRipartizioneSpese");
                    mTipoRipartizioneSpese = value;
                    RaiseNotifyPropertyChanged("TipoRipartizioneSpese");
                }
            }
        }

        [Column(Name = "SpeseConsegnaRipartite")]
        [DataMember(Name = "Z58")]
        public decimal SpeseConsegnaRipartite
        {
            get => mSpeseConsegnaRipartite;
            set
            {
                if (mSpeseConsegnaRipartite != value)
                {
                    RaiseNotifyPropertyChanging("SpeseConsegnaRipartite");
                    mSpeseConsegnaRipartite = value;
                    RaiseNotifyPropertyChanged("SpeseConsegnaRipartite");
                }
            }
        }

        /// <summary>
        /// ImportoTotale and ImportoTotaleValuta have no Column attribute; CalcolaTotali sets them
        /// from the rows.
        /// </summary>
        [DataMember(Name = "Z59")]
        public decimal ImportoTotale
        {
            get => mImportoTotale;
            set
            {
                if (mImportoTotale != value)
                {
                    RaiseNotifyPropertyChanging("ImportoTotale");
                    mImportoTotale = value;
                    RaiseNotifyPropertyChanged("ImportoTotale");
                }
            }
        }

        [DataMember(Name = "Z60")]
        public decimal ImportoTotaleValuta
        {
            get => mImportoTotaleValuta;
            set
            {
                if (mImportoTotaleValuta != value)
                {
                    RaiseNotifyPropertyChanging("ImportoTotaleValuta");
                    mImportoTotaleValuta = value;
                    RaiseNotifyPropertyChanged("ImportoTotaleValuta");
                }
            }
        }

        [Column(Name = "Rettifica")]
        [DataMember(Name = "Z61")]
        public bool Rettifica
        {
            get => mRettifica;
            set
            {
                if (mRettifica != value)
                {
                    RaiseNotifyPropertyChanging("Rettifica");
                    mRettifica = value;
                    RaiseNotifyPropertyChanged("Rettifica");
                }
            }
        }

        /// <summary>
        /// MonetaEuro is a plain auto-property with no notification and no Column attribute.
        /// </summary>
        [DataMember(Name = "Z62")]
        public bool MonetaEuro { get; set; }

        /// <summary>
        /// Splits speseConsegna over the goods rows linked to the document rows and returns the
        /// same beni list, whose rows it changes in place. The last eligible row always gets
        /// whatever the earlier rows leave, so the shares add up exactly to the rounded amount to
        /// split. cambioDocumento does the rounding and proportional splits, and cambioNazione,
        /// when not null, recomputes the foreign-currency amount of each row that gets a share.
        /// </summary>
        public List<RigaIntrastatBeni> RipartisciSpeseConsegna(
            TipoRipartizioneSpeseIntrastat tipoRipartizioneSpese,
            decimal speseConsegna,
            List<RigaIntrastatBeni> beni,
            List<ParametriGenerazioneIntrastatRiga> righeDocumento,
            Cambio cambioDocumento,
            bool valoreStatiticoObbligatorio,
            bool ripartisciSpeseConsegnaSuRigheIntra,
            Cambio cambioNazione)
        {
            // speseResidue starts at the rounded amount to split and drops by each share handed
            // out, so it holds what is left for the last row.
            var speseResidue = 0m;
            var incidenzaSpesa = 0m;

            RigaIntrastatBeni rigaIntrastat;
            int righeConDocumentoCollegato, numeroRigaDocumento = 0;
            decimal totaleNetto, speseRipartite = 0m, valoreTotaleImportoNetto = 0m, sommaMasseNette = 0m, sommaPesi = 0m;
            decimal speseRipartiteManuale = 0m, speseSpaziF3 = 0m;
            // When the flag is on, rows marked NonGenerareDatiIntrastat are left out of the count
            // and of both sums; when it is off, every row of type Riga counts. The loop below uses
            // the same filter, so the counter reaches the count on the last eligible row.
            if (ripartisciSpeseConsegnaSuRigheIntra)
            {
                righeConDocumentoCollegato = righeDocumento
                    .Where(a => a.TipoRiga == TipoRigaDocumento.Riga && !a.NonGenerareDatiIntrastat).Count();
                totaleNetto = righeDocumento
                    .Where(a => a.TipoRiga == TipoRigaDocumento.Riga && !a.NonGenerareDatiIntrastat)
                    .Sum(a => a.ImportoNettoRiga);
                sommaPesi = righeDocumento
                    .Where(a => a.TipoRiga == TipoRigaDocumento.Riga && !a.NonGenerareDatiIntrastat)
                    .Sum(a => a.PesoNetto);
            }
            else
            {
                righeConDocumentoCollegato = righeDocumento
                    .Where(a => a.TipoRiga == TipoRigaDocumento.Riga).Count();
                totaleNetto = righeDocumento
                    .Where(a => a.TipoRiga == TipoRigaDocumento.Riga)
                    .Sum(a => a.ImportoNettoRiga);
                sommaPesi = righeDocumento
                    .Where(a => a.TipoRiga == TipoRigaDocumento.Riga)
                    .Sum(a => a.PesoNetto);
            }

            // With no eligible rows nothing is split and the list is returned unchanged; this also
            // prevents a division by zero in the equal-share mode.
            if (righeConDocumentoCollegato == 0)
                return beni;

            // Only in MassaNetta mode are manual goods rows taken out of the split: their mass
            // stays out of the total, and their SpeseRipartite is subtracted from the amount to
            // share. For example, a cost of 50 with manual rows already holding 10 leaves 40 to
            // spread over the other rows by mass. In every other mode speseRipartiteManuale stays
            // 0 and the whole cost is shared.
            if (tipoRipartizioneSpese == TipoRipartizioneSpeseIntrastat.MassaNetta)
            {
                sommaMasseNette = beni.Where(a => !a.RigaManuale)
                  .Sum(a => a.MassaNetta);
                speseRipartiteManuale = beni.Where(a => a.RigaManuale)
                  .Sum(a => a.SpeseRipartite);
            }

            speseSpaziF3 = speseConsegna - speseRipartiteManuale;
            // Equal split, e.g. 100 over 3 rows with Arrotonda at two decimals gives 33.33 each,
            // and the last row takes 100 - 66.66 = 33.34.
            if (tipoRipartizioneSpese == TipoRipartizioneSpeseIntrastat.RipartisciImporto)
                incidenzaSpesa = cambioDocumento.ValutaBase.Arrotonda(speseSpaziF3 / righeConDocumentoCollegato);
            speseResidue = cambioDocumento.ValutaBase.Arrotonda(speseSpaziF3);

            // Rows of any other type, and rows excluded by the flag, are passed over without
            // touching the counter or any goods row.
            foreach (var rigaDocumento in righeDocumento)
            {
                if (rigaDocumento.TipoRiga == TipoRigaDocumento.Riga)
                {
                    // The condition reduces to: every Riga row when the flag is off, and only rows
                    // without NonGenerareDatiIntrastat when it is on.
                    if ((!rigaDocumento.NonGenerareDatiIntrastat && ripartisciSpeseConsegnaSuRigheIntra) ||
                        (!ripartisciSpeseConsegnaSuRigheIntra))
                    {
                        // Only the rows that take a share move the counter forward, as only they
                        // are counted in righeConDocumentoCollegato.
                        numeroRigaDocumento++;

                        // The goods row is matched by RigaDocumentoCollegata; if several match,
                        // only the first gets the share, and if none matches the share is still
                        // worked out and counted but applied to no row.
                        rigaIntrastat = beni.FirstOrDefault(a => a.RigaDocumentoCollegata == rigaDocumento.IdRiga);

                        switch (tipoRipartizioneSpese)
                        {
                            // In each weighted mode a row before the last gets its computed share
                            // and the last gets the residue, which absorbs any rounding
                            // difference.
                            case TipoRipartizioneSpeseIntrastat.RipartisciImporto:
                                if (numeroRigaDocumento < righeConDocumentoCollegato)
                                {
                                    speseRipartite = incidenzaSpesa;
                                    speseResidue -= speseRipartite;
                                }
                                else
                                {
                                    speseRipartite = speseResidue;
                                }
                                break;

                            // A document row with no matching goods row is weighted with mass 0,
                            // so it takes no proportional share but still moves the counter
                            // forward.
                            case TipoRipartizioneSpeseIntrastat.MassaNetta:
                                if (numeroRigaDocumento < righeConDocumentoCollegato)
                                {
                                    if (rigaIntrastat == null)
                                    {
                                        // The same valoreTotaleImportoNetto variable is passed by
                                        // ref to every RipartisciImporto call in the loop, so each
                                        // call can see and change what earlier rows left in it.
                                        speseRipartite = cambioDocumento.ValutaBase.RipartisciImporto(sommaMasseNette, speseSpaziF3, 0m, ref valoreTotaleImportoNetto);
                                    }
                                    else
                                    {
                                        speseRipartite = cambioDocumento.ValutaBase.RipartisciImporto(sommaMasseNette, speseSpaziF3, rigaIntrastat.MassaNetta, ref valoreTotaleImportoNetto);
                                    }

                                    speseResidue -= speseRipartite;
                                }
                                else
                                {
                                    speseRipartite = speseResidue;
                                }
                                break;

                            // Weights each row by its net amount against totaleNetto, the sum of
                            // the eligible rows' ImportoNettoRiga.
                            case TipoRipartizioneSpeseIntrastat.ImportoRighe:
                                if (numeroRigaDocumento < righeConDocumentoCollegato)
                                {
                                    speseRipartite = cambioDocumento.ValutaBase.RipartisciImporto(
                                        totaleNetto,
                                        speseSpaziF3,
                                        rigaDocumento.ImportoNettoRigaVB,
                                        ref valoreTotaleImportoNetto);

                                    speseResidue -= speseRipartite;
                                }
                                else
                                {
                                    speseRipartite = speseResidue;
                                }
                                break;

                            // Weights each row by its PesoNetto against sommaPesi, the total
                            // weight of the eligible rows.
                            case TipoRipartizioneSpeseIntrastat.PesoNetto:
                                if (numeroRigaDocumento < righeConDocumentoCollegato)
                                {
                                    speseRipartite = cambioDocumento.ValutaBase.RipartisciImporto(
                                        sommaPesi,
                                        speseSpaziF3,
                                        rigaDocumento.PesoNetto,
                                        ref valoreTotaleImportoNetto);
                                    speseResidue -= speseRipartite;
                                }
                                else
                                {
                                    speseRipartite = speseResidue;
                                }
                                break;
                            // With Nessuna no share is set, so speseRipartite stays 0 and each
                            // updated row gets back only its document amounts.
                            case TipoRipartizioneSpeseIntrastat.Nessuna:
                                break;
                        }
                        //Se è una riga collegata a una riga documento aggiorna la riga intra.
                        //Se è una riga collegata a un DDT/Resa/Reso il valore è già incluso nella riga documento
                        //Quindi è già prensete nella riga intrastat
                        if (rigaIntrastat != null && !rigaIntrastat.RigaManuale &&
                            rigaDocumento.TipoDocumentoCollegato == TipologiaDocumento.Fattura)
                        {
                            // Importo is reset from ImportoDocumento before any share is added, so
                            // running the method again replaces the earlier share instead of
                            // adding a second one on top.
                            rigaIntrastat.Importo = rigaIntrastat.ImportoDocumento;

                            if (valoreStatiticoObbligatorio)
                            {
                                rigaIntrastat.ImportoStatistico = rigaIntrastat.ImportoStatisticoDocumento;
                            }

                            // When the share is zero, SpeseRipartite and ImportoValuta are left as
                            // they were and only the amounts reset above change.
                            if (speseRipartite != 0m)
                            {
                                rigaIntrastat.Importo += speseRipartite;
                                rigaIntrastat.SpeseRipartite = speseRipartite;

                                // ImportoValuta is rebuilt from the new Importo only when a
                                // country exchange is given; without one it keeps its earlier
                                // value.
                                if (cambioNazione != null)
                                {
                                    rigaIntrastat.ImportoValuta = cambioNazione.Controvalore(rigaIntrastat.Importo);
                                }

                                if (valoreStatiticoObbligatorio)
                                {
                                    rigaIntrastat.ImportoStatistico += speseRipartite;
                                }
                            }
                        }
                    }
                }
            }

            // The list passed in is returned, not a copy, so the caller sees the changes in its
            // own goods row objects.
            return beni;
        }

        /// <summary>
        /// The totals do not follow the rows by themselves; this must be called again after any
        /// row's Importo or ImportoValuta changes, for instance after the split above. Empty lists
        /// give 0.
        /// </summary>
        public void CalcolaTotali()
        {
            // Calcola gli importi totali dell'intrastat
            ImportoTotale = Beni.Sum(a => a.Importo) + Servizi.Sum(a => a.Importo);
            // Setting both totals through the properties raises change events only when a sum
            // differs from the value already held.
            ImportoTotaleValuta = Beni.Sum(a => a.ImportoValuta) + Servizi.Sum(a => a.ImportoValuta);
        }

        #region ICloneable Members
        /// <summary>
        /// The result starts from the constructor's empty lists, and EntityMapper.Copy then fills
        /// it from this instance; how far the copy reaches, the row lists included, is decided by
        /// EntityMapper.
        /// </summary>
        public object Clone()
        {
            TestaIntrastat result = new TestaIntrastat();
            EntityMapper.Copy(this, result);
            return result;
        }
        #endregion
    }
}
