/*
 * Component on the loading overlay object. Showing activates it, optionally sets a localized
 * message and recentres it; hiding deactivates it.
 */
using UnityEngine;

public class LoadingOverlayBehaviour : MonoBehaviour {

	public tk2dTextMesh Text;

	private Camera _interfaceCamera;
    
	protected void Awake(){

	}
	
	public void Show(string pMessageStringId){
		
		Debug.Log ("I want to be visible now");
          
		gameObject.SetActive(true);

		// With an empty id the previous message stays on screen.
		if (!string.IsNullOrEmpty(pMessageStringId)) 
		{
			SetMessage(EVDAFEN.LanguageManager.Instance.GetText(pMessageStringId));
		}

        // Resets x and y to zero and keeps z.
        transform.localPosition = new Vector3( 0, 0, transform.localPosition.z );
	}	
	
	public void Hide(){
		
		Debug.Log ("I want to be hidden now");
		gameObject.SetActive(false);
	}

	public void SetMessage( string pMessage ){
		Text.text = pMessage;
        Text.Commit();
	}

	public Camera InterfaceCamera
	{
        get
		{
			// Found by object name on first access and cached afterwards.
			if ( _interfaceCamera == null )
			{
				_interfaceCamera = GameObject.Find( "_Interface Camera" ).GetComponent<Camera>();
			}
			return _interfaceCamera;
		}
	}
	
}
