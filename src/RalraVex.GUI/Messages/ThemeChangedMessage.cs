namespace RalraVex.GUI.Messages;

/// <summary>
/// Sent with token 0 when the theme has changed, so that open windows re-skin themselves.
/// </summary>
public class ThemeChangedMessage;
