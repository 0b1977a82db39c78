/*
 * Holds every chunk placed under this object and hands them out by type. Awake collects the child
 * chunks and makes an empty list for each type except Unknown. Start fills those lists, so
 * FindChunk needs Start to have run. Callers reparent the chunks they take, and ReturnChunk
 * restores each chunk's stored parent and pose.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ChunkPool : MonoBehaviour {

	//======================================================================
	// CLASSES
	//======================================================================
	
	private class ChunkList : List<Chunk> {
		public ChunkType chunkType;
		public ChunkList(int capacity) : base(capacity) {
		}
	}

	//======================================================================
	// METHODS
	//======================================================================
	
	private static ChunkPool _instance;
	public static ChunkPool instance {
		get {
			return _instance;
		}
	}
	
	private List<Chunk> _allChunks;
	private Dictionary<ChunkType, ChunkList> _map;
	
	private void Awake() {
		_instance = this;

		_allChunks = GetComponentsInChildren<Chunk>().ToList();

		List<ChunkType> chunkTypes = System.Enum.GetValues(typeof(ChunkType)).Cast<ChunkType>().ToList();
		_map = new Dictionary<ChunkType, ChunkList>(chunkTypes.Count - 1);
		foreach(var type in chunkTypes) {
			if(type != ChunkType.Unknown) {
				var cl = new ChunkList(10);
				cl.chunkType = type;
				_map.Add(type, cl);
			}
		}

		transform.localPosition = new Vector3(1000f, 0f, 0f);
	}

	private void Start() {
		for(int i = 0; i < _allChunks.Count; ++i) {
			Chunk chunk = _allChunks[i];
			if(chunk.type != ChunkType.Unknown) {
				ChunkList list = _map[chunk.type];
				list.Add(chunk);
			}
		}
	}
	
	/// <summary>
	/// Starts at a random index and wraps to 0, checking each entry of the type once. Returns null
	/// when none is free or allowed. Unknown has no list, so the indexer throws for it.
	/// </summary>
	public Chunk FindChunk(ChunkType chunkType, bool allowT2) {
		ChunkList list = _map[chunkType];
		int nc = list.Count;
		int n = Random.Range(0, nc);
		for(int i = 0; i < nc; ++i) {
			Chunk chunk = list[n++];
			if(chunk.isInPool && (allowT2 || !chunk.hasT2)) {
				chunk.pooled.isInPool = false;
				chunk.OnGetFromChunkPool();
				return chunk;
			}
			if(n == nc) {
				n = 0;
			}
		}
		return null;
	}

	public void ReturnChunk(Chunk chunk) {
		chunk.parent = chunk.pooled.parentWhenInPool;
		chunk.localPosition = chunk.pooled.localPositionWhenInPool;
		chunk.localRotation = chunk.pooled.localRotationWhenInPool;
		chunk.pooled.isInPool = true;
		chunk.OnReturnToChunkPool();
	}
}
