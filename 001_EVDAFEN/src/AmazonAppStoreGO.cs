/*
 * Declares an empty MonoBehaviour component that carries no fields or behavior.
 */
using UnityEngine;

public class AmazonAppStoreGO : MonoBehaviour
{
}
