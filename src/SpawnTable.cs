using UnityEngine;

/// <summary>
/// Weighted drop table: Prefabs[i] comes up with weight Weights[i] (1 if missing), nothing with NothingWeight.
/// </summary>
[System.Serializable]
public class SpawnTable {
	public Transform[] Prefabs = new Transform[0];
	public float[] Weights = new float[0];
	public float NothingWeight;

	// The chosen prefab, or null for no drop.
	public Transform Roll(){
		float total = NothingWeight;
		for(int i = 0; i < Prefabs.Length; i++)
			total += Weight(i);
		float r = Random.value * total - NothingWeight;
		if(r < 0f)
			return null;
		for(int i = 0; i < Prefabs.Length; i++){
			r -= Weight(i);
			if(r < 0f)
				return Prefabs[i];
		}
		return null;
	}

	float Weight(int i){
		return i < Weights.Length ? Weights[i] : 1f;
	}
}
