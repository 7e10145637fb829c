/*
 * Serializable record for one localisation key, holding its text in each language as a separate
 * string field. LocalisationManager finds a record by Key and then picks one field.
 */
using UnityEngine;
using System;

[Serializable]
public class LocalisationItem
{
    public string Key;
    public string English;
    public string French;
    public string Italian;
    public string German;
    public string Spanish;

    public string Japanese;
    public string Korean;
    public string TradChinese;
    public string SimpChinese;
    public string Brazilian;

    public string Portuguese;
    public string Russian;
    public string Turkish;
    public string Arabic;
}
