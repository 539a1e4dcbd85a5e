using System.Text;
using EVDAFEN;

/// <summary>
/// Two columns of text built line by line: localized labels on the left, their values on the
/// right, so that each value stands beside its label.
/// </summary>
public class TwoColumnLayout
{
	private StringBuilder _left = new StringBuilder();
	private StringBuilder _right = new StringBuilder();
	private int _lineCount;

	/// <summary>
	/// The label column, one line per entry.
	/// </summary>
	public string Left
	{
		get { return _left.ToString(); }
	}

	/// <summary>
	/// The value column, one line per entry.
	/// </summary>
	public string Right
	{
		get { return _right.ToString(); }
	}

	/// <summary>
	/// An empty line in both columns.
	/// </summary>
	public void AddBreak()
	{
		AddLine(string.Empty, string.Empty);
	}

	/// <summary>
	/// A heading: the label with nothing beside it.
	/// </summary>
	public void Add(string pLabelId)
	{
		AddLine(LanguageManager.Instance.GetText(pLabelId), string.Empty);
	}

	/// <summary>
	/// A label and its value; whole numbers are written in the game's number format.
	/// </summary>
	public void Add(string pLabelId, object pValue)
	{
		string value = pValue is int ? TextUtility.FormatInteger((int)pValue) : pValue.ToString();
		AddLine(LanguageManager.Instance.GetText(pLabelId), value);
	}

	/// <summary>
	/// A label and its value, left out when the value is 0.
	/// </summary>
	public void AddIfNonZero(string pLabelId, int pValue)
	{
		if (pValue != 0)
		{
			Add(pLabelId, pValue);
		}
	}

	private void AddLine(string pLeft, string pRight)
	{
		if (_lineCount > 0)
		{
			_left.Append('\n');
			_right.Append('\n');
		}
		_left.Append(pLeft);
		_right.Append(pRight);
		_lineCount++;
	}
}
