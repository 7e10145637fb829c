/*
 * Declares four gift quality levels, numbered zero for Red through three for Gold.
 */
#region Enums

public enum GiftQuality
{
	Red,
	Bronze,
	Silver,
	Gold
}

#endregion
