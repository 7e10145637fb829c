/*
 * Component that loads localised text from the "Localisation" text resource in Resources and
 * returns it by key. Start detects the language and parses the JSON with Newtonsoft into a list of
 * LocalisationItem. GetString and both GetFormattedString overloads load lazily if Start has not
 * yet run, then scan the list for the key. GetLocalisedString uses the language name to choose a
 * field, and a missing key returns the literal "Not Localised".
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class LocalisationManager : MonoBehaviour
{
    /// <summary>
    /// Null until Start runs. Every getter checks it, so text can be requested before this
    /// component's own Start has been called.
    /// </summary>
    List<LocalisationItem> myLoc;
    /// <summary>
    /// Stays "None" until SetLanguage runs, which always leaves a language name here.
    /// </summary>
    string systemLanguage = "None";


    void Start()
    {
        SetLanguage();
        // The whole file is parsed again on every load into a fresh LocCollection, replacing any
        // earlier list.
        TextAsset json = Resources.Load<TextAsset>("Localisation");


        LocCollection newCollection = JsonConvert.DeserializeObject<LocCollection>(json.text);
        myLoc = newCollection.LocData;
    }

    public string GetString(string key)
    {
        if(myLoc == null)
        {
            Start();
        }
        // A linear, case-sensitive search; if a key appears twice, the first entry wins.
        foreach (LocalisationItem cur in myLoc)
        {
            if (cur.Key == key)
            {
                return GetLocalisedString(cur);
            }
        }
        return "Not Localised";
    }

    /// <summary>
    /// Loads lazily as GetString does. The localised text must contain a {0} placeholder.
    /// </summary>
    public string GetFormattedString(string key, int val)
    {
        if(myLoc == null)
        {
            Start();
        }
        foreach (LocalisationItem cur in myLoc)
        {
            if (cur.Key == key)
            {
                // Example: the text "Win {0} stars" with val 5 gives "Win 5 stars". Text with no
                // placeholder comes back without the value.
                return string.Format(GetLocalisedString(cur), val);
            }
        }
        return "Not Localised";
    }

    public string GetFormattedString(string key, string val)
    {
        if(myLoc == null)
        {
            Start();
        }
        foreach (LocalisationItem cur in myLoc)
        {
            if (cur.Key == key)
            {
                return string.Format(GetLocalisedString(cur), val);
            }
        }
        return "Not Localised";
    }

    /// <summary>
    /// Only English and French have their own case; any other language name returns the English
    /// field. An empty field in the data is returned as it is.
    /// </summary>
    public string GetLocalisedString(LocalisationItem _loc)
    {
        bool TESTMODE = false;
        switch (systemLanguage)
        {
            case "English":
                if (!TESTMODE)
                    return _loc.English;
                else
                    return _loc.English.Insert(0, "!!!");
            case "French":
                return _loc.French;

            default:
                return _loc.English; // Falling back to English if no other languages have been used
        }

    }
    /// <summary>
    /// Only SystemLanguage.English assigns a name; every other case leaves the field unchanged. The
    /// final check then turns a value still set to "None" into "English".
    /// </summary>
    public void SetLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Afrikaans:
                break;
            case SystemLanguage.Arabic:
                break;
            case SystemLanguage.Basque:
                break;
            case SystemLanguage.Belarusian:
                break;
            case SystemLanguage.Bulgarian:
                break;
            case SystemLanguage.Catalan:
                break;
            case SystemLanguage.Chinese:
                break;
            case SystemLanguage.ChineseSimplified:
                break;
            case SystemLanguage.ChineseTraditional:
                break;
            case SystemLanguage.Czech:
                break;
            case SystemLanguage.Danish:
                break;
            case SystemLanguage.Dutch:
                break;
            case SystemLanguage.English:
                systemLanguage = "English";
                break;
            case SystemLanguage.Estonian:
                break;
            case SystemLanguage.Faroese:
                break;
            case SystemLanguage.Finnish:
                break;
            case SystemLanguage.French:
                break;
            case SystemLanguage.German:
                break;
            case SystemLanguage.Greek:
                break;
            case SystemLanguage.Hebrew:
                break;
            case SystemLanguage.Hungarian:
                break;
            case SystemLanguage.Icelandic:
                break;
            case SystemLanguage.Indonesian:
                break;
            case SystemLanguage.Italian:
                break;
            case SystemLanguage.Japanese:
                break;
            case SystemLanguage.Korean:
                break;
            case SystemLanguage.Latvian:
                break;
            case SystemLanguage.Lithuanian:
                break;
            case SystemLanguage.Norwegian:
                break;
            case SystemLanguage.Polish:
                break;
            case SystemLanguage.Portuguese:
                break;
            case SystemLanguage.Romanian:
                break;
            case SystemLanguage.Russian:
                break;
            case SystemLanguage.SerboCroatian:
                break;
            case SystemLanguage.Slovak:
                break;
            case SystemLanguage.Slovenian:
                break;
            case SystemLanguage.Spanish:
                break;
            case SystemLanguage.Swedish:
                break;
            case SystemLanguage.Thai:
                break;
            case SystemLanguage.Turkish:
                break;
            case SystemLanguage.Ukrainian:
                break;
            case SystemLanguage.Vietnamese:
                break;
            case SystemLanguage.Unknown:
                break;
            default:
                break;
        }
        
        if(systemLanguage == "None")
        {
            systemLanguage = "English";
        }
        
    }
}
