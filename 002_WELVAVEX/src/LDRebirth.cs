/*
 * Shows one wing sprite per reincarnation level and hides the rest, and hides the whole object
 * below level 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LDRebirth : MonoBehaviour
{
    public List<UISprite> WingList = new List<UISprite>();

    public void SetRebirth(int reincarnation)
    {
        if (reincarnation < 1)
        {
            this.gameObject.SetActive(false);
        }
        else 
        { 
            this.gameObject.SetActive(true);
            int i = 0;
            for (; i < reincarnation; ++i)
            {
                // A level above the wing count breaks at once, so the second loop hides every
                // wing. Example: level 5 with 4 wings shows none.
                if (reincarnation > WingList.Count)
                    break;

                WingList[i].gameObject.SetActive(true);
            }

            for (; i < WingList.Count; ++i)
            {
                WingList[i].gameObject.SetActive(false);
            }
        }
    }
}
