// Stand-in for the iOS utility plugin's EtceteraManager: an empty component (only ever created, never asked).
using UnityEngine;

public class EtceteraManager : MonoBehaviour
{
}
