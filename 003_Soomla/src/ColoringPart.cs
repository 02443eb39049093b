/*
 * Gives each colourable region its own white RenderTexture, the size of its texture, which the
 * material samples as "_ColorTex" alongside the main texture. ExecuteInEditMode keeps the 100
 * pixels-per-unit scale applied in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ColoringPart : MonoBehaviour
{
	public Texture2D texture;
	public MeshRenderer rend;
	public RenderTexture rt;
	public Material originalMaterial;

	private void OnValidate()
	{
		rend.material = originalMaterial;
	}

	// Use this for initialization
	void Start()
	{
		Vector3 pos = transform.position;
		// Stacks parts by sibling order; sibling index 3, for example, sits at z -0.3.
		pos.z = transform.GetSiblingIndex() * -0.1f;
		transform.position = pos;

		rt = new RenderTexture(texture.width, texture.height, 0);
		rend.material = originalMaterial;
		rend.material.SetTexture("_ColorTex", rt);
		rend.material.mainTexture = texture;

		RenderTexture.active = rt;
		GL.Clear(true, true, Color.white);
		RenderTexture.active = null;
	}

	void Update()
	{
		if (texture == null)
			return;

		rend.transform.localScale = new Vector3(texture.width / 100.0f, texture.height / 100.0f, 1);
	}

	void OnDestroy()
	{
		if (rt != null)
			rt.Release();
	}
}
