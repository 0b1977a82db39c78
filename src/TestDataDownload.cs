/*
 * Begins a data download, live or not per isLive, waits until it completes, then instantiates the
 * config prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TestDataDownload : MySingletonMonoBehaviour<TestDataDownload>
{
	public bool isLive = false;
	public Config configPrefab;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	IEnumerator Start()
	{
		DataDownload.instance.BeginDownload(isLive);
		yield return StartCoroutine(DataDownload.instance.WaitUntilCompleted());
		
		GameObject.Instantiate(configPrefab);
	}
}
