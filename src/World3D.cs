/*
 * Registers itself as the static Instance on Awake and sets the background's x and y scale from
 * the Vector2 returned for targetCamera. It also limits each cat clip whose name starts with "mou"
 * to the listed bones and the jaw.
 */
using UnityEngine;

public class World3D : MonoBehaviour 
{
	public static World3D Instance;

	public Camera targetCamera;

	public GameObject background;
	public GameObject catModel;
	public GameObject bottle;
	public GameObject stick;
	public GameObject bubbleSpawnPoint;
	public Transform jaw;
	public Transform[] bones;
	public Transform cup;
	
	public UIWidget viewBounds;



	void Awake()
	{
		Instance = this;

		Vector2 scale = global::뼯.뼖.뼯(targetCamera);
		background.transform.localScale = new Vector3(scale.x, scale.y, background.transform.localScale.z);

		foreach (AnimationState state in catModel.GetComponent<Animation>()) 
		{
			if (state.name.StartsWith("mou"))
			{
				foreach (Transform bone in bones)
				{
					catModel.GetComponent<Animation>()[state.name].AddMixingTransform(bone);
				}
				catModel.GetComponent<Animation>()[state.name].AddMixingTransform(jaw);
			}
		}
	}
	
	public void PlayDefaultAnimation()
	{
		// Raising "mout1mute" to layer 1 lets it override lower-layer clips on the transforms
		// added in Awake, while "default" still drives the rest of the model.
		Instance.catModel.GetComponent<Animation>()["mout1mute"].layer = 1;
		Instance.catModel.GetComponent<Animation>().CrossFade("mout1mute", 0.5f);
		Instance.catModel.GetComponent<Animation>().CrossFade("default", 0.5f);
	}
}
