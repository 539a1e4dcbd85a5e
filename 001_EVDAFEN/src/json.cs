/*
 * Implements a JSON value type with its own decoder and encoder. JValue holds one tagged value: a
 * type tag plus a payload that is a string, a double, a dictionary of JValues or a list of
 * JValues, with nothing stored for true, false and null. Decode walks the text recursively through
 * a TextTokenizer, building nested JValues; Encode walks them back into text through a
 * SourceStringBuilder, optionally adding line breaks and indentation for objects. Implicit
 * conversions to and from int, float, double, string and bool let callers build and read values
 * without naming the type, and reading a mismatched type yields a default such as 0 or empty text
 * instead of throwing.
 */
using UnityEngine;
using System;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using EVDAFEN.NonUnity;


// JSON encode/decode.



namespace EVDAFEN
{
namespace JSON
{
	public class JValue
	{
		public enum Type { String, Number, Object, Array, True, False, Null }
		/// <summary>
		/// Tag that decides how _value is read; true and false are carried by the tag alone.
		/// </summary>
		private Type _type;

		public enum EncodeMode { Compact, Verbose }

		/// <summary>
		/// Payload for String, Number, Object and Array values; numbers are always stored as double
		/// so later Convert calls see one type.
		/// </summary>
		private object _value;

		public JValue(string pString)
		{
			_value = pString;
			_type = Type.String;
		}

		public JValue(float pNumber)
		{
			_value = (double)pNumber;
			_type = Type.Number;
		}

		public JValue(double pNumber)
		{
			_value = pNumber;
			_type = Type.Number;
		}

		public JValue(Dictionary<string, JValue> pObject)
		{
			_value = pObject;
			_type = Type.Object;
		}

		public JValue(List<JValue> pArray)
		{
			_value = pArray;
			_type = Type.Array;
		}

		public JValue(bool pValue)
		{
			// No payload is stored: the tag alone carries the boolean.
			_type = pValue ? Type.True : Type.False;
		}

		public JValue()
		{
			_type = Type.Null;
		}

		/// <summary>
		/// Accepts only null, int, float, double, bool and string by exact runtime type; anything
		/// else, such as a long or a decimal, throws ArgumentException.
		/// </summary>
		public JValue(object pObject)
		{
			_value = pObject;
			if (pObject == null)
			{
				_type = Type.Null;
			}
			else if (pObject.GetType() == typeof(int) || pObject.GetType() == typeof(float) || pObject.GetType() == typeof(double))
			{
				_type = Type.Number;
				// Ints and floats are widened to double here, e.g. 3 becomes 3.0, matching the
				// other numeric constructors.
				_value = Convert.ToDouble(_value);
			}
			else if (pObject.GetType() == typeof(bool))
			{
				_type = (bool)pObject == true ? Type.True : Type.False;
				_value = null;
			}
			else if (pObject.GetType() == typeof(string))
			{
				_type = Type.String;
			}
			else
			{
				throw new ArgumentException("Invalid object type");
			}
		}

		public static JValue Decode(string pString)
		{
			// Parses one value from the start of the text; malformed input is reported as a
			// FormatException through ThrowError.
			return DecodeValue(new TextTokenizer(pString));
		}

		protected static void ThrowError(TextTokenizer pTokenizer, string pMessage)
		{
			// Always throws, appending the tokenizer's nearby text to help locate the problem.
			throw new System.FormatException(pMessage + " near \"" + pTokenizer.NearContext + "\"");
		}

