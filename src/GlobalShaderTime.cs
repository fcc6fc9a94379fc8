/*
 * Feeds shaders a global _G_Time that ramps from 0 to 1 every 20 seconds and restarts from 0 on
 * each level load.
 */
using UnityEngine;

public class GlobalShaderTime : MonoBehaviour
{
	////////////////////////////////////////////

	float time = 0.0f;

	////////////////////////////////////////////

	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	void Update()
	{
		time += Time.deltaTime;
		Shader.SetGlobalFloat("_G_Time", fmod(time / 20));
	}

	void OnLevelWasLoaded()
	{
		this.time = 0.0f;
	}

	/// <summary>
	/// Keeps the fractional part for positive input, so 2.75 gives 0.75.
	/// </summary>
	float fmod(float a)
	{
		return a - (int)a;
	}
}
