using System.Text;

public class UtStringUtil
{
    // Breaks the text into lines of at most inColumns characters, between words (a longer word stands alone).
    public static string Wordwrap(string inText, int inColumns)
    {
        StringBuilder result = new StringBuilder();
        int lineLength = 0;
        foreach (string word in inText.Split(' '))
        {
            if (word.Length == 0)
            {
                continue;
            }
            if (lineLength > 0 && lineLength + 1 + word.Length > inColumns)
            {
                result.Append('\n');
                lineLength = 0;
            }
            else if (lineLength > 0)
            {
                result.Append(' ');
                lineLength++;
            }
            result.Append(word);
            lineLength += word.Length;
        }
        return result.ToString();
    }
}
