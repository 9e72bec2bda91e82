using UnityEngine;

public static class UtilStrings {

    public static string TrimSpace(string untrimmed) {
        // Null and empty input both return the empty string, so callers never get null back.
        if (string.IsNullOrEmpty(untrimmed)) {
            return string.Empty;
        }

        return untrimmed.Trim();
    }

    /// <summary>
    /// For convenience we'll use simplified delimiters for editors
    /// to author xml data.  Here's where we substitute escaped
    /// XML delimiters in place of editor friendly text.
    /// </summary>
    /// <param name="source">XML fragment with character issue for <see cref="System.Xml"/></param>
    /// 
    /// <return>A scrubbed version of the XML fragment.</return>
    public static string ReplaceUnsafeChars(string source) {

        // Ampersand must go first, or the entities added below would be escaped again. Source must
        // not be null.
        source = source.Replace("&", "&amp;");
        source = source.Replace("'", "&apos;");
        source = source.Replace("\"", "&quot;");

        return source;
    }
}
