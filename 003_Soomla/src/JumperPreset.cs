/*
 * Chunk range in which this preset may spawn; a negative endChunk means no upper limit.
 */
using UnityEngine;

public class JumperPreset : MonoBehaviour
{
	public int startChunk;

	public int endChunk;
}
