// The start: what run.txt can't say about the run's world — positions, blank clips and curves, object arrays, the track chunks' copies and the car meshes' resources.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scene
{
	/// <summary>Local positions of run.txt's objects by name (the chunks' layout is the same in every chunk).</summary>
	static readonly Dictionary<string, Vector3> runPositions = new Dictionary<string, Vector3>
	{
		{ "scenery0", new Vector3(0f, 0f, 0f) },
		{ "scenery1", new Vector3(0f, 0f, 32f) },
		{ "parked", new Vector3(-4f, 0f, 40f) },
		{ "low", new Vector3(4f, 0f, 24f) },
		{ "nuts", new Vector3(0f, 1f, 8f) },
		{ "nut0", new Vector3(0f, 0f, 0f) },
		{ "nut1", new Vector3(0f, 0f, 4f) },
		{ "nut2", new Vector3(0f, 0f, 8f) },
		{ "nut3", new Vector3(0f, 0f, 12f) },
		{ "nut4", new Vector3(0f, 0f, 16f) },
		{ "pickups", new Vector3(0f, 1f, 52f) },
		{ "turn", new Vector3(-4f, 0f, 20f) },
		{ "death", new Vector3(0f, 1f, -2f) },
		{ "side", new Vector3(0f, 1f, 0f) },
		{ "roof", new Vector3(0f, 2f, 0f) },
		{ "under", new Vector3(0f, 0.5f, 0f) },
		{ "chassisPivot", new Vector3(0f, 0.5f, 0f) },
		{ "upperCollider", new Vector3(0f, 1.5f, 0f) },
		{ "lowerCollider", new Vector3(0f, 0.5f, 0f) },
		{ "surface", new Vector3(0f, -0.5f, 0f) },
		{ "GameCamera", new Vector3(0f, 5f, -10f) },
	};

	/// <summary>Animations and the clip names the code plays on them (blank clips).</summary>
	static readonly Dictionary<string, string[]> runClips = new Dictionary<string, string[]>
	{
		{ "PlayerCar", new[] { "ShuttleCrash" } },
		{ "vehicleAnimation", new[] { "Neutral", "MoveLeft", "MoveRight", "ShuttleMoveLeft", "ShuttleMoveRight" } },
		{ "chassisAnimation", new[] { "ChassisIdle", "ChassisRock", "ChassisJump", "ShuttleRock" } },
		{ "helmetAnimation", new[] { "HelmetIdle", "HelmetRock", "HelmetLookLeft", "HelmetLookRight", "HelmetShake" } },
		{ "StigAnims", new[] { "StigSaveMe_PC1", "StigSaveMe_PC2", "StigSaveMe_PL", "StigSaveMe_PR", "StigMoveRight" } },
	};

	static partial void RunPlaceholders()
	{
		foreach (var pair in objects)
		{
			GameObject go = pair.Value;
			Vector3 p;
			if (runPositions.TryGetValue(go.name, out p))
				go.transform.localPosition = p;
			string[] clips;
			Animation animation = go.GetComponent<Animation>();
			if (animation != null && runClips.TryGetValue(go.name, out clips))
				foreach (string clip in clips)
					animation.AddClip(new AnimationClip { name = clip }, clip);
		}
		foreach (Trigger trigger in Find<Trigger>())
			trigger.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);

		// A duck lowers the car to half height for half a second.
		foreach (CarCurves curves in Find<CarCurves>())
			curves.duck = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.1f, 0.5f), new Keyframe(0.6f, 0.5f), new Keyframe(0.7f, 1f));
		// Hard obstacle groups grow likelier over the first ten minutes.
		foreach (ChunkManager manager in Find<ChunkManager>())
			manager.difficultyCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

		foreach (NutLocatorGroup group in Find<NutLocatorGroup>())
			group.locators = Enumerable.Range(0, group.transform.childCount).Select(i => group.transform.GetChild(i)).ToArray();
		SceneryProp[] houses = Find<SceneryProp>().Where(p => p.type == SceneryPropType.Unknown).ToArray();
		foreach (SceneryPropPlaceholder placeholder in Find<SceneryPropPlaceholder>())
			placeholder.allowedProps = houses;
		foreach (CarGfx gfx in Find<CarGfx>())
			gfx.wheelAnchors = gfx.GetComponentsInChildren<Transform>(true).Where(t => t.name.StartsWith("wheel")).ToArray();
		foreach (Shuttle shuttle in Find<Shuttle>())
			shuttle.jets = shuttle.jetsRoot.GetComponentsInChildren<ParticleSystem>(true);
		foreach (Sucker sucker in Find<Sucker>())
			sucker.bags = sucker.model.GetComponentsInChildren<MeshRenderer>(true);
		foreach (Sky sky in Find<Sky>())
			sky.gameCameraRotation = Find<GameCamera>().First().transform;

		// Enough chunks of the kinds that follow one another for five at once to be out.
		foreach (string chunk in new[] { "ChunkPool/slow", "ChunkPool/medium", "ChunkPool/fast", "ChunkPool/shuttle" })
			CopyInPlace(objects[chunk], 5);

		// The cars and drivers PlayerMeshPool loads by path: blank meshes, blank SD materials.
		PlayerMeshPool pool = Find<PlayerMeshPool>().First();
		foreach (string field in new[] { "_carResources", "_driverResources" })
		{
			var table = (System.Collections.IDictionary)typeof(PlayerMeshPool).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pool);
			foreach (string[] paths in table.Values)
			{
				for (int i = 0; i < 2; i++)
				{
					var mesh = new GameObject(paths[i].Substring(paths[i].LastIndexOf('/') + 1));
					mesh.SetActive(false);
					new GameObject("mesh").transform.parent = mesh.transform;
					mesh.transform.GetChild(0).gameObject.AddComponent<MeshRenderer>();
					StandIn.RegisterResource(paths[i], mesh);
					mesh.SetActive(true);
				}
				StandIn.RegisterResource(paths[2], new Material((Shader)null) { name = paths[2] });
			}
		}
	}

	/// <summary>Copies of an object beside it under the same parent, as the editor's duplicates.</summary>
	static void CopyInPlace(GameObject original, int count)
	{
		original.SetActive(false);
		for (int i = 1; i <= count; i++)
		{
			var copy = (GameObject)UnityEngine.Object.Instantiate(original);
			copy.name = original.name + i;
			copy.transform.parent = original.transform.parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.SetActive(true);
		}
		original.SetActive(true);
	}

	/// <summary>What physics would report when the car meets an obstacle: the trigger of that kind (Death, Bounce, Duck,
	/// StigDeath) nearest the car on the live track reaches the car's OnTriggerEnter, unless the car's colliders are off
	/// or their layers ignore each other.</summary>
	public static string Hit(string kind)
	{
		TriggerType type = (TriggerType)System.Enum.Parse(typeof(TriggerType), kind);
		Collider car = PlayerCar.instance.carColliders.lowerCollider;
		Trigger trigger = UnityEngine.Object.FindObjectsOfType(typeof(Trigger)).Cast<Trigger>()
			.Where(t => t.type == type && t.collider.enabled && (t.obstacleProp == null || t.obstacleProp.placeholder != null))
			.OrderBy(t => Mathf.Abs(t.position.z)).FirstOrDefault();
		if (trigger == null)
			return "no " + kind + " on the track";
		if (!car.enabled || Physics.GetIgnoreLayerCollision(car.gameObject.layer, trigger.gameObject.layer))
			return "no contact";
		StandIn.DeliverTrigger(PlayerCar.instance.gameObject, trigger.collider);
		return null;
	}

	/// <summary>The car coming to rest on the road: its fall stops and the road's collider touches it.</summary>
	public static void Land()
	{
		PlayerCar.instance.theRigidbody.velocity = Vector3.zero;
		var collision = new Collision { collider = UnityEngine.Object.FindObjectOfType<Ground>().GetComponentInChildren<Collider>() };
		StandIn.DeliverCollision(PlayerCar.instance.gameObject, collision);
		StandIn.DeliverCollision(PlayerCar.instance.gameObject, collision, "OnCollisionStay");
	}
}
