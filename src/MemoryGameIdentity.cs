/*
 * Memory game settings: board border, card spacing, and a board size and bun data for each
 * difficulty.
 */
using UnityEngine;
using RalneLia.MemoryGame;

public class MemoryGameIdentity : MiniGameIdentity
{
	public Vector2 BoardBorder;
	public Vector2 CardSpacing;
	public BoardSize easyBoard;
	public BoardSize mediumBoard;
	public BoardSize hardBoard;

	public BunGeneratorData easyBunData;
	public BunGeneratorData mediumBunData;
	public BunGeneratorData hardBunData;
}
