/*
 * Describes one availability detail row for an article in a deposit. The row is broken down by
 * lot, serial number, four location coordinates, five variants, an attribute, and a job with
 * sub-job. It carries five quantity figures and extra attribute slots of text, number, date and
 * boolean type, whose setters are protected. GetKey joins the lot, serial, coordinate and variant
 * ids into one underscore-separated string. Article, deposit, attribute and job are left out of
 * that key.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaDisponibileDettaglio : EntityDataInfoBase
    {
        #region ctor

        public RigaDisponibileDettaglio()
            : base()
        {
        }

        #endregion
        #region Articolo

        /// <summary>
        /// Article and deposit map to CodArt and CodDep but are not part of GetKey. Two rows for
        /// different articles or deposits with the same ids therefore produce the same key.
        /// </summary>
        [DataMember]
        [Column(Name="CodArt")]
        public System.String Articolo
        {
            get;set;

        }

        #endregion
        #region Deposito

        [DataMember]
        [Column(Name="CodDep")]
        public System.String Deposito
        {
            get;set;

        }

        #endregion
        #region IdLotto

        /// <summary>
        /// Int32 ids default to 0 when not set, and a 0 is written into the key like any other
        /// value.
        /// </summary>
        [DataMember]
        [Column(Name="IdLotto")]
        public System.Int32 IdLotto
        {
            get;set;

        }

        #endregion
        #region IdMatricola

        /// <summary>
        /// IdMatricola is the numeric id used in GetKey. The Matricola string below maps to its own
        /// column and takes no part in the key.
        /// </summary>
        [DataMember]
        [Column(Name="IdMatricola")]
        public System.Int32 IdMatricola
        {
            get;set;

        }

        #endregion
        #region Matricola

        [DataMember]
        [Column(Name="Matricola")]
        public System.String Matricola
        {
            get;set;

        }

        #endregion
        #region IdCoordinataX

        /// <summary>
        /// There are four coordinates, X, Y, Z and W. Each is a separate Int32 column and a segment
        /// of the key, in that order.
        /// </summary>
        [DataMember]
        [Column(Name="IdCoordinataX")]
        public System.Int32 IdCoordinataX
        {
            get;set;

        }

        #endregion
        #region IdCoordinataY

        [DataMember]
        [Column(Name="IdCoordinataY")]
        public System.Int32 IdCoordinataY
        {
            get;set;

        }

        #endregion
        #region IdCoordinataZ

        [DataMember]
        [Column(Name="IdCoordinataZ")]
        public System.Int32 IdCoordinataZ
        {
            get;set;

        }

        #endregion
        #region IdCoordinataW

        [DataMember]
        [Column(Name="IdCoordinataW")]
        public System.Int32 IdCoordinataW
        {
            get;set;

        }

        #endregion
        #region IdVariante1

        /// <summary>
        /// The five variant ids follow the coordinates in the key. IdVariante5 is the last segment
        /// and the only one written without a trailing underscore.
        /// </summary>
        [DataMember]
        [Column(Name="IdVariante1")]
        public System.Int32 IdVariante1
        {
            get;set;

        }

        #endregion
        #region IdVariante2

        [DataMember]
        [Column(Name="IdVariante2")]
        public System.Int32 IdVariante2
        {
            get;set;

        }

        #endregion
        #region IdVariante3

        [DataMember]
        [Column(Name="IdVariante3")]
        public System.Int32 IdVariante3
        {
            get;set;

        }

        #endregion
        #region IdVariante4

        [DataMember]
        [Column(Name="IdVariante4")]
        public System.Int32 IdVariante4
        {
            get;set;

        }

        #endregion
        #region IdVariante5

        [DataMember]
        [Column(Name="IdVariante5")]
        public System.Int32 IdVariante5
        {
            get;set;

        }

        #endregion
        #region Attributo

        /// <summary>
        /// Attributo is a string column and, unlike the variant ids, does not enter the key.
        /// </summary>
        [DataMember]
        [Column(Name="Attributo")]
        public System.String Attributo
        {
            get;set;

        }

        #endregion
        #region Commessa

        /// <summary>
        /// Job and sub-job codes map to CodCommessa and CodSottoCommessa and are also left out of
        /// the key.
        /// </summary>
        [DataMember]
        [Column(Name="CodCommessa")]
        public System.String Commessa
        {
            get;set;

        }

        #endregion
        #region SottoCommessa

        [DataMember]
        [Column(Name="CodSottoCommessa")]
        public System.String SottoCommessa
        {
            get;set;

        }

        #endregion
        #region QtaDisponibile

        /// <summary>
        /// Five decimal quantities follow, each mapped to the column of the same name. This class
        /// sets no relation between them and computes none of them.
        /// </summary>
        [DataMember]
        [Column(Name="QtaDisponibile")]
        public System.Decimal QtaDisponibile
        {
            get;set;

        }

        #endregion
        #region QtaGiacenza

        [DataMember]
        [Column(Name="QtaGiacenza")]
        public System.Decimal QtaGiacenza
        {
            get;set;

        }

        #endregion
        #region QtaPresuntoDisponibile

        [DataMember]
        [Column(Name="QtaPresuntoDisponibile")]
        public System.Decimal QtaPresuntoDisponibile
        {
            get;set;

        }

        #endregion
        #region QtaVendibile

        [DataMember]
        [Column(Name="QtaVendibile")]
        public System.Decimal QtaVendibile
        {
            get;set;

        }

        #endregion

        #region QtaDisponibileNonFatturata

        /// <summary>
        /// Maps to column QtaDisponibileNonFatturata and, like the other quantities, is 0 until
        /// set.
        /// </summary>
        [DataMember]
        [Column(Name="QtaDisponibileNonFatturata")]
        public System.Decimal QtaDisponibileNonFatturata
        {
            get; set;
        }

        #endregion
        #region AttributoText1

        /// <summary>
        /// The attribute slots have protected setters, so code outside this class and its
        /// subclasses can only read them. DataContractSerializer can still assign non-public
        /// setters when deserializing. Columns use abbreviated names, here AttText1 to AttText10.
        /// </summary>
        [DataMember()]
        [Column(Name="AttText1")]
        public System.String AttributoText1
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoText2

        [DataMember()]
        [Column(Name="AttText2")]
        public System.String AttributoText2
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoText3

        [DataMember()]
        [Column(Name="AttText3")]
        public System.String AttributoText3
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoText4

        [DataMember()]
        [Column(Name="AttText4")]
        public System.String AttributoText4
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoText5

        [DataMember()]
        [Column(Name="AttText5")]
        public System.String AttributoText5
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoText6

        [DataMember()]
        [Column(Name="AttText6")]
        public System.String AttributoText6
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoText7

        [DataMember()]
        [Column(Name="AttText7")]
        public System.String AttributoText7
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoText8

        [DataMember()]
        [Column(Name="AttText8")]
        public System.String AttributoText8
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoText9

        [DataMember()]
        [Column(Name="AttText9")]
        public System.String AttributoText9
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoText10

        [DataMember()]
        [Column(Name="AttText10")]
        public System.String AttributoText10
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoNum1

        /// <summary>
        /// Five decimal slots on columns AttNum1 to AttNum5, with the same protected setters.
        /// </summary>
        [DataMember()]
        [Column(Name="AttNum1")]
            public System.Decimal AttributoNum1
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoNum2

        [DataMember()]
        [Column(Name="AttNum2")]
            public System.Decimal AttributoNum2
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoNum3

        [DataMember()]
        [Column(Name="AttNum3")]
            public System.Decimal AttributoNum3
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoNum4

        [DataMember()]
        [Column(Name="AttNum4")]
            public System.Decimal AttributoNum4
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoNum5

        [DataMember()]
        [Column(Name="AttNum5")]
            public System.Decimal AttributoNum5
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoDate1

        /// <summary>
        /// Five date slots on AttDate1 to AttDate5. Being non-nullable DateTime, they cannot hold
        /// null and default to DateTime.MinValue.
        /// </summary>
        [DataMember()]
        [Column(Name="AttDate1")]
            public System.DateTime AttributoDate1
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoDate2

        [DataMember()]
        [Column(Name="AttDate2")]
            public System.DateTime AttributoDate2
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoDate3

        [DataMember()]
        [Column(Name="AttDate3")]
            public System.DateTime AttributoDate3
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoDate4

        [DataMember()]
        [Column(Name="AttDate4")]
            public System.DateTime AttributoDate4
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoDate5

        [DataMember()]
        [Column(Name="AttDate5")]
            public System.DateTime AttributoDate5
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool1

        /// <summary>
        /// Ten boolean slots on AttBool1 to AttBool10, defaulting to false.
        /// </summary>
        [DataMember()]
        [Column(Name="AttBool1")]
            public System.Boolean AttributoBool1
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool2

        [DataMember()]
        [Column(Name="AttBool2")]
            public System.Boolean AttributoBool2
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool3

        [DataMember()]
        [Column(Name="AttBool3")]
            public System.Boolean AttributoBool3
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool4

        [DataMember()]
        [Column(Name="AttBool4")]
            public System.Boolean AttributoBool4
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool5

        [DataMember()]
        [Column(Name="AttBool5")]
            public System.Boolean AttributoBool5
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool6

        [DataMember()]
        [Column(Name="AttBool6")]
            public System.Boolean AttributoBool6
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool7

        [DataMember()]
        [Column(Name="AttBool7")]
            public System.Boolean AttributoBool7
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool8

        [DataMember()]
        [Column(Name="AttBool8")]
            public System.Boolean AttributoBool8
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool9

        [DataMember()]
        [Column(Name="AttBool9")]
            public System.Boolean AttributoBool9
        {
            get;
            protected set;
        }

        #endregion
        #region AttributoBool10

        [DataMember()]
        [Column(Name="AttBool10")]
            public System.Boolean AttributoBool10
        {
            get;
            protected set;
        }

        #endregion

        /// <summary>
        /// Builds an identity string from eleven ids in a fixed order: lot, serial id, coordinates
        /// X, Y, Z and W, then variants 1 to 5, separated by underscores. Example: IdLotto 12,
        /// IdVariante1 3 and all others 0 give 12_0_0_0_0_0_3_0_0_0_0. Changing the order or the
        /// separator changes every key produced.
        /// </summary>
        public string GetKey()
        {
            // Each id is formatted on its own and concatenated, so the result always has eleven
            // segments and ten underscores.
            return string.Format("{0}_", IdLotto)
                 + string.Format("{0}_", IdMatricola)
                 + string.Format("{0}_", IdCoordinataX)
                 + string.Format("{0}_", IdCoordinataY)
                 + string.Format("{0}_", IdCoordinataZ)
                 + string.Format("{0}_", IdCoordinataW)
                 + string.Format("{0}_", IdVariante1)
                 + string.Format("{0}_", IdVariante2)
                 + string.Format("{0}_", IdVariante3)
                 + string.Format("{0}_", IdVariante4)
                 + string.Format("{0}", IdVariante5);
        }
    }
}