		protected static JValue DecodeValue(TextTokenizer pTokenizer)
		{
			string token = pTokenizer.TakeToken();
			if (token == "true")
			{
				return new JValue(true);
			}
			if (token == "false")
			{
				return new JValue(false);
			}
			if (token == "null")
			{
				return new JValue();
			}
			// A number may arrive as several tokens; the sign, integer part, '.', fraction and
			// exponent are glued back into one string before parsing.
			if (token == "-" || StringUtility.IsNumeric(token))
			{
				string fullNumber = token;
				if (token == "-")
				{
					fullNumber += pTokenizer.TakeToken();
				}
				if (pTokenizer.PeekToken() == ".")
				{
					fullNumber += pTokenizer.TakeToken();
					fullNumber += pTokenizer.TakeToken();
				}
				// Exponent: after e or E comes one token, and if that token is a sign, one more
				// token with the digits.
				if (pTokenizer.PeekToken().ToLower() == "e")
				{
					fullNumber += pTokenizer.TakeToken();
					token = pTokenizer.TakeToken();
					fullNumber += token;
					if (token == "+" || token == "-")
					{
						fullNumber += pTokenizer.TakeToken();
					}
				}
				// The invariant culture keeps '.' as the decimal point whatever the device locale.
				return new JValue(double.Parse(fullNumber, CultureInfo.InvariantCulture));
			}
			if (token == "\"")
			{
				return new JValue(DecodeString(pTokenizer));
			}
			if (token == "{")
			{
				var dictionary = new Dictionary<string, JValue>();
				// Empty object: the closing brace is consumed directly, since the loop below
				// expects at least one key.
				if (pTokenizer.PeekToken() == "}")
				{
					pTokenizer.TakeToken();
				}
				else
				{
					while (true)
					{
						pTokenizer.ExpectToken("\"");
						string key = DecodeString(pTokenizer);
						pTokenizer.ExpectToken(":");
						JValue value = DecodeValue(pTokenizer);
						// A duplicate key makes Dictionary.Add throw ArgumentException rather than
						// keeping the last value.
						dictionary.Add(key, value);
						// After each member only ',' or '}' is accepted, so a trailing comma
						// before '}' fails at the next ExpectToken for a quote.
						char nextToken = pTokenizer.TakePunctuationToken();
						if (nextToken == '}')
						{
							break;
						}
						if (nextToken != ',')
						{
							ThrowError(pTokenizer, "Expected comma or }, got " + nextToken);
						}
					}
				}
				return new JValue(dictionary);
			}
			if (token == "[")
			{
				var list = new List<JValue>();
				// Same shape as objects: an empty array closes at once, otherwise values are read
				// until ']' with ',' between them.
				if (pTokenizer.PeekToken() == "]")
				{
					pTokenizer.TakeToken();
				}
				else
				{
					while (true)
					{
						JValue arrayValue = DecodeValue(pTokenizer);
						list.Add(arrayValue);
						char nextToken = pTokenizer.TakePunctuationToken();
						if (nextToken == ']')
						{
							break;
						}
						if (nextToken != ',')
						{
							ThrowError(pTokenizer, "Expected comma or ], got " + nextToken);
						}
					}
				}
				return new JValue(list);
			}
			ThrowError(pTokenizer, "Couldn't decode value");
			// Not reached, since ThrowError always throws; present so every path returns a value.
			return null;
		}

		protected static string DecodeString(TextTokenizer pTokenizer)
		{
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				// Reads raw characters after the opening quote, which the caller has already
				// consumed, until an unescaped closing quote.
				char c = pTokenizer.TakeCharacter();

				switch (c)
				{
				case '\"':
					return sb.ToString();
				case '\\':
					c = pTokenizer.TakeCharacter();
					switch (c)
					{
					case '\"':
					case '/':
					case '\\':
						sb.Append(c);
						break;
					case 'b':
						sb.Append('\b');
						break;
					case 'n':
						sb.Append('\n');
						break;
					case 'r':
						sb.Append('\r');
						break;
					case 'f':
						sb.Append('\f');
						break;
					case 't':
						sb.Append('\t');
						break;
					case 'u':
						string hextok = pTokenizer.TakeCharacters(4);
						sb.Append((char)int.Parse(hextok, NumberStyles.HexNumber));
						break;
					default:
						// Any other escaped character is rejected; the break after it is never
						// reached.
						JValue.ThrowError(pTokenizer, "Bad escape character");	
						break;
					}
					break;
				default:
					sb.Append(c);
					break;
				}
			}
		}

		public string Encode(EncodeMode pMode = EncodeMode.Compact)
		{
			return Encode(this, pMode);
		}

		public static string Encode(JValue pValue, EncodeMode pMode = EncodeMode.Compact)
		{
			var sb = new SourceStringBuilder();
			EncodeInto(sb, pValue, pMode);
			return sb.ToString();
		}

