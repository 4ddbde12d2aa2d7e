/*
 * Maps a product category record to table columns. It holds the category code, a description, a
 * flag, and default account codes and descriptions for sales and purchases. Each property
 * serializes under a short CMnn name. The type is marked cachable for the CategorieMerceologiche
 * card item.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[] { "CategorieMerceologiche" })]
    public class CategoriaMerceologica : EntityDataInfoBase
    {
        #region ctor

        public CategoriaMerceologica()
            : base()
        {
        }

        #endregion
        #region Codicecategoria

        // Wire names CM01 to CM11 are set explicitly. Renaming a property keeps the serialized
        // form, but changing a Name changes it.
        [DataMember(Name="CM01")]
        [Column(Name="CodCatMerc")]
        public System.String Codicecategoria
        {
            get;
            set;
        }

        #endregion
        #region Descrizione

        [DataMember(Name="CM02")]
        [Column(Name="Descrizione")]
        public System.String Descrizione
        {
            get;
            set;
        }

        #endregion
        #region FlagAzure

        [DataMember(Name = "CM03")]
        [Column(Name = "FlagAzure")]
        public System.Boolean FlagAzure
        {
            get;
            set;
        }

        #endregion
        #region CodContoANAVenComDefault

        [DataMember(Name = "CM04")]
        [Column(Name = "CodContoANAVenComDefault")]
        public System.String CodContoANAVenComDefault
        {
            get;
            set;
        }

        #endregion
        #region DescrizioneANAVenComDefault

        // Property and column names differ here. The property is DescrizioneContoANAVenComDefault
        // and the column is DescrizioneANAVenComDefault, and the Column attribute names the
        // column.
        [DataMember(Name = "CM05")]
        [Column(Name = "DescrizioneANAVenComDefault")]
        public System.String DescrizioneContoANAVenComDefault
        {
            get;
            set;
        }

        #endregion
        #region CodContoANAAcqComDefault

        [DataMember(Name = "CM06")]
        [Column(Name = "CodContoANAAcqComDefault")]
        public System.String CodContoANAAcqComDefault
        {
            get;
            set;
        }

        #endregion
        #region DescrizioneContoANAComAcq

        // The column name DescrizioneContoANAComAcq does not follow the property name, so anything
        // addressing the column must use that name.
        [DataMember(Name = "CM07")]
        [Column(Name = "DescrizioneContoANAComAcq")]
        public System.String DescrizioneCodContoANAAcqComDefault
        {
            get;
            set;
        }

        #endregion
        #region CodContoANAAcqCdcDefault

        [DataMember(Name = "CM08")]
        [Column(Name = "CodContoANAAcqCdcDefault")]
        public System.String CodContoANAAcqCdcDefault
        {
            get;
            set;
        }

        #endregion
        #region DescrizioneContoANACdcAcq

        // As above, the column DescrizioneContoANACdcAcq differs from the property name.
        [DataMember(Name = "CM09")]
        [Column(Name = "DescrizioneContoANACdcAcq")]
        public System.String DescrizioneCodContoANAAcqCdcDefault
        {
            get;
            set;
        }

        #endregion
        #region CodContoANAVenCdcDefault

        [DataMember(Name = "CM10")]
        [Column(Name = "CodContoANAVenCdcDefault")]
        public System.String CodContoANAVenCdcDefault
        {
            get;
            set;
        }

        #endregion
        #region DescrizioneCodContoANAVenCdcDefault

        [DataMember(Name = "CM11")]
        [Column(Name = "DescrizioneCodContoANAVenCdcDefault")]
        public System.String DescrizioneCodContoANAVenCdcDefault
        {
            get;
            set;
        }

        #endregion


    }
}
