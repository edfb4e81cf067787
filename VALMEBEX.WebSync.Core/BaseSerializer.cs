using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Provides support for serializing and deserializing nested types.
	/// </summary>
	public static class BaseSerializer
	{
		#region Public Members

		/// <summary>
		/// Serializes the source using the method.
		/// </summary>
		/// <param name="source">Source to serialize.</param>
		/// <param name="callback">Method that does the serialization.</param>
		public static string SerializeObjectJson<T>(T source, SerializePropertiesCallback<T> callback)
			where T : Serializable
		{
			// A null source serializes to the JSON literal null, matching the other serializers.
			if (source == null)
			{
				return "null";
			}

			// The cached Serialized text is reused unless the object was never serialized or has
			// changed since.
			if (!source.IsSerialized || source.IsDirty)
			{
				StringBuilder json = new StringBuilder("{");

				callback(source, json);

				// remove trailing comma
				if (json.Length > 1)
				{
					// Callbacks end each property with a comma, and dropping the last one turns
					// {"a":1, into {"a":1}. When nothing was written, "{" stays and the result is
					// "{}".
					json.Remove(json.Length - 1, 1);
				}

				source.Serialized = json.Append("}").ToString();
			}

			return source.Serialized;
		}

		/// <summary>
		/// Deserializes the JSON using the method.
		/// </summary>
		/// <typeparam name="T">The type to deserialize.</typeparam>
		/// <param name="json">JSON to deserialize.</param>
		/// <param name="callback">Method that does the deserialization.</param>
		public static T DeserializeObjectJson<T>(string json, DeserializePropertyCallback<T> callback)
			where T : Serializable, new()
		{
			if (String.IsNullOrEmpty(json))
			{
				return null;
			}

			json = json.Trim();

			if (json == "null")
			{
				return null;
			}

			if (json.Length < 2)
			{
				// Input of two or more characters still yields an instance. "{}", or text not
				// wrapped in braces, returns a new T with Serialized set and no callbacks.
				return null;
			}

			T source = new T();
			source.Serialized = json; // don't reserialize this

			if (json.Length > 2 && json[0] == '{' && json[json.Length - 1] == '}')
			{
				// trim and insert a terminator
				json = json.Substring(1, json.Length - 2) + ",";

				// Depth counters: ',' and ':' split pairs only at depth zero, so nested objects
				// and arrays reach the callback whole as one value.
				int openObjectCount = 0;
				int openArrayCount = 0;
				bool openString = false;
				// Starting at -2 keeps index 0 from counting as escaped.
				int previousEscapeIndex = -2;
				StringType stringType = StringType.None;

				int startName = 0;
				int startValue = 0;
				string currentName = String.Empty;
				string currentValue = String.Empty;

				for (int index = 0; index < json.Length; index++)
				{
					char currentToken = json[index];
					// Only the character right after an unescaped backslash counts as escaped. A
					// backslash that is itself escaped, as in the second one of \\, does not
					// escape what follows.
					bool isEscaped = previousEscapeIndex == index - 1;
					bool continueTokenLoop = false;

					// determine the presence of various structures
					if (!openString)
					{
						switch (currentToken)
						{
							case '{':
								openObjectCount++;
								continueTokenLoop = true;
								break;
							case '}':
								openObjectCount--;
								continueTokenLoop = true;
								break;
							case '[':
								openArrayCount++;
								continueTokenLoop = true;
								break;
							case ']':
								openArrayCount--;
								continueTokenLoop = true;
								break;
						}
					}

					if (!continueTokenLoop)
					{
						// determine the presence of an escape sequence
						if (openString && currentToken == '\\' && !isEscaped)
						{
							previousEscapeIndex = index;
							continueTokenLoop = true;
						}

						if (!continueTokenLoop)
						{
							// determine the presence of a name/value
							if (openObjectCount == 0 && openArrayCount == 0)
							{
								switch (currentToken)
								{
									case ',':
										// The comma appended to the body makes the last pair end
										// here too. For {"a":1,"b":{"c":2}} the callback receives
										// name "a" with value 1, then name "b" with value {"c":2}.
										// Names and string values keep their quotes.
										if (!openString) // found the end of a value or object/array pair
										{
											currentValue = json.Substring(startValue, index - startValue).Trim();
											callback(source, currentName, currentValue);
											startName = index + 1;
										}
										continueTokenLoop = true;
										break;
									case ':':
										if (!openString) // found the end of a name
										{
											currentName = json.Substring(startName, index - startName).Trim();
											startValue = index + 1;
										}
										continueTokenLoop = true;
										break;
								}
							}

							if (!continueTokenLoop)
							{
								// determine the presence of a string
								if (currentToken == '\'' || currentToken == '"')
								{
									// A quote opens a string only outside one, and closes it only
									// if it matches the opening kind, so the apostrophe inside
									// "it's" stays text.
									if (!isEscaped)
									{
										StringType newStringType =
											currentToken == '\''
											? StringType.Single
											: StringType.Double;

										if (!openString)
										{
											openString = true;
											stringType = newStringType;
										}
										else if (stringType == newStringType)
										{
											openString = false;
											stringType = StringType.None;
										}

										continueTokenLoop = true;
									}
								}
							}
						}
					}
				}
			}

			return source;
		}

		/// <summary>
		/// Serializes the sources using the method.
		/// </summary>
		/// <param name="sources">Sources to serialize.</param>
		/// <param name="callback">Method that does the serialization.</param>
		public static string SerializeObjectArrayJson<T>(T[] sources, SerializeObjectsCallback<T> callback)
		{
			if (sources == null)
			{
				return "null";
			}

			StringBuilder json = new StringBuilder("[");

			callback(sources, json);

			// remove trailing comma
			if (json.Length > 1)
			{
				json.Remove(json.Length - 1, 1);
			}

			return json.Append("]").ToString();
		}

		/// <summary>
		/// Deserializes the JSON using the method.
		/// </summary>
		/// <typeparam name="T">Type to deserialize.</typeparam>
		/// <param name="json">JSON to deserialize.</param>
		/// <param name="callback">Method that does the deserialization.</param>
		public static List<T> DeserializeObjectArrayJson<T>(string json, DeserializeObjectCallback<T> callback)
		{
			if (String.IsNullOrEmpty(json))
			{
				return null;
			}

			json = json.Trim();

			if (json == "null")
			{
				return null;
			}

			if (json.Length < 2)
			{
				return null;
			}

			List<T> sources = new List<T>();

			// Only objects reach the callback, so elements such as numbers or strings are skipped.
			// The loop bounds exclude the outer brackets.
			if (json[0] == '[' && json[json.Length - 1] == ']' && json.Length > 2)
			{
				int openObjectCount = 0;
				int openObjectIndex = 0;

				bool openString = false;
				int previousEscapeIndex = -2;
				StringType stringType = StringType.None;

				for (int index = 1; index < json.Length - 1; index++)
				{
					char currentToken = json[index];
					bool isEscaped = previousEscapeIndex == index - 1;

					// Braces inside strings do not change the depth, so {"a":"}"} is passed as one
					// object.
					if (!openString)
					{
						switch (currentToken)
						{
							case '{':
								// Record where the outermost object starts, so the substring
								// includes its nested objects.
								if (openObjectCount == 0) { openObjectIndex = index; }
								openObjectCount++;
								break;
							case '}':
								openObjectCount--;
								if (openObjectCount == 0) // found the end of an object
								{
									callback(sources, json.Substring(openObjectIndex, index - openObjectIndex + 1));
								}
								break;
						}
					}

					if (openString && currentToken == '\\' && !isEscaped)
					{
						previousEscapeIndex = index;
					}
					else if (currentToken == '\'' || currentToken == '"')
					{
						if (!isEscaped)
						{
							StringType newStringType =
								currentToken == '\''
								? StringType.Single
								: StringType.Double;

							if (!openString)
							{
								openString = true;
								stringType = newStringType;
							}
							else if (stringType == newStringType)
							{
								openString = false;
								stringType = StringType.None;
							}
						}
					}
				}
			}

			return sources;
		}

		/// <summary>
		/// Serializes the array.
		/// </summary>
		/// <param name="array">Array to serialize.</param>
		public static string SerializeStringArray(string[] array)
		{
			if (array == null)
			{
				return "null";
			}

			StringBuilder json = new StringBuilder();

			for (int index = 0; index < array.Length; index++)
			{
				json.Append(SerializeString(array[index]));

				// Elements are comma-joined with no trailing comma. A null element becomes null,
				// and an empty array gives "[]".
				if (index != array.Length - 1)
				{
					json.Append(",");
				}
			}

			return "[" + json.ToString() + "]";
		}

		/// <summary>
		/// Deserializes the JSON.
		/// </summary>
		/// <param name="arrayJson">JSON to deserialize.</param>
		public static string[] DeserializeStringArray(string arrayJson)
		{
			if (String.IsNullOrEmpty(arrayJson))
			{
				return null;
			}

			arrayJson = arrayJson.Trim();

			if (arrayJson == "null")
			{
				return null;
			}

			string[] array;

			if (arrayJson[0] == '[')
			{
				// The first and last characters are dropped as brackets, so "[]" gives an empty
				// array.
				arrayJson = arrayJson.Substring(1, arrayJson.Length - 2);

				if (String.IsNullOrEmpty(arrayJson))
				{
					array = new string[] { };
				}
				else
				{
					// split at the commas between elements, not at those inside a string
					array = Regex.Matches(arrayJson, @"(?:""(?:[^""\\]|\\.)*""|'(?:[^'\\]|\\.)*'|[^,""'])+").Cast<Match>().Select(match => match.Value).ToArray();

					// Each match is a run of quoted strings and non-comma characters, so the text
					// "a","b,c" splits into two elements. Each is then trimmed, unquoted and
					// unescaped.
					for (int index = 0; index < array.Length; index++)
					{
						array[index] = BaseSerializer.UnescapeString(BaseSerializer.TrimQuotes(array[index].Trim()));
					}
				}
			}
			else
			{
				// Input not starting with '[' becomes a one-element array, neither unquoted nor
				// unescaped.
				array = new string[] { arrayJson };
			}

			return array;
		}

		/// <summary>
		/// Serializes the raw string. This method offers conformity with other serialization methods and is essentially a no-op.
		/// </summary>
		/// <param name="data">Data to serialize.</param>
		public static string SerializeRaw(string data)
		{
			return data;
		}

		/// <summary>
		/// Deserializes the raw string. This method offers conformity with other deserialization methods and is essentially a no-op.
		/// </summary>
		/// <param name="dataJson">JSON to deserialize.</param>
		public static string DeserializeRaw(string dataJson)
		{
			if (String.IsNullOrEmpty(dataJson))
			{
				return null;
			}

			return dataJson.Trim();
		}

		/// <summary>
		/// Serializes the string.
		/// </summary>
		/// <param name="value">Value to serialize.</param>
		public static string SerializeString(string value)
		{
			if (value == null)
			{
				return "null";
			}

			return "\"" + BaseSerializer.EscapeString(value) + "\"";
		}

		/// <summary>
		/// Deserializes the string.
		/// </summary>
		/// <param name="valueJson">JSON to deserializes.</param>
		public static string DeserializeString(string valueJson)
		{
			if (String.IsNullOrEmpty(valueJson))
			{
				return null;
			}

			valueJson = valueJson.Trim();

			if (valueJson == "null")
			{
				return null;
			}

			return BaseSerializer.UnescapeString(BaseSerializer.TrimQuotes(valueJson));
		}

		/// <summary>
		/// Serializes the boolean.
		/// </summary>
		/// <param name="value">Value to serialize.</param>
		public static string SerializeBoolean(bool? value)
		{
			if (value == null)
			{
				return "null";
			}

			// bool.ToString gives "True" or "False", and lowering makes the JSON literals true and
			// false.
			return value.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Deserializes the boolean.
		/// </summary>
		/// <param name="valueJson">JSON to deserialize.</param>
		public static bool? DeserializeBoolean(string valueJson)
		{
			if (String.IsNullOrEmpty(valueJson))
			{
				return null;
			}

			valueJson = valueJson.Trim();

			if (valueJson == "null")
			{
				return null;
			}

			bool value;
			if (ParseAssistant.TryParse(valueJson, out value))
			{
				return value;
			}

			return null;
		}

		/// <summary>
		/// Serializes the 32-bit integer.
		/// </summary>
		/// <param name="value">Value to serialize.</param>
		public static string SerializeInteger(int? value)
		{
			if (value == null)
			{
				return "null";
			}

			return ((int)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Deserializes the 32-bit integer.
		/// </summary>
		/// <param name="valueJson">JSON to deserialize.</param>
		public static int? DeserializeInteger(string valueJson)
		{
			if (String.IsNullOrEmpty(valueJson))
			{
				return null;
			}

			valueJson = valueJson.Trim();

			if (valueJson == "null")
			{
				return null;
			}

			int value;
			if (ParseAssistant.TryParse(valueJson, out value))
			{
				return value;
			}

			return null;
		}

		/// <summary>
		/// Serializes the 64-bit integer.
		/// </summary>
		/// <param name="value">Value to serialize.</param>
		public static string SerializeLong(long? value)
		{
			if (value == null)
			{
				return "null";
			}

			return ((long)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Deserializes the 64-bit integer.
		/// </summary>
		/// <param name="valueJson">JSON to deserialize.</param>
		public static long? DeserializeLong(string valueJson)
		{
			if (String.IsNullOrEmpty(valueJson))
			{
				return null;
			}

			valueJson = valueJson.Trim();

			if (valueJson == "null")
			{
				return null;
			}

			long value;
			if (ParseAssistant.TryParse(valueJson, out value))
			{
				return value;
			}

			return null;
		}

		/// <summary>
		/// Serializes the decimal.
		/// </summary>
		/// <param name="value">Value to serialize.</param>
		public static string SerializeDecimal(decimal? value)
		{
			if (value == null)
			{
				return "null";
			}

			// Invariant culture keeps '.' as the decimal separator whatever the machine's locale.
			return ((decimal)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Deserializes the decimal.
		/// </summary>
		/// <param name="valueJson">JSON to deserialize.</param>
		public static decimal? DeserializeDecimal(string valueJson)
		{
			if (String.IsNullOrEmpty(valueJson))
			{
				return null;
			}

			valueJson = valueJson.Trim();

			if (valueJson == "null")
			{
				return null;
			}

			decimal value;
			if (ParseAssistant.TryParse(valueJson, out value))
			{
				return value;
			}

			return null;
		}

		/// <summary>
		/// Serializes the double.
		/// </summary>
		/// <param name="value">Value to serialize.</param>
		public static string SerializeDouble(double? value)
		{
			if (value == null)
			{
				return "null";
			}

			return ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Deserializes the double.
		/// </summary>
		/// <param name="valueJson">JSON to deserialize.</param>
		public static double? DeserializeDouble(string valueJson)
		{
			if (String.IsNullOrEmpty(valueJson))
			{
				return null;
			}

			valueJson = valueJson.Trim();

			if (valueJson == "null")
			{
				return null;
			}

			double value;
			if (ParseAssistant.TryParse(valueJson, out value))
			{
				return value;
			}

			return null;
		}

		/// <summary>
		/// Serializes the float.
		/// </summary>
		/// <param name="value">Value to serialize.</param>
		public static string SerializeFloat(float? value)
		{
			if (value == null)
			{
				return "null";
			}

			return ((float)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Deserializes the float.
		/// </summary>
		/// <param name="valueJson">JSON to deserialize.</param>
		public static float? DeserializeFloat(string valueJson)
		{
			if (String.IsNullOrEmpty(valueJson))
			{
				return null;
			}

			valueJson = valueJson.Trim();

			if (valueJson == "null")
			{
				return null;
			}

			float value;
			if (ParseAssistant.TryParse(valueJson, out value))
			{
				return value;
			}

			return null;
		}

		/// <summary>
		/// Removes double or single quoting around the value if present.
		/// </summary>
		/// <param name="value">Value to remove quoting from.</param>
		public static string TrimQuotes(string value)
		{
			// Quotes are removed only when both ends carry the same quote, so 'a" and any single
			// character come back unchanged.
			if (value.Length > 1)
			{
				char firstChar = value[0];
				char lastChar = value[value.Length - 1];

				if (firstChar == lastChar)
				{
					if (firstChar == '\'' || firstChar == '"')
					{
						value = value.Substring(1, value.Length - 2);
					}
				}
			}

			return value;
		}

		/// <summary>
		/// Escapes the string.
		/// </summary>
		/// <param name="text">The string to escape.</param>
		public static string EscapeString(string text)
		{
			for (int index = 0; index < text.Length; index++)
			{
				char value = text[index];

				if (value > 0x7e)
				{
					text = text.Substring(0, index) + CharToUnicodeString(value) + text.Substring(index + 1);

					index += 5;
				}
				else
				{
					string escaped;

					switch (value)
					{
						case '\b':
							escaped = "\\b";
							break;
						case '\f':
							escaped = "\\f";
							break;
						case '\n':
							escaped = "\\n";
							break;
						case '\r':
							escaped = "\\r";
							break;
						case '\t':
							escaped = "\\t";
							break;
						case '"':
							escaped = "\\\"";
							break;
						case '/':
							escaped = "\\/";
							break;
						case '\\':
							escaped = "\\\\";
							break;
						default:
							escaped = value < 0x20 ? CharToUnicodeString(value) : null;
							break;
					}

					if (escaped != null)
					{
						text = text.Substring(0, index) + escaped + text.Substring(index + 1);
						// Skip past the inserted escape so its backslash is not escaped again.
						index += escaped.Length - 1;
					}
				}
			}

			return text;
		}

		/// <summary>
		/// Unescapes the string.
		/// </summary>
		/// <param name="text">The text to unescape.</param>
		public static string UnescapeString(string text)
		{
			for (int index = 0; index < text.Length; index++)
			{
				char value = text[index];

				// A backslash as the last character is kept as is.
				if (value == '\\' && index != text.Length - 1)
				{
					char nextChar = text[index + 1];
					char escaped;
					int tempIndex = 2;

					switch (nextChar)
					{
						case '0':
							escaped = '\0';
							break;
						case 'b':
							escaped = '\b';
							break;
						case '/':
							escaped = '/';
							break;
						case 'f':
							escaped = '\f';
							break;
						case 'n':
							escaped = '\n';
							break;
						case 'r':
							escaped = '\r';
							break;
						case 't':
							escaped = '\t';
							break;
						case 'u':
							{
								escaped = nextChar;

								if (index < text.Length - 5)
								{
									escaped = UnicodeStringToChar(text.Substring(index, 6));
									tempIndex = 6;
								}

								break;
							}
						case 'x':
							{
								escaped = nextChar;

								if (index < text.Length - 3)
								{
									// Likewise \x needs two hex digits, so \x41 becomes A.
									escaped = UnicodeStringToChar(text.Substring(index, 4));
									tempIndex = 4;
								}

								break;
							}
						default:
							// Any other escaped character stands for itself, so \" gives " and \\
							// gives \.
							escaped = nextChar;
							break;
					}

					// The loop then moves past the single replacement character, so it is never
					// rescanned. The three characters \\n become a backslash followed by n, not a
					// newline.
					text = text.Substring(0, index) + escaped.ToString() + text.Substring(index + tempIndex);
				}
			}

			return text;
		}

		/// <summary>
		/// Tests whether the JSON is valid.
		/// </summary>
		/// <param name="json">JSON to test.</param>
		public static bool IsValidJson(string json)
		{
			return new JsonChecker().Check(json);
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Transforms a character into a unicode string.
		/// </summary>
		/// <param name="value">Character to transform.</param>
		private static string CharToUnicodeString(char value)
		{
			char hex1 = IntToHex((value >> 12) & 0xf);
			char hex2 = IntToHex((value >> 8) & 0xf);
			char hex3 = IntToHex((value >> 4) & 0xf);
			char hex4 = IntToHex(value & 0xf);

			return "\\u" + hex1 + hex2 + hex3 + hex4;
		}

		/// <summary>
		/// Transforms a supported unicode string into a character.
		/// </summary>
		/// <param name="value">Unicode string to transform.</param>
		/// <remarks>
		/// Supported formats are:
		/// \uXXXX, where XXX is a hex number.
		/// </remarks>
		private static char UnicodeStringToChar(string value)
		{
			if (value.Length < 2)
			{
				throw new ArgumentException("Unicode string has invalid length.");
			}

			return (char)Convert.ToInt32(value.Substring(2), 16);
		}

		/// <summary>
		/// Transforms an integer into its equivalent hex character.
		/// </summary>
		/// <param name="value">Integer to convert.</param>
		private static char IntToHex(int value)
		{
			// Value must be 0 to 15, and letters come out lower case.
			return (value <= 9) ? (char)(value + '0') : (char)(value - 0xa + 'a');
		}

		#endregion
	}
}
