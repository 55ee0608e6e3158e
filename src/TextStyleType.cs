/// <summary>
/// Names a text style; the value is the index of the style in TextStylesBase.styles.
/// </summary>
public enum TextStyleType
{
    Default = 0
}
