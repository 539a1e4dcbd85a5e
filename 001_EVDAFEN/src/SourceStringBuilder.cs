using System.Globalization;
using System.Text;

namespace EVDAFEN.NonUnity
{
	/// <summary>
	/// Builds indented text, such as JSON in verbose mode. The indentation of a line is written
	/// with its first Append, so an Indent or Unindent right after AppendLine still applies to
	/// the new line.
	/// </summary>
	public class SourceStringBuilder
	{
		private const char IndentCharacter = '\t';

		private StringBuilder _builder = new StringBuilder();
		private int _indentLevel = 0;
		private bool _isAtLineStart = true;

		public void Append(string pValue)
		{
			WriteIndentIfAtLineStart();
			_builder.Append(pValue);
		}

		public void Append(char pValue)
		{
			WriteIndentIfAtLineStart();
			_builder.Append(pValue);
		}

		/// <summary>
		/// Written with '.' as the decimal point whatever the device's language, in the shortest
		/// form that reads back as the same number.
		/// </summary>
		public void Append(double pValue)
		{
			WriteIndentIfAtLineStart();
			_builder.Append(pValue.ToString("R", CultureInfo.InvariantCulture));
		}

		public void AppendLine()
		{
			_builder.Append('\n');
			_isAtLineStart = true;
		}

		public void Indent()
		{
			_indentLevel++;
		}

		public void Unindent()
		{
			if (_indentLevel > 0)
			{
				_indentLevel--;
			}
		}

		public override string ToString()
		{
			return _builder.ToString();
		}

		private void WriteIndentIfAtLineStart()
		{
			if (_isAtLineStart)
			{
				_builder.Append(IndentCharacter, _indentLevel);
				_isAtLineStart = false;
			}
		}
	}
}
