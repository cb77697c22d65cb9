using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace OzCommon
{
	/// <summary>
	/// A check run on a setting's value; values is the list the caller gave (allowed values or bounds).
	/// </summary>
	public delegate bool OzValueCheckType(OzValueProperties properties, ArrayList values, out string errorString);

	/// <summary>
	/// The result of checking one setting. ErrorCode -1 means no error.
	/// </summary>
	public class OzValueProperties
	{
		public string ParamName;
		public object ParamValue;
		public IEnumerable PossibleValues;
		public int ErrorCode = -1;
		public string ErrorString = "";

		public string GetStringParamValue
		{
			get { return (ParamValue == null) ? "" : Convert.ToString(ParamValue, CultureInfo.InvariantCulture); }
		}

		public int GetInt32ParamValue
		{
			get
			{
				int value;
				return Int32.TryParse(GetStringParamValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
			}
		}

		public bool GetBoolParamValue
		{
			get
			{
				string value = GetStringParamValue.Trim().ToLowerInvariant();
				return value == "on" || value == "true" || value == "1" || value == "yes";
			}
		}
	}

	/// <summary>
	/// Checks settings by name. The value is read from settings[NAME] (or, for posted forms,
	/// settings["OZFORM_" + NAME]); the result is stored as settings[NAME + "_PROPERTIES"].
	/// A missing value takes the default; an invalid value is reported and takes the default.
	/// </summary>
	public static class OzValueValidator
	{
		public const int ERROR_INVALID_VALUE = 1000;

		public static OzValueProperties CheckValue(OzLogger log, string name, ozHashtable settings, ArrayList values)
		{
			return CheckValue(log, name, settings, values, null, false, false, false, ValueCheckGeneral, false, null);
		}

		/// <param name="emptyIsDefault">an empty value also takes the default</param>
		/// <param name="flag2">passed by callers, no rule of its own</param>
		/// <param name="flag3">passed by callers, no rule of its own</param>
		/// <param name="isInt32">the value must be a whole number and is kept as an Int32</param>
		public static OzValueProperties CheckValue(OzLogger log, string name, ozHashtable settings, ArrayList values, object def,
			bool emptyIsDefault, bool flag2, bool flag3, OzValueCheckType check, bool isInt32, StringBuilder error)
		{
			string key = name.ToUpper(CultureInfo.InvariantCulture);
			OzValueProperties properties = new OzValueProperties();
			properties.ParamName = name;
			properties.PossibleValues = values;
			properties.ParamValue = settings.ContainsKey(key) ? settings[key] : settings["OZFORM_" + key];
			if (properties.ParamValue == null || (emptyIsDefault && properties.GetStringParamValue.Length == 0))
				properties.ParamValue = def;

			int number;
			string errorString = "";
			bool valid;
			if (isInt32 && !Int32.TryParse(properties.GetStringParamValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				valid = false;
				errorString = "a whole number is expected";
			}
			else
				valid = (check == null) || check(properties, values, out errorString);

			if (!valid)
			{
				properties.ErrorCode = ERROR_INVALID_VALUE;
				properties.ErrorString = "Invalid value '" + properties.GetStringParamValue + "' for " + name + ": " + errorString +
					". The default '" + Convert.ToString(def, CultureInfo.InvariantCulture) + "' is used.";
				properties.ParamValue = def;
				if (error != null)
					error.Append(properties.ErrorString).Append(OzCommonStrings.Eol);
				if (log != null)
					log.Log(properties.ErrorString);
			}
			if (isInt32)
				properties.ParamValue = properties.GetInt32ParamValue;

			settings[key + "_PROPERTIES"] = properties;
			return properties;
		}

		public static OzValueProperties CheckValueOptDef(OzLogger log, string name, ozHashtable settings, object def, StringBuilder error)
		{
			return CheckValue(log, name, settings, null, def, true, false, false, ValueCheckGeneral, false, error);
		}

		public static OzValueProperties CheckValueOnOffOn(OzLogger log, string name, ozHashtable settings, StringBuilder error)
		{
			return CheckValue(log, name, settings, new ArrayList { "on", "off" }, "on", true, false, false, ValueCheckGeneral, false, error);
		}

		public static OzValueProperties CheckValueOnOffOff(OzLogger log, string name, ozHashtable settings, StringBuilder error)
		{
			return CheckValue(log, name, settings, new ArrayList { "on", "off" }, "off", true, false, false, ValueCheckGeneral, false, error);
		}

		#region checks

		/// <summary>
		/// Without a list any value passes; with one the value must be in it (case ignored) and
		/// takes the list's spelling.
		/// </summary>
		public static bool ValueCheckGeneral(OzValueProperties properties, ArrayList values, out string errorString)
		{
			errorString = "";
			if (values == null || values.Count == 0)
				return true;
			foreach (object allowed in values)
			{
				if (String.Equals(Convert.ToString(allowed, CultureInfo.InvariantCulture), properties.GetStringParamValue, StringComparison.OrdinalIgnoreCase))
				{
					properties.ParamValue = allowed;
					return true;
				}
			}
			string[] names = new string[values.Count];
			for (int i = 0; i < values.Count; i++)
				names[i] = Convert.ToString(values[i], CultureInfo.InvariantCulture);
			errorString = "allowed values are " + String.Join(", ", names);
			return false;
		}

		public static bool ValueCheckNonEmpty(OzValueProperties properties, ArrayList values, out string errorString)
		{
			errorString = "the value must not be empty";
			return properties.GetStringParamValue.Trim().Length > 0;
		}

		public static bool ValueCheckUrl(OzValueProperties properties, ArrayList values, out string errorString)
		{
			Uri uri;
			errorString = "an http or https URL is expected";
			return Uri.TryCreate(properties.GetStringParamValue.Trim(), UriKind.Absolute, out uri) &&
				(uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// 0 always passes (it switches the setting off); other values must be above values[0].
		/// </summary>
		public static bool ValueCheckBypassInt32Greater(OzValueProperties properties, ArrayList values, out string errorString)
		{
			int bound = Convert.ToInt32(values[0], CultureInfo.InvariantCulture);
			errorString = "0 or a number above " + bound + " is expected";
			int value = properties.GetInt32ParamValue;
			return value == 0 || value > bound;
		}

		public static bool ValueCheckBypassInt32GreaterEqual(OzValueProperties properties, ArrayList values, out string errorString)
		{
			int bound = Convert.ToInt32(values[0], CultureInfo.InvariantCulture);
			errorString = "0 or a number from " + bound + " up is expected";
			int value = properties.GetInt32ParamValue;
			return value == 0 || value >= bound;
		}

		public static bool ValueCheckBypassInt32MinMax(OzValueProperties properties, ArrayList values, out string errorString)
		{
			int min = Convert.ToInt32(values[0], CultureInfo.InvariantCulture);
			int max = Convert.ToInt32(values[1], CultureInfo.InvariantCulture);
			errorString = "0 or a number from " + min + " to " + max + " is expected";
			int value = properties.GetInt32ParamValue;
			return value == 0 || (value >= min && value <= max);
		}

		#endregion
	}
}
