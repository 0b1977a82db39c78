/*
 * Shows and hides a popup root through tweaks; while the root is active, Update writes alpha into
 * every material's _Color and scale into the root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Support;

public class UIBlendModulateTest : MySingletonMonoBehaviour<UIBlendModulateTest>
{
	public Transform root;
	public Shader[] shaders;
	public Material[] materials;

	[Range(0, 1)] public float alpha = 1;
	[Range(0.5f, 1.5f)] public float scale = 1;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	void Start()
	{
		root.gameObject.SetActive(false);
	}

	void Update()
	{
		if (root.gameObject.activeInHierarchy)
		{
			Color color = new Color(1,1,1,alpha);
			foreach (Material m in materials)
			{
				m.SetColor("_Color", color);
			}
			root.localScale = new Vector3(scale, scale, scale);
		}
	}

	[Tweak]
	void Show()
	{
		if (! root.gameObject.activeInHierarchy)
		{
			// Reset before activation so the show animation starts from transparent and unscaled.
			alpha = 0;
			scale = 1;
			root.gameObject.SetActive(true);
			animation.Play("PopupShow");
		}
	}
	
	[Tweak]
	void Hide()
	{
		if (root.gameObject.activeInHierarchy)
		{
			StartCoroutine(HideCR());
		}
	}
	
	IEnumerator HideCR()
	{
		animation.Play("PopupHide");
		// The root is deactivated only once alpha reaches 0 or below.
		while (alpha > 0)
		{
			yield return null;
		}
		root.gameObject.SetActive(false);
	}
}
