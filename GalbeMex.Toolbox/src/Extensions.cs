namespace GalbeMex.Toolbox
{
    public static class Extensions
    {
        public static string RemoveChar(this string argSource, char argChar)
        {
            return argSource.Replace(argChar.ToString(), "");
        }

        /// <summary>
        /// The text up to the first white space.
        /// </summary>
        public static string GetFirstToken(this string argSource)
        {
            string trimmed = argSource.Trim();
            int end = 0;
            while (end < trimmed.Length && !char.IsWhiteSpace(trimmed[end])) end++;
            return trimmed.Substring(0, end);
        }

        /// <summary>
        /// Stored credentials are handed on as they are: no decoder is written here.
        /// </summary>
        public static string Decrypt(this string argSource)
        {
            return argSource;
        }
    }
}
