/*
 * Holds text settings shared across a drawing; setting TextSize also sets FontDistance to the same
 * value.
 */
namespace SelvaRel
{
public class GlobalSettings
{
    private double m_TextSize;

    public GlobalSettings()
    {
        FontDistance = 1.0f;
        // This overwrites the 1.0 set just above, so a new instance has both values at 10.
        TextSize = 10.0;
    }

    public double FontDistance { get; set; }
    public double TextSize
    {
        get
        {
            return m_TextSize;
        }
        set
        {
            m_TextSize = value;
            FontDistance = value;
        }
    }

    public void CheckTextSize(double drawing_scale)
    {
    }
}
}
