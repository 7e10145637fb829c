/*
 * Swaps the main texture of the referenced material, choosing one of five textures by name. The
 * change reaches every renderer that shares this material.
 */
using UnityEngine;

public class SplatObjectMaterialHolder : MonoBehaviour 
{
	[SerializeField]
	private Material mainMaterial;
	
	[SerializeField]
	private Texture2D tomatoTexture;

	[SerializeField]
	private Texture2D zombieTexture;
	
	[SerializeField]
	private Texture2D pooTexture;

	[SerializeField]
	private Texture2D eggTexture;

	[SerializeField]
	private Texture2D watermeloooonTexture;


	public void SetNewMaterial (string whichOne)
	{
		// Names must match exactly, case included; an unknown name leaves the current texture in
		// place.
		switch (whichOne) 
		{
			case "tomato":
				mainMaterial.mainTexture = tomatoTexture;
				break;
			case "zombie":
				mainMaterial.mainTexture = zombieTexture;
				break;
			case "poo":
				mainMaterial.mainTexture = pooTexture;
				break;
			case "egg":
				mainMaterial.mainTexture = eggTexture;
				break;
			case "watermelon":
				mainMaterial.mainTexture = watermeloooonTexture;
				break;
			default:
				break;
		}
	}
}
