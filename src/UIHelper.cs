/*
 * Maps item quality values to display colors, hex strings and localization keys. It also formats
 * level names with reverse and night tags, and formats millisecond times as hh:mm:ss.fff.
 */
using UnityEngine;

public static class UIHelper
{
    public static Color GetQualityColor(int quality)
    {
        switch ((EItemQuality) quality)
        {
            case EItemQuality.GREEN:
                return GREEN;
            case EItemQuality.BLUE:
                return BLUE;
            case EItemQuality.PURPLE:
                return PURPLE;
            case EItemQuality.ORANGE:
                return ORANGE;
            case EItemQuality.GOLD:
                return GOLD;
        }

        // Values outside the five EItemQuality cases fall back to GREEN.
        return GREEN;
    }

    public static string GetQualityColorString(int quality)
    {
        switch ((EItemQuality) quality)
        {
            case EItemQuality.GREEN:
                return "00FF02";
            case EItemQuality.BLUE:
                return "FBFF00";
            case EItemQuality.PURPLE:
                return "FF0000";
            case EItemQuality.ORANGE:
                return "00EAFF";
            case EItemQuality.GOLD:
                return "E600FF";
        }

        // Unknown qualities get FFFFFF.
        return "FFFFFF";
    }

    public static string GetQualityName(int quality)
    {
        switch ((EItemQuality) quality)
        {
            case EItemQuality.GREEN:
                return "ui_quality_normal";
            case EItemQuality.BLUE:
                return "ui_quality_special";
            case EItemQuality.PURPLE:
                return "ui_quality_rare";
            case EItemQuality.ORANGE:
                return "ui_quality_heroic";
            case EItemQuality.GOLD:
                return "ui_quality_legendary";
        }

        // Unknown qualities use the normal-quality key.
        return "ui_quality_normal";
    }

    public static string GetLevelSetupName(LevelSetup levelSetup)
    {
        // Tags are added in front when their flag is positive: Reverse 1, Night 0 and Name "X"
        // give "[反向]X".
        return string.Format("{0}{1}{2}", levelSetup.Reverse > 0 ? "[反向]" : string.Empty,
            levelSetup.Night > 0 ? "[黑夜]" : string.Empty,
            levelSetup.Name);
    }

    public static string GetTime(int time)
    {
        // Converts milliseconds to seconds, so 61500 gives 61.5.
        float keepTime = time*0.001f;

        // The int cast applies before the division, so this is whole-second integer math: 61.5
        // gives hour 0, min 1 and sec 1.
        int hour = (int) keepTime/3600;
        int min = ((int) keepTime - hour*3600)/60;
        int sec = (int) keepTime - hour*3600 - min*60;
        // The fractional second is scaled back to milliseconds, 500 here, giving 00:01:01.500.
        int msec = (int) ((keepTime - (int) (keepTime))*1000);

        return string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", hour, min, sec, msec);
    }

    /// <summary>
    /// Hue is given in degrees divided by 359, with full saturation and value.
    /// </summary>
    private static Color GREEN = Color.HSVToRGB(120f/359f, 1, 1);



    private static Color BLUE = Color.HSVToRGB(61f/359f, 1, 1);



    private static Color PURPLE = Color.HSVToRGB(359f/359f, 1, 1);



    private static Color ORANGE = Color.HSVToRGB(184f/359f, 1, 1);



    private static Color GOLD = Color.HSVToRGB(293f/359f, 1, 1);
}
