/*
 * Fades three named top light renderers toward black and transparency while the object named
 * MainCamera is above a height of 3.38. Below that height they return to their starting colours at
 * full alpha. Both fades move at one alpha unit per second, and lights that are not found are
 * logged and skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageTopLightFade : MonoBehaviour {
	
	GameObject mainCam;
	List<LightInfo> topLights = new List<LightInfo>();
	float topLightAlpha = 1;
	internal class LightInfo
	{
		internal GameObject obj;
		internal Renderer renderer;
		/// <summary>
		/// Captured once in Start; every fade step lerps from this colour, so the colours do not
		/// drift over time.
		/// </summary>
		internal Color orginalColor;
	}
	void Start ()
	{
		var lights = new string[]{
			"Alpha_Glow_1",
			"Alpha_Glow_2",
			"Centre_round_Part"
		};
	
		for(int i = 0 ; i < lights.Length ; i++)
		{
			var topLight = GameObject.Find(lights[i]);
			if(topLight == null)
			{
				Debug.LogError("Unable to find light " + lights[i]);
				continue;
			}
			
			topLights.Add(new LightInfo() { 
                obj = topLight, renderer = topLight.renderer, orginalColor = topLight.renderer.material.color });
		}
		
		mainCam = GameObject.Find("MainCamera");
	}
	
	void Update ()
	{
		if (mainCam.transform.position.y > 3.38)
		{
			// Once alpha reaches 0 or 1, the materials are no longer rewritten.
			if (topLightAlpha > 0) {
		
				topLightAlpha = Mathf.Clamp01 (topLightAlpha - Time.deltaTime);
		
				for (int i = 0; i < topLights.Count; i++) {
					var topLight = topLights [i];
			
					// At alpha 0.25, the colour is 75% of the way to black and its alpha is 0.25.
					var color = Color.Lerp (topLight.orginalColor, Color.black, 1 - topLightAlpha);
					color.a = topLightAlpha;
					topLight.renderer.material.color = color;
				}
			}
		} else if(topLightAlpha < 1){
			topLightAlpha = Mathf.Clamp01 (topLightAlpha + Time.deltaTime);
		
			for (int i = 0; i < topLights.Count; i++) {
				var topLight = topLights [i];
			
				var color = Color.Lerp (topLight.orginalColor, Color.black, 1 - topLightAlpha);
				color.a = topLightAlpha;
				topLight.renderer.material.color = color;
			}
		}
	}
}
