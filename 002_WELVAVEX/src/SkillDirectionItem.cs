/*
 * Plays a skill-name banner that slides in from x=400 while fading in, holds in place, then fades
 * out toward x=-400. After that it destroys itself and triggers "ChangeSkillUseDirUI".
 * SetSkillInfo sets the text and starts the timeline. Time.time is used, so the timeline follows
 * Time.timeScale.
 */
using UnityEngine;

public class SkillDirectionItem : MonoBehaviour 
{
    public Transform Root;
    public UISprite BackImage;
    public UILabel SkillNameLabel;
    public UILabel SkillPreNameLabel;

    float startTime;
    public float FadeInTime = 0.5f;
    public float AppearTime = 1.0f;
    public float FadeOutTime = 0.5f;

    public void SetSkillInfo(string strSkillName, bool bComboSkill)
    {
        SkillNameLabel.text = strSkillName;
        SkillPreNameLabel.text = bComboSkill ? TableManager.ParseUICode("Skill_Description_Added_06", true) : string.Empty;

        startTime = Time.time;

    }

    void Update()
    {
        // With the default times the whole cycle lasts 2 seconds.
        if (Time.time - startTime > FadeInTime + AppearTime + FadeOutTime)
        {
            Destroy(this.gameObject);

            EventListener.TriggerEvent("ChangeSkillUseDirUI");
        }
        else if (Time.time - startTime < FadeInTime)
        {
            float t = (Time.time - startTime) / FadeInTime;

            SkillNameLabel.alpha = t;
            SkillPreNameLabel.alpha = t;
            BackImage.alpha = t;
            Root.localPosition = Variable.GetVector3(Mathf.Lerp(400f, 0f, t), 0f, 0f);
        }
        else
        {
            SkillNameLabel.alpha = 1f;
            SkillPreNameLabel.alpha = 1f;
            BackImage.alpha = 1f;
            Root.localPosition = Vector3.zero;

            // The fade-out values overwrite the full-opacity values set just above.
            if (Time.time - startTime >= FadeInTime + AppearTime)
            {
                // For example, with the defaults at 1.75 s: t = (2 - 1.75) / 0.5 = 0.5, so alpha
                // is 0.5 and x is -200.
                float t = ((FadeInTime + AppearTime + FadeOutTime) - (Time.time - startTime)) / FadeOutTime;
                SkillNameLabel.alpha = t;
                SkillPreNameLabel.alpha = t;
                BackImage.alpha = t;
                Root.localPosition = Variable.GetVector3(Mathf.Lerp(-400f, 0f, t), 0f, 0f);
            }
        }
    }
}
