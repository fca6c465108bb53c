// Stand-in for NGUI's Localization: no localization data is shipped, so every key stands for its own text.
public static class Localization
{
    public static string language { get; set; } = "English";

    public static string Get(string key)
    {
        return key;
    }
}
