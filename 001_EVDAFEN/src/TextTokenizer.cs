using System;

namespace EVDAFEN.NonUnity
{
	/// <summary>
	/// Splits text into the tokens the JSON decoder reads. A token is a run of digits, a run of
	/// letters, or one other character, with whitespace skipped before it; digits and letters are
	/// separate tokens, so "1e5" gives "1", "e", "5". The raw character reads are for the inside
	/// of strings and skip nothing.
	/// </summary>
	public class TextTokenizer
	{
		private const int ContextLength = 16;

		private string _text;
		private int _position;

		public TextTokenizer(string pText)
		{
			_text = pText ?? string.Empty;
			_position = 0;
		}

		/// <summary>
		/// The text around the current position, for error messages.
		/// </summary>
		public string NearContext
		{
			get
			{
				int start = Math.Max(0, _position - ContextLength);
				int end = Math.Min(_text.Length, _position + ContextLength);
				return _text.Substring(start, end - start);
			}
		}

		/// <summary>
		/// Returns the next token, or "" at the end of the text.
		/// </summary>
		public string TakeToken()
		{
			SkipWhitespace();
			if (_position >= _text.Length)
			{
				return string.Empty;
			}

			int start = _position;
			char first = _text[_position];
			if (IsDigit(first))
			{
				while (_position < _text.Length && IsDigit(_text[_position]))
				{
					_position++;
				}
			}
			else if (char.IsLetter(first))
			{
				while (_position < _text.Length && char.IsLetter(_text[_position]))
				{
					_position++;
				}
			}
			else
			{
				_position++;
			}
			return _text.Substring(start, _position - start);
		}

		/// <summary>
		/// Returns the next token without taking it, or "" at the end of the text.
		/// </summary>
		public string PeekToken()
		{
			int position = _position;
			string token = TakeToken();
			_position = position;
			return token;
		}

		public void ExpectToken(string pToken)
		{
			string token = TakeToken();
			if (token != pToken)
			{
				throw new FormatException(string.Format("Expected \"{0}\" but found \"{1}\" near \"{2}\"", pToken, token, NearContext));
			}
		}

		/// <summary>
		/// Skips whitespace and takes the next single character.
		/// </summary>
		public char TakePunctuationToken()
		{
			SkipWhitespace();
			return TakeCharacter();
		}

		/// <summary>
		/// Takes the next character as it is; throws at the end of the text.
		/// </summary>
		public char TakeCharacter()
		{
			if (_position >= _text.Length)
			{
				throw new FormatException("Unexpected end of text near \"" + NearContext + "\"");
			}
			return _text[_position++];
		}

		/// <summary>
		/// Takes the next pCount characters as they are; throws if the text ends first.
		/// </summary>
		public string TakeCharacters(int pCount)
		{
			if (_position + pCount > _text.Length)
			{
				throw new FormatException("Unexpected end of text near \"" + NearContext + "\"");
			}
			string result = _text.Substring(_position, pCount);
			_position += pCount;
			return result;
		}

		private void SkipWhitespace()
		{
			while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
			{
				_position++;
			}
		}

		private static bool IsDigit(char pCharacter)
		{
			return pCharacter >= '0' && pCharacter <= '9';
		}
	}
}
