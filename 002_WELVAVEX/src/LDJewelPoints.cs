/*
 * Sets each sprite in PointList as a filled or empty point. The first count sprites get an icon
 * picked by IsGrade, shine and jewelType 1 to 3, and every later sprite gets the empty bubble_back
 * icon at scale 2. A jewelType outside 1 to 3 leaves a filled slot's sprite as it was. A count of
 * zero or less empties every point, and a count above the list size fills them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDJewelPoints : MonoBehaviour
{
    public List<UISprite> PointList;

    public void SetPoints(int count, int jewelType, int shine, bool IsGrade)
    {
        for(int i=0; i< PointList.Count; ++i)
        {            
            var sprite = PointList[i];

            if (i < count)
            { 
                if(IsGrade)
                {
                    //Elit 등급에선 shine을 강화의 체감으로 사용하고 있음. 
                    if(shine==0)
                    {
                        // Without shine, grade points are red, blue or green by jewelType.
                        if (jewelType == 1)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "grade_point_red");
                        else if (jewelType == 2)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "grade_point_blue");
                        else if (jewelType == 3)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "grade_point_green");
                    }
                    else
                    {
                        // Any nonzero shine on the grade path uses the fx_02 jewel icons.
                        if (jewelType == 1)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "icon_tiny_jewel_red_fx_02");
                        else if (jewelType == 2)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "icon_tiny_jewel_blue_fx_02");
                        else if (jewelType == 3)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "icon_tiny_jewel_green_fx_02");
                    }
                }
                else  //보석, 무기(일반), 
                {
                    // The non-grade path uses orange, sky and yg points for types 1 to 3 instead
                    // of red, blue and green.
                    if (shine==0)
                    {
                        if (jewelType == 1)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "grade_point_orange");
                        else if (jewelType == 2)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "grade_point_sky");
                        else if (jewelType == 3)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "grade_point_yg");
                    }
                    else
                    {
                        // Shine on the non-grade path uses the fx_01 jewel icons.
                        if (jewelType == 1)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "icon_tiny_jewel_red_fx_01");
                        else if (jewelType == 2)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "icon_tiny_jewel_blue_fx_01");
                        else if (jewelType == 3)
                            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "icon_tiny_jewel_green_fx_01");
                    }
                }         
            }
            else
            {
                // A slot beyond count is drawn as the empty bubble with a size factor of 2.
                Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(sprite, "bubble_back", 2f);
            }
        }
    }
}
