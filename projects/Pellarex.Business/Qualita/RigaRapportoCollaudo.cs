/*
 * Models one row of a test report as an updatable data-contract entity: identifiers, quantities,
 * lot and serial number, links to the source document row, and three outcomes for supply, sample
 * and the row as a whole. Every setter backed by a field compares the new value with the field.
 * Only when they differ does it call RaiseNotifyPropertyChanging, assign the value, then call
 * RaiseNotifyPropertyChanged with the property name. DettaglioScaricabile is worked out on each
 * read from the sample count and the final outcome. CalcolaPercAvanzamentoDichiarazioni fills
 * PercAvanzamentoDichiarazioni from the outcomes, the simplified-declaration flags and the
 * question counters, so those display values must be set before it is called.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Definisce la riga del rapporto collaudo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaRapportoCollaudo : AbstractUpdatableEntity
    {
        #region private member
        /// <summary>
        /// Backing fields for the notifying properties below; within this class they are read and
        /// written only through their properties, so every change goes through the notification
        /// pattern.
        /// </summary>
        private int mIdRapporto;
        private int mIdRiga;
        private int mNrRiga;
        /// <summary>
        /// Two separate quantities: nothing in this class derives QtaDettaglioBase from
        /// QtaDettaglio, or NrTotaleCampioni from either, so callers must keep the three consistent
        /// themselves.
        /// </summary>
        private decimal mQtaDettaglio;
        private decimal mQtaDettaglioBase;
        private int mIdMatricola;
        private string mMatricola;
        private int mIdLotto;
        private string mLotto;
        private int mNrTotaleCampioni;
        private int mPunteggio;
        /// <summary>
        /// Three independent outcomes: the supply and sample outcomes feed
        /// CalcolaPercAvanzamentoDichiarazioni, while only the final outcome takes part in
        /// DettaglioScaricabile; no code here derives the final one from the other two.
        /// </summary>
        private Esito mEsitoFornitura;
        private Esito mEsitoCampione;
        private Esito mEsito;
        private bool mDettaglioScaricato;
        /// <summary>
        /// Link to the source document: type, document id, row id and two detail numbers, each
        /// stored as given with no check that they agree with one another.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoLink;
        private int mIdDocLink;
        private int mIdRigaLink;
        private int mNrDettaglioLink;
        private int mNrDettaglioMovLink;
        private bool mFornituraCompilata;
        private bool mCampionaturaCompilata;
        private TipoAzioneQualita mTipoAzione;
        /// <summary>
        /// Not derived from the supply and sample flags: it changes only through the RigaCompilata
        /// setter, even though those two setters announce a change for it.
        /// </summary>
        private bool mRigaCompilata;
        private int mIdSegnalazioneDifetto;
        /// <summary>
        /// Keeps whatever CalcolaPercAvanzamentoDichiarazioni or the setter last stored; it is not
        /// recomputed when the counters or outcomes change.
        /// </summary>
        private decimal mPercAvanzamentoDichiarazioni;
        #endregion

        #region public information

        #region properties
        /// <summary>
        /// Identificativo unico del rapporto
        /// </summary>
        [DataMember]
        [Column( Name="IdRapporto" )]
        public int IdRapporto
        {
            get
            {
                return mIdRapporto;
            }
            set
            {
                // The inequality guard makes assigning the current value a no-op that raises no
                // notification; the same guard is used by every field-backed setter in this class.
                if( mIdRapporto != value )
                {
                    // The calls bracket the assignment: changing is raised while the field still
                    // holds the old value, and changed only after the new value is stored.
                    RaiseNotifyPropertyChanging( "IdRapporto" );
                    mIdRapporto = value;
                    RaiseNotifyPropertyChanged( "IdRapporto" );
                }
            }
        }

        /// <summary>
        /// Identificativo unico della riga del rapporto
        /// </summary>
        [DataMember]
        [Column( Name="IdRiga" )]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if( mIdRiga != value )
                {
                    RaiseNotifyPropertyChanging( "IdRiga" );
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged( "IdRiga" );
                }
            }
        }

        /// <summary>
        /// Numero riga di riferimento
        /// </summary>
        [DataMember]
        [Column( Name="NrRiga" )]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }
            set
            {
                if( mNrRiga != value )
                {
                    RaiseNotifyPropertyChanging( "NrRiga" );
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged( "NrRiga" );
                }
            }
        }

        /// <summary>
        /// Quantitò di riga
        /// </summary>
        [DataMember]
        [Column( Name="QtaDettaglio" )]
        public decimal QtaDettaglio
        {
            get
            {
                return mQtaDettaglio;
            }
            set
            {
                // Decimal comparison is by numeric value, so replacing 5 with 5.00 counts as equal
                // and raises no notification.
                if( mQtaDettaglio != value )
                {
                    RaiseNotifyPropertyChanging( "QtaDettaglio" );
                    mQtaDettaglio = value;
                    RaiseNotifyPropertyChanged( "QtaDettaglio" );
                }
            }
        }

        /// <summary>
        /// Quantità che verrà utilizzata per determinare il numero totale di campioni
        /// </summary>
        [DataMember]
        [Column( Name="QtaDettaglioBase" )]
        public decimal QtaDettaglioBase
        {
            get
            {
                return mQtaDettaglioBase;
            }
            set
            {
                if( mQtaDettaglioBase != value )
                {
                    RaiseNotifyPropertyChanging( "QtaDettaglioBase" );
                    mQtaDettaglioBase = value;
                    RaiseNotifyPropertyChanged( "QtaDettaglioBase" );
                }
            }
        }

        /// <summary>
        /// Identificativo unico della matricola
        /// </summary>
        [DataMember]
        [Column( Name="IdMatricola" )]
        public int IdMatricola
        {
            get
            {
                return mIdMatricola;
            }
            set
            {
                if( mIdMatricola != value )
                {
                    RaiseNotifyPropertyChanging( "IdMatricola" );
                    mIdMatricola = value;
                    RaiseNotifyPropertyChanged( "IdMatricola" );
                }
            }
        }

        /// <summary>
        /// Codice Matricola 
        /// </summary>
        [DataMember]
        [Column( Name="CodMatricola" )]
        public string Matricola
        {
            get
            {
                return mMatricola;
            }
            set
            {
                // String inequality compares contents case-sensitively: "ab" replacing "AB" is a
                // change, while an equal string in a different instance is not.
                if( mMatricola != value )
                {
                    // The property is named Matricola but its column is CodMatricola; the
                    // notifications carry the property name, not the column name.
                    RaiseNotifyPropertyChanging( "Matricola" );
                    mMatricola = value;
                    RaiseNotifyPropertyChanged( "Matricola" );
                }
            }
        }

        /// <summary>
        /// Identificativo Unico che collega i Lotti, alle Matricole e ad un Articolo
        /// </summary>
        [DataMember]
        [Column( Name="IdLotto" )]
        public int IdLotto
        {
            get
            {
                return mIdLotto;
            }
            set
            {
                if( mIdLotto != value )
                {
                    RaiseNotifyPropertyChanging( "IdLotto" );
                    mIdLotto = value;
                    RaiseNotifyPropertyChanged( "IdLotto" );
                }
            }
        }

        /// <summary>
        /// Codice del lotto
        /// </summary>
        [DataMember]
        [Column( Name="CodLotto" )]
        public string Lotto
        {
            get
            {
                return mLotto;
            }
            set
            {
                if( mLotto != value )
                {
                    // As with Matricola, the notification uses the property name Lotto while the
                    // column is CodLotto.
                    RaiseNotifyPropertyChanging( "Lotto" );
                    mLotto = value;
                    RaiseNotifyPropertyChanged( "Lotto" );
                }
            }
        }

        /// <summary>
        /// Numero totale campioni
        /// </summary>
        [DataMember]
        [Column( Name="NrTotaleCampioni" )]
        public int NrTotaleCampioni
        {
            get
            {
                return mNrTotaleCampioni;
            }
            set
            {
                // DettaglioScaricabile reads this value, but no notification is raised for
                // DettaglioScaricabile when it changes, so views bound to that derived value must
                // refresh it themselves.
                if( mNrTotaleCampioni != value )
                {
                    RaiseNotifyPropertyChanging( "NrTotaleCampioni" );
                    mNrTotaleCampioni = value;
                    RaiseNotifyPropertyChanged( "NrTotaleCampioni" );
                }
            }
        }

        /// <summary>
        /// Somma dei punteggi ottenuti dalle dichiarazioni, rispettivamente di fornitura e campionatura
        /// </summary>
        [DataMember]
        [Column( Name="Punteggio" )]
        public int Punteggio
        {
            get
            {
                return mPunteggio;
            }
            set
            {
                if( mPunteggio != value )
                {
                    RaiseNotifyPropertyChanging( "Punteggio" );
                    mPunteggio = value;
                    RaiseNotifyPropertyChanged( "Punteggio" );
                }
            }
        }

        /// <summary>
        /// Esito fornitura
        /// </summary>
        [DataMember]
        [Column( Name="EsitoFornitura" )]
        public Esito EsitoFornitura
        {
            get
            {
                return mEsitoFornitura;
            }
            set
            {
                // Besides being stored, this outcome drives CalcolaPercAvanzamentoDichiarazioni,
                // where DaEffettuare and Annullato both count as supply outcome not yet given.
                if( mEsitoFornitura != value )
                {
                    RaiseNotifyPropertyChanging( "EsitoFornitura" );
                    mEsitoFornitura = value;
                    RaiseNotifyPropertyChanged( "EsitoFornitura" );
                }
            }
        }

        /// <summary>
        /// Esito campione
        /// </summary>
        [DataMember]
        [Column( Name="EsitoCampione" )]
        public Esito EsitoCampione
        {
            get
            {
                return mEsitoCampione;
            }
            set
            {
                if( mEsitoCampione != value )
                {
                    RaiseNotifyPropertyChanging( "EsitoCampione" );
                    mEsitoCampione = value;
                    RaiseNotifyPropertyChanged( "EsitoCampione" );
                }
            }
        }

        /// <summary>
        /// Esito finale di riga
        /// </summary>
        [DataMember]
        [Column( Name="Esito" )]
        public Esito Esito
        {
            get
            {
                return mEsito;
            }
            set
            {
                // Only Esito.Positivo, together with a sample count above zero, makes
                // DettaglioScaricabile true; as with NrTotaleCampioni, no notification is raised
                // for that derived property.
                if( mEsito != value )
                {
                    RaiseNotifyPropertyChanging( "Esito" );
                    mEsito = value;
                    RaiseNotifyPropertyChanged( "Esito" );
                }
            }
        }

        /// <summary>
        /// Siginifca che il dettaglio rapporto collaudo è stato scaricato a magazzzino
        /// </summary>
        [DataMember]
        [Column( Name="DettaglioScaricato" )]
        public bool DettaglioScaricato
        {
            get
            {
                return mDettaglioScaricato;
            }
            set
            {
                // A stored flag kept apart from DettaglioScaricabile: nothing in this class sets
                // it from that computed value or checks one against the other.
                if( mDettaglioScaricato != value )
                {
                    RaiseNotifyPropertyChanging( "DettaglioScaricato" );
                    mDettaglioScaricato = value;
                    RaiseNotifyPropertyChanged( "DettaglioScaricato" );
                }
            }
        }

        /// <summary>
        /// Enumeratore che specifica il tipo di documento a cui fa riferimento l'identificativo dell documento
        /// </summary>
        [DataMember]
        [Column( Name="TipoDocumentoLink" )]
        public TipologiaDocumento TipoDocumentoLink
        {
            get
            {
                return mTipoDocumentoLink;
            }
            set
            {
                // Enum values compare by their underlying number, so assigning the same member
                // again raises nothing.
                if( mTipoDocumentoLink != value )
                {
                    RaiseNotifyPropertyChanging( "TipoDocumentoLink" );
                    mTipoDocumentoLink = value;
                    RaiseNotifyPropertyChanged( "TipoDocumentoLink" );
                }
            }
        }

        /// <summary>
        /// Identificativo unico del documento a cui la riga di pertinenza di Controllo Qualità fa riferimento
        /// </summary>
        [DataMember]
        [Column( Name="IdDocLink" )]
        public int IdDocLink
        {
            get
            {
                return mIdDocLink;
            }
            set
            {
                if( mIdDocLink != value )
                {
                    RaiseNotifyPropertyChanging( "IdDocLink" );
                    mIdDocLink = value;
                    RaiseNotifyPropertyChanged( "IdDocLink" );
                }
            }
        }

        /// <summary>
        /// Identificativo unico della riga a cui la riga di pertinenza di Controllo Qualità fa riferimento
        /// </summary>
        [DataMember]
        [Column( Name="IdRigaLink" )]
        public int IdRigaLink
        {
            get
            {
                return mIdRigaLink;
            }
            set
            {
                if( mIdRigaLink != value )
                {
                    RaiseNotifyPropertyChanging( "IdRigaLink" );
                    mIdRigaLink = value;
                    RaiseNotifyPropertyChanged( "IdRigaLink" );
                }
            }
        }
        /// <summary>
        /// Numero riga documento 
        /// </summary>
        [DataMember]
        [Column( Name="NrDettaglioLink" )]
        public int NrDettaglioLink
        {
            get
            {
                return mNrDettaglioLink;
            }
            set
            {
                if( mNrDettaglioLink != value )
                {
                    RaiseNotifyPropertyChanging( "NrDettaglioLink" );
                    mNrDettaglioLink = value;
                    RaiseNotifyPropertyChanged( "NrDettaglioLink" );
                }
            }
        }

        /// <summary>
        /// Numero riga movimento a cui la riga di pertinenza di Controllo Qualità fa riferimento
        /// </summary>
        [DataMember]
        [Column( Name="NrDettaglioMovLink" )]
        public int NrDettaglioMovLink
        {
            get
            {
                return mNrDettaglioMovLink;
            }
            set
            {
                if( mNrDettaglioMovLink != value )
                {
                    RaiseNotifyPropertyChanging( "NrDettaglioMovLink" );
                    mNrDettaglioMovLink = value;
                    RaiseNotifyPropertyChanged( "NrDettaglioMovLink" );
                }
            }
        }

        /// <summary>
        /// Indica se la riga in questione ha le dichiarazioni di fornitura compilate
        /// </summary>
        [DataMember]
        [Column( Name="FornituraCompilata" )]
        public bool FornituraCompilata
        {
            get
            {
                return mFornituraCompilata;
            }
            set
            {
                // Same guard as the other setters, but a changed notification for RigaCompilata is
                // raised as well.
                if( mFornituraCompilata != value )
                {
                    RaiseNotifyPropertyChanging( "FornituraCompilata" );
                    mFornituraCompilata = value;
                    RaiseNotifyPropertyChanged( "FornituraCompilata" );
                    // Tells bindings to re-read RigaCompilata, yet mRigaCompilata is left as it
                    // was and no changing notification is raised for it.
                    RaiseNotifyPropertyChanged( "RigaCompilata" );
                }
            }
        }

        /// <summary>
        /// Indica se la riga in questione ha le dichiarazioni di campionatura compilate
        /// </summary>
        [DataMember]
        [Column( Name="CampionaturaCompilata" )]
        public bool CampionaturaCompilata
        {
            get
            {
                return mCampionaturaCompilata;
            }
            set
            {
                if( mCampionaturaCompilata != value )
                {
                    RaiseNotifyPropertyChanging( "CampionaturaCompilata" );
                    mCampionaturaCompilata = value;
                    RaiseNotifyPropertyChanged( "CampionaturaCompilata" );
                    // Mirrors FornituraCompilata: RigaCompilata is only re-announced, not
                    // recomputed.
                    RaiseNotifyPropertyChanged( "RigaCompilata" );
                }
            }
        }

        /// <summary>
        /// Descrive l'azione che il collaudatore intende scegliere per gestire l'eventuale difetto riscontrato sul lotto/matricola in analisi.
        /// </summary>
        [DataMember]
        [Column( Name="TipoAzione" )]
        public TipoAzioneQualita TipoAzione
        {
            get
            {
                return mTipoAzione;
            }
            set
            {
                if( mTipoAzione != value )
                {
                    RaiseNotifyPropertyChanging( "TipoAzione" );
                    mTipoAzione = value;
                    RaiseNotifyPropertyChanged( "TipoAzione" );
                }
            }
        }
 
        /// <summary>
        /// Indica se la riga in questione è completa
        /// </summary>
        [DataMember]
        public bool RigaCompilata
        {
            // Unlike most stored properties this one carries no Column attribute: it is a data
            // member for serialization only.
            get
            {
                return mRigaCompilata;
            }
            set
            {
                if( mRigaCompilata != value )
                {
                    RaiseNotifyPropertyChanging( "RigaCompilata" );
                    mRigaCompilata = value;
                    RaiseNotifyPropertyChanged( "RigaCompilata" );
                }
            }
        }

        /// <summary>
        /// Rappresenta il riferimento alla segnalazione dichiarata
        /// </summary>
        [DataMember]
        [Column( Name="IdSegnalazioneDifetto" )]
        public int IdSegnalazioneDifetto
        {
            get
            {
                return mIdSegnalazioneDifetto;
            }
            set
            {
                if( mIdSegnalazioneDifetto != value )
                {
                    RaiseNotifyPropertyChanging( "IdSegnalazioneDifetto" );
                    mIdSegnalazioneDifetto = value;
                    RaiseNotifyPropertyChanged( "IdSegnalazioneDifetto" );
                }
            }
        }

        /// <summary>
        /// Indica lo stato di avanzamento delle dichiarazioni
        /// </summary>
        [DataMember]
        public decimal PercAvanzamentoDichiarazioni
        {
            // Also a data member without a Column attribute; its value normally comes from
            // CalcolaPercAvanzamentoDichiarazioni.
            get
            {
                return mPercAvanzamentoDichiarazioni;
            }
            set
            {
                if( mPercAvanzamentoDichiarazioni != value )
                {
                    RaiseNotifyPropertyChanging( "PercAvanzamentoDichiarazioni" );
                    mPercAvanzamentoDichiarazioni = value;
                    RaiseNotifyPropertyChanged( "PercAvanzamentoDichiarazioni" );
                }
            }
        }

        /// <summary>
        /// definisce se il dettaglio rapporto collaudo è scaricabile
        /// </summary>
    
        public bool DettaglioScaricabile
        {
            get
            {
                // Computed on every read. For example, Esito Positivo with 0 samples gives false,
                // and 3 samples with Esito Positivo gives true.
                return this.NrTotaleCampioni > 0 && this.Esito == Esito.Positivo;
            }
        }

        /// <summary>
        /// Indica se l'esito può essesre modificabile o meno
        /// </summary>
        [DataMember]
        public bool EsitoModificabile { get; set; }

        /// <summary>
        /// Numero totale di domande della riga di Dichiarazione di Fornitura (utilizzato solo in visualizzazione)
        /// </summary>
        [DataMember]
        public int NrTotaleRigheDichFornitura { get; set; }

        /// <summary>
        /// Numero totale di domande della riga di Dichiarazione di Fornitura compilate (utilizzato solo in visualizzazione)
        /// </summary>
        [DataMember]
        public int NrTotaleRigheDichFornituraCompilate { get; set; }

        /// <summary>
        /// Numero totale di domande della riga di Dichiarazione di Campionatura (utilizzato solo in visualizzazione)
        /// </summary>
        [DataMember]
        public int NrTotaleRigheDichCampionatura { get; set; }

        /// <summary>
        /// Numero totale di domande della riga di Dichiarazione di Campionatura compilate (utilizzato solo in visualizzazione)
        /// </summary>
        [DataMember]
        public int NrTotaleRigheDichCampionaturaCompilate { get; set; }

        /// <summary>
        /// Indica se la dichiarazione di fornitura è di tipo semplificata (utilizzato solo in visualizzazione)
        /// </summary>
        [DataMember]
        public bool DichFornituraSemplificata { get; set; }

        /// <summary>
        /// Indica se la dichiarazione di campionatura è di tipo semplificata (utilizzato solo in visualizzazione)
        /// </summary>
        [DataMember]
        public bool DichCampionaturaSemplificata { get; set; }
        #endregion

        #endregion

        #region public methods

        /// <summary>
        /// Calcola la percentuale di avanzamento dichiarazione
        /// </summary>
        /// <param name="dichFornituraPresente">Indica se è presente almeno una dichiarazione di fornitura</param>
        /// <param name="dichCampionaturaPresente">Indica se è presente almeno una dichiarazione di campionatura</param>
        public void CalcolaPercAvanzamentoDichiarazioni( bool dichFornituraPresente, bool dichCampionaturaPresente )
        {
            // Case 1: both declarations simplified and both outcomes given (neither DaEffettuare
            // nor Annullato) gives 100. The four blocks are mutually exclusive, so at most one
            // assigns. When none matches, for example supply simplified but still DaEffettuare
            // with sampling not simplified, the property keeps its previous value.
            if( this.DichFornituraSemplificata && this.EsitoFornitura != Esito.DaEffettuare && this.EsitoFornitura != Esito.Annullato &&
                this.DichCampionaturaSemplificata && this.EsitoCampione != Esito.DaEffettuare && this.EsitoCampione != Esito.Annullato )
            {
                this.PercAvanzamentoDichiarazioni = 100M;
            }

            // Case 2: supply simplified with its outcome given, while sampling is either not
            // simplified or simplified but still DaEffettuare or Annullato.
            if( this.DichFornituraSemplificata && this.EsitoFornitura != Esito.DaEffettuare && this.EsitoFornitura != Esito.Annullato && 
                ( !this.DichCampionaturaSemplificata || ( this.DichCampionaturaSemplificata && this.EsitoCampione == Esito.DaEffettuare ) || 
                ( this.DichCampionaturaSemplificata && this.EsitoCampione == Esito.Annullato) ) )
            {
                // Sampling simplified but pending: only the dichFornituraPresente argument decides
                // between 50 and 100.
                if( this.DichCampionaturaSemplificata )
                {
                    if( dichFornituraPresente )
                    {
                        this.PercAvanzamentoDichiarazioni = 50M;
                    }
                    else
                    {
                        this.PercAvanzamentoDichiarazioni = 100M;
                    }
                }
                else if( this.NrTotaleRigheDichCampionatura > 0 )
                {
                    // Integer division truncates before the sum. With 1 of 3 campionatura
                    // questions answered: 50 + 50 / 3 = 50 + 16 = 66.
                    this.PercAvanzamentoDichiarazioni = 50 + this.NrTotaleRigheDichCampionaturaCompilate * 50 / this.NrTotaleRigheDichCampionatura;
                }
                else if( dichCampionaturaPresente )
                {
                    // Sampling not simplified and no sampling questions counted: the
                    // dichCampionaturaPresente argument gives 50 when set, otherwise 100.
                    this.PercAvanzamentoDichiarazioni = 50M;
                }
                else
                {
                    this.PercAvanzamentoDichiarazioni = 100M;
                }
            }

            // Case 3 mirrors case 2 with the sides swapped: sampling simplified with its outcome
            // given, while supply is not simplified or still DaEffettuare or Annullato.
            if( this.DichCampionaturaSemplificata && this.EsitoCampione != Esito.DaEffettuare && this.EsitoCampione != Esito.Annullato && 
                ( !this.DichFornituraSemplificata || ( this.DichFornituraSemplificata && this.EsitoFornitura == Esito.DaEffettuare ) || 
                ( this.DichFornituraSemplificata && this.EsitoFornitura == Esito.Annullato ) ) )
            {
                // Supply simplified but pending: here the dichCampionaturaPresente argument picks
                // between 50 and 100, the reverse pairing of case 2.
                if( this.DichFornituraSemplificata )
                {
                    if( dichCampionaturaPresente )
                    {
                        this.PercAvanzamentoDichiarazioni = 50M;
                    }
                    else
                    {
                        this.PercAvanzamentoDichiarazioni = 100M;
                    }
                }
                else if( this.NrTotaleRigheDichFornituraCompilate > 0 )
                {
                    // Integer division truncates before the sum. With 1 of 4 fornitura questions
                    // answered: 50 + 50 / 4 = 50 + 12 = 62.
                    this.PercAvanzamentoDichiarazioni = 50 + this.NrTotaleRigheDichFornituraCompilate * 50 / this.NrTotaleRigheDichFornitura;
                }
                else if( dichFornituraPresente )
                {
                    // Supply not simplified and no answered supply questions: the
                    // dichFornituraPresente argument gives 50 when set, otherwise 100.
                    this.PercAvanzamentoDichiarazioni = 50M;
                }
                else
                {
                    this.PercAvanzamentoDichiarazioni = 100M;
                }
            }

            // Case 4: neither side simplified, so progress is the share of answered questions over
            // all questions on both sides, in integer arithmetic.
            if( !this.DichFornituraSemplificata && !this.DichCampionaturaSemplificata ) 
            {
                if( this.NrTotaleRigheDichFornitura + this.NrTotaleRigheDichCampionatura > 0 )
                {
                    // Multiplying before dividing keeps the result in whole percent. For example,
                    // 3 of 4 supply and 1 of 2 sampling answered gives 4 * 100 / 6 = 66, truncated
                    // rather than rounded to 67.
                    this.PercAvanzamentoDichiarazioni =
                        ( this.NrTotaleRigheDichFornituraCompilate + this.NrTotaleRigheDichCampionaturaCompilate ) * 100 /
                        ( this.NrTotaleRigheDichFornitura + this.NrTotaleRigheDichCampionatura );                    
                }
                else
                {
                    // With no questions on either side the ratio has no denominator, so progress
                    // is set to 0 instead of being divided.
                    this.PercAvanzamentoDichiarazioni = 0;
                }
            }
        }
        #endregion
    }
}
