/*
 * Holds the figures of one reduced-taxation record linked to a document and a registry entry, and
 * reports every real change to listeners. Each property keeps its value in a private backing
 * field. Its setter compares the new value with the stored one and, only when they differ, raises
 * the changing notification, stores the value, then raises the changed notification. Listeners
 * therefore see the old value first and the new one after. Clone builds a fresh instance and
 * passes both objects to EntityMapper.Copy, which fills the copy.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class DatiFiscalitaAgevolata : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// The parameterless constructor leaves every field at its type default: zero for amounts
        /// and ids, false for the flags, the enum's zero value for TipoDocumento and
        /// DateTime.MinValue for the date.
        /// </summary>
        public DatiFiscalitaAgevolata()
		{
		}

        /// <summary>
        /// The setter below is the only code in this class that writes this backing field, so going
        /// through the property keeps notifications in step with the stored value.
        /// </summary>
        int mIdFiscalita;
        [DataMember()]
        [Column(Name = "IdFiscalita")]
		public int IdFiscalita
		{
			get { return mIdFiscalita; }
			set
			{
				// Equal values are skipped, so assigning the same id twice raises no events and
				// listeners only hear about real changes.
				if (mIdFiscalita != value)
				{
					// The name passed is a string literal, so renaming the property without
					// updating the literal would announce a name that no longer matches.
					RaiseNotifyPropertyChanging("IdFiscalita");
					mIdFiscalita = value;
					RaiseNotifyPropertyChanged("IdFiscalita");
				}
			}
		}

        DateTime mDataRegistrazione;
        [DataMember()]
        [Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				// DateTime equality compares ticks only, so two values for the same instant with a
				// different Kind count as equal and raise no notification.
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

        TipologiaDocumento mTipoDocumento;
        [DataMember()]
        [Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
			get { return mTipoDocumento; }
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

        bool mOperazionePassiva;
        [DataMember()]
        [Column(Name = "OperazionePassiva")]
		public bool OperazionePassiva
		{
			get { return mOperazionePassiva; }
			set
			{
				if (mOperazionePassiva != value)
				{
					RaiseNotifyPropertyChanging("OperazionePassiva");
					mOperazionePassiva = value;
					RaiseNotifyPropertyChanged("OperazionePassiva");
				}
			}
		}

        int mIdDocumento;
        [DataMember()]
        [Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get { return mIdDocumento; }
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

        /// <summary>
        /// Decimal inequality compares numeric value, not scale. Setting 10.00 when 10.0 is stored
        /// counts as no change, so no event fires and the stored value keeps the scale 10.0.
        /// </summary>
        decimal mImportoBeniNonSoggettiIva;
        [DataMember()]
        [Column(Name = "BeniNonSoggettiIva")]
		public decimal ImportoBeniNonSoggettiIva
		{
			get { return mImportoBeniNonSoggettiIva; }
			set
			{
				if (mImportoBeniNonSoggettiIva != value)
				{
					RaiseNotifyPropertyChanging("ImportoBeniNonSoggettiIva");
					mImportoBeniNonSoggettiIva = value;
					RaiseNotifyPropertyChanged("ImportoBeniNonSoggettiIva");
				}
			}
		}

        decimal mImportoServiziNonSoggettiIva;
        [DataMember()]
        [Column(Name = "ServiziNonSoggettiIva")]
		public decimal ImportoServiziNonSoggettiIva
		{
			get { return mImportoServiziNonSoggettiIva; }
			set
			{
				if (mImportoServiziNonSoggettiIva != value)
				{
					RaiseNotifyPropertyChanging("ImportoServiziNonSoggettiIva");
					mImportoServiziNonSoggettiIva = value;
					RaiseNotifyPropertyChanged("ImportoServiziNonSoggettiIva");
				}
			}
		}

        /// <summary>
        /// RigaModificata is an ordinary mapped flag, and nothing in this class sets it when the
        /// other properties change.
        /// </summary>
        bool mRigaModificata;
        [DataMember()]
        [Column(Name = "RigaModificata")]
		public bool RigaModificata
		{
			get { return mRigaModificata; }
			set
			{
				if (mRigaModificata != value)
				{
					RaiseNotifyPropertyChanging("RigaModificata");
					mRigaModificata = value;
					RaiseNotifyPropertyChanged("RigaModificata");
				}
			}
		}

        decimal mImportoImpNonImpEsenti;
        [DataMember()]
        [Column(Name = "ImportoImpNonImpEsenti")]
		public decimal ImportoImpNonImpEsenti
		{
			get { return mImportoImpNonImpEsenti; }
			set
			{
				if (mImportoImpNonImpEsenti != value)
				{
					RaiseNotifyPropertyChanging("ImportoImpNonImpEsenti");
					mImportoImpNonImpEsenti = value;
					RaiseNotifyPropertyChanged("ImportoImpNonImpEsenti");
				}
			}
		}

        decimal mImpostaImpNonImpEsenti;
        [DataMember()]
        [Column(Name = "ImpostaImpNonImpEsenti")]
		public decimal ImpostaImpNonImpEsenti
		{
			get { return mImpostaImpNonImpEsenti; }
			set
			{
				if (mImpostaImpNonImpEsenti != value)
				{
					RaiseNotifyPropertyChanging("ImpostaImpNonImpEsenti");
					mImpostaImpNonImpEsenti = value;
					RaiseNotifyPropertyChanged("ImpostaImpNonImpEsenti");
				}
			}
		}

        decimal mImportoNoteVariazione;
        [DataMember()]
        [Column(Name = "ImportoNoteVariazione")]
		public decimal ImportoNoteVariazione
		{
			get { return mImportoNoteVariazione; }
			set
			{
				if (mImportoNoteVariazione != value)
				{
					RaiseNotifyPropertyChanging("ImportoNoteVariazione");
					mImportoNoteVariazione = value;
					RaiseNotifyPropertyChanged("ImportoNoteVariazione");
				}
			}
		}

        decimal mImpostaNoteVariazione;
        [DataMember()]
        [Column(Name = "ImpostaNoteVariazione")]
		public decimal ImpostaNoteVariazione
		{
			get { return mImpostaNoteVariazione; }
			set
			{
				if (mImpostaNoteVariazione != value)
				{
					RaiseNotifyPropertyChanging("ImpostaNoteVariazione");
					mImpostaNoteVariazione = value;
					RaiseNotifyPropertyChanged("ImpostaNoteVariazione");
				}
			}
		}

        /// <summary>
        /// The overall non-taxable amount is stored on its own. No code here derives it from the
        /// goods and services amounts, so the three values can disagree.
        /// </summary>
        decimal mImportoComplessivoNonSoggettiIva;
        [DataMember()]
        [Column(Name = "ComplessivoNonSoggettiIva")]
		public decimal ImportoComplessivoNonSoggettiIva
		{
			get { return mImportoComplessivoNonSoggettiIva; }
			set
			{
				if (mImportoComplessivoNonSoggettiIva != value)
				{
					RaiseNotifyPropertyChanging("ImportoComplessivoNonSoggettiIva");
					mImportoComplessivoNonSoggettiIva = value;
					RaiseNotifyPropertyChanged("ImportoComplessivoNonSoggettiIva");
				}
			}
		}

        int mIdAnagrafica;
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

        /// <summary>
        /// Unlike every other property here, IdRigaContabile is serialized but has no Column
        /// attribute, so it declares no column name.
        /// </summary>
        int mIdRigaContabile;
        [DataMember()]
		public int IdRigaContabile
		{
			get { return mIdRigaContabile; }
			set
			{
				if (mIdRigaContabile != value)
				{
					RaiseNotifyPropertyChanging("IdRigaContabile");
					mIdRigaContabile = value;
					RaiseNotifyPropertyChanged("IdRigaContabile");
				}
			}
		}
      
        #region ICloneable Members

        /// <summary>
        /// Returns object, as ICloneable requires, so callers cast the result back to
        /// DatiFiscalitaAgevolata.
        /// </summary>
        public object Clone()
        {
            DatiFiscalitaAgevolata lDatiFiscalitaAgevolata = new DatiFiscalitaAgevolata();
            // The new instance starts from defaults, so the clone holds only what
            // EntityMapper.Copy transfers from this object.
            EntityMapper.Copy(this, lDatiFiscalitaAgevolata);
            return lDatiFiscalitaAgevolata;
        }
        #endregion
    }
}
