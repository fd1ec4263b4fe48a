/*
 * Checks how menu items ease toward their state's position, and the app's start under both
 * outcomes of the entitlement check, which refuses unless a test turns it on.
 */
using Oculus.Platform;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
	[Fact]
	public void AnimateItemEasesTowardItsStatePosition()
	{
		GameObject card = new GameObject("Card");
		card.transform.position = new Vector3(0f, 0f, 10f);
		AnimateItem item = card.AddComponent<AnimateItem>();
		item._speed = 0.1f;
		item._state = AnimateItem.State.Focus;
		Host.Frame();
		Host.Frame();
		// two frames each cover a tenth of the gap to (0, 2, 3)
		Assert.Equal(new Vector3(0f, 0.38f, 8.67f), card.transform.position);
		item._state = AnimateItem.State.Retracted;
		Host.RunFor(1f);
		// Retracted sends the card far back, past z = 50 within a second.
		Assert.True(card.transform.position.z > 50f);
	}

	[Fact]
	public void TheStartQuitsWhenTheEntitlementCheckRefuses()
	{
		Program.Start();
		Assert.True(Host.Run(2f));
		Assert.True(Logged("Oculus entitlement check failed, quitting."));
	}

	[Fact]
	public void TheStartRunsTheMainMenuWhenEntitled()
	{
		Entitlements.SetEntitledForTest(true);
		try
		{
			Program.Start();
			Assert.False(Host.Run(0.5f));
			Assert.True(Logged("Oculus entitlement check passed"));
			Assert.Equal(2, GameObject.FindGameObjectsWithTag("Postcard").Length);
		}
		finally
		{
			// Turned off again so later tests see the refusal.
			Entitlements.SetEntitledForTest(false);
		}
	}
}
