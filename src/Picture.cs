/*
 * Tests whether a game object is one of a picture's sprites.
 */
using UnityEngine;

public class Picture : CheckedMonoBehaviour {
	public tk2dSprite[] sprites;

	public bool ContainsObject(GameObject obj) {
		foreach (tk2dSprite sprite in sprites) {
			if (sprite.gameObject == obj) {
				return true;
			}
		}
		return false;
	}
}
