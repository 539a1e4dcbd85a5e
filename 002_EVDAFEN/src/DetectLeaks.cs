/*
 * Every GUI pass, finds all loaded Texture2D objects, counts them by runtime type name, and lists
 * each count as a label.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectLeaks : MonoBehaviour {
 void OnGUI()
 {
 Object[] textures = GameObject.FindObjectsOfType(typeof(Texture2D));
 Dictionary<string, int> dict = new Dictionary<string, int>();
 foreach (Object texture in textures)
 {
 string typeName = texture.GetType().ToString();
 if (dict.ContainsKey(typeName))
 dict[typeName] += 1;
 else
 dict[typeName] = 1;
 }
 List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>(dict);
 // Comparing the second value with the first sorts in descending order, so the most common type is
 // listed first.
 list.Sort(delegate(KeyValuePair<string, int> firstPair,
 KeyValuePair<string, int> nextPair) {
 return nextPair.Value.CompareTo(firstPair.Value);
 }
 );
 foreach (KeyValuePair<string, int> kvp in list)
 GUILayout.Label(kvp.Key + ": " + kvp.Value);
 }
}
