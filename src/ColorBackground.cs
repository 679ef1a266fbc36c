using UnityEngine;

/// <summary>
/// Colours a field's background in the inspector by its kind; nothing at run time.
/// </summary>
public class ColorBackground : PropertyAttribute
{
    public enum ColorType
    {
        GUI, DebugOnly
    }

    public ColorType colorType;

    public ColorBackground(ColorType _colorType)
    {
        colorType = _colorType;
    }
}
