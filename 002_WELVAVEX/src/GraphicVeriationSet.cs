/*
 * Holds material lists per graphic level on a GameObject and returns the set for a requested
 * level. Lookup is an exact match on enGraphicLevel and returns the first such entry if duplicates
 * exist; an empty list returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GraphicVeriationSet : MonoBehaviour {
	[Serializable]
	public class MaterialSet
	{
		[HideInInspector]
		public bool bFoldoutInEditor;

		public OptionManager.GraphicLevel enGraphicLevel;
		public List<Material> ltMaterials = new List<Material>();
	}
	public List<MaterialSet> ltMaterialSets = new List<MaterialSet>();

	public MaterialSet GetMaterialSetByLevel(OptionManager.GraphicLevel enGraphicLevel)
	{
		if(ltMaterialSets.Count <= 0)
			return null;

		return FindMaterialSet(enGraphicLevel);
	}

	private MaterialSet FindMaterialSet(OptionManager.GraphicLevel enGraphicLevel)
	{
		MaterialSet set = ltMaterialSets.Find(delegate(MaterialSet x) {
			return x.enGraphicLevel == enGraphicLevel;
		});

		// Only a missing Level_High falls back, first to Level_Mid and then to Level_Low; any
		// other missing level returns null.
		if (set == null && enGraphicLevel == OptionManager.GraphicLevel.Level_High) {
			set = ltMaterialSets.Find(delegate(MaterialSet x) {
				return x.enGraphicLevel == OptionManager.GraphicLevel.Level_Mid;
			});

			if(set == null){
				set = ltMaterialSets.Find(delegate(MaterialSet x) {
					return x.enGraphicLevel == OptionManager.GraphicLevel.Level_Low;
				});
			}
		}

		return set;
	}
}
