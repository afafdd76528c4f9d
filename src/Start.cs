/// <summary>
/// Enters the program through _SmallBasicProgram._Main on a single-threaded apartment thread.
/// </summary>
internal static class Start {
    [System.STAThreadAttribute()]
    internal static void Main() {
        _SmallBasicProgram._Main();
    }
}
