/*
 * Builds a lightning beam out of child objects, one per BeamInfo entry that has a material. On
 * Start or Changed, _Build deletes every existing child. It then creates a LineRenderer plus
 * LightningEffect child for each usable entry and sets it up from that entry and the stored
 * endpoints. SetSource and SetTarget store an endpoint and pass it on to each child's
 * LightningEffect. CurveControlPoint passes its point on without storing it. Endpoints set before
 * Start are therefore kept and applied once the children exist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALDATO
{
	[System.Serializable]
	public class BeamInfo
	{
		public Material		material	= null;
		public bool			sparks		= false;
		
		public float		width		= 100.0f;
		public float		noise		= 100.0f;
		public float		speed		= 100.0f;
		public float		elem_len	= 20.0f;
		public Color		color		= Color.white;
		
		public BeamInfo()
		{
		}
		
		/// <summary>
		/// Replaces out-of-range values with defaults: width, noise and speed at or below zero
		/// become 0.02, 0.05 and 20. An elem_len at or below 0.01 becomes 0.2.
		/// </summary>
		public void	_CheckAndUpdate()
		{
			if (width <= 0.0f)
				width = 0.02f;
				
			if (noise <= 0.0f)
				noise = 0.05f;
				
			if (speed <= 0.0f)
				speed = 20.0f;
				
			if (elem_len <= 0.01f)
				elem_len = 0.2f;
		}
	}
	
	public class Beam : MonoBehaviour
	{
		/// <summary>
		/// Must be non-null by the time _Build runs, because the foreach in _Build dereferences it.
		/// </summary>
		public List<BeamInfo>	infoList	= null;
		
		private Vector3			source_		= Vector3.zero;
		/// <summary>
		/// Default target is three units along +x until SetTarget is called.
		/// </summary>
		private Vector3			target_		= Vector3.right * 3.0f;
		
		void		Awake()
		{
			
		}
		
		void		Start()
		{
			_Build();
		}
		
		void		Update()
		{
		
		}
		
		public void	SetSource(Vector3 position)
		{
			source_ = position;
			// Visits direct children only; a child without a LightningEffect is skipped.
			for (int i = 0, max = this.gameObject.transform.childCount; i < max; ++i)
			{
				Transform tf = this.gameObject.transform.GetChild(i);
				
				LightningEffect le = tf.gameObject.GetComponent<LightningEffect>();
				if (le != null)
				{
					le.SetSource(source_);
				}
			}
		}

		public void	SetTarget(Vector3 position)
		{
			target_ = position;
			for (int i = 0, max = this.gameObject.transform.childCount; i < max; ++i)
			{
				Transform tf = this.gameObject.transform.GetChild(i);

				LightningEffect le = tf.gameObject.GetComponent<LightningEffect>();
				if (le != null)
				{
					le.SetTarget(target_);
				}
			}
		}

		/// <summary>
		/// The point is not kept on Beam, so children created by a later _Build start without it.
		/// </summary>
		public void	CurveControlPoint(Vector3 point)
		{
			for (int i = 0, max = this.gameObject.transform.childCount; i < max; ++i)
			{
				Transform tf = this.gameObject.transform.GetChild(i);

				LightningEffect le = tf.gameObject.GetComponent<LightningEffect>();
				if (le != null)
				{
					le.CurveControlPoint(point);
				}
			}
		}
		
		public void	Changed()
		{
			_Build();
		}
		
		protected void	_Build()
		{
			// 기존 나뭇가지들 싹 제거
			for (int i = 0, max = this.gameObject.transform.childCount; i < max; ++i)
			{
				// Always removes child 0 because DestroyImmediate takes it out of the hierarchy at
				// once and the rest shift down. max is read before the loop, so three children
				// mean three passes, each removing index 0.
				Transform tf = this.gameObject.transform.GetChild(0);
				DestroyImmediate(tf.gameObject);
			}
			
			// Entries without a material make no child. Names come from IndexOf, so the second
			// entry gives "beam_1", and the same instance listed twice gets its first index both
			// times.
			foreach (BeamInfo info in infoList)
			{
				if (info.material == null)
					continue;
					
				GameObject go = new GameObject();
				go.name = string.Format("beam_{0}", infoList.IndexOf(info));
				go.AddComponent<LineRenderer>();
				LightningEffect le = go.AddComponent<LightningEffect>();
				go.transform.parent = this.gameObject.transform;
				
				if (le != null)
				{
					// Values are passed exactly as stored; _CheckAndUpdate is not applied here.
					le.Initialize(info.material, info.width, info.noise, info.speed, info.elem_len, info.color, info.sparks);
					le.SetSource(source_);
					le.SetTarget(target_);
				}
			}
		}
	}
}
