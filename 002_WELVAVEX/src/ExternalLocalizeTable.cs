/*
 * Stores localized strings as a serialized list of entries, each pairing a key with
 * per-LANGUAGE_TYPE texts. A lookup goes from key to language to text and returns null when either
 * the key or the language is missing. Keys and languages are matched by linear search.
 * AddLocalizeText rejects null, empty-key and duplicate-key entries, while CreateLocalizeText
 * appends without checks and gives every language value an empty text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExternalLocalizeTable : MonoBehaviour
{
	// Serialized property for localize texte-table
	public	List<LocalizeText>	ltLocalizeTexts = new List<LocalizeText>();

    [Serializable]
    public class LocalizeUnit
    {
        public string           strText = null;
        public LANGUAGE_TYPE    enLanguage;

        public LocalizeUnit()
        {
        }
        public LocalizeUnit(LANGUAGE_TYPE _enLanguage, string _strText)
        {
            enLanguage = _enLanguage;
            strText = _strText;
        }
    }

    [Serializable]
    public class LocalizeText
    {
        /// <summary>
        /// Holds a foldout state for an editor view, and the lookups ignore it.
        /// </summary>
        public bool                 bEditorFoldedOut = false;
        public List<LocalizeUnit>   ltLocalizeUnits = new List<LocalizeUnit>();
        public string               strLocalizeKey = string.Empty;

        public LocalizeText()
        {
        }

        public void AddLocalizeUnit(LANGUAGE_TYPE enLanguage, string strText)
        {
            LocalizeUnit kLocalizeUnit = new LocalizeUnit(enLanguage, strText);

            // Replacing means removing the old unit and then appending the new one, so the updated
            // language moves to the end. For example, updating the first of three units leaves it
            // third.
            int nFindIndex = ltLocalizeUnits.FindIndex(x => x.enLanguage == enLanguage);
            if (nFindIndex >= 0)
                ltLocalizeUnits.RemoveAt(nFindIndex);

            ltLocalizeUnits.Add(kLocalizeUnit);
        }

        public LocalizeUnit GetLocalizeUnit(LANGUAGE_TYPE enLanguage)
        {
            // If duplicates were put straight into ltLocalizeUnits, the first unit for the
            // language wins.
            int nFindIndex = ltLocalizeUnits.FindIndex(x => x.enLanguage == enLanguage);
            if (nFindIndex < 0)
                return null;

            return ltLocalizeUnits[nFindIndex];
        }

        /// <summary>
        /// This getter and GetExistLocalizeStringsToArray both follow list order, so index i in
        /// each refers to the same unit.
        /// </summary>
        public LANGUAGE_TYPE[] GetExistLanguageTypesToArray()
        {
            List<LANGUAGE_TYPE> ltTypes = new List<LANGUAGE_TYPE>();
            foreach (LocalizeUnit kLocalizeUnit in ltLocalizeUnits)
            {
                ltTypes.Add(kLocalizeUnit.enLanguage);
            }
            return ltTypes.ToArray();
        }

        public string[] GetExistLocalizeStringsToArray()
        {
            List<string> ltAllString = new List<string>();
            foreach (LocalizeUnit kLocalizeUnit in ltLocalizeUnits)
            {
                ltAllString.Add(kLocalizeUnit.strText);
            }
            return ltAllString.ToArray();
        }

        public LocalizeUnit[] GetExistLocalizeUnitsToArray()
        {
            return ltLocalizeUnits.ToArray();
        }

        public int GetExistUnitCount()
        {
            return ltLocalizeUnits.Count;
        }
    }

	/// <summary>
	/// Silently ignores null, an empty key, or a key already present, and the caller is not told
	/// which case occurred.
	/// </summary>
	public void AddLocalizeText(LocalizeText kLocalizeText)
	{
		if(	kLocalizeText == null ||
		   	string.IsNullOrEmpty(kLocalizeText.strLocalizeKey) ||
			ltLocalizeTexts.Find(x=>x.strLocalizeKey == kLocalizeText.strLocalizeKey) != null )
	   	{
			return ;
		}

		ltLocalizeTexts.Add(kLocalizeText);
	}

    public void RemoveLocalizeText(string strLocalizeKey)
    {
		LocalizeText kDeleteObject;
        // Removes only the first entry with this key.
        kDeleteObject = ltLocalizeTexts.Find(x => x.strLocalizeKey == strLocalizeKey);
        if (kDeleteObject != null)
        {
			ltLocalizeTexts.Remove(kDeleteObject);
        }
    }	

	public LocalizeText GetLocalizeText(string strLocalizeKey)
	{
		// Returns null when the key is absent.
		LocalizeText kFindObject = ltLocalizeTexts.Find(x=>x.strLocalizeKey == strLocalizeKey);
		return kFindObject;
    }

    public LocalizeUnit GetLocalizeUnit(string strLocalizeKey, LANGUAGE_TYPE enLanguage)
    {
        LocalizeText kLocalizeText = GetLocalizeText(strLocalizeKey);
        if (kLocalizeText == null)
            return null;

        return kLocalizeText.GetLocalizeUnit(enLanguage);
    }

    /// <summary>
    /// A null return covers both a missing key and a missing language, and the caller cannot tell
    /// them apart.
    /// </summary>
    public string GetLocalizeString(string strLocalizeKey, LANGUAGE_TYPE enLanguage)
    {
        LocalizeUnit kLocalizeUnit = GetLocalizeUnit(strLocalizeKey, enLanguage);
        if (kLocalizeUnit == null)
            return null;

        return kLocalizeUnit.strText;
    }

	public LocalizeText[] GetLocalizeTextsToArray() { return ltLocalizeTexts.ToArray(); }
    public string[] GetLocalizeKeysToArray()
    {
        List<string> ltLocalizeKeys = new List<string>();
        foreach (LocalizeText kLocalizeText in ltLocalizeTexts)
        {
            ltLocalizeKeys.Add(kLocalizeText.strLocalizeKey);
        }
        return ltLocalizeKeys.ToArray();
    }

    /// <summary>
    /// Builds a unit without attaching it to any entry.
    /// </summary>
    public LocalizeUnit CreateLocalizeUnit(LANGUAGE_TYPE enLanguage, string strLocalizeText)
    {
        return new LocalizeUnit(enLanguage, strLocalizeText);
    }

    /// <summary>
    /// The argument becomes the key. There is no null, empty or duplicate check here, so a second
    /// entry with an existing key can be added, and Find-based lookups then reach only the first
    /// one.
    /// </summary>
    public void CreateLocalizeText(string strLocalizeText)
    {
        LocalizeText kLocalizeText = new LocalizeText();
        kLocalizeText.strLocalizeKey = strLocalizeText;

        // Adds one unit per LANGUAGE_TYPE value in index order, each starting with an empty text.
        for (int i = 0; i < EnumUtility.GetEnumCount<LANGUAGE_TYPE>(); ++i)
        {
            kLocalizeText.ltLocalizeUnits.Add(
                new LocalizeUnit(EnumUtility.GetEnumTypeByIndex<LANGUAGE_TYPE>(i), string.Empty));
        }

        ltLocalizeTexts.Add(kLocalizeText);
    }
};
