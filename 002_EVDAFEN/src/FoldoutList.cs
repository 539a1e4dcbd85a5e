using System;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// A vertical list of foldout panels inside a <see cref="DraggableContainer"/>, drawn by its own
/// camera on the list object's layer. Panels are stacked downward from the list's origin; one panel
/// is open at a time, and the draggable scrolls as far as the rows reach below the visible height.
/// </summary>
public class FoldoutList : MonoBehaviour
{
	/// <summary>
	/// Gap between two rows.
	/// </summary>
	public float Spacing = 0.1f;

	/// <summary>
	/// Height of the visible part of the list; rows below it are reached by scrolling.
	/// </summary>
	public float VisibleHeight = 6.0f;

	public event Action<FoldoutListPanel> PanelOpened;

	protected DraggableContainer _draggable;
	protected int _actualInternalLayer;

	private readonly List<FoldoutListPanel> _panels = new List<FoldoutListPanel>();

	public IEnumerable<FoldoutListPanel> Panels
	{
		get { return _panels.ToArray(); }
	}

	/// <summary>
	/// Tab pages add panels from their own Start, so the draggable and the layer are found here.
	/// </summary>
	protected void Awake()
	{
		_actualInternalLayer = gameObject.layer;
		for (Transform lTransform = transform; lTransform != null && _draggable == null; lTransform = lTransform.parent)
		{
			_draggable = lTransform.GetComponent<DraggableContainer>();
		}
	}

	public virtual void Start()
	{
		Layout();
	}

	public void AddPanel(FoldoutListPanel pPanel)
	{
		pPanel.transform.parent = transform;
		pPanel.gameObject.SetLayerRecursively(_actualInternalLayer);
		pPanel.List = this;
		_panels.Add(pPanel);
		Layout();
	}

	/// <summary>
	/// Removes and destroys every panel.
	/// </summary>
	public void Clear()
	{
		foreach (FoldoutListPanel lPanel in _panels)
		{
			lPanel.List = null;
			lPanel.gameObject.SetActive(false);
			Destroy(lPanel.gameObject);
		}
		_panels.Clear();
		Layout();
	}

	/// <summary>
	/// Stacks the rows downward, each as high as it is now, and lets the draggable scroll to the
	/// last one.
	/// </summary>
	internal void Layout()
	{
		float lY = 0f;
		foreach (FoldoutListPanel lPanel in _panels)
		{
			Vector3 lPosition = lPanel.transform.localPosition;
			lPanel.transform.localPosition = new Vector3(0f, -lY, lPosition.z);
			lY += lPanel.Height + Spacing;
		}
		if (_draggable != null)
		{
			_draggable.MaximumOffset = Mathf.Max(0f, lY - Spacing - VisibleHeight);
		}
	}

	/// <summary>
	/// Closes every open panel except <paramref name="pPanel"/>, before it opens.
	/// </summary>
	internal void CloseAllBut(FoldoutListPanel pPanel)
	{
		foreach (FoldoutListPanel lPanel in _panels)
		{
			if (lPanel != pPanel && lPanel.IsOpen)
			{
				lPanel.Close();
			}
		}
	}

	/// <summary>
	/// Called by a panel once it has opened: lays the rows out again and raises PanelOpened.
	/// </summary>
	internal void OnPanelOpened(FoldoutListPanel pPanel)
	{
		Layout();
		if (PanelOpened != null)
		{
			PanelOpened(pPanel);
		}
	}
}
