/*
 * On Start, copies the sprite renderer's sorting layer and order onto the particle system's
 * renderer, so both draw at the same sort position.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(ParticleSystem))]
public class SetParticleRenderLayerScript : MonoBehaviour {

	void Start() {
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerID = sprite.sortingLayerID;
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = sprite.sortingOrder;
	}

}
