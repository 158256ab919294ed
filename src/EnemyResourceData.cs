/*
 * Holds one texture and an array of meshes for an enemy resource.
 */
using UnityEngine;

public class EnemyResourceData
{
	public UnityEngine.Texture2D texture;
	public UnityEngine.Mesh[] mesh;
}
