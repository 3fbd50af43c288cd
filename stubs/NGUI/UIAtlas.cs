// Stands in for the NGUI UI kit: UIAtlas, a blank atlas that keeps its material.
using UnityEngine;

/// <summary>
/// Unlike NGUI's atlas, this one holds no sprites.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
}
