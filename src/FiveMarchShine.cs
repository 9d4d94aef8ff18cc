/*
 * Flashes a pooled sprite: it sets colors[0], fades to half alpha and then to zero over 0.2 s
 * each, and despawns itself.
 */
using UnityEngine;
using DG.Tweening;

public class FiveMarchShine : MonoBehaviour
{

	[SerializeField]
	private SpriteRenderer sprite;
	[SerializeField]	
	private Color[] colors;

	public void SetColor()
	{
		sprite.color = colors [0];
		sprite.DOFade (0.5f, 0.2f).SetEase (Ease.OutCubic).OnComplete (() => {
			sprite.DOFade (0f, 0.2f).SetEase (Ease.InCubic).OnComplete (()=>{
				PoolMaster.GetInstance().DespawnItem(this.transform);
			});
		});
	}
}
