namespace Wellavik.Leitstand.Modell;

public enum BefehlsArt
{
    /// <summary>
    /// Value zero, so default(BefehlsArt) yields Anweisung; reordering members changes stored
    /// numeric values.
    /// </summary>
    Anweisung,

    Beachte,

    BeachteUeberspringen,

    SyncAbbauen,

    SyncAbschliessen,
}
