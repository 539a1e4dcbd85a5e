/*
 * Shows one trophy sprite per collectible in centred rows, fully visible when the active profile
 * owns the collectible and hidden otherwise (faint in debug builds). Rebuild recreates every
 * sprite and wires its button; Refresh only repositions and recolours existing ones. Pressing an
 * owned trophy raises TrophyClicked and plays the click sound; in debug builds any press also
 * toggles ownership and rebuilds.
 */
using UnityEngine;
using System.Collections.Generic;

using EVDAFEN;

public class TrophyCase : MonoBehaviour
{
	public event System.Action<CollectibleDatabase.CollectibleData> TrophyClicked;

	public CollectibleDatabase CollectibleDatabase;

	public tk2dSprite TrophyPrefab;
	public Vector2 TrophySpacing;
	public Vector2 TrophyBasePosition;
	public float TrophyBaseScale;
	public int MaxTrophiesPerRow;
	public AudioClip ClickSound;

	private List<tk2dSprite> _trophies = new List<tk2dSprite>();

	// Use this for initialization
	void Start()
	{
		Rebuild();
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Refresh()
	{
		LayoutTrophies();
	}

	private void Rebuild()
	{
		foreach (tk2dSprite theTrophy in _trophies)
		{
			Destroy(theTrophy.gameObject);
		}
		_trophies.Clear();

		foreach (CollectibleDatabase.CollectibleData theData in CollectibleDatabase.SortedCollectibles)
		{
			tk2dSprite theTrophy = (tk2dSprite)Instantiate(TrophyPrefab);
			theTrophy.spriteId = theTrophy.collection.GetSpriteIdByName(theData.RewardTokenIconId);

			theTrophy.transform.parent = transform;
			theTrophy.transform.localPosition = Vector3.zero;

			tk2dButton button = theTrophy.GetComponent<tk2dButton>();
			if (button != null)
			{
				// The collectible Id goes into the button name, which OnTrophyPressed uses to look
				// the collectible up.
				button.name = theData.Id;
				button.viewCamera = CameraUtility.GetFirstCameraFor(theTrophy.gameObject);
				button.ButtonPressedEvent += OnTrophyPressed;
			}

			_trophies.Add(theTrophy);
		}

		LayoutTrophies();
	}

	private void OnTrophyPressed(tk2dButton pSource)
	{
		if (TrophyClicked != null)
		{
			if (PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.HasCollectible(pSource.name))
			{
				TrophyClicked(CollectibleDatabase.GetCollectible(pSource.name));
				Audio.Play(ClickSound);
			}
		}

		if (Debug.isDebugBuild)
		{
			if (PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.HasCollectible(pSource.name))
				PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.Remove(pSource.name);
			else
				PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.GiveCollectible(pSource.name);

			Rebuild();
		}
	}

	private void LayoutTrophies()
	{
		int trophiesPerRow = MaxTrophiesPerRow;

		// Rows needed at the maximum width, then the narrowest row that still fits into that many
		// rows, so rows come out even. E.g. 10 trophies, max 8: 2 rows, the loop stops at 4,
		// giving 5 per row instead of 8 and 2. MaxTrophiesPerRow must be above zero.
		int rowCount = ((_trophies.Count - 1) / trophiesPerRow) + 1;
		while ((trophiesPerRow * rowCount) >= _trophies.Count)
			trophiesPerRow--;

		trophiesPerRow++;

		int trophyIndex = 0;

		// Indexes _trophies in SortedCollectibles order, so both must still match in order and
		// count as Rebuild built them.
		foreach (CollectibleDatabase.CollectibleData theData in CollectibleDatabase.SortedCollectibles)
		{
			int columnIndex = trophyIndex % trophiesPerRow;
			int rowIndex = trophyIndex / trophiesPerRow;

			// A short last row is centred on its own count; 5 in a row puts columns at -2 to +2
			// spacings.
			int trophiesInRow = Mathf.Min(trophiesPerRow, _trophies.Count - (rowIndex * trophiesPerRow));

			// Horizontal spacing grows 10% per row, and each row gets its own depth.
			float spacingX = TrophySpacing.x * (1.0f + (rowIndex * 0.1f));
			_trophies[trophyIndex].transform.localPosition = new Vector3(
				TrophyBasePosition.x + ((float)columnIndex - (trophiesInRow - 1) * 0.5f) * spacingX,
				TrophyBasePosition.y + (float)rowIndex * TrophySpacing.y,
				-rowIndex);

			if (PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.HasCollectible(theData.Id))
			{
				_trophies[trophyIndex].color = new Color(1, 1, 1, 1);

				if (Debug.isDebugBuild)
					_trophies[trophyIndex].color = new Color(1, 1, 1, 1);
			}
			else
			{
				_trophies[trophyIndex].color = new Color(1, 1, 1, 0);

				if (Debug.isDebugBuild)
					_trophies[trophyIndex].color = new Color(1, 1, 1, 0.25f);
			}

			trophyIndex++;
		}
	}
}
