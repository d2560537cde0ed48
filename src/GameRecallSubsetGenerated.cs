/*
 * Draws fullSetSize distinct sprites at random from a population, then draws correctSubsetSize
 * distinct sprites from that set. If takeCommonSpritesSet is on and the population is empty, the
 * population is first filled with hidden instances of the shared asset sprites. Later rounds find
 * the population non-empty and reuse those instances. Every round deactivates the whole population
 * and reactivates only the chosen sprites.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class GameRecallSubsetGenerated : GameRecallSubset
{
	public bool takeCommonSpritesSet;
	[CanBeEmpty]
	public tk2dSprite[] spritesPopulationForRandomPick;
	public int fullSetSize;
	public int correctSubsetSize;

	protected override void DetermineSetAndSubset()
	{
		UnmarkAllSprites();
		
		if (takeCommonSpritesSet && spritesPopulationForRandomPick.Length == 0)
			InstantiateCommonSpritesSet();
		
		// These checks only log; the round goes on afterwards.
		if (correctSubsetSize >= fullSetSize)
			Debug.LogError("subsetSize must be smaller than setSize. Currently subsetSize=" + correctSubsetSize + ", setSize=" + fullSetSize);
		if (fullSetSize > spritesPopulationForRandomPick.Length)
			Debug.LogError("subsetSize=" + correctSubsetSize +
			               " but spritesPopulationForRandomPick doesn't have enough elemens (only " + spritesPopulationForRandomPick.Length + ")");
		
		foreach (var sprite in spritesPopulationForRandomPick)
			sprite.gameObject.SetActive(false);
		
		spritesFullSet = new System.Collections.Generic.List<tk2dSprite>();
		// Draws repeatedly and keeps only sprites not yet chosen, until the set reaches
		// fullSetSize.
		while (spritesFullSet.Count < fullSetSize)
		{
			var candidate = spritesPopulationForRandomPick[Random.Range(0, spritesPopulationForRandomPick.Length)];
			if (!spritesFullSet.Contains(candidate))
			{
				spritesFullSet.Add(candidate);
				candidate.gameObject.SetActive(true);
			}
		}
		
		spritesCorrectSubset = new System.Collections.Generic.List<tk2dSprite>();
		while (spritesCorrectSubset.Count < correctSubsetSize)
		{
			// The subset is drawn from the full set, so every correct sprite is also on display in
			// the second step.
			var candidate = spritesFullSet[Random.Range(0, spritesFullSet.Count)];
			if (!spritesCorrectSubset.Contains(candidate))
				spritesCorrectSubset.Add(candidate);
		}
	}
	
	private void InstantiateCommonSpritesSet()
	{
		spritesPopulationForRandomPick = new tk2dSprite[Assets.Instance.sprites.Length];
		for (int i = 0; i < spritesPopulationForRandomPick.Length; ++i)
		{
			spritesPopulationForRandomPick[i] = ((GameObject)Instantiate(Assets.Instance.sprites[i].gameObject, Vector3.zero, Quaternion.identity)).GetComponent<tk2dSprite>();
			// The renderer is disabled so the instance stays hidden until the base layout places
			// it.
			spritesPopulationForRandomPick[i].GetComponent<Renderer>().enabled = false;
		}
	}
}
