namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    /// <summary>
    /// Implicit values start at Undefined = 0, so a default-initialized field reads as Undefined
    /// rather than BGM.
    /// </summary>
    public enum AudioEntity
    {
        Undefined,
        BGM,
        UIInteraction,
        SymbolHit,
        SymbolPresent,
        Ambience,
        MainEvent_Music,
        MainEvent,
        ReelBackgroundEvent,
        ReelEvent,
        BackgroundEvent,
        VoiceOver,
        Spin_BGM,
        MainEvent_Music_Strong,
    }

    /// <summary>
    /// Global applies to all audio, while Local is a separate volume channel scoped per the note
    /// below.
    /// </summary>
    public enum VolumeIdentifier
    {
        Global,
        Local //mainly for Spin mobility purpose which designer believe only spin_bgm has different diminish  
    }
}
