/*
 * The base class for tutorial steps. TutorialManager calls OnEnter when a step reaches the head of
 * its queue and OnExit when it leaves. Each frame it checks PassPreConditions and then Process, so
 * these defaults let a step finish on its first frame. SetTexts copies the Portuguese strings for
 * a Portuguese system language and English for every other language.
 */
using UnityEngine;
using System;

public class Tutorial : MonoBehaviour 
{
    /// <summary>
    /// When a step becomes the head after a pop, TutorialManager copies this into
    /// CurrentTutorialIndex.
    /// </summary>
    public int Index;

    public bool Completed;

    public virtual void OnExit()
    {
    }

    public virtual void OnEnter()
    {

    }

    public virtual bool Process()
    {
        return true;
    }

    public virtual bool PassPreConditions()
    {
        return true;
    }

    public void SetTexts(ref string[] texts, string[] ptbr, string[] eng)
    {
        if(Application.systemLanguage != SystemLanguage.Portuguese)
        {
            texts = new string[eng.Length];
            Array.Copy(eng, texts, eng.Length);
        }
        else
        {
            texts = new string[ptbr.Length];
            Array.Copy(ptbr, texts, ptbr.Length);
        }
    }
}
