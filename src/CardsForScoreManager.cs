using UnityEngine;
using System.Collections.Generic;

/**
 *  Selecciona aleatoriamente QUANTITY cartas entre los hijos,
 *  usando la semilla de la partida, y destruye las restantes.
 */
public class CardsForScoreManager : MonoBehaviour
{
	public int QUANTITY = 15;
			
	protected void Awake()
	{
		List<Transform> children = new List<Transform>();
		
		foreach(Transform t in transform) {
			children.Add(t);
		}
		
		// The shared seed gives both challenge players the same selection.
		Random.seed = SingletonMonoBehaviour<GameConfig>.Instance.randomSeed;
		
		// Requires at least QUANTITY children; kept ones are unparented before the rest are
		// destroyed.
		for (int i = 0; i < QUANTITY; i++ ) {
			int selected = Random.Range(0, children.Count);
			
			children[selected].parent = null;
			
			children.RemoveAt(selected);
		}
		
		
		foreach(Transform t in children) {
			Destroy(t.gameObject);
		}
		
	}
	
}
