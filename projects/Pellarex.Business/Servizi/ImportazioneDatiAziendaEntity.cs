/*
 * Card entity describing one data import: an id, a description, the import query, optional
 * post-import and constraint queries, and a default flag. Every property setter compares first and
 * raises Changing then Changed only on a real change. Members serialize under their property names
 * because DataMember carries no Name. OnIsValid adds no messages of its own, so Descrizione and
 * QueryImportazione are marked mandatory only through their Required attributes.
 */
using System;
using System.Xml.Serialization;
using ColumnAttribute = Pellarex.EstroAF.ColumnAttribute;
using Enum = Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi {
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class ImportazioneDatiAziendaEntity : AbstractCardEntity {

    /// <summary>
    /// Empty override. This entity contributes no custom validation messages, and any checks come
    /// from its attributes.
    /// </summary>
    protected override void OnIsValid(MessageList messageList) {
    }

    public ImportazioneDatiAziendaEntity() { }

    private int mIdFunzionalita;
    [DataMember]
    [Column(Name = "IdFunzionalita")]
    public int IdFunzionalita {
      get { return mIdFunzionalita; }
      set {
        if (mIdFunzionalita != value) {
          RaiseNotifyPropertyChanging("IdFunzionalita");
          mIdFunzionalita = value;
          RaiseNotifyPropertyChanged("IdFunzionalita");
        }
      }
    }

    private string mDescrizione;
    [DataMember]
    [Column(Name = "Descrizione")]
    [Required]
    public string Descrizione {
      get { return mDescrizione; }
      set {
        if (mDescrizione != value) {
          RaiseNotifyPropertyChanging("Descrizione");
          mDescrizione = value;
          RaiseNotifyPropertyChanged("Descrizione");
        }
      }
    }

    private string mQueryImportazione;
    [DataMember()]
    [Column(Name = "QueryImportazione")]
    [Required]
    public string QueryImportazione {
      get { return mQueryImportazione; }
      set {
        if (mQueryImportazione != value) {
          RaiseNotifyPropertyChanging("QueryImportazione");
          mQueryImportazione = value;
          RaiseNotifyPropertyChanged("QueryImportazione");
        }
      }
    }

    private string mQueryPostImportazione;
    [DataMember()]
    [Column(Name = "QueryPostImportazione")]
    public string QueryPostImportazione {
      get { return mQueryPostImportazione; }
      set {
        if (mQueryPostImportazione != value) {
          RaiseNotifyPropertyChanging("QueryPostImportazione");
          mQueryPostImportazione = value;
          RaiseNotifyPropertyChanged("QueryPostImportazione");
        }
      }
    }

    private string mQueryVincolo;
    [DataMember()]
    [Column(Name = "QueryVincolo")]
    public string QueryVincolo {
      get { return mQueryVincolo; }
      set {
        if (mQueryVincolo != value) {
          RaiseNotifyPropertyChanging("QueryVincolo");
          mQueryVincolo = value;
          RaiseNotifyPropertyChanged("QueryVincolo");
        }
      }
    }

    /// <summary>
    /// A plain flag. Nothing here keeps it unique across entities.
    /// </summary>
    private bool mPredefinito;
    [DataMember()]
    [Column(Name = "Predefinito")]
    public bool Predefinito {
      get { return mPredefinito; }
      set {
        if (mPredefinito != value) {
          RaiseNotifyPropertyChanging("Predefinito");
          mPredefinito = value;
          RaiseNotifyPropertyChanged("Predefinito");
        }
      }
    }
  }
}
