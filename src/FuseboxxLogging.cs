/*
 * On start, FuseSDK logging stays on only if it was already on and LiveOrTest.isTest holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FuseboxxLogging : MonoBehaviour
{
	IEnumerator Start ()
	{
		FuseSDK fuse = Object.FindObjectOfType<FuseSDK>();
		if(fuse.logging)
		{
			fuse.logging = LiveOrTest.isTest;
		}
		yield return null;
	}
}