		protected static void EncodeInto(SourceStringBuilder pStringBuilder, JValue pValue, EncodeMode pMode)
		{
			// Shared comma flag for the array and object branches, reset before each loop.
			bool firstPair = true;
			switch (pValue._type)
			{
			case Type.Null:
				pStringBuilder.Append("null");
				break;
			case Type.True:
			case Type.False:
				// ToString goes through the string conversion, which yields the lowercase JSON
				// literals true and false.
				pStringBuilder.Append(pValue.ToString());
				break;
			case Type.Number:
				pStringBuilder.Append((double)pValue);
				break;
			case Type.String:
				// For a String value ToString returns the stored text unquoted; EncodeString adds
				// the quotes and escapes.
				EncodeString(pValue.ToString(), pStringBuilder);
				break;
			case Type.Array:
				// Arrays stay on one line in both modes; only objects get line breaks and
				// indentation in Verbose mode.
				pStringBuilder.Append("[");
				firstPair = true;
				// Enumerating an array JValue yields its elements in list order.
				foreach (JValue element in pValue)
				{
					if (!firstPair)
					{
						pStringBuilder.Append(',');
					}
					firstPair = false;
					EncodeInto(pStringBuilder, element, pMode);
				}
				pStringBuilder.Append(']');
				break;
			case Type.Object:
				pStringBuilder.Append('{');
				if (pMode == EncodeMode.Verbose)
				{
					pStringBuilder.AppendLine();
					pStringBuilder.Indent();
				}
				firstPair = true;
				// Members are written in the dictionary's enumeration order.
				foreach (var pair in pValue.KeyValuePairs)
				{
					if (!firstPair)
					{
						pStringBuilder.Append(',');
						if (pMode == EncodeMode.Verbose)
						{
							pStringBuilder.AppendLine();
						}
					}
					firstPair = false;
					EncodeString(pair.Key, pStringBuilder);
					pStringBuilder.Append(':');
					EncodeInto(pStringBuilder, pair.Value, pMode);
				}
				if (pMode == EncodeMode.Verbose)
				{
					pStringBuilder.AppendLine();
					pStringBuilder.Unindent();
				}
				pStringBuilder.Append('}');
				break;
			}
		}

		protected static void EncodeString(string pString, SourceStringBuilder pStringBuilder)
		{
			pStringBuilder.Append('"');
			// Escapes backspace, newline, tab, carriage return, form feed, backslash and quote;
			// every other character is written unchanged.
			foreach (char c in pString)
			{
				switch (c)
				{
				case '\b':
					pStringBuilder.Append("\\b");
					break;
				case '\n':
					pStringBuilder.Append("\\n");
					break;
				case '\t':
					pStringBuilder.Append("\\t");
					break;
				case '\r':
					pStringBuilder.Append("\\r");
					break;
				case '\f':
					pStringBuilder.Append("\\f");
					break;
				case '\\':
					pStringBuilder.Append("\\\\");
					break;
				case '"':
					pStringBuilder.Append("\\\"");
					break;
				default:
					pStringBuilder.Append(c);
					break;
				}
			}
			pStringBuilder.Append('"');
		}

		/// <summary>
		/// Each access returns a new instance, so adding to one result never affects another.
		/// </summary>
		public static JValue EmptyObject
		{
			get
			{
				return new JValue(new Dictionary<string, JValue>());
			}
		}

		public static JValue EmptyArray
		{
			get
			{
				return new JValue(new List<JValue>());
			}
		}

		public static JValue NullValue
		{
			get
			{
				return new JValue();
			}
		}

		public Type ValueType
		{
			get
			{
				return _type;
			}
		}

		public bool IsObject
		{
			get
			{
				return _type == Type.Object;
			}
		}

		public bool IsArray
		{
			get
			{
				return _type == Type.Array;
			}
		}

		public bool IsNull
		{
			get
			{
				return _type == Type.Null;
			}
		}

		public bool IsNumber
		{
			get
			{
				return _type == Type.Number;
			}
		}

		public bool IsBoolean
		{
			get
			{
				return _type == Type.True || _type == Type.False;
			}
		}

