using UnityEngine;

public static class ColorString
{
    /// <summary>
    /// The tag in a rich-text colour tag, followed by the text.
    /// </summary>
    public static string Paint(Color color, string tag, string text)
    {
        return $"<color=#{ColorUtility.ToHtmlStringRGB(color)}>{tag}</color> {text}";
    }
}
