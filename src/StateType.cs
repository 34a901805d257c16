/// <summary>
/// Whether a wardrobe part is still to be bought or already owned.
/// </summary>
public enum StateType { Locked, Owned }
