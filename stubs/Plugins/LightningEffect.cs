// Stand-in for the beam package's LightningEffect: keeps the line's settings and end points;
// nothing is drawn.
using UnityEngine;

public class LightningEffect : MonoBehaviour
{
	Material mMaterial;
	float mWidth;
	float mNoise;
	float mSpeed;
	float mElemLen;
	Color mColor;
	bool mSparks;
	Vector3 mSource;
	Vector3 mTarget;
	Vector3 mControlPoint;

	public void Initialize(Material material, float width, float noise, float speed, float elemLen, Color color, bool sparks)
	{
		mMaterial = material;
		mWidth = width;
		mNoise = noise;
		mSpeed = speed;
		mElemLen = elemLen;
		mColor = color;
		mSparks = sparks;
	}

	public void SetSource(Vector3 position)
	{
		mSource = position;
	}

	public void SetTarget(Vector3 position)
	{
		mTarget = position;
	}

	public void CurveControlPoint(Vector3 point)
	{
		mControlPoint = point;
	}
}
