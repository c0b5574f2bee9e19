namespace Wellavik.Leitstand.Modell;

public enum BefehlsStand
{
    /// <summary>
    /// Value zero, so default(BefehlsStand) is Position; member order fixes the numeric values.
    /// </summary>
    Position,

    WiedergegebenWartend,

    WiedergegebenAbgearbeitet,
}
