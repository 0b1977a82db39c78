using UnityEngine;


[ExecuteInEditMode]
public class OPPEditorGfx : MonoBehaviour {

	private void Awake() {
		#if UNITY_EDITOR
		#else
		Destroy(gameObject);		// destroy the post-process, only create in editor
		#endif
	}
}
