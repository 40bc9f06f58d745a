using Spine;
using Xunit;

public class PluginTests
{
	[Fact]
	public void RotateTimelineTurnsTheBoneBetweenKeysFromItsSetupRotationAndHoldsTheLastKey()
	{
		Bone kBone = new Bone { data = new BoneData { rotation = 10f }, rotation = 10f };
		Skeleton kSkeleton = new Skeleton { bones = new ExposedList<Bone> { Items = new Bone[] { kBone } } };
		RotateTimeline kTimeline = new RotateTimeline(3);
		kTimeline.SetFrame(0, 0f, 0f);
		kTimeline.SetFrame(1, 1f, 90f);
		kTimeline.SetFrame(2, 2f, 350f);

		kTimeline.Apply(kSkeleton, 0f, 0.5f, null, 1f);
		Assert.Equal(55f, kBone.rotation, 3);

		// From 90 to 350 the short way is back through 0: halfway is 40 past the setup rotation.
		kTimeline.Apply(kSkeleton, 0.5f, 1.5f, null, 1f);
		Assert.Equal(50f, kBone.rotation, 3);

		kTimeline.Apply(kSkeleton, 1.5f, 3f, null, 1f);
		Assert.Equal(0f, kBone.rotation, 3);
	}
}
