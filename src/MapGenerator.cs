/*
 * Builds a square height grid held row-major, with cell (x, y) at index x + y * size. Generate
 * places five peaks at random cells and random-walks each one 500 steps, setting every visited
 * cell to 1 while other cells stay 0. Writes outside the grid are ignored, and reads outside it
 * return 0.5.
 */
using UnityEngine;

public class MapGenerator {
 	
 	public float[] map;
	public int size;
	public float roughness;

	public MapGenerator(int size, float roughness) {
		this.size = size;
		this.roughness = roughness;
	}

	private float randomHeight { get { return Random.Range(0f, 1f); }}

	public float[] Generate() {
		map = new float[size * size];

		Vector2[] peaks = new Vector2[5];

		for (int i = 0; i < peaks.Length; i++) {
			// The integer Random.Range excludes its maximum, so starts fall in 5..size-11; size 64
			// gives 5..53.
			int x = Random.Range(5, size - 10);
			int y = Random.Range(5, size - 10);
			peaks[i] = new Vector2(x, y);
			SetHeight(x, y, 1);
		}

		int iterationsCount = 500;

		while (iterationsCount-- > 0) {
			for (int i = 0; i < peaks.Length; i++) {
				Vector2 peak = peaks[i];
				// Each step moves one cell along a single axis, so a walk can drift off the grid,
				// where SetHeight drops the write.
				if (Random.value > 0.5f) {
					peak.x += Random.value > 0.5f ? 1 : -1;
				} else {
					peak.y += Random.value > 0.5f ? 1 : -1;
				}
				SetHeight((int)peak.x, (int)peak.y, 1);
				peaks[i] = peak;
			}
		}
		
		return map;
	}

	public void SetHeight(int x, int y, float height) {
		if (x >= 0 && y >= 0 && x < size && y < size) {
			map[x + y * size] = Mathf.Clamp01(height);
		}
	}

	public float GetHeight(int x, int y) {
		return x >= 0 && y >= 0 && x < size && y < size ? map[x + y * size] : 0.5f;
	}

	private void SquareStep(int offset, int blockSize) {
		var stride = 2 * offset;
		
		for (var z = offset; z < this.size; z += stride) {
			for (var x = offset; x < this.size; x += stride) {
				SetHeight(x, z, GetSquareDisplacement(x, z, blockSize) + GetRandomDisplacement(blockSize));
			}
		}
	}

	private void DiamondStep(int offset, int blockSize) {
		for (var z = 0; z < this.size; z += offset) {
			for (var x = 0; x < this.size; x += offset) {
				// Visits only lattice points whose x and z differ by an odd multiple of offset,
				// such as (2, 0) for offset 2.
				if (Mathf.Abs(z - x) / offset % 2 != 0) {
					SetHeight(x, z, GetDiamondDisplacement(x, z, offset));
				}
			}
		}
	}

	private float GetRandomDisplacement(int blockSize) {
		// The noise range shrinks with block size: block 8 on size 64 gives ±0.125.
		return Random.Range(-(float)blockSize / (float)this.size, (float)blockSize / (float)this.size);
	}

	private float GetSquareDisplacement(int x, int z, int offset) {
		return (GetHeight(x - offset, z - offset) + GetHeight(x + offset, z - offset) +
		        GetHeight(x + offset, z + offset) + GetHeight(x - offset, z + offset)) / 4.0f;
	}

	private float GetDiamondDisplacement(int x, int z, int offset) {
		return (GetHeight(x, z - offset) + GetHeight(x, z + offset) +
		        GetHeight(x - offset, z) + GetHeight(x + offset, z)) / 4.0f;
	}
}
