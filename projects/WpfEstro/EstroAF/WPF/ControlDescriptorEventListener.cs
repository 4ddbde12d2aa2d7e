/*
 * Copies property changes from control descriptors onto definition objects through WPF weak
 * events. PropertyChangedEventManager delivers each change to ReceiveWeakEvent. That method
 * applies IsReadOnly for every listener through the Definition property and passes any other
 * property name to the subclass's ReceiveProperty. Each subclass checks the sender's descriptor
 * type and copies the few properties it knows onto its definition, returning false otherwise so
 * the event counts as unhandled.
 */
using System.ComponentModel;
using System.Windows;

using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
	/// <summary>
	/// Base for the weak-event listeners; the bool returned by ReceiveWeakEvent tells the
	/// WeakEventManager whether the event was handled.
	/// </summary>
	public abstract class AbstractDescriptorEventListener : IWeakEventListener
	{
		protected abstract bool ReceiveProperty(string propertyName, ControlDescriptor descriptor);

		public bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
		{
			// Events from any other manager type, or with other event args, fall through and
			// return false.
			if (managerType == typeof(PropertyChangedEventManager))
			{
				PropertyChangedEventArgs a = e as PropertyChangedEventArgs;
				if (a != null)
				{
					ControlDescriptor descriptor = sender as ControlDescriptor;

					// IsReadOnly is handled here for all subclasses and returns true before
					// ReceiveProperty is reached.
					if (a.PropertyName == nameof(ControlDescriptor.IsReadOnly))
					{
						((ITrustedSetterDescriptor)Definition).Set(nameof(Definition.IsReadOnly), descriptor.IsReadOnly);
						return true;
					}

					// The sender may not be a ControlDescriptor, so descriptor can be null; each
					// subclass's "as" cast then yields null and it returns false.
					return ReceiveProperty(a.PropertyName, descriptor);
				}
			}
			return false;
		}

		/// <summary>
		/// Supplied by each subclass so the base can write IsReadOnly without knowing the concrete
		/// definition type.
		/// </summary>
		protected abstract AbstractDefinition Definition { get; }
	}

	public class CodeDescriptorEventListener : AbstractDescriptorEventListener
	{
		CodeDefinition mDefinition;
		public CodeDescriptorEventListener(CodeDefinition definition)
		{
			mDefinition = definition;
		}

		protected override AbstractDefinition Definition
		{
			get { return mDefinition; }
		}

		/// <summary>
		/// ViewName is assigned through the definition's setter, while Mask goes through the
		/// interface Set call by property name.
		/// </summary>
		protected override bool ReceiveProperty(string propertyName, ControlDescriptor descriptor)
		{
			CodeControlDescriptor tmp = descriptor as CodeControlDescriptor;

			if (tmp == null)
				return false;

			switch (propertyName)
			{
				case nameof(CodeControlDescriptor.ViewName):
					mDefinition.ViewName = tmp.ViewName;
					return true;
				case nameof(CodeDefinition.Mask):
					((ITrustedColumnDefinitionAccessor)mDefinition).Set(nameof(CodeDefinition.Mask), tmp.Mask);
					return true;
				default:
					return false;
			}
		}
	}

	public class ModalControlDescriptorEventListener : AbstractDescriptorEventListener
	{
		ModalDefinition mDefinition;
		public ModalControlDescriptorEventListener(ModalDefinition definition)
		{
			mDefinition = definition;
		}

		protected override bool ReceiveProperty(string propertyName, ControlDescriptor descriptor)
		{
			ModalControlDescriptor tmp = descriptor as ModalControlDescriptor;
			if (tmp == null)
				return false;

			switch (propertyName)
			{
				case nameof(ModalDefinition.ItemName):
					((ITrustedSetterDescriptor)mDefinition).Set(nameof(ModalDefinition.ItemName), tmp.ItemName);
					return true;
				default:
					return false;
			}
		}

		protected override AbstractDefinition Definition
		{
			get { return mDefinition; }
		}
	}

	public class NumericControlDescriptorEventListener : AbstractDescriptorEventListener
	{
		AbstractNumericDefinition mDefinition;
		public NumericControlDescriptorEventListener(AbstractNumericDefinition definition)
		{
			mDefinition = definition;
		}

		protected override AbstractDefinition Definition
		{
			get { return mDefinition; }
		}

		protected override bool ReceiveProperty(string propertyName, ControlDescriptor descriptor)
		{
			NumericControlDescriptor tmp = descriptor as NumericControlDescriptor;
			if (tmp == null)
				return false;

			// An integer definition gets MinValue and MaxValue through an (int) cast; when it
			// matches, the decimal branch is never tried, even for unknown property names.
			IntegerDefinition di = mDefinition as IntegerDefinition;
			if (di != null)
			{
				switch (propertyName)
				{
					case nameof(NumericControlDescriptor.MaxValue):
						di.MaxValue = (int)tmp.MaxValue;
						return true;
					case nameof(NumericControlDescriptor.MinValue):
						di.MinValue = (int)tmp.MinValue;
						return true;
					default:
						return false;
				}
			}

			DecimalDefinition dd = mDefinition as DecimalDefinition;
			if (dd != null)
			{
				switch (propertyName)
				{
					case nameof(NumericControlDescriptor.MaxValue):
						dd.MaxValue = tmp.MaxValue;
						return true;
					case nameof(NumericControlDescriptor.MinValue):
						dd.MinValue = tmp.MinValue;
						return true;
					default:
						return false;
				}

			}

			// Reached only when the definition is neither an IntegerDefinition nor a
			// DecimalDefinition.
			return false;
		}
	}

}
