/*
 * Singleton that selects Portuguese or English from the system language and returns texts by ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageSystem : MonoBehaviour
{
    public static LanguageSystem Shared;

    public List<MultiLanguage> GameTexts;

    Language currentLanguage;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }

        Shared = this;

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Portuguese:
                currentLanguage = Language.Portuguese;
                break;

            // Every other system language falls back to English.
            default:
                currentLanguage = Language.English;
                break;
        }
    }

    public static string GetText(string ID)
    {
        var textList = Shared.GameTexts;

        for (int i = 0; i < textList.Count; i++)
        {
            // First matching entry wins; its Text array is indexed by the language's enum value,
            // and unknown IDs give "<null>".
            if (textList[i].ID == ID)
                return textList[i].Text[(int)Shared.currentLanguage];
        }

        return "<null>";
    }

}
