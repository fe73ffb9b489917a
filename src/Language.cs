/// <summary>
/// Two languages. ResourceHelper uses their ordinals for fallback and their names in file names.
/// </summary>
public enum Language {
    EN,
    DE
}