		/// <summary>
		/// Returns the stored dictionary itself, so changes made through it change this value.
		/// </summary>
		public Dictionary<string, JValue> AsDictionary
		{
			get
			{
				if (!IsObject)
				{
					throw new System.InvalidOperationException("Value is not an object");
				}
				return (Dictionary<string, JValue>)_value;
			}
		}

		public List<JValue> AsList
		{
			get
			{
				if (!IsArray)
				{
					throw new System.InvalidOperationException("Value is not an array");
				}
				return (List<JValue>)_value;
			}
		}

        /// <summary>
        /// Elements pass through the implicit conversions.
        /// </summary>
        public static JValue FromEnumerable(IEnumerable<int> pValue)
        {
            var value = JValue.EmptyArray;
            value.Add(pValue);
            return value;
        }

        public static JValue FromEnumerable(IEnumerable<float> pValue)
        {
            var value = JValue.EmptyArray;
            value.Add(pValue);
            return value;
        }

        public static JValue FromEnumerable(IEnumerable<string> pValue)
        {
            var value = JValue.EmptyArray;
            value.Add(pValue);
            return value;
        }

        public static JValue FromEnumerable(IEnumerable<bool> pValue)
        {
            var value = JValue.EmptyArray;
            value.Add(pValue);
            return value;
        }

		/// <summary>
		/// False and null are false; numbers go through the int conversion, which rounds, so 0.6 is
		/// true while 0.4, 0 and negatives are false; strings, arrays and objects are always true,
		/// even when empty.
		/// </summary>
		public bool BoolValue
		{
			get
			{
				switch (_type)
				{
				case Type.False:
				case Type.Null:
					return false;
				case Type.Number:
					return ((int)this) > 0;
				default:
					return true;
				}
			}
		}

		public object NativeValue
		{
			get
			{
				// Only scalars convert: Number gives a boxed double, String the string, booleans a
				// bool and Null returns null.
				if (IsObject || IsArray)
				{
					throw new InvalidOperationException("Cannot convert array or object to a native type");
				}
				if (_type == Type.False || _type == Type.True)
				{
					return (bool)this;
				}
				return _value;
			}
		}

		public override string ToString()
		{
			// Uses the string conversion, so numbers come out through double.ToString in the
			// current culture and arrays or objects as placeholders, not JSON; Encode produces
			// JSON text.
			return (string)this;
		}

		/// <summary>
		/// A missing key returns a fresh Null value rather than throwing, so callers can test
		/// IsNull; assigning into that returned value does not add the key.
		/// </summary>
		public JValue this[string pKey]
		{
			get
			{
				if (!IsObject)
				{
					throw new System.InvalidOperationException("Value is not an object");
				}
				var dict = AsDictionary;
				if (dict.ContainsKey(pKey))
				{
					return dict[pKey];
				}
				return NullValue;
			}
			set
			{
				if (!IsObject)
				{
					throw new System.InvalidOperationException("Value is not an object");
				}
				// Adds or replaces, unlike Add(string, JValue), which throws when the key already
				// exists.
				AsDictionary[pKey] = value;
			}
		}

		public void Add(JValue pValue)
		{
			if (!IsArray)
			{
				throw new System.InvalidOperationException("Value is not an array");
			}
			AsList.Add(pValue);
		}

		protected void Add(IEnumerable<JValue> pEnumerable)
		{
			if (!IsArray)
			{
				throw new System.InvalidOperationException("Value is not an array");
			}
			foreach (var value in pEnumerable)
			{
				AsList.Add(value);
			}
		}

		/// <summary>
		/// Each int becomes a Number through the implicit conversion before being appended; the
		/// float, string and bool overloads below work the same way.
		/// </summary>
		protected void Add(IEnumerable<int> pEnumerable)
		{
			if (!IsArray)
			{
				throw new System.InvalidOperationException("Value is not an array");
			}
			foreach (var value in pEnumerable)
			{
				AsList.Add(value);
			}
		}

		protected void Add(IEnumerable<float> pEnumerable)
		{
			if (!IsArray)
			{
				throw new System.InvalidOperationException("Value is not an array");
			}
			foreach (var value in pEnumerable)
			{
				AsList.Add(value);
			}
		}

