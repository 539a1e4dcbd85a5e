using UnityEngine;

/// <summary>
/// Small makers for the pieces the menu builders put in the scene: child objects, labels, buttons,
/// sprites, renderers and the in/out poses of a TransformBistate. Art is a blank placeholder.
/// </summary>
public static class MenuParts
{
	/// <summary>Seconds a menu piece takes to tween in or out.</summary>
	public const float TweenTime = 0.2f;

	/// <summary>The font every text is made with; the menu builder sets it first.</summary>
	public static tk2dFontData Font;

	public static GameObject Child(Transform pParent, string pName)
	{
		return Child(pParent, pName, Vector3.zero);
	}

	public static GameObject Child(Transform pParent, string pName, Vector3 pPosition)
	{
		GameObject child = new GameObject(pName);
		child.transform.parent = pParent;
		child.transform.localPosition = pPosition;
		return child;
	}

	public static T Add<T>(Transform pParent, string pName) where T : Component
	{
		return Child(pParent, pName).AddComponent<T>();
	}

	/// <summary>A text showing pText as it stands.</summary>
	public static tk2dTextMesh Text(Transform pParent, string pName, string pText)
	{
		tk2dTextMesh text = Add<tk2dTextMesh>(pParent, pName);
		text.font = Font;
		text.text = pText;
		text.Commit();
		Renderer(text.gameObject);
		return text;
	}

	/// <summary>A text the language file fills at Start (LocalizedText), in upper case.</summary>
	public static tk2dTextMesh Label(Transform pParent, string pName, string pTextKey)
	{
		tk2dTextMesh text = Text(pParent, pName, pTextKey);
		text.gameObject.AddComponent<LocalizedText>().ForceUppercase = true;
		return text;
	}

	/// <summary>
	/// A button sending pMessage to pTarget when pressed; with a label key it shows that text.
	/// </summary>
	public static tk2dButton Button(Transform pParent, string pName, GameObject pTarget, string pMessage, string pLabelKey)
	{
		tk2dButton button = Add<tk2dButton>(pParent, pName);
		button.targetObject = pTarget;
		button.messageName = pMessage ?? string.Empty;
		if (pLabelKey != null)
		{
			Label(button.transform, "Label", pLabelKey);
		}
		return button;
	}

	/// <summary>A button that also tweens in and out (scaled to nothing when out).</summary>
	public static tk2dButton BistateButton(Transform pParent, string pName, GameObject pTarget, string pMessage, string pLabelKey, bool pManual)
	{
		tk2dButton button = Button(pParent, pName, pTarget, pMessage, pLabelKey);
		Bistate(button.gameObject, pManual);
		return button;
	}

	/// <summary>
	/// In: where the object stands, full size; out: the same spot scaled to nothing. Add it after
	/// placing the object (its Awake snaps it out).
	/// </summary>
	public static TransformBistate Bistate(GameObject pObject, bool pManual)
	{
		return Bistate(pObject, pManual, Vector3.zero);
	}

	public static TransformBistate Bistate(GameObject pObject, bool pManual, Vector3 pOutScale)
	{
		TransformBistate bistate = pObject.AddComponent<TransformBistate>();
		Vector3 position = pObject.transform.localPosition;
		bistate.InState = new TransformBistate.State { Position = position, TransitionTime = TweenTime };
		bistate.OutState = new TransformBistate.State { Position = position, Scale = pOutScale, TransitionTime = TweenTime };
		bistate.ManualControl = pManual;
		return bistate;
	}

	/// <summary>A child object that tweens in and out.</summary>
	public static TransformBistate BistateChild(Transform pParent, string pName, bool pManual)
	{
		return Bistate(Child(pParent, pName), pManual);
	}

	public static T Sprite<T>(Transform pParent, string pName, tk2dSpriteCollectionData pCollection, string pSpriteName) where T : tk2dBaseSprite
	{
		T sprite = Add<T>(pParent, pName);
		SetSprite(sprite, pCollection, pSpriteName);
		return sprite;
	}

	public static void SetSprite(tk2dBaseSprite pSprite, tk2dSpriteCollectionData pCollection, string pSpriteName)
	{
		pSprite.collection = pCollection;
		pSprite.spriteId = pCollection.GetSpriteIdByName(pSpriteName);
		Renderer(pSprite.gameObject);
	}

	/// <summary>A renderer with its own blank material, for code that fades or hides what is drawn.</summary>
	public static MeshRenderer Renderer(GameObject pObject)
	{
		MeshRenderer renderer = pObject.GetComponent<MeshRenderer>();
		if (renderer == null)
		{
			renderer = pObject.AddComponent<MeshRenderer>();
		}
		if (renderer.sharedMaterial == null)
		{
			renderer.sharedMaterial = new Material(string.Empty);
		}
		return renderer;
	}

	/// <summary>A blank font whose characters are all 0.3 units wide.</summary>
	public static tk2dFontData MakeFont()
	{
		tk2dFontData font = new GameObject("MenuFont").AddComponent<tk2dFontData>();
		font.chars = new tk2dFontChar[256];
		for (int i = 0; i < font.chars.Length; i++)
		{
			font.chars[i] = new tk2dFontChar { advance = 0.3f };
		}
		EngineHost.MakeAsset(font.gameObject);
		return font;
	}

	/// <summary>A sprite with a one-quad mesh, for code that copies the mesh of what it draws.</summary>
	public static tk2dSprite QuadSprite(Transform pParent, string pName, tk2dSpriteCollectionData pCollection, string pSpriteName)
	{
		tk2dSprite sprite = Sprite<tk2dSprite>(pParent, pName, pCollection, pSpriteName);
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(0f, -0.5f, 0f), new Vector3(1f, -0.5f, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(1f, 0.5f, 0f) };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		sprite.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
		return sprite;
	}

	/// <summary>Turns a built object into a prefab asset.</summary>
	public static T Prefab<T>(T pComponent) where T : Component
	{
		SavedDefaults.Fill(pComponent.gameObject);
		EngineHost.MakeAsset(pComponent.gameObject);
		return pComponent;
	}
}
