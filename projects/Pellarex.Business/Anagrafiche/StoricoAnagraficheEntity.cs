/*
 * Modal entity that asks for the date on which to save the anagrafica history. It holds a prompt
 * label and a date that defaults to the application date of the current user context when the
 * object is created.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContractAttribute(Namespace = "http://www.gestionale.example/entity")]
    public class StoricoAnagraficheEntity : AbstractModalEntity
    {
        private DateTime mDataStoricizzazione;
        
        public StoricoAnagraficheEntity()
        {
            Label = new TextItem("Inserire la data del salvataggio dello storico:");
            // The date is assigned through the setter, so change notifications fire during
            // construction whenever the application date differs from DateTime.MinValue. Label is
            // an auto-property and raises no notifications.
            DataStoricizzazione = UserContext.Current.DataApplicazione;
        }
        
        [DataMemberAttribute()]
        public DateTime DataStoricizzazione
        {
            get
            {
                return mDataStoricizzazione;
            }
            set
            {
                if (mDataStoricizzazione != value)
                {
                    RaiseNotifyPropertyChanging("DataStoricizzazione");
                    mDataStoricizzazione = value;
                    RaiseNotifyPropertyChanged("DataStoricizzazione");
                }
            }
        }

        [DataMemberAttribute()]
        public TextItem Label { get; set; }
    }
}
