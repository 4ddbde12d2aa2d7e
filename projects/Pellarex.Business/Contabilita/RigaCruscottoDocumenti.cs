/*
 * Holds one row of the settlement dashboard as a serializable, bindable record, with each property
 * tied to a result column through its Column attribute. Every shown setter follows one pattern:
 * compare with the backing field, raise changing, assign, raise changed, and do nothing when the
 * value is equal. The override of RaiseNotifyPropertyChanged watches the inherited IsSelected and
 * derives SaldaDocumento, ImportoInChiusura and Arrotondamento from it through those same setters.
 * As a result, one selection change can produce a short chain of further notifications in a fixed
 * order.
 */
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using System;
using System.Runtime.Serialization;
using Enums = Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// One open document on the settlement dashboard. Every setter raises changing/changed only
    /// when the value really differs, so assigning the same value again fires no notification.
    /// </summary>
    public class RigaCruscottoDocumenti : AbstractTempTableItem, IUpdatableEntity
    {
        /// <summary>
        /// Backing fields are written only by their matching setters, including from the IsSelected
        /// override, so every change made in this class passes through the changing/changed
        /// notifications.
        /// </summary>
        private int mIdPrimaNota;
        private int mIdDoc;
        private Enums.TipologiaDocumento mTipoDoc;
        /// <summary>
        /// String fields start as null; the setters compare strings by value, so moving from null
        /// to an empty string counts as a change and notifies.
        /// </summary>
        private string mRagioneSociale;
        private string mCodCausale;
        /// <summary>
        /// DateTime fields start at DateTime.MinValue until a value is assigned.
        /// </summary>
        private DateTime mDataDocumento;
        private DateTime mDataRegistrazione;
        private string mNumeroDocumento;
        private int mTipoDocumento;
        private string mPartita;
        /// <summary>
        /// The decimal fields start at 0M, which is also the value the IsSelected override treats
        /// as "no amount entered yet" for ImportoInChiusura.
        /// </summary>
        private decimal mTotaleDocumento;
        private decimal mTotAperture;
        private decimal mTotChiusure;
        /// <summary>
        /// Saldo is the amount copied into ImportoInChiusura when a row with no amount is ticked.
        /// </summary>
        private decimal mSaldo;
        /// <summary>
        /// ImportoInChiusura is read by the override as well as set by it, so its current value
        /// decides whether ticking proposes Saldo.
        /// </summary>
        private decimal mImportoInChiusura;
        private bool mSaldaDocumento;
        private decimal mArrotondamento;
        private decimal mSaldoNetto;
        /// <summary>
        /// Enum fields start at the underlying value 0, whether or not the enum names a member with
        /// that value.
        /// </summary>
        private Pellarex.Enum.TipoAnagraficaOperativa mTipoAnagrafica;
        private int mIdAnagrafica;
        private Pellarex.Enum.Segno mSegnoIva;
        private decimal mImportoIrpefVB;
        private decimal mImportoEnasarcoVB;
        private decimal mImportoEnasarcoPercipientiVB;
        private decimal mEnasarcoAziendaVB;
        private decimal mImportoInpsVB;
        private decimal mImportoInailVB;
        /// <summary>
        /// A short, unlike the other identifiers, so assigning an int here needs an explicit cast
        /// at the call site.
        /// </summary>
        private short mIdTipologiaPagamento;

        /// <summary>
        /// DataMember includes the property in data-contract serialization; the Column name here
        /// matches the property name.
        /// </summary>
        [DataMember, Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                // The guard makes repeated assignment silent; setting IdPrimaNota to 7 twice
                // raises only one changing/changed pair.
                if (mIdPrimaNota != value)
                {
                    // Changing is raised before the assignment, so a handler reading the getter
                    // sees the old value; after Changed it sees the new one.
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        /// <summary>
        /// The column name matches the property name; only TipoDoc, TipoDocumento, TotaleDocumento
        /// and the two Enasarco properties named after the company and the percipients use
        /// different column names.
        /// </summary>
        [DataMember, Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// This property is reported under the name "TipoDocumento", not "TipoDoc", so listeners
        /// must match on that string.
        /// </summary>
        [DataMember, Column(Name = "TipoDocumento")]
        public Enums.TipologiaDocumento TipoDoc
        {
            get { return mTipoDoc; }
            set
            {
                if (mTipoDoc != value)
                {
                    // Enum values are compared by their underlying number, so only a different
                    // member value raises notifications.
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDoc = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [DataMember, Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // String inequality is an ordinal, case-sensitive comparison, so a change in
                // letter case alone still notifies.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember, Column(Name = "CodCausale")]
        public string CodCausale
        {
            get { return mCodCausale; }
            set
            {
                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }

        [DataMember, Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                // DateTime equality compares ticks only, so a value differing only in Kind counts
                // as equal and raises nothing.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMember, Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember, Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                // Changing only the padding or case of the document number still counts as a
                // change, because the comparison is ordinal.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Mapped to column TipoDocumentoPrimaNota while notifying as "TipoDocumento", the same
        /// name TipoDoc uses.
        /// </summary>
        [DataMember, Column(Name = "TipoDocumentoPrimaNota")]
        public int TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    // A handler receiving "TipoDocumento" cannot tell from the name which of the
                    // two properties changed and has to read both TipoDoc and TipoDocumento.
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [DataMember, Column(Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                // Partita is compared by value like the other strings, so null and an empty string
                // are different values here.
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// Column TotDocumentoVB feeds TotaleDocumento; the property and column names differ, so
        /// keep the attribute in step when renaming either side.
        /// </summary>
        [DataMember, Column(Name = "TotDocumentoVB")]
        public decimal TotaleDocumento
        {
            get { return mTotaleDocumento; }
            set
            {
                // Decimal equality ignores scale, so assigning 120.5M when the field holds 120.50M
                // raises nothing and keeps the stored representation.
                if (mTotaleDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }

        [DataMember, Column(Name = "TotAperture")]
        public decimal TotAperture
        {
            get { return mTotAperture; }
            set
            {
                // TotAperture, TotChiusure and Saldo are independent setters; nothing in this
                // class recomputes one from the others.
                if (mTotAperture != value)
                {
                    RaiseNotifyPropertyChanging("TotAperture");
                    mTotAperture = value;
                    RaiseNotifyPropertyChanged("TotAperture");
                }
            }
        }

        [DataMember, Column(Name = "TotChiusure")]
        public decimal TotChiusure
        {
            get { return mTotChiusure; }
            set
            {
                if (mTotChiusure != value)
                {
                    RaiseNotifyPropertyChanging("TotChiusure");
                    mTotChiusure = value;
                    RaiseNotifyPropertyChanged("TotChiusure");
                }
            }
        }

        [DataMember, Column(Name = "Saldo")]
        public decimal Saldo
        {
            get { return mSaldo; }
            set
            {
                // Changing Saldo after the row is ticked does not touch ImportoInChiusura, because
                // the override reacts only to IsSelected; tick with Saldo 100, then set Saldo to
                // 80, and ImportoInChiusura stays 100.
                if (mSaldo != value)
                {
                    RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        /// <summary>
        /// Amount proposed for settlement on this row. It is filled from Saldo when the row is
        /// ticked and reset to zero when it is unticked.
        /// </summary>
        [DataMember, Column(Name = "ImportoInChiusura")]
        public decimal ImportoInChiusura
        {
            get { return mImportoInChiusura; }
            set
            {
                // Setting the amount directly changes neither SaldaDocumento nor IsSelected; the
                // override links them in one direction only, from IsSelected to the amount.
                if (mImportoInChiusura != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInChiusura");
                    mImportoInChiusura = value;
                    RaiseNotifyPropertyChanged("ImportoInChiusura");
                }
            }
        }

        [DataMember, Column(Name = "SaldaDocumento")]
        public bool SaldaDocumento
        {
            get { return mSaldaDocumento; }
            set
            {
                // SaldaDocumento raises only its own notifications; the override sets it, but
                // setting it from outside derives nothing.
                if (mSaldaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("SaldaDocumento");
                    mSaldaDocumento = value;
                    RaiseNotifyPropertyChanged("SaldaDocumento");
                }
            }
        }

        /// <summary>
        /// Reset to zero on untick together with ImportoInChiusura, so no rounding remains on a row
        /// that settles nothing.
        /// </summary>
        [DataMember, Column(Name = "Arrotondamento")]
        public decimal Arrotondamento
        {
            get { return mArrotondamento; }
            set
            {
                // Within this class Arrotondamento is only ever set to zero, by the untick branch;
                // any other value comes from outside.
                if (mArrotondamento != value)
                {
                    RaiseNotifyPropertyChanging("Arrotondamento");
                    mArrotondamento = value;
                    RaiseNotifyPropertyChanged("Arrotondamento");
                }
            }
        }

        [DataMember, Column(Name = "SaldoNetto")]
        public decimal SaldoNetto
        {
            get { return mSaldoNetto; }
            set
            {
                // SaldoNetto is not touched by the selection logic, so it keeps its value whether
                // the row is ticked or unticked.
                if (mSaldoNetto != value)
                {
                    RaiseNotifyPropertyChanging("SaldoNetto");
                    mSaldoNetto = value;
                    RaiseNotifyPropertyChanged("SaldoNetto");
                }
            }
        }

        [DataMember, Column(Name = "TipoAnagrafica")]
        public Enums.TipoAnagraficaOperativa TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                // TipoAnagrafica and IdAnagrafica are separate setters, so assigning both raises
                // two independent notification pairs.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        [DataMember, Column(Name = "IdAnagrafica")]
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

        [DataMember, Column(Name = "SegnoIva")]
        public Enums.Segno SegnoIva
        {
            get { return mSegnoIva; }
            set
            {
                // SegnoIva is stored as given; nothing in this class uses it to change the sign of
                // any amount.
                if (mSegnoIva != value)
                {
                    RaiseNotifyPropertyChanging("SegnoIva");
                    mSegnoIva = value;
                    RaiseNotifyPropertyChanged("SegnoIva");
                }
            }
        }

        [DataMember, Column(Name = "ImportoIrpefVB")]
        public decimal ImportoIrpefVB
        {
            get { return mImportoIrpefVB; }
            set
            {
                // The withholding and contribution amounts below are plain stored values; none of
                // them takes part in the selection logic.
                if (mImportoIrpefVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIrpefVB");
                    mImportoIrpefVB = value;
                    RaiseNotifyPropertyChanged("ImportoIrpefVB");
                }
            }
        }

        [DataMember, Column(Name = "ImportoEnasarcoVB")]
        public decimal ImportoEnasarcoVB
        {
            get { return mImportoEnasarcoVB; }
            set
            {
                if (mImportoEnasarcoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoVB");
                    mImportoEnasarcoVB = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoVB");
                }
            }
        }

        /// <summary>
        /// Column EnasarcoPercVB; notifications use the longer property name.
        /// </summary>
        [DataMember, Column(Name = "EnasarcoPercVB")]
        public decimal ImportoEnasarcoPercipientiVB
        {
            get { return mImportoEnasarcoPercipientiVB; }
            set
            {
                if (mImportoEnasarcoPercipientiVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEnasarcoPercipientiVB");
                    mImportoEnasarcoPercipientiVB = value;
                    RaiseNotifyPropertyChanged("ImportoEnasarcoPercipientiVB");
                }
            }
        }

        /// <summary>
        /// Column EnasarcoAzVB; notifications use EnasarcoAziendaVB.
        /// </summary>
        [DataMember, Column(Name = "EnasarcoAzVB")]
        public decimal EnasarcoAziendaVB
        {
            get { return mEnasarcoAziendaVB; }
            set
            {
                // The property name and the notification name match here, while the Column
                // attribute maps the shorter column name.
                if (mEnasarcoAziendaVB != value)
                {
                    RaiseNotifyPropertyChanging("EnasarcoAziendaVB");
                    mEnasarcoAziendaVB = value;
                    RaiseNotifyPropertyChanged("EnasarcoAziendaVB");
                }
            }
        }

        [DataMember, Column(Name = "ImportoInpsVB")]
        public decimal ImportoInpsVB
        {
            get { return mImportoInpsVB; }
            set
            {
                // Same compare-and-notify pattern as every other setter; an equal decimal value,
                // whatever its scale, raises nothing.
                if (mImportoInpsVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInpsVB");
                    mImportoInpsVB = value;
                    RaiseNotifyPropertyChanged("ImportoInpsVB");
                }
            }
        }

        [DataMember, Column(Name = "ImportoInailVB")]
        public decimal ImportoInailVB
        {
            get { return mImportoInailVB; }
            set
            {
                if (mImportoInailVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoInailVB");
                    mImportoInailVB = value;
                    RaiseNotifyPropertyChanged("ImportoInailVB");
                }
            }
        }

        [DataMember, Column(Name = "IdTipologiaPagamento")]
        public short IdTipologiaPagamento
        {
            get { return mIdTipologiaPagamento; }
            set
            {
                // Comparison is on the short value, so only a different identifier notifies.
                if (mIdTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("IdTipologiaPagamento");
                    mIdTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("IdTipologiaPagamento");
                }
            }
        }

        /// <summary>
        /// Ties the settlement amounts to the selection tick. The setters called below re-enter
        /// this method with their own property names, which never equal IsSelected, so there is no
        /// recursion.
        /// </summary>
        protected override void RaiseNotifyPropertyChanged(string propertyName)
        {
            // The base notification runs first, so listeners see the IsSelected change before the
            // amounts derived from it.
            base.RaiseNotifyPropertyChanged(propertyName);
            // The override runs for every property notification, including those raised by the
            // setters called below, but only the literal name "IsSelected" enters this block.
            if (propertyName == nameof(IsSelected))
            {
                // Any IsSelected value other than Checked takes the clearing branch below.
                if (IsSelected == TempTableColumnIsSelected.Selected)
                {
                    // A nonzero amount is kept when the row is ticked, so a partial amount typed
                    // earlier survives. For example, with Saldo 120.50 and ImportoInChiusura 0,
                    // ticking proposes 120.50; with ImportoInChiusura 50 already set, it stays 50
                    // and SaldaDocumento is left as it was.
                    if (this.ImportoInChiusura == 0M)
                    {
                        // SaldaDocumento is set before the amount, so listeners on
                        // ImportoInChiusura already see the full-settlement flag. If Saldo is 0,
                        // the amount stays 0 and raises no notification.
                        this.SaldaDocumento = true;
                        // Saldo is copied unchanged, so a negative balance gives a negative
                        // amount; with Saldo -30, ticking sets ImportoInChiusura to -30. When
                        // SaldaDocumento was false, listeners receive IsSelected, then
                        // SaldaDocumento, then ImportoInChiusura, each in its own changing/changed
                        // pair.
                        this.ImportoInChiusura = this.Saldo;
                    }
                }
                else
                {
                    // Unticking always clears the flag, the amount and the rounding, whatever the
                    // user entered.
                    this.SaldaDocumento = false;
                    // Each of these three setters notifies only when its value actually changes;
                    // unticking a row with amount 50 and rounding 0 raises notifications for
                    // ImportoInChiusura, and for SaldaDocumento only if it was true.
                    this.ImportoInChiusura = 0M;
                    // The rounding is cleared last, so listeners on Arrotondamento already see a
                    // zero amount and an unset settlement flag.
                    this.Arrotondamento = 0M;
                }
            }
        }
    }
}
