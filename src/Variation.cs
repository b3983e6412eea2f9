using System;

/// <summary>
/// VariationList's element. Nothing reads a member of it.
/// </summary>
[Serializable]
public class Variation
{
}
