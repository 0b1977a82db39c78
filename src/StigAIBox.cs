using UnityEngine;

/// <summary>
/// A box in a duel chunk's obstacle group. Once its group is prepared, the first time the away
/// car's position (x, z) falls inside the box the away car plays the box's move, e.g. a lane
/// change round an obstacle ahead of it.
/// </summary>
public class StigAIBox : MyMonoBehaviour
{
	public string animName;
	/// <summary>
	/// Width (x) and length (z) of the box, centred on its position; y is not checked.
	/// </summary>
	public Vector3 size = new Vector3(4f, 4f, 4f);

	private bool _armed;

	public void OnChunkSpawned(Chunk chunk)
	{
		_armed = false;
	}

	public void PrepareForUse()
	{
		_armed = true;
	}

	public void CheckForStig(float x, float z)
	{
		if (!_armed)
		{
			return;
		}

		Vector3 p = position;
		if (Mathf.Abs(x - p.x) <= 0.5f * size.x && Mathf.Abs(z - p.z) <= 0.5f * size.z)
		{
			_armed = false;
			StigAnims.instance.theAnimation.CrossFade(animName);
		}
	}
}
