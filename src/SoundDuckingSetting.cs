// Project class (was missing): how a sound effect lowers the other sounds while it plays.
public enum SoundDuckingSetting
{
    DoNotDuck,
    OnlyDuckMusic,
    DuckAll
}
