/*
 * Holds the filter values for an item category report: ten article selection codes, three customer
 * and three supplier classification codes, and four hierarchy flags. Each value is a DataMember
 * stored in its own private field. Every setter follows the same pattern: it compares the new
 * value with the stored one and, only when they differ, raises the changing notification, stores
 * the value, then raises the changed notification. The code properties carry DataParameter
 * attributes that name a table and field in the RecordSelections group, while the four flags carry
 * none.
 */
namespace Pellarex.Common
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// This is the filter for the item category report. Its contract namespace and member names
    /// form the WCF wire contract, so renaming a property or changing the namespace breaks the
    /// other side until both ends match. Every selection below uses Operator.Equal, so each code
    /// matches one exact value, never a range.
    /// </summary>
    [DataContract( Namespace = "http://www.pellarex.it/entity" )]
    public class CategorieArticoliRptEntity : InvioMailBaseReportEntity, ICategorieArticoli
    {
        #region Private property

        /// <summary>
        /// Backing fields for the ten article codes. The constructor assigns nothing, so each stays
        /// null until its property setter runs, and each is read and written only through that
        /// property.
        /// </summary>
        private string mCategoriaMerceologica;
        private string mCategoriaStatistica;
        private string mFamiglia;
        private string mClasse;
        private string mNatura;
        private string mMarca;
        private string mModello;
        private string mCategoriaProvvigioni;
        private string mReparto;
        private string mCategoriaValorizzazione;

        /// <summary>
        /// Both flags start false. Their properties carry Column but no DataParameter, so they
        /// travel in the contract without naming any selection field.
        /// </summary>
        private bool mGerarchiaFamigliaClasseNatura;
        private bool mGerarchiaMarcaModello;

        /// <summary>
        /// The customer classification group is one flag plus macro, main and sub codes. The three
        /// code properties select on STDAnagraficaClienti rather than on the article table.
        /// </summary>
        private bool mGerarchiaCategorieClassificazioniClienti;
        private string mCategoriaClassificazioniClientiMacro;
        private string mCategoriaClassificazioniClienti;
        private string mCategoriaClassificazioniClientiSotto;

        /// <summary>
        /// The supplier classification group mirrors the customer one, but its three code
        /// properties select on STDAnagraficaFornitori.
        /// </summary>
        private bool mGerarchiaCategorieClassificazioniFornitori;
        private string mCategoriaClassificazioniFornitoriMacro;
        private string mCategoriaClassificazioniFornitori;
        private string mCategoriaClassificazioniFornitoriSotto;

        #endregion

        #region Public property

        /// <summary>
        /// Two DataParameter entries put this code in both the LocationParameters and the
        /// RecordSelections groups. The second ties it to field CodMerc of MAGAnagraficaArticoli
        /// with IgnoreIfDefault set, and StringLen declares 10 as its length.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodMerc", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string CategoriaMerceologica
        {
            get { return mCategoriaMerceologica; }

            set
            {
                // The != here is C# string value equality, so assigning an equal string raises
                // nothing. Null and an empty string count as different, so changing null to an
                // empty string fires both notifications.
                if ( mCategoriaMerceologica != value )
                {
                    // Changing is raised while the field still holds the old value and Changed
                    // only after the assignment, so listeners see the value before and after.
                    // Swapping these lines would break that.
                    RaiseNotifyPropertyChanging( "CategoriaMerceologica" );
                    mCategoriaMerceologica = value;
                    RaiseNotifyPropertyChanged( "CategoriaMerceologica" );
                }
            }
        }

        /// <summary>
        /// Same two groups and length as CategoriaMerceologica, selecting on CodStat of
        /// MAGAnagraficaArticoli.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodStat", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string CategoriaStatistica
        {
            get { return mCategoriaStatistica; }

            set
            {
                if ( mCategoriaStatistica != value )
                {
                    RaiseNotifyPropertyChanging( "CategoriaStatistica" );
                    mCategoriaStatistica = value;
                    RaiseNotifyPropertyChanged( "CategoriaStatistica" );
                }
            }
        }

        /// <summary>
        /// Selects on CodFamiglia of MAGAnagraficaArticoli, also appearing in LocationParameters.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodFamiglia", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string Famiglia
        {
            get { return mFamiglia; }

            set
            {
                if ( mFamiglia != value )
                {
                    // Example: setting Famiglia from null to "F01" raises Changing("Famiglia")
                    // while the getter still returns null, then Changed("Famiglia") when it
                    // returns "F01". Setting "F01" a second time skips all three lines.
                    RaiseNotifyPropertyChanging( "Famiglia" );
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged( "Famiglia" );
                }
            }
        }

        /// <summary>
        /// Selects on CodClasse of MAGAnagraficaArticoli, in both groups, with IgnoreIfDefault set.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodClasse", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string Classe
        {
            get { return mClasse; }

            set
            {
                if ( mClasse != value )
                {
                    RaiseNotifyPropertyChanging( "Classe" );
                    mClasse = value;
                    RaiseNotifyPropertyChanged( "Classe" );
                }
            }
        }

        /// <summary>
        /// Selects on CodNatura of MAGAnagraficaArticoli, in both groups, with IgnoreIfDefault set.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodNatura", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string Natura
        {
            get { return mNatura; }

            set
            {
                if ( mNatura != value )
                {
                    RaiseNotifyPropertyChanging( "Natura" );
                    mNatura = value;
                    RaiseNotifyPropertyChanged( "Natura" );
                }
            }
        }

        /// <summary>
        /// Selects on CodMarca of MAGAnagraficaArticoli, in both groups, with IgnoreIfDefault set.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodMarca", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string Marca
        {
            get { return mMarca; }

            set
            {
                if ( mMarca != value )
                {
                    RaiseNotifyPropertyChanging( "Marca" );
                    mMarca = value;
                    RaiseNotifyPropertyChanged( "Marca" );
                }
            }
        }

        /// <summary>
        /// Selects on CodModello of MAGAnagraficaArticoli, in both groups, with IgnoreIfDefault
        /// set.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodModello", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string Modello
        {
            get { return mModello; }

            set
            {
                if ( mModello != value )
                {
                    RaiseNotifyPropertyChanging( "Modello" );
                    mModello = value;
                    RaiseNotifyPropertyChanged( "Modello" );
                }
            }
        }

        /// <summary>
        /// The property name and the field differ here: the selection field is CodCatProvvArt of
        /// MAGAnagraficaArticoli.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodCatProvvArt", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string CategoriaProvvigioni
        {
            get { return mCategoriaProvvigioni; }

            set
            {
                if ( mCategoriaProvvigioni != value )
                {
                    RaiseNotifyPropertyChanging( "CategoriaProvvigioni" );
                    mCategoriaProvvigioni = value;
                    RaiseNotifyPropertyChanged( "CategoriaProvvigioni" );
                }
            }
        }

        /// <summary>
        /// Selects on CodReparto of MAGAnagraficaArticoli, in both groups, with IgnoreIfDefault
        /// set.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodReparto", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string Reparto
        {
            get { return mReparto; }

            set
            {
                if ( mReparto != value )
                {
                    RaiseNotifyPropertyChanging( "Reparto" );
                    mReparto = value;
                    RaiseNotifyPropertyChanged( "Reparto" );
                }
            }
        }

        /// <summary>
        /// The selection field is CodCategoriaVal of MAGAnagraficaArticoli, and it is the last of
        /// the ten article codes that also join LocationParameters.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "LocationParameters" )]
        [DataParameter( Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodCategoriaVal", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string CategoriaValorizzazione
        {
            get { return mCategoriaValorizzazione; }

            set
            {
                if ( mCategoriaValorizzazione != value )
                {
                    RaiseNotifyPropertyChanging( "CategoriaValorizzazione" );
                    mCategoriaValorizzazione = value;
                    RaiseNotifyPropertyChanged( "CategoriaValorizzazione" );
                }
            }
        }

        /// <summary>
        /// Column names this flag GerarchiaFamigliaClasseNatura. Without a DataParameter it adds no
        /// RecordSelections entry, whatever its value.
        /// </summary>
        [DataMember]
        [Column( Name = "GerarchiaFamigliaClasseNatura" )]
        public bool GerarchiaFamigliaClasseNatura
        {
            get { return mGerarchiaFamigliaClasseNatura; }

            set
            {
                if ( mGerarchiaFamigliaClasseNatura != value )
                {
                    RaiseNotifyPropertyChanging( "GerarchiaFamigliaClasseNatura" );
                    mGerarchiaFamigliaClasseNatura = value;
                    RaiseNotifyPropertyChanged( "GerarchiaFamigliaClasseNatura" );
                }
            }
        }

        /// <summary>
        /// Like the previous flag, this one has a Column name and no DataParameter, so it
        /// contributes no selection field of its own.
        /// </summary>
        [DataMember]
        [Column( Name = "GerarchiaMarcaModello" )]
        public bool GerarchiaMarcaModello
        {
            get { return mGerarchiaMarcaModello; }

            set
            {
                if ( mGerarchiaMarcaModello != value )
                {
                    RaiseNotifyPropertyChanging( "GerarchiaMarcaModello" );
                    mGerarchiaMarcaModello = value;
                    RaiseNotifyPropertyChanged( "GerarchiaMarcaModello" );
                }
            }
        }

        /// <summary>
        /// This flag carries only DataMember, with no Column and no DataParameter.
        /// </summary>
        [DataMember]
        public bool GerarchiaCategorieClassificazioniClienti
        {
            get { return mGerarchiaCategorieClassificazioniClienti; }

            set
            {
                if ( mGerarchiaCategorieClassificazioniClienti != value )
                {
                    RaiseNotifyPropertyChanging( "GerarchiaCategorieClassificazioniClienti" );
                    mGerarchiaCategorieClassificazioniClienti = value;
                    RaiseNotifyPropertyChanged( "GerarchiaCategorieClassificazioniClienti" );
                }
            }
        }

        /// <summary>
        /// This code is in RecordSelections only, not LocationParameters. Its table is
        /// STDAnagraficaClienti, and the Column name matches the selection field
        /// CodCatClassificazioniClientiMacro.
        /// </summary>
        [DataMember]
        [Column( Name = "CodCatClassificazioniClientiMacro" )]
        [DataParameter( Group = "RecordSelections", TableName = "STDAnagraficaClienti", FieldName = "CodCatClassificazioniClientiMacro", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen( 10 )]
        public string CategoriaClassificazioniClientiMacro
        {
            get { return mCategoriaClassificazioniClientiMacro; }

            set
            {
                if ( mCategoriaClassificazioniClientiMacro != value )
                {
                    RaiseNotifyPropertyChanging( "CategoriaClassificazioniClientiMacro" );
                    mCategoriaClassificazioniClientiMacro = value;
                    RaiseNotifyPropertyChanged( "CategoriaClassificazioniClientiMacro" );
                }
            }
        }

        /// <summary>
        /// The main customer classification code maps to field CodCatClassificazioniClienti of
        /// STDAnagraficaClienti, with IgnoreIfDefault set.
        /// </summary>
        [DataMember]
        [Column( Name = "CodCatClassificazioniClienti" )]
        [DataParameter(Group = "RecordSelections", TableName = "STDAnagraficaClienti", FieldName = "CodCatClassificazioniClienti", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen( 10 )]
        public string CategoriaClassificazioniClienti
        {
            get { return mCategoriaClassificazioniClienti; }

            set
            {
                if ( mCategoriaClassificazioniClienti != value )
                {
                    RaiseNotifyPropertyChanging( "CategoriaClassificazioniClienti" );
                    mCategoriaClassificazioniClienti = value;
                    RaiseNotifyPropertyChanged( "CategoriaClassificazioniClienti" );
                }
            }
        }

        /// <summary>
        /// The sub level of the customer classification maps to CodCatClassificazioniClientiSotto
        /// of STDAnagraficaClienti.
        /// </summary>
        [DataMember]
        [Column( Name = "CodCatClassificazioniClientiSotto" )]
        [DataParameter(Group = "RecordSelections", TableName = "STDAnagraficaClienti", FieldName = "CodCatClassificazioniClientiSotto", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen( 10 )]
        public string CategoriaClassificazioniClientiSotto
        {
            get { return mCategoriaClassificazioniClientiSotto; }

            set
            {
                if ( mCategoriaClassificazioniClientiSotto != value )
                {
                    RaiseNotifyPropertyChanging( "CategoriaClassificazioniClientiSotto" );
                    mCategoriaClassificazioniClientiSotto = value;
                    RaiseNotifyPropertyChanged( "CategoriaClassificazioniClientiSotto" );
                }
            }
        }

        /// <summary>
        /// Like the customer flag, this one has only DataMember and no selection mapping.
        /// </summary>
        [DataMember]
        public bool GerarchiaCategorieClassificazioniFornitori
        {
            get { return mGerarchiaCategorieClassificazioniFornitori; }

            set
            {
                if ( mGerarchiaCategorieClassificazioniFornitori != value )
                {
                    RaiseNotifyPropertyChanging( "GerarchiaCategorieClassificazioniFornitori" );
                    mGerarchiaCategorieClassificazioniFornitori = value;
                    RaiseNotifyPropertyChanged( "GerarchiaCategorieClassificazioniFornitori" );
                }
            }
        }

        /// <summary>
        /// The macro supplier code has both a Column name and a RecordSelections entry on
        /// STDAnagraficaFornitori.
        /// </summary>
        [DataMember]
        [Column( Name = "CodCatClassificazioniFornitoriMacro" )]
        [DataParameter( Group = "RecordSelections", TableName = "STDAnagraficaFornitori", FieldName = "CodCatClassificazioniFornitoriMacro", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string CategoriaClassificazioniFornitoriMacro
        {
            get { return mCategoriaClassificazioniFornitoriMacro; }

            set
            {
                if ( mCategoriaClassificazioniFornitoriMacro != value )
                {
                    RaiseNotifyPropertyChanging( "CategoriaClassificazioniFornitoriMacro" );
                    mCategoriaClassificazioniFornitoriMacro = value;
                    RaiseNotifyPropertyChanged( "CategoriaClassificazioniFornitoriMacro" );
                }
            }
        }

        /// <summary>
        /// Carries DataMember and a RecordSelections entry for CodCatClassificazioniFornitori of
        /// STDAnagraficaFornitori, without a Column attribute.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "RecordSelections", TableName = "STDAnagraficaFornitori", FieldName = "CodCatClassificazioniFornitori", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string CategoriaClassificazioniFornitori
        {
            get { return mCategoriaClassificazioniFornitori; }

            set
            {
                if ( mCategoriaClassificazioniFornitori != value )
                {
                    RaiseNotifyPropertyChanging( "CategoriaClassificazioniFornitori" );
                    mCategoriaClassificazioniFornitori = value;
                    RaiseNotifyPropertyChanged( "CategoriaClassificazioniFornitori" );
                }
            }
        }

        /// <summary>
        /// The sub level maps to CodCatClassificazioniFornitoriSotto of STDAnagraficaFornitori,
        /// again with IgnoreIfDefault set.
        /// </summary>
        [DataMember]
        [DataParameter( Group = "RecordSelections", TableName = "STDAnagraficaFornitori", FieldName = "CodCatClassificazioniFornitoriSotto", Operator = Operator.Equal, IgnoreIfDefault = true )]
        [StringLen( 10 )]
        public string CategoriaClassificazioniFornitoriSotto
        {
            get { return mCategoriaClassificazioniFornitoriSotto; }

            set
            {
                if ( mCategoriaClassificazioniFornitoriSotto != value )
                {
                    RaiseNotifyPropertyChanging( "CategoriaClassificazioniFornitoriSotto" );
                    mCategoriaClassificazioniFornitoriSotto = value;
                    RaiseNotifyPropertyChanged( "CategoriaClassificazioniFornitoriSotto" );
                }
            }
        }

        #endregion

        /// <summary>
        /// Sets nothing, so a new instance has every code null and every flag false. The first
        /// assignment of any non-null code therefore raises both notifications.
        /// </summary>
        public CategorieArticoliRptEntity()
		{			
		}
    }
}
