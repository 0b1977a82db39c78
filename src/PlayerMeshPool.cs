/*
 * Hands out car and driver meshes on request and takes them back. Meshes placed as children of
 * this object in the scene are gathered in Start, given a Pooled component and deactivated.
 * FindMeshAndAttach reactivates a matching idle mesh and attaches it under the caller's transform,
 * and DetachMeshAndReturn puts it back. Cars and drivers listed in the two path tables are handled
 * differently: they are loaded from Resources and instantiated on each request, then destroyed on
 * return. Start must run before FindMeshAndAttach or the pool scan in MeshExists, because both
 * read the list Start builds. The HdOrSd flag decides which material each mesh keeps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerMeshPool : MyMonoBehaviour {

	//////////////////////////////////////
	// STATIC
	//////////////////////////////////////

	private static PlayerMeshPool _instance;
	/// <summary>
	/// Set in Awake, so it stays null until a pool has woken, and it returns the last
	/// PlayerMeshPool whose Awake ran.
	/// </summary>
	public static PlayerMeshPool instance {
		get {
			return _instance;
		}
	}

	//////////////////////////////////////
	// INSTANCE
	//////////////////////////////////////

	protected List<PlayerMesh> _playerMeshes;

	/// <summary>
	/// Each car maps to three Resources paths in a fixed order: index 0 is the body mesh, 1 is the
	/// wheel mesh and 2 is the material applied only in SD mode. FindMeshAndAttach relies on this
	/// order. Any car listed here is loaded and destroyed on each use rather than pooled.
	/// </summary>
	private Dictionary<PlayerCarId, string[]> _carResources = new Dictionary<PlayerCarId, string[]>()
	{
		{PlayerCarId.ArcticHilux, new string[]{"Meshes/Cars/ArcticHilux", "Meshes/Cars/ArcticHilux_Wheel", "Meshes/Cars/Materials/ArcticHilux@sd"}},
		{PlayerCarId.AygoRed, new string[]{"Meshes/Cars/AygoRed", "Meshes/Cars/AygoRed_Wheel", "Meshes/Cars/Materials/AygoRed@sd"}},
		{PlayerCarId.AygoBlueStripes, new string[]{"Meshes/Cars/AygoBlueStripes", "Meshes/Cars/AygoBlueStripes_Wheel", "Meshes/Cars/Materials/AygoBlueStripes@sd"}},
		{PlayerCarId.Camaro, new string[]{"Meshes/Cars/Camaro", "Meshes/Cars/Camaro_Wheel", "Meshes/Cars/Materials/Camaro@sd"}},
		{PlayerCarId.Checker, new string[]{"Meshes/Cars/Checker", "Meshes/Cars/Checker_Wheel", "Meshes/Cars/Materials/Checker@sd"}},
		{PlayerCarId.ClassicSupercar, new string[]{"Meshes/Cars/ClassicSupercar", "Meshes/Cars/ClassicSupercar_Wheel", "Meshes/Cars/Materials/ClassicSupercar@sd"}},
		{PlayerCarId.DodgeRam, new string[]{"Meshes/Cars/DodgeRam", "Meshes/Cars/DodgeRam_Wheel", "Meshes/Cars/Materials/DodgeRam@sd"}},
		{PlayerCarId.Escalator, new string[]{"Meshes/Cars/Escalator", "Meshes/Cars/Escalator_Wheel", "Meshes/Cars/Materials/Escalator@sd"}},
		{PlayerCarId.Fiat500, new string[]{"Meshes/Cars/Fiat500", "Meshes/Cars/Fiat500_Wheel", "Meshes/Cars/Materials/Fiat500@sd"}},
		{PlayerCarId.GeeblyPanda, new string[]{"Meshes/Cars/GeeblyPanda", "Meshes/Cars/GeeblyPanda_Wheel", "Meshes/Cars/Materials/GeeblyPanda@sd"}},
		{PlayerCarId.Grannymobile, new string[]{"Meshes/Cars/Grannymobile", "Meshes/Cars/Grannymobile_Wheel", "Meshes/Cars/Materials/Grannymobile@sd"}},
		{PlayerCarId.Hammerhead, new string[]{"Meshes/Cars/Hammerhead", "Meshes/Cars/Hammerhead_Wheel", "Meshes/Cars/Materials/Hammerhead@sd"}},
		{PlayerCarId.Herald, new string[]{"Meshes/Cars/Herald", "Meshes/Cars/Herald_Wheel", "Meshes/Cars/Materials/Herald@sd"}},
		{PlayerCarId.Hongqi, new string[]{"Meshes/Cars/Hongqi", "Meshes/Cars/Hongqi_Wheel", "Meshes/Cars/Materials/Hongqi@sd"}},
		{PlayerCarId.Impreza, new string[]{"Meshes/Cars/Impreza", "Meshes/Cars/Impreza_Wheel", "Meshes/Cars/Materials/Impreza@sd"}},
		{PlayerCarId.Kombi, new string[]{"Meshes/Cars/Kombi", "Meshes/Cars/Kombi_Wheel", "Meshes/Cars/Materials/Kombi@sd"}},
		{PlayerCarId.Lancia, new string[]{"Meshes/Cars/Lancia", "Meshes/Cars/Lancia_Wheel", "Meshes/Cars/Materials/Lancia@sd"}},
		{PlayerCarId.Limo, new string[]{"Meshes/Cars/Limo", "Meshes/Cars/Limo_Wheel", "Meshes/Cars/Materials/Limo@sd"}},
		{PlayerCarId.Oliver, new string[]{"Meshes/Cars/Oliver", "Meshes/Cars/Oliver_Wheel", "Meshes/Cars/Materials/Oliver@sd"}},
		{PlayerCarId.PeopleCarrier, new string[]{"Meshes/Cars/PeopleCarrier", "Meshes/Cars/PeopleCarrier_Wheel", "Meshes/Cars/Materials/PeopleCarrier@sd"}},
		{PlayerCarId.Polizia, new string[]{"Meshes/Cars/Polizia", "Meshes/Cars/PoliziaWheel", "Meshes/Cars/Materials/Polizia@sd"}},
		{PlayerCarId.RatRodTruck, new string[]{"Meshes/Cars/RatRodTruck", "Meshes/Cars/RatRodTruck_Wheel", "Meshes/Cars/Materials/RatRodTruck@sd"}},
		{PlayerCarId.StigEscalator, new string[]{"Meshes/Cars/StigEscalator", "Meshes/Cars/StigEscalator_Wheel", "Meshes/Cars/Materials/StigEscalator@sd"}},
		{PlayerCarId.StigMarina, new string[]{"Meshes/Cars/StigMarina", "Meshes/Cars/StigMarina_Wheel", "Meshes/Cars/Materials/StigMarina@sd"}},
		{PlayerCarId.StigMustang, new string[]{"Meshes/Cars/StigMustang", "Meshes/Cars/StigMustang_Wheel", "Meshes/Cars/Materials/StigMustang@sd"}},
		{PlayerCarId.StigRolls, new string[]{"Meshes/Cars/StigRolls", "Meshes/Cars/StigRolls_Wheel", "Meshes/Cars/Materials/StigRolls@sd"}},
		{PlayerCarId.StigViper, new string[]{"Meshes/Cars/StigViper", "Meshes/Cars/StigViper_Wheel", "Meshes/Cars/Materials/StigViper@sd"}},
		{PlayerCarId.StigVulcano, new string[]{"Meshes/Cars/StigVulcano", "Meshes/Cars/StigVulcano_Wheel", "Meshes/Cars/Materials/StigVulcano@sd"}},
		{PlayerCarId.StigZebra, new string[]{"Meshes/Cars/StigZebra", "Meshes/Cars/StigZebra_Wheel", "Meshes/Cars/Materials/StigZebra@sd"}},
		{PlayerCarId.Titanic, new string[]{"Meshes/Cars/Titanic", "Meshes/Cars/Titanic_Wheel", "Meshes/Cars/Materials/Titanic@sd"}},
		{PlayerCarId.XmasWrap, new string[]{"Meshes/Cars/XmasWrap", "Meshes/Cars/XmasWrap_Wheel", "Meshes/Cars/Materials/XmasWrap@sd"}}
  };

	/// <summary>
	/// Uses the same three-slot layout for drivers: index 0 is the helmet mesh, 1 is the driver
	/// body mesh and 2 is the SD material. A driver listed here is loaded from Resources on request
	/// and destroyed on return instead of being pooled.
	/// </summary>
	private Dictionary<PlayerCarDriverId, string[]> _driverResources = new  Dictionary<PlayerCarDriverId, string[]>()
	{
		{PlayerCarDriverId.AmericanFootball, new string[]{"Meshes/Drivers/AmericanFootball", "Meshes/Drivers/AmericanFootball_Driver", "Meshes/Drivers/Materials/AmericanFootball@sd"}},
		{PlayerCarDriverId.BeerHat, new string[]{"Meshes/Drivers/BeerHat_Helmet", "Meshes/Drivers/BeerHat_Driver", "Meshes/Drivers/Materials/BeerHat@sd"}},
		{PlayerCarDriverId.BoB, new string[]{"Meshes/Drivers/BoB_Helmet", "Meshes/Drivers/BoB_Driver", "Meshes/Drivers/Materials/BoB@sd"}},
		{PlayerCarDriverId.Bobby, new string[]{"Meshes/Drivers/Bobby", "Meshes/Drivers/Bobby_Driver", "Meshes/Drivers/Materials/Bobby@sd"}},
		{PlayerCarDriverId.Carnival, new string[]{"Meshes/Drivers/Carnival", "Meshes/Drivers/Carnival_Driver", "Meshes/Drivers/Materials/Carnival@sd"}},
		{PlayerCarDriverId.Cheetah, new string[]{"Meshes/Drivers/Cheetah", "Meshes/Drivers/Cheetah_Driver", "Meshes/Drivers/Materials/Cheetah@sd"}},
		{PlayerCarDriverId.Colander, new string[]{"Meshes/Drivers/Colander_Helmet", "Meshes/Drivers/Colander_Driver", "Meshes/Drivers/Materials/ColanderHelmet@sd"}},
		{PlayerCarDriverId.Cowboy, new string[]{"Meshes/Drivers/Cowboy_Helmet", "Meshes/Drivers/Cowboy_Driver", "Meshes/Drivers/Materials/Cowboy@sd"}},
		{PlayerCarDriverId.CowHead, new string[]{"Meshes/Drivers/CowHead_Helmet", "Meshes/Drivers/CowHead_Driver", "Meshes/Drivers/Materials/CowHead@sd"}},
		{PlayerCarDriverId.DeepSeaDiver, new string[]{"Meshes/Drivers/DSD_Helmet", "Meshes/Drivers/DSD_Driver", "Meshes/Drivers/Materials/DSD@sd"}},
		{PlayerCarDriverId.DrQ, new string[]{"Meshes/Drivers/DrQ", "Meshes/Drivers/DrQ_Driver", "Meshes/Drivers/Materials/DrQ@sd"}},
		{PlayerCarDriverId.F1, new string[]{"Meshes/Drivers/F1_Helmet", "Meshes/Drivers/F1_Driver", "Meshes/Drivers/Materials/F1@sd"}},
		{PlayerCarDriverId.Firefighter, new string[]{"Meshes/Drivers/Firefighter", "Meshes/Drivers/Firefighter_Driver", "Meshes/Drivers/Materials/Firefighter@sd"}},
		{PlayerCarDriverId.FlagAustralia, new string[]{"Meshes/Drivers/FlagAustralia", "Meshes/Drivers/FlagAustralia_Driver", "Meshes/Drivers/Materials/FlagAustralia@sd"}},
		{PlayerCarDriverId.FlagBelgium, new string[]{"Meshes/Drivers/FlagBelgium", "Meshes/Drivers/FlagBelgium_Driver", "Meshes/Drivers/Materials/FlagBelgium@sd"}},
		{PlayerCarDriverId.FlagBrazil, new string[]{"Meshes/Drivers/FlagBrazil", "Meshes/Drivers/FlagBrazil_Driver", "Meshes/Drivers/Materials/FlagBrazil@sd"}},
		{PlayerCarDriverId.FlagEngland, new string[]{"Meshes/Drivers/FlagEngland", "Meshes/Drivers/FlagEngland_Driver", "Meshes/Drivers/Materials/FlagEngland@sd"}},
		{PlayerCarDriverId.FlagFrance, new string[]{"Meshes/Drivers/FlagFrance", "Meshes/Drivers/FlagFrance_Driver", "Meshes/Drivers/Materials/FlagFrance@sd"}},
		{PlayerCarDriverId.FlagGermany, new string[]{"Meshes/Drivers/FlagGermany", "Meshes/Drivers/FlagGermany_Driver", "Meshes/Drivers/Materials/FlagGermany@sd"}},
		{PlayerCarDriverId.FlagItaly, new string[]{"Meshes/Drivers/FlagItaly", "Meshes/Drivers/FlagItaly_Driver", "Meshes/Drivers/Materials/FlagItaly@sd"}},
		{PlayerCarDriverId.FlagNetherlands, new string[]{"Meshes/Drivers/FlagNetherlands", "Meshes/Drivers/FlagNetherlands_Driver", "Meshes/Drivers/Materials/FlagNetherlands@sd"}},
		{PlayerCarDriverId.FlagPortugal, new string[]{"Meshes/Drivers/FlagPortugal", "Meshes/Drivers/FlagPortugal_Driver", "Meshes/Drivers/Materials/FlagPortugal@sd"}},
		{PlayerCarDriverId.FlagRussia, new string[]{"Meshes/Drivers/FlagRussia", "Meshes/Drivers/FlagRussia_Driver", "Meshes/Drivers/Materials/FlagRussia@sd"}},
		{PlayerCarDriverId.FlagSpain, new string[]{"Meshes/Drivers/FlagSpain", "Meshes/Drivers/FlagSpain_Driver", "Meshes/Drivers/Materials/FlagSpain@sd"}},
		{PlayerCarDriverId.FlagUSA, new string[]{"Meshes/Drivers/FlagUSA", "Meshes/Drivers/FlagUSA_Driver", "Meshes/Drivers/Materials/FlagUSA@sd"}},
		{PlayerCarDriverId.Football, new string[]{"Meshes/Drivers/Football", "Meshes/Drivers/Football_Driver", "Meshes/Drivers/Materials/Football@sd"}},
		{PlayerCarDriverId.Highwayman, new string[]{"Meshes/Drivers/Highwayman", "Meshes/Drivers/Highwayman_Driver", "Meshes/Drivers/Materials/Highwayman@sd"}},
		{PlayerCarDriverId.Interceptor, new string[]{"Meshes/Drivers/Interceptor_Helmet", "Meshes/Drivers/Interceptor_Driver", "Meshes/Drivers/Materials/Interceptor@sd"}},
		{PlayerCarDriverId.Knight, new string[]{"Meshes/Drivers/Knight_Helmet", "Meshes/Drivers/Knight_Driver", "Meshes/Drivers/Materials/Knight@sd"}},
		{PlayerCarDriverId.Liberty, new string[]{"Meshes/Drivers/Liberty", "Meshes/Drivers/Liberty_Driver", "Meshes/Drivers/Materials/Liberty@sd"}},
		{PlayerCarDriverId.Lion, new string[]{"Meshes/Drivers/Lion", "Meshes/Drivers/Lion_Driver", "Meshes/Drivers/Materials/Lion@sd"}},
		{PlayerCarDriverId.MotoX, new string[]{"Meshes/Drivers/MotoX_Helmet", "Meshes/Drivers/MotoX_Driver", "Meshes/Drivers/Materials/MotoX@sd"}},
		{PlayerCarDriverId.Panda, new string[]{"Meshes/Drivers/Panda", "Meshes/Drivers/Panda_Driver", "Meshes/Drivers/Materials/Panda@sd"}},
		{PlayerCarDriverId.Pumpkin, new string[]{"Meshes/Drivers/Pumpkin", "Meshes/Drivers/Pumpkin_Driver", "Meshes/Drivers/Materials/Pumpkin@sd"}},
		{PlayerCarDriverId.RetroRacer, new string[]{"Meshes/Drivers/RetroRacer_Helmet", "Meshes/Drivers/RetroRacer_Driver", "Meshes/Drivers/Materials/RetroRacerA@sd"}},
		{PlayerCarDriverId.Roman, new string[]{"Meshes/Drivers/Roman", "Meshes/Drivers/Roman_Driver", "Meshes/Drivers/Materials/Roman@sd"}},
		{PlayerCarDriverId.Rudolph, new string[]{"Meshes/Drivers/Rudolph", "Meshes/Drivers/Rudolph_Driver", "Meshes/Drivers/Materials/Rudolph@sd"}},
		{PlayerCarDriverId.ScooterMint, new string[]{"Meshes/Drivers/ScooterMint", "Meshes/Drivers/ScooterMint_Driver", "Meshes/Drivers/Materials/ScooterMint@sd"}},
		{PlayerCarDriverId.ScooterPink, new string[]{"Meshes/Drivers/ScooterPink", "Meshes/Drivers/ScooterPink_Driver", "Meshes/Drivers/Materials/ScooterPink@sd"}},
		{PlayerCarDriverId.ScooterVanilla, new string[]{"Meshes/Drivers/ScooterVanilla", "Meshes/Drivers/ScooterVanilla_Driver", "Meshes/Drivers/Materials/ScooterVanilla@sd"}},
		{PlayerCarDriverId.Snowman, new string[]{"Meshes/Drivers/Snowman", "Meshes/Drivers/Snowman_Driver", "Meshes/Drivers/Materials/Snowman@sd"}},
		{PlayerCarDriverId.Turkey, new string[]{"Meshes/Drivers/Turkey", "Meshes/Drivers/Turkey_Driver", "Meshes/Drivers/Materials/Turkey@sd"}},
		{PlayerCarDriverId.Witch, new string[]{"Meshes/Drivers/Witch", "Meshes/Drivers/Witch_Driver", "Meshes/Drivers/Materials/Witch@sd"}}
  };

	protected override void Awake() { 
		base.Awake();
		// Registers this object as the shared instance during Awake, which Unity runs before any
		// Start in the same load, so other scripts' Start methods can reach it.
		_instance = this;
		// Moves the pool root to (1000, 1000, 1000); pooled meshes resting under it keep their
		// local offsets from this point.
		transform.position = new Vector3(1000, 1000, 1000);
	}
	
	/// <summary>
	/// Builds the pool. Every pool mesh child must be active at this moment, because
	/// GetComponentsInChildren without includeInactive skips inactive objects.
	/// </summary>
	void Start () { 
		// We don't want to have many wheels in the scene, but because we duplicate objects at runtime and with the way unity handles prefabs, we need many
		// instances of the prefab so that we can set automatically the materials at runtime.

		List<PlayerMesh> meshList = GetComponentsInChildren<PlayerMesh>().ToList();
		// The list is a snapshot taken before any copying, so the new wheel copies are not
		// themselves copied. Each wheel becomes four instances; for example, two wheel meshes in
		// the scene give eight.
		foreach(PlayerMesh meshReference in meshList) {
			if(meshReference.playerMeshType == PlayerMeshType.CarWheel) {
				PlayerMesh originalMesh = meshReference;
        for (int i = 0; i < 3; i++) {
		      // Each copy is given the original's name, because Instantiate appends "(Clone)", and
		      // the original's parent, so the second GetComponentsInChildren call below finds it.
		      PlayerMesh m = Instantiate(originalMesh) as PlayerMesh;
		      m.name = originalMesh.name;
          m.transform.parent = originalMesh.transform.parent;
        }
      }
		}

		// Let's keep a list in memory
		_playerMeshes = GetComponentsInChildren<PlayerMesh>().ToList<PlayerMesh>();
		// The list is gathered again so that it includes the wheel copies made above.
		foreach(PlayerMesh mesh in _playerMeshes) { 
			// Adding Pooled here runs its Awake, which records the mesh's current parent, local
			// position and rotation as the rest pose that DetachMeshAndReturn restores.
			mesh.gameObject.AddComponent<Pooled>(); // We add a Pooled component to each player mesh in the scene.
			// In SD mode every renderer of the mesh gets the SD material of the mesh; the material that is not used is unloaded afterwards.
			MeshRenderer[] rendererList = mesh.GetComponentsInChildren<MeshRenderer>();
			// Only the first renderer's material is recorded, and that is the material unloaded in
			// SD mode.
			Material originalMaterial = rendererList[0].sharedMaterial;
			foreach(MeshRenderer renderer in rendererList) {
				if(HdOrSd.isSd) { // we change the material
					renderer.sharedMaterial = mesh.stdDefMaterial;
				}
				else { // No need to change material.
				}
			}
			// We unload the material that is not used. We don't need it anymore.
			if(HdOrSd.isSd) { 
				Resources.UnloadAsset(originalMaterial);
			}
			else {
				// In HD mode the SD material is unloaded and the field is cleared, so the mesh no
				// longer references it.
				Resources.UnloadAsset(mesh.stdDefMaterial);
				mesh.stdDefMaterial = null;
			}
			// Deactivation comes last, after Pooled has captured the pose. Since isInPool starts
			// true, every gathered mesh is then available to FindMeshAndAttach.
			mesh.gameObject.SetActive(false); // start with all inactive
		}
	}

	/// <summary>
	/// Returns a mesh of the requested type for the given car or driver, attached under parent with
	/// zero local offset, identity rotation and unit scale. A table entry takes precedence, and the
	/// pool is searched only when no table path was chosen. In the pool search a null id matches
	/// any mesh. Returns null when neither source yields a mesh.
	/// </summary>
	public PlayerMesh FindMeshAndAttach(PlayerMeshType playerMeshType, PlayerCarId? playerCarId, PlayerCarDriverId? playerCarDriverId, Transform parent) 
  {
    // This if is for player meshes that don't exist in the scene of the level.
    string path = null;
    string materialPath = null;

    // path is set only when the mesh type matches the table's category, so a listed car asked for
    // with a driver mesh type leaves path null and falls through to the pool search. Example:
    // ArcticHilux with CarWheel picks index 1.
    if (playerCarId != null && _carResources.ContainsKey((PlayerCarId)playerCarId)) {
        string[] resources = _carResources[(PlayerCarId)playerCarId];
        if (playerMeshType == PlayerMeshType.CarBody) {
            path = resources[0];
        }
        if (playerMeshType == PlayerMeshType.CarWheel) {
            path = resources[1];
        }
        materialPath = resources[2];
    }
    // Checked independently of the car branch; when both ids are listed, materialPath ends up
    // holding the driver entry's value.
    if (playerCarDriverId != null && _driverResources.ContainsKey((PlayerCarDriverId)playerCarDriverId)) {
        string[] resources = _driverResources[(PlayerCarDriverId)playerCarDriverId];
        if (playerMeshType == PlayerMeshType.DriverHelmet) {
            path = resources[0];
        }
        if (playerMeshType == PlayerMeshType.DriverBody) {
            path = resources[1];
        }
        materialPath = resources[2];
    }
    if (path != null) {
        // Created meshes get no Pooled component and are not added to the pool list;
        // DetachMeshAndReturn's Destroy branch is their return path.
        PlayerMesh playerMesh = CreatePlayerMesh(playerMeshType, playerCarId, playerCarDriverId, parent, path);
        // In HD mode the prefab's own materials are kept.
        if (HdOrSd.isSd) {
            SetSdMaterial(playerMesh.gameObject, materialPath);
        }
        return playerMesh;
    }

    // If the user meshes exist in the scene, we search in the pool for the mesh that fits the id of either the attire or the car.
    // We search all the meshes and try to find an inactive interceptor helmet, for example, with the given driver Id.
    int count = _playerMeshes.Count;
    // A linear scan that returns the first idle mesh, in list order, whose type matches and whose
    // ids match wherever an id was given.
    for(int i=0; i<count; i++) {
      PlayerMesh mesh = _playerMeshes[i];
      Pooled pooled = mesh.GetComponent<Pooled>();
      if(pooled.isInPool && mesh.playerMeshType == playerMeshType) {
        if(playerCarId != null && mesh.carId != playerCarId) {
          continue;
        }
        if(playerCarDriverId != null && mesh.driverId != playerCarDriverId) {
          continue;
        }
        // Activating the mesh and clearing isInPool mark it as taken, so later searches skip it
        // until it is returned.
        mesh.gameObject.SetActive(true);
        pooled.isInPool = false;
        mesh.parent = parent;
        mesh.localPosition = Vector3.zero;
        mesh.localRotation = Quaternion.identity;
        mesh.localScale = Vector3.one;
        return mesh;
      }
    }
    return null;
  }

	/// <summary>
	/// Any mesh whose car or driver id appears in either table is destroyed. Every other mesh is
	/// reparented to its recorded pool parent, given its recorded pose, marked idle and
	/// deactivated. That branch needs the Pooled component added in Start.
	/// </summary>
	public void DetachMeshAndReturn(PlayerMesh playerMesh) {

    // Both id fields are checked whatever the mesh type is.
    if (_carResources.ContainsKey(playerMesh.carId) ||
        _driverResources.ContainsKey(playerMesh.driverId)) {
        playerMesh.parent = null;
        Destroy(playerMesh.gameObject);
    }
    else
    {
      Pooled pooled = playerMesh.GetComponent<Pooled>();
      playerMesh.parent = pooled.parentWhenInPool;
      playerMesh.localPosition = pooled.localPositionWhenInPool;
      playerMesh.localRotation = pooled.localRotationWhenInPool;
      // Scale is reset to one rather than restored, because Pooled records no scale.
      playerMesh.localScale = Vector3.one;
      pooled.isInPool = true;
      // Deactivated last, after the pose has been restored.
      playerMesh.gameObject.SetActive(false);
    }
	}
  
  /// <summary>
  /// True when the car is in the resource table or any gathered scene mesh carries this car id,
  /// whatever that mesh's type and whether or not it is in use. The table is checked first, so a
  /// listed car is answered without reading the pool list.
  /// </summary>
  public bool MeshExists(PlayerCarId id) {
    if (_carResources.ContainsKey(id)) {
        return true;
    }
    int count = _playerMeshes.Count;
    for(int i=0; i<count; i++) {
      if(_playerMeshes[i].carId == id) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Driver counterpart of the car overload, in the same order: the resource table first, then any
  /// gathered mesh with this driver id.
  /// </summary>
  public bool MeshExists(PlayerCarDriverId id) {
    if (_driverResources.ContainsKey(id)) {
        return true;
    }
    int count = _playerMeshes.Count;
    for(int i=0; i<count; i++) {
      if(_playerMeshes[i].driverId == id) {
        return true;
      }
    }
    return false;
  }

  // This is for player meshes that don't exist in the scene of the level
  private PlayerMesh CreatePlayerMesh(PlayerMeshType playerMeshType, PlayerCarId? playerCarId, PlayerCarDriverId? playerCarDriverId, Transform parent, string path) {
      // Loads the prefab at path and instantiates a copy; a new PlayerMesh component is added to
      // the copy and filled in below.
      UnityEngine.Object resource = Resources.Load(path);
      GameObject go = Instantiate(resource) as UnityEngine.GameObject;
      PlayerMesh playerMesh = go.AddComponent<PlayerMesh>();
      playerMesh.playerMeshType = playerMeshType;
      // Only the id of the type's own category is set. The nullable cast needs that id to be
      // non-null, which holds when called from FindMeshAndAttach, because path is chosen only from
      // the table keyed by that same id.
      if (playerMeshType == PlayerMeshType.DriverBody || playerMeshType == PlayerMeshType.DriverHelmet) {
          playerMesh.driverId = (PlayerCarDriverId)playerCarDriverId;
      }
      if (playerMeshType == PlayerMeshType.CarBody || playerMeshType == PlayerMeshType.CarWheel) {
          playerMesh.carId = (PlayerCarId)playerCarId;
      }
      // Uses the same attach values as the pool path in FindMeshAndAttach.
      playerMesh.parent = parent;
      playerMesh.localPosition = Vector3.zero;
      playerMesh.localRotation = Quaternion.identity;
      playerMesh.localScale = Vector3.one;
      return playerMesh;
  }

  /// <summary>
  /// Loads the material at path and assigns it as the shared material of every MeshRenderer on go
  /// and its children, as Start does for pooled meshes in SD mode.
  /// </summary>
  private void SetSdMaterial(GameObject go, string path) {
      Material material = Resources.Load<Material>(path);
      MeshRenderer[] rendererList = go.GetComponentsInChildren<MeshRenderer>();
      foreach (MeshRenderer renderer in rendererList) {
          renderer.sharedMaterial = material;
      }
  }

}
