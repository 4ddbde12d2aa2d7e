/*
 * Describes one area entry for a group within a tenant: its group and area codes, a description,
 * visibility, five action permission flags, a link id and an item type. Mapped properties use the
 * same guarded setter, which calls RaiseNotifyPropertyChanging before and
 * RaiseNotifyPropertyChanged after storing a changed value. The constructor turns every action
 * flag on, and Clone builds a new row and fills it from this one with EntityMapper.Copy.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Configurator
{
    [DataContract]
    public class AreaRow : AbstractUpdatableEntity, ICloneable
    {

		private int mIDTenant;
		[DataMember]
		[Column(Name = "IDTenant")]
		public int IDTenant
		{
			set
			{
                if (mIDTenant != value)
                {
                    RaiseNotifyPropertyChanging("IDTenant");
                    mIDTenant = value;
					RaiseNotifyPropertyChanged("IDTenant");
				}
			}
			get
			{
				return mIDTenant;
			}
		}

		/// <summary>
		/// Backs ItemType, which is declared further down. That property has neither DataMember nor
		/// Column, so DataContractSerializer leaves it out and it is not mapped to a column.
		/// </summary>
		private int mItemType;


		private int mIdLink;
        [DataMember]
        [Column(Name = "IdLink")]
        public int IdLink
        {
			set
			{
                if (mIdLink != value)
                {
                    RaiseNotifyPropertyChanging("IdLink");
					mIdLink = value;
					RaiseNotifyPropertyChanged("IdLink");
				}
			}
			get
			{
				return mIdLink;
			}
		}

		private string mCodGroup;
        [DataMember]
        [Column(Name = "CodGroup")]
        public string CodGroup
        {
			set
			{
                if (mCodGroup != value)
                {
                    RaiseNotifyPropertyChanging("CodGroup");
					mCodGroup = value;
					RaiseNotifyPropertyChanged("CodGroup");
				}
			}
			get
			{
				return mCodGroup;
			}
		}

		private string mCodArea;
        [DataMember]
        [Column(Name = "CodArea")]
        public string CodArea
        {
			set
			{
                if (mCodArea != value)
                {
                    RaiseNotifyPropertyChanging("CodArea");
					mCodArea = value;
					RaiseNotifyPropertyChanged("CodArea");
				}
			}
			get
			{
				return mCodArea;
			}
		}

        private string mDescription;
        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
            get
            {
                return mDescription;
            }
        }

        private bool mVisible;
        [DataMember]
        [Column(Name = "Visible")]
        public bool Visible
        {
			set
			{
                if (mVisible != value)
                {
                    RaiseNotifyPropertyChanging("Visible");
					mVisible = value;
					RaiseNotifyPropertyChanged("Visible");
				}
			}
			get
			{
				return mVisible;
			}
		}

		/// <summary>
		/// Defaults to true along with the other four action flags, so a freshly built row grants
		/// every action until one is cleared.
		/// </summary>
		private bool mActionInsert;
        [DataMember]
        [Column(Name = "ActionInsert")]
        public bool ActionInsert
        {
			set
			{
                if (mActionInsert != value)
                {
                    RaiseNotifyPropertyChanging("ActionInsert");
					mActionInsert = value;
					RaiseNotifyPropertyChanged("ActionInsert");
				}
			}
			get
			{
				return mActionInsert;
			}
		}

		private bool mActionDelete;
        [DataMember]
        [Column(Name = "ActionDelete")]
        public bool ActionDelete
        {
			set
			{
                if (mActionDelete != value)
                {
                    RaiseNotifyPropertyChanging("ActionDelete");
					mActionDelete = value;
					RaiseNotifyPropertyChanged("ActionDelete");
				}
			}
			get
			{
				return mActionDelete;
			}
		}

		private bool mActionModify;
        [DataMember]
        [Column(Name = "ActionModify")]
        public bool ActionModify
        {
			set
			{
                if (mActionModify != value)
                {
                    RaiseNotifyPropertyChanging("ActionModify");
					mActionModify = value;
					RaiseNotifyPropertyChanged("ActionModify");
				}
			}
			get
			{
				return mActionModify;
			}
		}

		private bool mActionPrint;
        [DataMember]
        [Column(Name = "ActionPrint")]
        public bool ActionPrint
        {
			set
			{
                if (mActionPrint != value)
                {
                    RaiseNotifyPropertyChanging("ActionPrint");
					mActionPrint = value;
					RaiseNotifyPropertyChanged("ActionPrint");
				}
			}
			get
			{
				return mActionPrint;
			}
		}

		private bool mActionExecute;
        [DataMember]
        [Column(Name = "ActionExecute")]
        public bool ActionExecute
        {
			set
			{
                if (mActionExecute != value)
                {
                    RaiseNotifyPropertyChanging("ActionExecute");
					mActionExecute = value;
					RaiseNotifyPropertyChanged("ActionExecute");
				}
			}
			get
			{
				return mActionExecute;
			}
		}

        /// <summary>
        /// Each of these assignments changes false to true, so all five go through the changing and
        /// changed calls during construction.
        /// </summary>
        public AreaRow()
            : base()
        {
            ActionDelete = true;
            ActionExecute = true;
            ActionInsert = true;
            ActionModify = true;
            ActionPrint = true;

        }

		/// <summary>
		/// Not part of the data contract, so its value does not survive a round trip through
		/// DataContractSerializer and must be set again on the receiving side.
		/// </summary>
		public int ItemType
        {
			get
            {
                return mItemType;
			}
			set
            {
                if (mItemType != value)
                {
                    RaiseNotifyPropertyChanging("ItemType");
                    mItemType = value;
                    RaiseNotifyPropertyChanged("ItemType");
                }
            }
        }

        /// <summary>
        /// Starts from a new AreaRow, so the clone first holds the constructor defaults, with all
        /// actions true. Any member that EntityMapper.Copy does not write keeps those defaults
        /// rather than this row's value. The result is typed object, so callers cast it back to
        /// AreaRow.
        /// </summary>
        public override object Clone()
        {
            AreaRow toRet = new AreaRow();
            EntityMapper.Copy(this, toRet);
            return toRet;
        }

    }
}
