/*
 * Checks camera behaviour through Boot or StartSession and frame stepping: in the garage's photo
 * mode, zooming out hides the wheel hint and the focus corners, and a FadableOnBlockView object in
 * the game level that lies beyond the player's car stays fully opaque.
 */
using UnityEngine;
using Xunit;

// The garage's focus hints and the game level's cameras.
public class CameraTests : GameTest
{
	[Fact]
	public void FocusHintAndCornersHideWhenTheCameraZoomsOutOfReach()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(() => SignedIn() && GameObject.Find("HintWheels") != null, 3000));
		Click("PhotoButton");
		for (int i = 0; i < 5; i++)
			Click("ZoomOut");
		EngineLoop.RunFrames(50);
		Assert.Null(GameObject.Find("HintWheels"));
		Assert.Empty(GameObject.Find("FocusCamera").GetComponentsInChildren<UISprite>());
	}

	[Fact]
	public void ObjectBeyondThePlayerCarDoesNotFade()
	{
		StartSession();
		EngineLoop.RunFrames(198);
		Vector3 cam = Camera.main.transform.position, car = GameSession.Instance.playerCar.transform.position;
		GameObject wall = new GameObject("Stand");
		// Twenty units past the car on the camera-to-car line, so the object lies behind the car
		// and never between the camera and it.
		wall.transform.position = car + (car - cam).normalized * 20f;
		wall.AddComponent<BoxCollider>().isTrigger = true;
		wall.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		wall.AddComponent<FadableOnBlockView>();
		EngineLoop.RunFrames(100);
		Assert.Equal(1f, wall.GetComponent<Renderer>().material.color.a);
	}
}
