namespace GalbeMex.Toolbox.Desktop.Threads
{
    public static class PDFConverter
    {
        public static void Start()
        {
        }

        public static void Stop()
        {
        }
    }
}
