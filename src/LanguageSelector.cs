/*
 * Installs an asset-bundle loader for Localization's language files and picks the startup
 * language. Init does its work once per loader installation. When Localization's language differs
 * from the saved one, it applies the device language, or English if that language is unsupported,
 * and saves that choice.
 */
using System.Text;
using UnityEngine;

public static class LanguageSelector
{
    public static readonly string LOCALE_PATH_FROM_RESOURCE = "Localize/";
    public static readonly SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.English;

    public static void Init()
    {
        // The loader is compared against the same static method, so repeated calls return early.
        if (Localization.loadFunction == GetLanguageAsset)
        {
            return;
        }

        Localization.language = null;
        Localization.loadFunction = GetLanguageAsset;
        Localization.localizationHasBeenSet = false;

        var savedLocale = LocalPropertyManager.GetCurrentLanguage().ToString();

        var needLanguageUpdate = Localization.language != savedLocale;
        if (needLanguageUpdate)
        {
            var language = GetDeviceLanguage();
            Localization.language = language.ToString();

            LocalPropertyManager.SetCurrentLanguage(language);
        }
    }
    
    private static string GetCurrentLanguage() {
        return PlayerPrefs.GetString("Language", null);
    }

    private static SystemLanguage GetDeviceLanguage() {
        var language = Application.systemLanguage;
        
        if (IsSupportLanguage(language)) {
            return language;
        }
        
        return DEFAULT_LANGUAGE;
    }

    private static bool IsSupportLanguage(SystemLanguage language) {
        var target = language.ToString();

        // Matches the enum name exactly and case-sensitively against the known language names,
        // such as "Korean".
        var selectLanguage = Localization.knownLanguages.Find(supportOne => supportOne == target);

        return selectLanguage != null;
    }

    private static byte[] GetLanguageAsset(string language) {
        // Loads "Localize/" plus the language name, with .txt and .csv passed as extensions.
        var asset = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<TextAsset>(LOCALE_PATH_FROM_RESOURCE + language, false, ".txt", ".csv");

        return asset.bytes;
    }

    private static TextAsset GetLanguageAsset(SystemLanguage language) {
        if (!IsSupportLanguage(language)) {
            language = DEFAULT_LANGUAGE;
        }

        return SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<TextAsset>(LOCALE_PATH_FROM_RESOURCE + language, false, ".txt");
    }
}
