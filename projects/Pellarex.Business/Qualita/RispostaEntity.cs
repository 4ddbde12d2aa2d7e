using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Rappresenta la risposta associata ad un test
    /// </summary>
    [DataContract( Namespace = "http://www.pellarex.it/entity" )]
    public class RispostaEntity : AbstractCardEntity
    {
        #region private member
        private string mCodRisposta;
        private string mDescrizione;  
        /// <summary>
        /// This is the upper bound for Punteggio on this set's RigaRisposta lines. This class only
        /// stores it.
        /// </summary>
        private int mPunteggioMassimo;
        /// <summary>
        /// This chooses whether the lines' Punteggio or their TipoSemaforo is used when the report
        /// is closed.
        /// </summary>
        private bool mUsaPunteggio;
        #endregion

        #region constructor

        /// <summary>
        /// Costruttore di default
        /// </summary>
        public RispostaEntity()
        {
        }
        #endregion

        #region public information

        #region properties

        /// <summary>
        /// Codice della Risposta
        /// </summary>
        [DataMember]
        [Column( Name="CodRisposta" )]
        public string CodRisposta
        {
            get
            {
                return mCodRisposta;
            }
            set
            {
                // String contents are compared, so assigning an equal code raises no notification.
                if( mCodRisposta != value )
                {
                    RaiseNotifyPropertyChanging( "CodRisposta" );
                    mCodRisposta = value;
                    RaiseNotifyPropertyChanged( "CodRisposta" );
                }
            }
        }

        /// <summary>
        /// Descrizione della Risposta
        /// </summary>
        [DataMember]
        [Column( Name="Descrizione" )]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if( mDescrizione != value )
                {
                    RaiseNotifyPropertyChanging( "Descrizione" );
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged( "Descrizione" );
                }
            }
        }
        
        /// <summary>
        /// Valore massimo che si può inserire nel campo punteggio delle righe di risposta
        /// </summary>
        [DataMember]
        [Column( Name="PunteggioMassimo" )]
        public int PunteggioMassimo
        {
            get
            {
                return mPunteggioMassimo;
            }
            set
            {
                if( mPunteggioMassimo != value )
                {
                    RaiseNotifyPropertyChanging( "PunteggioMassimo" );
                    mPunteggioMassimo = value;
                    RaiseNotifyPropertyChanged( "PunteggioMassimo" );
                }
            }
        }
        
        /// <summary>
        /// Indica se nella chiusura del rapporto si utilizza il punteggio o la risposta semaforica (verde/giallo/rosso)
        /// </summary>
        [DataMember]
        [Column( Name="UsaPunteggio" )]
        public bool UsaPunteggio
        {
            get
            {
                return mUsaPunteggio;
            }
            set
            {
                if( mUsaPunteggio != value )
                {
                    RaiseNotifyPropertyChanging( "UsaPunteggio" );
                    mUsaPunteggio = value;
                    RaiseNotifyPropertyChanged( "UsaPunteggio" );
                }
            }
        }

        /// <summary>
        /// Righe di Risposta
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaRisposta> RigheRisposta { get; set; }


        #endregion
        #endregion

        #region protected methods
        /// <summary>
        /// Definisce se l'entità è valida
        /// </summary>
        /// <param name="messageList">Lista dei messaggi</param>
        protected override void OnIsValid( MessageList messageList )
        {
            // RigheRisposta must be assigned before validation. The constructor does not create
            // it, and Count is read without a null check. An answer set with no lines is invalid.
            if ( this.RigheRisposta.Count == 0 )
            {
                // The problem is recorded in messageList rather than thrown, so the caller decides
                // how to report it.
                messageList.Add( new MessageItem( "Inserire almeno una riga", -1 ) );
            }
        }
        #endregion

    }
}
