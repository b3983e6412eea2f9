/*
 * Holds a list of Variation entries in a class Unity can serialize.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


[Serializable]
public class VariationList
{
    public List<Variation> list = new List<Variation>();
}
