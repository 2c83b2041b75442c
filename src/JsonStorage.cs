/*
 * Component that only holds an array of text assets assigned in the editor.
 */
using UnityEngine;

public class JsonStorage : MonoBehaviour {
 [SerializeField]
 private TextAsset[] _files;
}
