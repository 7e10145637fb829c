/*
 * Serializable container matching the localisation JSON's top-level LocData array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


[Serializable]
public class LocCollection
{
    public List<LocalisationItem> LocData;
}
