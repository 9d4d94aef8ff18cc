/*
 * Awake stores this component in static Instance, exposing its sprite arrays and loading canvas.
 */
using UnityEngine;

public class MapSource : MonoBehaviour
{
	[HideInInspector]
	public Sprite[] HeadImgs=new Sprite[1000];
	public Sprite[] m_collections;
	public GameObject m_LoadingCanvas;
	public static MapSource Instance = null;
	private void Awake()
	{
		MapSource.Instance = this;
	}
}