		protected void Add(IEnumerable<string> pEnumerable)
		{
			if (!IsArray)
			{
				throw new System.InvalidOperationException("Value is not an array");
			}
			foreach (var value in pEnumerable)
			{
				AsList.Add(value);
			}
		}

		protected void Add(IEnumerable<bool> pEnumerable)
		{
			if (!IsArray)
			{
				throw new System.InvalidOperationException("Value is not an array");
			}
			foreach (var value in pEnumerable)
			{
				AsList.Add(value);
			}
		}

		public void Add(string pKey, JValue pValue)
		{
			if (!IsObject)
			{
				throw new System.InvalidOperationException("Value is not an object");
			}
			AsDictionary.Add(pKey, pValue);
		}

		public bool ContainsKey(string pKey)
		{
			if (IsObject)
			{
				return AsDictionary.ContainsKey(pKey);
			}
			return false;
		}

		/// <summary>
		/// For objects this yields values only, without keys; KeyValuePairs gives both. Scalars
		/// throw InvalidOperationException.
		/// </summary>
		public IEnumerator<JValue> GetEnumerator()
		{
			if (IsObject)
			{
				return AsDictionary.Values.GetEnumerator();
			}
			if (IsArray)
			{
				return AsList.GetEnumerator();
			}
			throw new System.InvalidOperationException("Value is not enumerable");
		}

		public IEnumerable<KeyValuePair<string, JValue>> KeyValuePairs
		{
			get
			{
				// Throws through AsDictionary when this value is not an object.
				return AsDictionary;
			}
		}

		public bool IsEnumerable
		{
			get
			{
				return IsObject || IsArray;
			}
		}

		//====================================================================

		public static implicit operator JValue(int pValue)
		{
			// Converted to double so ints share the Number payload type.
			return new JValue((double)pValue);
		}

		public static implicit operator JValue(float pValue)
		{
			return new JValue(pValue);
		}

		public static implicit operator JValue(double pValue)
		{
			return new JValue(pValue);
		}

		public static implicit operator JValue(string pValue)
		{
			return new JValue(pValue);
		}

		public static implicit operator JValue(bool pValue)
		{
			return new JValue(pValue);
		}

		public static implicit operator int(JValue pValue)
		{
			switch (pValue._type)
			{
			case Type.Number:
				try
				{
					// Convert.ToInt32 rounds to the nearest integer with halves to even, e.g. 2.5
					// gives 2 and 3.7 gives 4; values outside the int range are logged and become
					// 0.
					return Convert.ToInt32(pValue._value);
				}
				catch (OverflowException)
				{
					Debug.LogError("Failed to convert " + pValue._value + " to integer");
					return 0;
				}
			case Type.True:
				return 1;
			// Strings, false, null, arrays and objects all give 0; a numeric string is not parsed.
			default:
				return 0;
			}
		}

		public static implicit operator double(JValue pValue)
		{
			switch (pValue._type)
			{
			case Type.Number:
				return Convert.ToDouble(pValue._value);
			case Type.True:
				return 1d;
			default:
				return 0d;
			}
		}

		public static implicit operator float(JValue pValue)
		{
			// Goes through the double conversion, so strings and containers give 0 and true gives
			// 1.
			return (float)(double)pValue;
		}

		public static implicit operator string (JValue pValue)
		{
			switch (pValue._type)
			{
			case Type.True:
				return "true";
			case Type.False:
				return "false";
			case Type.Null:
				return string.Empty;
			case Type.Array:
				return "<Array>";
			case Type.Object:
				return "<Object>";
			default:
				// Strings return their text and numbers their double.ToString form in the current
				// culture.
				if (pValue._value != null)
				{
					return pValue._value.ToString();
				}
				return string.Empty;
			}
		}

		public static implicit operator bool(JValue pValue)
		{
			// Lets a JValue be tested directly in a condition, following the BoolValue rules.
			return pValue.BoolValue;
		}
	}

	public static class Extensions
	{
		/// <summary>
		/// Extension shorthand so text can be parsed by calling DecodeJSON on the string itself.
		/// </summary>
		public static JValue DecodeJSON(this string pString)
		{
			return JValue.Decode(pString);
		}
	}
}
}
