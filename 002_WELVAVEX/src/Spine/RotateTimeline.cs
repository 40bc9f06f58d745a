namespace Spine {
	/// <summary>Changes a bone's local <see cref="Bone.Rotation"/>.</summary>
	public class RotateTimeline : CurveTimeline {
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		/// <summary>
		/// Pairs of values: [time0, angle0, time1, angle1, ...], so the length is twice frameCount.
		/// </summary>
		internal float[] frames; // time, angle, ...

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			frames = new float[frameCount << 1];
		}

		/// <summary>Sets the index of the bone that will be changed.</summary>
		public int BoneIndex {
			get { return boneIndex; }
			set { boneIndex = value; }
		}

		/// <summary>The time and angle, in degrees, for each frame.</summary>
		public float[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		/// <summary>Sets the time and angle of the specified keyframe.</summary>
		public void SetFrame (int frameIndex, float time, float angle) {
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = angle;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			// Before the first key, the bone is left untouched.
			if (time < frames[0]) return;

			Bone bone = skeleton.bones.Items[boneIndex];

			// The difference is wrapped into -180..180 so the bone turns the short way. Example:
			// target 350 from current 10 gives 340, which becomes -20.
			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				while (amount > 180) {
					amount -= 360;
				}

				while (amount < -180) {
					amount += 360;
				}
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frame = Animation.binarySearch(frames, time, 2);
			float prevRotation = frames[frame - 1];
			float frameTime = frames[frame];
			// Equals (time - prevTime) / (frameTime - prevTime). Example: keys at 0 and 1 with
			// time 0.25 give 0.25.
			float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);
			// The curve index is the previous key's index, frame/2 - 1.
			percent = GetCurvePercent((frame >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			float amount2 = frames[frame + FRAME_VALUE] - prevRotation;
			while (amount2 > 180) {
				amount2 -= 360;
			}

			while (amount2 < -180) {
				amount2 += 360;
			}
			// The target is taken relative to the setup rotation, then the difference from the
			// current rotation is wrapped again before applying alpha.
			amount2 = bone.data.rotation + (prevRotation + amount2 * percent) - bone.rotation;
			while (amount2 > 180) {
				amount2 -= 360;
			}

			while (amount2 < -180) {
				amount2 += 360;
			}
			bone.rotation += amount2 * alpha;
		}
	}
}
