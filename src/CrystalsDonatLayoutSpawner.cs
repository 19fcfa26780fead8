using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds a VerticalLayoutGroup at Start to lay out its children.
/// </summary>
public class CrystalsDonatLayoutSpawner : MonoBehaviour {
	// Use this for initialization
	void Start () {
        gameObject.AddComponent<VerticalLayoutGroup>();
	}

}
