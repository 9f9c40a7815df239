using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;
using System.Linq;


/// <summary>
/// Helpers that clean user-typed text and test for emptiness.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Allow alphabet and numbers (only ascii)
    /// Use this to remove illegal characters from input, for example in a username input field
    /// </summary>
    /// <param name="regexAllowSpecial">You can allow certain special characters like \t or \ or something. This uses Regex, default is none.</param>
    /// <example>Examples: string newName = newName.azAZ09("\t"); that allows tabs</example>
    public static string azAZ09(this string str, string regexAllowSpecial = "")
        => Regex.Replace(removeDiacritics(str), "[^a-zA-Z0-9" + regexAllowSpecial + "]+", "");



    /// <summary>
    /// Decomposes, drops combining marks, then recomposes: "é" becomes "e". Letters with no
    /// decomposition, such as "ß", stay as they are.
    /// </summary>
    public static string removeDiacritics(this string str)
    {
        // A null str throws here.
        var normalizedString = str.Normalize(NormalizationForm.FormD);
        var stringBuilder = new StringBuilder();

        for (int i = 0; i < normalizedString.Length; i++)
        {
            char c = normalizedString[i];
            // Only non-spacing marks are removed. Spacing and enclosing marks stay.
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                stringBuilder.Append(c);
        }

        return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
    }

    /// <summary>
    /// Whitespace is not treated as empty: " " returns false.
    /// </summary>
    public static bool IsNullOrEmpty(this string str) { return str == null || string.Empty == str; }


}
