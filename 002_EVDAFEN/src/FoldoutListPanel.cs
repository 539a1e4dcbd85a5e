using UnityEngine;

/// <summary>
/// One row of a <see cref="FoldoutList"/>. Closed it shows only its caption row; open it also shows
/// its details (<see cref="OpenContent"/>). Pressing its header button opens or closes it; the list
/// keeps one panel open at a time and lays the rows out again.
/// </summary>
public class FoldoutListPanel : MonoBehaviour
{
	/// <summary>
	/// Height of the row while closed.
	/// </summary>
	public float ClosedHeight = 1.0f;

	/// <summary>
	/// Height of the row while open.
	/// </summary>
	public float OpenHeight = 3.0f;

	/// <summary>
	/// Objects shown only while the panel is open (description, action button and the like).
	/// </summary>
	public GameObject[] OpenContent;

	/// <summary>
	/// The caption row's button; pressing it opens or closes the panel. A panel without one stays
	/// as it is (an information row).
	/// </summary>
	public tk2dButton HeaderButton;

	private FoldoutList _list;
	private bool _isOpen;

	/// <summary>
	/// Whatever the page that made the panel wants to keep with it.
	/// </summary>
	public object Extra { get; set; }

	public bool IsOpen
	{
		get { return _isOpen; }
	}

	/// <summary>
	/// The height the list gives the row now.
	/// </summary>
	public float Height
	{
		get { return _isOpen ? OpenHeight : ClosedHeight; }
	}

	/// <summary>
	/// The list the panel was added to; set by <see cref="FoldoutList.AddPanel"/>.
	/// </summary>
	internal FoldoutList List
	{
		get { return _list; }
		set { _list = value; }
	}

	protected void Awake()
	{
		if (HeaderButton != null)
		{
			HeaderButton.targetObject = gameObject;
			HeaderButton.messageName = "OnHeaderPressed";
		}
	}

	protected void Start()
	{
		SetOpenContentActive(_isOpen);
	}

	public virtual void OnShow()
	{
		gameObject.SetActive(true);
	}

	public void OnHide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the panel; the list closes the one that was open, lays the rows out and raises
	/// <see cref="FoldoutList.PanelOpened"/>.
	/// </summary>
	public void Open()
	{
		if (_isOpen)
		{
			return;
		}
		if (_list != null)
		{
			_list.CloseAllBut(this);
		}
		_isOpen = true;
		SetOpenContentActive(true);
		OnOpened();
		if (_list != null)
		{
			_list.OnPanelOpened(this);
		}
	}

	/// <summary>
	/// Shows the details of an opened panel; subclasses then adjust what they show.
	/// </summary>
	protected virtual void OnOpened()
	{
	}

	public virtual void Close()
	{
		bool lWasOpen = _isOpen;
		_isOpen = false;
		SetOpenContentActive(false);
		if (lWasOpen && _list != null)
		{
			_list.Layout();
		}
	}

	private void OnHeaderPressed()
	{
		if (_isOpen)
		{
			Close();
		}
		else
		{
			Open();
		}
	}

	private void SetOpenContentActive(bool pActive)
	{
		if (OpenContent == null)
		{
			return;
		}
		foreach (GameObject lObject in OpenContent)
		{
			if (lObject != null)
			{
				lObject.SetActive(pActive);
			}
		}
	}
}
