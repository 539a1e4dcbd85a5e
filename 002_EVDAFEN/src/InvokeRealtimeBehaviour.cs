/*
 * Sends a message to a script after a delay measured in real time, so it still fires while
 * Time.timeScale is zero. The component removes itself after sending or when cancelled.
 */
using UnityEngine;
using System.Collections;

public class InvokeRealtimeBehaviour : MonoBehaviour
{
    public string Message;
    public MonoBehaviour TargetScript;

    public void InvokeRealtime(MonoBehaviour pTargetScript, string pMessage, float pSeconds)
    {
        Message = pMessage;
        TargetScript = pTargetScript;
        
        // Stopping the pending wait (the only coroutine here) means a new call replaces it instead
        // of sending twice.
        StopAllCoroutines();
        // Pass a delay of zero or less and the while loop never yields, so the message is sent
        // before StartCoroutine returns.
        StartCoroutine(InvokeCoroutine(pMessage, pSeconds));
    }

    private IEnumerator InvokeCoroutine(string pMessage, float pSeconds)
    {
        float timeToCall = Time.realtimeSinceStartup + pSeconds;
        while (timeToCall > Time.realtimeSinceStartup)
        {
            yield return 0;
        }
        
		// The target may have been destroyed while waiting; Unity's null check then skips the
		// send.
		if (TargetScript != null)
			TargetScript.SendMessage(pMessage);

        Dispose();
    }
    
    public void CancelInvokeRealtime()
    {
        StopAllCoroutines();
        Dispose();
    }
    
    private void Dispose()
    {
        TargetScript = null;
        
        // Destroys only this component, not its GameObject.
        Destroy(this);
    }
}
