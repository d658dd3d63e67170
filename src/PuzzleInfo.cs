/*
 * Carries the nine sprites of one puzzle, indexed [column, row].
 */
using UnityEngine;

public class PuzzleInfo {
	public Sprite[,] images;
}
