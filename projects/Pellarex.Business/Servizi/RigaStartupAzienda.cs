/*
 * Defines three serializable row types built on AbstractTempTableItem: a selection row with a
 * function id, description, note, three query strings and a default flag; a result row with a
 * function id, description and element count; and an error row with a function id, error type and
 * message. Each property is a data member mapped to a column of the same name. Each setter
 * compares the incoming value with the stored one and, only when they differ, raises a changing
 * notification, stores the value, then raises a changed notification. Assigning an equal value is
 * therefore silent.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// The contract namespace is part of the serialized type name, so changing it stops peers that
    /// use the old namespace from matching this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSelezioneStartupAzienda : AbstractTempTableItem
    {
        #region "fields"



            /// <summary>
            /// Backing fields start at their type defaults (0, null, false), so reading a property
            /// before any assignment returns those values.
            /// </summary>
            private Int32 mIdFunzionalita;
            private string mDescrizione;
            private string mNote;
            private string mQueryImportazione;
            private string mQueryPostImportazione;
            private string mQueryVincolo;
            private Boolean mPredefinito;

        #endregion


            [DataMember]
            [Column(Name = "IdFunzionalita")]
            public Int32 IdFunzionalita
            {
                get { return mIdFunzionalita; }
                set
                {
                    // The guard skips both notifications when the value is unchanged; for example,
                    // assigning 0 to a fresh instance raises nothing because the field is already
                    // 0.
                    if (mIdFunzionalita != value)
                    {
                        // The changing notification goes out before the field is written, so
                        // listeners still read the old value; the changed notification follows the
                        // write, so they then read the new one.
                        RaiseNotifyPropertyChanging("IdFunzionalita");
                        mIdFunzionalita = value;
                        RaiseNotifyPropertyChanged("IdFunzionalita");
                    }
                }
            }
            /// <summary>
            /// Descrizione and QueryImportazione are the only members of this class marked
            /// Required; the setter still stores null or empty values without complaint.
            /// </summary>
            [DataMember]
            [Column(Name =  "Descrizione")]
            [Required]
            public string Descrizione
            {
                get
                {
                    return mDescrizione;
                }
                set
                {
                    // String inequality compares contents, so a different instance with the same
                    // text raises nothing, while switching between null and an empty string counts
                    // as a change.
                    if (mDescrizione != value)
                    {
                        RaiseNotifyPropertyChanging("Descrizione");
                        mDescrizione = value;
                        RaiseNotifyPropertyChanged("Descrizione");
                    }
                }
            }
            [DataMember]
            [Column(Name =  "Note")]
            public string Note
            {
                get
                {
                    return mNote;
                }
                set
                {
                    if (mNote != value)
                    {
                        RaiseNotifyPropertyChanging("Note");
                        mNote = value;
                        RaiseNotifyPropertyChanged("Note");
                    }
                }
            }
            /// <summary>
            /// QueryImportazione, QueryPostImportazione and QueryVincolo hold query text as plain
            /// strings; this class only stores them and never checks or runs them.
            /// </summary>
            [DataMember]
            [Column(Name =  "QueryImportazione")]
            [Required]
            public string QueryImportazione
            {
                get
                {
                    return mQueryImportazione;
                }
                set
                {
                    if (mQueryImportazione != value)
                    {
                        RaiseNotifyPropertyChanging("QueryImportazione");
                        mQueryImportazione = value;
                        RaiseNotifyPropertyChanged("QueryImportazione");
                    }
                }
            }
            [DataMember]
            [Column(Name =  "QueryPostImportazione")]
            public string QueryPostImportazione
            {
                get
                {
                    return mQueryPostImportazione;
                }
                set
                {
                    if (mQueryPostImportazione != value)
                    {
                        RaiseNotifyPropertyChanging("QueryPostImportazione");
                        mQueryPostImportazione = value;
                        RaiseNotifyPropertyChanged("QueryPostImportazione");
                    }
                }
            }
            [DataMember]
            [Column(Name =  "QueryVincolo")]
            public string QueryVincolo
            {
                get
                {
                    return mQueryVincolo;
                }
                set
                {
                    if (mQueryVincolo != value)
                    {
                        RaiseNotifyPropertyChanging("QueryVincolo");
                        mQueryVincolo = value;
                        RaiseNotifyPropertyChanged("QueryVincolo");
                    }
                }
            }
            /// <summary>
            /// Predefinito starts at false and, like the other properties, raises notifications
            /// only when the value actually flips.
            /// </summary>
            [DataMember]
            [Column(Name = "Predefinito")]
            public Boolean Predefinito
            {
                get { return mPredefinito; }
                set
                {
                    if (mPredefinito != value)
                    {
                        RaiseNotifyPropertyChanging("Predefinito");
                        mPredefinito = value;
                        RaiseNotifyPropertyChanged("Predefinito");
                    }
                }
            }

    }

    /// <summary>
    /// Result row that shares IdFunzionalita and Descrizione with the selection row but has no
    /// Required markers and replaces the queries with a count.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoStartupAzienda : AbstractTempTableItem
    {
        #region "fields"



            private Int32 mIdFunzionalita;
            private string mDescrizione;
            /// <summary>
            /// NrElementi is a signed Int32, so nothing here prevents negative counts; it reads 0
            /// until it is set.
            /// </summary>
            private Int32 mNrElementi;

        #endregion


            [DataMember]
            [Column(Name = "IdFunzionalita")]
            public Int32 IdFunzionalita
            {
                get { return mIdFunzionalita; }
                set
                {
                    if (mIdFunzionalita != value)
                    {
                        RaiseNotifyPropertyChanging("IdFunzionalita");
                        mIdFunzionalita = value;
                        RaiseNotifyPropertyChanged("IdFunzionalita");
                    }
                }
            }
            [DataMember]
            [Column(Name =  "Descrizione")]
            public string Descrizione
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
            [DataMember]
            [Column(Name =  "NrElementi")]
            public Int32 NrElementi
            {
                get
                {
                    return mNrElementi;
                }
                set
                {
                    if (mNrElementi != value)
                    {
                        RaiseNotifyPropertyChanging("NrElementi");
                        mNrElementi = value;
                        RaiseNotifyPropertyChanged("NrElementi");
                    }
                }
            }

    }

	/// <summary>
	/// Error row keyed by the same IdFunzionalita, so several errors can carry one function id;
	/// nothing here enforces uniqueness.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaErroreEsitoNegativoStartupAzienda : AbstractTempTableItem
    {
        #region "fields"



            private Int32 mIdFunzionalita;
            /// <summary>
            /// String and string name the same type, so TipoErrore compares and notifies exactly
            /// like Messaggio.
            /// </summary>
            private String mTipoErrore;
            private string mMessaggio;

        #endregion


            [DataMember]
            [Column(Name = "IdFunzionalita")]
            public Int32 IdFunzionalita
            {
                get { return mIdFunzionalita; }
                set
                {
                    if (mIdFunzionalita != value)
                    {
                        RaiseNotifyPropertyChanging("IdFunzionalita");
                        mIdFunzionalita = value;
                        RaiseNotifyPropertyChanged("IdFunzionalita");
                    }
                }
            }
            [DataMember]
            [Column(Name =  "TipoErrore")]
            public String TipoErrore
            {
                get
                {
                    return mTipoErrore;
                }
                set
                {
                    if (mTipoErrore != value)
                    {
                        RaiseNotifyPropertyChanging("TipoErrore");
                        mTipoErrore = value;
                        RaiseNotifyPropertyChanged("TipoErrore");
                    }
                }
            }
            [DataMember]
            [Column(Name =  "Messaggio")]
            public string Messaggio
            {
                get
                {
                    return mMessaggio;
                }
                set
                {
                    if (mMessaggio != value)
                    {
                        RaiseNotifyPropertyChanging("Messaggio");
                        mMessaggio = value;
                        RaiseNotifyPropertyChanged("Messaggio");
                    }
                }
            }


    }
}
