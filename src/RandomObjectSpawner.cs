/*
 * Spawns numToSpawn copies of prefabWhatToSpawn one after another, each at a random XY offset of
 * up to maxRangeFromCenter from this object, with a random pause between spawns, then destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class RandomObjectSpawner : CheckedMonoBehaviour
{
	public GameObject prefabWhatToSpawn;
	public float minDelaySecBtwSpawns = 0.1f;
	public float maxDelaySecBtwSpawns = 0.25f;
	public int numToSpawn = 8;
	public float maxRangeFromCenter = 0.5f;//e.g. 0.5 means objects will be in tile square spawning sparsely around this tile's center

	private void Start()
	{
		StartCoroutine(RunLifetime());	
	}

	private IEnumerator RunLifetime()
	{
		for (int i = 0; i < numToSpawn; ++i)
		{
			SpawnObjectAtRandomPlace();
			// The pause also follows the last spawn, so the self-destroy comes that long after it.
			yield return new WaitForSeconds(Random.Range(minDelaySecBtwSpawns, maxDelaySecBtwSpawns));
		}
		Destroy(gameObject);
	}

	private void SpawnObjectAtRandomPlace()
	{
        // For example, range 0.5 at (2, 3) puts x in 1.5..2.5 and y in 2.5..3.5, keeping this
        // object's z.
        Vector3 pos = new Vector3(transform.position.x + Random.Range(-maxRangeFromCenter, maxRangeFromCenter), transform.position.y + Random.Range(-maxRangeFromCenter, maxRangeFromCenter), transform.position.z);
        GameObject.Instantiate(prefabWhatToSpawn, pos, Quaternion.identity);
	}
}
