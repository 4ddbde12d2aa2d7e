using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.ControlBehaviours
{
	/// <summary>
	/// Definisce il comportamento di un controllo intero
	/// </summary>
	public class IntegerBehaviour : NumericBehaviour
	{
		public IntegerBehaviour()
		{
			// Widens the limits to the full long range.
			mMinValue = long.MinValue;
			mMaxValue = long.MaxValue;
		}

		/// <summary>
		/// Imposta il valore massimo
		/// </summary>
		public new long MaxValue
		{
			// Truncates toward zero, e.g. 12.9 gives 12 and -12.9 gives -12.
			get { return Convert.ToInt64(decimal.Truncate(Convert.ToDecimal(base.MaxValue))); }
			set { base.MaxValue = value; }
		}

		/// <summary>
		/// Imposta il valore minimo
		/// </summary>
		public new long MinValue
		{
			get { return Convert.ToInt64(decimal.Truncate(Convert.ToDecimal(base.MinValue))); }
			set { base.MinValue = value; }

		}

		/// <summary>
		/// Gestisce il valore associato al binding
		/// </summary>
		public new long DataValue
		{
			get { return Convert.ToInt64(base.DataValue); }
			set { base.DataValue = value; }
		}

		/// <summary>
		/// Comodità che permette di recuperare il valore esposto come Int64
		/// </summary>
		public long DataLong
		{
			get { return DataValue; }
			set { DataValue = value; }
		}

		/// <summary>
		/// Comodità che permette di recuperare il valore esposto come Int32
		/// </summary>
		public int DataInt
		{
			// Throws OverflowException when the value is outside int range, e.g. 3000000000.
			get { return Convert.ToInt32(DataValue); }
			set { base.DataValue = value; }
		}

		/// <summary>
		/// Comodità che permette di recuperare il valore esposto come Int16
		/// </summary>
		public short DataShort
		{
			// Throws OverflowException above 32767 or below -32768.
			get { return Convert.ToInt16(DataValue); }
			set { base.DataValue = value; }
		}



		/// <summary>
		/// Inizializza il comportamento legato al formato, da sovrascrivere se necessario
		/// </summary>
		protected override void Init()
		{
			//default
			if (FormatInfo == null)
			{
				// Defaults apply only when no format was supplied, and must be set before
				// base.Init reads them.
				FormatInfo = new FormatInfo();
				FormatInfo.DecimalNumber = 0;
				FormatInfo.NumberDecimalSeparator = ",";
				FormatInfo.NumberGroupSeparator = ".";
				FormatInfo.Symbol = "€";
			}
			base.Init();
		}

		protected override bool ParseValue(string value, out ValueType outValue)
		{
			// Digits after the decimal separator are dropped, not rounded. With a comma separator,
			// "12,7" parses as 12.
			int decIndex = value.IndexOf(DecimalSeparator);
			if (decIndex != -1)
				value = value.Substring(0, decIndex);

			Int64 parsedValue = Int64.MinValue;
			outValue = parsedValue;
			// On failure TryParse sets 0, so callers must rely on the return value, not on
			// outValue.
			bool res = Int64.TryParse(value, mStyle, mCultureInfo, out parsedValue);
			outValue = parsedValue;
			return res;
		}

		public override void ReactToKey(char charCode, int selectionStart, int selectionLength, string actualValue)
		{
			// The decimal separator is reported as an error here instead of being passed to the
			// base key handling.
			if (Convert.ToString(charCode) == DecimalSeparator)
			{
				FormatTextHandlerArgs args = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, false);
                args.Message = new TextItem("Carattere '{0}' non valido", -1, charCode.ToString());
				args.ErrorType = EstroAF.ControlBehaviours.eErrorType.Error;
				OnFormatText(args);
			}
			else
				base.ReactToKey(charCode, selectionStart, selectionLength, actualValue);
		}

	}
}
