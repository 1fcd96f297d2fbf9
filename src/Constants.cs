/// <summary>Values shared by the C# code and the page scripts (the page writes them into its script).</summary>
public static class Constants
{
    /// <summary>Separates the parts of a value returned to a page script.</summary>
    public const string Delimiter1 = "~";
}
