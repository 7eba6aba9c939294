namespace ioman
{
    public class LangSelection
    {
        // Thickness of the canvas's scroll bars; canv sets it before its InitializeComponent.
        public static int ScrollLength = 17;
    }
}
