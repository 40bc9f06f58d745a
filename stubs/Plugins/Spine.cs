// Stand-in for the Spine runtime types that the game's own Spine timeline and skeleton interface
// build on: skeletons of bones with a setup rotation and a current one, timelines over keyed
// frames, and the frame search. Fields that the runtime keeps internal are public here, because
// the game's timeline sits in another assembly. Nothing is drawn.
namespace Spine
{
	public delegate void UpdateBonesDelegate(Skeleton skeleton);

	public class ExposedList<T>
	{
		public T[] Items;
	}

	public class BoneData
	{
		public float rotation;
	}

	public class Bone
	{
		public BoneData data;
		public float rotation;
	}

	public class Skeleton
	{
		public ExposedList<Bone> bones;
	}

	public class Event
	{
	}

	public class Animation
	{
		// The index of the first key, step values apart, whose time is past target.
		public static int binarySearch(float[] values, float target, int step)
		{
			int iLow = 0;
			int iHigh = values.Length / step - 1;
			while (iLow < iHigh)
			{
				int iMid = (iLow + iHigh) / 2;
				if (values[iMid * step] > target)
				{
					iHigh = iMid;
				}
				else
				{
					iLow = iMid + 1;
				}
			}
			return iLow * step;
		}
	}

	public abstract class CurveTimeline
	{
		protected CurveTimeline(int frameCount)
		{
		}

		public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);

		// No curve is ever set on a frame, so every frame eases linearly.
		public float GetCurvePercent(int frameIndex, float percent)
		{
			return percent;
		}
	}
}
