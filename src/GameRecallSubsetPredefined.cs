/*
 * The full set is the designer-given correct sprites followed by the distracting ones, and the
 * subset is the correct sprites alone. Both lists are rebuilt from the same arrays each round. A
 * sprite listed in both arrays, and any duplicate within a list, is only logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameRecallSubsetPredefined : GameRecallSubset
{
	public tk2dSprite[] predefinedCorrectSubset;
	public tk2dSprite[] predefinedDistracting;
	
	protected override void DetermineSetAndSubset()
	{
		spritesFullSet = new List<tk2dSprite>(predefinedCorrectSubset);
		spritesFullSet.AddRange(predefinedDistracting);

		spritesCorrectSubset = new List<tk2dSprite>(predefinedCorrectSubset);
		
		foreach (var sprite in spritesCorrectSubset)
			if (System.Array.IndexOf(predefinedDistracting, sprite) != -1)
				Debug.LogError("Sprite " + sprite.name + " must not be both in predefinedCorrectSubset and predefinedDistracting");
		
		EnsureNoDuplicatesInSets();
	}
	
	private void EnsureNoDuplicatesInSets()
	{
		int n = spritesFullSet.Count;
		
		// Compares every pair once, so a sprite that appears three times produces three log lines.
		for (int i = 0; i < n; ++i)
			for (int j = i + 1; j < n; ++j)
				if (spritesFullSet[i] == spritesFullSet[j])
					Debug.LogError("Duplicate sprites '" + spritesFullSet[i] + "' found in spritesFullSet!");
		
		n = spritesCorrectSubset.Count;
		
		for (int i = 0; i < n; ++i)
			for (int j = i + 1; j < n; ++j)
				if (spritesCorrectSubset[i] == spritesCorrectSubset[j])
					Debug.LogError("Duplicate sprites '" + spritesCorrectSubset[i] + "' found in spritesCorrectSubset!");
	}
}
