using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

public class RewardTokenQueue : MonoBehaviour
{
	public Transform TokenPrefab;

	// Tween scale of tokens
	public Vector3 TokenScale;

	public float Spacing;

	// Tokens in the queue currently
	private List<Transform> _liveTokens = new List<Transform>();

	// Old, live tokens that are hidden
	private List<Transform> _hiddenTokens = new List<Transform>();
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{	
		
	}


	public void ShowTokens(int pCount)
	{
		// Centers the row on the parent, e.g. 3 tokens with spacing 2 sit at -2, 0 and 2.
		float xPos = -(pCount-1) * Spacing * 0.5f;

		while(_liveTokens.Count < pCount)
		{
			// A hidden token is taken back before a new one is made.
			Transform token = _hiddenTokens.Count > 0 ? _hiddenTokens[_hiddenTokens.Count-1] : GenerateNewToken();
			_hiddenTokens.Remove(token);

			if(_liveTokens.Count > 0)
			{
				// A new token copies the rotation of the current last one.
				token.transform.localRotation = _liveTokens[_liveTokens.Count-1].localRotation;
			}


			// New tokens go at the front, so they take the leftmost slots.
			_liveTokens.Insert(0, token);
		}

		for(int i=0; i<pCount; ++i)
		{
			Go.killAllTweensWithTarget(_liveTokens[i]);

			// Tokens still at zero scale are new or fully hidden, so they are placed at once and
			// grown; the others slide to their new slot and finish growing.
			if(_liveTokens[i].localScale == Vector3.zero)
			{
				_liveTokens[i].localPosition = new Vector3(xPos+i*Spacing, 0, 0);
				Go.to(_liveTokens[i], 0.2f, new TweenConfig { delay = 0.2f }
					.scale(TokenScale));
			}
			else
			{
				Go.to(_liveTokens[i], 0.2f, new TweenConfig()
					.localPosition(new Vector3(xPos+i*Spacing, 0, 0))
					.scale(TokenScale));
			}
		}

		if(_liveTokens.Count > pCount)
		{
			for(int i=pCount; i<_liveTokens.Count; ++i)
			{
				Go.to(_liveTokens[i], 0.2f, new TweenConfig()
					.scale(Vector3.zero));
				
				// Surplus tokens shrink away and are kept in _hiddenTokens rather than destroyed.
				_hiddenTokens.Add(_liveTokens[i]);
			}

			_liveTokens.RemoveRange(pCount, _liveTokens.Count-pCount);
		}
	}

	private Transform GenerateNewToken()
	{
		Transform token = (Transform)Instantiate(TokenPrefab);
		token.parent = transform;
		token.localPosition = Vector3.zero;
		token.localScale = Vector3.zero;
		
		return token;
	}
}
