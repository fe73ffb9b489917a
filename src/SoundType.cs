/// <summary>
/// Three sound categories: default, voice and background.
/// </summary>
public enum SoundType { 
    DEFAULT,
    VOICE,
    BACKGROUND
}
