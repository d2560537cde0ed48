using System;
using UnityEngine;

public class HexTileModelSelector : CheckedMonoBehaviour
{
	public GameObject model_0; // 0 - Ни одного соседа
	public GameObject model_1; // 1 - Один сосед
	public GameObject model_2_60; // Два соседа расположенны по соседству (разница между ними равна 60 градусам)
	public GameObject model_2_120; // Два соседа расположенны через одну ячейку (разница между ними равна 120 градусам)
	public GameObject model_2_180; // Два соседа расположенны на противоположных сторонах (разница между ними равна 180 градусам)
	public GameObject model_3_60_60; // Три соседа расположенны по соседству (разница между каждыми 60 градусов, есть 6 вариаций)
	public GameObject model_3_60_120; // Три соседа расположенны по соседству через один (разница между каждыми 60 и 120 градусов, есть 12 вариаций)
	public GameObject model_3_60_180; // Три соседа расположенны по соседству так чтобы почти расположенный напротив один был пуст (разница между каждыми 60 и 180 градусов, есть 6 вариаций)
	public GameObject model_3_120_120; // Три соседа расположенны через одну (разница 120 градусов, есть 2 вариации)
	public GameObject model_4_60_60_60; // Четыре соседа расположенны подряд
	public GameObject model_4_60_60_120; // Четыре соседа, два из которых подряд, и от них через одну идут два соседних
	public GameObject model_4_60_120_60; // Четыре соседа, три из которых расположенны в линию, и к ним перпендикулярно примыкающий
	public GameObject model_5; // 31 - Все кроме одного
	public GameObject model_6; // 127 - 6 соседей

	/// <summary>
	/// Pairs a prefab with a neighbour mask that has one bit per hex side.
	/// </summary>
	private struct Model
	{
		public GameObject prefab;
		public byte neighborsBitset6;

		public Model (GameObject prefab, byte neighborsBitset6)
		{
			this.prefab = prefab;
			this.neighborsBitset6 = neighborsBitset6;
		}
	}

	private Model[] models;

	public bool considersBorderAsNeighbor;

	private void CheckIfModelsListExists ()
	{
		if (models != null)
			return;
		// Built once, on first use, from the inspector fields. Order matters because the first
		// model whose rotated mask matches wins. Each mask is one shape, and the other
		// orientations come from rotating it.
		models = new Model[] {
			new Model (model_0, 0b000000),
			new Model (model_6, 0b1111111),
			new Model (model_1, 0b000001),
			new Model (model_5, 0b011111),

			new Model (model_2_60, 0b000011),
			new Model (model_2_120, 0b000101),
			new Model (model_2_180, 0b001001),

			new Model (model_3_60_60, 0b000111),
			new Model (model_3_60_120, 0b001011),
			new Model (model_3_60_180, 0b010011),
			new Model (model_3_120_120, 0b010101),

			new Model (model_4_60_60_60, 0b001111),
			new Model (model_4_60_60_120, 0b010111),
			new Model (model_4_60_120_60, 0b011011)
		};
	}

	/// <summary>
	/// Tries every model at 0 to 5 steps of 60 degrees around Y. A match at i = 2 spawns the prefab
	/// at the origin turned 120 degrees. If the matching entry has no prefab, null is returned
	/// without trying further entries. A mask no entry matches logs an error and returns null.
	/// </summary>
	public GameObject CreateModelForNeighborsBitset6 (byte neighborsBitset6)
	{
		CheckIfModelsListExists ();

		foreach (Model model in models) {
			for (int i = 0; i < 6; i++) {
				byte rotatedNeighborsBitset6 = MathUtils.RotateBitset6Left (model.neighborsBitset6, i);
				if (rotatedNeighborsBitset6 == neighborsBitset6) {
					if (null != model.prefab) {
						Quaternion rotation = Quaternion.AngleAxis (i * 60, Vector3.up);
						return (GameObject)UnityEngine.Object.Instantiate (model.prefab, Vector3.zero, rotation);
					} else {
                        return null;
                    }
				}
			}
		}

		UnityEngine.Debug.LogError ("Couldn't find model for neighbors bitset: " + neighborsBitset6);
		return null;
	}
}
