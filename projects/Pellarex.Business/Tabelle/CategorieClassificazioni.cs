/*
 * Defines six serializable classification entities: macro-categories, categories and
 * sub-categories, each in one class for customers and one for suppliers. All six use the same
 * setter pattern: compare with the backing field and, only on a real change, raise changing,
 * assign, then raise changed. Sub-categories carry a category code and categories carry a
 * macro-category code under the same column names that the parent level uses for its own code.
 * Each class has a plain boolean auto-property that is serialized but has no column and raises no
 * notifications. Every OnIsValid makes the same single check: it adds a message naming Descrizione
 * when that text is null, empty or whitespace.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Customer sub-category: its own code under CodSottoCategoria, a description, and a parent
    /// category code under CodCategoria.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CategorieClassificazioniClientiSottoEntity : AbstractCardEntity
    {
        /// <summary>
        /// The code has no Required attribute here, so a null code passes OnIsValid; only the
        /// description is checked.
        /// </summary>
        [DataMember, Column(Name = "CodSottoCategoria")]
        public String SottoCategoriaCliente
        {
            get
            {
                return mSottoCategoriaCliente;
            }
            set
            {
                // Ordinal content comparison: reassigning the same text, or null over null, raises
                // no notifications.
                if (mSottoCategoriaCliente != value)
                {
                    RaiseNotifyPropertyChanging("SottoCategoriaCliente");
                    mSottoCategoriaCliente = value;
                    RaiseNotifyPropertyChanged("SottoCategoriaCliente");
                }
            }
        }
        private String mSottoCategoriaCliente;
        /// <summary>
        /// Descrizione is marked Required and OnIsValid checks it again, so a blank description
        /// gets this class's own "Impostare la descrizione" message.
        /// </summary>
        [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        private String mDescrizione;
        /// <summary>
        /// Uses the column name CodCategoria, the same one CategorieClassificazioniClientiEntity
        /// uses for its own CategoriaCliente code.
        /// </summary>
        [DataMember, Column(Name = "CodCategoria")]
        public String CategoriaCliente
        {
            get
            {
                return mCategoriaCliente;
            }
            set
            {
                if (mCategoriaCliente != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCliente");
                    mCategoriaCliente = value;
                    RaiseNotifyPropertyChanged("CategoriaCliente");
                }
            }
        }
        private String mCategoriaCliente;
        /// <summary>
        /// Unlike the other properties, this auto-property has no Column attribute and its setter
        /// raises no change notifications, so listeners are not told when it changes.
        /// </summary>
        [DataMember]
        public bool GerarchiaCategorieClassificazioniClienti { get; set; }
        /// <summary>
        /// Same rule in every class of this file, so changing the message or the check here leaves
        /// the other five classes as they are.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // IsNullOrWhiteSpace rejects null, "" and "   " alike, while " a " passes. The third
            // argument is the property name "Descrizione", where CambiGiornalieriEntity passes a
            // MessageType instead.
            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la descrizione",-1,"Descrizione"));
        }
    }
    /// <summary>
    /// Customer macro-category, the top level: only its own code under CodMacroCategoria and a
    /// description, with no parent code.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CategorieClassificazioniClientiMacroEntity : AbstractCardEntity
    {
        /// <summary>
        /// CodMacroCategoria is the column name that CategorieClassificazioniClientiEntity also
        /// uses for its MacroCategoriaCliente.
        /// </summary>
        [DataMember, Column(Name = "CodMacroCategoria")]
        public String MacroCategoriaCliente
        {
            get
            {
                return mMacroCategoriaCliente;
            }
            set
            {
                if (mMacroCategoriaCliente != value)
                {
                    RaiseNotifyPropertyChanging("MacroCategoriaCliente");
                    mMacroCategoriaCliente = value;
                    RaiseNotifyPropertyChanged("MacroCategoriaCliente");
                }
            }
        }
        private String mMacroCategoriaCliente;
        [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        private String mDescrizione;
        /// <summary>
        /// Serialized like the customer flags in the other two customer classes, under the same
        /// property name.
        /// </summary>
        [DataMember]
        public bool GerarchiaCategorieClassificazioniClienti { get; set; }
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
        }
    }
    /// <summary>
    /// Customer category: its own code under CodCategoria, a description, and a macro-category code
    /// under CodMacroCategoria.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CategorieClassificazioniClientiEntity : AbstractCardEntity
    {
        /// <summary>
        /// A sub-category's CategoriaCliente uses this same property name and column name.
        /// </summary>
        [DataMember, Column(Name = "CodCategoria")]
        public String CategoriaCliente
        {
            get
            {
                return mCategoriaCliente;
            }
            set
            {
                if (mCategoriaCliente != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCliente");
                    mCategoriaCliente = value;
                    RaiseNotifyPropertyChanged("CategoriaCliente");
                }
            }
        }
        private String mCategoriaCliente;
        [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        private String mDescrizione;
        /// <summary>
        /// Nothing here checks that the macro-category code is set or exists; OnIsValid checks only
        /// the description.
        /// </summary>
        [DataMember, Column(Name = "CodMacroCategoria")]
        public String MacroCategoriaCliente
        {
            get
            {
                return mMacroCategoriaCliente;
            }
            set
            {
                if (mMacroCategoriaCliente != value)
                {
                    RaiseNotifyPropertyChanging("MacroCategoriaCliente");
                    mMacroCategoriaCliente = value;
                    RaiseNotifyPropertyChanged("MacroCategoriaCliente");
                }
            }
        }
        private String mMacroCategoriaCliente;
        [DataMember]
        public bool GerarchiaCategorieClassificazioniClienti { get; set; }
        /// <summary>
        /// As in the other classes, the Required attribute does not stop a blank description from
        /// also getting this message.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
        }
    }
    /// <summary>
    /// Supplier category, the same shape as the customer category: its own code, a description and
    /// a macro-category code, under the same column names.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CategorieClassificazioniFornitoriEntity : AbstractCardEntity
    {
        /// <summary>
        /// The column name CodCategoria is shared with the customer classes; the property is named
        /// CategoriaFornitore instead.
        /// </summary>
        [DataMember, Column(Name = "CodCategoria")]
        public String CategoriaFornitore
        {
            get
            {
                return mCategoriaFornitore;
            }
            set
            {
                if (mCategoriaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaFornitore");
                    mCategoriaFornitore = value;
                    RaiseNotifyPropertyChanged("CategoriaFornitore");
                }
            }
        }
        private String mCategoriaFornitore;
        [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        private String mDescrizione;
        /// <summary>
        /// Same column name as the customer category's macro code, and read by the supplier
        /// sub-category's parent level in the same way.
        /// </summary>
        [DataMember, Column(Name = "CodMacroCategoria")]
        public String MacroCategoriaFornitore
        {
            get
            {
                return mMacroCategoriaFornitore;
            }
            set
            {
                if (mMacroCategoriaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("MacroCategoriaFornitore");
                    mMacroCategoriaFornitore = value;
                    RaiseNotifyPropertyChanged("MacroCategoriaFornitore");
                }
            }
        }
        private String mMacroCategoriaFornitore;
        /// <summary>
        /// The supplier classes name this flag GerarchiaCategorieClassificazioniFornitori instead
        /// of ...Clienti.
        /// </summary>
        [DataMember]
        public bool GerarchiaCategorieClassificazioniFornitori { get; set; }
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
        }
    }
    /// <summary>
    /// Supplier macro-category, the top supplier level: its own code and a description, with no
    /// parent code.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CategorieClassificazioniFornitoriMacroEntity : AbstractCardEntity
    {
        /// <summary>
        /// CategorieClassificazioniFornitoriEntity.MacroCategoriaFornitore uses the same property
        /// name and CodMacroCategoria column name as this code.
        /// </summary>
        [DataMember, Column(Name = "CodMacroCategoria")]
        public String MacroCategoriaFornitore
        {
            get
            {
                return mMacroCategoriaFornitore;
            }
            set
            {
                if (mMacroCategoriaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("MacroCategoriaFornitore");
                    mMacroCategoriaFornitore = value;
                    RaiseNotifyPropertyChanged("MacroCategoriaFornitore");
                }
            }
        }
        private String mMacroCategoriaFornitore;
        [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        private String mDescrizione;
        [DataMember]
        public bool GerarchiaCategorieClassificazioniFornitori { get; set; }
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
        }
    }
    /// <summary>
    /// Supplier sub-category: its own code under CodSottoCategoria, a description, and the parent
    /// supplier category code under CodCategoria.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CategorieClassificazioniFornitoriSottoEntity : AbstractCardEntity
    {
        [DataMember, Column(Name = "CodSottoCategoria")]
        public String SottoCategoriaFornitore
        {
            get
            {
                return mSottoCategoriaFornitore;
            }
            set
            {
                if (mSottoCategoriaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("SottoCategoriaFornitore");
                    mSottoCategoriaFornitore = value;
                    RaiseNotifyPropertyChanged("SottoCategoriaFornitore");
                }
            }
        }
        private String mSottoCategoriaFornitore;
        [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        private String mDescrizione;
        /// <summary>
        /// Holds the same property name and column name as
        /// CategorieClassificazioniFornitoriEntity.CategoriaFornitore, but nothing here checks that
        /// such a category exists.
        /// </summary>
        [DataMember, Column(Name = "CodCategoria")]
        public String CategoriaFornitore
        {
            get
            {
                return mCategoriaFornitore;
            }
            set
            {
                if (mCategoriaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaFornitore");
                    mCategoriaFornitore = value;
                    RaiseNotifyPropertyChanged("CategoriaFornitore");
                }
            }
        }
        private String mCategoriaFornitore;
        /// <summary>
        /// Auto-property: assigning it raises no notifications, unlike the three coded properties
        /// above.
        /// </summary>
        [DataMember]
        public bool GerarchiaCategorieClassificazioniFornitori { get; set; }
        protected override void OnIsValid(MessageList messageList)
        {
            // A sub-category with codes set but a whitespace description such as "  " still gets
            // this message; the codes are not checked.
            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
        }
    }
  
}
