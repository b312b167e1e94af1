/// <summary>
/// Supported languages; NUM_OF_LOCALISATIONS equals 2, the count of entries before it.
/// </summary>
public enum Localizations
{
    English,
    Chinese_Simplified,

    NUM_OF_LOCALISATIONS
}
