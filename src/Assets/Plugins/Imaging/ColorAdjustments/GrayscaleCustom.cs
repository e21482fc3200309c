/*
 * An image effect that passes turnIntoGrayscale to the material's _EffectAmount every frame and
 * renders the camera image through that material.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Color Adjustments/Grayscale Custom")]
public class GrayscaleCustom : ImageEffectBase {
	public Texture textureRamp;
	[Range(0.0f,1.0f)]
	public float turnIntoGrayscale;
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetFloat("_EffectAmount", turnIntoGrayscale);
		Graphics.Blit(source, destination, material);
	}
}
