/*
 * Represents one document row of a SignBook signature practice and is the item type of the
 * DettagliPratica list in DettagliPraticaSignBookEntity. Each property keeps its value in a
 * private field and carries a Column attribute naming the column it maps to, plus a DataMember
 * attribute for serialization. Each setter raises changing then changed notifications only when
 * the assigned value differs from the stored one. Value-type fields start at their defaults, so
 * assigning 0 to a new row's NrRiga raises no event.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Riga di DettaglioPraticaSignBook tabella delle informazioni dello stato di firma del documento 
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaDocumentoSignBook : AbstractUpdatableEntity
    {

        #region [Properties]

        /// <summary>
        /// The notification strings in every setter are literal property names and must be edited
        /// alongside any rename.
        /// </summary>
        private Int32 mNrRiga;
        [DataMember, Column(Name = "NrRiga")]
        public Int32 NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        private Int32 mIdDoc;
        /// <summary>
        /// Maps to the column IDDoc, whose casing differs from the property name. Keep the
        /// attribute as it is when renaming the property.
        /// </summary>
        [DataMember, Column(Name = "IDDoc")]
        public Int32 IdDoc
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

        private String mNome;
        /// <summary>
        /// Nome and Descrizione are nullable strings. Assigning null to a field that is already
        /// null counts as no change and raises nothing.
        /// </summary>
        [DataMember, Column(Name = "Nome")]
        public String Nome
        {
            get { return mNome; }
            set
            {
                if (mNome != value)
                {
                    RaiseNotifyPropertyChanging("Nome");
                    mNome = value;
                    RaiseNotifyPropertyChanged("Nome");
                }
            }
        }

        private String mDescrizione;
        [DataMember, Column(Name = "Descrizione")]
        public String Descrizione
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

        /// <summary>
        /// Holds a Pellarex.Enum.StatoPraticaSignBook value. A new row holds the enum's zero value
        /// until the setter runs.
        /// </summary>
        private Pellarex.Enum.StatoPraticaSignBook mStatoFirmaSignBook;
        [DataMember, Column(Name = "StatoFirmaSignBook")]
        public Pellarex.Enum.StatoPraticaSignBook StatoFirmaSignBook
        {
            get { return mStatoFirmaSignBook; }
            set
            {
                if (mStatoFirmaSignBook != value)
                {
                    RaiseNotifyPropertyChanging("StatoFirmaSignBook");
                    mStatoFirmaSignBook = value;
                    RaiseNotifyPropertyChanged("StatoFirmaSignBook");
                }
            }
        }

        /// <summary>
        /// The practice code and the practice id below are separate strings, each with its own
        /// column.
        /// </summary>
        private String mCodicePraticaFirmaSignBook;
        [DataMember, Column(Name = "CodicePraticaFirmaSignBook")]
        public String CodicePraticaFirmaSignBook
        {
            get { return mCodicePraticaFirmaSignBook; }
            set
            {
                if (mCodicePraticaFirmaSignBook != value)
                {
                    RaiseNotifyPropertyChanging("CodicePraticaFirmaSignBook");
                    mCodicePraticaFirmaSignBook = value;
                    RaiseNotifyPropertyChanged("CodicePraticaFirmaSignBook");
                }
            }
        }

        private String mIdPraticaSignBook;
        /// <summary>
        /// The column name IdPraticaFirmaSignBook differs from the property name IdPraticaSignBook.
        /// The notification strings use the property name, not the column name.
        /// </summary>
        [DataMember, Column(Name = "IdPraticaFirmaSignBook")]
        public String IdPraticaSignBook
        {
            get { return mIdPraticaSignBook; }
            set
            {
                if (mIdPraticaSignBook != value)
                {
                    RaiseNotifyPropertyChanging("IdPraticaSignBook");
                    mIdPraticaSignBook = value;
                    RaiseNotifyPropertyChanged("IdPraticaSignBook");
                }
            }
        }

        private String mIdFileSignBook;
        /// <summary>
        /// A string identifier kept alongside the numeric IdDoc.
        /// </summary>
        [DataMember, Column(Name = "IdFileSignBook")]
        public String IdFileSignBook
        {
            get { return mIdFileSignBook; }
            set
            {
                if (mIdFileSignBook != value)
                {
                    RaiseNotifyPropertyChanging("IdFileSignBook");
                    mIdFileSignBook = value;
                    RaiseNotifyPropertyChanged("IdFileSignBook");
                }
            }
        }

        /// <summary>
        /// Stored as a plain string. The setter does no format check on the value.
        /// </summary>
        private String mUrlPraticaSignBook;
        [DataMember, Column(Name = "UrlPraticaSignBook")]
        public String UrlPraticaSignBook
        {
            get { return mUrlPraticaSignBook; }
            set
            {
                if (mUrlPraticaSignBook != value)
                {
                    RaiseNotifyPropertyChanging("UrlPraticaSignBook");
                    mUrlPraticaSignBook = value;
                    RaiseNotifyPropertyChanged("UrlPraticaSignBook");
                }
            }
        }
        #endregion

    }
}
