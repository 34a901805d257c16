/// <summary>
/// The three part types of the top, one per wardrobe button.
/// </summary>
public enum ButtonType { Body, Crou, Mehmaz }
