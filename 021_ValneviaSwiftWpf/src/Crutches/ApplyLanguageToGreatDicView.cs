/*
 * Sets the smart-controls library's global CurrentLanguage from the app's language value. When
 * that value is neither Russian nor English, it falls back to the current UI culture.
 */
using System.Globalization;
using Valnevia.Swift.Model.Features.I18n;
using Valnevia.Controls.Smart.Wpf;
using Language = Valnevia.Swift.Model.Features.I18n.Language;

namespace Valnevia.Swift.Wpf.Crutches;

public static class ApplyLanguageToGreatDicView
{
    public static void SetSmartViewLang(Language lang)
    {
        switch (lang)
        {
            case Language.RussianLanguage: 
                CurrentLanguage.Language = Valnevia.Controls.Smart.Wpf.Language.RussianLanguage; break;
            case Language.EnglishLanguage:
                CurrentLanguage.Language = Valnevia.Controls.Smart.Wpf.Language.EnglishLanguage; break;
            default:
                // The match is by three-letter ISO name, so any regional culture with the same
                // language code as the Russian culture also picks Russian. Every other culture
                // gets English.
                if (CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName.Equals(LanguageHelper.RussianCulture.ThreeLetterISOLanguageName))
                    CurrentLanguage.Language = Valnevia.Controls.Smart.Wpf.Language.RussianLanguage;
                else
                    CurrentLanguage.Language = Valnevia.Controls.Smart.Wpf.Language.EnglishLanguage;
                break;
        }
    }
}
