/*
 * Holds one filter of a data query: the field it applies to, the filter type, the view used for
 * choices, its position and order, an operator and whether it is mandatory. Every setter compares
 * the new value with the stored one and does nothing when they are equal. Otherwise it raises a
 * changing notification, stores the value, then raises a changed notification, in that order. The
 * members that carry DataMember are serialized, and each also names its column through a Column
 * attribute. Operator is derived from OperatorDataQuery and is neither serialized nor mapped.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator {
   [DataContract()]
   public class DataQueryFilter : AbstractUpdatableEntity {
      private int mIdDeployment;
      private string mItem;
      private int mPosition;
      private string mFieldName;
      private DataQueryFilterType mFilterType;
      private string mViewName;
      private int mOrderNumber;
		private OperatorDataQuery mOperatorDataQuery;
      private bool mIsMandatory;

      /// <summary>
      /// Sets the operator through its property, so a new filter reports Operator.NoOperator until
      /// an operator is chosen.
      /// </summary>
      public DataQueryFilter() {
         OperatorDataQuery = OperatorDataQuery.NotSet;
      }

      [DataMember, Column(Name = "IdDeployment")]
      public int IdDeployment {
         get { return mIdDeployment; }
         set {
            if (mIdDeployment != value) {
               RaiseNotifyPropertyChanging("IdDeployment");
               mIdDeployment = value;
               RaiseNotifyPropertyChanged("IdDeployment");
            }
         }
      }

      [DataMember, Column(Name = "Item")]
      public string Item {
         get { return mItem; }
         set {
            // String != compares text, not instances, so assigning equal text from another string
            // raises no notification.
            if (mItem != value) {
               RaiseNotifyPropertyChanging("Item");
               mItem = value;
               RaiseNotifyPropertyChanged("Item");
            }
         }
      }

      [DataMember, Column(Name = "Position")]
      public int Position {
         get { return mPosition; }
         set {
            if (mPosition != value) {
               RaiseNotifyPropertyChanging("Position");
               mPosition = value;
               RaiseNotifyPropertyChanged("Position");
            }
         }
      }

      [DataMember, Column(Name = "FieldName")]
      public string FieldName {
         get { return mFieldName; }
         set {
            if (mFieldName != value) {
               RaiseNotifyPropertyChanging("FieldName");
               mFieldName = value;
               RaiseNotifyPropertyChanged("FieldName");
            }
         }
      }

      [DataMember, Column(Name = "FilterType")]
      public DataQueryFilterType FilterType {
         get { return mFilterType; }
         set {
            if (mFilterType != value) {
               RaiseNotifyPropertyChanging("FilterType");
               mFilterType = value;
               RaiseNotifyPropertyChanged("FilterType");
            }
         }
      }

      [DataMember, Column(Name = "ViewName")]
      public string ViewName {
         get { return mViewName; }
         set {
            if (mViewName != value) {
               RaiseNotifyPropertyChanging("ViewName");
               mViewName = value;
               RaiseNotifyPropertyChanged("ViewName");
            }
         }
      }

      [DataMember, Column(Name = "OrderNumber")]
      public int OrderNumber {
         get { return mOrderNumber; }
         set {
            if (mOrderNumber != value) {
               RaiseNotifyPropertyChanging("OrderNumber");
               mOrderNumber = value;
               RaiseNotifyPropertyChanged("OrderNumber");
            }
         }
      }

	   /// <summary>
	   /// Read-only translation of the stored operator. NotSet becomes NoOperator, and any other
	   /// value is cast numerically to Operator. The result therefore depends on the two enums
	   /// sharing numeric values member by member. It has no DataMember or Column, so it is
	   /// recomputed on every read.
	   /// </summary>
	   public Operator Operator
	   {
		   get
		   {
			   if (OperatorDataQuery == OperatorDataQuery.NotSet)
				   return Operator.NoOperator;
			   return (Operator) OperatorDataQuery;
		   }
	   }

	   /// <summary>
	   /// Stored under the column name "Operator", while notifications use the name
	   /// "OperatorDataQuery". No notification is raised for the derived Operator property when
	   /// this changes.
	   /// </summary>
	   [DataMember, Column(Name = "Operator")]
      public OperatorDataQuery OperatorDataQuery
      {
         get { return mOperatorDataQuery; }
         set {
            if (mOperatorDataQuery != value) {
               RaiseNotifyPropertyChanging("OperatorDataQuery");
               mOperatorDataQuery = value;
               RaiseNotifyPropertyChanged("OperatorDataQuery");
            }
         }
      }

      /// <summary>
      /// Flags the filter as mandatory; a plain bool, so a new filter starts as not mandatory.
      /// </summary>
      [DataMember, Column(Name = "IsMandatory")]
      public bool IsMandatory
      {
         get { return mIsMandatory; }
         set {
            if (mIsMandatory != value) {
               RaiseNotifyPropertyChanging("IsMandatory");
               mIsMandatory = value;
               RaiseNotifyPropertyChanged("IsMandatory");
            }
         }
      }
   }
}
