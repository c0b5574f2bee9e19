namespace Wellavik.Leitstand.Modell;

public enum AufgabenStand
{
    /// <summary>
    /// First member, value zero, so default(AufgabenStand) and uninitialised fields read as Offen.
    /// </summary>
    Offen,

    Fertig,

    Rot,
}
