namespace SelvatroLib
{
    /// <summary>
    /// Line styles as the outside client numbers them; Polyline.LineTypeToString maps them to line
    /// type names.
    /// </summary>
    public enum LineStyleType
    {
        SOLID = 0,
        DASHED = 1,
        DASHDOTTED = 2,
        DASHDOTDOTTED = 3,
        DOTTED = 4
    }
}
