/*
 * Stores one user's conditional formatting rule for an item: which property it tests, with which
 * operator and values, and what look it applies, such as colors, font weight, decimal count or a
 * bar color. Every setter compares with the current value and acts only on a change: it raises a
 * changing notification, stores the value, then raises a changed notification. Assigning an equal
 * value is therefore silent. Every property is both a data member and a mapped column, apart from
 * the read-only ConditionTypeDescription.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
		[DataContract()]
		public class UserFormatCondition : AbstractUpdatableEntity
		{
			#region [ Fields ]

			/// <summary>
			/// Backing fields for the properties below. They are written only through the setters,
			/// and ConditionTypeDescription reads mConditionType directly.
			/// </summary>
			private string mItemName;
			private string mPropertyPath;
			private int mPosition;
			private string mUserName;
			private string mProperty;
			private FormatConditionType mConditionType;
			private Operator mOperator;
			private string mValue;
			private string mOtherValue;
			private bool mWholeRow;
			private string mTargetProperty;
			private string mFontWeight;
			private FormatColorsEnum mForegroundColor;
			private FormatColorsEnum mBackgroundColor;
			private string mFormatInfo;
			private string mSymbol;
			private int mNumberOfDecimal;
			private FormatColorsEnum mBarColor;

			#endregion

			#region [ Properties ]

			[DataMember()]
			[Column(Name = "ItemName")]
            public string ItemName
			{
				get
				{
					return mItemName;
				}

				set
				{
					// Changing, assign, changed is the order used, so listeners see the old value
					// first and the new one after. Strings compare by content, so reassigning
					// equal text raises nothing.
					if ((mItemName != value))
					{
						RaiseNotifyPropertyChanging("ItemName");
						mItemName = value;
						RaiseNotifyPropertyChanged("ItemName");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "PropertyPath")]
            public string PropertyPath
			{
				get
				{
					return mPropertyPath;
				}

				set
				{
					if ((mPropertyPath != value))
					{
						RaiseNotifyPropertyChanging("PropertyPath");
						mPropertyPath = value;
						RaiseNotifyPropertyChanged("PropertyPath");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "Position")]
            public int Position
			{
				get
				{
					return mPosition;
				}

				set
				{
					// Position is an int compared by value, so setting it to 0 on a new object
					// raises nothing, since 0 is already the default.
					if ((mPosition != value))
					{
						RaiseNotifyPropertyChanging("Position");
						mPosition = value;
						RaiseNotifyPropertyChanged("Position");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "UserName")]
            public string UserName
			{
				get
				{
					return mUserName;
				}

				set
				{
					if ((mUserName != value))
					{
						RaiseNotifyPropertyChanging("UserName");
						mUserName = value;
						RaiseNotifyPropertyChanged("UserName");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "Property")]
            public string Property
			{
				get
				{
					return mProperty;
				}

				set
				{
					if ((mProperty != value))
					{
						RaiseNotifyPropertyChanging("Property");
						mProperty = value;
						RaiseNotifyPropertyChanged("Property");
					}
				}
			}
		
			/// <summary>
			/// ConditionType also decides which text ConditionTypeDescription returns, but a change
			/// announces only this property's own name.
			/// </summary>
			[DataMember()]
			[Column(Name = "ConditionType")]
            public FormatConditionType ConditionType
			{
				get
				{
					return mConditionType;
				}

				set
				{
					if ((mConditionType != value))
					{
						RaiseNotifyPropertyChanging("ConditionType");
						mConditionType = value;
						RaiseNotifyPropertyChanged("ConditionType");
					}
				}
			}

            /// <summary>
            /// Maps the condition type to an Italian label, and GraphicFormat and any value not
            /// listed fall through to the plain graphic formatting label. It has no DataMember and
            /// no Column. Changing ConditionType raises no notification for it, so a bound label is
            /// not told to refresh.
            /// </summary>
            public string ConditionTypeDescription
            {
                get
                {
                    switch (mConditionType)
                    {
                        case FormatConditionType.GraphicFormatWithCondition: return "Formattazione grafica su valore";
                        case FormatConditionType.DecimalFormatWithCondition: return "Formattazione decimali su valore";
                        case FormatConditionType.GraphicRange: return "Barra grafica";
                        case FormatConditionType.GraphicFormat: 
                        default: return "Formattazione grafica";
                    }
                }
            }
		
			/// <summary>
			/// Operator, Value and OtherValue describe the test itself, and both values are kept as
			/// text whatever the type of the tested property.
			/// </summary>
			[DataMember()]
			[Column(Name = "Operator")]
            public Operator Operator
			{
				get
				{
					return mOperator;
				}

				set
				{
					if ((mOperator != value))
					{
						RaiseNotifyPropertyChanging("Operator");
						mOperator = value;
						RaiseNotifyPropertyChanged("Operator");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "Value")]
            public string Value
			{
				get
				{
					return mValue;
				}

				set
				{
					if ((mValue != value))
					{
						RaiseNotifyPropertyChanging("Value");
						mValue = value;
						RaiseNotifyPropertyChanged("Value");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "OtherValue")]
            public string OtherValue
			{
				get
				{
					return mOtherValue;
				}

				set
				{
					if ((mOtherValue != value))
					{
						RaiseNotifyPropertyChanging("OtherValue");
						mOtherValue = value;
						RaiseNotifyPropertyChanged("OtherValue");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "WholeRow")]
            public bool WholeRow
			{
				get
				{
					return mWholeRow;
				}

				set
				{
					if ((mWholeRow != value))
					{
						RaiseNotifyPropertyChanging("WholeRow");
						mWholeRow = value;
						RaiseNotifyPropertyChanged("WholeRow");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "TargetProperty")]
            public string TargetProperty
			{
				get
				{
					return mTargetProperty;
				}

				set
				{
					if ((mTargetProperty != value))
					{
						RaiseNotifyPropertyChanging("TargetProperty");
						mTargetProperty = value;
						RaiseNotifyPropertyChanged("TargetProperty");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "FontWeight")]
            public string FontWeight
			{
				get
				{
					return mFontWeight;
				}

				set
				{
					if ((mFontWeight != value))
					{
						RaiseNotifyPropertyChanging("FontWeight");
						mFontWeight = value;
						RaiseNotifyPropertyChanged("FontWeight");
					}
				}
			}
		
			/// <summary>
			/// ForegroundColor, BackgroundColor and BarColor all use the FormatColorsEnum type.
			/// </summary>
			[DataMember()]
			[Column(Name = "ForegroundColor")]
            public FormatColorsEnum ForegroundColor
			{
				get
				{
					return mForegroundColor;
				}

				set
				{
					if ((mForegroundColor != value))
					{
						RaiseNotifyPropertyChanging("ForegroundColor");
						mForegroundColor = value;
						RaiseNotifyPropertyChanged("ForegroundColor");
					}
				}
			}
		
			/// <summary>
			/// The attribute maps this property to the column BackgroudColor, which is spelled
			/// differently from the property, so renaming the property leaves the column name as it
			/// stands.
			/// </summary>
			[DataMember()]
			[Column(Name = "BackgroudColor")]
            public FormatColorsEnum BackgroundColor
			{
				get
				{
					return mBackgroundColor;
				}

				set
				{
					if ((mBackgroundColor != value))
					{
						RaiseNotifyPropertyChanging("BackgroundColor");
						mBackgroundColor = value;
						RaiseNotifyPropertyChanged("BackgroundColor");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "FormatInfo")]
            public string FormatInfo
			{
				get
				{
					return mFormatInfo;
				}

				set
				{
					if ((mFormatInfo != value))
					{
						RaiseNotifyPropertyChanging("FormatInfo");
						mFormatInfo = value;
						RaiseNotifyPropertyChanged("FormatInfo");
					}
				}
			}
		
			[DataMember()]
			[Column(Name = "Symbol")]
            public string Symbol
			{
				get
				{
					return mSymbol;
				}

				set
				{
					if ((mSymbol != value))
					{
						RaiseNotifyPropertyChanging("Symbol");
						mSymbol = value;
						RaiseNotifyPropertyChanged("Symbol");
					}
				}
			}

      /// <summary>
      /// NumberOfDecimal starts at 0 and, like the other int and enum members, keeps its default
      /// until a setter or deserialization assigns it.
      /// </summary>
      [DataMember()]
			[Column(Name = "NumberOfDecimal")]
            public int NumberOfDecimal
			{
				get
				{
					return mNumberOfDecimal;
				}

				set
				{
					if ((mNumberOfDecimal != value))
					{
						RaiseNotifyPropertyChanging("NumberOfDecimal");
						mNumberOfDecimal = value;
						RaiseNotifyPropertyChanged("NumberOfDecimal");
					}
				}
			}

      /// <summary>
      /// BarColor follows the same guarded notification pattern as the other colors.
      /// </summary>
      [DataMember()]
			[Column(Name = "BarColor")]
      public FormatColorsEnum BarColor
      {
        get
        {
          return mBarColor;
        }

        set
        {
          if ((mBarColor != value))
          {
            RaiseNotifyPropertyChanging("BarColor");
            mBarColor = value;
            RaiseNotifyPropertyChanged("BarColor");
          }
        }
      }

			#endregion
		
			#region [ Constructors ]
			
			/// <summary>
			/// The constructor sets nothing, so all strings start null, numbers at 0 and enums at
			/// their zero value.
			/// </summary>
			public UserFormatCondition(): base()
			{}
			
			#endregion


        }
}
