/*
 * Jobs S1–S11: the scenery and effect scripts where the scenes place them.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class SceneryTests
{
	[Fact]
	public void S1_ObjectRotatorSpinsAndBobs()
	{
		Host.Fresh();
		GameObject pickup = new GameObject("Spinner");
		pickup.transform.position = new Vector3(0, 1, 0);
		ObjectRotator rotator = (ObjectRotator)pickup.AddComponent(typeof(ObjectRotator));
		rotator.vectors = new Vector3(0, 90, 0);
		rotator.bounce = true;
		Engine.Run(1);
		Assert.InRange(pickup.transform.eulerAngles.y, 88f, 92f);
		Assert.InRange(pickup.transform.position.y, 3f, 4f);
		Host.NoErrors();
	}
}
