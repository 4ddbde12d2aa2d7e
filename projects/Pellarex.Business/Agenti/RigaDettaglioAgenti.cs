/*
 * Represents one agent line attached to a document line, holding the agent's commission and
 * discount percentages and the amounts derived from them, in document currency and in a second set
 * of VB amounts. CalcolaSconto recomputes the discount amounts and first saves the previous ones;
 * CalcolaProvvigione then uses the difference between saved and new discount to adjust the
 * commission base. Because of that shared state, CalcolaSconto is meant to run before
 * CalcolaProvvigione on the same instance. Properties map to database columns through Column and
 * serialize under short DataMember names.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioAgenti : AbstractUpdatableEntity, ICloneable
    {

        public RigaDettaglioAgenti() : base()
        {

        }

        /// <summary>
        /// Snapshot of ImportoSconto taken at the start of CalcolaSconto; as a private member
        /// without DataMember it is not part of the serialized contract and starts at zero on a
        /// fresh instance.
        /// </summary>
        private decimal oldImportoSconto { get; set; }
        private decimal oldImportoScontoVB { get; set; }

        #region Colonne DB
        private int mIdDocumento = 0;
        /// <summary>
        /// The DataMember Name, not the property name, is what appears on the wire, so renaming the
        /// property keeps the contract while changing Name breaks it; Column names the database
        /// field.
        /// </summary>
        [DataMember(Name = "A29"), Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                // Every setter here follows the same rule: no notifications when the value is
                // unchanged, changing before the store and changed after it.
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDocumento));
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(IdDocumento));
                }
            }
        }


        private int mIdRiga = 0;
        [DataMember(Name = "A30"), Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRiga));
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(IdRiga));
                }
            }
        }


        private int mIdRigaAgente = 0;
        [DataMember(Name = "A31"), Column(Name = "IdRigaAgente")]
        public int IdRigaAgente
        {
            get { return mIdRigaAgente; }
            set
            {
                if (mIdRigaAgente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRigaAgente));
                    mIdRigaAgente = value;
                    RaiseNotifyPropertyChanged(nameof(IdRigaAgente));
                }
            }
        }


        private int mNumeroRigaAgente = 0;
        [DataMember(Name = "A32"), Column(Name = "NrRigaAgente")]
        public int NumeroRigaAgente
        {
            get { return mNumeroRigaAgente; }
            set
            {
                if (mNumeroRigaAgente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroRigaAgente));
                    mNumeroRigaAgente = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroRigaAgente));
                }
            }
        }


        private int mIdAnagrafica = 0;
        [DataMember(Name = "A33"), Column(Name = "IdAnagrafica")]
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


        private string mRagioneSociale = null;
        [DataMember(Name = "A34"), Column(Name = "RagioneSociale"), StringLen(80)]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSociale));
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged(nameof(RagioneSociale));
                }
            }
        }


        private decimal mProvvigione = 0;
        /// <summary>
        /// Percentage applied in CalcolaProvvigione; a zero value skips that computation entirely.
        /// </summary>
        [DataMember(Name = "A35"), Column(Name = "PercentualeProvvigione")]
        public decimal Provvigione
        {
            get { return mProvvigione; }
            set
            {
                if (mProvvigione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Provvigione));
                    mProvvigione = value;
                    RaiseNotifyPropertyChanged(nameof(Provvigione));
                }
            }
        }


        private decimal mImportoProvvigione = 0;
        [DataMember(Name = "A36"), Column(Name = "ImportoProvvigione")]
        public decimal ImportoProvvigione
        {
            get { return mImportoProvvigione; }
            set
            {
                if (mImportoProvvigione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoProvvigione));
                    mImportoProvvigione = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoProvvigione));
                }
            }
        }


        private decimal mImportoProvvigioneVB = 0;
        [DataMember(Name = "A37"), Column(Name = "ImportoProvvigioneVB")]
        public decimal ImportoProvvigioneVB
        {
            get { return mImportoProvvigioneVB; }
            set
            {
                if (mImportoProvvigioneVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoProvvigioneVB));
                    mImportoProvvigioneVB = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoProvvigioneVB));
                }
            }
        }


        private decimal mSconto = 0;
        /// <summary>
        /// Percentage applied in CalcolaSconto; zero makes both discount amounts zero.
        /// </summary>
        [DataMember(Name = "A38"), Column(Name = "PercentualeSconto")]
        public decimal Sconto
        {
            get { return mSconto; }
            set
            {
                if (mSconto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sconto));
                    mSconto = value;
                    RaiseNotifyPropertyChanged(nameof(Sconto));
                }
            }
        }


        private decimal mImportoSconto = 0;
        [DataMember(Name = "A39"), Column(Name = "ImportoSconto")]
        public decimal ImportoSconto
        {
            get { return mImportoSconto; }
            set
            {
                if (mImportoSconto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoSconto));
                    mImportoSconto = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoSconto));
                }
            }
        }


        private decimal mImportoScontoVB = 0;
        [DataMember(Name = "A40"), Column(Name = "ImportoScontoVB")]
        public decimal ImportoScontoVB
        {
            get { return mImportoScontoVB; }
            set
            {
                if (mImportoScontoVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoScontoVB));
                    mImportoScontoVB = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoScontoVB));
                }
            }
        }


        private int mNrRiga = 0;
        /// <summary>
        /// The backing field is named mNrRiga while the property is NumeroRiga; both map to the
        /// NrRiga column.
        /// </summary>
        [DataMember(Name = "A41"), Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroRiga));
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroRiga));
                }
            }
        }


        private bool mRigaManuale = false;
        [DataMember(Name = "A42"), Column(Name = "RigaManuale")]
        public bool RigaManuale
        {
            get { return mRigaManuale; }
            set
            {
                if (mRigaManuale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigaManuale));
                    mRigaManuale = value;
                    RaiseNotifyPropertyChanged(nameof(RigaManuale));
                }
            }
        }

        private int mIdLinkAgente = 0;
        [DataMember(Name = "A43"), Column(Name = "IdLinkAgente")]
        public int IdLinkAgente
        {
            get
            {
                return mIdLinkAgente;
            }
            set
            {
                if (mIdLinkAgente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdLinkAgente));
                    mIdLinkAgente = value;
                    RaiseNotifyPropertyChanged(nameof(IdLinkAgente));
                }
            }
        }
        #endregion

        /// <summary>
        /// Computes both commission amounts from bases passed in by the caller, after subtracting
        /// the CONAI amounts and, when imponibileLordo is true, adding the change in discount saved
        /// by the last CalcolaSconto.
        /// </summary>
        public virtual void CalcolaProvvigione(Cambio cambioDocumentoEDI, decimal imponibile, decimal imponibileVB, decimal importoConai, decimal importoConaiVB, bool imponibileLordo)
        {
            decimal scontoLordo = default(decimal);
            decimal scontoLordoVB = default(decimal);
            // When imponibileLordo is false, neither base gets a discount adjustment.
            if (imponibileLordo == true)
            {
                // Old minus new: a discount that rose from 3 to 4.8 gives -1.8, which lowers the
                // base. If CalcolaSconto has not run on this instance, the old value is zero and
                // the whole current discount is subtracted.
                scontoLordo = this.oldImportoSconto - this.ImportoSconto;
                scontoLordoVB = this.oldImportoScontoVB - this.ImportoScontoVB;
            }
            // With a zero percentage both commission amounts keep whatever values they already
            // held, rather than being set to zero.
            if (this.Provvigione != decimal.Zero)
            {
                // Example: imponibile 100, importoConai 2, scontoLordo -1.8 gives a base of 96.2,
                // to which the base currency's percentage helper applies Provvigione. The VB
                // amount below also uses ValutaBase for its percentage, with its own VB inputs.
                ImportoProvvigione = cambioDocumentoEDI.ValutaBase.CalcolaPercentuale(imponibile - importoConai + scontoLordo, Provvigione);
                ImportoProvvigioneVB = cambioDocumentoEDI.ValutaBase.CalcolaPercentuale(imponibileVB - importoConaiVB + scontoLordoVB, Provvigione);
            }
        }

        /// <summary>
        /// Recomputes the discount amount from quantity times unit value less an existing discount,
        /// and records the previous amounts for CalcolaProvvigione.
        /// </summary>
        public virtual void CalcolaSconto(Cambio cambioDocumentoEDI, decimal quantita, decimal valoreUnitario, decimal importoSconto)
        {
            // The snapshot is taken before any change, including on the zero-percentage path, so
            // the later difference always reflects this call.
            this.oldImportoSconto = ImportoSconto;
            this.oldImportoScontoVB = ImportoScontoVB;

            if (Sconto != decimal.Zero)
            {
                // Example: quantita 10, valoreUnitario 5, importoSconto 2 and Sconto 10 give (50 -
                // 2) * 10 / 100 = 4.8, then rounded by the base currency.
                this.ImportoSconto = cambioDocumentoEDI.ValutaBase.Arrotonda((quantita * valoreUnitario - importoSconto) * Sconto / 100m);
                // The VB amount is converted from the rounded document-currency amount, so it
                // follows the rounding above.
                this.ImportoScontoVB = cambioDocumentoEDI.ControvaloreVB(ImportoSconto);
            }
            else
            {
                this.ImportoSconto = decimal.Zero;
                this.ImportoScontoVB = decimal.Zero;
            }
        }

        #region ICloneable Members
        /// <summary>
        /// Explicit interface implementation, reachable only through an ICloneable reference; the
        /// copy is made by EntityMapper.Copy onto a new instance.
        /// </summary>
        object ICloneable.Clone()
        {
            RigaDettaglioAgenti _myClone = new RigaDettaglioAgenti();
            EntityMapper.Copy(this, _myClone);
            return _myClone;
        }
        #endregion
    }
}
