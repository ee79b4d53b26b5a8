/// <summary>
/// Enums for emotion display style, floating drop kinds and editor meta markers.
/// </summary>
public enum EmotionType { Bubble, Mark }
public enum DropFloatTerminalType { Coin, Star, Level, Life }
public enum EditorMetaType { None, Spawn, Exit, PortalIn, PortalOut }
