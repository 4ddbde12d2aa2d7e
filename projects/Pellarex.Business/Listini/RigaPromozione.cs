/*
 * Holds one promotion row as a flat record of 42 change-notifying properties, each backed by its
 * own private field. Each property carries a short serialized name from RP1 to RP42 and a column
 * name. Every setter raises a changing and a changed notification around a real change of value,
 * using RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged from AbstractTempTableItem.
 * Most codes (customer category, country, area, article, product categories, price list) sit
 * beside a separate description string, and the class keeps none of these pairs consistent, so
 * whatever fills the row must set both.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Listini
{
    /// <summary>
    /// There is no constructor of its own, so a new row starts with every id at 0, every enum at
    /// its zero value and every string null until a caller sets it.
    /// </summary>
    public class RigaPromozione : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields, one per property. Only the setters below write them, so assigning a
        /// field directly inside this class would skip the change notifications.
        /// </summary>
        private int mIdPromozione;
        private int mIdRiga;
        private TipoAnagrafica mTipoAnagrafica;
        private string mCategoriaAnagrafica;
        private string mDescrizioneCategoriaAnagrafica;
        private string mNazione;
        private string mDescrizioneNazione;
        private TipoListino mTipoListino;
        private string mArea;
        private string mDescrizioneArea;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private int mIdListino;
        private string mDescrizioneListino;
        private TipoArticolo mTipoArticolo;
        private string mArticolo;
        private string mDescrizioneArticolo;
        private string mCategoriaMerceologica;
        private string mDescrizioneCategoriaMerceologica;
        private string mCategoriaStatistica;
        private string mDescrizioneCategoriaStatistica;
        private string mCategoriaValorizzazione;
        private string mDescrizioneCategoriaValorizzazione;
        private string mCategoriaProvvigioneArticolo;
        private string mDescrizioneCategoriaProvvigioneArticolo;
        private string mReparto;
        private string mDescrizioneReparto;
        private string mFamiglia;
        private string mDescrizioneFamiglia;
        private string mClasse;
        private string mDescrizioneClasse;
        private string mNatura;
        private string mDescrizioneNatura;
        private string mMarca;
        private string mDescrizioneMarca;
        private string mModello;
        private string mDescrizioneModello;
        private string mCategoriaScontoArticolo;
        private string mDescrizioneCategoriaScontoArticolo;
        private string mCategoriaListino;
        private int mIdListinoAcquisto;
        private string mDescrizioneListinoFornitore;

        /// <summary>
        /// RP1 is the name this value is serialized under, and Column gives the stored column. Both
        /// are separate from the property name, so the property can be renamed freely. Changing
        /// either attribute value would stop data already written under the old name from mapping
        /// onto this property.
        /// </summary>
        [DataMember(Name = "RP1")]
        [Column(Name="IdPromozione")]
        public int IdPromozione 
        {
            // Returns the field as is; no getter in this class computes, loads or defaults
            // anything.
            get { return mIdPromozione; }
            set
            {
                // The equality guard makes repeated assignment harmless: setting IdPromozione to 7
                // when it already holds 7 skips the write and both notifications, so only real
                // changes are reported.
                if(mIdPromozione != value)
                {
                    // Changing is raised before the field is written, so anything run from that
                    // call that reads IdPromozione still sees the old value. The literal must
                    // equal the property name, and the compiler does not check that string.
                    RaiseNotifyPropertyChanging("IdPromozione");
                    mIdPromozione = value;
                    // Changed comes after the write, so by then the getter returns the new value.
                    // If the changing call throws, the field keeps its old value and no changed
                    // call is made.
                    RaiseNotifyPropertyChanged("IdPromozione");
                }
            }
        }

        /// <summary>
        /// IdRiga is a plain int. Nothing here checks that it is unique within IdPromozione or
        /// non-zero, and 0 is both the default and a value the setter accepts.
        /// </summary>
        [DataMember(Name = "RP2")]
        [Column(Name="IdRiga")]
        public int IdRiga 
        {
            get { return mIdRiga; }
            set
            {
                if(mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// The guard compares the enum by its underlying number, so a value cast from an undefined
        /// number is stored and notified like any other.
        /// </summary>
        [DataMember(Name = "RP3")]
        [Column(Name="TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica 
        {
            get { return mTipoAnagrafica; }
            set
            {
                if(mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// The property and its column have different names: CategoriaAnagrafica is stored as
        /// CodCatAnagrafica, so mappings written against the column must use the Cod name.
        /// StringLen declares 10 here against 50 for the matching description, and this setter
        /// neither trims nor rejects a longer value.
        /// </summary>
        [DataMember(Name = "RP4")]
        [Column(Name="CodCatAnagrafica")]
        [StringLen(10)]
        public string CategoriaAnagrafica 
        {
            get { return mCategoriaAnagrafica; }
            set
            {
                // String != compares contents, not references, and handles null. Going from null
                // to null raises nothing, while going from null to any non-null string counts as a
                // change and raises both notifications.
                if(mCategoriaAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaAnagrafica");
                    mCategoriaAnagrafica = value;
                    RaiseNotifyPropertyChanged("CategoriaAnagrafica");
                }
            }
        }

        /// <summary>
        /// This is the description paired with CategoriaAnagrafica. Setting the code does not
        /// update it, so a row can carry a code with a stale or missing description.
        /// </summary>
        [DataMember(Name = "RP5")]
        [Column(Name="DescrizioneCategoriaAnagrafica")]
        [StringLen(50)]
        public string DescrizioneCategoriaAnagrafica 
        {
            get { return mDescrizioneCategoriaAnagrafica; }
            set
            {
                if(mDescrizioneCategoriaAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCategoriaAnagrafica");
                    mDescrizioneCategoriaAnagrafica = value;
                    RaiseNotifyPropertyChanged("DescrizioneCategoriaAnagrafica");
                }
            }
        }

        /// <summary>
        /// Nazione is stored in CodNazione. The same layout, a code with declared length 10
        /// followed by a description with 50, repeats for Area, CategoriaMerceologica,
        /// CategoriaStatistica, CategoriaValorizzazione, CategoriaProvvigioneArticolo, Reparto,
        /// Famiglia, Classe, Natura, Marca, Modello and CategoriaScontoArticolo.
        /// </summary>
        [DataMember(Name = "RP6")]
        [Column(Name="CodNazione")]
        [StringLen(10)]
        public string Nazione 
        {
            get { return mNazione; }
            set
            {
                if(mNazione != value)
                {
                    RaiseNotifyPropertyChanging("Nazione");
                    mNazione = value;
                    RaiseNotifyPropertyChanged("Nazione");
                }
            }
        }

        [DataMember(Name = "RP7")]
        [Column(Name="DescrizioneNazione")]
        [StringLen(50)]
        public string DescrizioneNazione 
        {
            get { return mDescrizioneNazione; }
            set
            {
                if(mDescrizioneNazione != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneNazione");
                    mDescrizioneNazione = value;
                    RaiseNotifyPropertyChanged("DescrizioneNazione");
                }
            }
        }

        /// <summary>
        /// TipoListino is stored per row and is independent of IdListino. This class does not check
        /// that the referenced price list actually has this type.
        /// </summary>
        [DataMember(Name = "RP8")]
        [Column(Name="TipoListino")]
        public TipoListino TipoListino 
        {
            get { return mTipoListino; }
            set
            {
                if(mTipoListino != value)
                {
                    RaiseNotifyPropertyChanging("TipoListino");
                    mTipoListino = value;
                    RaiseNotifyPropertyChanged("TipoListino");
                }
            }
        }

        /// <summary>
        /// Area maps to column CodArea. Like every code string here it has no default, so an unset
        /// Area is null and differs from any non-null value assigned to it.
        /// </summary>
        [DataMember(Name = "RP9")]
        [Column(Name="CodArea")]
        [StringLen(10)]
        public string Area 
        {
            get { return mArea; }
            set
            {
                if(mArea != value)
                {
                    RaiseNotifyPropertyChanging("Area");
                    mArea = value;
                    RaiseNotifyPropertyChanged("Area");
                }
            }
        }

        [DataMember(Name = "RP10")]
        [Column(Name="DescrizioneArea")]
        [StringLen(50)]
        public string DescrizioneArea 
        {
            get { return mDescrizioneArea; }
            set
            {
                if(mDescrizioneArea != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneArea");
                    mDescrizioneArea = value;
                    RaiseNotifyPropertyChanged("DescrizioneArea");
                }
            }
        }

        /// <summary>
        /// This property uses the same column name as Listino.IdAnagrafica. Here it is a plain int
        /// with 0 as the unset value, and changing it does not load or refresh RagioneSociale.
        /// </summary>
        [DataMember(Name = "RP11")]
        [Column(Name="IdAnagrafica")]
        public int IdAnagrafica 
        {
            get { return mIdAnagrafica; }
            set
            {
                if(mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// RagioneSociale declares 80, the only length of that size in the class.
        /// </summary>
        [DataMember(Name = "RP12")]
        [Column(Name="RagioneSociale")]
        [StringLen(80)]
        public string RagioneSociale 
        {
            get { return mRagioneSociale; }
            set
            {
                if(mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// IdListino and DescrizioneListino mirror Listino.IdListino and Listino.Descrizione. The
        /// description column here, DescrizioneListino, is the same column Listino maps for its
        /// Descrizione property.
        /// </summary>
        [DataMember(Name = "RP13")]
        [Column(Name="IdListino")]
        public int IdListino 
        {
            get { return mIdListino; }
            set
            {
                if(mIdListino != value)
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        [DataMember(Name = "RP14")]
        [Column(Name="DescrizioneListino")]
        [StringLen(50)]
        public string DescrizioneListino 
        {
            get { return mDescrizioneListino; }
            set
            {
                if(mDescrizioneListino != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneListino");
                    mDescrizioneListino = value;
                    RaiseNotifyPropertyChanged("DescrizioneListino");
                }
            }
        }

        /// <summary>
        /// TipoArticolo is set independently of Articolo; nothing in the row ties the enum to the
        /// code.
        /// </summary>
        [DataMember(Name = "RP15")]
        [Column(Name="TipoArticolo")]
        public TipoArticolo TipoArticolo 
        {
            get { return mTipoArticolo; }
            set
            {
                if(mTipoArticolo != value)
                {
                    RaiseNotifyPropertyChanging("TipoArticolo");
                    mTipoArticolo = value;
                    RaiseNotifyPropertyChanged("TipoArticolo");
                }
            }
        }

        /// <summary>
        /// Articolo is serialized as RP42 even though it sits between RP15 and RP16, because the
        /// name, not the position in the class, identifies it. Renumbering it to restore the
        /// sequence would change its serialized name. Its column is CodArt and its declared length
        /// is 50, unlike the 10 of every other code string.
        /// </summary>
        [DataMember(Name = "RP42")]
        [Column(Name="CodArt")]
        [StringLen(50)]
        public string Articolo 
        {
            get { return mArticolo; }
            set
            {
                if(mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// DescrizioneArticolo declares 1024, the largest length in the class, compared with 50 for
        /// every other description.
        /// </summary>
        [DataMember(Name = "RP16")]
        [Column(Name="DescrizioneArticolo")]
        [StringLen(1024)]
        public string DescrizioneArticolo 
        {
            get { return mDescrizioneArticolo; }
            set
            {
                if(mDescrizioneArticolo != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneArticolo");
                    mDescrizioneArticolo = value;
                    RaiseNotifyPropertyChanged("DescrizioneArticolo");
                }
            }
        }

        /// <summary>
        /// CategoriaMerceologica maps to CodCatMerc. The column names in this block (CodCatMerc,
        /// CodCatStat, CodCategoriaVal, CodCatProvvArt) are abbreviated in different ways, so each
        /// must be copied exactly when mapping.
        /// </summary>
        [DataMember(Name = "RP17")]
        [Column(Name="CodCatMerc")]
        [StringLen(10)]
        public string CategoriaMerceologica 
        {
            get { return mCategoriaMerceologica; }
            set
            {
                if(mCategoriaMerceologica != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    mCategoriaMerceologica = value;
                    RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }

        [DataMember(Name = "RP18")]
        [Column(Name="DescrizioneCategoriaMerceologica")]
        [StringLen(50)]
        public string DescrizioneCategoriaMerceologica 
        {
            get { return mDescrizioneCategoriaMerceologica; }
            set
            {
                if(mDescrizioneCategoriaMerceologica != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCategoriaMerceologica");
                    mDescrizioneCategoriaMerceologica = value;
                    RaiseNotifyPropertyChanged("DescrizioneCategoriaMerceologica");
                }
            }
        }

        [DataMember(Name = "RP19")]
        [Column(Name="CodCatStat")]
        [StringLen(10)]
        public string CategoriaStatistica 
        {
            get { return mCategoriaStatistica; }
            set
            {
                if(mCategoriaStatistica != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaStatistica");
                    mCategoriaStatistica = value;
                    RaiseNotifyPropertyChanged("CategoriaStatistica");
                }
            }
        }

        [DataMember(Name = "RP20")]
        [Column(Name="DescrizioneCategoriaStatistica")]
        [StringLen(50)]
        public string DescrizioneCategoriaStatistica 
        {
            get { return mDescrizioneCategoriaStatistica; }
            set
            {
                if(mDescrizioneCategoriaStatistica != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCategoriaStatistica");
                    mDescrizioneCategoriaStatistica = value;
                    RaiseNotifyPropertyChanged("DescrizioneCategoriaStatistica");
                }
            }
        }

        /// <summary>
        /// CategoriaValorizzazione is the only one of these codes whose column spells Categoria in
        /// full, CodCategoriaVal, so it cannot be inferred from its neighbours' abbreviations.
        /// </summary>
        [DataMember(Name = "RP21")]
        [Column(Name="CodCategoriaVal")]
        [StringLen(10)]
        public string CategoriaValorizzazione 
        {
            get { return mCategoriaValorizzazione; }
            set
            {
                if(mCategoriaValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaValorizzazione");
                    mCategoriaValorizzazione = value;
                    RaiseNotifyPropertyChanged("CategoriaValorizzazione");
                }
            }
        }

        [DataMember(Name = "RP22")]
        [Column(Name="DescrizioneCategoriaValorizzazione")]
        [StringLen(50)]
        public string DescrizioneCategoriaValorizzazione 
        {
            get { return mDescrizioneCategoriaValorizzazione; }
            set
            {
                if(mDescrizioneCategoriaValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCategoriaValorizzazione");
                    mDescrizioneCategoriaValorizzazione = value;
                    RaiseNotifyPropertyChanged("DescrizioneCategoriaValorizzazione");
                }
            }
        }

        /// <summary>
        /// CategoriaProvvigioneArticolo and its description are plain data; nothing in this row
        /// reads them to compute any other value.
        /// </summary>
        [DataMember(Name = "RP23")]
        [Column(Name="CodCatProvvArt")]
        [StringLen(10)]
        public string CategoriaProvvigioneArticolo 
        {
            get { return mCategoriaProvvigioneArticolo; }
            set
            {
                if(mCategoriaProvvigioneArticolo != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaProvvigioneArticolo");
                    mCategoriaProvvigioneArticolo = value;
                    RaiseNotifyPropertyChanged("CategoriaProvvigioneArticolo");
                }
            }
        }

        [DataMember(Name = "RP24")]
        [Column(Name="DescrizioneCategoriaProvvigioneArticolo")]
        [StringLen(50)]
        public string DescrizioneCategoriaProvvigioneArticolo 
        {
            get { return mDescrizioneCategoriaProvvigioneArticolo; }
            set
            {
                if(mDescrizioneCategoriaProvvigioneArticolo != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCategoriaProvvigioneArticolo");
                    mDescrizioneCategoriaProvvigioneArticolo = value;
                    RaiseNotifyPropertyChanged("DescrizioneCategoriaProvvigioneArticolo");
                }
            }
        }

        /// <summary>
        /// Reparto, Famiglia, Classe, Natura, Marca and Modello each map to Cod plus the property
        /// name, as Nazione and Area do.
        /// </summary>
        [DataMember(Name = "RP25")]
        [Column(Name="CodReparto")]
        [StringLen(10)]
        public string Reparto 
        {
            get { return mReparto; }
            set
            {
                if(mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        [DataMember(Name = "RP26")]
        [Column(Name="DescrizioneReparto")]
        [StringLen(50)]
        public string DescrizioneReparto 
        {
            get { return mDescrizioneReparto; }
            set
            {
                if(mDescrizioneReparto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneReparto");
                    mDescrizioneReparto = value;
                    RaiseNotifyPropertyChanged("DescrizioneReparto");
                }
            }
        }

        [DataMember(Name = "RP27")]
        [Column(Name="CodFamiglia")]
        [StringLen(10)]
        public string Famiglia 
        {
            get { return mFamiglia; }
            set
            {
                if(mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        [DataMember(Name = "RP28")]
        [Column(Name="DescrizioneFamiglia")]
        [StringLen(50)]
        public string DescrizioneFamiglia 
        {
            get { return mDescrizioneFamiglia; }
            set
            {
                if(mDescrizioneFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneFamiglia");
                    mDescrizioneFamiglia = value;
                    RaiseNotifyPropertyChanged("DescrizioneFamiglia");
                }
            }
        }

        [DataMember(Name = "RP29")]
        [Column(Name="CodClasse")]
        [StringLen(10)]
        public string Classe 
        {
            get { return mClasse; }
            set
            {
                if(mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember(Name = "RP30")]
        [Column(Name="DescrizioneClasse")]
        [StringLen(50)]
        public string DescrizioneClasse 
        {
            get { return mDescrizioneClasse; }
            set
            {
                if(mDescrizioneClasse != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneClasse");
                    mDescrizioneClasse = value;
                    RaiseNotifyPropertyChanged("DescrizioneClasse");
                }
            }
        }

        [DataMember(Name = "RP31")]
        [Column(Name="CodNatura")]
        [StringLen(10)]
        public string Natura 
        {
            get { return mNatura; }
            set
            {
                if(mNatura != value)
                {
                    RaiseNotifyPropertyChanging("Natura");
                    mNatura = value;
                    RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

        [DataMember(Name = "RP32")]
        [Column(Name="DescrizioneNatura")]
        [StringLen(50)]
        public string DescrizioneNatura 
        {
            get { return mDescrizioneNatura; }
            set
            {
                if(mDescrizioneNatura != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneNatura");
                    mDescrizioneNatura = value;
                    RaiseNotifyPropertyChanged("DescrizioneNatura");
                }
            }
        }

        [DataMember(Name = "RP33")]
        [Column(Name="CodMarca")]
        [StringLen(10)]
        public string Marca 
        {
            get { return mMarca; }
            set
            {
                if(mMarca != value)
                {
                    RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        [DataMember(Name = "RP34")]
        [Column(Name="DescrizioneMarca")]
        [StringLen(50)]
        public string DescrizioneMarca 
        {
            get { return mDescrizioneMarca; }
            set
            {
                if(mDescrizioneMarca != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneMarca");
                    mDescrizioneMarca = value;
                    RaiseNotifyPropertyChanged("DescrizioneMarca");
                }
            }
        }

        [DataMember(Name = "RP35")]
        [Column(Name="CodModello")]
        [StringLen(10)]
        public string Modello 
        {
            get { return mModello; }
            set
            {
                if(mModello != value)
                {
                    RaiseNotifyPropertyChanging("Modello");
                    mModello = value;
                    RaiseNotifyPropertyChanged("Modello");
                }
            }
        }

        [DataMember(Name = "RP36")]
        [Column(Name="DescrizioneModello")]
        [StringLen(50)]
        public string DescrizioneModello 
        {
            get { return mDescrizioneModello; }
            set
            {
                if(mDescrizioneModello != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneModello");
                    mDescrizioneModello = value;
                    RaiseNotifyPropertyChanged("DescrizioneModello");
                }
            }
        }

        /// <summary>
        /// CategoriaScontoArticolo is stored as CodCatScontoArt, which abbreviates both Categoria
        /// and Articolo.
        /// </summary>
        [DataMember(Name = "RP37")]
        [Column(Name="CodCatScontoArt")]
        [StringLen(10)]
        public string CategoriaScontoArticolo 
        {
            get { return mCategoriaScontoArticolo; }
            set
            {
                if(mCategoriaScontoArticolo != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaScontoArticolo");
                    mCategoriaScontoArticolo = value;
                    RaiseNotifyPropertyChanged("CategoriaScontoArticolo");
                }
            }
        }

        [DataMember(Name = "RP38")]
        [Column(Name="DescrizioneCategoriaScontoArticolo")]
        [StringLen(50)]
        public string DescrizioneCategoriaScontoArticolo 
        {
            get { return mDescrizioneCategoriaScontoArticolo; }
            set
            {
                if(mDescrizioneCategoriaScontoArticolo != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCategoriaScontoArticolo");
                    mDescrizioneCategoriaScontoArticolo = value;
                    RaiseNotifyPropertyChanged("DescrizioneCategoriaScontoArticolo");
                }
            }
        }

        /// <summary>
        /// CategoriaListino uses the same column name, CodCatListino, as Listino.CodCatListino. It
        /// is the only category code here with no matching description property.
        /// </summary>
        [DataMember(Name = "RP39")]
        [Column(Name="CodCatListino")]
        [StringLen(10)]
        public string CategoriaListino 
        {
            get { return mCategoriaListino; }
            set
            {
                if(mCategoriaListino != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaListino");
                    mCategoriaListino = value;
                    RaiseNotifyPropertyChanged("CategoriaListino");
                }
            }
        }

        /// <summary>
        /// IdListinoAcquisto is a second price list id kept beside IdListino, and nothing here
        /// relates the two. Its label is held in DescrizioneListinoFornitore rather than in a
        /// property named after it.
        /// </summary>
        [DataMember(Name = "RP40")]
        [Column(Name="IdListinoAcquisto")]
        public int IdListinoAcquisto 
        {
            get { return mIdListinoAcquisto; }
            set
            {
                if(mIdListinoAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("IdListinoAcquisto");
                    mIdListinoAcquisto = value;
                    RaiseNotifyPropertyChanged("IdListinoAcquisto");
                }
            }
        }

        /// <summary>
        /// DescrizioneListinoFornitore is RP41. With Articolo at RP42, the serialized names run
        /// from RP1 to RP42 with none repeated, so a new property needs a name not yet used, such
        /// as RP43.
        /// </summary>
        [DataMember(Name = "RP41")]
        [Column(Name="DescrizioneListinoFornitore")]
        [StringLen(50)]
        public string DescrizioneListinoFornitore 
        {
            get { return mDescrizioneListinoFornitore; }
            set
            {
                // This is the same guard, changing, write, changed sequence as every other setter.
                // A new property should copy it whole, because leaving out the guard would raise
                // notifications on every assignment, even of an unchanged value.
                if(mDescrizioneListinoFornitore != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneListinoFornitore");
                    mDescrizioneListinoFornitore = value;
                    RaiseNotifyPropertyChanged("DescrizioneListinoFornitore");
                }
            }
        }
    }
}
