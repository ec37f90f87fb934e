// Replaces the NGUI UI kit: only the members that src/ and the start call.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab, put under parent.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = GameObject.Instantiate(prefab);
		go.transform.parent = parent.transform;
		return go;
	}
}

public class UITexture : MonoBehaviour
{
	public int width = 100, height = 100;
	public Texture mainTexture;
	float mFillAmount = 1;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = System.Math.Clamp(value, 0f, 1f); }
	}
}

public class UILabel : MonoBehaviour
{
	public string text;
}
