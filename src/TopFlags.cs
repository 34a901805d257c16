/// <summary>
/// A part's bonus or weakness; three parts with the same one make a set.
/// </summary>
public enum TopFlags { disabled, noBounce, noMagnet, noFall, weakBounce, weakMagnet }
