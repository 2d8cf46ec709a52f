using UnityEngine;

/// <summary>
/// Moves a dimmed object (a shooting block's ball, kept on a layer the level's lights skip) and its
/// children onto a lit layer when it is fired.
/// </summary>
public class LightLayerSwitch : MonoBehaviour {

	public string unDimmedLayer = LayersAndTags.Layer.DEFAULT;

	public void OnUnDim() {
		int layer = LayerMask.NameToLayer(unDimmedLayer);
		Transform[] children = GetComponentsInChildren<Transform>();
		for (int i = 0; i < children.Length; i++) {
			children[i].gameObject.layer = layer;
		}
	}
}
